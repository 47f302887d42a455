/*
 * Two Android screens for an MvvmCross app: a retained fragment base that inflates a bound list
 * whose search bar slides in and out as the list scrolls, and a portrait login activity that shows
 * one of two login layouts based on saved user settings. In the fragment, CreateView fills the
 * view fields that the scroll handlers and Resume read, so it has to run first. Scroll-state
 * events compare the first visible row with the previous one to set the direction and show or hide
 * the bar, while the raw scroll handler reads the bar height and reacts to that direction. The
 * login activity resolves user settings in OnCreate and colours empty fields red when they lose
 * focus. On every resume it shows the layout and version text that match the stored user type.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using TechnicianTool.Core;
using Android;
using MvvmCross.Binding.Droid.Views;
using TechnicianTool.Common;
using MvvmCross.Platform;
using Android.Views.InputMethods;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Android.Support.V4.App;

namespace TechnicianTool.Droid
{
    public class SelectionsBaseView : MvxFragment, View.IOnClickListener
    {
        private EditText _searchText;
        private MvxListView _listview;
        /// <summary>
        /// Height of the search bar in pixels, read on a scroll event while this is at most 1;
        /// HideSearchBar slides the bar up by this amount.
        /// </summary>
        private float _scrollDistance;
        /// <summary>
        /// Set true by scroll-state events when the first visible row decreases and false when it
        /// increases.
        /// </summary>
        private bool _isScrollingDown;
        /// <summary>
        /// Lets the scroll handlers start a show or hide animation only when the bar's state
        /// actually changes.
        /// </summary>
        private bool _searchBarIsVisible;
        private View _view;
        private IMenuItem _doneItem;
        /// <summary>
        /// First visible row at the previous touch or fling event; it starts at 0.
        /// </summary>
        private int _lastTopVisibleItem;
        public NavigationFrom NavigationFrom { get; set; }

        /// <summary>
        /// A retained fragment survives configuration changes such as rotation, so these fields
        /// outlive the view that CreateView rebuilds.
        /// </summary>
        public SelectionsBaseView() { base.RetainInstance = true; }

        /// <summary>
        /// The setter's cast succeeds only if the value is also a MessengerBaseViewModel; any other
        /// ISelections throws InvalidCastException.
        /// </summary>
        public new ISelections ViewModel
        {
            get { return (ISelections)base.ViewModel; }
            set { base.ViewModel = (MessengerBaseViewModel)value; }
        }

        protected View CreateView(int layoutId)
        {
            HasOptionsMenu = true;
            _view = this.BindingInflate(layoutId, null);
            _listview = _view.FindViewById<MvxListView>(Resource.Id.listview);
            // The adapter gets this fragment's BindingContext, so its rows bind against the same
            // view model.
            _listview.Adapter = new SelectionsAdapter(Activity, BindingContext);

            _listview.ScrollStateChanged += HandleScrollStateChanged;
            _listview.Scroll += HandleScroll;

            _searchText = _view.FindViewById<EditText>(Resource.Id.search_bar);
            // When the search field loses focus, the soft keyboard is dismissed using the root
            // view's window token.
            _searchText.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    InputMethodManager im = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    im.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);
                }
            };

            _view.FindViewById<ProgressBar>(Resource.Id.progressBarCircular).IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);
            
            return _view;
        }

        /// <summary>
        /// This is a separate method, not an override, so a subclass has to call it itself; it
        /// needs _view from CreateView, or the window-token lookup throws NullReferenceException.
        /// </summary>
        protected void Resume()
        {
            base.OnResume();

            InputMethodManager im = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            im.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// On phones the item goes to the activity's handler, and on tablets it is ignored here;
        /// either way false is returned, so the event is not reported as consumed.
        /// </summary>
        protected new bool OptionsItemSelected(IMenuItem item)
        {
            var applicationConfigurationService = Mvx.Resolve<IApplicationConfigurationService>();

            if (applicationConfigurationService.GetDeviceType() != DeviceTypeEnum.Tablet)
                Activity.OnOptionsItemSelected(item);
           
            return false;
        }

        private void ShowSearchBar()
        {
            _searchBarIsVisible = true;

            // The arguments are fromX, toX, fromY and toY: the list keeps its X and slides from
            // its current Y to 0 over 50 ms, and FillAfter keeps it there once the animation ends.
            Android.Views.Animations.TranslateAnimation animation = new Android.Views.Animations.TranslateAnimation(_listview.GetX(), _listview.GetX(), _listview.GetY(), 0);
            animation.Duration = 50;
            animation.FillAfter = true; // stay where you move 

            _listview.StartAnimation(animation);

            _searchText.Visibility = ViewStates.Visible;

            // The bar is made visible before its animation starts, and FillBefore applies the
            // start offset before the first frame.
            Android.Views.Animations.TranslateAnimation animationSearchBar = new Android.Views.Animations.TranslateAnimation(_searchText.GetX(), _searchText.GetX(), _searchText.GetY(), 0);
            animationSearchBar.Duration = 50;
            animationSearchBar.FillBefore = true;

            _searchText.StartAnimation(animationSearchBar);
        }

        private void HideSearchBar()
        {
            _searchBarIsVisible = false;

            // The bar moves up by its own height: for a 120 px bar, toY is -120, reached over 100
            // ms.
            Android.Views.Animations.TranslateAnimation animationSearchBar = new Android.Views.Animations.TranslateAnimation(_searchText.GetX(), _searchText.GetX(), _searchText.GetY(), -_scrollDistance);
            animationSearchBar.Duration = 100;
            animationSearchBar.FillAfter = true; // stay where you move 

            _searchText.StartAnimation(animationSearchBar);

            _searchText.Visibility = ViewStates.Gone;

            // The list slides down to the bar's Y, taking the space the bar leaves.
            Android.Views.Animations.TranslateAnimation animation = new Android.Views.Animations.TranslateAnimation(_listview.GetX(), _listview.GetX(), _listview.GetY(), _searchText.GetY());
            animation.Duration = 50;
            animation.FillAfter = true; // stay where you move 

            _listview.StartAnimation(animation);
        }
                
        /// <summary>
        /// Runs on every scroll callback. While _scrollDistance is 0 or 1 (it starts at 0, and a
        /// bar height of 0 or 1 keeps it there), the state is reset to visible and scrolling down.
        /// After that, a list moving up with a hidden bar shows the bar, and a list moving down
        /// with a visible bar hides it.
        /// </summary>
        void HandleScroll(object sender, AbsListView.ScrollEventArgs e)
        {
            if (_scrollDistance <= 1)
            {
                _searchBarIsVisible = true;
                _isScrollingDown = true;
                _scrollDistance = _searchText.Height;
            }

            // Scrolling down animate up
            if (_isScrollingDown)
            {
                if (_searchBarIsVisible)
                    return;

                ShowSearchBar();
            }
            else
            {
                // Only this guard's visibility check matters, since this branch runs only when
                // _isScrollingDown is false.
                if (_isScrollingDown || !_searchBarIsVisible)
                    return;

                HideSearchBar();
            }
        }

        void HandleScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            // Check which listview has this event triggerred.
            if (e.View.Id != _listview.Id)
                return;

            // Only touch scrolling and flings are handled; idle events leave the direction and
            // _lastTopVisibleItem unchanged.
            switch (e.ScrollState)
            {
                case ScrollState.TouchScroll:
                case ScrollState.Fling:
                    {
                        // Example: the previous top row is 3. A new top row of 5 sets the
                        // direction to down and hides a visible bar; a new top row of 2 sets it to
                        // up and shows a hidden bar. An equal row changes nothing except the
                        // stored position.
                        var scrolledItemPosition = _listview.FirstVisiblePosition;

                        //detect scroll down direction
                        if (scrolledItemPosition > _lastTopVisibleItem)
                        {
                            _isScrollingDown = false;

                            if (_searchBarIsVisible)
                                HideSearchBar();
                        }
                        //detect scroll up direction
                        else if (scrolledItemPosition < _lastTopVisibleItem)
                        {
                            _isScrollingDown = true;

                            if (!_searchBarIsVisible)
                                ShowSearchBar();
                        }
                        // Stored after the comparison, so the next event is measured against this
                        // row.
                        _lastTopVisibleItem = scrolledItemPosition;
                        break;
                    }
            }
        }


        /// <summary>
        /// Runs the view model's DoneCommand with a null parameter, then passes _doneItem to the
        /// fragment's OnOptionsItemSelected.
        /// </summary>
        public void OnClick(View v)
        {
            ViewModel.DoneCommand.Execute(null);
            OnOptionsItemSelected(_doneItem);
        }
    }

    /// <summary>
    /// MvvmCross presents this view as its own activity, and NoHistory = false keeps it on the back
    /// stack.
    /// </summary>
    [MvvmCross.Droid.Views.Attributes.MvxActivityPresentation]
    [Activity(Label = "Login", Theme = "@style/_TalsaTixNoBar", NoHistory = false)]
    public class LoginView : MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity<LoginViewModel>
    {
        private IUserSettings _userSettings;

        /// <summary>
        /// Two alternative login layouts; LoadLoginLayout shows one and hides the other according
        /// to the stored user type.
        /// </summary>
        RelativeLayout sfLayout;
        RelativeLayout talsatixLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _userSettings = Mvx.Resolve<IUserSettings>();
            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            SetContentView(Resource.Layout.LoginView);
            this.CreateBindingSet<LoginView, LoginViewModel>().Apply();

            sfLayout = FindViewById<RelativeLayout>(Resource.Id.SalesForceLayout);
            talsatixLayout = FindViewById<RelativeLayout>(Resource.Id.TalsatixLayout);

            var loginSalesForceButton = FindViewById<TextView>(Resource.Id.loginSFButton);
            var usernameEdit = FindViewById<EditText>(Resource.Id.usernameSFEdit);
            var passwordEdit = FindViewById<EditText>(Resource.Id.passwordSFEdit);          
            var usernameLabel = FindViewById<TextView>(Resource.Id.usernameSFLabel);
            var passwordLabel = FindViewById<TextView>(Resource.Id.passwordSFLabel);
            var usernameUnderline = FindViewById<View>(Resource.Id.userSFUnderline);
            var passwordUnderline = FindViewById<View>(Resource.Id.passwordSFUnderline);

            var forgotPasswordButton = FindViewById<TextView>(Resource.Id.forgotPasswordBtn);
            var forgotPasswordSFButton = FindViewById<TextView>(Resource.Id.forgotSFPasswordBtn);

            forgotPasswordButton.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;
            forgotPasswordSFButton.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;

            // Checked only when focus leaves the field: an empty username turns its label and
            // underline red, and any text restores medium gray.
            usernameEdit.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    if (string.IsNullOrEmpty(usernameEdit.Text))
                    {
                        usernameLabel.SetTextColor(Colors.Red);
                        usernameUnderline.SetBackgroundColor(Colors.Red);
                    }
                    else
                    {
                        usernameLabel.SetTextColor(Colors.MediumGray);
                        usernameUnderline.SetBackgroundColor(Colors.MediumGray);
                    }
                }                
            };

            // The same focus-loss check as the username field, applied to the password label and
            // underline.
            passwordEdit.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    if (string.IsNullOrEmpty(passwordEdit.Text))
                    {
                        passwordLabel.SetTextColor(Colors.Red);
                        passwordUnderline.SetBackgroundColor(Colors.Red);
                    }
                    else
                    {
                        passwordLabel.SetTextColor(Colors.MediumGray);
                        passwordUnderline.SetBackgroundColor(Colors.MediumGray);
                    }
                }
            };
            FindViewById<ProgressBar>(Resource.Id.progressBarCircular).IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);
        }

        /// <summary>
        /// Back finishes every activity in the task and then ends the process with status 0; other
        /// keys go to the base handler.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                FinishAffinity();
                Java.Lang.JavaSystem.Exit(0);
            }

            return base.OnKeyDown(keyCode, e);
        }

        protected override void OnResume()
        {
            // The layout is chosen before base.OnResume on each resume, so a user type changed
            // while the activity was paused is applied.
            LoadLoginLayout();
            base.OnResume();
        }

        /// <summary>
        /// Kills the current process when the activity has no Resources object.
        /// </summary>
        private void CheckAppReplacingState()
        {
            if (Resources == null)
            {
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                return;
            }
        }

        private LoginViewModel _viewModel;
        /// <summary>
        /// Reads the base view model on first access and caches it in _viewModel.
        /// </summary>
        public new LoginViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel);

        public string LoginVersion
        {
            get
            {
                // Produces "<VersionName> Build <VersionCode>", which is then prefixed with the
                // localized LoginVersion label; the package info is looked up twice.
                var version = PackageManager.GetPackageInfo(PackageName, 0).VersionName + " Build " + PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                return string.Format("{0} {1}", LanguageResolver.LoginVersion, version);
            }
        }

        private void LoadLoginLayout()
        {
            // The stored UserType string is compared with the enum member names. If it matches
            // neither, both layouts keep their current visibility and no version text is set.
            if (_userSettings.UserType == TechnicianTool.Mobile.Api.Shared.Common.Enums.UserType.SalesForce.ToString())
            {
                sfLayout.Visibility = ViewStates.Visible;
                talsatixLayout.Visibility = ViewStates.Gone;

                var loginVersionTextView = FindViewById<TextView>(Resource.Id.loginVersion);

                loginVersionTextView.Text = LoginVersion;
                
                // Passes false when AutoLogin is set and true otherwise.
                ViewModel.SetWidgetsVisiblity(!(_userSettings.AutoLogin));
            }
            else if (_userSettings.UserType == TechnicianTool.Mobile.Api.Shared.Common.Enums.UserType.Prirator.ToString())
            {
                sfLayout.Visibility = ViewStates.Gone;
                talsatixLayout.Visibility = ViewStates.Visible;
                var version = LoginVersion;
                // The second layout has its own version TextView id, separate from the one used
                // for the first layout.
                var loginVersionTextView = FindViewById<TextView>(Resource.Id.MixloginVersion);
                loginVersionTextView.Text = version;
                ViewModel.SetWidgetsVisiblity(!(_userSettings.AutoLogin));
            }
        }
    }
}
