/*
 * Pairs a MeasurementType value with display text, both set by the constructor and settable
 * afterwards.
 */
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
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
