/*
 * Exception holding only a message and an optional inner exception; it adds no data or behaviour
 * to the base Exception.
 */
namespace TechnicianTool.Mobile.Api.Common.Exceptions
{
    using System;

    public class NotFoundException : Exception
    {
        public NotFoundException(string message)
            : base(message)
        {
        }

        public NotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
