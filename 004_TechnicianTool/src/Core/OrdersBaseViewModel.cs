/*
 * Backs the order list views: it loads orders from IDataService, keeps a search-filtered copy and
 * drives the check-in, check-out and remove actions. FetchWorkOrders fills the full list and
 * resets SearchString, whose setter is the only place FilteredList is rebuilt. IsCheckedIn writes
 * through to IDataService, and SwitchBack and SwitchEditMode copy that state and the edit mode
 * down to each shown order. DoDone and RefreshData start their service calls on background tasks
 * and return before those calls finish; IsLoading or IsFetchingOrders shows that the work is in
 * progress.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System.Linq;

using TechnicianTool.Common;

namespace TechnicianTool.Core
{
    // This ViewModel is shared by the Work Orders and My Orders views
    // each view uses a different concretion
	public class OrdersBaseViewModel 
		: MessengerBaseViewModel
	{
		public OrdersBaseViewModel(IMvxMessenger messenger) : base(messenger)
		{			
		}

		public string CancelLabel
		{
			get
			{
			    return LanguageResolver.Cancel.ToUpperInvariant();
			}
		}

		public bool IsShowingMyOrders
		{
			get
			{
				return _isShowingMyOrders;
			}
			set
			{
				_isShowingMyOrders = value;
				RaisePropertyChanged(() => IsShowingMyOrders);
			}
		}

		public string Count
		{
			get
			{
				// Counts the whole fetched list, not the filtered one, so the label stays the same
				// while a search is active.
				return string.Format(LanguageResolver.OrderCountLabel, _allList.Count.ToString());
			}
		}

		public string ButtonLabel
		{
			get
			{
                // In My Orders the label follows state: edit mode gives the Remove text, otherwise
                // CheckIn while checked out and CheckOut while checked in. The other view always
                // shows Done. These labels match the branches DoDone takes.
                if (IsShowingMyOrders)
                {
                    if (!EditMode)
                    {
                        if (!IsCheckedIn)
                        {
                            return LanguageResolver.CheckIn.ToUpperInvariant();
                        }
                        else
                        {
                            return LanguageResolver.CheckOut.ToUpperInvariant();
                        }
                    }
                    else
                    {
                        return LanguageResolver.Remove.ToUpperInvariant();
                    }
                }
                else
                    return LanguageResolver.Done.ToUpperInvariant();
			}
		}

		public string SearchString
		{
			get
			{
				return _searchString;
			}
			set
			{
				_searchString = value;
				// An empty search shares the full list itself rather than a copy.
				if (string.IsNullOrEmpty(value))
				{
					_filteredList = _allList;
				}
				else
				{
					// Case-insensitive substring match over six fields; for example, the search
					// "north" keeps an order whose Region is "North East". AccountName and
					// OrderNumber are lowercased without a null check, so both must be set on
					// every order. The other four fields are skipped when empty.
					_filteredList = _allList.Where(o => o.AccountName.ToLowerInvariant().Contains(value.ToLowerInvariant())
					                               || o.OrderNumber.ToLowerInvariant().Contains(value.ToLowerInvariant())
                                                   || (!string.IsNullOrEmpty(o.Subject) && o.Subject.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                                                   || (!string.IsNullOrEmpty(o.FitmentPartner) && o.FitmentPartner.ToLowerInvariant().Contains(value.ToLowerInvariant()))
                                                   || (!string.IsNullOrEmpty(o.Region) && o.Region.ToLowerInvariant().Contains(value.ToLowerInvariant()))                                                   
					                               || (!string.IsNullOrEmpty(o.Status) && o.Status.ToLowerInvariant().Contains(value.ToLowerInvariant()))).ToList();
				}
				RaisePropertyChanged(() => SearchString);
				RaisePropertyChanged(() => FilteredList);
			}
		}

        private List<OrderViewModel> _allList;
		public List<OrderViewModel> AllList
		{
			get
			{
				return _allList;
			}
			set
			{
                // Setting the list neither rebuilds FilteredList nor raises any change. Assign
                // SearchString afterwards to refresh the view, as FetchWorkOrders does.
                _allList = value;
			}
		}

		private List<OrderViewModel> _filteredList;
		public List<OrderViewModel> FilteredList
		{
			get
			{
				return _filteredList;
			}
		}

		private bool _isFetchingOrders;
		public bool IsFetchingOrders
		{
			get 
			{
				return _isFetchingOrders;
			}
			set
			{
				_isFetchingOrders = value;
				RaisePropertyChanged(() => IsFetchingOrders);
			}
		}

		private bool _isCheckedIn;

        /// <summary>
        /// Returns whether globally this user is checked in or not. 
        /// For the MyOrders view, we need to switch back to the global value if we cancel checking in and out
        /// </summary>
        /// <value><c>true</c> if this instance is checked in; otherwise, <c>false</c>.</value>
        public bool IsCheckedIn
		{
			get
			{
				return _isCheckedIn;
			}
			set
			{
				_isCheckedIn = value;
				// Every set also updates the global check-in state in IDataService, which
				// SwitchBack later reads back.
				Mvx.Resolve<IDataService>().IsCheckedIn = value;
				RaisePropertyChanged(() => IsCheckedIn);
			}
		}

		private NavigationFrom _navigationFrom;
		public NavigationFrom NavigationFrom
		{
			get
			{ 
				return _navigationFrom;
			}
			set 
			{
				_navigationFrom = value;
			}
		}

		private bool _editMode;
		public bool EditMode
		{
			get
			{
				return _editMode;
			}
			set
			{
				_editMode = value;
				RaisePropertyChanged(() => EditMode);
				// The button label depends on edit mode, so it is raised as well.
				RaisePropertyChanged(() => ButtonLabel);            
			}
		}

		private bool _upDateButton;
		public bool UpDateButton
		{
			get 
			{
				return _upDateButton;
			}
			set 
			{
				_upDateButton = value;
				RaisePropertyChanged(() => UpDateButton);
			}
		}

		private string _searchString;
		private bool _isShowingMyOrders;
        private bool _navigateToMyWorkOrders;

		public bool NavigateToMyWorkOrders
		{
			get
			{ 
				return _navigateToMyWorkOrders;
			}
			set
			{
				
				_navigateToMyWorkOrders = value;
				RaisePropertyChanged(() => NavigateToMyWorkOrders);
			}
		}

        public string FilterBoxLocalization
        {
            get
            {
                return LanguageResolver.FilterBox;
            }
        }

		public void SwitchBack()
		{
			// There is nothing to reset before the first fetch has built the filtered list.
			if (_filteredList == null)
			{
                return;
			}
			var isLoggedIn = Mvx.Resolve<IDataService>().IsCheckedIn;
			// In My Orders each shown order takes the global check-in state; in the other view
			// every order is shown as checked in. Edit mode is then left, and the view's own flag
			// is reset to the global value.
			if (IsShowingMyOrders)
			{
				foreach (var order in FilteredList)
				{
					order.IsCheckedIn = isLoggedIn;
				}
			}
			else
			{
				foreach (var order in FilteredList)
				{
					order.IsCheckedIn = true;
				}
			}
			EditMode = false;
			IsCheckedIn = isLoggedIn;
			RaisePropertyChanged(() => ButtonLabel);
		}

        public async Task FetchWorkOrders()
		{
		    // IsLoading is toggled only outside a refresh. During RefreshData, which sets
		    // IsFetchingOrders first, only IsFetchingOrders signals the fetch.
		    if (!IsFetchingOrders)
                IsLoading = true;            	        
		    _allList = await Mvx.Resolve<IDataService>().FetchOrders(IsShowingMyOrders);
            // Resetting the search through the setter rebuilds FilteredList from the new list and
            // raises the change.
            SearchString = string.Empty;
		    RaisePropertyChanged(() => SearchString);
		    RaisePropertyChanged(() => Count);
		    RaisePropertyChanged(() => EditMode);
		    if (!IsFetchingOrders)
		        IsLoading = false;
		}

		public void ResetView()
		{
			RaisePropertyChanged(() => Count);
			RaisePropertyChanged(() => ButtonLabel);
		}

		public void SwitchEditMode()
		{
			// Flips the field directly and raises the changes only at the end, after every shown
			// order has been updated.
			_editMode = !EditMode;
			foreach (var order in FilteredList)
			{
				order.Selected = false;
				order.EditMode = _editMode;
				// In edit mode each order is shown as checked in; leaving edit mode restores the
				// view's IsCheckedIn value.
				order.IsCheckedIn = _editMode ? true : IsCheckedIn;
			}
			RaisePropertyChanged(() => EditMode);
			RaisePropertyChanged(() => ButtonLabel);
		}

		public void Clear()
		{
			foreach (var order in FilteredList)
			{
				order.Selected = false;
			}
			RaisePropertyChanged(() => FilteredList);
		}

        IMvxAsyncCommand<OrderViewModel> _orderSelectedCommand;
        public ICommand OrderSelectedCommand
        {
            get
            {
                // Created once on first access and then reused.
                _orderSelectedCommand =
                    _orderSelectedCommand ?? new MvxAsyncCommand<OrderViewModel>(DoSelectItem);
                return _orderSelectedCommand;
            }
        }

        IMvxAsyncCommand _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                _doneCommand =
                    _doneCommand ?? new MvxAsyncCommand(DoDone);
                return _doneCommand;
            }
        }

        IMvxAsyncCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand =
                    _cancelCommand ?? new MvxAsyncCommand(DoCancel);
                return _cancelCommand;
            }
        }

		// Handling selecting one of the accounts
        // In 'My Tasks' view select it for editing purposes
        // or if checked in, navigate to the tasks for that account
        // In 'Tasks' view navigate to the list of tasks for the account
        private async Task DoSelectItem(OrderViewModel order)
        {
            var dataService = Mvx.Resolve<IDataService>();
            if (IsShowingMyOrders)
            {
                if (EditMode)
                {
                    order.Selected = !order.Selected;                    
                }
                else
                {
                    if (!IsCheckedIn)
                    {                        
                        Mvx.Resolve<IUserInteraction>()
                           .ToastAlert(LanguageResolver.NotCheckedIn, ToastGravity.Top, 2000);
                    }
                    else
                    {
                        // Clear runs first, so whatever it resets, the next view finds the new
                        // current order and an empty ExcludeItems list.
                        dataService.Clear();
                        dataService.CurrentWorkOrder = order;
                        dataService.ExcludeItems = new List<string>();
                        await Mvx.Resolve<IMvxNavigationService>().Navigate<MyWorkOrderViewModel>();
                    }
                }
            }
            else
            {
                // The order is both stored in the data service and passed as the navigation
                // parameter.
                dataService.CurrentWorkOrder = order;
                await NavigationService.Navigate<WorkOrderViewModel, OrderViewModel> (
                    order
                );               
            }
		}

		// Handling the whole batch of selected orders in 'My Tasks' view
		// Either switch checked in/out state, or remove selected orders, depending on state of the view
		// if in edit mode: remove orders
		// if checked out mode: check in
		// if checked in mode: check out
		// In 'Tasks' view just navigate back to 'My Tasks'
		private async Task DoDone()
		{
			var dataService = Mvx.Resolve<IDataService>();
			if (IsShowingMyOrders)
			{
				if (EditMode)
				{
					IsLoading = true;
					// The task is not awaited, so the command finishes at once while IsLoading,
					// set just above, covers the work. Only the Ids of the selected orders are
					// sent, and the list is then fetched again. The finally block switches edit
					// mode back off even when the call fails.
					Task.Run(async () => {
						try
						{
							await dataService.DeAcceptWorkOrder(
								FilteredList.Where(m => m.Selected == true).Select(m => m.Id)
							);
							await FetchWorkOrders();
							SearchString = _searchString;
						}
						catch (System.Exception ex)
						{
							Mvx.Resolve<IUserInteraction>()
							   .ToastAlert(ex.Message, ToastGravity.Top, 2000);
						}
						finally
						{
							SwitchEditMode();
							IsLoading = false;
						}
					});
				}
				else
				{
					IsLoading = true;
					Task.Run(async () => {
						try
						{
							bool isWorking = false;
							// Calls CheckOut while checked in and CheckIn while checked out. A
							// false result leaves every flag as it was.
							if (IsCheckedIn)
							{
								isWorking = await dataService.CheckOut();
							}
							else
							{
								isWorking = await dataService.CheckIn();
							}
							if (isWorking)
							{
								// The new state is written through to IDataService and copied onto
								// each shown order.
								IsCheckedIn = !IsCheckedIn;
								foreach (var o in FilteredList)
								{
									o.IsCheckedIn = IsCheckedIn;
								}
							}
						}
						catch (System.Exception ex)
						{
							Mvx.Resolve<IUserInteraction>()
							   .ToastAlert(ex.Message, ToastGravity.Top, 2000);
						}
						finally
						{
							// Runs on both success and failure, so the label, the list and the
							// loading flag always reflect the outcome.
							RaisePropertyChanged(() => ButtonLabel);
							RaisePropertyChanged(() => FilteredList);
							IsLoading = false;
						}
					});
				}
			}
			else
			{
				// In the Tasks view, Done just opens My Orders; the navigation task is not
				// awaited.
				NavigationService.Navigate<MyWorkOrdersViewModel>();
			}
		}

		private async Task DoCancel()
		{
			// Only the view's edit flag is cleared. Unlike SwitchEditMode, this leaves the orders'
			// own Selected and EditMode flags as they are.
			EditMode = false;
        }

		public override async Task RefreshData()
		{
			IsFetchingOrders = true;
			var dataService = Mvx.Resolve<IDataService>();

			// ForceFetch is set before the background fetch starts.
			dataService.ForceFetch = true;

			// The task is not awaited, so RefreshData returns before the fetch ends. After the
			// fetch, SwitchBack resets edit mode and each order's check-in flag from the data
			// service. IsFetchingOrders is cleared in the finally block even when the fetch fails.
			Task.Run(async () =>
			{
				try
				{
					await FetchWorkOrders();
					SwitchBack();
				}
				catch (System.Exception ex)
				{
					Mvx.Resolve<IUserInteraction>()
					   .ToastAlert(ex.Message, ToastGravity.Top, 2000);
				}
				finally
				{
					IsFetchingOrders = false;
				}
			});
		}
	}
}
