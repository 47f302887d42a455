/*
 * Backs the screen for a single work order. Prepare receives an OrderViewModel, keeps it as Order
 * and copies its headline fields, and the three Fetch methods then use Order's ids to fill
 * contact, asset and install details from IDataService, with the user type deciding whether a
 * service call is made. The fetches share IsLoading through three private done-flags, so the busy
 * state clears only once all three have finished, in whatever order. Commands show long text
 * fields in alerts, open the inventory screen, close the screen, or accept the order in the
 * background. Most properties raise change notifications for bound views, and the label properties
 * read LanguageResolver.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.ViewModels.ListItems;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using MvvmCross.Platform.UI;
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{       
    public class WorkOrderViewModel : MessengerBaseViewModel, IMvxViewModel<OrderViewModel>
    {
        private IMvxAsyncCommand _inventoryCommand;
        private IMvxAsyncCommand _cancelCommand;
        private IMvxAsyncCommand _acceptCommand;  
        private IMvxAsyncCommand _descriptionCommand;
        private IMvxAsyncCommand _addressCommand;
        private IMvxAsyncCommand _specialInstructionsCommand;

        /// <summary>
        /// Each flag is set to true when its fetch ends, whether it succeeded or failed, and
        /// nothing here sets them back, so after the first full round every later fetch clears
        /// IsLoading on its own.
        /// </summary>
        private bool _hasFetchedDetail;
        private bool _hasFetchedAsset;
        private bool _hasFetchedInstall;
        
        private string _accountName;
        private string _address;
        private bool _isFetchingOrders;
        private string _contactName;
        private string _contactPhone;
        private string _description;
        private string _fitmentDateTime;
        private string _make;
        private string _mobileDeviceType;
        private string _model;
        private string _priority;
        private string _specialInstructions;
        private string _secondaryDevice;
        private string _status;
        private string _subject;
        private string _vin;
        private string _workOrderNumber;
        private string _year;
        private string _noInstallSummaryText;
        /// <summary>
        /// Starts as an empty list so InstallItems is never null at first; FetchInstallSummary
        /// clears and refills this same list in place, which does not run the setter.
        /// </summary>
        private List<InstallItemViewModel> _installItems = new List<InstallItemViewModel>();
        private bool _hasTableItems;
        private bool _hasNoTableItems;
        /// <summary>
        /// Starts enabled, matching the enabled colour in _acceptColor; from then on the
        /// AcceptButtonEnabled setter keeps the two in step.
        /// </summary>
        private bool _acceptButtonEnabled = true;
        private MvxColor _acceptColor = Colors.TalsatixGreen;
        private string _mobileDevice;

        public WorkOrderViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }

        /// <summary>
        /// Must run before the fetch methods and the accept command, because they dereference Order
        /// for its Id, EnvironmentKey, OrganisationId and AssetId. Only five display fields are
        /// copied here; the rest come from the fetches.
        /// </summary>
        public async void Prepare(OrderViewModel order)
        {
            Order = order;

            AccountName = order.AccountName;
            FitmentDateTime = order.FitmentDateTime;
            Status = order.Status;
            Subject = order.Subject;
            WorkOrderNumber = order.OrderNumber;
        }

        public OrderViewModel Order { get; set; }

        /********************* COMMANDS **************************************/

        public ICommand InventoryCommand => _inventoryCommand ?? (_inventoryCommand =
                                         new MvxAsyncCommand(DoInventory));

        /// <summary>
        /// Each command is built on first read and cached in its field, so repeated reads return
        /// the same instance.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand =
                                         new MvxAsyncCommand(DoCancel));

        public ICommand AcceptCommand => _acceptCommand ?? (_acceptCommand =
                                             new MvxAsyncCommand(DoAccept));

        public ICommand DescriptionCommand => _descriptionCommand ?? (_descriptionCommand =
                                             new MvxAsyncCommand(DoDescription));

        public ICommand AddressCommand => _addressCommand ?? (_addressCommand =
                                             new MvxAsyncCommand(DoAddress));

        public ICommand SpecialInstructionsCommand => _specialInstructionsCommand ?? (_specialInstructionsCommand =
                                             new MvxAsyncCommand(DoSpecialInstructions));
        
        private async Task DoCancel()
        {
            // Closes this view model through the navigation service and does nothing else.
            await NavigationService.Close(this);
        }

        private async Task DoAccept()
        {
            // These flags are set before the background task starts, so the view shows the button
            // disabled, and in its disabled colour through the setter, before the accept call
            // begins.
            PreventNavigation = true;
            AcceptButtonEnabled = false;
            IsLoading = true;

            // The accept runs on a background task that is not awaited, so the command finishes at
            // once; the flags are restored when AcceptWorkOrder completes or fails, and the screen
            // then closes itself unless the accept threw.
            Task.Run(async () =>
            {
                try
                {
                    // Order.Id comes from the order given to Prepare.
                    await Mvx.Resolve<IDataService>().AcceptWorkOrder(Order.Id);
                }
                finally
                {
                    IsLoading = false;
                    PreventNavigation = false;
                    AcceptButtonEnabled = true;
                }
                await NavigationService.Close(this);
            });
        }

        private async Task DoDescription()
        {
            // Null or empty text shows no alert, so each of the three alert commands does nothing
            // until its value has been set.
            if(string.IsNullOrEmpty(Description))
                return;

            Mvx.Resolve<IUserInteraction>().Alert(Description, null, LanguageResolver.Description, LanguageResolver.Ok);
        }
        
        private async Task DoAddress()
        {
            if(string.IsNullOrEmpty(Address))
                return;

            Mvx.Resolve<IUserInteraction>().Alert(Address, null, LanguageResolver.Address, LanguageResolver.Ok);
        }

        private async Task DoSpecialInstructions()
        {
            if(string.IsNullOrEmpty(SpecialInstructions))
                return;

            Mvx.Resolve<IUserInteraction>().Alert(SpecialInstructions, null, LanguageResolver.SpecialInstructions, LanguageResolver.Ok);
        }

        public async Task FetchWorkOrderDetail()
        {
            IsLoading = true;

            try
            {
                // The stored user type is a string that is matched against the enum member's name
                // with a case-sensitive comparison, so the setting must hold that exact spelling.
                var userType = Mvx.Resolve<IUserSettings>().UserType;

                // A PriraTor user gets fixed placeholder text instead of a service call; the early
                // return still passes through finally and marks this fetch as done.
                if (userType == UserType.Prirator.ToString())
                {
                    SpecialInstructions = "PriraTor UserType, override MobileDeviceType";
                    ContactName = "Contoso";
                    
                    return;
                }
                
                // A null result returns without touching any field, but finally still marks the
                // detail fetch as done.
                var workOrderDetailResult = await Mvx.Resolve<IDataService>().GetWorkOrderDetails(Order.Id);

                if (workOrderDetailResult == null) return;

                Address = workOrderDetailResult.Address;
                ContactName = workOrderDetailResult.ContactName;
                ContactPhone = workOrderDetailResult.ContactPhone;
                // AccountId and FitmentCenterId are plain auto-properties, so bound views are not
                // told of these values.
                AccountId = workOrderDetailResult.AccountId;
                FitmentCenterId = workOrderDetailResult.FitmentCenterId;
                MobileDeviceType = workOrderDetailResult.MobileDeviceType;
                Priority = workOrderDetailResult.Priority;
                // Special instructions take the result's Description; the Description property of
                // this class is not set here.
                SpecialInstructions = workOrderDetailResult.Description;
            }
            finally
            {
                // Worked example: if the asset and install summaries finish first, each sees a
                // missing flag and leaves IsLoading on; this block then finds both other flags set
                // and clears it.
                _hasFetchedDetail = true;

                if (_hasFetchedAsset && _hasFetchedInstall)
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Loads make, model, VIN and year for Order.AssetId within Order.EnvironmentKey. Skipped
        /// for PriraTor users, and a null summary leaves the fields unchanged.
        /// </summary>
        public async Task FetchAssetSummary()
        {
            // Each of the three fetches sets IsLoading on entry, so whichever starts first shows
            // the busy state and the later ones keep it on.
            IsLoading = true;

            try
            {
                var userType = Mvx.Resolve<IUserSettings>().UserType;

                if (userType == UserType.Prirator.ToString()) return;

                var assetSummary = await Mvx.Resolve<IDataService>().GetAssetSummary(Order.EnvironmentKey, Order.AssetId);

                if (assetSummary == null) return;

                Make = assetSummary.Make;
                Model = assetSummary.Model;
                VIN = assetSummary.VinNumber;
                Year = assetSummary.Year;
            }
            finally
            {
                _hasFetchedAsset = true;

                if (_hasFetchedDetail && _hasFetchedInstall)
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Fills the install table. A SalesForce user gets a service call whose result becomes a
        /// heading row followed by one row per line, so three lines give four items. Other user
        /// types, and a null result, get the empty-state text instead.
        /// </summary>
        public async Task FetchInstallSummary()
        {
            IsLoading = true;

            try
            {
                var userType = Mvx.Resolve<IUserSettings>().UserType;

                // Any user type other than SalesForce gets the empty-state text, not only PriraTor.
                if (userType != UserType.SalesForce.ToString())
                {
                    // HasTableItems and HasNoTableItems are set as opposites in every assignment
                    // in this class, so once any of these branches has run, either the table or
                    // the empty-state text is shown, never both.
                    HasTableItems = false;
                    HasNoTableItems = true;
                    // This branch does not clear InstallItems, and it falls through to the
                    // notification and HasFetched after the branches.
                    NoTableItemsText = "No Install For PriraTor USer";
                }
                else
                {
                    var installSummary = await Mvx.Resolve<IDataService>().GetInstallSummary(Order.EnvironmentKey, Order.OrganisationId, Order.AssetId);

                    // A null summary returns early, so HasFetched is not set and InstallItems
                    // keeps what it held; finally still marks the install fetch as done.
                    if (installSummary == null)
                    {
                        HasTableItems = false;
                        HasNoTableItems = true;
                        NoTableItemsText = LanguageResolver.ErrorTableSummaryText;
                        return;
                    }

                    // The list is cleared in place, so the notification after the branches is what
                    // tells the view it changed.
                    InstallItems.Clear();
                    MobileDevice = installSummary.MobileDeviceName;

                    var heading = new InstallItemViewModel
                    {
                        IsHeading = true,
                        Line = LanguageResolver.LineHeading,
                        Connection = LanguageResolver.ConnectionHeading
                    };

                    // The heading row goes in first, so it stays at index 0 even when the summary
                    // has no lines.
                    InstallItems.Add(heading);
                    
                    // A null line list leaves only the heading row in InstallItems while the
                    // empty-state text shows. An empty but non-null list takes the table branch,
                    // which shows just the heading.
                    if (installSummary.InstallSummary != null)
                    {
                        HasTableItems = true;
                        HasNoTableItems = false;

                        foreach (var configGroupLineDetailModel in installSummary.InstallSummary)
                        {
                            // Each line becomes a row holding its wire name, its connection and
                            // its wire icon path.
                            var assetSummaryViewModel = new InstallItemViewModel
                            {
                                IsHeading = false,
                                Line = configGroupLineDetailModel.WireName,
                                Connection = configGroupLineDetailModel.Connection,
                                WireDrawable = configGroupLineDetailModel.WireIconPath
                            };

                            InstallItems.Add(assetSummaryViewModel);
                        }
                    }
                    else
                    {
                        HasTableItems = false;
                        HasNoTableItems = true;
                        NoTableItemsText = LanguageResolver.NoTableSummaryText;
                    }
                }

                // Needed because Clear and Add change the list without running the InstallItems
                // setter.
                RaisePropertyChanged(() => InstallItems);
                // Set only when the try reaches this point, so not on the null-summary return and
                // not when an exception is thrown.
                HasFetched = true;
            }
            finally
            {
                _hasFetchedInstall = true;

                if (_hasFetchedDetail && _hasFetchedAsset)
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Announces the same list again so bound views re-read it; they do not do so on their own
        /// after in-place changes to its items.
        /// </summary>
        public void ReLoadInstallItems()
        {
            RaisePropertyChanged(() => InstallItems);
        }

        /********************* END COMMANDS **************************************/

        /***************************** Commands implementation ************************************/

        private async Task DoInventory()
        {
            // Opens the inventory requirements screen with EditMode set to false.
            await NavigationService.Navigate<InventoryRequirementsViewModel, InventoryEditMode>(new InventoryEditMode { EditMode = false });
        }

        /************************** End Command Implementation *************************************/

        /********************* PROPERTIES **************************************/

        public List<InstallItemViewModel> InstallItems
        {
            get => _installItems;
            set
            {
                _installItems = value;
                RaisePropertyChanged(() => InstallItems);
            }
        }

        public string AccountName
        {
            get => _accountName;
            set
            {
                _accountName = value;
                RaisePropertyChanged(() => AccountName);
            }
        }

        /// <summary>
        /// Plain auto-property with no notification, filled by FetchWorkOrderDetail.
        /// </summary>
        public string AccountId { get; set; }

        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                RaisePropertyChanged(() => Address);
            }
        }

        public bool IsFetchingOrders
        {
            get => _isFetchingOrders;
            set
            {
                _isFetchingOrders = value;
                RaisePropertyChanged(() => IsFetchingOrders);
            }
        }

        public string ContactName
        {
            get => _contactName;
            set
            {
                _contactName = value;
                RaisePropertyChanged(() => ContactName);
            }
        }

        public string ContactPhone
        {
            get => _contactPhone;
            set
            {
                _contactPhone = value;
                RaisePropertyChanged(() => ContactPhone);
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public string FitmentDateTime
        {
            get => _fitmentDateTime;
            set
            {
                _fitmentDateTime = value;
                RaisePropertyChanged(() => FitmentDateTime);
            }
        }
        
        public string FitmentCenterId { get; set; }

        public string Make
        {
            get => _make;
            set
            {
                _make = value;
                RaisePropertyChanged(() => Make);
            }
        }

        public string MobileDeviceType
        {
            get => _mobileDeviceType;
            set
            {
                _mobileDeviceType = value;
                RaisePropertyChanged(() => MobileDeviceType);
            }
        }

        public string Model
        {
            get => _model;
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        public string Priority
        {
            get => _priority;
            set
            {
                _priority = value;
                RaisePropertyChanged(() => Priority);
            }
        }

        public string SpecialInstructions
        {
            get => _specialInstructions;
            set
            {
                _specialInstructions = value;
                RaisePropertyChanged(() => SpecialInstructions);
            }
        }

        public string SecondaryDevice
        {
            get => _secondaryDevice;
            set
            {
                _secondaryDevice = value;
                RaisePropertyChanged(() => SecondaryDevice);
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public string Subject
        {
            get => _subject;
            set
            {
                _subject = value;
                RaisePropertyChanged(() => Subject);
            }
        }

        public string VIN
        {
            get => _vin;
            set
            {
                _vin = value;
                RaisePropertyChanged(() => VIN);
            }
        }

        public string WorkOrderNumber
        {
            get => _workOrderNumber;
            set
            {
                _workOrderNumber = value;
                RaisePropertyChanged(() => WorkOrderNumber);
            }
        }

        public string Year
        {
            get => _year;
            set
            {
                _year = value;
                RaisePropertyChanged(() => Year);
            }
        }

        /// <summary>
        /// ToUpperInvariant capitalises the heading the same way whatever the current culture.
        /// </summary>
        public string InventoryRequirement => LanguageResolver.InventoryRequirementHeading.ToUpperInvariant();

        public string InventoryViewList => LanguageResolver.InventoryViewList;
        public string InventoryRequirementsText => LanguageResolver.InventoryRequirementsText;

        /// <summary>
        /// Holds whichever empty-state message FetchInstallSummary chose: the non-SalesForce text,
        /// the error text for a null summary, or the no-lines text.
        /// </summary>
        public string NoTableItemsText
        {
            get => _noInstallSummaryText;
            set
            {
                _noInstallSummaryText = value;
                RaisePropertyChanged(() => NoTableItemsText);
            }
        }

        public bool HasTableItems
        {
            get => _hasTableItems;
            set
            {
                _hasTableItems = value;
                RaisePropertyChanged(() => HasTableItems);
            }
        }

        public bool HasNoTableItems
        {
            get => _hasNoTableItems;
            set
            {
                _hasNoTableItems = value;
                RaisePropertyChanged(() => HasNoTableItems);
            }
        }

        public bool AcceptButtonEnabled
        {
            get => _acceptButtonEnabled;
            set
            {
                _acceptButtonEnabled = value;
                // The colour is assigned before this property's own notification, so AcceptColor's
                // change goes out first; setting false selects the disabled colour, and setting
                // true restores the enabled one.
                AcceptColor = value ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;

                RaisePropertyChanged(() => AcceptButtonEnabled);
            }
        }

        public MvxColor AcceptColor
        {
            get => _acceptColor;
            set
            {
                _acceptColor = value;
                RaisePropertyChanged(() => AcceptColor);
            }
        }

        /// <summary>
        /// Set from the install summary's device name, and only for SalesForce users whose summary
        /// is not null.
        /// </summary>
        public string MobileDevice
        {
            get => _mobileDevice; 
            set
            {
                _mobileDevice = value;
                RaisePropertyChanged(() => MobileDevice);
            }
        }

        /********************* LANGUAGE OVERRIDES **************************************/

        public string CancelButtonLabel => LanguageResolver.Cancel.ToUpperInvariant();

        public string AcceptButtonLabel => LanguageResolver.Accept.ToUpperInvariant();

        public string AccountNameLabel => LanguageResolver.AccountName;

        public string AddressLabel => LanguageResolver.Address;

        public string AdminInformationHeading => LanguageResolver.AdminInformation.ToUpperInvariant();

        public string AssetSummaryHeading => LanguageResolver.AssetSummary.ToUpperInvariant();

        public string ConfigHeading => LanguageResolver.Config.ToUpperInvariant();

        public string ContactNameLabel => LanguageResolver.ContactName;

        public string ContactPhoneLabel => LanguageResolver.ContactPhone;

        public string DescriptionLabel => LanguageResolver.Description;

        public string FitmentDateTimeLabel => LanguageResolver.FitmentDateTime;

        public string InstallSummaryHeading => LanguageResolver.InstallSummary.ToUpperInvariant();

        public string MakeLabel => LanguageResolver.Make;

        public string MobileDeviceLabel => LanguageResolver.MobileDevice;

        public string ModelLabel => LanguageResolver.Model;

        public string PriorityLabel => LanguageResolver.Priority;
        public string SecondaryDeviceLabel => LanguageResolver.SecondaryDevice;

        public string SpecialInstructionsLabel => LanguageResolver.SpecialInstructions;

        public string StatusLabel => LanguageResolver.Status;

        public string SubjectLabel => LanguageResolver.Subject;

        public string VINLabel => LanguageResolver.VIN;

        public string WorkOrderNumberLabel => LanguageResolver.WorkOrderNumber;

        public string YearLabel => LanguageResolver.Year;
    }
}
