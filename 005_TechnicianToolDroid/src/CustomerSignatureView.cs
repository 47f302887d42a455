/*
 * Hosts a customer signature pad in the navigation content frame and switches it between an
 * editable pad and a stored signature image. OnCreateView sizes the layout from the screen,
 * detaches the pad's button, and binds three view properties, HasFetched, EditMode and Clear, to
 * the view model. OnResume styles the pad, computes margins and starts FetchInspectionSignature on
 * a pool thread. When HasFetched becomes true, SetBackgroundImage shows either the stored image or
 * a blank canvas with a prompt. Leaving edit mode saves the drawn signature into the view model as
 * PNG bytes. The pad and margins are assigned only in OnResume, so the setters that use them need
 * a resume to have run first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using Object = Java.Lang.Object;
using TechnicianTool.Core;
using Xamarin.Controls.EventArgs;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Presented in the navigation host's content frame and added to the back stack.
    /// </summary>
    [MvxFragmentPresentationAttribute(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.CustomerSignatureView")]
    public class CustomerSignatureView : MvxFragment
    {
        View _view;
        private Bitmap finalSignature = null;
        /// <summary>
        /// Read in OnCreateView; OnResume reuses the screen width from it for the horizontal
        /// margin.
        /// </summary>
        private DisplayMetrics metrics;

        /// <summary>
        /// Looked up in OnResume, not OnCreateView, so it stays null until the first resume; the
        /// Clear setter allows for that with a null-conditional call.
        /// </summary>
        private Xamarin.Controls.SignaturePadView _signature;
        /// <summary>
        /// Detached from the pad frame on creation and on entering edit mode. SetBackgroundImage
        /// attaches it again for an unlocked or empty signature.
        /// </summary>
        private Button _click;
        /// <summary>
        /// A quarter of the signature height, set in OnResume and used to inset the blank canvas
        /// and pad the caption.
        /// </summary>
        private int _vertMarg;
        /// <summary>
        /// A quarter of the screen width in pixels, used as the left and right inset of the blank
        /// canvas.
        /// </summary>
        private int _horMarg;
        /// <summary>
        /// Integer 70% of the screen width, so the pad keeps a fixed width-to-height ratio; a 1080
        /// px wide screen gives 756 px.
        /// </summary>
        private int signatureHeight;
        CustomerSignatureViewModel viewModel;

        private FrameLayout _signatureLayout;

        bool _hasFetched;
        /// <summary>
        /// Bound from the view model. Only setting it to true redraws the pad background; false
        /// just stores the flag.
        /// </summary>
        public bool HasFetched
        {
            get { return _hasFetched; }
            set
            {
                _hasFetched = value;
                if (_hasFetched)
                {
                    SetBackgroundImage();
                }
            }
        }

        bool _editMode;
        /// <summary>
        /// Bound from the view model. Entering edit mode removes the button, enables drawing and
        /// clears the shown image and caption. Leaving it acts only after the fetch has finished.
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                _editMode = value;
                if (_editMode)
                {
                    _signatureLayout.RemoveView(_click);
                    _signature.Enabled = true;
                    _signature.BackgroundImageView.SetImageBitmap(null);
                    _signature.Caption.Text = string.Empty;
                }
                else
                {
                    if (this.ViewModel.HasFetched)
                    {
                        _signature.Enabled = false;
                        // Capture runs before SetBackgroundImage because that method reads
                        // ImageArray; in the other order the previous signature would be shown.
                        CaptureSignature();
                        SetBackgroundImage();
                    }
                }
            }
        }

        bool _clear;
        /// <summary>
        /// Any value written through the binding, true or false, wipes the pad; the stored flag
        /// only serves the getter.
        /// </summary>
        public bool Clear
        {
            get { return _clear; }
            set {
                _clear = value;
                _signature?.Clear();
            }
        }

        public CustomerSignatureView()
        {
            // Keeps this instance, including the bound flags and layout references, when the
            // activity is re-created.
            this.RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                          Bundle savedInstanceState)
        {
            this.HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.inspection_signatureview, null);

            // Gives the layout's edit text the initial focus.
            _view.FindViewById<EditText>(Resource.Id.AssetListEditText).RequestFocus();

            // Spinner animation color
            var progressbar = _view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressbar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            metrics = Resources.DisplayMetrics;
            var heightPixelDp = ConvertPixelsToDp(metrics.HeightPixels);

            //Initialize Signature Dimensions
            signatureHeight = (metrics.WidthPixels * 7) / 10;

            _click = _view.FindViewById<Button>(Resource.Id.clickMe);
            _signatureLayout = _view.FindViewById<FrameLayout>(Resource.Id.signatureLayout);
            // The button starts detached and appears only once SetBackgroundImage decides the pad
            // needs it.
            _signatureLayout.RemoveView(_click);

            int heightBtn = _view.FindViewById<Button>(Resource.Id.ButtonLayout).LayoutParameters.Height;

            // Main layout height is the screen height minus three button heights. For example, a
            // 1920 px screen and a 144 px button give 1920 − 432 = 1488.
            _view.FindViewById<LinearLayout>(Resource.Id.MainLayout).LayoutParameters.Height
                = metrics.HeightPixels - (heightBtn * 3);

            _view.FindViewById<LinearLayout>(Resource.Id.FrameLayout1).LayoutParameters.Height = signatureHeight;

            // The bindings stay inactive until Apply below. After that, each view setter runs when
            // its view model property changes.
            var set = this.CreateBindingSet<CustomerSignatureView, CustomerSignatureViewModel>();
            set.Bind(this)
                .For(v => v.HasFetched)
                .To(vm => vm.HasFetched);

            set.Bind(this)
                .For(v => v.EditMode)
                .To(vm => vm.EditMode);

            set.Bind(this)
                .For(v => v.Clear)
                .To(vm => vm.Clear);

            set.Apply();

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();

            _signature = _view.FindViewById(Resource.Id.signature) as Xamarin.Controls.SignaturePadView;

            //Set Color with <Context, Int>
            var color = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.lightgray));
            _signature.StrokeColor = color;
            // Stroke width is in the pad's own units; five makes lines heavier than the pad's thin
            // default.
            _signature.StrokeWidth = 5;

            //Set Color with Color
            var canvasColor = new Android.Graphics.Color(ContextCompat.GetColor(this.Context, Resource.Color.lightpurple));
            _signature.BackgroundColor = canvasColor;

            //Remove signature prompts
            _signature.Caption.Visibility = ViewStates.Visible;
            _signature.Caption.Text = string.Empty;
            _signature.SignaturePrompt.Visibility = ViewStates.Invisible;
            _signature.SignatureLineColor = Android.Graphics.Color.Transparent;
            _signature.ClearLabel.Visibility = ViewStates.Invisible;
            _signature.ClearLabelText = string.Empty;
            _signature.BackgroundImageView.SetAdjustViewBounds(true);
            _signature.BackgroundImageView.SetImageBitmap(null);

            _vertMarg = signatureHeight / 4;
            _horMarg = metrics.WidthPixels / 4;

            var text = _signature.Caption;

            // Apply padding.
            text.SetPadding(text.PaddingLeft, 1, text.PaddingRight, _vertMarg / 2);
            // Marks touches as handled while the view model is locked, so the pad ignores drawing
            // input then.
            _signature.Touch += (object sender, View.TouchEventArgs e) =>
            {
                e.Handled = viewModel.IsLocked;
            };

            // Load the background after the view has been rendered
            Task.Run(async () => await ViewModel.FetchInspectionSignature());
        }

        /// <summary>
        /// With stored bytes longer than one byte, the image area fills the pad. A locked signature
        /// is then drawn as the image, and an unlocked one shows the button instead. With null,
        /// empty or one-byte data it shows a gray canvas inset by the margins, the view model's
        /// prompt and the button.
        /// </summary>
        private void SetBackgroundImage()
        {
            if (!(ViewModel.ImageArray == null || ViewModel.ImageArray.Length <= 1))
            {
                if (ViewModel.ImageArray != null)
                {
                    // Place background image
                    var param = new RelativeLayout.LayoutParams(-1, -1);
                    param.AddRule(LayoutRules.CenterInParent);
                    param.SetMargins(0, 0, 0, 0);
                    _signature.BackgroundImageView.LayoutParameters = param;

                    // Text for Signature Caption
                    _signature.Caption.Text = string.Empty;

                    // Lock signature if locked
                    if (ViewModel.IsLocked)
                    {
                        _signature.BackgroundImageView.SetImageBitmap(ByteArrayToBitmap(ViewModel.ImageArray));
                    }
                    else
                    {
                        _signatureLayout.AddView(_click);
                    }
                }
            }
            else
            {
                // Show signature pad input UI
                var param = new RelativeLayout.LayoutParams(-1, -1);
                param.AddRule(LayoutRules.CenterInParent);

                // On a 1080 px wide screen with _vertMarg 189, the canvas is inset 270 px left and
                // right, 94 px at the top and 378 px at the bottom.
                param.SetMargins(_horMarg, _vertMarg / 2, _horMarg, _vertMarg * 2);
                _signature.BackgroundImageView.LayoutParameters = param;

                _signature.BackgroundImageView.SetImageResource(Resource.Drawable.graycanvas);
                _signature.Caption.Text = ViewModel.PromptToSign;
                _signatureLayout.AddView(_click);
            }
        }

        /// <summary>
        /// Convert Pixels to Dp.
        /// </summary>
        /// <returns>The pixels to dp.</returns>
        /// <param name="pixel">Pixel.</param>
        private int ConvertPixelsToDp(float pixel)
        {
            // Divides by the density and truncates; 1920 px at density 3 gives 640 dp.
            float dp = (pixel / Resources.DisplayMetrics.Density);
            return (int)dp;
        }

        /// <summary>
        /// Converts bitmap to bytearray
        /// </summary>
        /// <param name="signatureBitmap"></param>
        /// <returns></returns>
        private byte[] BitmapToByteArray(Bitmap signatureBitmap)
        {
            // A null bitmap gives null, so callers store null instead of an empty array.
            if (signatureBitmap == null)
            {
                return null;
            }
            else
            {
                byte[] bitmapData;
                using (var stream = new MemoryStream())
                {
                    // PNG is lossless, so Android ignores the quality value of 100 for this
                    // format.
                    signatureBitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    bitmapData = stream.ToArray();
                    stream.Flush();
                }
                return bitmapData;
            }
        }

        /// <summary>
        /// Captures signature and stores in viewmodel
        /// </summary>
        private void CaptureSignature()
        {
            // A blank pad records IsSignatureCaptured as false and leaves ImageArray as it was.
            if (!_signature.IsBlank)
            {
                Bitmap signatureImage = _signature.GetImage(_signature.StrokeColor, false, true);
                this.ViewModel.ImageArray = this.BitmapToByteArray(signatureImage);
                // Tags the inspection signature in the data service as PNG to match the bytes just
                // produced.
                Mvx.Resolve<IDataService>().Inspection.Signature.ImageType = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums.ImageType.Png;
                this.ViewModel.IsSignatureCaptured = true;
            }
            else
            {
                this.ViewModel.IsSignatureCaptured = false;
            }
        }
        /// <summary>
        /// Converts byte to Bitmap.
        /// </summary>
        /// <returns>The bitmap.</returns>
        /// <param name="byteImage">Byte image.</param>
        private Bitmap ByteArrayToBitmap(byte[] byteImage)
        {
            // Callers pass only arrays already checked as non-null. Bytes that cannot be decoded
            // yield a null bitmap, which clears the image view.
            return BitmapFactory.DecodeByteArray(byteImage, 0, byteImage.Length);
        }

        /// <summary>
        /// Cast on first use and cached; it stays null if the bound view model is of another type.
        /// </summary>
        public CustomerSignatureViewModel ViewModel { get { return this.viewModel ?? (this.viewModel = base.ViewModel as CustomerSignatureViewModel); } }
    }
}
