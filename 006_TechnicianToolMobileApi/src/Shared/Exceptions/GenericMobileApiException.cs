/*
 * Exception for failed API replies, carrying an error category, a request description and the HTTP
 * reason phrase.
 */
using System;

namespace TechnicianTool.Mobile.Api.Shared.Exceptions
{

    public class GenericMobileApiException : Exception
    {
        public MobileExeceptionType ExceptionType { get; set; }

        public string RestError { get; set; }

        public string RestErrorPhrase { get; set; }

        public GenericMobileApiException()
        { }

        public GenericMobileApiException(string message)
            : base(message)
        { }

        public GenericMobileApiException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// In CheckForErrorResponse, the message and restError are the same text, inner holds the
        /// reply body, and restErrorPhrase is the reason phrase.
        /// </summary>
        public GenericMobileApiException(MobileExeceptionType exceptionType, string message, Exception inner, string restError, string restErrorPhrase)
            : base(message, inner)
        {
            RestError = restError;
            RestErrorPhrase = restErrorPhrase;
            ExceptionType = exceptionType;
        }
    }
}
