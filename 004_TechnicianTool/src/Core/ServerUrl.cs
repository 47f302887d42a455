/*
 * Same shape as Environment: a name and a URL string, both settable.
 */
namespace TechnicianTool.Core
{
    public class ServerUrl
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
