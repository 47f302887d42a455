using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Parameter passed into the detail screen and also reused as the upload payload.
    /// </summary>
    public class DiagnosticConfigDetailViewModel
    {
        public UnitModel Odometer { get; set; }

        /// <summary>
        /// Flat value and unit strings; Prepare combines them into the Odometer UnitModel.
        /// </summary>
        public string OdometerValue { get; set; }

        public string OdometerUnit { get; set; }

        public UnitModel EngineHours { get; set; }

        public string EngineHoursValue { get; set; }
        public string EngineHoursUnit { get; set; }

        public string MobileDeviceType { get; set; }

        /// <summary>
        /// Determines whether set engine hours button should be visible or not
        /// </summary>
        public bool CanUpdateEngineHours { get; set; }

        /// <summary>
        /// Determines whether set odometer buttons should be vsible or not
        /// </summary>
        public bool CanUpdateOdo { get; set; }

        /// <summary>
        /// True requires the "immediately" option before upload is enabled.
        /// </summary>
        public bool IsNotBluetoothUnit { get; set; }
    }
}
