/*
 * Binds the asset details block of a screen to the properties of its view model's
 * AssetDetailsViewModelHelper. The class holds the root view given to the constructor;
 * InitAssetDetailsBinding finds thirteen TextViews under that root by id, binds each one's Text to
 * a helper property and hands back the binding set. The generic method lets a caller name its own
 * view and view model types, and the other overload fixes them to MvxFragment and
 * IViewModelWithAssetDetails.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using TechnicianTool.Core.ViewModels.Interfaces;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// The asset details block (the asset_details layout with its heading) of the install summary,
    /// diagnostics and work order screens, bound to the view model's asset details helper.
    /// </summary>
    public class AssetDetailsView
    {
        /// <summary>
        /// Root under which every id is searched, so it must be a view that contains the
        /// asset_details layout.
        /// </summary>
        private readonly View _view;

        public AssetDetailsView(View view)
        {
            _view = view;
        }

        /// <summary>
        /// Returns the binding set unapplied, so the caller can add its own bindings before Apply.
        /// </summary>
        public MvxFluentBindingDescriptionSet<TView, TViewModel> InitAssetDetailsBinding<TView, TViewModel>(TView view)
            where TView : class, IMvxBindingContextOwner
            where TViewModel : class, IViewModelWithAssetDetails
        {
            // The set belongs to the binding context of the owner passed in, not to _view, so the
            // owner and the root searched by Text can be different objects.
            var set = view.CreateBindingSet<TView, TViewModel>();
            // Each pair of lines binds a label and its value, both taken from the same helper, so
            // labels can change with the data as values do.
            set.Bind(Text(Resource.Id.asset_details_heading)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.Heading);
            set.Bind(Text(Resource.Id.asset_description_label)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.AssetDescriptionLabel);
            set.Bind(Text(Resource.Id.asset_description)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.AssetDescription);
            set.Bind(Text(Resource.Id.registration_label)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.RegistrationLabel);
            set.Bind(Text(Resource.Id.registration)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.Registration);
            set.Bind(Text(Resource.Id.asset_id_label)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.AssetIdLabel);
            set.Bind(Text(Resource.Id.asset_id)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.AssetId);
            set.Bind(Text(Resource.Id.imei_label)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.IMEILabel);
            set.Bind(Text(Resource.Id.imei)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.IMEI);
            set.Bind(Text(Resource.Id.organisation_name_label)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.OrganisationNameLabel);
            set.Bind(Text(Resource.Id.organisation_name)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.OrganisationName);
            set.Bind(Text(Resource.Id.site_name_label)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.SiteNameLabel);
            set.Bind(Text(Resource.Id.site_name)).For(v => v.Text).To(vm => vm.AssetDetailsViewModelHelper.SiteName);
            return set;
        }

        /// <summary>
        /// For fragments whose view model is known only by its interface.
        /// </summary>
        public MvxFluentBindingDescriptionSet<MvxFragment, IViewModelWithAssetDetails> InitAssetDetailsBinding(MvxFragment fragment)
        {
            return InitAssetDetailsBinding<MvxFragment, IViewModelWithAssetDetails>(fragment);
        }

        /// <summary>
        /// Looks the view up again on each call, with no caching; FindViewById returns null when
        /// the id is not under _view.
        /// </summary>
        private TextView Text(int id) => _view.FindViewById<TextView>(id);
    }
}
