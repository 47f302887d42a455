/*
 * Trip data: a trip whose totals and end points are derived from its sub-trips, the stored figures
 * of each sub-trip, and a flattened card. Every derived TripModel figure is recomputed from
 * SubTrips on each read, nothing is cached, and null SubTrips gives zero or a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Mobile.Api.Common.Models.Common;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class TripModel
	{
        /// <summary>
        /// Sums each sub-trip's Duration: sub-trips of 10 and 25 minutes give 35 minutes, and null
        /// or empty SubTrips give zero.
        /// </summary>
        public TimeSpan Duration
		{
			get
			{
				var result = TimeSpan.Zero;

				if (SubTrips != null)
				{
					foreach (var trip in SubTrips)
					{
						result += trip.Duration;
					}

					return result;
				}

				return result;
			}
		}

		/// <summary>
		/// An empty, non-null SubTrips list gives zero, like a null one.
		/// </summary>
		public decimal MaxSpeed
		{
			get
			{
				if (SubTrips != null)
				{
					// DefaultIfEmpty is needed because Max on an empty decimal sequence throws.
					var maxSpeed = SubTrips.Select(t => t.MaxSpeed).DefaultIfEmpty(decimal.Zero).Max();

					return maxSpeed;
				}

				return decimal.Zero;
			}
		}

		public decimal Distance
		{
			get
			{
				if (SubTrips != null)
				{
					// Sum over an empty list is zero, so no empty check is needed.
					var distance = SubTrips.Sum(t => t.Distance);

					return distance;
				}

				return decimal.Zero;
			}
		}

	
		public short FmDriverId { get; set; }
		public string DriverName { get; set; }

		public long AssetId { get; set; }

		public long DriverId { get; set; }

        /// <summary>
        /// Start of the sub-trip with the lowest Sequence: sequences 2 then 1 give sequence 1's
        /// StartPositionId, and an empty list gives 0. Equal Sequences keep their list order,
        /// because OrderBy is stable.
        /// </summary>
        public long StartPositionId
        {
            get
            {
                if (SubTrips != null)
                {
                    var positionId = SubTrips.OrderBy(t => t.Sequence).Select(t => t.StartPositionId).FirstOrDefault();

                    return positionId;
                }

                return 0;
            }

        }

	/// <summary>
	/// Uses the same ordering as StartPositionId; an empty list yields LatLng's default from
	/// FirstOrDefault, while null SubTrips yields a new LatLng.
	/// </summary>
	public LatLng StartPosition
	{
		get
		{
			if (SubTrips != null)
			{
				var pos = SubTrips.OrderBy(t => t.Sequence).Select(t => t.StartPosition).FirstOrDefault();

				return pos;
			}

			return new LatLng();
		}
	}

        /// <summary>
        /// End of the sub-trip with the highest Sequence, found by descending order; an empty list
        /// gives 0.
        /// </summary>
        public long EndPositionId
        {
            get
            {
                if (SubTrips != null)
                {
                    var positionId = SubTrips.OrderByDescending(t => t.Sequence).Select(t => t.EndPositionId).FirstOrDefault();

                    return positionId;
                }

                return 0;
            }

        }

	public LatLng EndPosition
	{
		get
		{
			if (SubTrips != null)
			{
				var pos = SubTrips.OrderByDescending(t => t.Sequence).Select(t => t.EndPosition).FirstOrDefault();

				return pos;
			}

			return new LatLng();
		}
	}

        public List<SubTripTripModel> SubTrips { get; set; }
        public long Id { get; set; }
	/// <summary>
	/// TripStart and TripEnd are stored, not derived from SubTrips, so they can disagree with the
	/// sub-trips' own times.
	/// </summary>
	public ZonedDateTime TripStart { get; set; }
	public ZonedDateTime TripEnd { get; set; }
    }

    public class SubTripTripModel
    {
        public int TripId { get; set; }
        public int Sequence { get; set; }
	public ZonedDateTime Start { get; set; }
	public ZonedDateTime End { get; set; }
	public ZonedDateTime Depart { get; set; }
	public ZonedDateTime Halt { get; set; }
    public TimeSpan Duration { get; set; }
	public decimal MaxSpeed { get; set; }
		public decimal Distance { get; set; }
		public decimal Odometer { get; set; }


		public long StartPositionId { get; set; }
	public LatLng StartPosition { get; set; }
	
	public long EndPositionId { get; set; }
	public LatLng EndPosition { get; set; }
	public decimal? Litres { get; set; }
    }

    /// <summary>
    /// Flattened trip summary with positions as text; its values are stored rather than computed,
    /// and eventsList starts null.
    /// </summary>
    public class TripsCard
    {
	public string StartPosition { get; set; }
	public string EndPosition { get; set; }
	public ZonedDateTime StartDateTime { get;  set; }
	public ZonedDateTime EndDateTime { get;  set; }
	public TimeSpan Duration { get;  set; }
	public decimal Distance { get;  set; }
	public decimal MaxSpeed { get;  set; }
	public int NumEvents { get; set; }
	public List<TripEvent> eventsList { get; set; }
    }
}
