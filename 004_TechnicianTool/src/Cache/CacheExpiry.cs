using System;

namespace TechnicianTool.Cache
{
    /// <summary>
    /// Each value is computed once, when the class is first used, and does not follow the clock
    /// afterwards.
    /// </summary>
    public static class CacheExpiry
    {
        public static DateTimeOffset Now        = DateTimeOffset.Now;
        public static DateTimeOffset OneDay     = DateTime.Now.Date.AddDays(1);
        public static DateTimeOffset Never      = DateTimeOffset.MaxValue;
        /// <summary>
        /// These count from midnight of that day, not from the current time.
        /// </summary>
        public static DateTimeOffset OneMinute  = DateTime.Now.Date.AddMinutes(1);
        public static DateTimeOffset FiveMinutes = DateTime.Now.Date.AddMinutes(5);

    }
}
