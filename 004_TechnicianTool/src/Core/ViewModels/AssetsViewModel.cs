/*
 * Shows a list of asset items handed over through Prepare and handles the user's choice of one.
 * SelectCommand runs SelectAsset, which unchecks the item matching the data service's current
 * asset, checks the chosen item, records it in the data service, and copies its fields into the
 * shared details helper. It then navigates to the work order screen with the chosen item mapped to
 * an AssetModel and publishes a selection-change message. Prepare has to run before any selection,
 * because SelectAsset reads _assetList directly.
 */
using AutoMapper;
using MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Core.ViewModels
{
    public class AssetsViewModel : MessengerBaseViewModel, IMvxViewModel<AssetsList>
    {
        private readonly IDataService _dataService;
        private readonly IMapper _mapper;
        private IAssetDetailsViewModelHelper _assetDetailsViewModelHelper;
        private MvxCommand<AssetViewModel> _selectCommand;
        private AssetViewModel _selectedAsset;
        private ObservableCollection<AssetViewModel> _assetList;

        public AssetsViewModel(IMvxMessenger messenger, IDataService dataService, IMapper mapper,
            IAssetDetailsViewModelHelper assetDetailsViewModelHelper)
            : base(messenger)
        {
            _dataService = dataService;
            _mapper = mapper;
            // Assigned through the property, so a change notification is raised during
            // construction.
            AssetDetailsViewModelHelper = assetDetailsViewModelHelper;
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

        public ICommand SelectCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                _selectCommand = _selectCommand ?? new MvxCommand<AssetViewModel>(SelectAsset);
                return _selectCommand;
            }
        }

        public AssetViewModel SelectedAsset
        {
            get { return _selectedAsset; }
            set
            {
                // A null value is ignored, so a binding that clears its selection keeps the last
                // chosen asset.
                if (value != null)
                {
                    _selectedAsset = value;
                    RaisePropertyChanged(() => SelectedAsset);
                }
            }
        }

        public string SelectTitle => LanguageResolver.AssetSelectTitle;

        public ObservableCollection<AssetViewModel> AssetList
        {
            get { return _assetList; }
            set
            {
                _assetList = value;
                RaisePropertyChanged(() => AssetList);
            }
        }

        private void SelectAsset(AssetViewModel selectedAsset)
        {
            // A null parameter returns before IsLoading is touched.
            if (selectedAsset == null)
            {
                return;
            }
            try
            {
                IsLoading = true;

                var currentAsset = _dataService.SelectedAsset;

                if (currentAsset != null)
                {
                    // The previous asset is matched by Id against each item's AssetId; if it is
                    // not in this list, nothing is unchecked.
                    var asset = _assetList.FirstOrDefault(a => a.AssetId == currentAsset.Id);

                    if (asset != null)
                    {
                        asset.Selected = false;
                    }
                }

                // The chosen item is looked up again in _assetList by AssetId; if no item matches,
                // the dereference throws and the catch below handles it.
                _assetList.FirstOrDefault(a => a.AssetId == selectedAsset.AssetId).Selected = true;

                _dataService.UpdateSelectedAsset(selectedAsset);

                var helper = AssetDetailsViewModelHelper;
                helper.AssetDescription = selectedAsset.Description;
                helper.Registration = selectedAsset.RegistrationNumber;
                helper.AssetId = selectedAsset.AssetId.ToString();
                // The IMEI shown is the not-available text, not the asset's own IMEI.
                helper.IMEI = LanguageResolver.NotAvailable;
                helper.OrganisationName = selectedAsset.Organisation;
                helper.SiteName = selectedAsset.Site;
                // The helper is assigned back to the property so bindings on
                // AssetDetailsViewModelHelper are notified, since its fields were changed in
                // place.
                AssetDetailsViewModelHelper = helper;

                // AutoMapper turns the item into an AssetModel, and that model is the navigation
                // parameter for MyWorkOrderViewModel.
                NavigationService.Navigate<MyWorkOrderViewModel, AssetModel>(_mapper.Map<AssetViewModel, AssetModel>(selectedAsset));

                // The message carries an empty string as its text.
                Messenger.Publish(new SelectionsChangeMessage(this, string.Empty));

                // Reached only on success; after a failure the catch below clears IsLoading.
                IsLoading = false;
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError("AssetsViewModel failed to select asset!", e, GetType().Name,
                    nameof(SelectAsset));
                IsLoading = false;
            }
        }

        /// <summary>
        /// Stores the list in the field without going through AssetList, so no AssetList change
        /// notification is raised here. A null assetListObject throws.
        /// </summary>
        public async void Prepare(AssetsList assetListObject)
        {
            _assetList = assetListObject.AssetList;
        }
    }
}
