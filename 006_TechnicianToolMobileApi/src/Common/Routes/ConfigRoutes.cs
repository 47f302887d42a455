/*
 * Route table for the Config controller. Each endpoint appears twice: once as a RouteDefinition
 * field, which carries the verb and parses the {placeholder} names into ParamKeys, and once as a
 * plain string constant holding the same template. Nothing in code ties a field to its constant,
 * so a template edited in one place stays unchanged in the other, and both must be edited
 * together. Most templates key the request by an organisation or group id plus an asset id.
 */
namespace TechnicianTool.Mobile.Api.Common.Routes
{
    public static class ConfigRoutes
    {
        /// <summary>
        /// ParamKeys for this route come out as orgId then assetId, in the order they appear in the
        /// template.
        /// </summary>
        public static readonly RouteDefinition GetInstallSummaryRoute = new WebApiRouteDefinition("GET", "Config", "GetInstallSummary/orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetConfigurationGroupSummaryRoute = new WebApiRouteDefinition("GET", "Config", "GetConfigurationGroupSummary/orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetPreferredFirmwareVersion = new WebApiRouteDefinition("GET", "Config", "GetPreferredFirmwareVersion/orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition CanUpdateMobileConfigurations = new WebApiRouteDefinition("GET", "Config", "CanUpdateMobileConfigurationsorgId/{orgId}/assetId/{assetId}");
        /// <summary>
        /// The field name and the action named in the template differ. The template text is what
        /// forms the Uri and ParamKeys.
        /// </summary>
        public static readonly RouteDefinition UploadPreferredFirmwareVersion = new WebApiRouteDefinition("POST", "Config", "UpdateMobileUnitFirmware/orgId/{orgId}/assetId/{assetId}");

        /// <summary>
        /// Two flags travel as path segments, so this route has four ParamKeys: orgId, assetId,
        /// clearOdo and clearEngineHours.
        /// </summary>
        public static readonly RouteDefinition ClearServersideOffsetsRoute = new WebApiRouteDefinition("POST", "Config", "ClearServersideOffsets/orgId/{orgId}/assetId/{assetId}/clearOdo/{clearOdo}/clearEngineHours/{clearEngineHours}");
        public static readonly RouteDefinition GetPeripherialStatusInfoRoute = new WebApiRouteDefinition("GET", "Config", "GetPeripherialStatusInfo/orgId/{orgId}/assetId/{assetId}");
        public static readonly RouteDefinition GetAddionalDeviceDetailsRoute = new WebApiRouteDefinition("GET", "Config", "GetAddionalDeviceDetails/assetId/{assetId}");
        public static readonly RouteDefinition IsEngineHoursEnabledRoute = new WebApiRouteDefinition("GET", "Config", "IsEngineHoursEnabled/assetId/{assetId}");
        /// <summary>
        /// This is the only Config route that takes an authToken in the path, next to a groupId.
        /// </summary>
        public static readonly RouteDefinition GetAllLibraryEventSummaries = new WebApiRouteDefinition("GET", "Config", "GetAllLibraryEventSummaries/authToken/{authToken}/groupId/{groupId}");

        public static readonly RouteDefinition GetLastMessageStatusesForTypesRoute = new WebApiRouteDefinition("GET", "Config", "GetLastMessageStatusesForTypes/orgId/{orgId}/assetId/{assetId}/requestFlags{requestFlags}");
        public static readonly RouteDefinition GetMessageStatusHistoryForLastCommandRoute = new WebApiRouteDefinition("GET", "Config", "GetMessageStatusHistoryForLastCommand/orgId/{orgId}/assetId/{assetId}");

        /// <summary>
        /// A POST with groupId, assetId and imei all in the path, so ParamKeys holds those three
        /// names.
        /// </summary>
        public static readonly RouteDefinition AllocateImeiRoute = new WebApiRouteDefinition("POST", "Config", "AllocateIMEI/groupId/{groupId}/assetId/{assetId}/imei/{imei}");
        /// <summary>
        /// A GET whose three path values are groupId, assetId and autoUpload.
        /// </summary>
        public static readonly RouteDefinition RequestMobileUnitCompileUploadRoute = new WebApiRouteDefinition("GET", "Config", "RequestCompileUpload/groupId/{groupId}/assetId/{assetId}/autoUpload/{autoUpload}");
        /// <summary>
        /// Keyed only by configurationStatus, with no organisation or asset id in the path.
        /// </summary>
        public static RouteDefinition ActionsForConfigurationStatusRoute = new WebApiRouteDefinition("GET", "Config", "GetActionsForConfigurationStatus/configurationStatus/{configurationStatus}");

        /// <summary>
        /// Matches the "Config" literal passed as the controller to every field above.
        /// </summary>
        public const string CONTROLLER_NAME = "Config";
        public const string GET_INSTALL_SUMMARY = "GetInstallSummary/orgId/{orgId}/assetId/{assetId}";
        public const string GET_CONFIG_GROUP_SUMMARY = "GetConfigurationGroupSummary/orgId/{orgId}/assetId/{assetId}";
        public const string GET_PREFERRED_FIRMWARE_VERSION = "GetPreferredFirmwareVersion/orgId/{orgId}/assetId/{assetId}";
        public const string UPLOAD_PREFERRED_FIRMWARE_VERSION = "UpdateMobileUnitFirmware/orgId/{orgId}/assetId/{assetId}";
        public const string CLEAR_SERVERSIDE_OFFSETS = "ClearServersideOffsets/orgId/{orgId}/assetId/{assetId}/clearOdo/{clearOdo}/clearEngineHours/{clearEngineHours}";
        public const string CAN_UPDATE_ODO_AND_EH = "CanUpdateMobileConfigurationsorgId/{orgId}/assetId/{assetId}";
        public const string GET_PERIPHERIAL_STATUS_INFO = "GetPeripherialStatusInfo/orgId/{orgId}/assetId/{assetId}";
        public const string GET_ADDIONAL_DEVICE_DETAILS = "GetAddionalDeviceDetails/assetId/{assetId}";
        public const string IS_ENGINE_HOURS_ENABLED = "IsEngineHoursEnabled/assetId/{assetId}";
        public const string GET_ALL_LIBRURY_EVENT_SUMMARIES = "GetAllLibraryEventSummaries/authToken/{authToken}/groupId/{groupId}";

        public const string GET_LAST_MESSAGE_STATUSES_FOR_TYPES = "GetLastMessageStatusesForTypes/orgId/{orgId}/assetId/{assetId}/requestFlags{requestFlags}";
        public const string GET_MESSAGE_STATUS_HISTORY_FOR_LAST_COMMAND = "GetMessageStatusHistoryForLastCommand/orgId/{orgId}/assetId/{assetId}";

        /// <summary>
        /// Same template as AllocateImeiRoute. The two have to be kept equal by hand.
        /// </summary>
        public const string ALLOCATE_IMEI = "AllocateIMEI/groupId/{groupId}/assetId/{assetId}/imei/{imei}";
        public const string REQUEST_MOBILEUNIT_COMPILE_UPLOAD = "RequestCompileUpload/groupId/{groupId}/assetId/{assetId}/autoUpload/{autoUpload}";
        public const string ACTIONS_FOR_CONFIGSTATUS = "GetActionsForConfigurationStatus/configurationStatus/{configurationStatus}";
    }
}
