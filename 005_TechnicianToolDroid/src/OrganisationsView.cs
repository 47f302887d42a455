/*
 * Shows the organisations list as a retained fragment inside the navigation screen's content
 * frame, with pull-to-refresh and a search box. OnCreateView inflates the bound layout, tints the
 * progress wheel and colours the refresh indicator. It then binds the indicator's spinning state
 * and pull gesture to the view model's loading flag and refresh command. Losing focus on the
 * search box hides the soft keyboard.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
        true)]
    [Register("techniciantool.droid.OrganisationsView")]
    public class OrganisationsView : BaseFragment<OrganisationsViewModel>
    {
        private MvxSwipeRefreshLayout _refresher;

        private View _view;


        public OrganisationsView()
        {
            // Keeps this fragment instance across configuration changes such as rotation, so its
            // fields survive while OnCreateView still builds a fresh view each time.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Lets the fragment take part in the host activity's options menu callbacks.
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent and returned to the host to attach; the field keeps it so
            // the focus handler can reach its window token later.
            this._view = this.BindingInflate(Resource.Layout.organisationslist_view, null);

            // Progressbar configuration
            var whiteRotatingWheel = _view.FindViewById<ProgressBar>(Resource.Id.progress1);
            whiteRotatingWheel.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            _refresher = _view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refresher);
            _refresher.SetColorSchemeResources(Resource.Color.orange, Resource.Color.green, Resource.Color.lightblue, Resource.Color.blue);

            var bindings = this.CreateBindingSet<OrganisationsView, OrganisationsViewModel>();
            // Bound by property name string, so the indicator spins exactly while IsLoading is
            // true.
            bindings.Bind<MvxSwipeRefreshLayout>(_refresher).For("Refreshing").To(vm => vm.IsLoading);
            bindings.Bind<MvxSwipeRefreshLayout>(_refresher).For(r => r.RefreshCommand).To(vm => vm.RefreshCommand);

            // None of the bindings above update the views until Apply runs.
            bindings.Apply();

            _view.FindViewById<EditText>(Resource.Id.search_tb)
                .FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
                {
                    // Only losing focus matters here; gaining focus leaves the keyboard to the
                    // system.
                    if (!e.HasFocus)
                    {
                        var imm = (InputMethodManager)(Activity.GetSystemService(Context.InputMethodService));
                        // Uses the fragment root's window token with no extra flags; this needs
                        // the fragment to be attached, since Activity supplies the service.
                        imm.HideSoftInputFromWindow(_view.WindowToken, 0);
                    };
                };
            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
