/*
 * Carries a date-time value with its ISO strings and time-zone names, plus the separator, date
 * pattern and time pattern used to render DateTimeString. Each pattern falls back to its default
 * whenever the stored value is null or whitespace. This applies whether the value came through the
 * constructor or a setter.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System;

    public class ZonedDateTime
    {
        private const string DefaultDateSeparator = "-";

        /// <summary>
        /// The {0} placeholder is filled with DateSeparator when DateTimeString is built.
        /// </summary>
        private const string DefaultDateFormat = "yyyy{0}MM{0}dd";

        private const string DefaultTimeFormat = "HH:mm:ss";

        private string _dateSeparator;

        private string _dateFormat;

        private string _timeFormat;

        public ZonedDateTime(string dateSeparator = DefaultDateSeparator, string dateFormat = DefaultDateFormat, string timeFormat = DefaultTimeFormat)
        {
            this._dateSeparator = dateSeparator;
            this._dateFormat = dateFormat;
            this._timeFormat = timeFormat;
        }

        public string DateSeparator
        {
            get
            {
                // Because the getter falls back, setting blank text restores the default in
                // effect.
                if (!string.IsNullOrWhiteSpace(this._dateSeparator))
                {
                    return this._dateSeparator;
                }

                return DefaultDateSeparator;
            }
            set
            {
                this._dateSeparator = value;
            }
        }

        public string DateFormat
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this._dateFormat))
                {
                    return this._dateFormat;
                }

                return DefaultDateFormat;
            }
            set
            {
                this._dateFormat = value;
            }
        }

        public string TimeFormat
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this._timeFormat))
                {
                    return this._timeFormat;
                }

                return DefaultTimeFormat;
            }
            set
            {
                this._timeFormat = value;
            }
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
                // Any year up to 1900, including the default DateTime value of year 1, renders as
                // empty text.
                if (this.DateTime.Year <= 1900)
                {
                    return string.Empty;
                }

                // The date pattern is completed first, then a space and the time pattern are
                // added; with all defaults the final pattern is "yyyy-MM-dd HH:mm:ss". Only
                // DateTime is formatted; the ISO strings and zone fields are not consulted.
                var i = this.DateTime.ToString(string.Format(this.DateFormat, this.DateSeparator) + " " + this.TimeFormat);
                return i;
            }
        }

        public string LocalName { get; set; }
    }
}
