// Stand-in for Android.Widget (text, buttons, images, layouts, progress, toasts): widgets keep their state
// (text, hint, colour, checked, image, progress) and raise their text, editor and checked events.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = string.Empty;
        ICharSequence formatted;
        IInputFilter[] filters = new IInputFilter[0];
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        IOnEditorActionListener editorActionListener;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs == null) return;
            string A(string name) => attrs.GetAttributeValue(AndroidNs, name);
            if (A("maxLength") is string max) filters = new IInputFilter[] { new InputFilterLengthFilter(int.Parse(max)) };
            if (A("text") is string t) text = ResourceTable.Resolve(t);
            if (A("hint") is string h) Hint = ResourceTable.Resolve(h);
            if (A("inputType") is string input) InputType = ParseInputType(input);
            if (A("imeOptions") is string ime && Enum.TryParse<ImeAction>(ime.Replace("action", string.Empty), true, out var action)) ImeOptions = action;
            if (A("textColor") is string color && !color.StartsWith("@drawable")) { try { CurrentTextColor = ResourceTable.ParseColor(color); } catch (ArgumentException) { } }
            if (A("gravity") is string gravity) Gravity = ViewGroup.ParseGravity(gravity);
        }
        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        static InputTypes ParseInputType(string value)
        {
            InputTypes t = 0;
            foreach (var part in value.Split('|'))
                switch (part)
                {
                    case "text": t |= InputTypes.ClassText; break;
                    case "textPassword": t |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "textVisiblePassword": t |= InputTypes.ClassText | InputTypes.TextVariationVisiblePassword; break;
                    case "textEmailAddress": t |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "textMultiLine": t |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
                    case "textCapSentences": t |= InputTypes.ClassText | InputTypes.TextFlagCapSentences; break;
                    case "textNoSuggestions": t |= InputTypes.ClassText | InputTypes.TextFlagNoSuggestions; break;
                    case "number": t |= InputTypes.ClassNumber; break;
                    case "numberDecimal": t |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                    case "numberSigned": t |= InputTypes.ClassNumber | InputTypes.NumberFlagSigned; break;
                    case "numberPassword": t |= InputTypes.ClassNumber | InputTypes.NumberVariationPassword; break;
                    case "phone": t |= InputTypes.ClassPhone; break;
                    case "datetime": case "date": case "time": t |= InputTypes.ClassDatetime; break;
                }
            return t;
        }

        public virtual string Text
        {
            get => text;
            set => SetText(value, BufferType.Normal);
        }

        public ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set => SetText(value, BufferType.Normal);
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xff000000);
        public int CurrentHintTextColor { get; private set; } = unchecked((int)0xff808080);
        public ColorStateList TextColors { get; private set; }
        public PaintFlags PaintFlags { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; } = 14;
        public bool CursorVisible { get; private set; } = true;
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public Typeface Typeface { get; private set; }
        public int Length() => text.Length;

        public void SetText(string value, BufferType type) => Change(0, text.Length, value ?? string.Empty, null);
        public void SetText(ICharSequence value, BufferType type) => Change(0, text.Length, value?.ToString() ?? string.Empty, value);
        public void SetText(ICharSequence value) => SetText(value, BufferType.Normal);
        public void SetText(int resid) => SetText(Context.GetString(resid), BufferType.Normal);
        public void Append(string value) => Change(text.Length, text.Length, value, null);
        public void SetTextColor(Color color) { CurrentTextColor = color.ToArgb(); TextColors = null; }
        public void SetTextColor(int color) { CurrentTextColor = color; TextColors = null; }
        public void SetTextColor(ColorStateList colors) { TextColors = colors; CurrentTextColor = colors.DefaultColor; }
        public void SetHintTextColor(Color color) => CurrentHintTextColor = color.ToArgb();
        public void SetHintTextColor(int color) => CurrentHintTextColor = color;
        /// <summary>
        /// The unit is ignored here and the raw size is stored, unlike Android, which converts the
        /// size to pixels by that unit (for example sp scaled by the font scale) and reports
        /// TextSize in pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetCursorVisible(bool visible) => CursorVisible = visible;
        /// <summary>
        /// The style argument is ignored in this stub, which stores only the given typeface, while
        /// Android picks or synthesizes a bold or italic variant for that style.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        /// <summary>
        /// Empty in this stub: the view stays as it was, whereas Android limits the view to one
        /// line and changes its input handling.
        /// </summary>
        public void SetSingleLine() { }
        /// <summary>
        /// Empty in this stub, so no line limit is kept, unlike Android, which caps the view's
        /// height at that many lines.
        /// </summary>
        public void SetMaxLines(int maxLines) { }
        public void SetFilters(IInputFilter[] value) => filters = value ?? new IInputFilter[0];
        public IInputFilter[] GetFilters() => filters;

        public void SetSelection(int index) => SetSelection(index, index);
        public void SetSelection(int start, int stop)
        {
            if (start < 0 || stop > text.Length || start > text.Length)
                throw new Java.Lang.IndexOutOfBoundsException($"setSpan ({start} ... {stop}) ends beyond length {text.Length}");
            SelectionStart = System.Math.Min(start, stop);
            SelectionEnd = System.Math.Max(start, stop);
        }
        public void SelectAll() => SetSelection(0, text.Length);

        /// <summary>Puts <paramref name="replacement"/> in place of the text from start to end, through the input
        /// filters, raising the text events; the cursor goes after what was put in.</summary>
        internal void ReplaceText(int start, int end, string replacement) => Change(start, end, replacement, null, true);

        void Change(int start, int end, string replacement, ICharSequence source, bool typed = false)
        {
            var dest = new SpannableString(text);
            foreach (var filter in filters)
            {
                var filtered = filter.FilterFormatted(new Java.Lang.String(replacement), 0, replacement.Length, dest, start, end);
                if (filtered != null) { replacement = filtered.ToString(); source = null; }
            }
            if (typed && replacement.Length == 0 && start == end) return;
            var old = text;
            var oldSeq = new Java.Lang.String(old);
            foreach (var w in watchers.ToList()) w.BeforeTextChanged(oldSeq, start, end - start, replacement.Length);
            text = old.Substring(0, start) + replacement + old.Substring(end);
            formatted = start == 0 && end == old.Length ? source : null;
            SelectionStart = SelectionEnd = typed ? start + replacement.Length : System.Math.Min(SelectionStart, text.Length);
            var seq = new Java.Lang.String(text);
            foreach (var w in watchers.ToList()) w.OnTextChanged(seq, start, end - start, replacement.Length);
            var editable = new Editable(this);
            foreach (var w in watchers.ToList()) w.AfterTextChanged(editable);
        }

        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged
        {
            add => Watcher.Before += value;
            remove => Watcher.Before -= value;
        }

        public event EventHandler<TextChangedEventArgs> TextChanged
        {
            add => Watcher.Changed += value;
            remove => Watcher.Changed -= value;
        }

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged
        {
            add => Watcher.After += value;
            remove => Watcher.After -= value;
        }

        EventWatcher watcher;
        EventWatcher Watcher
        {
            get
            {
                if (watcher == null) { watcher = new EventWatcher(this); watchers.Add(watcher); }
                return watcher;
            }
        }

        sealed class EventWatcher : Java.Lang.Object, ITextWatcher
        {
            readonly TextView owner;
            public EventHandler<TextChangedEventArgs> Before, Changed;
            public EventHandler<AfterTextChangedEventArgs> After;
            public EventWatcher(TextView owner) { this.owner = owner; }
            public void BeforeTextChanged(ICharSequence s, int start, int count, int after) => Before?.Invoke(owner, new TextChangedEventArgs(s, start, count, after));
            public void OnTextChanged(ICharSequence s, int start, int before, int count) => Changed?.Invoke(owner, new TextChangedEventArgs(s, start, before, count));
            public void AfterTextChanged(IEditable s) => After?.Invoke(owner, new AfterTextChangedEventArgs(s));
        }

        /// <summary>The text as an editable sequence; it reads the view's current text.</summary>
        sealed class Editable : Java.Lang.Object, IEditable
        {
            readonly TextView owner;
            public Editable(TextView owner) { this.owner = owner; }
            public int Length() => owner.text.Length;
            public char CharAt(int index) => owner.text[index];
            /// <summary>
            /// No spans are ever kept or returned here: GetSpans gives an empty array and SetSpan
            /// and RemoveSpan do nothing, unlike Android's editable text, which stores spans and
            /// reports them back.
            /// </summary>
            public Java.Lang.Object[] GetSpans(int queryStart, int queryEnd, Type kind) => new Java.Lang.Object[0];
            public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
            public void RemoveSpan(Java.Lang.Object what) { }
            public override string ToString() => owner.text;
            public IEnumerator<char> GetEnumerator() => owner.text.GetEnumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => owner.text.GetEnumerator();
        }

        public IEditable EditableText => new Editable(this);

        // ---- editor actions ----

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        sealed class EditorActionImplementor : Java.Lang.Object, IOnEditorActionListener
        {
            readonly object sender;
            public EventHandler<EditorActionEventArgs> Handler;
            public EditorActionImplementor(object sender) { this.sender = sender; }
            public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
            {
                var args = new EditorActionEventArgs(true, actionId, e);
                Handler?.Invoke(sender, args);
                return args.Handled;
            }
        }

        public event EventHandler<EditorActionEventArgs> EditorAction
        {
            add { var i = editorActionListener as EditorActionImplementor ?? new EditorActionImplementor(this); i.Handler += value; editorActionListener = i; }
            remove { if (editorActionListener is EditorActionImplementor i) i.Handler -= value; }
        }

        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;

        /// <summary>The soft keyboard's action key (Done, Search, Go...) pressed while this field has focus.</summary>
        public virtual void OnEditorAction(ImeAction actionCode) => editorActionListener?.OnEditorAction(this, actionCode, null);

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : this(context, null) { }
        public EditText(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Focusable = attrs?.GetAttributeBooleanValue(AndroidNs, "focusable", true) ?? true;
            FocusableInTouchMode = attrs?.GetAttributeBooleanValue(AndroidNs, "focusableInTouchMode", true) ?? true;
            Clickable = attrs?.GetAttributeBooleanValue(AndroidNs, "clickable", true) ?? true;
            if (attrs?.GetAttributeValue(AndroidNs, "inputType") == null) InputType = InputTypes.ClassText;
        }
        protected EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : this(context, null) { }
        public Button(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Clickable = attrs?.GetAttributeBooleanValue(AndroidNs, "clickable", true) ?? true;
            Focusable = attrs?.GetAttributeBooleanValue(AndroidNs, "focusable", true) ?? true;
        }
        protected Button(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        IOnCheckedChangeListener checkedChangeListener;

        protected CompoundButton(Context context) : this(context, null) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            isChecked = attrs?.GetAttributeBooleanValue(AndroidNs, "checked", false) ?? false;
        }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                checkedChangeListener?.OnCheckedChanged(this, value);
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => checkedChangeListener = l;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange
        {
            add { var i = checkedChangeListener as CheckedImplementor ?? new CheckedImplementor(this); i.Handler += value; checkedChangeListener = i; }
            remove { if (checkedChangeListener is CheckedImplementor i) i.Handler -= value; }
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        sealed class CheckedImplementor : Java.Lang.Object, IOnCheckedChangeListener
        {
            readonly object sender;
            public EventHandler<CheckedChangeEventArgs> Handler;
            public CheckedImplementor(object sender) { this.sender = sender; }
            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked) => Handler?.Invoke(sender, new CheckedChangeEventArgs(isChecked));
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            var src = attrs?.GetAttributeValue(AndroidNs, "src");
            if (src != null) Drawable = Drawable.FromValue(src);
        }
        protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>What the view shows: a resource drawable, a BitmapDrawable, or null.</summary>
        public Drawable Drawable { get; private set; }
        public ColorStateList ImageTintList { get; set; }
        public bool AdjustViewBounds { get; private set; }
        public ScaleType ScaleType { get; private set; }

        public virtual void SetImageResource(int resId) => Drawable = resId == 0 ? null : Drawable.FromResource(resId);
        public virtual void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Context?.Resources, bm);
        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;
        public void SetScaleType(ScaleType scaleType) => ScaleType = scaleType;
        /// <summary>
        /// The filter goes only onto the current Drawable here and does nothing while it is null,
        /// so a later SetImage call drops it. Android's ImageView keeps the filter and applies it
        /// again to each new drawable.
        /// </summary>
        public void SetColorFilter(Color color) => Drawable?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => Drawable?.SetColorFilter(color, mode);
        public void ClearColorFilter() => Drawable?.ClearColorFilter();
    }

    public enum ScaleType
    {
        Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside,
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : this(context, null) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = attrs?.GetAttributeBooleanValue(AndroidNs, "clickable", true) ?? true;
            Focusable = attrs?.GetAttributeBooleanValue(AndroidNs, "focusable", true) ?? true;
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs?.GetAttributeValue(AndroidNs, "orientation") == "vertical") Orientation = Orientation.Vertical;
        }
        protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
            public GravityFlags Gravity { get => LayoutGravity; set => LayoutGravity = value; }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13,
        CenterHorizontal = 14, CenterVertical = 15, AlignParentStart = 20, AlignParentEnd = 21,
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) => rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => rules[verb] = subject;
            public void RemoveRule(LayoutRules verb) => rules.Remove(verb);
            public int[] GetRules() => Enumerable.Range(0, 22).Select(i => rules.TryGetValue((LayoutRules)i, out var s) ? s : 0).ToArray();
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get => LayoutGravity; set => LayoutGravity = value; }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        /// <summary>
        /// Left and Right are treated like Down here, and ScrollY becomes int.MaxValue rather than
        /// the content's bottom edge, whereas Android moves to the end of the child for the given
        /// direction.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollY = direction == FocusSearchDirection.Up ? 0 : int.MaxValue; return true; }
        /// <summary>
        /// The offsets are stored as given, without clamping, unlike Android's ScrollView, which
        /// keeps the scroll position within the child's bounds.
        /// </summary>
        public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        /// <summary>
        /// Jumps at once through ScrollTo, with no animation, whereas Android animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : this(context, null) { }
        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Indeterminate = attrs?.GetAttributeBooleanValue(AndroidNs, "indeterminate", true) ?? true;
            Max = attrs?.GetAttributeIntValue(AndroidNs, "max", 100) ?? 100;
            Progress = attrs?.GetAttributeIntValue(AndroidNs, "progress", 0) ?? 0;
        }
        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; }
        public bool IsAnimating { get; set; }
        public Drawable IndeterminateDrawable { get; set; } = new ColorDrawable(Color.Gray);
        public Drawable ProgressDrawable { get; set; } = new ColorDrawable(Color.Gray);
        /// <summary>
        /// The animate flag is ignored, and neither this method nor the Progress setter clamps the
        /// value, while Android keeps progress within its min and max.
        /// </summary>
        public void SetProgress(int progress, bool animate) => Progress = progress;
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>A short message over the screen; AndroidPlatform.Toasts lists every one shown.</summary>
    public class Toast : Java.Lang.Object
    {
        string text;
        public Toast(Context context) { Context = context; }
        public Context Context { get; }
        public ToastLength Duration { get; set; }
        public GravityFlags Gravity { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { text = text, Duration = duration };
        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);
        public void SetText(string s) => text = s;
        public void SetText(int resId) => text = Context.GetString(resId);
        /// <summary>
        /// The x and y offsets are dropped in this stub, and only the gravity is kept.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;
        /// <summary>
        /// Only the text is passed to AndroidPlatform.AddToast; the Duration and Gravity set on
        /// this toast go no further.
        /// </summary>
        public void Show() => AndroidPlatform.AddToast(text);
        /// <summary>
        /// Empty in this stub, while Android hides the toast if it is showing or removes it from
        /// the queue.
        /// </summary>
        public void Cancel() { }
    }
}

namespace Java.Lang
{
    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException(string message) : base(message) { }
    }
}
