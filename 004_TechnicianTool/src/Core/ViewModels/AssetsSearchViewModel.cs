/*
 * Searches assets by a typed string and routes the user by how many come back. GetAssets asks
 * IDataService for matches, copies the selected site and organisation names onto each result, then
 * opens the single match directly or hands several to a list screen. For a single match it also
 * marks the asset selected, fills the shared asset-details helper, and publishes a
 * selection-change message after navigation. AssetsList wraps the collection so it can travel as a
 * navigation parameter.
 */
using AutoMapper;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Core.ViewModels
{       
    public class AssetsSearchViewModel : MessengerBaseViewModel
    {
        readonly IDataService _dataService;
        readonly IMapper _mapper;

        /// <summary>
        /// The shared asset-details helper, which GetAssets fills in when a search yields exactly
        /// one asset.
        /// </summary>
        private IAssetDetailsViewModelHelper _assetDetailsViewModelHelper;
        private MvxAsyncCommand _searchCommand;
        private System.Collections.ObjectModel.ObservableCollection<AssetViewModel> _assetList;
        private string _searchString;

        public AssetsSearchViewModel(IMvxMessenger messenger, IDataService dataService, IMapper mapper, IAssetDetailsViewModelHelper assetDetailsViewModelHelper) : base(messenger)
        {
            _dataService = dataService;
            _mapper = mapper;
            AssetDetailsViewModelHelper = assetDetailsViewModelHelper;
        }

        public IAssetDetailsViewModelHelper AssetDetailsViewModelHelper
        {
            get => _assetDetailsViewModelHelper;
            set
            {
                _assetDetailsViewModelHelper = value;
                RaisePropertyChanged(() => this.AssetDetailsViewModelHelper);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                // Created on first read and reused, so every binding gets the same command
                // instance, which runs GetAssets.
                _searchCommand = _searchCommand ?? new MvxAsyncCommand(GetAssets);
                return _searchCommand;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<AssetViewModel> AssetList
        {
            get => _assetList;
            set
            {
                _assetList = value;
                RaisePropertyChanged(() => AssetList);
            }
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                RaisePropertyChanged(() => SearchString);
            }
        }

        public string SearchDescription
        {
            get => LanguageResolver.AssetSearch;
        }

        public async Task GetAssets()
        {
            // A null or empty search does nothing, and IsLoading is left untouched.
            if (string.IsNullOrEmpty(_searchString))
                return;

            IsLoading = true;

            // Assigned to the field rather than the property, so no notification fires here; one
            // is raised after the site and organisation names have been stamped onto the items.
            _assetList = await _dataService.FetchAssetList(_searchString);
            
            var selectedSite = await _dataService.GetSelectedSite();
            // A null result is treated as empty. When no site or organisation is selected, the
            // asset keeps its fetched value; a selection with a null name writes an empty string.
            foreach (var asset in _assetList ?? Enumerable.Empty<AssetViewModel>())
            {
                if (selectedSite != null)
                    asset.Site = selectedSite.Name ?? string.Empty;

                // Read once per asset, so five results mean five calls to the data service for the
                // same organisation.
                var selectedOrg = await _dataService.GetSelectedOrganisation();
                if (selectedOrg != null)
                    asset.Organisation = selectedOrg.Name ?? string.Empty;
            }

            RaisePropertyChanged(() => AssetList);           
            
            // Example: zero results or a null list keeps the user on this screen, one result opens
            // MyWorkOrderViewModel, and three results open AssetsViewModel with all three.
            if (_assetList != null && _assetList.Count > 0)
            {
                //If only one asset, go straight into it
                if (_assetList.Count == 1)
                {
                    var asset = _assetList.FirstOrDefault();
                    asset.Selected = true;
                    _dataService.UpdateSelectedAsset(asset);
                    var helper = AssetDetailsViewModelHelper;
                    helper.OrganisationName = asset.Organisation;
                    helper.SiteName = asset.Site;
                    helper.AssetDescription = asset.Description;
                    // IMEI gets the localized not-available text, not a value from the asset.
                    helper.IMEI = LanguageResolver.NotAvailable;
                    // Assigning the same instance back still runs the setter, which raises a
                    // notification for the whole helper so views bound through it re-read its
                    // values, including OrganisationName and SiteName, which do not notify on
                    // their own.
                    AssetDetailsViewModelHelper = helper;
                    // The asset view model is mapped to AssetModel, the parameter type
                    // MyWorkOrderViewModel takes, and the message below is published only after
                    // this navigation has been awaited.
                    await NavigationService.Navigate<MyWorkOrderViewModel, AssetModel>(_mapper.Map<AssetViewModel, AssetModel>(asset));
                    Messenger.Publish(new SelectionsChangeMessage(this, string.Empty));
                }
                else
                {
                    await NavigationService.Navigate<AssetsViewModel, AssetsList>(new AssetsList { AssetList = _assetList });
                }
            }

            // Cleared only after navigation has been awaited, so the busy state covers both the
            // search and the move to the next screen.
            IsLoading = false;
        }
    }


	/// <summary>
	/// Carries the result collection as the navigation parameter for AssetsViewModel; the
	/// collection is shared by reference, not copied.
	/// </summary>
	public class AssetsList
    {
		public System.Collections.ObjectModel.ObservableCollection<AssetViewModel> AssetList;
    }
}
