/*
 * Pairs a ConsumptionType value with display text. Both are set through the constructor and stay
 * writable afterwards.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class ConsumptionTypeModel
    {
        public ConsumptionTypeModel(ConsumptionType consumptionType, string description)
        {
            ConsumptionType = consumptionType;
            Description = description;
        }

        public ConsumptionType ConsumptionType { get; set; }

        public string Description { get; set; }
    }
}
