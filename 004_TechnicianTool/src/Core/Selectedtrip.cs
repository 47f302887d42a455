/*
 * Wraps a single public TripViewModel field, which starts out null.
 */
namespace TechnicianTool.Core
{
    public class Selectedtrip
    {
        public TripViewModel selectedTrip;
    }
}
