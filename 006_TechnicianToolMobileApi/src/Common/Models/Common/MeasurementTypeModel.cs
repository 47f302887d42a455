/*
 * Pairs a MeasurementType value with display text. Both are set through the constructor and stay
 * writable afterwards.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class MeasurementTypeModel
    {
        public MeasurementTypeModel(MeasurementType measurementType, string description)
        {
            MeasurementType = measurementType;
            Description = description;
        }

        public MeasurementType MeasurementType { get; set; }

        public string Description { get; set; }
    }
}
