/*
 * Exception that can carry a MobileExeceptionType category, REST error text and REST error phrase
 * alongside the usual message and inner exception. Only the five-argument constructor fills these
 * extra properties. The other constructors leave the strings null and the category at its enum
 * default.
 */
namespace TechnicianTool.Mobile.Api.Common.Exceptions
{
    using System;

    public class GenericMobileApiException : Exception
    {
        public MobileExeceptionType ExceptionType { get; set; }

        public string RestError { get; set; }

        public string RestErrorPhrase { get; set; }

        public GenericMobileApiException()
        {
        }

        public GenericMobileApiException(string message)
            : base(message)
        {
        }

        public GenericMobileApiException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public GenericMobileApiException(MobileExeceptionType exceptionType, string message, Exception inner, string restError, string restErrorPhrase)
            : base(message, inner)
        {
            this.RestError = restError;
            this.RestErrorPhrase = restErrorPhrase;
            this.ExceptionType = exceptionType;
        }
    }
}
