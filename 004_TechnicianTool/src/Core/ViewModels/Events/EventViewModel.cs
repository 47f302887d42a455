/*
 * Holds one event for display. Each setter stores its value and raises a change, and some members
 * derive display text and visibility flags from other values. Setting StartDateTime fills
 * StartDateString. Setting EndDateTime fills EndDateString and toggles IsDurationVisible. Setting
 * PositionSource sets the two position-source flags. DurationString and ReturnString rebuild their
 * text on every read, and reading ReturnString also updates IsReturnValueVisible.
 */
using System;

namespace TechnicianTool.Core.ViewModels.Events
{
    public class EventViewModel : MvvmCross.Core.ViewModels.MvxViewModel
    {
        private string _dateOfTrip;
        private long _eventTypeId;
        private string _eventDiscription;
        private bool _mustBeVisible;
        private bool _isDurationVisible;
        private bool _isReturnValueVisible;
        private string _startDateString;
        private DateTime? _startDateTime;
        private string _endDateString;
        private DateTime? _endDateTime;
        private TimeSpan _duration;
        private string _returnValue;
        private string _positionSource;
        /// <summary>
        /// The PositionSource setter writes these two fields directly, bypassing their property
        /// setters.
        /// </summary>
        private bool posSourceGPRS;
        private bool posSourceSatellite;
        private string _durationString;
        private string _returnString;
        private bool _isActiveEventModel;

        public EventViewModel() : base()
        {
            //do nothing
        }

        public string DateOfTrip
        {
            get
            {
                return _dateOfTrip;
            }
            set
            {
                _dateOfTrip = value;
                RaisePropertyChanged(() => DateOfTrip);
            }
        }

        public long EventTypeId
        {
            get
            {
                return _eventTypeId;
            }
            set
            {
                _eventTypeId = value;
                RaisePropertyChanged(() => EventTypeId);
            }
        }

        public string EventDiscription
        {
            get
            {
                return _eventDiscription;
            }
            set
            {
                _eventDiscription = value;
                RaisePropertyChanged(() => EventDiscription);
            }
        }

        public bool MustBeVisible
        {
            get
            {
                return _mustBeVisible;
            }
            set
            {
                _mustBeVisible = value;
                RaisePropertyChanged(() => MustBeVisible);
            }
        }

        public bool IsDurationVisible
        {
            get
            {
                return _isDurationVisible;
            }
            set
            {
                _isDurationVisible = value;
                RaisePropertyChanged(() => IsDurationVisible);
            }
        }

        public bool IsReturnValueVisible
        {
            get
            {
                return _isReturnValueVisible;
            }
            set
            {
                _isReturnValueVisible = value;
                RaisePropertyChanged(() => IsReturnValueVisible);
            }
        }

        public string StartDateString
        {
            get
            {
                return _startDateString;
            }
            set
            {
                _startDateString = value;
                RaisePropertyChanged(() => StartDateString);
            }
        }

        public DateTime? StartDateTime
        {
            get
            {
                return _startDateTime;
            }
            set
            {
                _startDateTime = value;
                RaisePropertyChanged(() => StartDateTime);
                // Formats with a 12-hour pattern in the current culture; null sets StartDateString
                // to two spaces.
                if (_startDateTime != null && _startDateTime.HasValue == true)
                {
                    StartDateString = _startDateTime.Value.ToString("ddd, dd MMM hh:mm:ss tt");
                }
                else
                {
                    StartDateString = "  ";
                }
            }
        }

        public string EndDateString
        {
            get
            {
                // Example: a stored "02:05:09 PM" reads back as " - 02:05:09 PM", while null reads
                // back as a single space.
                if (_endDateString != null)
                {
                    return " - " + _endDateString;
                }
                else
                {
                    return " ";
                }
            }
            set
            {
                _endDateString = value;
                RaisePropertyChanged(() => EndDateString);
            }
        }

