/*
 * Applies three separate checks to the distance entry: at least MinInputValue, at most
 * MaxInputValue, and not empty. The range messages show the bound that was crossed, and each rule
 * reports its own message, so one bad value can raise more than one.
 */
using FluentValidation;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.Validators.Calibration.Automatic
{
    public class SpeedByDistanceValidator : AbstractValidator<SpeedCalibrationDistanceViewModel>
    {
        public SpeedByDistanceValidator()
        {
            RuleFor(x => x.CalibrationDistance)
                        .GreaterThanOrEqualTo(x => x.MinInputValue)
                        .WithMessage(x => string.Format(LanguageResolver.ValueCannotNotLessThanText, x.MinInputValue));

            RuleFor(x => x.CalibrationDistance)
                        .LessThanOrEqualTo(x => x.MaxInputValue)
                        .WithMessage(x => string.Format(LanguageResolver.ValueCannotNotMoreThanText, x.MaxInputValue));

            RuleFor(x => x.CalibrationDistance)
                        .NotEmpty()
                        .WithMessage(LanguageResolver.ProvideValueText);
        }
    }
}
