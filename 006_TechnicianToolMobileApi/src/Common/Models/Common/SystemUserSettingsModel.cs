/*
 * Holds a user's display settings as enum values and resolves each date and time enum to its
 * catalogue model on every read through the static lookups. GetDefault supplies a preset. GetACopy
 * clones the five setting enums but takes the six extra Param and Obj slots from its arguments,
 * not from this instance.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class SystemUserSettingsModel
    {
        public SystemUserSettingsModel()
        {
            Param1 = null;
            Param2 = null;
            Param3 = null;
            Obj1 = null;
            Obj2 = null;
            Obj3 = null;
        }

        public MeasurementType Measurement { get; set; }

        public ConsumptionType Consumption { get; set; }

        public DateSeparatorType DateSeparator { get; set; }

        /// <summary>
        /// Computed on each access rather than stored; returns null if DateSeparator has no
        /// catalogue entry.
        /// </summary>
        public DateSeparatorTypeModel DateSeparatorModel { get { return DateSeparatorTypeModel.GetDateSeparatorTypeModel(DateSeparator); } }

        public DateFormatType DateFormat { get; set; }

        /// <summary>
        /// Looked up on each read; null if DateFormat is not in the catalogue.
        /// </summary>
        public DateFormatTypeModel DateFormatModel { get { return DateFormatTypeModel.GetDateFormatTypeModel(DateFormat); } }

        public TimeFormatType TimeFormat { get; set; }

        /// <summary>
        /// Looked up on each read; null if TimeFormat is not in the catalogue.
        /// </summary>
        public TimeFormatTypeModel TimeFormatModel { get { return TimeFormatTypeModel.GetTimeFormatTypeModel(TimeFormat); } }
        
        public static SystemUserSettingsModel GetDefault()
        {
            // Each call returns a new instance, so a caller that changes it does not affect later
            // defaults.
            return new SystemUserSettingsModel
                       {
                           Measurement = MeasurementType.Imperial,
                           Consumption = ConsumptionType.DistanceUnitsPerVolumeUnits,
                           DateSeparator = DateSeparatorType.SepDash,
                           DateFormat = DateFormatType.DateDDMMYYYY,
                           TimeFormat = TimeFormatType.Time24Hour
                       };
        }

        public SystemUserSettingsModel GetACopy(
            string param1 = null,
            string param2 = null,
            string param3 = null,
            object obj1 = null,
            object obj2 = null,
            object obj3 = null)
        {
            // The extra slots are not carried over from this instance. Any argument left out
            // becomes null in the copy, even if this instance had a value there. For example,
            // GetACopy(param1: "x") keeps the five settings but clears Param2, Param3 and all
            // three Obj slots.
            return new SystemUserSettingsModel()
            {
                Measurement = Measurement,
                Consumption = Consumption,
                DateSeparator = DateSeparator,
                DateFormat = DateFormat,
                TimeFormat = TimeFormat,
                Param1 = param1,
                Param2 = param2,
                Param3 = param3,
                Obj1 = obj1,
                Obj2 = obj2,
                Obj3 = obj3
            };
        }

        public string Param1 { get; set; }

        public string Param2 { get; set; }

        public string Param3 { get; set; }

        public object Obj1 { get; set; }

        public object Obj2 { get; set; }

        public object Obj3 { get; set; }
    }
}
