// Stand-in for MvvmCross 5's MvxObservableCollection (MvvmCross.Core.ViewModels), an observable collection.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MvvmCross.Core.ViewModels
{
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
