/*
 * One event within a trip: optional start and end times, type id, description, duration, return
 * value, position source and an active flag.
 */
using System;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
    public class TripEvent
    {
	public DateTime? StartDateTime { get; set; }
		public DateTime? EndDateTime { get; set; }
        public long EventTypeId { get; set; }
	public string EventDiscription { get; set; }
        public TimeSpan Duration { get; set; }
        public string ReturnValue { get; set; }
        public string PositionSource { get; set; }
        public Boolean IsActiveEvent { get; set; }

    }
}
