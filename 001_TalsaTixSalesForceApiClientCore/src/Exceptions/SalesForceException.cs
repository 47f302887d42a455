/*
 * Has the same error parsing and Fields/status layout as SalesForceAuthException, and also
 * implements ISalesForceException, exposing the base InnerException through that interface
 * explicitly. Every constructor reaches the two-argument (ErrorType, description) one, so Fields
 * starts as an empty array and is null only if a caller passes null fields.
 */
using System;
using System.Net;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Exceptions
{
    public class SalesForceException : Exception, ISalesForceException
    {
        public string[] Fields { get; private set; }

        public HttpStatusCode HttpStatusCode { get; private set; }

        public SalesForceEnums.ErrorType Error { get; private set; }

        public SalesForceException(string error, string description)
            : this(ParseError(error), description)
        {
        }

        public SalesForceException(string error, string description, string[] fields) : this(error, description)
        {
            Fields = fields;
        }

        public SalesForceException(SalesForceEnums.ErrorType error, string description, string[] fields) : this(error, description)
        {
            Fields = fields;
        }

        public SalesForceException(string error, string description, HttpStatusCode httpStatusCode)
            : this(ParseError(error), description)
        {
            HttpStatusCode = httpStatusCode;
        }

        public SalesForceException(SalesForceEnums.ErrorType error, string description) : base(description)
        {
            Error = error;
            Fields = new string[0];
            HttpStatusCode = 0;
        }

        private static SalesForceEnums.ErrorType ParseError(string error)
        {
            SalesForceEnums.ErrorType errorType;
            // Underscores are stripped before the case-insensitive parse, so "some_code" and
            // "SOMECODE" map to the same member. A numeric string also parses, even to an
            // undefined value. A null error throws on Replace.
            if (!Enum.TryParse(error.Replace("_", ""), true, out errorType))
            {
                return SalesForceEnums.ErrorType.Unknown;
            }

            return errorType;
        }

        Exception ISalesForceException.InnerException => base.InnerException;
    }
}
