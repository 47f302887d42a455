using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TechnicianTool.Core.Helpers
{
    /// <summary>
    /// This is a temp class to be used to determine the devices that can be assigned an IMEI.
    /// This is a devialt from the spec and will be removed later once all devices can be assigned an IMEI.
    /// </summary>
    public static class AssignImeiMapper
    {
        /// <summary>
        /// Values are matched exactly and are case-sensitive.
        /// </summary>
        private static List<string> Mapper { get; set; }

        static AssignImeiMapper()
        {
            Mapper = new List<string>();

            PopulateMapper();
        }

        [ExcludeFromCodeCoverage]
        private static void PopulateMapper()
        {
            Mapper.Add("TalsaTix2000");
            Mapper.Add("TalsaTix2310i");
            Mapper.Add("TalsaTix4000");
            Mapper.Add("TalsaTix6000");
            Mapper.Add("TalsaTix600LTE");
        }

        /// <summary>
        /// Returns false for null or for any device type that is not in the list.
        /// </summary>
        public static bool CanAssignIMEI(string deviceType)
        {
            if (Mapper.Contains(deviceType))
                return true;
            return false;
        }
    }
}
