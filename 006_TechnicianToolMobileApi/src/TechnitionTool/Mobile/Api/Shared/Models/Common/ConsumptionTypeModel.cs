/*
 * Pairs a ConsumptionType enum value with a description string, both set by the constructor and
 * changeable afterward.
 */
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnitionTool.Mobile.Api.Shared.Models.Common
{
    public class ConsumptionTypeModel
    {
        /// <summary>
        /// Neither argument is checked, so a null description is stored unchanged.
        /// </summary>
        public ConsumptionTypeModel(ConsumptionType consumptionType, string description)
        {
            ConsumptionType = consumptionType;
            Description = description;
        }
        public ConsumptionType ConsumptionType { get; set; }
        public string Description { get; set; }
    }
}
