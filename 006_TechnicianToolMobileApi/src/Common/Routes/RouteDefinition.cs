/*
 * Route model used by the route tables. A definition holds the HTTP verb and the URI template, and
 * its constructor adds the list of {placeholder} names found in that URI. Both constructors build
 * Uri through AppendUrl and fill ParamKeys by regex; the parameterless constructor leaves
 * ParamKeys empty.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TechnicianTool.Mobile.Api.Common.Routes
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

        internal readonly List<string> _paramKeys = new List<string>();

        public RouteDefinition() { }

        public RouteDefinition(string httpVerb, string uri = "", string args = null)
        {
            Verb = httpVerb;
            Uri = uri.Trim('/');
            Args = args;

            Uri = uri.AppendUrl(args, "/");

            foreach (Match m in Regex.Matches(Uri, @"\{(.*?)\}"))
            {
                // Each match keeps only the name inside the braces, dropping a trailing *. A match
                // whose inside is not word characters keeps its braces, because the replace
                // pattern then finds nothing.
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

            RouteTemplate = RouteTemplate.AppendUrl(controller, "/");
            RouteTemplate = RouteTemplate.AppendUrl(method, "/");
            RouteTemplate = RouteTemplate.AppendUrl(args, "/");
            Uri = RouteTemplate.Trim('/');

            // Only {name} or {name*} placeholders match here; for example, the GetDriverDetails
            // template yields orgId then driverId.
            foreach (Match m in Regex.Matches(Uri, @"\{(\w+)(\*)?\}"))
            {
                _paramKeys.Add(Regex.Replace(m.Value, @"\{(\w+)(\*)?\}", "$1"));
            }
        }
    }
}
