/*
 * Exception holding only a message and an optional inner exception; it adds no fields or behaviour
 * to the base Exception type.
 */
namespace TechnicianTool.Mobile.Api.Common.Exceptions
{
    using System;

    public class UnauthenticatedException : Exception
    {
        public UnauthenticatedException(string message)
            : base(message)
        {
        }

        public UnauthenticatedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
