/*
 * Describes one HTTP route as a verb, its path pieces and the list of placeholder names found in
 * its path. Both constructors compose Uri with AppendUrl and then scan it for {name} placeholders,
 * stripping the braces and any trailing * to fill ParamKeys.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TechnicianTool.Mobile.Api.Shared.Routes
{
    public class RouteDefinition
    {
        public string Verb { get; set; }
        public string Method { get; set; }       
        public string Controller { get; set; }
        public string Args { get; set; }
        public string RouteTemplate { get; set; }
        public string Uri { get; set; }

        public IList<string> ParamKeys => _paramKeys;
        /// <summary>
        /// Filled only by the constructors; ParamKeys exposes this same list.
        /// </summary>
        internal readonly List<string> _paramKeys = new List<string>();

        public RouteDefinition() { }

        public RouteDefinition(string httpVerb, string uri = "", string args = null)
        {
            Verb = httpVerb;
            Uri = uri.Trim('/');

            Args = args;
            Uri = uri.AppendUrl(args);

            // This is a lazy match of anything between braces. The Replace below strips the braces
            // and a trailing * only when the inside is word characters, so "{assetId}" gives
            // "assetId" and "{path*}" gives "path".
            const string pattern = @"\{(.*?)\}";
            var matches = Regex.Matches(Uri, pattern);
            foreach (Match m in matches)
            {
                _paramKeys.Add(Regex.Replace(m.Value, @"\{(\w+)(\*)?\}", "$1"));
            }
        }
    }

    public class WebApiRouteDefinition : RouteDefinition
    {
        public WebApiRouteDefinition(string httpVerb, string controller, string method, string args = null)
        {
            Controller = controller;
            Method = method;
            Verb = httpVerb;
            Args = args;

            // Joins controller, method and args in that order, for example Fleet, GetDriverDetails
            // and orgId/{orgId}/driverId/{driverId}.
            RouteTemplate = RouteTemplate.AppendUrl(controller);
            RouteTemplate = RouteTemplate.AppendUrl(method);
            RouteTemplate = RouteTemplate.AppendUrl(args);

            // Uri is the template with its leading and trailing slashes removed.
            Uri = RouteTemplate.Trim('/');

            // Only word-character names, with an optional *, are taken here, so
            // orgId/{orgId}/driverId/{driverId} gives the ParamKeys orgId and then driverId.
            const string pattern = @"\{(\w+)(\*)?\}";
            var matches = Regex.Matches(Uri, pattern);
            foreach (Match m in matches)
            {
                _paramKeys.Add(Regex.Replace(m.Value, @"\{(\w+)(\*)?\}", "$1"));
            }
        }
    }
}
