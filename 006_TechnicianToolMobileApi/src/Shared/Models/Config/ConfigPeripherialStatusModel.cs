/*
 * Status row for one peripheral wire, holding its path, line, connection and voltage as strings.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Config
{
    public class ConfigPeripherialStatusModel
    {
        public long Id { get; set; }

        public string WirePath { get; set; }

        public string Line { get; set; }

        public string Connection { get; set; }

        public string  Voltage { get; set; }
    }
}
