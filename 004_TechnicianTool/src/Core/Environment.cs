/*
 * Plain pair of a name and a URL string, with no logic.
 */
namespace TechnicianTool.Core
{
    public class Environment
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
