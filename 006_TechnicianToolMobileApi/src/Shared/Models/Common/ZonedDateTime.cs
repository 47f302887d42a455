/*
 * Holds a date-time with its ISO strings and zone names, plus the separator, date format and time
 * format used to display it. Each format getter falls back to its default when the stored value is
 * blank. DateTimeString combines the three formats into one pattern.
 */
using System;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class ZonedDateTime
    {
        private const string DefaultDateSeparator = "-";
        /// <summary>
        /// {0} is replaced by the separator, so the default date pattern becomes yyyy-MM-dd.
        /// </summary>
        private const string DefaultDateFormat = "yyyy{0}MM{0}dd";
        private const string DefaultTimeFormat = "HH:mm:ss";

        private string _dateSeparator;
        private string _dateFormat;
        private string _timeFormat;
        
        public ZonedDateTime(string dateSeparator = DefaultDateSeparator, string dateFormat = DefaultDateFormat, string timeFormat = DefaultTimeFormat)
        {
            _dateSeparator = dateSeparator;
            _dateFormat = dateFormat;
            _timeFormat = timeFormat;
        }

        public string DateSeparator
        {
            // A null or blank value, including one set later, reads back as the default; the same
            // applies to DateFormat and TimeFormat.
            get { return string.IsNullOrWhiteSpace(_dateSeparator) ? DefaultDateSeparator : _dateSeparator; }
            set { _dateSeparator = value; }
        }

        public string DateFormat
        {
            get { return string.IsNullOrWhiteSpace(_dateFormat) ? DefaultDateFormat : _dateFormat; }
            set { _dateFormat = value; }
        }

        public string TimeFormat 
        {
            get { return string.IsNullOrWhiteSpace(_timeFormat) ? DefaultTimeFormat : _timeFormat; }
            set { _timeFormat = value; }
        }

        public DateTime DateTime { get; set; }
        public string IsoDateTimeString { get; set; }
        public string TimeZoneName { get; set; }
        public string TimeZoneShortCode { get; set; }
        public string UtcIsoDateTimeString { get; set; }
        public string DateTimeString
        {
            get
            {
                // Years up to 1900, including an unset DateTime in year 1, produce an empty
                // string.
                if (DateTime.Year <= 1900) return string.Empty;
                // With separator "/" and the default formats, the pattern is "yyyy/MM/dd
                // HH:mm:ss", formatted in the current culture. In .NET patterns "/" stands for the
                // culture's date separator, and a DateFormat without {0} ignores the separator.
                return DateTime.ToString(string.Format("{0} {1}", string.Format(DateFormat, DateSeparator), TimeFormat));
            }
        }
    }
}
