/*
 * Models a trip as a list of sub-trips and computes its totals on each read, without storing them.
 * Duration and Distance add up the sub-trips' values, and MaxSpeed takes the largest one. The
 * start and end position properties come from the sub-trips with the lowest and highest Sequence.
 * SubTrips must be assigned before any computed property is read, because each one walks or
 * queries that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class TripModel
    {       
        public int TripId { get; set; }
        
        public Common.ZonedDateTime TripStart { get; set; }           

        public Common.ZonedDateTime TripEnd { get; set; }

        /// <summary>
        /// Adds up the sub-trip durations in list order, so sub-trips of 10 and 25 minutes give 35
        /// minutes. An empty list gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                TimeSpan result = TimeSpan.Zero;
                foreach (SubTripTripModel subTrip in SubTrips)
                {
                    result = result.Add(subTrip.Duration);
                }
                return result;
            }
        }

        public decimal MaxSpeed
        {
            get
            {
                // An empty SubTrips list gives 0, as Sum on the
                // next property does.
                return SubTrips.Select(t => t.MaxSpeed).DefaultIfEmpty(0m).Max();
            }
        }

        public decimal Distance
        {
            get
            {
                // Returns 0 for an empty list.
                return SubTrips.Sum(t => t.Distance);
            }
        }

        public List<SubTripTripModel> SubTrips { get; set; }

        public short FmDriverId { get; set; }

        public string DriverName { get; set; }

        public long AssetId { get; set; }

        public long DriverId { get; set; }

        public int? StartPositionId
        {
            get
            {
                // Sorts by Sequence so the first sub-trip supplies the id, whatever the list
                // order. With sequences 3, 1 and 2, the sub-trip with sequence 1 is used. An empty
                // list gives null.
                return SubTrips.OrderBy(t => t.Sequence).Select(t => t.StartPositionId).FirstOrDefault();
            }
        }

        public LatLng StartPosition
        {
            get
            {
                return SubTrips.OrderBy(t => t.Sequence).Select(t => t.StartPosition).FirstOrDefault();
            }
        }

        public int? EndPositionId
        {
            get 
            {
                // Sorts by Sequence in descending order so the last sub-trip supplies the id.
                // Because the sort is stable, equal sequences keep list order. An empty list gives
                // null.
                return SubTrips.OrderByDescending(t => t.Sequence).Select(t => t.EndPositionId).FirstOrDefault();
            }
        }

        public LatLng EndPosition
        {
            get
            {
                return SubTrips.OrderByDescending(t => t.Sequence).Select(t => t.EndPosition).FirstOrDefault();
            }
        }
    }

    // Trips are made up of multiple subtrips, this is The SubTrip model
    public class SubTripTripModel
    {
        public int TripId { get; set; }

        public int Sequence { get; set; }

        public Common.ZonedDateTime Start { get; set; }

        public Common.ZonedDateTime End { get; set; }

        public Common.ZonedDateTime Depart { get; set; }

        public Common.ZonedDateTime Halt { get; set; }
        
        /// <summary>
        /// Set directly, not computed from Start and End; TripModel.Duration adds up these values.
        /// </summary>
        public TimeSpan Duration { get; set; }

        public decimal MaxSpeed { get; set; }

        public decimal Distance { get; set; }

        public decimal Odometer { get; set; }

        public int? StartPositionId { get; set; }

        public LatLng StartPosition { get; set; }

        public int? EndPositionId { get; set; }

        public LatLng EndPosition { get; set; }

        public decimal? Litres { get; set; }
    }
}
