/*
 * Two process-wide static flags that any code can set and read.
 */
namespace TechnicianTool.Core
{
    public static class RunningMode
    {
        public static bool IsRunning { get; set; }
        public static bool IsInForeground { get; set; }
    }
}
