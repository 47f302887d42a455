/*
 * Builds a three-row selection list (organisation, site, asset) and keeps each row's detail text
 * in step with the selections held by the data service. Initialize creates the rows, subscribes to
 * selection-change messages, then loads organisations and sites, auto-selecting either one when
 * exactly one exists. DoOptionsDetails then refreshes the rows in the order organisation, site,
 * asset, because later steps read what earlier ones stored. The fields _selectedOrg and
 * _selectedSite hold the last values read and decide which rows NavigateToView will open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MobileUnitConfig;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Common;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Core
{
	/// <summary>
	/// Selections view model.
	/// </summary>
	public class SelectionsViewModel : MessengerBaseViewModel
    {
		#region Private Members
		/// <summary>
		/// Set by DoOrganisationOptionDetail; while it is null, NavigateToView refuses every row
		/// except the organisation row.
		/// </summary>
		private OrganisationModel _selectedOrg;
		/// <summary>
		/// Set by DoSitesOptionDetail; the asset row can only be opened while this is non-null.
		/// </summary>
		private SiteModel _selectedSite;
		private readonly IDataService _dataService;
		private MvxSubscriptionToken _subscriptionToken;
		private IList<TechnicianTool.Core.ViewModels.SelectionOptionViewModel> _selectionOptions;
		private MvxCommand<SelectionOptionViewModel> _navCommand;
		/// <summary>
		/// Scratch list filled by the Add*Option methods; CreateOptions publishes a sorted copy of
		/// it as SelectionOptions.
		/// </summary>
		private IList<SelectionOptionViewModel> _tempSelectionOptions;
		private IMvxMessenger _messenger;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionsViewModel"/> class.
		/// </summary>
		/// <param name="messenger">Messenger.</param>
		/// <param name="dataService">Data service.</param>
		public SelectionsViewModel(IMvxMessenger messenger, IDataService dataService) : base(messenger)
		{
			this._dataService = dataService;
			this._messenger = messenger;
		}
		#endregion

		#region Base Methods
		/// <summary>
		/// Initialize this instance.
		/// </summary>
		/// <returns>The initialize.</returns>
		public override async Task Initialize()
		{
			// CreateOptions must run first, because GetOrgsAndSites reaches SetLoadingState and
			// the detail methods, which all look up rows in SelectionOptions.
			CreateOptions();
			// The token is kept so that ViewDestroy can pass it to Unsubscribe.
			this._subscriptionToken = this._messenger.Subscribe<SelectionsChangeMessage>(this.OnSelected);
			await GetOrgsAndSites();
		}

		/// <summary>
		/// Views the destroy.
		/// </summary>
		/// <param name="viewFinishing">If set to <c>true</c> view finishing.</param>
		public override void ViewDestroy(bool viewFinishing = true)
		{
			this._messenger.Unsubscribe<SelectionsChangeMessage>(this._subscriptionToken);
			base.ViewDestroy(viewFinishing);
		}

		/// <summary>
		/// Views the appearing.
		/// </summary>
		public override void ViewAppearing()
		{
			base.ViewAppearing();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the selection options.
		/// </summary>
		/// <value>The selection options.</value>
		public IList<SelectionOptionViewModel> SelectionOptions 
		{
			get => this._selectionOptions;
			set
			{
				this._selectionOptions = value;
				this.RaisePropertyChanged(() => SelectionOptions);
			}
		}

		/// <summary>
		/// Gets or sets the item selected command.
		/// </summary>
		/// <value>The item selected command.</value>
		public ICommand ItemSelectedCommand
		{
			get
			{
				this._navCommand = this._navCommand ?? new MvxCommand<SelectionOptionViewModel>(this.NavigateToView);
				return this._navCommand;
			}
		}
		#endregion

		#region Messages

		/// <summary>
		/// Handles the selections change message
		/// </summary>
		/// <param name="obj">Object.</param>
		public async void OnSelected(SelectionsChangeMessage obj)
		{
			// Messages whose sender is not a MessengerBaseViewModel are ignored.
			if (!(obj.Sender is MessengerBaseViewModel))
			{
				return;
			}

			// Dispatch uses the sender's runtime type name, so only these exact view model types
			// match; any other name falls through with no action.
			switch (obj.Sender.GetType().Name)
			{
				case nameof(OrganisationsViewModel):
					var sender = obj.Sender as OrganisationsViewModel;
					// An organisation change refreshes all three rows and passes the chosen item,
					// so its name is shown while the other rows load.
					await this.DoOptionsDetails(sender.SelectedItem, showLoader: true);
					break;
				case nameof(SitesViewModel):
					// A site change re-reads only the site row.
					await this.DoSitesOptionDetail(showLoader: true);
					break;
				case nameof(AssetsViewModel):
				case nameof(AssetsSearchViewModel):
					// DoAssetsOptiondetail is synchronous, so there is nothing to await.
					this.DoAssetsOptiondetail(showLoader: true);
					break;
			}
		}

        #endregion

        #region Private Methods

		/// <summary>
		/// Creates the options.
		/// </summary>
        public void CreateOptions()
		{
			try
			{
				this._tempSelectionOptions = new List<SelectionOptionViewModel>();
				this.AddOrganisationsOption();
				this.AddSitesOption();
				this.AddAssetsOption();

				// Sorting by Index gives the display order organisation (0), site (1), asset (2),
				// whatever order the rows were added in.
				this.SelectionOptions = this._tempSelectionOptions.OrderBy(i => i.Index).ToList();
			}
			catch (Exception ex) 
			{
				// The exception is reported and not rethrown; SelectionOptions keeps its previous
				// value, which is null on the first call.
				ErrorHandler.HandleError("Failed to create options!", ex, this.GetType().Name, nameof(CreateOptions));
			}

		}

		/// <summary>
		/// Does the options details.
		/// </summary>
		/// <returns>The options details.</returns>
		/// <param name="org">Org.</param>
		/// <param name="showLoader">If set to <c>true</c> show loader.</param>
		public async Task DoOptionsDetails(OrganisationViewModel org = null, bool showLoader = false)
		{
			// Only OnSelected passes showLoader as true. GetOrgsAndSites uses the default, so
			// IsLoading stays unchanged there while IsRefreshing is set instead.
			if (showLoader)
			{
				this.IsLoading = true;
			}

			// With no organisation passed in, the name comes from the data service. If none is
			// selected, SetLoadingState is skipped and the rows keep their old text until the
			// calls below overwrite it.
			if (org == null)
			{
				OrganisationModel selectedOrg = await this._dataService.GetSelectedOrganisation();
				if (selectedOrg != null)
				{
					this.SetLoadingState(selectedOrg.Name);
				}
			}
			else
			{
				this.SetLoadingState(org.Name.ToUpper());
			}
			
			// The order matters. DoSitesOptionDetail filters sites by the stored organisation, and
			// DoAssetsOptiondetail reads _selectedOrg and _selectedSite, which are set by the two
			// calls before it.
			await this.DoOrganisationOptionDetail();
			await this.DoSitesOptionDetail();
			this.DoAssetsOptiondetail();

            if (showLoader)
            {
                this.IsLoading = false;
            }

        }

		/// <summary>
		/// Refreshes the data.
		/// </summary>
		/// <returns>The data.</returns>
		public override async Task RefreshData()
		{
			// The refresh path clears the data service cache before reloading.
			await GetOrgsAndSites(true);
		}

		/// <summary>
		/// Gets the orgs.
		/// </summary>
		/// <returns>The orgs.</returns>
		/// <param name="clearCache">If set to <c>true</c> clear cache.</param>
		public async Task GetOrgsAndSites(bool clearCache = false)
		{
			// This is set before the try block, so the finally block always pairs with it.
			IsRefreshing = true;
			try
			{
			if (clearCache)
			{
				await _dataService.ClearCache();
			}

			var selectedOrg = await _dataService.GetSelectedOrganisation();
			var selectedSite = await _dataService.GetSelectedSite();
			var orgs = await _dataService.FetchOrganisations();
			var sites = await _dataService.FetchSites();

			// Auto-selection happens only when nothing is selected and exactly one organisation
			// exists. For example, a count of 1 stores that organisation, while a count of 0 or 3
			// changes nothing.
			if (selectedOrg == null && orgs != null && orgs.Count == 1)
			{
				await _dataService.UpdateSelectedOrganisation(orgs.FirstOrDefault());
			}

			// Here the count covers all fetched sites, not only those of the selected
			// organisation; DoSitesOptionDetail applies the organisation filter later.
			if (selectedSite == null && sites != null && sites.Count == 1)
			{
				await _dataService.UpdateSelectedSite(sites.FirstOrDefault());
			}

            // This runs after the auto-selection above, so the rows show any choice just made.
            await DoOptionsDetails();
			}
			finally
			{
				// IsRefreshing is cleared even when a call above throws, so NavigateToView is not blocked.
				IsRefreshing = false;
			}
		}
		#endregion

		#region More Private Methods

		/// <summary>
		/// Sets the loading state.
		/// </summary>
		/// <param name="orgname">Orgname.</param>
		private void SetLoadingState(string orgname)
		{
			// Requires SelectionOptions to be set. Every row shows the Loading text except the
			// organisation row, which shows the name in upper case.
			foreach (var option in SelectionOptions)
			{
				option.OptionDetail = option.Option == SelectionOptionViewModel.OptionType.Organisation ? orgname.ToUpper() : LanguageResolver.Loading;
			}
		}

		/// <summary>
		/// Navigates to view.
		/// </summary>
		/// <param name="option">Option.</param>
		private async void NavigateToView(SelectionOptionViewModel option)
		{
			// Taps are ignored while a refresh or load is under way.
			if (IsRefreshing || IsLoading)
			{
				return;
			}

			// The checks build a chain: organisation is always open, site needs an organisation,
			// and asset needs both. For example, an organisation with no site plus a tap on asset
			// shows the SiteNotSelected alert.
			if (this._selectedOrg == null && option.Option != SelectionOptionViewModel.OptionType.Organisation)
			{
				Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.OrgNotSelected, null, null, LanguageResolver.Ok);
				return;
			}

			if (option.Option != SelectionOptionViewModel.OptionType.Organisation &&
				option.Option != SelectionOptionViewModel.OptionType.Site &&
				this._selectedSite == null)
			{
				Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.SiteNotSelected, null, null, LanguageResolver.Ok);
				return;
			}

			switch (option.Option)
			{
				case SelectionOptionViewModel.OptionType.Organisation:
					// The organisation screen is told it was opened from Selections through its
					// navigation parameter.
					await Mvx.Resolve<IMvxNavigationService>().Navigate<OrganisationsViewModel, NavigationFrom>(NavigationFrom.Selections);
					break;
				case SelectionOptionViewModel.OptionType.Site:
					await Mvx.Resolve<IMvxNavigationService>().Navigate<SitesViewModel>();
					break;
				case SelectionOptionViewModel.OptionType.Asset:
					await Mvx.Resolve<IMvxNavigationService>().Navigate<AssetsSearchViewModel>();
					break;
			}
		}

		/// <summary>
		/// Adds the organisations option.
		/// </summary>
		private void AddOrganisationsOption()
		{
			// A row is added only if no row of the same type is already in the scratch list, so
			// each type appears once.
			var currentOption = this._tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Organisation);
			if (currentOption == null)
			{
				currentOption = new SelectionOptionViewModel
				{
					OptionTitle = LanguageResolver.SelectionOrg,
					Option = SelectionOptionViewModel.OptionType.Organisation,
					ShowDisclosure = true,
					Index = 0
				};
				this._tempSelectionOptions.Add(currentOption);
			}
		}

		/// <summary>
		/// Does the organisation option detail.
		/// </summary>
		/// <returns>The organisation option detail.</returns>
		/// <param name="showLoader">If set to <c>true</c> show loader.</param>
		private async Task DoOrganisationOptionDetail(bool showLoader = false)
		{
			// The organisation row must exist, because its OptionDetail is assigned below without
			// a null check.
			var option = this.SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Organisation);
			this._selectedOrg = await this._dataService.GetSelectedOrganisation();

			if (this._selectedOrg == null)
			{
				// Fallback when nothing is stored: if the cache holds exactly one organisation, it
				// becomes the selection and is saved back to the data service.
				var fetchedOrgs = await this._dataService.GetOrganisationsFromCache();

				if(fetchedOrgs != null && fetchedOrgs.Count == 1)
				{
					this._selectedOrg = fetchedOrgs.FirstOrDefault();
					await this._dataService.UpdateSelectedOrganisation(this._selectedOrg);
				}
			}
            		
			// The row shows the upper-cased organisation name, or NoneSelectedLabel when none is
			// selected.
			option.OptionDetail = this._selectedOrg != null ? this._selectedOrg.Name.ToUpper() : LanguageResolver.NoneSelectedLabel;

		}

		/// <summary>
		/// Adds the sites option.
		/// </summary>
		private void AddSitesOption()
		{
			var currentOption = this._tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Site);
			if(currentOption == null)
			{
				currentOption = new SelectionOptionViewModel 
				{ 
					OptionTitle = LanguageResolver.SelectionSite,
					Option = SelectionOptionViewModel.OptionType.Site,
					ShowDisclosure = true,
					Index = 1
				};
				this._tempSelectionOptions.Add(currentOption);
			}
		}

		/// <summary>
		/// Does the site option detail.
		/// </summary>
		/// <returns>The site option detail.</returns>
		/// <param name="showLoader">If set to <c>true</c> show loader.</param>
		public async Task DoSitesOptionDetail(bool showLoader = false)
		{
			// OnSelected passes true when the site changes, so this method manages IsLoading
			// itself.
			if (showLoader) 
			{
				this.IsLoading = true;
			}

			SelectionOptionViewModel siteOption = this.SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Site);
			this._selectedSite = await this._dataService.GetSelectedSite();

            if (this._selectedSite == null)
            {
                var sites = await this._dataService.GetSitesFromCache();
                var selectedOrg = await this._dataService.GetSelectedOrganisation();

                if (sites != null && sites.Count > 0)
                {
                    // Sites are kept only if their OrgId string equals the selected organisation's
                    // Id converted to a string; for example, Id 42 keeps sites with OrgId "42".
                    // With no organisation selected, every cached site is considered.
                    sites = selectedOrg != null ? sites.Where(s => s.OrgId == selectedOrg.Id.ToString()).ToList() : sites;

					// Only a single remaining site is auto-selected and saved; two matches leave
					// the site unselected.
					if (sites != null && sites.Count == 1)
					{
						this._selectedSite = sites.FirstOrDefault();
						await this._dataService.UpdateSelectedSite(this._selectedSite);
					}

                }
            }

			// The row shows the upper-cased site name, or NoneSelectedLabel when no site is
			// selected.
			siteOption.OptionDetail = this._selectedSite != null ? this._selectedSite.Name.ToUpper() : LanguageResolver.NoneSelectedLabel;

            if (showLoader)
            {
                this.IsLoading = false;
            }
        }

		/// <summary>
		/// Adds the assets option.
		/// </summary>
		private void AddAssetsOption()
		{
			var currentOption = this._tempSelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Asset);
			if (currentOption == null)
			{
				currentOption = new SelectionOptionViewModel 
				{ 
					OptionTitle = LanguageResolver.SelectionAsset,
					Option = SelectionOptionViewModel.OptionType.Asset,
					ShowDisclosure = true,
					Index = 2
				};
				this._tempSelectionOptions.Add(currentOption);
			}
		}

		/// <summary>
		/// Does the assets optiondetail.
		/// </summary>
		/// <returns>The assets optiondetail.</returns>
		/// <param name="showLoader">If set to <c>true</c> show loader.</param>
		private void DoAssetsOptiondetail(bool showLoader = false)
		{
			if (showLoader)
			{
				this.IsLoading = true;
			}

			SelectionOptionViewModel assetOption = this.SelectionOptions.FirstOrDefault(s => s.Option == SelectionOptionViewModel.OptionType.Asset);

			if (this._selectedOrg != null && this._selectedSite != null)
			{
				var selectedAsset = this._dataService.SelectedAsset;
			}

			// The asset row shows the asset's Description exactly as the data service holds it,
			// not upper-cased, or NoneSelectedLabel when no asset is selected.
			assetOption.OptionDetail = this._dataService.SelectedAsset != null ? this._dataService.SelectedAsset.Description : LanguageResolver.NoneSelectedLabel;

            if (showLoader)
            {
                this.IsLoading = false;
            }
        }

        #endregion
    }
}
