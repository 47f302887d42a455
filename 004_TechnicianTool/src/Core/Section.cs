/*
 * Identifies app screens and menu destinations, from work orders through inspection, inventory,
 * Bluetooth diagnostics and calibration to Logout. Unknown is 0, so an unset Section reads as
 * Unknown.
 */
namespace TechnicianTool.Core
{
    public enum Section
    {
        Unknown,
        WorkOrders,
        MyWorkOrders,
        MyWorkOrder,
        Settings,
        Organisations,
        Sites,
        AssetsSearch,
        Assets,
        WorkOrder,
        AssetInstallSummary,
        Inspection,
        InspectionNotes,
        CustomerSignature,
        DeviceConfiguration,
        IncompleteWorkOrder,
        InventoryRequirements,
        BluetoothDeviceList,
        Diagnostics,
        SetApn,
        EditSerial,
        DiagnosticConfigDetails,
        TermsAndConditions,
        Selections,
        SpeedCalibration,
        CalibrationSelections,
        RPMCalibration,
        SpeedDistanceCalibration,
        ManualCalibration,
        Logout,
    }
}
