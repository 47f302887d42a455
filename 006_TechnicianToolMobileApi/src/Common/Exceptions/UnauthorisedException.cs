/*
 * Exception holding only a message and an optional inner exception; it adds no fields or behaviour
 * to the base Exception type.
 */
namespace TechnicianTool.Mobile.Api.Common.Exceptions
{
    using System;

    public class UnauthorisedException : Exception
    {
        public UnauthorisedException(string message)
            : base(message)
        {
        }

        public UnauthorisedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
