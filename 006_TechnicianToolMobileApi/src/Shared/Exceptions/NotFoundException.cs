using System;

namespace TechnicianTool.Mobile.Api.Shared.Exceptions
{
    /// <summary>
    /// To be used in the Client when an API User attempts a
    /// Get/Delete/Post/Put on a resource
    /// That doesn't exist on the API
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message)
            : base(message)
        { }

        public NotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
