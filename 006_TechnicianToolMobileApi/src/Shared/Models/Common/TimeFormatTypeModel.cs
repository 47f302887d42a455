/*
 * Supplies display entries for the five time formats from a lazily built static list. Each entry
 * holds a .NET custom format string, and lookup by enum value scans that list.
 */
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class TimeFormatTypeModel
    {
        private static List<TimeFormatTypeModel> _timeFormatTypeModels;

        public TimeFormatTypeModel(TimeFormatType timeFormatType, string value, string example)
        {
            TimeFormatType = timeFormatType;
            Value = value;
            Example = example;
        }

        public TimeFormatType TimeFormatType { get; set; }
        public string Value { get; set; }
        public string Example { get; set; }

        public string Description => Example;

        public static List<TimeFormatTypeModel> GetTimeFormatTypeModelCollection()
        {
            // The list is built on first call and rebuilt only if it is null or empty.
            if (_timeFormatTypeModels == null || _timeFormatTypeModels.Count == 0)
            {
                var models = new List<TimeFormatTypeModel>();
                // HH gives 24-hour hours, hh gives 12-hour hours padded to two digits, h gives
                // them unpadded, and tt adds the AM/PM designator. For 15:23:46, "hh:mm:ss tt"
                // gives 03:23:46 PM and "h:mm:ss tt" gives 3:23:46 PM.
                models.Add(new TimeFormatTypeModel(TimeFormatType.Time24Hour, "HH:mm:ss", "24-Hour e.g 15:23:46"));
                models.Add(new TimeFormatTypeModel(TimeFormatType.Time12HourLeading, "hh:mm:ss", "12-Hour e.g 03:23:46"));
                models.Add(new TimeFormatTypeModel(TimeFormatType.Time12Hour, "h:mm:ss", "12-Hour w/l 0 e.g 3:23:46"));
                models.Add(new TimeFormatTypeModel(TimeFormatType.Time12WithAmPmLeading, "hh:mm:ss tt", "12-Hour with AM/PM e.g 03:23:46 PM"));
                models.Add(new TimeFormatTypeModel(TimeFormatType.Time12WithAmPm, "h:mm:ss tt", "12-Hour w/l 0 and AM/PM e.g 03:23:46 PM"));

                _timeFormatTypeModels = models;
            }
            return _timeFormatTypeModels;
        }

        public static TimeFormatTypeModel GetTimeFormatTypeModel(TimeFormatType formatType)
        {
            // Returns null when no entry has the given time format type.
            return GetTimeFormatTypeModelCollection().FirstOrDefault(c => c.TimeFormatType == formatType);
        }
    }
}
