/*
 * Lists the reasons login input is rejected. NoConnectivity, listed first, is the zero value.
 */
namespace TechnicianTool.Common.Enums
{
    public enum LoginValidationErrors
    {
        NoConnectivity,
        InvalidEmail,
        UserNameBlank,
        PasswordBlank,
        ServerBlank
    }
}
