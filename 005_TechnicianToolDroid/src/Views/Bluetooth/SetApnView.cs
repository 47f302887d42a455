/*
 * Lets the user enter an APN, a username and a password and save them through SetApnViewModel.
 * OnCreateView inflates the layout, looks up the controls, asks the view model's shared Bluetooth
 * LE service to unsubscribe from connection-state messages, and then wires the focus and click
 * handlers. Each text field switches its background when it gains or loses focus, and the save
 * button closes the keyboard before awaiting the view model's Save.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;
using System.Linq;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Views.Bluetooth
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.navigationContent, true, addtobackstack: true, PopBackStack = MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.All)]
    [Register("techniciantool.droid.views.bluetooth.SetApnView")]
    public class SetApnView : MvxFragment
    {
        View _view;
        EditText _apn;
        EditText _username;
        EditText _password;
        Button _save;

        public SetApnView()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            InitView();

            return _view;
        }

        void InitView()
        {
            HasOptionsMenu = true;

            _view = this.BindingInflate(Resource.Layout.fragment_setapn, null);
            InitViewControls();
            // Reads ViewModel, so the fragment's view model must be a SetApnViewModel or this line
            // throws on a null reference.
            ViewModel.SharedBluetoothLeService.ConnectionStateMessageUnsubscribe();
            InitViewEvents();
        }

        void InitViewEvents()
        {
            _apn.FocusChange += (sender, args) =>
            {
                SetEditTextBG(_apn, args.HasFocus);
            };

            _username.FocusChange += (sender, args) =>
            {
                SetEditTextBG(_username, args.HasFocus);
            };

            _password.FocusChange += (sender, args) =>
            {
                SetEditTextBG(_password, args.HasFocus);
            };

            // The handler is async, so Save runs after the click has already returned to the UI
            // loop.
            _save.Click += async (sender, args) =>
            {
                // Moving focus to the button makes a focused text field lose focus, so its handler
                // restores the white background and forces the keyboard open.
                _save.RequestFocus();
                // Close keyboard
                var inputMethodManager = (InputMethodManager)_view.Context.GetSystemService(Android.Content.Context.InputMethodService);
                // Runs after the focus change, so it hides the keyboard that the focus handler has
                // just shown.
                inputMethodManager.HideSoftInputFromWindow(_view.WindowToken, 0);

                await ViewModel.Save();
            };
        }

        void InitViewControls()
        {
            _apn = _view.FindViewById<EditText>(Resource.Id.setapn_apn);
            _username = _view.FindViewById<EditText>(Resource.Id.setapn_username);
            _password = _view.FindViewById<EditText>(Resource.Id.setapn_password);
            _save = _view.FindViewById<Button>(Resource.Id.setapn_savebutton);
        }

        void SetEditTextBG(EditText et, bool hasFocus)
        {
            var inputMethodManager = (InputMethodManager)_view.Context.GetSystemService(Android.Content.Context.InputMethodService);
            // The keyboard is forced open on both gaining and losing focus.
            inputMethodManager.ShowSoftInput(et, Android.Views.InputMethods.ShowFlags.Forced);
            if (hasFocus)
            {
                et.SetBackgroundResource(Resource.Drawable.speerbutton);
            }
            else
            {
                et.SetBackgroundResource(Resource.Drawable.button_bg_white);
            }
            // Set after the background, since a new background drawable can replace the view's
            // padding with its own.
            et.SetPadding(5, 0, 0, 10);
        }

        public new SetApnViewModel ViewModel
        {
            get
            {
                // Caches the cast; a null result is not cached and is retried on the next read.
                return viewModel ?? (viewModel = base.ViewModel as SetApnViewModel);
            }
        }

        SetApnViewModel viewModel;
    }
}
