using System;

namespace TechnicianTool.Mobile.Api.Shared.Exceptions
{
    /// <summary>
    /// To be used in the Client when an API User 
    /// Attempts a Get/Delete/Post/Put 
    /// But doesn't have the correct permissions to access them
    /// </summary>
    public class UnauthorisedException : Exception
    {
        public UnauthorisedException(string message)
            : base(message)
        { }

        public UnauthorisedException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
