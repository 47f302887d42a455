/*
 * Bundles the asset, install summary, configuration group summary, trip and unit configuration
 * models into one container with no logic of its own.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Diagnostics
{
    using TechnicianTool.Mobile.Api.Common.Models.Config;
    using TechnicianTool.Mobile.Api.Common.Models.Fleet;

    public class PreDiagnosticsDataModel
    {
        public AssetModel assetModel { get; set; }

        public InstallSummaryModel installSummaryModel { get; set; }

        public ConfigGroupSummaryModel configGroupSummaryModel { get; set; }

        public TripModel tripModel { get; set; }

        public MobileUnitConfigurationModel mobileUnitConfigurationModel { get; set; }
    }
}
