/*
 * Exception carrying a Salesforce error type, an optional list of fields and an HTTP status.
 * String error codes have their underscores removed and are then parsed case-insensitively into
 * ErrorType, falling back to Unknown. For example, "invalid_grant" and "InvalidGrant" resolve to
 * the same member. Every constructor chains into one of the two that call base, so each sets Error
 * and the message.
 */
using System;
using System.Net;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Exceptions
{
    public class SalesForceAuthException : Exception
    {
        public string[] Fields { get;private set; }

        public HttpStatusCode HttpStatusCode { get; private set; }

        public SalesForceEnums.ErrorType Error { get; private set; }

        public SalesForceAuthException(string error, string description)
            : this(ParseError(error), description)
        {
        }

        public SalesForceAuthException(string error, string description, string[] fields)
            : this(error, description)
        {
            Fields = fields;
        }

        public SalesForceAuthException(SalesForceEnums.ErrorType error, string description, string[] fields)
            : this(error, description)
        {
            Fields = fields;
        }
        
        public SalesForceAuthException(string error, string description, HttpStatusCode httpStatusCode)
            : this(ParseError(error), description)
        {
            HttpStatusCode = httpStatusCode;
        }

        /// <summary>
        /// This path leaves Fields null, while the string-plus-status overload chains through the
        /// two-argument constructor and gets an empty array.
        /// </summary>
        public SalesForceAuthException(SalesForceEnums.ErrorType error, string description, HttpStatusCode httpStatusCode)
            : base(description)
        {
            Error = error;
            HttpStatusCode = httpStatusCode;
        }

        public SalesForceAuthException(SalesForceEnums.ErrorType error, string description)
            : base(description)
        {
            Error = error;
            Fields = new string[0];
            // The status stays 0 until an overload sets one.
            HttpStatusCode = 0;
        }

        private static SalesForceEnums.ErrorType ParseError(string error)
        {
            SalesForceEnums.ErrorType errorType;
            // A null error throws on Replace before TryParse runs.
            if (!Enum.TryParse(error.Replace("_", ""), true, out errorType))
            {
                return SalesForceEnums.ErrorType.Unknown;
            }

            return errorType;
        }
    }
}