        public DateTime? EndDateTime
        {
            get
            {
                return _endDateTime;
            }
            set
            {
                _endDateTime = value;
                RaisePropertyChanged(() => EndDateTime);
                // Clearing EndDateTime only hides the duration; EndDateString keeps its last
                // value. Example: 14:05:09 is stored as "02:05:09 PM", using the culture's AM/PM
                // designator.
                if (_endDateTime != null && _endDateTime.HasValue == true)
                {
                    IsDurationVisible = true;
                    EndDateString = _endDateTime.Value.ToString("hh:mm:ss tt");
                }
                else
                {
                    IsDurationVisible = false;
                }
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        public string ReturnValue
        {
            get
            {
                return _returnValue;
            }
            set
            {
                _returnValue = value;
                RaisePropertyChanged(() => ReturnValue);
            }
        }

        public string PositionSource
        {
            get
            {
                return _positionSource;
            }
            set
            {
                _positionSource = value;
                RaisePropertyChanged(() => PositionSource);
                // Matching is exact and case-sensitive. "Gps" sets the GPRS flag, "Satellite" sets
                // the satellite flag, null falls back to GPRS, and any other string leaves both
                // flags as they were. No change is raised for PosSourceGPRS or PosSourceSatellite.
                if (_positionSource != null)
                {
                    if (_positionSource.Equals("Gps"))
                    {
                        this.posSourceGPRS = true;
                        this.posSourceSatellite = false;
                    }
                    else if (_positionSource.Equals("Satellite"))
                    {
                        this.posSourceSatellite = true;
                        this.posSourceGPRS = false;
                    }
                }
                else
                {
                    this.posSourceGPRS = true;
                    this.posSourceSatellite = false;
                }
            }
        }

        public bool PosSourceGPRS
        {
            get
            {
                return posSourceGPRS;
            }
            set
            {
                posSourceGPRS = value;
                RaisePropertyChanged(() => PosSourceGPRS);
            }
        }

        public bool PosSourceSatellite
        {
            get
            {
                return posSourceSatellite;
            }
            set
            {
                posSourceSatellite = value;
                RaisePropertyChanged(() => PosSourceSatellite);
            }
        }

        public string DurationString
        {
            get
            {
                var duration = this.Duration;
                // Rebuilt from Duration on every read, so a value given to the setter is replaced
                // on the next read. Example: 1 h 2 min 3 s gives the Duration label plus ":
                // 01:02:03"; a span over a day reads like "1.02:00:00"; zero gives ": 00:00:00 "
                // with a trailing space. Setting Duration raises only Duration, not this property.
                if (Duration != new TimeSpan(0, 0, 0, 0, 0))
                {
                    _durationString = LanguageResolver.Duration + ": " + Duration.ToString();
                }
                else
                {
                    _durationString = LanguageResolver.Duration + ": " + "00:00:00 ";
                }

                return _durationString;
            }
            set
            {
                _durationString = value;
                RaisePropertyChanged(() => DurationString);
            }
        }

        public string ReturnString
        {
            get
            {
                // Each read also sets IsReturnValueVisible and raises its change. A null or empty
                // ReturnValue yields an empty string; for example, ReturnValue "3" gives the
                // ReturnValue label followed by ": 3".
                if(!string.IsNullOrEmpty(ReturnValue))
                {
                    IsReturnValueVisible = true;
                    _returnString = LanguageResolver.ReturnValue + ": " + ReturnValue.ToString();
                }
                else
                {
                    IsReturnValueVisible = false;
                    _returnString = "";
                }
                return _returnString;
            }
            set
            {
                _returnString = value;
                RaisePropertyChanged(() => ReturnString);
            }
        }

        public bool IsActiveEventModel
        {
            get
            {
                return _isActiveEventModel;
            }
            set
            {
                _isActiveEventModel = value;
                RaisePropertyChanged(() => IsActiveEventModel);
            }
        }
    }
}
