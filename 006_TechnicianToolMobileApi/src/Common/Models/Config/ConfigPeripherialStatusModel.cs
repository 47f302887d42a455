/*
 * One peripheral line's status: an id, then wire path, line, connection and voltage, the last four
 * as text.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    public class ConfigPeripherialStatusModel
    {
        public long Id { get; set; }

        public string WirePath { get; set; }

        public string Line { get; set; }

        public string Connection { get; set; }

        public string Voltage { get; set; }
    }
}
