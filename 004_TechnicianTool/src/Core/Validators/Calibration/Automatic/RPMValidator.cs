/*
 * Checks the RPM entry against the view model's own minimum and maximum, and each range message
 * shows the bound that was crossed. NotEmpty adds a separate failure for a null, empty or default
 * value.
 */
using FluentValidation;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.Validators.Calibration.Automatic
{
    public class RPMValidator : AbstractValidator<RPMCalibrationViewModel>
    {
        public RPMValidator()
        {
            RuleFor(x => x.CalibrationRPM)
                        .GreaterThanOrEqualTo(x => x.MinInputValue)
                        .WithMessage(x => string.Format(LanguageResolver.ValueCannotNotLessThanText, x.MinInputValue));

            RuleFor(x => x.CalibrationRPM)
                        .LessThanOrEqualTo(x => x.MaxInputValue)
                        .WithMessage(x => string.Format(LanguageResolver.ValueCannotNotMoreThanText, x.MaxInputValue));

            RuleFor(x => x.CalibrationRPM)
                        .NotEmpty()
                        .WithMessage(LanguageResolver.ProvideValueText);
        }
    }
}
