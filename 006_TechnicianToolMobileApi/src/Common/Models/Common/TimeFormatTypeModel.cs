/*
 * Catalogue of supported time formats. Each entry is a .NET custom time pattern paired with a
 * fixed example text. The list is built lazily into a static field and looked up by
 * TimeFormatType.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using TechnicianTool.Mobile.Api.Common.Enums;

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

        public string Description
        {
            // Returns the fixed Example text. DateFormatTypeModel.Description, by contrast,
            // renders the current date.
            get { return Example; }
        }

        public static List<TimeFormatTypeModel> GetTimeFormatTypeModelCollection()
        {
            // Rebuilt only when null or empty. The same list instance is handed to every caller.
            if (_timeFormatTypeModels == null || _timeFormatTypeModels.Count == 0)
            {
                _timeFormatTypeModels = new List<TimeFormatTypeModel>
                                            {
                                                new TimeFormatTypeModel(TimeFormatType.Time24Hour, "HH:mm:ss", "24-Hour e.g 15:23:46"),
                                                new TimeFormatTypeModel(TimeFormatType.Time12HourLeading, "hh:mm:ss", "12-Hour e.g 03:23:46"),
                                                new TimeFormatTypeModel(TimeFormatType.Time12Hour, "h:mm:ss", "12-Hour w/l 0 e.g 3:23:46"), 
                                                new TimeFormatTypeModel(TimeFormatType.Time12WithAmPmLeading, "hh:mm:ss tt", "12-Hour with AM/PM e.g 03:23:46 PM"),
                                                new TimeFormatTypeModel(TimeFormatType.Time12WithAmPm, "h:mm:ss tt", "12-Hour w/l 0 and AM/PM e.g 03:23:46 PM")
                                            };
            }

            return _timeFormatTypeModels;
        }

        public static TimeFormatTypeModel GetTimeFormatTypeModel(TimeFormatType formatType)
        {
            // Returns null for an enum value that is not listed.
            return GetTimeFormatTypeModelCollection().FirstOrDefault(c => c.TimeFormatType == formatType);
        }
    }
}
