/*
 * Loads one asset's install summary into table rows and sends the technician on to the next
 * screen. FetchData takes the environment, organisation and asset from the current work order, or
 * from the user's selections when there is none. It maps the fetched summary onto this view model
 * with AutoMapper and writes the unit's IMEI, type and Bluetooth flag onto the shared data
 * service. DoNext later reads that flag back to pick the next screen. The rows go to a callback
 * rather than into InstallItems, and the view can ask for InstallItems to be bound again through
 * ReLoadInstallItems.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.ViewModels.ListItems;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Install summary of the selected asset or work order: its mobile device and wired lines. Next
    /// goes on to the unit, over Bluetooth when the device is diagnosed that way, otherwise to the
    /// diagnostics screen.
    /// </summary>
    public class AssetInstallSummaryViewModel : MessengerBaseViewModel, IViewModelWithAssetDetails
    {
        private readonly IDataService _dataService;
        private readonly IUserSettings _userSettings;
        private readonly IMapper _mapper;
        private IAssetDetailsViewModelHelper _assetDetailsViewModelHelper;
        private List<InstallItemViewModel> _installItems = new List<InstallItemViewModel>();
        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _nextCommand;
        private IMvxAsyncCommand _inventoryCommand;

        public AssetInstallSummaryViewModel(IMvxMessenger messenger, IUserSettings userSettings, IMapper mapper, IAssetDetailsViewModelHelper assetDetailsViewModelHelper)
            : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
            _userSettings = userSettings;
            _mapper = mapper;
            AssetDetailsViewModelHelper = assetDetailsViewModelHelper;
            // The heading is set once, at construction, and upper-cased with the invariant culture
            // so it does not depend on the device's locale.
            AssetDetailsViewModelHelper.Heading = LanguageResolver.AssetSummary.ToUpperInvariant();
        }

        /// <summary>
        /// Each command is built on first read and then cached, so the view always binds the same
        /// instance.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxAsyncCommand(() => DoBack());

        public ICommand NextCommand => _nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext);

        public ICommand InventoryCommand => _inventoryCommand = _inventoryCommand ?? new MvxAsyncCommand(DoInventory);

        /// <summary>
        /// Fetches the install summary, keeps the unit's IMEI, type and diagnosis type on the data
        /// service for the Bluetooth and diagnostics screens, and hands the rows, heading first,
        /// to onFetched. A failed fetch hands on null.
        /// </summary>
        public async void FetchData(Action<List<InstallItemViewModel>> onFetched)
        {
            IsLoading = true;
            // Next stays disabled while loading, so DoNext does not act on the data service's
            // Bluetooth flag before this fetch has set it.
            IsNextEnabled = false;
            // Stays null when the fetch throws or returns no summary, and onFetched then receives
            // null.
            List<InstallItemViewModel> installItems = null;
            try
            {
                // The work order decides the asset when there is one; otherwise the user's own
                // selections do.
                var workOrder = _dataService.CurrentWorkOrder;
                string environment = workOrder == null ? _dataService.CurrentEnvironment : workOrder.EnvironmentKey;
                // With a work order, all three values come from it and the data service's
                // selections are not read. Without one, a null selected asset throws on the next
                // line and ends in the catch below.
                long orgId = workOrder == null ? (await _dataService.GetSelectedOrganisation()).Id : workOrder.OrganisationId;
                long assetId = workOrder == null ? _dataService.SelectedAsset.Id : workOrder.AssetId;

                var installSummary = await _dataService.GetInstallSummary(environment, orgId, assetId);
                if (installSummary != null)
                {
                    // Copies the summary's fields onto this instance. The auto-properties it fills
                    // raise no change notification of their own, so MobileDeviceName is announced
                    // by hand on the next line.
                    _mapper.Map(installSummary, this);
                    RaisePropertyChanged(() => MobileDeviceName);
                    _dataService.DeviceIMEI = IMEINumber;
                    _dataService.MobileDeviceType = MobileDeviceName;
                    // DoNext uses this flag to choose between the Bluetooth device list and the
                    // diagnostics screen.
                    _dataService.IsAssetBluetoothDevice = DiagnosisType == DeviceDiagnosisType.Bluetooth;

                    installItems = new List<InstallItemViewModel>
                    {
                        new InstallItemViewModel
                        {
                            // The heading row reuses the data fields for column titles; even the
                            // voltage title is wrapped in a UnitModel.
                            IsHeading = true,
                            Line = LanguageResolver.LineHeading,
                            Connection = LanguageResolver.ConnectionHeading,
                            VoltageValue = new UnitModel { Value = LanguageResolver.VoltageHeading }
                        }
                    };

                    // A null line list counts as empty, so the table still gets its heading row. A
                    // summary with three lines yields four rows: the heading, then one per line in
                    // the summary's order.
                    foreach (var line in installSummary.InstallSummary ?? new List<Mobile.Api.Shared.Models.Config.ConfigGroupLineDetailModel>())
                    {
                        installItems.Add(new InstallItemViewModel
                        {
                            Line = line.WireName,
                            Connection = line.Connection,
                            WireDrawable = line.WireIconPath,
                            CanCalibrate = line.CanCalibrate,
                            VoltageValue = new UnitModel { Value = line.VoltageValue }
                        });
                    }

                    // Set only when a summary came back; a null summary or an exception leaves it
                    // unchanged.
                    HasFetched = true;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
            }
            finally
            {
                IsLoading = false;
                // Next is enabled again whether or not the fetch succeeded.
                IsNextEnabled = true;
            }

            // Called after the try block, so an exception thrown by the callback is not passed to
            // ErrorHandler.
            onFetched?.Invoke(installItems);
        }

        /// <summary>
        /// Lets the view ask for the rows to be bound again without fetching them.
        /// </summary>
        public void ReLoadInstallItems()
        {
            RaisePropertyChanged(() => InstallItems);
        }

        private async Task DoNext()
        {
            // Reads the flag stored by the most recent FetchData, which may belong to a different
            // asset if no fetch has run for this one.
            if (_dataService.IsAssetBluetoothDevice)
            {
                // The device list looks for the unit whose IMEI the summary gave; scanning is
                // switched back on and the asset's description named as the device.
                Mvx.Resolve<ISharedBluetoothLeService>().SkipBLEScanning = false;
                // The shared Bluetooth service takes the asset's description as the device name
                // before the list screen opens.
                Mvx.Resolve<ISharedBluetoothLeService>().DeviceName = AssetDetailsViewModelHelper.AssetDescription;
                await NavigationService.Navigate<BluetoothDeviceListViewModel>();
            }
            else
            {
                await NavigationService.Navigate<DiagnosticsViewModel>();
            }
        }

        private async Task DoInventory()
        {
            // Opens the inventory requirements with EditMode false.
            await NavigationService.Navigate<InventoryRequirementsViewModel, InventoryEditMode>(new InventoryEditMode { EditMode = false });
        }

        public IAssetDetailsViewModelHelper AssetDetailsViewModelHelper
        {
            get => _assetDetailsViewModelHelper;
            set
            {
                _assetDetailsViewModelHelper = value;
                RaisePropertyChanged(() => AssetDetailsViewModelHelper);
            }
        }

        public List<InstallItemViewModel> InstallItems
        {
            get => _installItems;
            set
            {
                _installItems = value;
                RaisePropertyChanged(() => InstallItems);
            }
        }

        public string MobileDeviceName { get; set; }

        public string IMEINumber { get; set; }

        public DeviceDiagnosisType DiagnosisType { get; set; }

        /// <summary>
        /// Compares the stored user type text with the enum member's name, so the comparison is
        /// exact and case-sensitive.
        /// </summary>
        public bool IsSalesForceUser => _userSettings.UserType == UserType.SalesForce.ToString();

        public string InstallSummaryHeading => LanguageResolver.InstallSummary.ToUpperInvariant();

        public string MobileDeviceLabel => LanguageResolver.MobileDevice;

        public string InventoryRequirement => LanguageResolver.InventoryRequirementHeading.ToUpperInvariant();

        public string InventoryViewList => LanguageResolver.InventoryViewList;

        public string InventoryRequirementsText => LanguageResolver.InventoryRequirementsText;

        public string BackButtonLabel => LanguageResolver.Back.ToUpperInvariant();

        public string NextButtonLabel => LanguageResolver.Next.ToUpperInvariant();
    }
}
