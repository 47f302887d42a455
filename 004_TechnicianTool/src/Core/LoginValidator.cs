/*
 * FluentValidation rules for LoginViewModel: UserName and Password must each be non-empty, and
 * each failure reports its own message from LanguageResolver.
 */
using FluentValidation;

namespace TechnicianTool.Core
{
    public class LoginValidator : AbstractValidator<LoginViewModel>
    {
        public LoginValidator()
            
        {
            RuleFor(registration => registration.UserName)
                .NotEmpty()
                .WithMessage(LanguageResolver.LoginNoUsernameError);

            RuleFor(registration => registration.Password)
                .NotEmpty()
                .WithMessage(LanguageResolver.LoginNoPasswordError);
        }
    }
}
