// Stand-in for the smaller Android namespaces the app uses: Android.Util, Android.Views.InputMethods,
// Android.Views.Animations, Android.InputMethodServices (a keyboard view whose keys are buttons), Android.Media,
// Android.Net, Android.Provider, Android.Manifest and the framework's Android.Resource ids.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The framework's resource ids the app and the stand-in use.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Message = 0x0102000b;
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;
            public const int Title = 0x01020016;
            public const int Button1 = 0x01020019;
            public const int Button2 = 0x0102001a;
            public const int Button3 = 0x0102001b;
            public const int Home = 0x0102002c;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }

        public static class Style
        {
            public const int ThemeTranslucent = 0x0103000f;
            public const int ThemeTranslucentNoTitleBar = 0x01030010;
        }

        public static class Attribute
        {
            public const int StateFocused = 0x0101009c;
            public const int StateEnabled = 0x0101009e;
            public const int StateChecked = 0x010100a0;
            public const int StateSelected = 0x010100a1;
            public const int StatePressed = 0x010100a7;
        }

        public static class Color
        {
            public const int White = 0x0106000b;
            public const int Black = 0x0106000c;
            public const int Transparent = 0x0106000d;
        }
    }
}

namespace Android.Util
{
    /// <summary>The stand-in device's screen: 1920 x 1200 pixels at density 2.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1920;
        public int HeightPixels { get; set; } = 1200;
        public float Density { get; set; } = 2f;
        public int DensityDpi { get; set; } = 320;
        public float ScaledDensity { get; set; } = 2f;
        public float Xdpi { get; set; } = 320f;
        public float Ydpi { get; set; } = 320f;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public static class Log
    {
        /// <summary>
        /// Lines go to standard error as level/tag: message, and every call returns 0, where
        /// Android writes to the system log and returns the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { Console.Error.WriteLine($"{level}/{tag}: {msg}"); return 0; }
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    /// <summary>The soft keyboard: the stand-in only remembers whether it is shown (typing goes through
    /// AndroidPlatform.Type).</summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();
        public bool IsAcceptingText { get; private set; }
        public bool IsActive => IsAcceptingText;
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            bool was = IsAcceptingText;
            IsAcceptingText = false;
            return was;
        }
        /// <summary>
        /// This always returns true and ignores the view and flags, whereas Android returns false
        /// when the view is not the editor the keyboard is serving.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) { IsAcceptingText = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsAcceptingText = !IsAcceptingText;
    }
}

namespace Android.Views.Animations
{
    /// <summary>An animation a view was given; the stand-in does not move anything.</summary>
    public class Animation : Java.Lang.Object
    {
        internal string Source;
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public bool FillBefore { get; set; }
        public int RepeatCount { get; set; }
        public override string ToString() => Source ?? GetType().Name;
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id)
        {
            // The XML is loaded only so that a missing file throws. Unlike Android, its contents
            // are not parsed, so Duration and the other properties keep their defaults.
            ResourceTable.LoadXml(id);
            return new Animation { Source = ResourceTable.Name(id).ToString() };
        }
    }
}

namespace Android.InputMethodServices
{
    /// <summary>Keys read from a Resources/xml keyboard (Row and Key elements, android:codes, android:keyLabel).</summary>
    public class Keyboard : Java.Lang.Object
    {
        public const int KeycodeShift = -1;
        public const int KeycodeModeChange = -2;
        public const int KeycodeCancel = -3;
        public const int KeycodeDone = -4;
        public const int KeycodeDelete = -5;

        public Keyboard(Context context, int xmlLayoutResId)
        {
            XNamespace android = View.AndroidNs;
            foreach (var e in ResourceTable.LoadXml(xmlLayoutResId).Root.Descendants().Where(x => x.Name.LocalName == "Key"))
            {
                // A key with no android:codes gets an empty array here, whereas Android gives such
                // a key the first character of its label as its code. Key sizes, gaps and edge
                // flags are not read.
                var codes = ((string)e.Attribute(android + "codes") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(c => int.Parse(c.Trim())).ToArray();
                var label = ResourceTable.Resolve((string)e.Attribute(android + "keyLabel") ?? string.Empty);
                Keys.Add(new Key { Codes = codes, Label = new Java.Lang.String(label) });
            }
        }

        public IList<Key> Keys { get; } = new List<Key>();

        public class Key : Java.Lang.Object
        {
            public int[] Codes { get; set; }
            public Java.Lang.ICharSequence Label { get; set; }
        }
    }

    /// <summary>Shows its keyboard's keys as buttons; tapping one tells the listener OnPress, OnKey, OnRelease.</summary>
    public class KeyboardView : ViewGroup
    {
        Keyboard keyboard;

        public KeyboardView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Keyboard Keyboard
        {
            get => keyboard;
            set
            {
                keyboard = value;
                RemoveAllViews();
                if (value == null) return;
                foreach (var key in value.Keys)
                {
                    var button = new Button(Context) { Text = key.Label?.ToString() };
                    // Keys become child Buttons rather than being drawn, and one click sends
                    // OnPress, OnKey and OnRelease together. Swipes and OnText never fire, and
                    // PreviewEnabled does nothing.
                    var code = (Keycode)(key.Codes.Length > 0 ? key.Codes[0] : 0);
                    var codes = key.Codes.Select(c => (Keycode)c).ToArray();
                    button.Click += (s, e) =>
                    {
                        var listener = OnKeyboardActionListener;
                        if (listener == null) return;
                        listener.OnPress(code);
                        listener.OnKey(code, codes);
                        listener.OnRelease(code);
                    };
                    AddView(button);
                }
            }
        }

        public IOnKeyboardActionListener OnKeyboardActionListener { get; set; }
        public bool PreviewEnabled { get; set; } = true;

        public interface IOnKeyboardActionListener
        {
            void OnKey([GeneratedEnum] Keycode primaryCode, [GeneratedEnum] Keycode[] keyCodes);
            void OnPress([GeneratedEnum] Keycode primaryCode);
            void OnRelease([GeneratedEnum] Keycode primaryCode);
            void OnText(Java.Lang.ICharSequence text);
            void SwipeDown();
            void SwipeLeft();
            void SwipeRight();
            void SwipeUp();
        }
    }
}

namespace Android.Media
{
    /// <summary>Reads no tags: the stand-in's pictures are PNG files, which carry no EXIF data.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public ExifInterface(string filename) { }
        public string GetAttribute(string tag) => null;
        public int GetAttributeInt(string tag, int defaultValue) => defaultValue;
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public abstract string Scheme { get; }
        public abstract string Path { get; }
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);

        sealed class StringUri : Uri
        {
            readonly string value;
            public StringUri(string value) { this.value = value; }
            /// <summary>
            /// The scheme is whatever comes before the first colon anywhere in the text, so "a/b:c"
            /// gives "a/b", where Android gives null because a slash comes first.
            /// </summary>
            public override string Scheme => value.Contains(':') ? value.Substring(0, value.IndexOf(':')) : null;
            public override string Path => System.Uri.TryCreate(value, UriKind.Absolute, out var u) ? u.AbsolutePath : value;
            public override string ToString() => value;
            public override bool Equals(object obj) => obj is StringUri s && s.value == value;
            public override int GetHashCode() => value.GetHashCode();
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}
