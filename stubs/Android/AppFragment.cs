// Stand-in for the platform's own fragments (Android.App.Fragment, Android.App.FragmentManager) as far as a layout
// declares them: the class of a <fragment> element is created as the layout is inflated and kept by the
// activity's FragmentManager under the element's id.
using System.Collections.Generic;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public int Id { get; internal set; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();

        internal void Add(Fragment fragment) => fragments[fragment.Id] = fragment;

        public Fragment FindFragmentById(int id) => fragments.TryGetValue(id, out var fragment) ? fragment : null;
    }
}
