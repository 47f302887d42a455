using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TechnicianTool.Mobile.Api.Common.Routes
{
	/// <summary>
	/// Extension helpers that build request addresses from route templates; both methods return new
	/// strings and never change the route definition.
	/// </summary>
	public static class StringExenstions
	{
		/// <summary>
		/// Joins two address parts with at most one separator between them, for example "Utilities"
		/// and "GetMeasurementTypes" become "Utilities/GetMeasurementTypes".
		/// </summary>
		public static string AppendUrl(this string source, string urlToAppend, string seperator = "/")
		{
			// A null or empty part returns the source unchanged, untrimmed, and may still be null.
			if (string.IsNullOrEmpty(urlToAppend))
				return source;

			if (source == null)
				source = "";

			source = source.Trim();

			urlToAppend = urlToAppend.Trim();

			// Throws when both sides carry one of ? / \ at the join, so a doubled separator such
			// as "a/" plus "/b" fails instead of being merged.
			if (source.EndsWith("?") || source.EndsWith("/") || source.EndsWith("\\")) //source ends with Slash
			{
				//Ensure we don't have a slash as the prefix of urlToAppend
				if (urlToAppend.StartsWith("?") || urlToAppend.StartsWith("/") || urlToAppend.StartsWith("\\"))
					throw new System.Exception("Incorrect route structure, please remove ambiguous characters: ? \\ / either from the end of your source, or the start of your args.");
			}

			// if we flag as being neither query or extra path, add the default seperator.
			// if either of these are true we will not use the default seperator, the expected reason:
			// the seperator is already in place, for example "/" (extra path), "?" (first query) or "&" (second and beyond query)
			if (!(source.EndsWith("?") || source.EndsWith("/") || source.EndsWith("\\") || urlToAppend.StartsWith("?") || urlToAppend.StartsWith("/") || urlToAppend.StartsWith("\\") || urlToAppend.StartsWith("&")))
				source += seperator;

			source += urlToAppend;

			// Strips leading and trailing slashes and question marks from the result, so "/x/"
			// comes back as "x".
			return source.Trim('/').Trim('\\').Trim('?');
		}

		/// <summary>
		/// Fills {key} placeholders from parameters and, by default, appends every parameter left
		/// over as a query string.
		/// </summary>
		public static string ToUri(this RouteDefinition rd, IDictionary<string, string> parameters, bool appendExtraParametersToQueryString = true)
		{
			// A null route gives an empty address rather than throwing.
			if (rd == null)
				return "";

			if (parameters == null)
				parameters = new Dictionary<string, string>();

			string uri = rd.Uri;

			// Removes each key it substitutes, so only unused parameters reach the query string.
			foreach (var key in rd.ParamKeys)
			{
				if (parameters.ContainsKey(key))
				{
					// Values starting with "@" are never substituted, so their placeholder stays
					// in the address.
					if (!parameters[key].StartsWith("@"))
					{
						// The value is URL-encoded; a null value for a present key throws at the
						// StartsWith check.
						uri = uri.Replace("{" + key + "}", WebUtility.UrlEncode(parameters[key]));

						parameters.Remove(key);
					}
				}
				else
				{
					// A key with no value gets the literal "@key" added, which ends up in the
					// query string.
					parameters.Add(key, "@" + key);
				}
			}

			// Extra parameters are appended with "&"; keys are not encoded, values are.
			if (parameters.Any() && appendExtraParametersToQueryString)
			{
				var queryStrings = string.Join("&", parameters.Select(p => string.Format("{0}={1}", p.Key, WebUtility.UrlEncode(p.Value))));

				uri = string.Format("{0}?{1}", uri, queryStrings);
			}

			return uri;
		}
	}
}
