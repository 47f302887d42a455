/*
 * Carries one string property, valueSet; it has the same shape as EngineHoursData.
 */
namespace TechnicianTool.Core.Models
{
    public class OdometerData
    {
        public OdometerData()
        {
        }

        public string valueSet { get; set; }
    }
}
