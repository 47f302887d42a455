/*
 * Pairs each DateFormatType value with a .NET custom date pattern whose separators are left as {0}
 * placeholders, and turns that pattern into a readable description. The six entries are built on
 * the first request and cached in a static list, so all callers share one list instance, and the
 * single-format lookup reads from it.
 */
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class DateFormatTypeModel
    {
        private readonly string _dateSeparator;
        /// <summary>
        /// Stays null until GetDateFormatTypeModelCollection first runs, and is rebuilt whenever it
        /// is null or empty.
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
                // The inner Format gives the lower-cased pattern and today's date rendered with
                // it, both still holding {0} marks. The outer Format then puts the separator in
                // each mark, so dd{0}MM{0}yyyy with "-" reads dd-mm-yyyy e.g. today is : followed
                // by the date joined by dashes.
                return string.Format(string.Format("{0} e.g. today is : {1}", Value.ToLower(),
                                                                              System.DateTime.Now.ToString(Value)),
                                                                              _dateSeparator);
            }
        }

        public static List<DateFormatTypeModel> GetDateFormatTypeModelCollection()
        {
            if (_dateFormatTypeModels == null || _dateFormatTypeModels.Count == 0)
            {
                var result = new List<DateFormatTypeModel>();
                // Every entry takes the default "-" separator.
                result.Add(new DateFormatTypeModel(DateFormatType.DateDDMMYYYY, "dd{0}MM{0}yyyy"));
                result.Add(new DateFormatTypeModel(DateFormatType.DateDDMMYY, "dd{0}MM{0}yy"));
                result.Add(new DateFormatTypeModel(DateFormatType.DateMMDDYYYY, "MM{0}dd{0}yyyy"));
                result.Add(new DateFormatTypeModel(DateFormatType.DateMMDDYY, "MM{0}dd{0}yy"));
                result.Add(new DateFormatTypeModel(DateFormatType.DateYYYYMMDD, "yyyy{0}MM{0}dd"));
                result.Add(new DateFormatTypeModel(DateFormatType.DateYYMMDD, "yy{0}MM{0}dd"));
                _dateFormatTypeModels = result;
            }

            return _dateFormatTypeModels;
        }

        public static DateFormatTypeModel GetDateFormatTypeModel(DateFormatType formatType)
        {
           // Returns null when no entry matches formatType.
           return GetDateFormatTypeModelCollection().FirstOrDefault(c => c.DateFormatType == formatType);
        }
    }
}
