/*
 * Holds the answer from a three-button confirmation. Positive is 0, the default value.
 */
namespace TechnicianTool.Core
{
    public enum ConfirmThreeButtonsResponse
    {
        Positive,
        Negative,
        Neutral,
    }
}
