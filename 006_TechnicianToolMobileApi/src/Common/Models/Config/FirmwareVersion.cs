/*
 * Record of one firmware entry: id, firmware type and name, plus when it was last updated and by
 * which user name.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    using TechnicianTool.Mobile.Api.Common.Enums;
    using System;

    public class FirmwareVersion
    {
        public long Id { get; set; }

        public DateTimeOffset DateUpdated { get; set; }

        public string UserName { get; set; }

        public FirmwareType FirmwareType { get; set; }

        public string Name { get; set; }
    }
}
