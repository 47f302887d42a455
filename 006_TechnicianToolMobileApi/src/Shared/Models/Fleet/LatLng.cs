/*
 * Latitude and longitude as doubles, used for the start and end points of a trip.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class LatLng
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
