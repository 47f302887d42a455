/*
 * Lets the user move the current asset to another site. Sites are fetched from the data service
 * while the view is appearing. SearchString narrows them into FilteredList, which is rebuilt as a
 * new collection from SiteList on every change. Selecting a site asks for confirmation.
 * UpdateAssetSite then writes the new site onto the shared asset details view model, converts it
 * to a model and sends it, and either closes this page or restores the previous site. IsLoading is
 * both a busy flag and a guard that ignores selections while a fetch or save is running.
 */
using Akavache;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.Extensions.Converters;
using TechnicianTool.Core.ViewModels.Interfaces;

namespace TechnicianTool.Core.ViewModels
{
    public class ChangeAssetSitesViewModel : MessengerBaseViewModel
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IUserInteraction _userInteraction;
        private readonly IAssetDetailsViewModel _assetDetailsViewModel;
        private MvxCommand<SiteViewModel> _selectionChangedCommand;

        private ObservableCollection<SiteViewModel> _siteList;
        private ObservableCollection<SiteViewModel> _filteredList;
        private string _searchString;
        private bool _isSaving;


        public ChangeAssetSitesViewModel(IMvxLogProvider logProvider
            , IMvxNavigationService navigationService
            , IMvxMessenger messenger
            , IDataService dataService
            , IAssetDetailsViewModel assetDetailsViewModel
            , IUserInteraction userInteraction) : base(logProvider, navigationService)
        {
            _dataService = dataService;
            _assetDetailsViewModel = assetDetailsViewModel;
            this.navigationService = navigationService;
            _userInteraction = userInteraction;
        }
        public override void ViewAppeared()
        {
            //Dont display popup if session has expired.
            base.ViewAppeared();
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }

