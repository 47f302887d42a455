using System;
using System.Threading.Tasks;
using TechnicianTool.Core.ViewModels.Upload;

namespace TechnicianTool.Core.ViewModels.MenuPage
{
    /// <summary>
    /// The menu's mobile device actions: each opens the screen of the selected asset's unit that
    /// its name says, with MenuButtonsEnabled as the busy flag as the other menu actions have it.
    /// </summary>
    public partial class AssetMenuViewModel
    {
        /// <summary>
        /// A unit is changed by assigning the new one's IMEI to the asset.
        /// </summary>
        public Task ChangeMobileDevice()
        {
            return OpenFromMenu(() => navigationService.Navigate(typeof(AssignImeiViewModel)));
        }

        /// <summary>
        /// As adding one, removing a unit is a job on the work order.
        /// </summary>
        public Task RemoveMobileDevice()
        {
            return OpenFromMenu(() => navigationService.Navigate(typeof(MyWorkOrderViewModel)));
        }

        public Task DeviceConfiguration()
        {
            return OpenFromMenu(() => navigationService.Navigate<CompileandUploadViewModel, ConfigurationStatusViewModel>(new ConfigurationStatusViewModel()));
        }

        public Task DeviceLogs()
        {
            return OpenFromMenu(() => navigationService.Navigate(typeof(CommsLogsViewModel)));
        }

        /// <summary>
        /// The report of the unit's install: its lines, IMEI and type.
        /// </summary>
        public Task DeviceReport()
        {
            return OpenFromMenu(() => navigationService.Navigate(typeof(AssetInstallSummaryViewModel)));
        }

        /// <summary>
        /// The unit's firmware, current and preferred.
        /// </summary>
        public Task Resources()
        {
            return OpenFromMenu(() => navigationService.Navigate(typeof(UploadFirmwareViewModel)));
        }

        private async Task OpenFromMenu(Func<Task> navigate)
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            await navigate();
            MenuButtonsEnabled = true;
        }
    }
}
