/*
 * Per-user locale and display preferences: locale id, time zone, format strings, measurement and
 * consumption enums, language and country codes, and a session timeout in minutes. The formats
 * here are free text, not the catalogue enums.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class UserProfile
    {
        public int LocaleId { get; set; }

        public string TimeZone { get; set; }

        public string DisplayFormatName { get; set; }

        public string DateFormat { get; set; }

        public string TimeFormat { get; set; }

        public string NumberFormat { get; set; }

        public MeasurementType MeasurementType { get; set; }

        public ConsumptionType ConsumptionType { get; set; }

        public string LanguageCode { get; set; }

        public string CountryCode { get; set; }

        public int SessionTimeoutMinutes { get; set; }
    }
}
