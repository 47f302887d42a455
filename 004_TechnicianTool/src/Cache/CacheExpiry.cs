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
        /// These count from the time the class is first used.
        /// </summary>
        public static DateTimeOffset OneMinute  = DateTimeOffset.Now.AddMinutes(1);
        public static DateTimeOffset FiveMinutes = DateTimeOffset.Now.AddMinutes(5);

    }
}
