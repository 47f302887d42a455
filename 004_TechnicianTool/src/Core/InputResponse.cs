/*
 * Holds a success flag and a text value; both are freely settable.
 */
namespace TechnicianTool.Core
{
    public class InputResponse
    {
        public bool Ok { get; set; }
        public string Text { get; set; }
    }
}
