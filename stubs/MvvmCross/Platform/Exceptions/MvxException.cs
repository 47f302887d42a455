// Stand-in for MvvmCross 5's MvxException (MvvmCross.Platform.Exceptions).
using System;

namespace MvvmCross.Platform.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message) : base(message)
        {
        }

        /// <summary>
        /// Takes no format arguments, unlike MvvmCross.
        /// </summary>
        public MvxException(Exception innerException, string message) : base(message, innerException)
        {
        }
    }
}
