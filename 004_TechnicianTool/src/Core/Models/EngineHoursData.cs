/*
 * Carries one string property, valueSet, and nothing else.
 */
namespace TechnicianTool.Core.Models
{
    public class EngineHoursData
    {
        public EngineHoursData()
        {
        }

        public string valueSet { get; set; }
    }
}
