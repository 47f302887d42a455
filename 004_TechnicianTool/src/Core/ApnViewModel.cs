/*
 * Plain settable holder for an APN with its username and password, plus a device address and IMEI;
 * it has no logic.
 */
namespace TechnicianTool.Core
{
    using System;

    public class ApnViewModel
    {
        public ApnViewModel()
        {
        }

        public String APN { get; set; }
        public String APNUsername { get; set; }
        public String APNPassword { get; set; }
        public String DeviceAddress { get; set; }
        public String IMEI { get; set; }
    }
}
