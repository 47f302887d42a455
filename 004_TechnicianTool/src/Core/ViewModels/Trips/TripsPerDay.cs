/*
 * Groups trips under one day label. A trip is kept only when its DateOfTrip string equals the
 * label given at construction, and the kept trips are exposed as an observable collection the UI
 * can watch.
 */
using System;
using System.Collections.ObjectModel;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.ViewModels.Trips
{
    public class TripsPerDay : MvxViewModel
    {
        private string dayOfTrip;
        private ObservableCollection<TripViewModel> tripsPerDay;

        public TripsPerDay(string dateOfTrip)
        {
            DayOfTrip = dateOfTrip;
            tripsPerDay = new ObservableCollection<TripViewModel>();
        }

        public string DayOfTrip
        {
            get => dayOfTrip;
            set
            {
                dayOfTrip = value;
            }
        }

        public ObservableCollection<TripViewModel> GetTrips {
            get => tripsPerDay;
        }

        /// <summary>
        /// Uses case-sensitive ordinal string equality. A trip whose DateOfTrip differs, even only
        /// in letter case, is dropped without notice. Duplicates are not checked.
        /// </summary>
        public void AddTrip(TripViewModel trip)
        {
            if (DayOfTrip.Equals(trip.DateOfTrip))
            {
                tripsPerDay.Add(trip);
            }
        }
    }
}
