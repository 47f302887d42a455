// Stand-in for Android.App: Application, Activity (its lifecycle run by AndroidPlatform), Service, Dialog and
// AlertDialog, and the attributes that describe components.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool Debuggable { get; set; }
        public bool AllowBackup { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Application : ContextWrapper
    {
        public Application() : base((Context)null) { }
        protected Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>The application object (a plain one until the app's own is created).</summary>
        public static Context Context => AndroidPlatform.Application;

        public static System.Threading.SynchronizationContext SynchronizationContext => Looper.MainLooper.SynchronizationContext;

        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base((Context)null) { }
        protected Service(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Application Application => (Application)Application.Context;
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public void StopSelf() => AndroidPlatform.StopService(new Intent(this, GetType()));
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0,
        Redelivery = 1,
        Retry = 2,
    }

    public class Activity : ContextWrapper
    {
        internal enum State { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

        internal State LifecycleState = State.Initialized;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<(int RequestCode, Result ResultCode, Intent Data)> PendingResults = new List<(int, Result, Intent)>();
        internal readonly Menu OptionsMenu;
        LayoutInflater inflater;
        Window window;

        public Activity() : base((Context)null) { OptionsMenu = new Menu(this); }
        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { OptionsMenu = new Menu(this); }

        internal void AttachTo(Application application, Intent intent)
        {
            Attach(application);
            Intent = intent;
            window = new Window(this);
        }

        public Intent Intent { get; set; }
        public FragmentManager FragmentManager { get; } = new FragmentManager();
        public Application Application => (Application)Application.Context;
        public Window Window => window ??= new Window(this);
        public IWindowManager WindowManager => Android.Views.WindowManager.Instance;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => LifecycleState == State.Destroyed;
        /// <summary>
        /// This stub always answers false; on Android this is true while the activity is being torn
        /// down to be recreated for a configuration change.
        /// </summary>
        public bool IsChangingConfigurations => false;
        /// <summary>
        /// Here the requested orientation is only stored and nothing rotates or reconfigures,
        /// whereas on Android setting it asks the system to change the screen's orientation.
        /// </summary>
        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public View CurrentFocus => Window.CurrentFocus;
        public virtual LayoutInflater LayoutInflater => (LayoutInflater)GetSystemService(LayoutInflaterService);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public override Resources Resources => base.Resources;

        string title;
        public string Title
        {
            get => title;
            set { title = value; OnTitleChanged(value); }
        }

        internal virtual void OnTitleChanged(string value) { }

        public override Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService)
                return inflater ??= ((LayoutInflater)base.GetSystemService(name)).CloneInContext(this);
            return base.GetSystemService(name);
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        // The activity manager (AndroidPlatform) drives the lifecycle through these.
        internal virtual void PerformCreate(Bundle state) { OnCreate(state); LifecycleState = State.Created; }
        internal virtual void PerformStart() { OnStart(); LifecycleState = State.Started; }
        internal void PerformRestart() => OnRestart();
        internal void PerformPostCreate(Bundle state) => OnPostCreate(state);
        internal virtual void PerformResume() { OnResume(); LifecycleState = State.Resumed; OnPostResume(); }
        internal virtual void PerformPause() { OnPause(); LifecycleState = State.Paused; }
        internal virtual void PerformStop() { OnStop(); LifecycleState = State.Stopped; }
        internal virtual void PerformDestroy() { OnDestroy(); LifecycleState = State.Destroyed; }
        internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, Window.ContentParent, false));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.SetContentView(view); }
        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else Looper.MainLooper.Post(action);
        }

        public override void StartActivity(Intent intent) => AndroidPlatform.StartActivity(this, intent, -1, null);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidPlatform.StartActivity(this, intent, requestCode, null);
        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void SetResult([GeneratedEnum] Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() => AndroidPlatform.Finish(this);
        public void FinishAffinity() => AndroidPlatform.FinishAll();

        /// <summary>
        /// No prompt is shown in this stub: every permission asked for is reported Granted in a
        /// later main-looper callback, whereas Android asks the user and may report some as denied.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            e.StartTracking();
            return true;
        }

        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back || !e.IsTracking || e.IsCanceled) return false;
            OnBackPressed();
            return true;
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);
        /// <summary>A menu item selected: the activity first (then, for a FragmentActivity, its fragments).</summary>
        internal virtual bool PerformOptionsItemSelected(IMenuItem item) => OnMenuItemSelected(0, item);

        public virtual void InvalidateOptionsMenu() => Looper.MainLooper.Post(BuildOptionsMenu);

        /// <summary>Asks the activity (and its fragments) for the options menu, as Android does when it is shown.</summary>
        internal virtual void BuildOptionsMenu()
        {
            if (IsDestroyed) return;
            OptionsMenu.Clear();
            if (OnCreateOptionsMenu(OptionsMenu))
                OnPrepareOptionsMenu(OptionsMenu);
            OnOptionsMenuBuilt();
        }

        internal virtual void OnOptionsMenuBuilt() { }
    }

    /// <summary>A window of its own over the activity; AndroidPlatform.Dialogs lists those showing.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnCancelListener cancelListener;
        IDialogInterfaceOnDismissListener dismissListener;
        bool created;

        public Dialog(Context context) : this(context, 0) { }
        protected Dialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { Window = new Window(this); }
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context, 0) { Cancelable = cancelable; this.cancelListener = cancelListener; }
        protected Dialog(Context context, bool cancelable, EventHandler cancelHandler) : this(context, 0) { Cancelable = cancelable; if (cancelHandler != null) CancelEvent += cancelHandler; }
        /// <summary>
        /// The theme id is ignored in this stub, whereas Android applies that theme to the dialog's
        /// window.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context;
            Window = new Window(this);
        }

        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        internal bool Cancelable { get; private set; } = true;
        public Activity OwnerActivity => Context as Activity;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;
        public event EventHandler ShowEvent;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }

        public void Create()
        {
            if (created) return;
            created = true;
            OnCreate(null);
        }

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, Window.ContentParent, false));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual void SetTitle(string title) => Window.Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// This stub has no touch-outside handling, so false does nothing; true only makes the
        /// dialog cancelable, which Android also does besides closing it on an outside touch.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { if (cancel) Cancelable = true; }
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        public virtual void Show()
        {
            AndroidPlatform.OnUiThread(() =>
            {
                if (IsShowing) return;
                Create();
                OnStart();
                IsShowing = true;
                AndroidPlatform.AddDialog(this);
                ShowEvent?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Hide() => AndroidPlatform.OnUiThread(() => { if (IsShowing) { IsShowing = false; AndroidPlatform.RemoveDialog(this); } });

        public virtual void Dismiss()
        {
            AndroidPlatform.OnUiThread(() =>
            {
                if (!IsShowing) return;
                IsShowing = false;
                AndroidPlatform.RemoveDialog(this);
                OnStop();
                dismissListener?.OnDismiss(this);
                DismissEvent?.Invoke(this, EventArgs.Empty);
            });
        }

        public virtual void Cancel()
        {
            AndroidPlatform.OnUiThread(() =>
            {
                cancelListener?.OnCancel(this);
                CancelEvent?.Invoke(this, EventArgs.Empty);
                Dismiss();
            });
        }

        public virtual void OnBackPressed()
        {
            if (Cancelable) Cancel();
        }
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Neutral = -3,
        Positive = -1,
    }

    /// <summary>A dialog of title, message, items or a view, and up to three buttons. Its content is a view tree
    /// like any other: title and message are TextViews (ids android:id/title and android:id/message), items a
    /// ListView, the buttons Buttons (android:id/button1, 2, 3: positive, negative, neutral).</summary>
    public class AlertDialog : Dialog
    {
        readonly Builder.Spec spec;

        protected AlertDialog(Context context) : base(context) { spec = new Builder.Spec(); }
        AlertDialog(Context context, Builder.Spec spec) : base(context)
        {
            this.spec = spec;
            SetCancelable(spec.Cancelable);
            if (spec.OnCancel != null) SetOnCancelListener(spec.OnCancel);
            if (spec.OnDismiss != null) SetOnDismissListener(spec.OnDismiss);
        }

        public override void SetTitle(string title) { spec.Title = title; if (titleView != null) titleView.Text = title; }
        public void SetMessage(string message) { spec.Message = message; if (messageView != null) messageView.Text = message; }
        public void SetView(View view) => spec.View = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => spec.Buttons[(DialogButtonType)whichButton] = (text, handler, null);
        public Button GetButton(int whichButton) => buttons.TryGetValue((DialogButtonType)whichButton, out var b) ? b : null;
        public ListView ListView { get; private set; }

        TextView titleView, messageView;
        readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            var context = Context;
            var content = new LinearLayout(context) { Orientation = Android.Widget.Orientation.Vertical };
            titleView = new TextView(context) { Id = Android.Resource.Id.Title, Text = spec.Title };
            titleView.Visibility = string.IsNullOrEmpty(spec.Title) ? ViewStates.Gone : ViewStates.Visible;
            content.AddView(titleView);
            messageView = new TextView(context) { Id = Android.Resource.Id.Message, Text = spec.Message };
            messageView.Visibility = string.IsNullOrEmpty(spec.Message) ? ViewStates.Gone : ViewStates.Visible;
            content.AddView(messageView);
            if (spec.Items != null)
            {
                ListView = new ListView(context) { Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItem1, spec.Items) };
                ListView.ItemClick += (s, e) =>
                {
                    spec.ItemsHandler?.Invoke(this, new DialogClickEventArgs(e.Position));
                    spec.ItemsListener?.OnClick(this, e.Position);
                    Dismiss();
                };
                content.AddView(ListView);
            }
            if (spec.View != null)
                content.AddView(spec.View);
            var bar = new LinearLayout(context) { Orientation = Android.Widget.Orientation.Horizontal };
            foreach (var (type, id) in new[] { (DialogButtonType.Neutral, Android.Resource.Id.Button3), (DialogButtonType.Negative, Android.Resource.Id.Button2), (DialogButtonType.Positive, Android.Resource.Id.Button1) })
            {
                if (!spec.Buttons.TryGetValue(type, out var b)) continue;
                var button = new Button(context) { Id = id, Text = b.Text };
                button.Click += (s, e) =>
                {
                    b.Handler?.Invoke(this, new DialogClickEventArgs((int)type));
                    b.Listener?.OnClick(this, (int)type);
                    Dismiss();
                };
                buttons[type] = button;
                bar.AddView(button);
            }
            content.AddView(bar);
            Window.SetContentView(content);
        }

        public class Builder : Java.Lang.Object
        {
            internal sealed class Spec
            {
                public string Title, Message;
                public string[] Items;
                public EventHandler<DialogClickEventArgs> ItemsHandler;
                public IDialogInterfaceOnClickListener ItemsListener;
                public View View;
                public bool Cancelable = true;
                public IDialogInterfaceOnCancelListener OnCancel;
                public IDialogInterfaceOnDismissListener OnDismiss;
                public readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler, IDialogInterfaceOnClickListener Listener)> Buttons =
                    new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)>();
            }

            readonly Spec spec = new Spec();

            public Builder(Context context) { Context = context; }
            /// <summary>
            /// The theme id is ignored here, unlike Android, whose builder styles the dialog it
            /// creates with it.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context { get; }

            public Builder SetTitle(string title) { spec.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(Context.GetString(titleId));
            public Builder SetMessage(string message) { spec.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(Context.GetString(messageId));
            public Builder SetView(View view) { spec.View = view; return this; }
            public Builder SetCancelable(bool cancelable) { spec.Cancelable = cancelable; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { spec.OnCancel = listener; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { spec.OnDismiss = listener; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { spec.Items = items; spec.ItemsHandler = handler; return this; }
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) { spec.Items = items; spec.ItemsListener = listener; return this; }
            Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)
            {
                spec.Buttons[type] = (text, handler, listener);
                return this;
            }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler, null);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Positive, text, null, listener);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler, null);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Negative, text, null, listener);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler, null);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Neutral, text, null, listener);
            public AlertDialog Create() => new AlertDialog(Context, spec);
            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
