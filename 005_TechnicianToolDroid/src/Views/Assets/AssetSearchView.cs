/*
 * Shows a search box and an organisation picker, passes searches to AssetSearchViewModel, and
 * shows or hides the soft keyboard. OnCreateView inflates the bound layout, and InitView then runs
 * InitControls, InitBindings and InitEvents in that order, because bindings and handlers need the
 * widgets found first. While the view model's IsBusy is true, the edit box and search button are
 * disabled and the progress bar shows instead. A search starts from the search button or the
 * keyboard's Search action, and each runs ViewModel.Search on a pool thread through Task.Run
 * without awaiting it. Touching children of the main layout clears focus and hides the keyboard.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.MvxValueConverters;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.Assets
{
    /// <summary>
    /// MvvmCross shows this fragment in content_frame under the NavigationViewModel host, and the
    /// true argument adds it to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.assets.AssetsSearchView")]
    public class AssetSearchView : MvxFragment, View.IOnTouchListener
    {
        private View _view;

        private TextView _searchDescription;
        private TextView _organisationTitle;
        private TextView _selectedOrganisation;
        private EditText _searchEditText;
        private ImageButton _searchButton;
        private ProgressBar _progressBar;
        private NavigationView _navigationView;
        private LinearLayout _selectOrganisationButton;
        private LinearLayout _mainView;
        /// <summary>
        /// Set again on every OnTouch and DismissKeyboard call; the other handlers look up their
        /// own local InputMethodManager instead.
        /// </summary>
        private InputMethodManager _inputMethodManager;

        /// <summary>
        /// Cache for the typed ViewModel property.
        /// </summary>
        private AssetSearchViewModel viewModel;

        public override void OnAttach(Context context)
        {
            TranslucentHelper.NormalNavigationBar(this);

            base.OnAttach(context);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            // The base result is discarded; the view returned is the one from BindingInflate in
            // InitView, so the bindings attach to it.
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView();

            return this._view;
        }

        /// <summary>
        /// Hides the base ViewModel with a typed one. If the base view model is not an
        /// AssetSearchViewModel, the cast gives null and is tried again on each access.
        /// </summary>
        public new AssetSearchViewModel ViewModel
        {
            get => viewModel ?? (viewModel = base.ViewModel as AssetSearchViewModel);
        }

        public override void OnResume()
        {
            // Started without awaiting, so OnResume goes on to base.OnResume before the
            // organisation is loaded.
            Task.Run(async () =>
            {
                await ViewModel.GetSelectedOrganisation(false);
            });

            base.OnResume();
        }

        private bool _isSearching;
        /// <summary>
        /// Target of a one-way binding from the view model's IsSearching. Only a change to false
        /// has a side effect: it clears the filter icon badge in the navigation view.
        /// </summary>
        public bool IsSearching 
        {
            get => _isSearching;
            set 
            {
                _isSearching = value;
                if (!_isSearching) 
                {
                    // The null-conditional guards calls made before InitView has assigned
                    // _navigationView, or when NavigationView.Instance was null.
                    _navigationView?.SetMenuIconAndBadge(NavigationIcon.Filter, false);
                }
            }
        }
        
        private void InitView()
        {
            _navigationView = NavigationView.Instance;
            // Inflated with no parent, and the root is stored for InitControls and the keyboard
            // calls.
            _view = this.BindingInflate(Resource.Layout.search_assets, null, true);

            InitControls();
            InitBindings();
            InitEvents();
        }

        private void InitControls()
        {
            _searchButton = _view.FindViewById<ImageButton>(Resource.Id.search_button);
            _searchDescription = _view.FindViewById<TextView>(Resource.Id.search_description);
            _searchEditText = _view.FindViewById<EditText>(Resource.Id.search_editText);
            _progressBar = _view.FindViewById<ProgressBar>(Resource.Id.progress);
            _organisationTitle = _view.FindViewById<TextView>(Resource.Id.organisation_title);
            _selectedOrganisation = _view.FindViewById<TextView>(Resource.Id.selectedOrganisation);
            _selectOrganisationButton = _view.FindViewById<LinearLayout>(Resource.Id.selectOrganisationButton);
            // The box starts empty each time the view is created.
            _searchEditText.Text = string.Empty;
            _mainView = _view.FindViewById<LinearLayout>(Resource.Id.mainView);
        }

        private void InitEvents()
        {
            _mainView.Click += MainViewClick;
            _searchEditText.FocusChange += SearchText_FocusChanged;
            _searchButton.Click += SearchClick;
            _searchEditText.EditorAction += SearchText_EditorAction;
            // Hands this fragment to the helper as listener for _mainView's children, so OnTouch
            // runs for touches there.
            ViewGroupsHelper.SetChildrenOnTouchListener(_mainView, this);
        }

        private void MainViewClick(object sender, EventArgs e)
        {
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_searchEditText.WindowToken, 0);
        }

        private void SearchText_FocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            // On losing focus, the keyboard is hidden using the fragment root's window token, not
            // the edit box's.
            if(!e.HasFocus)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(_view.WindowToken, 0);
            }
            else
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                // Toggle runs only when ShowSoftInput did not take effect, to force the keyboard
                // open when focus alone does not show it.
                if (!inputMethodManager.ShowSoftInput(_searchEditText, ShowFlags.Implicit))
                    inputMethodManager.ToggleSoftInput(ShowFlags.Implicit, HideSoftInputFlags.ImplicitOnly);
            }
        }

        private void SearchText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the keyboard's Search action starts a search; other editor actions are ignored.
            if (e.ActionId == ImeAction.Search)
            {
                Task.Run(async () =>
                {
                    await ViewModel.Search();
                });
            }

            // Marks the action as unhandled, so the editor's default handling still runs after the
            // search is started.
            e.Handled = false;
        }

        private void SearchClick(object sender, EventArgs e)
        {
            var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            // The keyboard is hidden before the search starts, so it does not cover the progress
            // bar or the results.
            inputMethodManager.HideSoftInputFromWindow(_searchEditText.WindowToken, 0);
            Task.Run(async () =>
            {
                await ViewModel.Search();
            });
        }

        /// <summary>
        /// All bindings go into one set, and none of them take effect until Apply at the end.
        /// </summary>
        private void InitBindings()
        {
            var set = this.CreateBindingSet<AssetSearchView, AssetSearchViewModel>();

            set.Bind(this)
                .For(x => x.IsSearching)
                .To(vm => vm.IsSearching).OneWay();

            set.Bind(_searchDescription)
               .For(x => x.Text)
               .To(vm => vm.SearchDescription).OneWay();

            // OneWayToSource: typed text flows into SearchString, but changes to SearchString in
            // the view model never update the box.
            set.Bind(_searchEditText)
               .For(x => x.Text)
               .To(vm => vm.SearchString).OneWayToSource();

            set.Bind(_organisationTitle)
                .For(x => x.Text)
                .To(vm => vm.OrganisationTitle).OneWay();

            set.Bind(_selectedOrganisation)
                .For(x => x.Text)
                .To(vm => vm.SelectedOrganisationName).OneWay();

            // Inverted busy flag: IsBusy true gives Enabled false, so the text can't change during
            // a search.
            set.Bind(_searchEditText)
               .For(x => x.Enabled)
               .To(vm => vm.IsBusy)
               .WithConversion<NotBoolValueConverter>()
               .OneWay();

            // Shares the IsBusy source with the progress bar's visibility binding below, which
            // uses the opposite, non-inverted converter.
            set.Bind(_searchButton)
                .For(x => x.Visibility)
                .To(vm => vm.IsBusy)
                .WithConversion<NotBoolVisibilityValueConverter>()
                .OneWay();

            set.Bind(_searchButton)
                .For(x => x.Enabled)
                .To(vm => vm.IsBusy)
                .WithConversion<NotBoolValueConverter>()
                .OneWay();

            set.Bind(_progressBar)
                .For(x => x.IsAnimating)
                .To(vm => vm.IsBusy)
                .OneWay();

            // Bound to the Click event by name, so tapping the layout runs
            // SelectOrganisationCommand.
            set.Bind(_selectOrganisationButton)
                .For("Click")
                .To(vm => vm.SelectOrganisationCommand)
                .OneWay();

            // MvxVisibilityValueConverter maps IsBusy true to Visible and false to Gone.
            set.Bind(_progressBar)
                .For(nameof(_progressBar.Visibility))
                .To(vm => vm.IsBusy)
                .WithConversion<MvvmCross.Plugins.Visibility.MvxVisibilityValueConverter>()
                .OneWay();

            set.Apply();
        }

        /// <summary>
        /// Returns false so the touch is not consumed and the child still gets its own clicks after
        /// the keyboard is hidden.
        /// </summary>
        public bool OnTouch(View view, MotionEvent e)
        {
            _searchEditText.ClearFocus();
            // Looked up from the root view's Context rather than from Activity, as the other
            // handlers do.
            _inputMethodManager = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
             _inputMethodManager.HideSoftInputFromWindow(_searchEditText.WindowToken, 0);
            return false;
        }

        /// <summary>
        /// Does the same as OnTouch but needs no touch event, so other code can call it.
        /// </summary>
        public void DismissKeyboard()
        {
            _searchEditText.ClearFocus();
            _inputMethodManager = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
             _inputMethodManager.HideSoftInputFromWindow(_searchEditText.WindowToken, 0);
        }
    }
}
