// Stand-in for the libraries beside Android that the app uses: SignaturePad (Xamarin.Controls.SignaturePadView,
// strokes drawn by touch, GetImage gives them as a bitmap), ZXing.Net.Mobile (no camera: Scan gives null) and
// Xamarin.Android.Net.AndroidClientHandler (the .NET HttpClientHandler, so requests really go out).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SignaturePad
{
    /// <summary>One stroke of a signature: the points a finger went through.</summary>
    public sealed class InkStroke
    {
        public InkStroke(IList<System.Drawing.PointF> points) { Points = points; }
        public IList<System.Drawing.PointF> Points { get; }
    }
}

namespace Xamarin.Controls.EventArgs
{
    public sealed class StrokeCompletedEventArgs : System.EventArgs
    {
        public StrokeCompletedEventArgs(SignaturePad.InkStroke stroke) { Stroke = stroke; }
        public SignaturePad.InkStroke Stroke { get; }
    }
}

namespace Xamarin.Controls
{
    /// <summary>A pad to sign on: touches while enabled draw strokes; a caption, a prompt, a clear label and a
    /// background image are its child views.</summary>
    public class SignaturePadView : RelativeLayout
    {
        readonly List<SignaturePad.InkStroke> strokes = new List<SignaturePad.InkStroke>();
        List<System.Drawing.PointF> current;

        public SignaturePadView(Context context) : this(context, null) { }
        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            BackgroundImageView = new ImageView(context);
            Caption = new TextView(context);
            SignaturePrompt = new TextView(context) { Text = "X" };
            ClearLabel = new TextView(context) { Text = "Clear" };
            ClearLabel.Click += (s, e) => Clear();
            AddView(BackgroundImageView);
            AddView(Caption);
            AddView(SignaturePrompt);
            AddView(ClearLabel);
        }

        public ImageView BackgroundImageView { get; }
        public TextView Caption { get; }
        public TextView SignaturePrompt { get; }
        public TextView ClearLabel { get; }
        public string ClearLabelText { get => ClearLabel.Text; set => ClearLabel.Text = value; }
        public Color StrokeColor { get; set; } = Color.Black;
        public float StrokeWidth { get; set; } = 2f;
        public Color BackgroundColor { get; set; } = Color.White;
        public Color SignatureLineColor { get; set; } = Color.Gray;
        public bool IsBlank => strokes.Count == 0 && current == null;
        public IEnumerable<SignaturePad.InkStroke> Strokes => strokes.ToList();
        public event EventHandler<Xamarin.Controls.EventArgs.StrokeCompletedEventArgs> StrokeCompleted;
        public event EventHandler Cleared;

        public void Clear()
        {
            strokes.Clear();
            current = null;
            Cleared?.Invoke(this, System.EventArgs.Empty);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled) return false;
            var point = new System.Drawing.PointF(e.GetX(), e.GetY());
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    current = new List<System.Drawing.PointF> { point };
                    break;
                case MotionEventActions.Move:
                    current?.Add(point);
                    break;
                case MotionEventActions.Up:
                    if (current == null) break;
                    current.Add(point);
                    var stroke = new SignaturePad.InkStroke(current);
                    strokes.Add(stroke);
                    current = null;
                    StrokeCompleted?.Invoke(this, new Xamarin.Controls.EventArgs.StrokeCompletedEventArgs(stroke));
                    break;
            }
            return true;
        }

        /// <summary>The strokes drawn in the colour on a transparent bitmap of the pad's size (cropped to the
        /// strokes when asked).</summary>
        public Bitmap GetImage(Color strokeColor, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (IsBlank) return null;
            var points = strokes.SelectMany(s => s.Points).ToList();
            int pad = (int)Math.Ceiling(StrokeWidth);
            int width = Width > 0 ? Width : (int)points.Max(p => p.X) + pad + 1;
            int height = Height > 0 ? Height : (int)points.Max(p => p.Y) + pad + 1;
            int left = 0, top = 0;
            if (shouldCrop)
            {
                left = Math.Max(0, (int)points.Min(p => p.X) - pad);
                top = Math.Max(0, (int)points.Min(p => p.Y) - pad);
                width = Math.Max(1, Math.Min(width, (int)points.Max(p => p.X) + pad + 1) - left);
                height = Math.Max(1, Math.Min(height, (int)points.Max(p => p.Y) + pad + 1) - top);
            }
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            int color = strokeColor.ToArgb();
            float radius = Math.Max(0.5f, StrokeWidth / 2);
            foreach (var stroke in strokes)
                for (int i = 0; i < stroke.Points.Count; i++)
                {
                    var a = stroke.Points[Math.Max(0, i - 1)];
                    var b = stroke.Points[i];
                    int steps = (int)Math.Ceiling(Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y))) + 1;
                    for (int s = 0; s <= steps; s++)
                    {
                        float x = a.X + (b.X - a.X) * s / steps - left, y = a.Y + (b.Y - a.Y) * s / steps - top;
                        for (int dy = (int)-radius; dy <= radius; dy++)
                            for (int dx = (int)-radius; dx <= radius; dx++)
                            {
                                int px = (int)Math.Round(x) + dx, py = (int)Math.Round(y) + dy;
                                if (dx * dx + dy * dy <= radius * radius + 0.5f && px >= 0 && py >= 0 && px < width && py < height)
                                    bitmap.SetPixel(px, py, color);
                            }
                    }
                }
            return bitmap;
        }

        public Bitmap GetImage(bool shouldCrop = true, bool keepAspectRatio = true) => GetImage(StrokeColor, shouldCrop, keepAspectRatio);
    }
}

namespace ZXing
{
    public class Result
    {
        public Result(string text) { Text = text; }
        public string Text { get; }
    }
}

namespace ZXing.Mobile
{
    /// <summary>The stand-in device has no camera: a scan finds nothing.</summary>
    public class MobileBarcodeScanner
    {
        public static void Initialize(Android.App.Application app) { }
        public string TopText { get; set; }
        public string BottomText { get; set; }
        public Task<Result> Scan() => Task.FromResult<Result>(null);
        public void Cancel() { }
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>The platform's HTTP handler: here the .NET one.</summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}

namespace Android.Webkit
{
    /// <summary>A web page view; the stand-in keeps the address or text given to it.</summary>
    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Url { get; private set; }
        public string Data { get; private set; }
        public void LoadUrl(string url) => Url = url;
        public void LoadData(string data, string mimeType, string encoding) => Data = data;
    }
}

namespace Android.Hardware
{
    /// <summary>The stand-in device has no camera.</summary>
    public sealed class Camera
    {
        public static int NumberOfCameras => 0;
    }
}

namespace Android.Hardware.Camera2
{
    public sealed class CameraManager : Java.Lang.Object
    {
        /// <summary>
        /// An empty list, as on a device without cameras; Android lists the ids of the cameras it
        /// has.
        /// </summary>
        public string[] GetCameraIdList() => new string[0];
    }
}

namespace Android.Hardware.Camera2.Params
{
    public sealed class StreamConfigurationMap : Java.Lang.Object
    {
    }
}
