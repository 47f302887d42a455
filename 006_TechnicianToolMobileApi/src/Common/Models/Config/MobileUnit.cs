/*
 * Describes a mobile unit: device type, asset and template ids, unique identifier, configuration
 * state, library and configuration group ids, and IMEI allocation status. It is plain data with no
 * behaviour.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class MobileUnit
    {
        public MobileDeviceType MobileDeviceType { get; set; }

        public long AssetId { get; set; }

        public string UniqueIdentifier { get; set; }

        public ConfigurationStatus ConfigurationStatus { get; set; }

        public long MobileDeviceTemplateId { get; set; }

        public long MobileDeviceId { get; set; }

        public long LibraryId { get; set; }

        public long ConfigurationGroupId { get; set; }

        public long Id { get; set; }

        public AssignImeiStatus AllocateImeiStatus { get; set; }
    }
}
