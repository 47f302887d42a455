/*
 * A fragment screen where the IMEI is typed in or obtained through a QR scan, checked by
 * AssignImeiViewModel and then submitted for allocation. OnCreateView inflates a binding-aware
 * layout, looks up the controls, attaches the text and click handlers and binds the field, help
 * text and flags to the view model. Each text edit calls ValidateInput with
 * SetInputValidationState as the callback, which sets the label, border colour, save-button tint
 * and CanClickSave. Saving goes ahead only when the value is non-empty and CanClickSave is set.
 * When the view model sets ImeiUpdated to true, the current text is validated again.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using System;
using System.Linq.Expressions;
using TechnicianTool.Core;
using TechnicianTool.Core.MvxValueConverters;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.CommissionAsset
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.CommissionAsset.AssignImeiView")]
    public class AssignImeiView : MvvmCross.Droid.Support.V4.MvxFragment
    {
        #region Vars
        View _view;
        ImageButton _saveImeiButton;
        ImageButton _backButton;
        ImageButton _qrCodeButton;
        EditText _inputValueTextField;
        TextView _validationLabel;
        View _inputValueBottomBorder;
        /// <summary>
        /// Backing field for ImeiUpdated, which the view model sets through its binding.
        /// </summary>
        bool _imeiUpdated;
        private AssignImeiViewModel _viewModel;
        /// <summary>
        /// The first TextChanged event after the handler is attached is skipped, so filling the
        /// field at startup does not trigger validation.
        /// </summary>
        private bool skipValidateInput = true;
        #endregion

        #region Override
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView();
            InitBindings();

            return _view;
        }

        public override void OnAttach(Context context)
        {
            // The translucent-navigation flag is added to the host activity's window before the
            // helper adjusts the navigation bar.
            Activity.Window.AddFlags(WindowManagerFlags.TranslucentNavigation);
            TranslucentHelper.NormalNavigationBar(this);
            base.OnAttach(context);
        }

        public override void OnDetach()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDetach();
        }

        public override void OnDestroy()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDestroy();
        }

        public override void OnResume()
        {
            base.OnResume();

        }

        private void DoTextChanged(Object sender, EventArgs e)
        {
            if (skipValidateInput)
            {
                skipValidateInput = false;
                return;
            }

            // The result is not returned here; ValidateInput passes it to SetInputValidationState,
            // which updates the UI.
            ViewModel.ValidateInput(SetInputValidationState, _inputValueTextField.Text);
        }

        private void DoSaveButton(Object sender, EventArgs e)
        {
            // Try to close keyboard if opened
            InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            // The keyboard is hidden on every tap, even when the save does not go ahead.
            inputManager.HideSoftInputFromWindow(_inputValueTextField.WindowToken, HideSoftInputFlags.None);

            if (!String.IsNullOrEmpty(ViewModel.ImeiValue) && CanClickSave)
            {
                // The flag is cleared before the request, so further taps do nothing until a later
                // validation reports the input as valid.
                CanClickSave = false;
                ViewModel.AttemptAllocateIMEI();
            }
        }

        private void DoQrCodeScan(Object sender, EventArgs e)
        {
            ViewModel.NavigateToBarcodeCaptureAsync();
        }

        /// <summary>
        /// Stop multiple button pressed
        /// </summary>
        bool CanClickSave { get; set; }
        #endregion

        #region Methods

        void InitView()
        {
            _view = this.BindingInflate(Resource.Layout.view_assign_imei,null);

            InitViewControls();
            InitViewEvents();
            InitBindings();
        }

        /// <summary>
        /// Applies a validation result: if invalid, it shows the help label, turns the border to
        /// the invalid colour, tints the save button gray and blocks saving. It also keeps focus in
        /// the field with the cursor at the end.
        /// </summary>
        void SetInputValidationState(Boolean isValid)
        {
            _validationLabel.Visibility = isValid ? ViewStates.Invisible : ViewStates.Visible;
            _inputValueBottomBorder.SetBackgroundColor(isValid ? Colors.MediumGray : Colors.InvalidInput);
            _inputValueTextField.RequestFocus();
            // Putting the selection at the text length places the cursor after the last digit.
            _inputValueTextField.SetSelection(_inputValueTextField.Length());

            if (isValid)
            {
                CanClickSave = true;
                _saveImeiButton.SetImageResource(Resource.Drawable.input_small_arrow);
                _saveImeiButton.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
            }
            else // if the IMEI is not Valid
            {
                CanClickSave = false;
                _saveImeiButton.SetImageResource(Resource.Drawable.input_small_arrow);
                _saveImeiButton.SetColorFilter(Color.Gray, PorterDuff.Mode.SrcIn);
            }

        }

        void InitViewControls()
        {
            _validationLabel = _view.FindViewById<TextView>(Resource.Id.validation_row);
            _inputValueTextField = _view.FindViewById<EditText>(Resource.Id.select_state);
            // Restricts the keyboard to numeric input.
            _inputValueTextField.InputType = InputTypes.ClassNumber;
            _inputValueTextField.Text = String.Empty;

            _saveImeiButton = _view.FindViewById<ImageButton>(Resource.Id.save_imei_btn);
            _backButton = _view.FindViewById<ImageButton>(Resource.Id.back_button);
            _qrCodeButton = _view.FindViewById<ImageButton>(Resource.Id.open_qr);
            _qrCodeButton.SetImageResource(Resource.Drawable.qrcode_on);
            _inputValueBottomBorder = _view.FindViewById<View>(Resource.Id.imei_input_bottom_border);

            // The save button starts gray, matching CanClickSave, which is false by default until
            // a valid result arrives.
            _saveImeiButton.SetColorFilter(Color.Gray);
            _qrCodeButton.SetColorFilter(Colors.TalsaTixGreen);
        }

        void InitViewEvents()
        {
            _inputValueTextField.TextChanged += DoTextChanged;
            _saveImeiButton.Click += DoSaveButton;
            _qrCodeButton.Click += DoQrCodeScan;
        }

        void InitBindings()
        {
            var set = this.CreateBindingSet<AssignImeiView, AssignImeiViewModel>();

            var progressBar = _view.FindViewById<ProgressBar>(Resource.Id.progressBar1);
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            set.Bind(_inputValueTextField).For(textView => textView.Text).To(vm => vm.ImeiValue);
            set.Bind(_validationLabel).For(label => label.Text).To(vm => vm.HelpText);
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading);
            // This binds by name to the public ImeiUpdated property below, so each change from the
            // view model runs its setter.
            set.Bind(this).For("ImeiUpdated").To(vm => vm.ImeiUpdated);
            // NotBoolValueConverter inverts IsLoading, so the save and back buttons are disabled
            // while loading; OneWay means only the view model drives the value.
            set.Bind(_saveImeiButton).For(x => x.Enabled).To(vm => vm.IsLoading).WithConversion<NotBoolValueConverter>().OneWay();
            set.Bind(_backButton).For(x => x.Enabled).To(vm => vm.IsLoading).WithConversion<NotBoolValueConverter>().OneWay();
            set.Apply();
        }

        #endregion

        #region Helpers

        public Boolean ImeiUpdated
        {
            get { return _imeiUpdated; }
            // Only a true value triggers validation of the text already in the field; false is
            // just stored.
            set
            {
                _imeiUpdated = value;
                if (_imeiUpdated)
                {
                    var stringValue = _inputValueTextField.Text;
                    ViewModel.ValidateInput(SetInputValidationState, stringValue);
                }
            }
        }

        /// <summary>
        /// The ViewModel.
        /// </summary>
        public new AssignImeiViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel as AssignImeiViewModel);
        #endregion

    }
}