        /// <inheritdoc />
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The fetch runs on a thread-pool task that is not awaited, so the view is not held
            // up; failures are handled inside RefreshSites.
            Task.Run(async () =>
            {
                await RefreshSites();
            });
        }

        public ICommand SelectionChangedCommand
        {
            // Created on first read and cached, so every binding gets the same command instance.
            get => _selectionChangedCommand = _selectionChangedCommand ?? new MvxCommand<SiteViewModel>(ChangeAssetSite);
        }

        public ObservableCollection<SiteViewModel> SiteList
        {
            get => _siteList;
            set
            {
                _siteList = value;
                RaisePropertyChanged(() => SiteList);
            }
        }
        /// <summary>
        /// Has no setter; it is replaced only by the SearchString setter and RefreshSites, which
        /// raise its change notification themselves.
        /// </summary>
        public ObservableCollection<SiteViewModel> FilteredList
        {
            get => _filteredList;
        }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                // An empty or null search shows a copy of every site. Before SiteList is set,
                // an empty list is used instead.
                if (string.IsNullOrEmpty(value))
                    _filteredList = new ObservableCollection<SiteViewModel>(_siteList ?? Enumerable.Empty<SiteViewModel>());
                else
                {
                    // Matching ignores case and checks the name and the bread crumb. For example,
                    // "dep" matches a site named "North Depot". A site without a name is matched
                    // on its bread crumb only.
                    var filteredList = (_siteList ?? Enumerable.Empty<SiteViewModel>()).Where((o) =>
                       (!string.IsNullOrEmpty(o.Name) && o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                       (!string.IsNullOrEmpty(o.BreadCrumb) && o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                       );
                    _filteredList = new ObservableCollection<SiteViewModel>(filteredList);
                }
                // Both notifications are needed: the search box binds to SearchString, and the
                // list binds to FilteredList, which now holds a new collection.
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public string FilterBoxLocalization { get { return LanguageResolver.FilterBox; } }

        public bool IsSaving
        {
            get
            {
                return _isSaving;
            }
            set
            {
                SetProperty(ref _isSaving, value);
            }
        }


        public async Task RefreshSites()
        {
            // While this is true, ChangeAssetSite and UpdateAssetSite ignore selections.
            IsLoading = true;
            try
            {
                SiteList = await _dataService.FetchSites();
                // FilteredList is reset to every fetched site without reapplying the current
                // SearchString.
                _filteredList = new ObservableCollection<SiteViewModel>(_siteList);
                await RaisePropertyChanged(() => FilteredList);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("SitesViewModel failed to refresh sites!", ex, this.GetType().Name, nameof(RefreshSites));
            }
            finally
            {
                IsLoading = false;
            }
        }

        private void ChangeAssetSite(SiteViewModel selectedSite)
        {
            // Taps that arrive while sites are loading or a save is running, or that carry no
            // site, are ignored.
            if (!IsLoading && selectedSite != null)
            {
                // The parts are joined with no separator added, so any spacing comes from the
                // resource strings.
                string confirmationMessage = LanguageResolver.AreYouSure + _assetDetailsViewModel.AssetDescription + LanguageResolver.To + selectedSite.Name;
                var userInteraction = Mvx.IoCProvider.Resolve<IUserInteraction>();

                // UpdateAssetSite runs only if the user picks the Yes button; No leaves everything
                // unchanged.
                userInteraction.Confirm(confirmationMessage, async () => { await UpdateAssetSite(selectedSite); }, 
                LanguageResolver.ConfirmMoveAssetSite, 
                LanguageResolver.Yes.ToUpperInvariant(),
                LanguageResolver.No.ToUpperInvariant());
            }
        }

        public override async Task RefreshData()
        {
            // IsRefreshing stops a second refresh from starting while one is in progress; it is
            // reset after the sites are fetched.
            if (!IsRefreshing)
            {
                IsRefreshing = true;
                // The data service cache is cleared before the sites are fetched again.
                await _dataService.ClearCache();
                // The fetch is awaited here, so IsRefreshing stays true until it has finished.
                await Task.Run(async () =>
                {
                    await RefreshSites().ConfigureAwait(false);
                });
                IsRefreshing = false;
            }
        }


        private async Task UpdateAssetSite(SiteViewModel selectedSite)
        {
            // The old site is captured before any change, so both the failure branch and the catch
            // can restore it.
            var oldSiteName = _assetDetailsViewModel.SiteName;
            var oldSiteId = _assetDetailsViewModel.SiteId;
            if (selectedSite == null)
            {
                return;
            }

            try
            {
                if (selectedSite != null && !IsLoading)
                {
                    IsLoading = true;
                    IsSaving = true;

                    // unselect current
                    var currentAsset = _assetDetailsViewModel;
                    if (currentAsset != null)
                    {
                        // This runs before SiteId is overwritten, so it finds the entry for the
                        // site the asset currently has and clears its Selected flag.
                        var site = _siteList.FirstOrDefault(s => s.SiteId == currentAsset.SiteId);
                        if (site != null) site.Selected = false;
                    }

                    // select new item
                    var item = _siteList.FirstOrDefault(a => a.SiteId == selectedSite.SiteId);
                    item.Selected = true;
                    // The new site is written onto the shared details view model before
                    // conversion, so the model sent to the service carries it.
                    _assetDetailsViewModel.SiteId = selectedSite.SiteId;
                    _assetDetailsViewModel.SiteName = selectedSite.Name;

                    var asset = AssetConverter.ToModel(_assetDetailsViewModel);

                    var updatedModel = await _dataService.UpdateAssetDetails(_dataService.CurrentEnvironment, asset);

                    // Success needs a returned model whose SiteId equals the chosen one; any other
                    // result falls through to restore the old site and show an error toast.
                    if (updatedModel != null && updatedModel.SiteId == selectedSite.SiteId)
                    {
                        _assetDetailsViewModel.SiteId = selectedSite.SiteId;
                        _assetDetailsViewModel.SiteName = selectedSite.Name;
                        // Marks the shared details view model as changed from this device before
                        // the page closes.
                        _assetDetailsViewModel.UpdatedFromMobile = true;

                        await navigationService.Close(this);
                        return;
                    }
                    _assetDetailsViewModel.SiteId = oldSiteId;
                    _assetDetailsViewModel.SiteName = oldSiteName;
                    IsLoading = false;
                    IsSaving = false;
                    Mvx.IoCProvider.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AssetUpdateSiteError, Common.ToastGravity.Top);
                }
            }
            catch (Exception ex)
            {
                // Same rollback as the failure branch, but the error goes to the error handler
                // instead of a toast.
                _assetDetailsViewModel.SiteId = oldSiteId;
                _assetDetailsViewModel.SiteName = oldSiteName;
                IsLoading = false;
                IsSaving = false;
                ErrorHandler.HandleError("SitesViewModel failed to select site!", ex, this.GetType().Name, nameof(UpdateAssetSite));
            }
        }
    }
}
