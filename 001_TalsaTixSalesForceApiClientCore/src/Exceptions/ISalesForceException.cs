/*
 * Lists members that System.Exception already provides, so a type deriving from Exception can
 * implement this interface without adding any code.
 */
using System;
using System.Collections;

namespace TalsaTix.SalesForce.Api.Client.Core.Exceptions
{
	public interface ISalesForceException
	{
		#region Properties and Methods of the Exception Class

		string Message { get; }
		string StackTrace { get; }
		IDictionary Data { get; }
		Exception InnerException { get; }

		Exception GetBaseException();

		new string ToString();

		#endregion // Properties and Methods of the Exception Class
	}
}
