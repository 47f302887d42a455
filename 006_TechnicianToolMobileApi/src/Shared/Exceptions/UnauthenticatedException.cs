using System;

namespace TechnicianTool.Mobile.Api.Shared.Exceptions
{
    /// <summary>
    /// To be used in the Client when an API User 
    /// Attempts a Get/Delete/Post/Put 
    /// But is not logged in
    /// </summary>
    public class UnauthenticatedException : Exception
    {
        public UnauthenticatedException(string message)
            : base(message)
        { }

        public UnauthenticatedException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
