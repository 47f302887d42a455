/*
 * Groups comms log entries into three lists by upload kind; none is initialised, so each stays
 * null until assigned.
 */
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    public class CommsLogDataSet
    {
        public List<CommsLogEntry> FirmwareUploadLogs { get; set; }

        public List<CommsLogEntry> ConfigurationUploadLogs { get; set; }

        public List<CommsLogEntry> MobileCommandsUploadLogs { get; set; }
    }
}
