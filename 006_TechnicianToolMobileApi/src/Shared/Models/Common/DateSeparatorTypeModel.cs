/*
 * Supplies display entries for the three date separators from a lazily built static list. Lookup
 * by enum value scans that list. Each entry's example text embeds today's date, fixed when the
 * list is first built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class DateSeparatorTypeModel
    {
        private static List<DateSeparatorTypeModel> _dateSeparatorTypeModels;

        public DateSeparatorTypeModel(DateSeparatorType dateSeparatorType, string value, string example)
        {
            DateSeparatorType = dateSeparatorType;
            Value = value;
            Example = example;
        }

        public DateSeparatorType DateSeparatorType { get; set; }
        public string Value { get; set; }
        public string Example { get; set; }

        /// <summary>
        /// Description is the same text as Example.
        /// </summary>
        public string Description => Example;

        public static List<DateSeparatorTypeModel> GetDateSeparatorTypeModelCollection()
        {
            // The list is built on first call and rebuilt only if it is null or empty, so later
            // calls reuse the same entries and example dates.
            if (_dateSeparatorTypeModels == null || _dateSeparatorTypeModels.Count == 0)
            {
                var models = new List<DateSeparatorTypeModel>();
                // The example shows today's date in day-month-year order with this separator.
                models.Add(new DateSeparatorTypeModel(DateSeparatorType.SepDash, "-",
                    string.Format("Dash (-) e.g. {0:dd-MM-yyyy}", DateTime.Today)));
                models.Add(new DateSeparatorTypeModel(DateSeparatorType.SepForward, "/",
                    string.Format("Forward Slash (/) e.g. {0:dd/MM/yyyy}", DateTime.Today)));
                models.Add(new DateSeparatorTypeModel(DateSeparatorType.SepDot, ".",
                    string.Format("Dot (.) e.g. {0:dd.MM.yyyy}", DateTime.Today)));

                _dateSeparatorTypeModels = models;
            }
            return _dateSeparatorTypeModels;
        }

        public static DateSeparatorTypeModel GetDateSeparatorTypeModel(DateSeparatorType formatType)
        {
            // Returns null when no entry has the given separator type.
            return GetDateSeparatorTypeModelCollection().FirstOrDefault(c => c.DateSeparatorType == formatType);
        }
    }
}
