/*
 * Wraps a public ObservableCollection of TripViewModel rows; the constructor leaves it null.
 */
using System.Collections.ObjectModel;

namespace TechnicianTool.Core
{
    public class TripsList
    {
        public ObservableCollection<TripViewModel> TripList;

        public TripsList()
        {
        }
    }
}
