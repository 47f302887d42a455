/*
 * Catalogue of the supported date separators (dash, slash and dot). Each entry pairs the separator
 * character with an example text showing today's date. The list is built lazily into a static
 * field and looked up by DateSeparatorType.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TechnicianTool.Mobile.Api.Common.Enums;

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

        public string Description
        {
            // Returns Example unchanged, so the description is whatever text the constructor was
            // given.
            get { return Example; }
        }

        public static List<DateSeparatorTypeModel> GetDateSeparatorTypeModelCollection()
        {
            // The list is rebuilt only when null or empty. Once built, the example dates inside it
            // stay fixed at the day the list was first made.
            if (_dateSeparatorTypeModels == null || _dateSeparatorTypeModels.Count == 0)
            {
                _dateSeparatorTypeModels = new List<DateSeparatorTypeModel>
                                               {
                                                   new DateSeparatorTypeModel(DateSeparatorType.SepDash, "-", $"Dash (-) e.g. {DateTime.Today:dd-MM-yyyy}"),
                                                   new DateSeparatorTypeModel(DateSeparatorType.SepForward, "/", $"Forward Slash (/) e.g. {DateTime.Today:dd/MM/yyyy}"),
                                                   new DateSeparatorTypeModel(DateSeparatorType.SepDot, ".", $"Dot (.) e.g. {DateTime.Today:dd.MM.yyyy}")
                                               };
            }

            return _dateSeparatorTypeModels;
        }

        public static DateSeparatorTypeModel GetDateSeparatorTypeModel(DateSeparatorType formatType)
        {
            // Returns null if the enum value has no entry.
            return GetDateSeparatorTypeModelCollection().FirstOrDefault(c => c.DateSeparatorType == formatType);
        }
    }
}
