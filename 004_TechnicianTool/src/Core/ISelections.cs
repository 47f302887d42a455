/*
 * Describes a selection screen: a searchable, filtered list of ISelection items, select and done
 * commands, a selected-count string, a loading flag, and the NavigationFrom it was opened from.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using TechnicianTool.Common;

namespace TechnicianTool.Core
{
    public interface ISelections
    {
        ICommand SelectedCommand { get; }

        ICommand DoneCommand { get;}

        ObservableCollection<ISelection> FilteredList { get; }

        string SearchString { get; set; }

        string SelectedCount { get; }

        bool IsLoading { get; set; }

        NavigationFrom NavigationFrom { get; set; }
    }
}
