/*
 * Exception with a fixed message saying a technician account is required; one constructor also
 * wraps an inner exception.
 */
using System;

namespace TechnicianTool.Mobile.Api.Shared.Exceptions
{
    public class UserTypeNotAllowedException : Exception
    {
        private const string ErrorMessage = "Account must be a technician account to proceed.please contact your administrator if you require access";

        public UserTypeNotAllowedException()
            : base(ErrorMessage)
        { }

        public UserTypeNotAllowedException(Exception inner)
            : base(ErrorMessage, inner)
        { }
    }
}
