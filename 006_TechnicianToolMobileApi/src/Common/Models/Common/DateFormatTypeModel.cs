/*
 * Keeps the catalogue of supported date formats, each a pattern with a {0} placeholder where the
 * separator goes. The catalogue is built lazily into a static list on first request and reused
 * after that. GetDateFormatTypeModel looks up one entry by its enum value, and Description renders
 * a live example of the pattern using today's date.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class DateFormatTypeModel
    {
        private readonly string _dateSeparator;

        /// <summary>
        /// Shared by every caller and every instance. It is rebuilt only when null or empty.
        /// </summary>
        private static List<DateFormatTypeModel> _dateFormatTypeModels;

        public DateFormatTypeModel(DateFormatType dateFormatType, string value, string dateSeparator = "-")
        {
            DateFormatType = dateFormatType;
            Value = value;
            _dateSeparator = dateSeparator;
        }

        public DateFormatType DateFormatType { get; set; }

        public string Value { get; set; }

        public string Description
        {
            get
            {
                // Lowercased pattern text and today's date formatted with the raw pattern are
                // joined first. string.Format then fills every {0} in the whole text with the
                // separator. For example, pattern dd{0}MM{0}yyyy with "-" starts "dd-mm-yyyy e.g.
                // today is : " and then shows today's date.
                return string.Format(Value.ToLower() + " e.g. today is : " + DateTime.Now.ToString(Value), _dateSeparator);
            } 
        }

        public static List<DateFormatTypeModel> GetDateFormatTypeModelCollection()
        {
            if (_dateFormatTypeModels == null || _dateFormatTypeModels.Count == 0)
            {
                // None of these entries passes a separator, so each one uses the default "-" in
                // Description.
                _dateFormatTypeModels = new List<DateFormatTypeModel>
                                            {
                                                new DateFormatTypeModel(DateFormatType.DateDDMMYYYY, "dd{0}MM{0}yyyy"),
                                                new DateFormatTypeModel(DateFormatType.DateDDMMYY, "dd{0}MM{0}yy"),
                                                new DateFormatTypeModel(DateFormatType.DateMMDDYYYY, "MM{0}dd{0}yyyy"),
                                                new DateFormatTypeModel(DateFormatType.DateMMDDYY, "MM{0}dd{0}yy"),
                                                new DateFormatTypeModel(DateFormatType.DateYYYYMMDD, "yyyy{0}MM{0}dd"),
                                                new DateFormatTypeModel(DateFormatType.DateYYMMDD, "yy{0}MM{0}dd")
                                            };
            }

            return _dateFormatTypeModels;
        }

        public static DateFormatTypeModel GetDateFormatTypeModel(DateFormatType formatType)
        {
            // Returns null when no entry has the requested enum value.
            return GetDateFormatTypeModelCollection().FirstOrDefault(c => c.DateFormatType == formatType);
        }
    }
}
