using FluentValidation.Results;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Core.Validators.Calibration.Automatic;
using TechnicianTool.Core.Services.Contracts;


using System.Linq.Expressions;

namespace TechnicianTool.Core
{
	/// <summary>
	/// RPM calibration view model.
	/// </summary>
	public class RPMCalibrationViewModel : AutomaticCalibrationBaseViewModel
    {
        #region Private members

        private RPMValidator _validator;
        private string _validationMessage;
        private int? _calibrationRPM;
        private string _calibrationRPMText;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RPMCalibrationViewModel"/> class.
        /// </summary>
        /// <param name="messenger">Messenger.</param>
        /// <param name="calibrationService">Calibration service.</param>
        /// <param name="sharedBluetoothLeService">Shared bluetoothle service.</param>
        public RPMCalibrationViewModel(IMvxMessenger messenger,
                                        ICalibrationService calibrationService,
                                        ISharedBluetoothLeService sharedBluetoothLeService)
                                : base(messenger, calibrationService, sharedBluetoothLeService)
        {
			// The input starts at 1000 as text; the setter parses it, so CalibrationRPM starts at
			// 1000 as well.
			this.CalibrationRPMText = 1000.ToString();
            // An empty message means no error is shown; Validate sets the same value on success.
            this.ValidationMessage = "";
            // Bounds of 1 and 10000 for the input; whether they are enforced depends on how
            // RPMValidator and the view use them.
            this.MinInputValue = 1;
            this.MaxInputValue = 10000;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Validates the rpm calibration.
        /// </summary>
        /// <returns>The validate.</returns>
        public bool Validate()
        {
            // Validates the whole view model; only the first error message is shown, so the order
            // of rules in the validator decides which message the user sees.
            ValidationResult results = this.Validator.Validate(this);

            this.ValidationMessage = results.Errors != null && results.Errors.Count > 0 ? results.Errors[0].ErrorMessage : "";

            // Returns false if there is no result.
            return results?.IsValid ?? false;
        }
        #endregion

        #region public members
        /// <summary>
        /// Validator.
        /// </summary>
        /// <value>The validator.</value>
        public RPMValidator Validator
        {
            // Created on first use and then reused.
            get => this._validator ?? (this._validator = new RPMValidator());
        }


        /// <summary>
        /// Gets or sets the minimum value of the input.
        /// </summary>
        /// <value>The minimum value of the input.</value>
        public int MinInputValue { get; set; }

        /// <summary>
        /// Gets or sets the max value of the input.
        /// </summary>
        /// <value>The max value of the input.</value>
        public int MaxInputValue { get; set; }

        /// <summary>
        /// Gets or sets the validation message.
        /// </summary>
        /// <value>The validation message.</value>
        public string ValidationMessage 
        {
            get => this._validationMessage;
            set
            {
                this._validationMessage = value;
                this.RaisePropertyChanged(() => ValidationMessage);
            }
        }
            
        /// <summary>
        /// Gets or sets the rpm.
        /// </summary>
        /// <value>The rpm.</value>
        public int? CalibrationRPM
        {
            get => this._calibrationRPM;
            set
            {
                this._calibrationRPM = value;
                this.RaisePropertyChanged(() => CalibrationRPM);
            }
        }
        /// <summary>
        /// Gets or sets the calibration rpm text.
        /// </summary>
        /// <value>The calibration rpmtext.</value>
        public string CalibrationRPMText
        {
            get => this._calibrationRPMText;
            set
            {
                this._calibrationRPMText = value;
                // Any text that won't parse, such as empty, "12a" or a value beyond int range,
                // sets CalibrationRPM to null rather than keeping the old number. Example: "1500"
                // gives 1500, "" gives null.
                int calRPM = 0;
                if (int.TryParse(this._calibrationRPMText, out calRPM))
                {
                    this.CalibrationRPM = calRPM;
                }
                else
                {
                    this.CalibrationRPM = null;
                }

                // CalibrationRPM has already raised its own notification, so text and number
                // bindings are in step when this one fires.
                this.RaisePropertyChanged(() => CalibrationRPMText);
            }
        }

        #endregion

        #region Base Calibration Overrides
        /// <summary>
        /// Sets the start and display text.
        /// </summary>
        public void SetStartAndDisplayText()
        {
            // If CalibrationRPM is null, string.Format puts in an empty string, so the instruction
            // shows no number.
            this.StartCalibInstructionsText = string.Format(LanguageResolver.RevingInstructionText, this.CalibrationRPM);
			this.DisplayInstructionsText = this.StartCalibInstructionsText;
        }

        /// <summary>
        /// Inits the view content.
        /// </summary>
        public void InitViewContent()
        {
            this.DisplayInstructionsHeaderText = LanguageResolver.RevingHeaderInstructionText;
			this.DisplayRequiredText = LanguageResolver.RevingRequiredInstructionText;
			this.DisplayUnits = "rpm";
			this.CalibInProgressInstructionsText = LanguageResolver.InCalibratingInstructionText;
			this.CalibrationTypeName = LanguageResolver.RpmText;

            // Must run after the instruction texts above, so the start text is built from the
            // current RPM; call SetStartAndDisplayText again after the RPM changes.
            this.SetStartAndDisplayText();
        }

        #endregion
    }
}
