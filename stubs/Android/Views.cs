// Stand-in for Android.Views: View and ViewGroup keep their state (id, visibility, enabled, focus, selection,
// layout parameters, tag) and raise their events; touch events go through listeners to clicks as on a phone;
// Window holds an activity's or dialog's view tree; menus, key and motion events.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    /// <summary>The host lays out no views, so no global layout is ever reported.</summary>
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout { add { } remove { } }
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestLayout();
    }

    public partial class View : Java.Lang.Object
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static int nextGeneratedId = 1;

        View focusOwner; // on the root of a tree: the focused view in it
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        IOnTouchListener touchListener;
        IOnFocusChangeListener focusChangeListener;
        ViewStates visibility;
        bool enabled = true;
        bool clickable;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            Attributes = attrs;
            if (attrs == null) return;
            var id = attrs.GetAttributeValue(AndroidNs, "id");
            if (id != null) Id = ResourceTable.ParseReference(id);
            var vis = attrs.GetAttributeValue(AndroidNs, "visibility");
            if (vis != null) visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            enabled = attrs.GetAttributeBooleanValue(AndroidNs, "enabled", true);
            clickable = attrs.GetAttributeBooleanValue(AndroidNs, "clickable", clickable);
            Focusable = attrs.GetAttributeBooleanValue(AndroidNs, "focusable", Focusable);
            FocusableInTouchMode = attrs.GetAttributeBooleanValue(AndroidNs, "focusableInTouchMode", FocusableInTouchMode);
            var tag = attrs.GetAttributeValue(AndroidNs, "tag");
            if (tag != null) Tag = ResourceTable.Resolve(tag);
            var description = attrs.GetAttributeValue(AndroidNs, "contentDescription");
            if (description != null) ContentDescription = ResourceTable.Resolve(description);
            var background = attrs.GetAttributeValue(AndroidNs, "background");
            if (background != null) Background = Drawable.FromValue(background);
        }

        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; }

        /// <summary>The attributes the view was inflated with (null for a view made in code).</summary>
        public IAttributeSet Attributes { get; }

        public virtual int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public ColorStateList BackgroundTintList { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public virtual bool Focusable { get; set; }
        public virtual bool FocusableInTouchMode { get; set; }
        public bool LongClickable { get; set; }
        public float Alpha { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        /// <summary>
        /// Android gives the size from the last layout pass. This stub has no layout, so a positive
        /// layout width or height wins, and the measured size is used otherwise.
        /// </summary>
        public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : MeasuredWidth;
        public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : MeasuredHeight;
        public Animation Animation { get; private set; }

        public virtual ViewStates Visibility
        {
            get => visibility;
            // Android clears focus when a focused view becomes Gone or Invisible. This stub only
            // stores the value, so focus stays where it is.
            set => visibility = value;
        }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public bool Clickable
        {
            get => clickable;
            set => clickable = value;
        }

        public View RootView
        {
            get
            {
                var v = this;
                while (v.Parent is View p) v = p;
                return v;
            }
        }

        internal Window AttachedWindow => RootView is DecorView decor && decor.Window.IsActive ? decor.Window : null;
        public bool IsAttachedToWindow => AttachedWindow != null;
        public IBinder WindowToken => AttachedWindow?.Token;

        /// <summary>Visible itself and every parent up to an attached window.</summary>
        public bool IsShown
        {
            get
            {
                for (var v = this; v != null; v = v.Parent as View)
                    if (v.Visibility != ViewStates.Visible) return false;
                return IsAttachedToWindow;
            }
        }

        /// <summary>
        /// Android's generateViewId starts at 1 and wraps below 0x00FFFFFF. Here the counter starts
        /// at 1 and is incremented before use, so the first id is 0x00ff0002, and the ids never
        /// wrap.
        /// </summary>
        public static int GenerateViewId() => 0x00ff0000 + System.Threading.Interlocked.Increment(ref nextGeneratedId);

        /// <summary>
        /// Android returns null for the id -1. Here a view whose Id is still the default -1 matches
        /// that id.
        /// </summary>
        public virtual View FindViewById(int id) => id == Id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual View FindViewWithTag(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;

        /// <summary>
        /// Android's getX adds the view's layout left edge. This stub has no layout, so X and Y are
        /// the translation alone.
        /// </summary>
        public float GetX() => TranslationX;
        public float GetY() => TranslationY;
        public void SetX(float x) => TranslationX = x;
        public void SetY(float y) => TranslationY = y;
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Drawable.FromResource(resid);
        public void SetBackgroundDrawable(Drawable background) => Background = background;
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Android's default measuring ignores layout parameters and gives the suggested
            // minimum for an Unspecified spec. Here a positive layout size wins, and otherwise the
            // spec's size bits are taken whatever its mode.
            MeasuredWidth = LayoutParameters?.Width > 0 ? LayoutParameters.Width : MeasureSpec.GetSize(widthMeasureSpec);
            MeasuredHeight = LayoutParameters?.Height > 0 ? LayoutParameters.Height : MeasureSpec.GetSize(heightMeasureSpec);
        }
        public virtual void RequestLayout() { }
        public void ForceLayout() { }
        ViewTreeObserver viewTreeObserver;
        public ViewTreeObserver ViewTreeObserver => viewTreeObserver ??= new ViewTreeObserver();
        public void Invalidate() { }
        /// <summary>
        /// The animation is only stored; unlike in Android, it never runs and never changes the
        /// view.
        /// </summary>
        public void StartAnimation(Animation animation) { Animation = animation; }
        public void ClearAnimation() { Animation = null; }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        /// <summary>
        /// Android holds actions for a view that is not attached until the view attaches. This stub
        /// posts to the main looper at once in every case.
        /// </summary>
        public bool Post(Action action) { Looper.MainLooper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.MainLooper.Post(action, delayMillis); return true; }
        public bool RemoveCallbacks(Action action) { Looper.MainLooper.Remove(action); return true; }

        // ---- clicks and touches ----

        public event EventHandler Click
        {
            add { var i = clickListener as ClickImplementor ?? new ClickImplementor(this); i.Handler += value; SetOnClickListener(i); }
            remove { if (clickListener is ClickImplementor i) i.Handler -= value; }
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add { var i = longClickListener as LongClickImplementor ?? new LongClickImplementor(this); i.Handler += value; SetOnLongClickListener(i); }
            remove { if (longClickListener is LongClickImplementor i) i.Handler -= value; }
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add { var i = touchListener as TouchImplementor ?? new TouchImplementor(this); i.Handler += value; SetOnTouchListener(i); }
            remove { if (touchListener is TouchImplementor i) i.Handler -= value; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange
        {
            add { var i = focusChangeListener as FocusChangeImplementor ?? new FocusChangeImplementor(this); i.Handler += value; OnFocusChangeListener = i; }
            remove { if (focusChangeListener is FocusChangeImplementor i) i.Handler -= value; }
        }

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; if (l != null) clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { longClickListener = l; if (l != null) LongClickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        public IOnFocusChangeListener OnFocusChangeListener { get => focusChangeListener; set => focusChangeListener = value; }
        public bool HasOnClickListeners => clickListener != null;

        public virtual bool PerformClick()
        {
            if (clickListener == null) return false;
            clickListener.OnClick(this);
            return true;
        }

        public bool CallOnClick() => PerformClick();

        public virtual bool PerformLongClick() => longClickListener?.OnLongClick(this) == true;

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && enabled && touchListener.OnTouch(this, e)) return true;
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!clickable && !LongClickable) return false;
            if (!enabled) return true;
            // Only Up acts here: a click needs no earlier Down, there is no pressed state, and
            // touch never starts a long click. Android tracks the press from Down and fires a long
            // click after a timeout.
            if (e.Action == MotionEventActions.Up)
            {
                bool focusTaken = FocusableInTouchMode && !IsFocused && RequestFocus();
                if (!focusTaken) PerformClick();
            }
            return true;
        }

        // ---- focus ----

        public bool IsFocused => RootView.focusOwner == this;

        public virtual bool HasFocus => IsFocused;

        /// <summary>
        /// Focus works as if the device were always in touch mode: RequestFocus needs
        /// FocusableInTouchMode, while RequestFocusFromTouch also accepts Focusable. Unlike in
        /// Android, setting FocusableInTouchMode to true does not also set Focusable.
        /// </summary>
        internal bool CanTakeFocus(bool fromTouch) => visibility == ViewStates.Visible && enabled && (FocusableInTouchMode || (fromTouch && Focusable));

        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down);

        public virtual bool RequestFocus(FocusSearchDirection direction) => TakeFocus(false);

        public bool RequestFocusFromTouch() => TakeFocus(true);

        internal virtual bool TakeFocus(bool fromTouch)
        {
            if (!CanTakeFocus(fromTouch)) return false;
            var root = RootView;
            var old = root.focusOwner;
            if (old == this) return true;
            root.focusOwner = this;
            old?.FocusChanged(false);
            FocusChanged(true);
            return true;
        }

        public virtual void ClearFocus()
        {
            var root = RootView;
            if (root.focusOwner != this) return;
            root.focusOwner = null;
            FocusChanged(false);
        }

        internal View FocusOwner => RootView.focusOwner;

        /// <summary>Called when the view leaves its tree: focus inside it leaves too.</summary>
        internal void Detached(View oldRoot)
        {
            var owner = oldRoot.focusOwner;
            if (owner != null && owner.IsInside(this))
            {
                oldRoot.focusOwner = null;
                owner.FocusChanged(false);
            }
        }

        internal bool IsInside(View ancestor)
        {
            for (var v = this; v != null; v = v.Parent as View)
                if (v == ancestor) return true;
            return false;
        }

        internal virtual void FocusChanged(bool hasFocus) => focusChangeListener?.OnFocusChange(this, hasFocus);

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLongClickListener { bool OnLongClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        // Xamarin's events share the listener slot with SetOn...Listener: the last one set wins.
        sealed class ClickImplementor : Java.Lang.Object, IOnClickListener
        {
            readonly object sender;
            public EventHandler Handler;
            public ClickImplementor(object sender) { this.sender = sender; }
            public void OnClick(View v) => Handler?.Invoke(sender, EventArgs.Empty);
        }

        sealed class LongClickImplementor : Java.Lang.Object, IOnLongClickListener
        {
            readonly object sender;
            public EventHandler<LongClickEventArgs> Handler;
            public LongClickImplementor(object sender) { this.sender = sender; }
            public bool OnLongClick(View v) { var e = new LongClickEventArgs(true); Handler?.Invoke(sender, e); return e.Handled; }
        }

        sealed class TouchImplementor : Java.Lang.Object, IOnTouchListener
        {
            readonly object sender;
            public EventHandler<TouchEventArgs> Handler;
            public TouchImplementor(object sender) { this.sender = sender; }
            public bool OnTouch(View v, MotionEvent e) { var args = new TouchEventArgs(true, e); Handler?.Invoke(sender, args); return args.Handled; }
        }

        sealed class FocusChangeImplementor : Java.Lang.Object, IOnFocusChangeListener
        {
            readonly object sender;
            public EventHandler<FocusChangeEventArgs> Handler;
            public FocusChangeImplementor(object sender) { this.sender = sender; }
            public void OnFocusChange(View v, bool hasFocus) => Handler?.Invoke(sender, new FocusChangeEventArgs(hasFocus));
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, [GeneratedEnum] MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        public void AddView(View child) => AddView(child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public void AddView(View child, int width, int height) => AddView(child, -1, CreateLayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            // Android appends for a negative index but throws IndexOutOfBoundsException for an
            // index past the child count. This stub appends in both cases.
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            OnViewAdded(child);
        }

        public virtual void RemoveView(View view)
        {
            int index = children.IndexOf(view);
            if (index >= 0) RemoveViewAt(index);
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = children[index];
            var root = RootView;
            children.RemoveAt(index);
            child.Parent = null;
            child.Detached(root);
            OnViewRemoved(child);
        }

        public virtual void RemoveAllViews()
        {
            while (children.Count > 0) RemoveViewAt(children.Count - 1);
        }

        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }

        public override View FindViewById(int id)
        {
            if (id == Id) return this;
            foreach (var child in children)
            {
                var found = child.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        public override View FindViewWithTag(Java.Lang.Object tag)
        {
            if (Equals(Tag, tag)) return this;
            return children.Select(c => c.FindViewWithTag(tag)).FirstOrDefault(v => v != null);
        }

        public override bool HasFocus => FocusOwner != null && FocusOwner.IsInside(this);

        internal override bool TakeFocus(bool fromTouch)
        {
            if (Visibility != ViewStates.Visible) return false;
            return base.TakeFocus(fromTouch) || children.Any(c => c.TakeFocus(fromTouch));
        }

        public override ViewStates Visibility { get => base.Visibility; set => base.Visibility = value; }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => CreateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        /// <summary>Layout parameters of this group's kind.</summary>
        internal virtual LayoutParams CreateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        /// <summary>The layout parameters a child's layout_* attributes describe.</summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => ReadLayoutParams(attrs, CreateLayoutParams);

        internal static LayoutParams ReadLayoutParams(IAttributeSet attrs, Func<int, int, LayoutParams> create)
        {
            int Size(string name)
            {
                var v = attrs.GetAttributeValue(AndroidNs, name);
                if (v == null || v == "wrap_content") return LayoutParams.WrapContent;
                if (v == "match_parent" || v == "fill_parent") return LayoutParams.MatchParent;
                return (int)Math.Round(ResourceTable.GetDimension(v));
            }
            var lp = create(Size("layout_width"), Size("layout_height"));
            if (lp is MarginLayoutParams m)
            {
                int Margin(string name, int fallback) { var v = attrs.GetAttributeValue(AndroidNs, name); return v == null ? fallback : (int)Math.Round(ResourceTable.GetDimension(v)); }
                // In Android a layout_margin overrides every per-side margin. Here it only fills
                // the sides not given, and Left and Right take precedence over Start and End.
                int all = Margin("layout_margin", 0);
                m.SetMargins(Margin("layout_marginLeft", Margin("layout_marginStart", all)), Margin("layout_marginTop", all),
                    Margin("layout_marginRight", Margin("layout_marginEnd", all)), Margin("layout_marginBottom", all));
            }
            var gravity = attrs.GetAttributeValue(AndroidNs, "layout_gravity");
            if (gravity != null) lp.LayoutGravity = ParseGravity(gravity);
            return lp;
        }

        internal static GravityFlags ParseGravity(string value)
        {
            GravityFlags g = 0;
            foreach (var part in value.Split('|'))
                if (Enum.TryParse<GravityFlags>(part.Replace("_", ""), true, out var flag)) g |= flag;
            return g;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
            internal GravityFlags LayoutGravity { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    /// <summary>The root of a window's view tree.</summary>
    internal sealed class DecorView : Android.Widget.FrameLayout
    {
        public DecorView(Window window, Context context) : base(context) { Window = window; }
        public Window Window { get; }
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        LayoutNoLimits = 512,
        Fullscreen = 1024,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = -2147483648,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
        ActionBar = 8,
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        /// <summary>
        /// Android's default dim amount is 1; here it starts at 0.
        /// </summary>
        public float DimAmount { get; set; }
    }

    /// <summary>An activity's or a dialog's window: a DecorView holding the content (id android:id/content).</summary>
    public class Window : Java.Lang.Object
    {
        readonly Activity activity;
        readonly Dialog dialog;
        readonly DecorView decor;

        internal Window(Activity activity) : this(activity, null) { }
        internal Window(Dialog dialog) : this(dialog.Context, dialog) { }
        Window(Context context, Dialog dialog)
        {
            this.activity = context as Activity;
            this.dialog = dialog;
            Context = context;
            decor = new DecorView(this, context);
            ContentParent = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            decor.AddView(ContentParent, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        internal bool IsActive => dialog != null ? dialog.IsShowing : activity != null && !activity.IsDestroyed;
        internal IBinder Token { get; } = new Binder();
        internal string Title { get; set; }

        public Context Context { get; }
        public View DecorView => decor;
        internal ViewGroup ContentParent { get; }
        public View CurrentFocus => decor.FocusOwner;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public Drawable Background { get; private set; }
        public Color StatusBarColor { get; set; }

        public void SetContentView(View view)
        {
            ContentParent.RemoveAllViews();
            // Android's Window.setContentView(View) always uses MatchParent for both sizes. This
            // stub keeps any layout parameters the view already has.
            ContentParent.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public View FindViewById(int id) => decor.FindViewById(id);
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public void SetBackgroundDrawableResource(int resId) => Background = Drawable.FromResource(resId);
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        /// <summary>
        /// Always true here. Unlike Android, it does not check the feature or whether content is
        /// already set.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManager Instance = new WindowManager();
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            var m = Resources.App.DisplayMetrics;
            outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels; outMetrics.Density = m.Density;
            outMetrics.DensityDpi = m.DensityDpi; outMetrics.ScaledDensity = m.ScaledDensity; outMetrics.Xdpi = m.Xdpi; outMetrics.Ydpi = m.Ydpi;
        }
        public void GetSize(Point outSize) { outSize.X = Resources.App.DisplayMetrics.WidthPixels; outSize.Y = Resources.App.DisplayMetrics.HeightPixels; }
        public int Width => Resources.App.DisplayMetrics.WidthPixels;
        public int Height => Resources.App.DisplayMetrics.HeightPixels;
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float x, y;
        MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y) { DownTime = downTime; EventTime = eventTime; Action = action; this.x = x; this.y = y; }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(downTime, eventTime, action, x, y);
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public long DownTime { get; }
        public long EventTime { get; }
        /// <summary>
        /// Raw coordinates equal the view-local ones here, because no view has an on-screen
        /// position. In Android, raw values are screen coordinates.
        /// </summary>
        public float RawX => x;
        public float RawY => y;
        public float GetX() => x;
        public float GetY() => y;
        public int PointerCount => 1;
        public void Recycle() { }
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
        Multiple = 2,
    }

    public enum Keycode
    {
        Unknown = 0,
        Back = 4,
        Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        Star = 17, Pound = 18,
        A = 29, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Comma = 55,
        Period = 56,
        Tab = 61,
        Space = 62,
        Enter = 66,
        Del = 67,
        Minus = 69,
        Equals = 70,
        Slash = 76,
        At = 77,
        Plus = 81,
        Menu = 82,
        Search = 84,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) : this(0, 0, action, code, 0) { }
        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat)
        {
            DownTime = downTime; EventTime = eventTime; Action = action; KeyCode = code; RepeatCount = repeat;
        }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public long DownTime { get; }
        public long EventTime { get; }
        public int RepeatCount { get; }
        public bool IsTracking { get; private set; }
        public bool IsCanceled { get; private set; }
        public void StartTracking() => IsTracking = true;
        internal KeyEvent Up() => new KeyEvent(DownTime, EventTime, KeyEventActions.Up, KeyCode, 0) { IsTracking = IsTracking };

        /// <summary>The character printed on the key (0 when it has none).</summary>
        public char DisplayLabel
        {
            get
            {
                var k = KeyCode;
                if (k >= Keycode.Num0 && k <= Keycode.Num9) return (char)('0' + (k - Keycode.Num0));
                if (k >= Keycode.A && k <= Keycode.Z) return (char)('A' + (k - Keycode.A));
                switch (k)
                {
                    case Keycode.Comma: return ',';
                    case Keycode.Period: return '.';
                    case Keycode.Space: return ' ';
                    case Keycode.Minus: return '-';
                    case Keycode.Plus: return '+';
                    case Keycode.Star: return '*';
                    case Keycode.Pound: return '#';
                    case Keycode.Slash: return '/';
                    case Keycode.At: return '@';
                    case Keycode.Equals: return '=';
                    default: return '\0';
                }
            }
        }

        /// <summary>
        /// Enter and Tab give 0 here, where Android's virtual key map gives '\n' and '\t'. No meta
        /// state is ever applied, so letters always come out lowercase.
        /// </summary>
        public int UnicodeChar => char.ToLowerInvariant(DisplayLabel);
    }

    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8,
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        Drawable Icon { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        View ActionView { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetActionView(View view);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
        void RemoveItem(int id);
        bool HasVisibleItems { get; }
    }

    /// <summary>An activity's options menu; each item, when selected, goes to the activity and its fragments.</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();
        public Menu(Activity owner) { Owner = owner; }
        public Activity Owner { get; }
        public IReadOnlyList<MenuItem> Items => items;
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order, title);
            // Items stay in insertion order; Android sorts them by the order argument.
            items.Add(item);
            return item;
        }
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => items[index];
        public int Size() => items.Count;
        public void Clear() => items.Clear();
        /// <summary>
        /// Every item with this id is removed; Android removes only the first match.
        /// </summary>
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public bool HasVisibleItems => items.Any(i => i.IsVisible);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        string title;
        public MenuItem(Menu menu, int groupId, int itemId, int order, string title) { Menu = menu; GroupId = groupId; ItemId = itemId; Order = order; this.title = title; }
        public Menu Menu { get; }
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title => title;
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(title);
        public Drawable Icon { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public bool IsChecked { get; private set; }
        public View ActionView { get; private set; }
        public ShowAsAction ShowAsAction { get; private set; }
        public IMenuItem SetTitle(string value) { title = value; return this; }
        public IMenuItem SetTitle(int value) { title = Resources.App.GetString(value); return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = Drawable.FromResource(iconRes); return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) => ShowAsAction = actionEnum;
        public override string ToString() => title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { Context = context; }
        public Context Context { get; }

        /// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            System.Xml.Linq.XNamespace android = View.AndroidNs;
            // Descendants also finds a submenu's items, so they land flat in this menu. Groups and
            // any attribute other than id, title, icon and visible are not read.
            foreach (var e in ResourceTable.LoadXml(menuRes).Root.Descendants("item"))
            {
                var item = menu.Add(0, ResourceTable.ParseReference((string)e.Attribute(android + "id")), 0, ResourceTable.Resolve((string)e.Attribute(android + "title") ?? string.Empty));
                var icon = (string)e.Attribute(android + "icon");
                if (icon != null) item.SetIcon(ResourceTable.ParseReference(icon));
                if ((string)e.Attribute(android + "visible") == "false") item.SetVisible(false);
            }
        }
    }
}
