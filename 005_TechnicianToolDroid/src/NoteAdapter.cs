/*
 * Binds inspection note rows for a list owned by InspectionNotesView and lets the user remove a
 * note by tapping its background image. For each row it tints the spinner and enables the note
 * input and the tap area by the view model's IsEnabled flag. It also shows the note's photo on the
 * side button once loaded. Without a photo it starts a fetch, and a result refreshes the whole
 * list, which binds the rows again. The adapter is the click listener of every row and finds the
 * tapped row's position by walking up the view tree.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using TechnicianTool.Core;
using Object = Java.Lang.Object;

namespace TechnicianTool.Droid
{
    public class NoteAdapter : MvxAdapter, View.IOnClickListener
    {
        readonly Context _context;
        /// <summary>
        /// Owning fragment, used for its view model, its note list and its activity's UI thread.
        /// </summary>
        InspectionNotesView _view;

        LinearLayout _backgroundStatus;

        public NoteAdapter(Context context, IMvxAndroidBindingContext bindingContext, InspectionNotesView view)
            : base(context, bindingContext)
        {
            _context = context;
            _view = view;
        }

        public override int GetItemViewType(int position)
        {
            // Every position reports the same single view type, so any recycled row can be rebound
            // to any note.
            return 1;
        }

        public override int ViewTypeCount => 1;

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            return base.CreateBindableView(dataContext, parent, templateId);
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            // The base class inflates or recycles the row and binds it to the note before the
            // adjustments below.
            var view = base.GetBindableView(convertView, dataContext, parent, templateId);

            // Spinner animation color
            var progressbar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressbar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            // Note field input access and other UI logic
            var inputField = view.FindViewById(Resource.Id.notes_input) as EditText;
            inputField.Enabled = _view.ViewModel.IsEnabled;

            var imageConstraint = view.FindViewById(Resource.Id.constraintLayout_background) as MvxImageView;
            // When editing is disabled the image cannot be tapped, so OnClick cannot remove a
            // note.
            imageConstraint.Clickable = _view.ViewModel.IsEnabled;
            imageConstraint.SetOnClickListener(this);

            // Side panel button actions/populate UI
            var noteButton = view.FindViewById<ImageButton>(Resource.Id.notes_checkmark) as ImageButton;
            var note = dataContext as InspectionNoteViewModel;

            // The default icon is set first so a recycled row does not keep the previous note's
            // photo.
            noteButton.SetImageResource(Resource.Drawable.notevisual);
            // Only data longer than one byte counts as a photo; null, empty or one-byte data
            // starts a fetch instead.
            if (note.ImageData != null && note.ImageData.Length > 1)
            {
                Bitmap bmp = BitmapFactory.DecodeByteArray(note.ImageData, 0, note.ImageData.Length);
                noteButton.SetImageBitmap(bmp);
                bmp.Dispose();
                bmp = null;
            }
            else
            {
                // Runs on a pool thread without waiting; the rows are bound again once a photo came.
                Task.Run(async () =>
                {
                    await note.FetchImage();
                    // A fetch that leaves ImageData null triggers no refresh.
                    if (note.ImageData != null) _view.Activity.RunOnUiThread(NotifyDataSetChanged);
                });
            }

            return view;
        }

        public void OnClick(View v)
        {
            // Climbs three parents from the tapped image to the row root. The image must sit
            // exactly three levels below the row in the item layout.
            var row = v.Parent.Parent.Parent as View;
            var listView = row.Parent as MvxListView;
            int position = listView.GetPositionForView(row);

            // The position indexes AllList, so the list must show AllList's items in the same
            // order.
            _view.ViewModel.RemoveNote(_view.ViewModel.AllList[position]);
        }
    }
}
