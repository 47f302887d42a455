/*
 * Exception whose message is always the fixed ErrorMessage text. Callers cannot supply their own
 * message; they can only wrap an inner exception.
 */
namespace TechnicianTool.Mobile.Api.Common.Exceptions
{
    using System;

    public class UserTypeNotAllowedException : Exception
    {
        private const string ErrorMessage =
            @"Account must be a technician account to proceed.please contact your administrator if you require access";

        public UserTypeNotAllowedException()
            : base(ErrorMessage)
        {
        }

        public UserTypeNotAllowedException(Exception inner)
            : base(ErrorMessage, inner)
        {
        }
    }
}
