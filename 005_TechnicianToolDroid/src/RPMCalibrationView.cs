/*
 * Drives an RPM calibration screen: a fragment that binds its widgets to RPMCalibrationViewModel,
 * checks the target RPM the technician types and starts calibration through the base class.
 * OnCreateView runs setup in a fixed order: auto setup and a configuration read, then widget
 * lookup, bindings, event hookup and view-model content. While resumed, the shared Bluetooth
 * service delivers data and connection messages. Data replies first enable calibration once a
 * frequency input configuration arrives; after the first calibration step they pass frequency
 * samples on for fetching, then report success or error. A disconnect resets the view model and
 * reads the configuration again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Plugins.Visibility;
using TechnicianTool.Core;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.MvxValueConverters;
using TechnicianTool.Droid.Classes.Helpers;
using TechnicianTool.Droid.Views;

namespace TechnicianTool.Droid
{
	[MvxFragmentPresentation(typeof(NavigationViewModel), 2131231085, true)]
	[Register("techniciantool.droid.calibration_rpm_view")]
	public class RPMCalibrationView : AutomaticCalibrationBaseView, View.IOnTouchListener
	{
		#region Control variables

		private NestedScrollView consoleOutputScrollView;
		private TextView instructionsHeaderTextView, instructionsTextView, requiredTextView, displayUnitsTextView,
						consoleOutputTextView, validationMessageTextView;
		private ImageView wireImage;
		private EditText inputValueEditText;
		private LinearLayout bottomNavigationBar;
		private Button backButton, toggleConsoleOutputButton, doneButton, calibrateButton;
		private View inputValueBottomBorder;
		/// <summary>
		/// Fetched again on every touch in OnTouch, so this field only holds the most recent
		/// manager.
		/// </summary>
		private InputMethodManager inputMethodManager;
		private ProgressBar progressBar;
		private RelativeLayout mainView;

		#endregion

		private RPMCalibrationViewModel viewModel;
		/// <summary>
		/// Caches the cast of the base view model. While the cast yields null, the ?? retries it on
		/// every access; once set, it is never refreshed.
		/// </summary>
		public new RPMCalibrationViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as RPMCalibrationViewModel);

		/// <summary>
		/// See MonoDroid - Lifecycle documentation for this! - Fragments - Lifecycle - http://mvvmcross.com/Documentation/Details/11 ~ #Lifecycle
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base result is discarded. _view is replaced by this screen's own inflated
			// layout, which is what gets returned.
			base.OnCreateView(inflater, container, savedInstanceState);
			// Inflated with a null parent, so the layout is not attached to the container here;
			// the fragment system attaches the returned view.
			_view = this.BindingInflate(Resource.Layout.MenuItem_CalibrationRPMView, null);

			SetupViewAuto();
			// The parameter list is emptied before the configuration read that follows.
			ViewModel.ParametersToFetch = new List<Core.BluetoothEnums.DeviceParameter>();
			ReadCalibrationConfigurationData();
			// Must run before InitBindings and InitViewEvents, which dereference the widget fields
			// this fills; reordering them would hit null references.
			InitViews();
			InitBindings();
			InitViewEvents();
			ViewModel.InitViewContent();

			return _view;
		}

		private void InitViewEvents()
		{
			calibrateButton.Click += Calibrate;
			inputValueEditText.FocusChange += InputValueEditText_FocusChange;
			inputValueEditText.AfterTextChanged += InputValueEditText_AfterTextChanged;
			// Every child of mainView gets this fragment as its touch listener, so a tap anywhere
			// reaches OnTouch.
			Classes.Helpers.ViewGroupsHelper.SetChildrenOnTouchListener(mainView, this);
		}

		private void InputValueEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			// Each edit re-formats the revving instructions with the current CalibrationRPMText
			// and shows them, then revalidates so the button and border follow the input.
			ViewModel.StartCalibInstructionsText = string.Format(LanguageResolver.RevingInstructionText, ViewModel.CalibrationRPMText);
			ViewModel.DisplayInstructionsText = ViewModel.StartCalibInstructionsText;
			ValidateInput();
		}

		private void InputValueEditText_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
			// Revalidating on focus change also switches the valid border between its focused and
			// unfocused colours, since SetInputValidationState reads HasFocus.
			ValidateInput();
		}

		private void InitViews()
		{
			instructionsHeaderTextView = _view.FindViewById<TextView>(Resource.Id.menuItem_calibration_instructions_header_textView);
			instructionsTextView = _view.FindViewById<TextView>(Resource.Id.menuItem_calibration_instructions_textView);
			wireImage = _view.FindViewById<ImageView>(Resource.Id.menuItem_calibration_wire_imageView);
			requiredTextView = _view.FindViewById<TextView>(Resource.Id.menuItem_calibration_required_textView);
			inputValueEditText = _view.FindViewById<EditText>(Resource.Id.menuItem_calibration_input_value_editText);
			displayUnitsTextView = _view.FindViewById<TextView>(Resource.Id.menuItem_calibration_display_units_textView);
			calibrateButton = _view.FindViewById<Button>(Resource.Id.menuItem_calibration_calibrate_button);
			toggleConsoleOutputButton = _view.FindViewById<Button>(Resource.Id.menuItem_calibration_toggle_console_output_button);
			consoleOutputScrollView = _view.FindViewById<NestedScrollView>(Resource.Id.menuItem_calibration_console_output_scrollView);
			consoleOutputTextView = _view.FindViewById<TextView>(Resource.Id.menuItem_calibration_console_output_textView);
			bottomNavigationBar = _view.FindViewById<LinearLayout>(Resource.Id.menuItem_calibration_bottom_navigationBar);
			validationMessageTextView = _view.FindViewById<TextView>(Resource.Id.menuItem_calibration_input_validation_message_textView);
			// Hidden until a validation fails; SetInputValidationState toggles it afterwards.
			validationMessageTextView.Visibility = ViewStates.Gone;
			doneButton = _view.FindViewById<Button>(Resource.Id.menuItem_calibration_done_button);
			backButton = _view.FindViewById<Button>(Resource.Id.menuItem_calibration_back_button);
			inputValueBottomBorder = _view.FindViewById<View>(Resource.Id.menuItem_calibration_input_view);
			progressBar = _view.FindViewById<ProgressBar>(Resource.Id.menuItem_calibration_progressBar);
			mainView = _view.FindViewById<RelativeLayout>(Resource.Id.menuItem_calibration_mainView);
		}

		private void InitBindings()
		{
			var bindingSet = this.CreateBindingSet<RPMCalibrationView, RPMCalibrationViewModel>();

			bindingSet.Bind(instructionsHeaderTextView).For(view => view.Text)
							.To(vm => vm.DisplayInstructionsHeaderText);
			bindingSet.Bind(instructionsTextView).For(view => view.Text)
							.To(vm => vm.DisplayInstructionsText);
			// The wiring image is fixed, so it is set directly rather than bound.
			wireImage.SetImageResource(Resource.Drawable.rpm_wireharness);
			bindingSet.Bind(requiredTextView).For(textView => textView.Text)
							.To(vm => vm.DisplayRequiredText);
			bindingSet.Bind(inputValueEditText).For(view => view.Text)
									.To(vm => vm.CalibrationRPMText);
			// The NotBool conversion inverts IsLoading, so the input cannot be edited while a
			// request is pending.
			bindingSet.Bind(inputValueEditText).For(handle => handle.Enabled)
									.To(vm => vm.IsLoading)
									.WithConversion("NotBool", null);
			bindingSet.Bind(displayUnitsTextView).For(textView => textView.Text)
							.To(vm => vm.DisplayUnits);
			bindingSet.Bind(calibrateButton).For(button => button.Text)
						   .To(vm => vm.DisplayStartText);
			// CanCalibrate drives both this button and the bottom navigation bar below, so both
			// stay hidden until a frequency input configuration has been received.
			bindingSet.Bind(calibrateButton).For(handle => handle.Visibility)
						   .To(vm => vm.CanCalibrate)
						   .WithConversion(new MvxVisibilityValueConverter(), null);
			bindingSet.Bind(toggleConsoleOutputButton).For(button => button.Text)
						   .To(vm => vm.ToggleConsoleOutputText);
			bindingSet.Bind(toggleConsoleOutputButton).For(handle => handle.Visibility)
						   .To(vm => vm.HasConsoleOutputText)
						   .WithConversion(new MvxVisibilityValueConverter(), null);
			bindingSet.Bind(toggleConsoleOutputButton).To(vm => vm.ToggleConsoleOutputCommand);
			bindingSet.Bind(consoleOutputScrollView).For(handle => handle.Visibility)
							.To(vm => vm.ShowConsoleOutput)
							.WithConversion(new MvxVisibilityValueConverter(), null);
			bindingSet.Bind(consoleOutputTextView).For(textView => textView.Text)
							.To(vm => vm.ConsoleOutputText);
			bindingSet.Bind(bottomNavigationBar).For(linearLayout => linearLayout.Visibility)
							.To(vm => vm.CanCalibrate)
							.WithConversion(new MvxVisibilityValueConverter(), null);
			bindingSet.Bind(doneButton).For(button => button.Text)
							.To(vm => vm.DisplayDoneText);
			bindingSet.Bind(doneButton).To(vm => vm.DoneCommand);
			bindingSet.Bind(backButton).For(button => button.Text)
							.To(vm => vm.BackText);
			bindingSet.Bind(backButton).To(vm => vm.BackCommand);
			bindingSet.Bind(validationMessageTextView).For(textView => textView.Text)
							.To(vm => vm.ValidationMessage);
			// While loading, the input border is hidden and the progress bar bound below is shown
			// in its place.
			bindingSet.Bind(inputValueBottomBorder).For(view => view.Visibility)
							.To(vm => vm.IsLoading)
							.WithConversion(new NotBoolVisibilityValueConverter(), null);
			bindingSet.Bind(progressBar).For(view => view.Visibility)
							.To(vm => vm.IsLoading)
							.WithConversion(new MvxVisibilityValueConverter(), null);
			bindingSet.Apply();
		}

		public override void OnResume()
		{
			base.OnResume();
			
			// Data messages are awaited through OnDataReceived, and connection changes go to
			// OnConnectionStateChanged.
			_sharedBluetoothLeService.SubscribeToMessages(async (msg) => await OnDataReceived(msg),
					OnConnectionStateChanged);
		}

		public override void OnPause()
		{
			base.OnPause();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		private async void Calibrate(object sender, EventArgs e)
		{
			// Validates again on click, although the button is already disabled while the input is
			// invalid. It then clears ParametersToFetch and starts calibration with the RPM
			// converted to an int.
			if (ValidateInput())
			{
				ViewModel.ParametersToFetch = new List<Core.BluetoothEnums.DeviceParameter>();
				await StartCalibration(Convert.ToInt32(ViewModel.CalibrationRPM));
			}
		}

		private bool ValidateInput()
		{
			// Returns the view model's verdict and updates the widgets as a side effect.
			var isValid = ViewModel.Validate();
			SetInputValidationState(isValid);

			return isValid;
		}

		private void SetInputValidationState(bool isValid)
		{
			validationMessageTextView.Visibility = (isValid ? ViewStates.Gone : ViewStates.Visible);
			// Valid and focused gives the accent green, valid and unfocused gives medium gray, and
			// invalid gives the invalid-input colour whatever the focus.
			inputValueBottomBorder.SetBackgroundColor(isValid ? (inputValueEditText.HasFocus ? Colors.TalsaTixGreen : Colors.MediumGray) : Colors.InvalidInput);

			calibrateButton.Enabled = isValid;
			calibrateButton.SetTextColor(isValid ? Colors.TalsaTixGreen : Colors.MediumGray);
		}

		private void OnConnectionStateChanged(Core.Messages.Bluetooth.ConnectionStateMessage message)
		{
			// Null messages and every state other than Disconnected are ignored.
			if (message != null &&
				message.State == Common.Enums.Bluetooth.ConnectionState.Disconnected)
			{
				ViewModel.ResetCalibration();
				ViewModel.ParametersToFetch = new List<Core.BluetoothEnums.DeviceParameter>();
				// Clearing the configuration makes readiness depend on a fresh configuration read.
				ViewModel.FrequencyInputConfiguration = null;
				ReadCalibrationConfigurationData();
			}
		}

		private async Task OnDataReceived(BluetoothDataMessage bdm)
		{
			var converter = new ParameterDataConverter();
			if (bdm != null &&
				!string.IsNullOrWhiteSpace(bdm.HexStringsSerialized))
			{
				// The payload is a JSON dictionary mapping each DeviceParameter to a hex string.
				var parameters = JsonConverterBase<Dictionary<Core.BluetoothEnums.DeviceParameter, string>>.Deserialize(bdm.HexStringsSerialized);

				// A null or empty dictionary changes nothing, not even the loading flag.
				if (parameters != null && parameters.Count > 0)
				{
					if (ViewModel.IsInitCalibrationDone)
					{
						// Once the first calibration step is done, a reply carrying either
						// frequency is treated as a calibration sample and handed to the base class
						// for fetching.
						if (parameters.ContainsKey(Core.BluetoothEnums.DeviceParameter.Frequency1) || parameters.ContainsKey(Core.BluetoothEnums.DeviceParameter.Frequency2))
						{
							await FetchCalibrationDataSet(bdm.HexStringsSerialized, Core.BluetoothEnums.CalibrationType.APP_RPM);
						}
						else if (parameters.Count == 1 && parameters.ContainsKey(Core.BluetoothEnums.DeviceParameter.FrequencyInput1Configuration) || parameters.ContainsKey(Core.BluetoothEnums.DeviceParameter.FrequencyInput2Configuration))
						{
							// && binds tighter than ||, so this branch is taken when the reply is
							// exactly FrequencyInput1Configuration alone, or when it contains
							// FrequencyInput2Configuration. For example,
							// {FrequencyInput2Configuration, other} enters, while
							// {FrequencyInput1Configuration, other} does not. A reply that also
							// holds a frequency never gets here, because the sample test comes
							// first.
							ViewModel.FrequencyInputConfiguration = converter.ConvertFrequencyInputConfig(parameters);

							// IsCalibrationSuccessful is read after the new configuration has been
							// stored.
							if (ViewModel.IsCalibrationSuccessful)
								_userInteraction.Alert(string.Format(LanguageResolver.CalibrationSuccessfulText, ViewModel.CalibrationTypeName),
									null, LanguageResolver.CalibrationHeaderSuccessfulText, LanguageResolver.Ok);
							else
								_userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);

							// Restores the starting instructions, stops the spinner and lets the
							// technician calibrate again.
							ViewModel.DisplayInstructionsText = ViewModel.StartCalibInstructionsText;
							ViewModel.IsLoading = false;
							ViewModel.CanCalibrate = true;
						}
					}
					else
					{
						// Calibration stays unavailable until the unit reports either frequency
						// input configuration. Any other reply shows a short error toast, but loading
						// is cleared in both cases so the screen is not left spinning.
						if (parameters.ContainsKey(Core.BluetoothEnums.DeviceParameter.FrequencyInput1Configuration) || parameters.ContainsKey(Core.BluetoothEnums.DeviceParameter.FrequencyInput2Configuration))
						{
							// Storing the configuration and setting CanCalibrate makes the
							// calibrate button and bottom bar visible through their bindings.
							ViewModel.FrequencyInputConfiguration = converter.ConvertFrequencyInputConfig(parameters);
							ViewModel.CanCalibrate = true;
						}
						else
						{
							// The toast lasts 2000, and CanCalibrate is left unchanged.
							_userInteraction.ToastErrorAlert(LanguageResolver.FreqInputConfigNotFetchedText, duration: 2000);
						}

						ViewModel.IsLoading = false;
					}
				}
			}
		}

		public bool OnTouch(View view, MotionEvent e)
		{
			// Clearing focus lets the next validation pick the unfocused border colour.
			inputValueEditText.ClearFocus();
			inputMethodManager = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
			inputMethodManager.HideSoftInputFromWindow(inputValueEditText.WindowToken, HideSoftInputFlags.None);
			// Returning false leaves the touch unconsumed, so the touched child still handles it
			// normally.
			return false;
		}
	}
}
