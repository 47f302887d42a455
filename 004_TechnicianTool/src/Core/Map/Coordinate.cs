/*
 * Holds a map position as latitude and longitude, with an optional accuracy and display string.
 * Each constructor sets only the values it takes and leaves the rest at 0 or null.
 */
namespace TechnicianTool.Core.Map
{
    public class Coordinate
    {
        public Coordinate()
        {
        }

        /// <summary>
        /// Arguments come latitude first, even though longitude is assigned first here.
        /// </summary>
        public Coordinate(double latitude, double longitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }

        public Coordinate(double latitude, double longitude, double accuracy)
        {
            Latitude = latitude;
            Longitude = longitude;
            Accuracy = accuracy;
        }

		public Coordinate(double latitude, double longitude, string locationString)
		{
			Latitude = latitude;
			Longitude = longitude;
			LocationString = locationString;
		}

        public double Longitude { get; set; }
        public double Latitude { get; set;  }
        public double Accuracy { get; set; }
        public string LocationString { get; set; }

    }
}
