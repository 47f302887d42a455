/*
 * Builds request URLs in two ways. AppendUrl joins two path pieces and allows exactly one
 * separator character at the joint. ToUri fills a route's {key} placeholders from a dictionary and
 * moves any leftover entries into a query string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public static class StringExenstions
    {    
        /// <summary>
        /// Trims both parts, then joins them. If source already ends with ?, / or \, or urlToAppend
        /// starts with one, the two are concatenated directly; otherwise seperator goes between
        /// them. Leading and trailing /, \ and ? are then stripped from the result.
        /// "api".AppendUrl("users") and "api/".AppendUrl("users") both give "api/users", and
        /// "/api".AppendUrl("x") gives "api/x".
        /// </summary>
        public static string AppendUrl(this string source, string urlToAppend, string seperator = "/")
        {            
            // A null or empty urlToAppend returns source as given, untrimmed and possibly null.
            if (string.IsNullOrEmpty(urlToAppend))
            {
                return source;
            }
                     
            source = (source ?? "").Trim();
            urlToAppend = urlToAppend.Trim();

            // Check if url has been incorrect structured
            if ((source.EndsWith("?") | source.EndsWith("/") | source.EndsWith("\\"))
                & (urlToAppend.StartsWith("?") | urlToAppend.StartsWith("/") | urlToAppend.StartsWith("\\")))
            {
                // Thrown when both sides carry a separator, for example
                // "api/".AppendUrl("/users").
                throw new Exception("Incorrect route structure, please remove ambiguous characters: ? \\ / either from the end of your source, or the start of your args.");
            }

            // Build url.            
            if ((source.EndsWith("?") | source.EndsWith("/") | source.EndsWith("\\"))
                | (urlToAppend.StartsWith("?") | urlToAppend.StartsWith("/") | urlToAppend.StartsWith("\\")))
            {
                source = source + urlToAppend;
            }
            else
            {
                source = source + seperator + urlToAppend;
            }                           
 
            return source
                .Trim('/')
                .Trim('\\')
                .Trim('?');
        }

        public static string ToUri(this RouteDefinition rd
            , IDictionary<string, string> parameters, bool appendExtraParametersToQueryString = true)
        {
            if (rd == null) return "";
            // A dictionary the caller passes in is changed in place: keys that were filled are
            // removed, and missing keys are added.
            if (parameters == null) parameters = new Dictionary<string, string>();

            var url = rd.Uri;

            foreach (string paramKey in rd.ParamKeys)
            {
                if (parameters.ContainsKey(paramKey))
                {
                    // A value starting with "@" is left in the dictionary, and its placeholder
                    // stays in the URL.
                    if (!parameters[paramKey].StartsWith("@"))
                    {
                        url = url.Replace("{" + paramKey + "}", WebUtility.UrlEncode(parameters[paramKey]));
                        parameters.Remove(paramKey);
                    }
                }
                else
                {
                    // A missing key gets the value "@" plus the key, so it goes out in the query
                    // string as key=%40key.
                    parameters.Add(paramKey, "@" + paramKey);
                }
            }

            // Add the query string as we should report to controller what parameters it is to expect.
            if (parameters.Any() & appendExtraParametersToQueryString)
            {
                // Values are URL-encoded, but keys are not. Entries that are not route keys also
                // go in here, so {id: "5", page: "2"} on a route with only an id placeholder fills
                // id and appends ?page=2.
                var query = String.Join("&", parameters.Select(p => string.Format("{0}={1}", p.Key, WebUtility.UrlEncode(p.Value))));
                url = string.Format("{0}?{1}", url, query);
            }
            
            return url;
        }
        }
}
