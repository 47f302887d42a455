/*
 * Shows a note's image in a dialog fragment that is centered, sized to its content and closed by a
 * tap outside. OnCreateView inflates the bound layout and binds an IsLoading target on the
 * fragment to the note view model. OnResume sets a translucent style and a transparent window
 * background before calling the base resume.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    [MvxDialogFragmentPresentation]
    [Activity(Label = "Note")]
    public class NoteImageView : MvxDialogFragment
    {
        View _view;

        public NoteImageView()
        {
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater,
                                          Android.Views.ViewGroup container,
                                          Android.OS.Bundle savedInstanceState)
        {

            this._view = this.BindingInflate(Resource.Layout.inspection_notes_imageview, null);
            var set = this.CreateBindingSet<NoteImageView, InspectionNoteViewModel>();
            // The target is named by string because this class declares no IsLoading property; the
            // binding engine resolves it when Apply runs.
            set.Bind(this)
                .For("IsLoading")
                .To(vm => vm.IsLoading);
            set.Apply();


            // The dialog window wraps its content instead of taking the default dialog width.
            this.Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            this.Dialog.Window.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);

            this.Dialog.SetCanceledOnTouchOutside(true);

            return this._view;
        }

        public override void OnResume()
        {
            this.SetStyle(StyleNormal, Android.Resource.Style.ThemeTranslucent);
            // A transparent window background leaves only the layout's own content visible around
            // the image.
            this.Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            base.OnResume();
        }

        public InspectionNoteViewModel FavouriteViewModel
        {
            get
            {
                // Direct cast: a view model of any other type throws InvalidCastException instead
                // of yielding null.
                return (InspectionNoteViewModel)this.ViewModel;
            }
        }
    }
}
