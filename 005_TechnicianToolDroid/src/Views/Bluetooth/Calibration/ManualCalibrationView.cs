/*
 * Android fragment for the manual calibration screen. OnCreateView runs InitView, which inflates
 * the layout through MvvmCross, looks up the controls, attaches text-changed and Done-click
 * handlers, binds labels, buttons and the progress bar to ManualCalibrationViewModel, and then
 * sets CanCalibrate. Each text edit after the first, and each Done click, goes through
 * ViewModel.ValidateInput. That method reports validity through a callback, which shows or hides
 * the validation label and recolours the input border. Done only awaits Calibrate when validation
 * returns true.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Droid.Common;
using MvvmCross.Droid.Support.V4;

namespace TechnicianTool.Droid.Views.Bluetooth.Calibration
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]

    public class ManualCalibrationView : MvxFragment
    {
        View _view;
        TextView _instructionsLabel;
        TextView _inputLabel;
        TextView _validationLabel;
        EditText _inputValueTextField;
        Button _doneButton;
        Button _backButton;
        ProgressBar _progressBar;
        View _inputValueBottomBorder;

        public ManualCalibrationView()
        {
        }

        ManualCalibrationViewModel _viewModel;
        /// <summary>
        /// Casts the base view model with "as" on first access and caches it. A failed cast yields
        /// null, which is not cached, so the cast is tried again on the next access.
        /// </summary>
        public ManualCalibrationViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel as ManualCalibrationViewModel);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded. The fragment returns the view inflated with binding in
            // InitView instead.
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView();

            return _view;
        }

        void InitView()
        {
            // The steps run in this order because events and bindings use the control fields that
            // InitViewControls fills. CanCalibrate is set only after the bindings are applied.
            HasOptionsMenu = true;
            _view = this.BindingInflate(Resource.Layout.ManualCalibrationView, null);
            InitViewControls();
            InitViewEvents();
            InitBindings();
            ViewModel.CanCalibrate = true;
        }

        void InitViewControls()
        {
            _instructionsLabel = _view.FindViewById<TextView>(Resource.Id.manualCalibrationInstructionsTextView);
            _inputLabel = _view.FindViewById<TextView>(Resource.Id.manualCalibrationInputTextView);
            _validationLabel = _view.FindViewById<TextView>(Resource.Id.manualCalibrationValidationTextView);
            _inputValueTextField = _view.FindViewById<EditText>(Resource.Id.manualCalibrationInputValueEditText);
            _backButton = _view.FindViewById<Button>(Resource.Id.manualCalibrationBackButton);
            _doneButton = _view.FindViewById<Button>(Resource.Id.manualCalibrationDoneButton);
            _progressBar = _view.FindViewById<ProgressBar>(Resource.Id.manualCalibrationProgressBar);
            // Multiplies the spinner drawable by light gray to tint it.
            _progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);
            _inputValueBottomBorder = _view.FindViewById<View>(Resource.Id.manualCalibrationBlackBottomBorderView);
        }

        /// <summary>
        /// Only the first TextChanged after creation is ignored. Every later change is validated.
        /// </summary>
        private bool skipValidateInput = true;

        void InitViewEvents()
        {
            _doneButton.Click += DoneClick;
            _inputValueTextField.TextChanged += DoTextChanged;
        }

        void DoTextChanged(object sender, EventArgs e)
        {
            if (skipValidateInput)
            {
                skipValidateInput = false;
                return;
            }
            // The bool result is ignored here. Only the callback is used, to update the label and
            // border while the user types.
            ViewModel.ValidateInput(valid => SetInputValidationState(valid), _inputValueTextField.Text);
        }

        async void DoneClick(object sender, EventArgs e)
        {
            // The same check drives both the validation display and whether calibration runs. For
            // example, an invalid value shows the label and leaves Calibrate uncalled.
            var validationResult = ViewModel.ValidateInput(valid => SetInputValidationState(valid), _inputValueTextField.Text);

            if (validationResult)
            {
                try
                {
                    // Any exception thrown by Calibrate is caught here and not rethrown out of
                    // this async void handler.
                    await ViewModel.Calibrate();
                }
                catch (Exception)
                {
                }
            }
        }

        void InitBindings()
        {
            var set = this.CreateBindingSet<ManualCalibrationView, ManualCalibrationViewModel>();
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading);
            set.Bind(_instructionsLabel).For("Text").To(vm => vm.DisplayInstructionsHeaderText);
            set.Bind(_inputLabel).For("Text").To(vm => vm.InputLabelText);
            set.Bind(_inputValueTextField).For("Text").To(vm => vm.InputValue);
            set.Bind(_validationLabel).For("Text").To(vm => vm.ValidationText);
            // Back is routed to BackCommand through binding, while Done is handled in code by
            // DoneClick.
            set.Bind(_backButton).For("Click").To(vm => vm.BackCommand);
            set.Bind(_doneButton).For("Text").To(vm => vm.DisplayDoneText);
            set.Bind(_backButton).For("Text").To(vm => vm.BackButtonLabel);
            // The visibility converter shows the progress bar while IsLoading is true.
            set.Bind(_progressBar).For(v => v.Visibility).To(vm => vm.IsLoading)
                .WithConversion(new MvxVisibilityValueConverter());
            set.Apply();
        }

        void SetInputValidationState(bool isValid)
        {
            // Invisible keeps the label's layout space, so the surrounding controls do not shift
            // when validity changes.
            _validationLabel.Visibility = isValid ? ViewStates.Invisible : ViewStates.Visible;
            _inputValueBottomBorder.SetBackgroundColor(isValid ? Colors.MediumGray : Colors.InvalidInput);
        }
    }
}
