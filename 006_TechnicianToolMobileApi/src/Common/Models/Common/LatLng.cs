/*
 * Plain pair of latitude and longitude values stored as doubles.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    public class LatLng
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
