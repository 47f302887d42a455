/*
 * Represents one trip row for binding. It holds display texts for dates, distance, duration,
 * speed, event count and locations, plus the trip's events collection. Its two commands navigate
 * to EventsViewModel or TripInfoViewModel, passing this row as the parameter, through a navigation
 * service resolved from the IoC container at click time. Missing locations read back as
 * LanguageResolver.NoPositionFound. The events link is enabled only when the event count text
 * parses to a positive number.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Windows.Input;
using TechnicianTool.Core.ViewModels.Events;
using TechnicianTool.Core.ViewModels.Trips;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using System.Collections.ObjectModel;

namespace TechnicianTool.Core
{
    public class TripViewModel : MvxViewModel
    {

        //member fields
        protected readonly IMvxNavigationService _navigationService;
        private string _startDateTimeUTC;
        private string _endDateTimeUTC;
        private string _distanceValue;
        private string _durationValue;
        private string _eventsCountValue;
        private string _maxSpeedValue;
        private string _tripEndDateTime;
        private string _tripEndLocation;
        private string _tripStartDateTime;
        private string _tripStartLocation;
        private string _dateOfTrip;
        private bool _mustBeVisible;
        private ObservableCollection<EventViewModel> _eventsList;
        private ICommand eventClick;
        private ICommand _selectTripInfoCommand;

        //ctor
        public TripViewModel() { }

        //properties
        public bool IsActiveEvents { get; set; }
        public bool IsLinkEnabled_Events
        {
            get
            {
                // EventsCountValue is text, so it is parsed here: "3" gives true, while "0", "-1",
                // null or "abc" give false. The EventsCountValue setter raises no notification for
                // this property, so bindings see a change only when they read it again.
                if (int.TryParse(this.EventsCountValue, out int eventsCount))
                {
                    return eventsCount > 0;
                }

                return false;
            }
        }

        public string DateOfTrip
        {
            get => _dateOfTrip;
            set
            {
                _dateOfTrip = value;
                RaisePropertyChanged(() => DateOfTrip);
            }
        }

        public string DistanceValue
        {
            get => _distanceValue;
            set
            {
                _distanceValue = value;
                RaisePropertyChanged(() => DistanceValue);
            }
        }

        public string DurationValue
        {
            get => _durationValue;
            set
            {
                _durationValue = value;
                RaisePropertyChanged(() => DurationValue);
            }
        }

        public string EventsCountValue
        {
            get => _eventsCountValue;
            set
            {
                _eventsCountValue = value;
                RaisePropertyChanged(() => EventsCountValue);
            }
        }

        public string MaxSpeedValue
        {
            get => _maxSpeedValue;
            set
            {
                _maxSpeedValue = value;
                RaisePropertyChanged(() => MaxSpeedValue);
            }
        }

        public string TripEndDateTime
        {
            get => _tripEndDateTime;
            set
            {
                _tripEndDateTime = value;
                RaisePropertyChanged(() => TripEndDateTime);
            }
        }

        public string TripStartDateTime
        {
            get => _tripStartDateTime;
            set
            {
                _tripStartDateTime = value;
                RaisePropertyChanged(() => TripStartDateTime);
            }
        }

        public bool MustBeVisible
        {
            get => _mustBeVisible;
            set
            {
                _mustBeVisible = value;
                RaisePropertyChanged(() => MustBeVisible);
            }
        }

        /// <summary>
        /// Unlike most properties here, the two UTC setters raise no change notification.
        /// </summary>
        public string StartDateTimeUTC
        {
            get => _startDateTimeUTC;
            set
            {
                _startDateTimeUTC = value;
            }
        }
        public string EndDateTimeUTC
        {
            get => _endDateTimeUTC;
            set
            {
                _endDateTimeUTC = value;
            }
        }
        public string TripEndLocation
        {
            get
            {
                // A null value or a single space is replaced by NoPositionFound and stored, so
                // later reads return the stored text. An empty string or other whitespace is
                // returned as it is, and no notification is raised for the substitution.
                if (_tripEndLocation == null || _tripEndLocation.Equals(" "))
                {
                    _tripEndLocation = LanguageResolver.NoPositionFound;
                }
                return _tripEndLocation;
            }
            set
            {
                _tripEndLocation = value;
                RaisePropertyChanged(() => TripEndLocation);
            }
        }
        public string TripStartLocation
        {
            get
            {
                // Same rule as TripEndLocation: only null or a single space becomes
                // NoPositionFound.
                if (_tripStartLocation == null || _tripStartLocation.Equals(" "))
                {
                    _tripStartLocation = LanguageResolver.NoPositionFound;
                }

                return _tripStartLocation;
            }
            set
            {
                _tripStartLocation = value;
                RaisePropertyChanged(() => TripStartLocation);
            }
        }
        public ObservableCollection<EventViewModel> EventsList
        {
            get => _eventsList;
            set
            {
                _eventsList = value;
                RaisePropertyChanged(() => EventsList);
            }
        }
        public string EventsLinkLabel => LanguageResolver.EventLinkLabel;
        public string TachoLinkLabel => LanguageResolver.TachoLinkLabel;
        public string InfoLinkLabel => LanguageResolver.InfoLinkLabel;
        public string PlotLinkLabel => LanguageResolver.PlotLinkLabel;

        public ICommand EventsClick
        {
            get
            {
                // Both commands are created on first read and cached.
                eventClick = eventClick ?? new MvxCommand<TripViewModel>(EventBtnClick);
                return eventClick;
            }
        }
        private async void EventBtnClick(TripViewModel index)
        {
            // The command parameter is overwritten with this instance, so the trip handed to
            // EventsViewModel is this row whatever the binding supplies.
            index = this;
            if (index == null)
            {
                return;
            }
            try
            {
                // The navigation service is resolved from Mvx.IoCProvider on each click rather
                // than taken from _navigationService.
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<EventsViewModel, TripViewModel>(index);
            }
            catch (Exception ex)
            {
                // Because this method is async void, this catch is the only place a navigation
                // failure is handled; the exception cannot reach the command's caller.
                ErrorHandler.HandleError("TripsViewModel failed to select trip!", ex, GetType().Name, "EventBtnClick");
            }
        }

        public async void SelectTripInfo(TripViewModel index)
        {
            // As in EventBtnClick, the argument is replaced with this row before navigating to
            // TripInfoViewModel.
            index = this;
            if (index == null)
            {
                return;
            }
            try
            {
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TripInfoViewModel, TripViewModel>(index);
            }
            catch (Exception ex)
            {
                // The last two arguments name the class and this method, which tells this path
                // apart from EventBtnClick.
                ErrorHandler.HandleError("TripsViewModel failed to select trip!", ex, GetType().Name, "SelectTripInfo");
            }
        }

        public ICommand SelectTripInfoCommand
        {
            get
            {
                _selectTripInfoCommand = _selectTripInfoCommand ?? new MvxCommand<TripViewModel>(SelectTripInfo);
                return _selectTripInfoCommand;
            }
        }
    }
}
