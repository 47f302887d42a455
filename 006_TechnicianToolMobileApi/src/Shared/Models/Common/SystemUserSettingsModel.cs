/*
 * Holds a user's display settings for measurement, consumption, date and time formats, plus three
 * string and three object slots. The *Model properties look up descriptor entries from the enum
 * values on every read. GetDefault gives a preset set of values. GetACopy copies the settings but
 * takes its slot values from its arguments.
 */
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common.Extensions;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class SystemUserSettingsModel
    {
        /// <summary>
        /// The enum settings keep their default zero values until set; the extra slots start as
        /// null.
        /// </summary>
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
        /// Looked up on every read and null when the separator type has no entry.
        /// </summary>
        public DateSeparatorTypeModel DateSeparatorModel => DateSeparatorTypeModel.GetDateSeparatorTypeModel(DateSeparator); 

        public DateFormatType DateFormat { get; set; }
        /// <summary>
        /// Looked up on every read through DateFormatTypeModel, in the same way as
        /// DateSeparatorModel.
        /// </summary>
        public DateFormatTypeModel DateFormatModel => DateFormatTypeModel.GetDateFormatTypeModel(DateFormat);

        public TimeFormatType TimeFormat { get; set; }
        public TimeFormatTypeModel TimeFormatModel => TimeFormatTypeModel.GetTimeFormatTypeModel(TimeFormat);

        /// <summary>
        /// The defaults are imperial units, distance per volume, dash separators, day-month-year
        /// dates and 24-hour time.
        /// </summary>
        public static SystemUserSettingsModel GetDefault()
        {
            var newSettings = new SystemUserSettingsModel
            {
                Measurement = MeasurementType.Imperial,
                Consumption = ConsumptionType.DistanceUnitsPerVolumeUnits,

                DateSeparator = DateSeparatorType.SepDash,
                DateFormat = DateFormatType.DateDDMMYYYY,
                TimeFormat = TimeFormatType.Time24Hour,
            };
            return newSettings;
        }

        /// <summary>
        /// This instance's own Param and Obj values are not carried over, so GetACopy() with no
        /// arguments gives nulls in all six slots. Object arguments are stored as the same
        /// references, not cloned.
        /// </summary>
        public SystemUserSettingsModel GetACopy(string param1=null, string param2=null, string param3=null, object obj1=null, object obj2=null, object obj3 = null)
        {
            var newSettings = new SystemUserSettingsModel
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
            return newSettings;
        }
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public string Param3 { get; set; }
        public object Obj1 { get; set; }
        public object Obj2 { get; set; }
        public object Obj3 { get; set; }
    }
}
