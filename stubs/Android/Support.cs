// Stand-in for the Android support libraries the app uses: fragments with their manager, transactions and back
// stack (Android.Support.V4.App), AppCompatActivity with its toolbar action bar and drawer toggle
// (Android.Support.V7.App), DrawerLayout, NestedScrollView, SwipeRefreshLayout, Toolbar, Snackbar, and the
// compat helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;
    public class Fragment : Java.Lang.Object
    {
        internal enum FState { Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4 }

        internal FState State;
        internal FragmentManager Manager;
        internal int ContainerId;
        internal bool Added;
        internal bool Hidden;
        internal int BackStackNesting;
        bool hasOptionsMenu;

        public Fragment() { }
        protected Fragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public FragmentActivity Activity => Manager?.Host;
        public Context Context => Activity;
        public View View { get; private set; }
        public FragmentManager FragmentManager => Manager;
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => ContainerId;
        public bool RetainInstance { get; set; }
        public bool UserVisibleHint { get; set; } = true;
        public bool IsAdded => Manager != null && Added;
        public bool IsHidden => Hidden;
        public bool IsResumed => State == FState.Resumed;
        public bool IsRemoving { get; internal set; }
        /// <summary>
        /// This stub always gives false. On Android it is true after a transaction has detached the
        /// fragment.
        /// </summary>
        public bool IsDetached => false;
        public bool IsVisible => IsAdded && !Hidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;
        public Resources Resources => Activity?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to Activity");
        public LayoutInflater LayoutInflater => OnGetLayoutInflater(null);

        public bool HasOptionsMenu
        {
            get => hasOptionsMenu;
            set
            {
                if (hasOptionsMenu == value) return;
                hasOptionsMenu = value;
                if (IsAdded && !Hidden) Activity?.InvalidateOptionsMenu();
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public virtual void OnAttach(Context context) { }
        [Obsolete] public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) => LayoutInflater.From(Activity);
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void StartActivity(Intent intent) => StartActivityForResult(intent, -1);
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            if (Activity == null) throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to Activity");
            Activity.StartActivityFromFragment(this, intent, requestCode);
        }

        /// <summary>
        /// Every permission is reported as granted on the next main-looper turn, without any
        /// prompt. On Android the system asks the user and passes back their actual choices.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));

        // The fragment manager moves the fragment through its states with these.
        internal virtual void PerformCreateView(ViewGroup container)
        {
            var inflater = OnGetLayoutInflater(null);
            View = OnCreateView(inflater, container, null);
            if (View != null)
            {
                if (container != null)
                {
                    if (View.Parent is ViewGroup old) old.RemoveView(View);
                    container.AddView(View);
                }
                if (Hidden) View.Visibility = ViewStates.Gone;
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
        }

        internal virtual void PerformStart() => OnStart();
        internal virtual void PerformStop() => OnStop();

        internal virtual void PerformDestroyView()
        {
            OnDestroyView();
            if (View?.Parent is ViewGroup parent) parent.RemoveView(View);
            View = null;
        }

        public override string ToString() => GetType().Name + (Tag != null ? " " + Tag : string.Empty);
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        bool destroyingView;

        public DialogFragment() { }
        protected DialogFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;
        public bool Cancelable { get; set; } = true;
        public int Style { get; private set; }
        public int Theme { get; private set; }

        public void SetStyle(int style, int theme) { Style = style; Theme = theme; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, Theme);

        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            if (!ShowsDialog) return base.OnGetLayoutInflater(savedInstanceState);
            Dialog = OnCreateDialog(savedInstanceState);
            return LayoutInflater.From(Dialog.Context);
        }

        internal override void PerformCreateView(ViewGroup container)
        {
            base.PerformCreateView(ShowsDialog ? null : container);
            if (!ShowsDialog || Dialog == null) return;
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(Cancelable);
            Dialog.SetOnCancelListener(this);
            Dialog.SetOnDismissListener(this);
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            Dialog?.Show();
        }

        internal override void PerformStop()
        {
            base.PerformStop();
            Dialog?.Hide();
        }

        internal override void PerformDestroyView()
        {
            base.PerformDestroyView();
            if (Dialog == null) return;
            destroyingView = true;
            Dialog.Dismiss();
            destroyingView = false;
            Dialog = null;
        }

        public virtual void OnCancel(IDialogInterface dialog) { }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!destroyingView) DismissInternal();
        }

        public void Show(FragmentManager manager, string tag)
        {
            ShowsDialog = true;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            ShowsDialog = true;
            return transaction.Add(this, tag).Commit();
        }

        public virtual void Dismiss() => DismissInternal();
        public virtual void DismissAllowingStateLoss() => DismissInternal();

        void DismissInternal()
        {
            var manager = Manager;
            if (manager == null || !Added) return;
            manager.BeginTransaction().Remove(this).Commit();
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        readonly List<Fragment> requestFragments = new List<Fragment>();

        public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }
        protected FragmentActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { SupportFragmentManager = new FragmentManager(this); }

        public FragmentManager SupportFragmentManager { get; }

        internal override void PerformCreate(Bundle state) { base.PerformCreate(state); SupportFragmentManager.Dispatch(Fragment.FState.Created); }
        internal override void PerformStart()
        {
            base.PerformStart();
            SupportFragmentManager.Dispatch(Fragment.FState.ActivityCreated);
            SupportFragmentManager.Dispatch(Fragment.FState.Started);
        }
        internal override void PerformResume() { base.PerformResume(); SupportFragmentManager.Dispatch(Fragment.FState.Resumed); }
        internal override void PerformPause() { SupportFragmentManager.Dispatch(Fragment.FState.Started); base.PerformPause(); }
        internal override void PerformStop() { SupportFragmentManager.Dispatch(Fragment.FState.ActivityCreated); base.PerformStop(); }
        internal override void PerformDestroy() { SupportFragmentManager.Dispatch(Fragment.FState.Initializing); SupportFragmentManager.IsDestroyed = true; base.PerformDestroy(); }

        /// <summary>Back pops the fragment back stack first.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }

        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            if (requestCode == -1)
            {
                StartActivityForResult(intent, -1);
                return;
            }
            requestFragments.Add(fragment);
            // A request code above 16 bits is silently masked here. Android throws
            // IllegalArgumentException for such a code. The list of requesting fragments also only
            // grows, whereas Android frees the slot once the result arrives.
            StartActivityForResult(intent, (requestFragments.Count << 16) + (requestCode & 0xffff));
        }

        /// <summary>Hands a result to the fragment that asked for it.</summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            int index = (requestCode >> 16) - 1;
            if (index >= 0 && index < requestFragments.Count)
                requestFragments[index].OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
        }

        IEnumerable<Fragment> MenuFragments => SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu && !f.Hidden && f.State >= Fragment.FState.Created).ToList();

        internal override void BuildOptionsMenu()
        {
            if (IsDestroyed) return;
            OptionsMenu.Clear();
            bool show = OnCreateOptionsMenu(OptionsMenu);
            foreach (var f in MenuFragments) f.OnCreateOptionsMenu(OptionsMenu, MenuInflater);
            if (show) OnPrepareOptionsMenu(OptionsMenu);
            foreach (var f in MenuFragments) f.OnPrepareOptionsMenu(OptionsMenu);
            OnOptionsMenuBuilt();
        }

        internal override bool PerformOptionsItemSelected(IMenuItem item) =>
            base.PerformOptionsItemSelected(item) || MenuFragments.Any(f => f.OnOptionsItemSelected(item));
    }

    public interface IBackStackEntry
    {
        int Id { get; }
        string Name { get; }
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Add(Fragment fragment, string tag);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Remove(Fragment fragment);
        public abstract FragmentTransaction Hide(Fragment fragment);
        public abstract FragmentTransaction Show(Fragment fragment);
        public abstract FragmentTransaction AddToBackStack(string name);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit);
        public abstract FragmentTransaction SetTransition(int transit);
        public abstract FragmentTransaction SetReorderingAllowed(bool reorderingAllowed);
        public abstract bool IsEmpty { get; }
        public abstract int Commit();
        public abstract int CommitAllowingStateLoss();
        public abstract void CommitNow();
        public abstract void CommitNowAllowingStateLoss();
    }

    /// <summary>The fragments of one activity: transactions run on the UI thread (Commit posts them, as Android
    /// does); the back stack keeps each committed transaction that was added to it, and popping undoes it.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        enum Cmd { Add, Replace, Remove, Hide, Show }

        sealed class Op
        {
            public Cmd Cmd;
            public Fragment Fragment;
            public int ContainerId;
            public string Tag;
            public List<Fragment> Removed = new List<Fragment>();
        }

        sealed class Record : FragmentTransaction, IBackStackEntry
        {
            readonly FragmentManager manager;
            public readonly List<Op> Ops = new List<Op>();
            public bool ToBackStack;
            public bool Committed;
            public int Index = -1;
            public Record(FragmentManager manager) { this.manager = manager; }
            public int Id => Index;
            public string Name { get; private set; }
            FragmentTransaction Do(Cmd cmd, Fragment f, int container = 0, string tag = null)
            {
                Ops.Add(new Op { Cmd = cmd, Fragment = f, ContainerId = container, Tag = tag });
                return this;
            }
            public override FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(Cmd.Add, fragment, containerViewId);
            public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(Cmd.Add, fragment, containerViewId, tag);
            public override FragmentTransaction Add(Fragment fragment, string tag) => Do(Cmd.Add, fragment, 0, tag);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(Cmd.Replace, fragment, containerViewId);
            public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(Cmd.Replace, fragment, containerViewId, tag);
            public override FragmentTransaction Remove(Fragment fragment) => Do(Cmd.Remove, fragment);
            public override FragmentTransaction Hide(Fragment fragment) => Do(Cmd.Hide, fragment);
            public override FragmentTransaction Show(Fragment fragment) => Do(Cmd.Show, fragment);
            public override FragmentTransaction AddToBackStack(string name) { ToBackStack = true; Name = name; return this; }
            /// <summary>
            /// The animation, transition and reordering settings below are ignored, so fragment
            /// changes here are never animated or reordered.
            /// </summary>
            public override FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
            public override FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
            public override FragmentTransaction SetTransition(int transit) => this;
            public override FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;
            public override bool IsEmpty => Ops.Count == 0;
            public override int Commit()
            {
                if (Committed) throw new Java.Lang.IllegalStateException("commit already called");
                Committed = true;
                manager.Enqueue(this);
                // At commit time Index is still -1, because it is only assigned when the
                // transaction runs. Android assigns the back-stack id at commit, so it returns a
                // non-negative id at once for a back-stack transaction.
                return Index;
            }
            public override int CommitAllowingStateLoss() => Commit();
            /// <summary>
            /// Android's CommitNow throws IllegalStateException if AddToBackStack was called and
            /// also rejects a second commit. This stub does neither: it runs the transaction at
            /// once and keeps it on the back stack.
            /// </summary>
            public override void CommitNow() { Committed = true; manager.Run(this); }
            public override void CommitNowAllowingStateLoss() => CommitNow();
        }

        readonly List<Fragment> added = new List<Fragment>();
        readonly List<Fragment> active = new List<Fragment>();
        readonly List<Record> backStack = new List<Record>();
        readonly List<Record> pending = new List<Record>();
        readonly List<IOnBackStackChangedListener> backStackListeners = new List<IOnBackStackChangedListener>();
        Fragment.FState hostState;
        int nextIndex;

        internal FragmentManager(FragmentActivity host) { Host = host; }
        internal FragmentActivity Host { get; }

        public bool IsDestroyed { get; internal set; }
        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;
        public IBackStackEntry GetBackStackEntryAt(int index) => backStack[index];
        public FragmentTransaction BeginTransaction() => new Record(this);

        public Fragment FindFragmentById(int id) =>
            added.LastOrDefault(f => f.ContainerId == id) ?? active.LastOrDefault(f => f.ContainerId == id);

        public Fragment FindFragmentByTag(string tag) =>
            tag == null ? null : added.LastOrDefault(f => f.Tag == tag) ?? active.LastOrDefault(f => f.Tag == tag);

        public event EventHandler BackStackChanged;
        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => backStackListeners.Add(listener);
        public void RemoveOnBackStackChangedListener(IOnBackStackChangedListener listener) => backStackListeners.Remove(listener);

        public interface IOnBackStackChangedListener { void OnBackStackChanged(); }

        void Enqueue(Record record)
        {
            lock (pending) pending.Add(record);
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
        }

        /// <summary>Runs the committed transactions not yet run; true when there were some.</summary>
        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                Record next;
                lock (pending)
                {
                    if (pending.Count == 0) return any;
                    next = pending[0];
                    pending.RemoveAt(0);
                }
                Run(next);
                any = true;
            }
        }

        void Run(Record record)
        {
            if (IsDestroyed) return;
            if (record.ToBackStack)
            {
                record.Index = nextIndex++;
                foreach (var op in record.Ops) op.Fragment.BackStackNesting++;
                foreach (var f in record.Ops.Where(o => o.Cmd == Cmd.Replace).SelectMany(o => added.Where(a => a.ContainerId == o.ContainerId)).Distinct())
                    f.BackStackNesting++;
            }
            foreach (var op in record.Ops)
            {
                var f = op.Fragment;
                switch (op.Cmd)
                {
                    case Cmd.Add:
                        f.ContainerId = op.ContainerId;
                        if (op.Tag != null) f.Tag = op.Tag;
                        AddFragment(f);
                        break;
                    case Cmd.Replace:
                        f.ContainerId = op.ContainerId;
                        if (op.Tag != null) f.Tag = op.Tag;
                        foreach (var old in added.Where(a => a.ContainerId == op.ContainerId && a != f).ToList())
                        {
                            op.Removed.Add(old);
                            RemoveFragment(old);
                        }
                        if (!added.Contains(f)) AddFragment(f);
                        break;
                    case Cmd.Remove:
                        RemoveFragment(f);
                        break;
                    case Cmd.Hide:
                        SetHidden(f, true);
                        break;
                    case Cmd.Show:
                        SetHidden(f, false);
                        break;
                }
            }
            if (record.ToBackStack)
            {
                backStack.Add(record);
                BackStackChangedNow();
            }
        }

        void AddFragment(Fragment f)
        {
            if (added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
            if (f.Manager != null && f.Manager != this) throw new Java.Lang.IllegalStateException("Fragment already active in another manager: " + f);
            f.Manager = this;
            f.Added = true;
            f.IsRemoving = false;
            added.Add(f);
            if (!active.Contains(f)) active.Add(f);
            MoveToState(f, hostState);
            if (f.HasOptionsMenu) Host.InvalidateOptionsMenu();
        }

        void RemoveFragment(Fragment f)
        {
            if (!added.Remove(f)) return;
            f.Added = false;
            f.IsRemoving = true;
            bool kept = f.BackStackNesting > 0;
            MoveToState(f, kept ? Fragment.FState.Created : Fragment.FState.Initializing);
            if (!kept)
            {
                active.Remove(f);
                f.Manager = null;
            }
            if (f.HasOptionsMenu) Host.InvalidateOptionsMenu();
        }

        void SetHidden(Fragment f, bool hidden)
        {
            if (f.Hidden == hidden) return;
            f.Hidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        void BackStackChangedNow()
        {
            foreach (var l in backStackListeners.ToList()) l.OnBackStackChanged();
            BackStackChanged?.Invoke(this, EventArgs.Empty);
        }

        public void PopBackStack() => Looper.MainLooper.Post(() => PopBackStackImmediate());
        public void PopBackStack(string name, int flags) => Looper.MainLooper.Post(() => PopBackStackImmediate(name, flags));

        public bool PopBackStackImmediate() => PopBackStackImmediate(null, 0);

        /// <summary>Without a name: pops the top entry, or all with the inclusive flag. With a name: pops the
        /// entries above the last one of that name (and that one too with the inclusive flag).</summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            int last;
            if (name == null)
                last = (flags & PopBackStackInclusive) != 0 ? 0 : backStack.Count - 1;
            else
            {
                last = backStack.FindLastIndex(r => r.Name == name);
                if (last < 0) return false;
                if ((flags & PopBackStackInclusive) != 0)
                    while (last > 0 && backStack[last - 1].Name == name) last--;
                else
                    last++;
            }
            if (last < 0 || last >= backStack.Count) return false;
            while (backStack.Count > last)
            {
                var record = backStack[backStack.Count - 1];
                backStack.RemoveAt(backStack.Count - 1);
                Undo(record);
            }
            BackStackChangedNow();
            return true;
        }

        void Undo(Record record)
        {
            foreach (var op in record.Ops) op.Fragment.BackStackNesting--;
            foreach (var f in record.Ops.SelectMany(o => o.Removed).Distinct()) f.BackStackNesting--;
            for (int i = record.Ops.Count - 1; i >= 0; i--)
            {
                var op = record.Ops[i];
                switch (op.Cmd)
                {
                    case Cmd.Add:
                        RemoveFragment(op.Fragment);
                        break;
                    case Cmd.Replace:
                        RemoveFragment(op.Fragment);
                        foreach (var old in op.Removed) if (!added.Contains(old)) AddFragment(old);
                        break;
                    case Cmd.Remove:
                        if (!added.Contains(op.Fragment)) AddFragment(op.Fragment);
                        break;
                    case Cmd.Hide:
                        SetHidden(op.Fragment, false);
                        break;
                    case Cmd.Show:
                        SetHidden(op.Fragment, true);
                        break;
                }
            }
            foreach (var f in record.Ops.Select(o => o.Fragment).Concat(record.Ops.SelectMany(o => o.Removed)).Distinct())
                if (!f.Added && f.BackStackNesting <= 0 && f.State == Fragment.FState.Created)
                {
                    MoveToState(f, Fragment.FState.Initializing);
                    active.Remove(f);
                    f.Manager = null;
                }
        }

        internal void Dispatch(Fragment.FState state)
        {
            hostState = state;
            if (state >= Fragment.FState.ActivityCreated) ExecutePendingTransactions();
            foreach (var f in added.ToList()) MoveToState(f, state);
            if (state == Fragment.FState.Initializing)
                foreach (var f in active.ToList()) MoveToState(f, state);
        }

        void MoveToState(Fragment f, Fragment.FState target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case Fragment.FState.Initializing:
                        f.Manager = this;
#pragma warning disable CS0612
                        f.OnAttach(Host);
#pragma warning restore CS0612
                        f.OnAttach((Context)Host);
                        f.OnCreate(null);
                        f.State = Fragment.FState.Created;
                        break;
                    case Fragment.FState.Created:
                        ViewGroup container = null;
                        if (f.ContainerId != 0 && !(f is DialogFragment d && d.ShowsDialog))
                            container = Host.FindViewById(f.ContainerId) as ViewGroup
                                ?? throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{f.ContainerId:x} ({ResourceTable.Name(f.ContainerId)}) for fragment {f}");
                        f.PerformCreateView(container);
                        f.State = Fragment.FState.ActivityCreated;
                        break;
                    case Fragment.FState.ActivityCreated:
                        f.PerformStart();
                        f.State = Fragment.FState.Started;
                        break;
                    case Fragment.FState.Started:
                        f.OnResume();
                        f.State = Fragment.FState.Resumed;
                        break;
                }
            }
            while (f.State > target)
            {
                switch (f.State)
                {
                    case Fragment.FState.Resumed:
                        f.OnPause();
                        f.State = Fragment.FState.Started;
                        break;
                    case Fragment.FState.Started:
                        f.PerformStop();
                        f.State = Fragment.FState.ActivityCreated;
                        break;
                    case Fragment.FState.ActivityCreated:
                        f.PerformDestroyView();
                        f.State = Fragment.FState.Created;
                        break;
                    case Fragment.FState.Created:
                        f.OnDestroy();
                        f.OnDetach();
                        f.State = Fragment.FState.Initializing;
                        break;
                }
            }
        }
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// This stub always gives false. Android gives true after the user has denied the
        /// permission without choosing not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }
}

namespace Android.Support.V4.Content
{
    using View = Android.Views.View;
    public static class ContextCompat
    {
        /// <summary>
        /// This stub always reports the permission as granted. Android checks whether the app
        /// actually holds it.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static int GetColor(Context context, int id) => ResourceTable.GetColor(id);
        public static Drawable GetDrawable(Context context, int id) => Drawable.FromResource(id);
        public static ColorStateList GetColorStateList(Context context, int id) => ColorStateList.ValueOf(new Color(ResourceTable.GetColor(id)));
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The URI here is built straight from the file's absolute path. Android's FileProvider
        /// maps the file through the paths configured for that authority and throws when the file
        /// lies outside all of them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + file.AbsolutePath.TrimStart('/'));
    }
}

namespace Android.Support.V4.View
{
    using View = Android.Views.View;
    public static class GravityCompat
    {
        public const int Start = 8388611;
        public const int End = 8388613;
    }
}

namespace Android.Support.V4.Widget
{
    using View = Android.Views.View;
    /// <summary>A layout whose children with a layout_gravity of start/left/end/right are drawers, open or closed.</summary>
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;

        readonly HashSet<View> open = new HashSet<View>();
        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int DrawerLockMode { get; private set; }
        internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, int gravity) : base(width, height) { Gravity = gravity; }
            public int Gravity { get => (int)LayoutGravity; set => LayoutGravity = (GravityFlags)value; }
        }

        static bool IsDrawer(View v) => ((int)(v.LayoutParameters?.LayoutGravity ?? 0) & 7) != 0;

        View DrawerFor(int gravity)
        {
            bool end = (gravity & 7) == 5;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (!IsDrawer(child)) continue;
                if (((int)child.LayoutParameters.LayoutGravity & 7) == 5 == end) return child;
            }
            return null;
        }

        public void SetDrawerLockMode(int lockMode) => DrawerLockMode = lockMode;
        /// <summary>
        /// The edge gravity is ignored and one lock mode covers every drawer. Android keeps a
        /// separate lock mode for each edge.
        /// </summary>
        public void SetDrawerLockMode(int lockMode, int edgeGravity) => DrawerLockMode = lockMode;
        /// <summary>
        /// This does nothing. Android draws the given drawable as the drawer's shadow.
        /// </summary>
        public void SetDrawerShadow(int resId, int gravity) { }
        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);
        public void RemoveDrawerListener(IDrawerListener listener) => listeners.Remove(listener);

        public bool IsDrawerOpen(View drawer) => open.Contains(drawer);
        public bool IsDrawerOpen(int gravity) => DrawerFor(gravity) is View d && open.Contains(d);
        /// <summary>
        /// Android also gives true while the drawer is sliding, so it is partly visible. Here
        /// opening and closing are instant, so this matches IsDrawerOpen.
        /// </summary>
        public bool IsDrawerVisible(View drawer) => IsDrawerOpen(drawer);
        public void OpenDrawer(int gravity) => OpenDrawer(DrawerFor(gravity) ?? throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + gravity));
        public void CloseDrawer(int gravity) => CloseDrawer(DrawerFor(gravity) ?? throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + gravity));

        /// <summary>
        /// The drawer opens instantly, and only OnDrawerOpened and DrawerOpened are raised. Android
        /// animates the drawer, calling OnDrawerSlide and OnDrawerStateChanged along the way.
        /// </summary>
        public void OpenDrawer(View drawer)
        {
            if (!open.Add(drawer)) return;
            foreach (var l in listeners.ToList()) l.OnDrawerOpened(drawer);
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer));
        }

        public void CloseDrawer(View drawer)
        {
            if (!open.Remove(drawer)) return;
            foreach (var l in listeners.ToList()) l.OnDrawerClosed(drawer);
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer));
        }

        public void CloseDrawers()
        {
            foreach (var d in open.ToList()) CloseDrawer(d);
        }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ScrollY { get; private set; }
        /// <summary>
        /// The downward scroll position is int.MaxValue here and is not clamped to the content
        /// height as Android clamps it. Example: a full scroll down reads back as 2147483647.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollY = direction == FocusSearchDirection.Up ? 0 : int.MaxValue; return true; }
        public void ScrollTo(int x, int y) => ScrollY = y;
    }

    /// <summary>Pulling its content down (AndroidPlatform.PullDown) shows the spinner and raises Refresh.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        IOnRefreshListener listener;

        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual bool Refreshing { get; set; }
        public int[] ColorScheme { get; private set; }
        public void SetColorSchemeResources(params int[] colorResIds) => ColorScheme = colorResIds.Select(ResourceTable.GetColor).ToArray();
        public void SetColorSchemeColors(params int[] colors) => ColorScheme = colors;
        public void SetOnRefreshListener(IOnRefreshListener l) => listener = l;
        public event EventHandler Refresh;

        internal void PullDown()
        {
            if (!Enabled || Refreshing) return;
            Refreshing = true;
            listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnRefreshListener { void OnRefresh(); }
    }
}

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;
    /// <summary>An app bar: navigation button (shown when it has an icon), title, the views the layout puts in it,
    /// and, as an activity's support action bar, a button per visible options-menu item.</summary>
    public class Toolbar : ViewGroup
    {
        readonly ImageButton navigationButton;
        readonly TextView titleView;
        readonly LinearLayout menuView;
        View.IOnClickListener navigationListener;
        Drawable navigationIcon;

        public Toolbar(Context context) : this(context, null) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The content description is a fixed English string. Android takes it from a localized
            // framework resource.
            navigationButton = new ImageButton(context) { Visibility = ViewStates.Gone, ContentDescription = "Navigate up" };
            navigationButton.Click += (s, e) => NavigationClicked();
            titleView = new TextView(context) { Visibility = ViewStates.Gone };
            menuView = new LinearLayout(context);
            AddView(navigationButton);
            AddView(titleView);
            AddView(menuView);
            var title = attrs?.GetAttributeValue(null, "title");
            if (title != null) Title = ResourceTable.Resolve(title);
        }

        internal Android.Support.V7.App.AppCompatActivity ActionBarOwner { get; set; }

        public override void OnViewAdded(View child)
        {
            // views from the layout go before the menu buttons
            if (menuView != null && child != menuView && IndexOfChild(menuView) >= 0)
            {
                RemoveView(menuView);
                AddView(menuView);
            }
        }

        public string Title
        {
            get => titleView.Text;
            set { titleView.Text = value ?? string.Empty; titleView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible; }
        }

        public int TitleTextColor { get; private set; }
        public void SetTitleTextColor(int color) { TitleTextColor = color; titleView.SetTextColor(color); }

        public Drawable NavigationIcon
        {
            get => navigationIcon;
            set { navigationIcon = value; navigationButton.SetImageDrawable(value); navigationButton.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible; }
        }

        public void SetNavigationIcon(int resId) => NavigationIcon = resId == 0 ? null : Drawable.FromResource(resId);
        public void SetNavigationIcon(Drawable icon) => NavigationIcon = icon;
        public void SetNavigationOnClickListener(View.IOnClickListener listener) => navigationListener = listener;

        public event EventHandler<NavigationClickEventArgs> NavigationClick
        {
            add { var i = navigationListener as NavigationImplementor ?? new NavigationImplementor(this); i.Handler += value; navigationListener = i; }
            remove { if (navigationListener is NavigationImplementor i) i.Handler -= value; }
        }

        void NavigationClicked()
        {
            if (navigationListener != null) navigationListener.OnClick(navigationButton);
            else ActionBarOwner?.HomeSelected();
        }

        internal void ShowMenu(IEnumerable<IMenuItem> items, Func<IMenuItem, bool> select)
        {
            menuView.RemoveAllViews();
            foreach (var item in items.Where(i => i.IsVisible))
            {
                // Each visible item gets a plain text button here, whatever its show-as-action
                // setting or icon. Android shows some items as icons and puts the others in an
                // overflow menu.
                var button = new TextView(Context) { Text = item.TitleFormatted?.ToString(), Enabled = item.IsEnabled };
                button.Click += (s, e) => select(item);
                menuView.AddView(button);
            }
        }

        public class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(View view) { View = view; }
            public View View { get; }
        }

        sealed class NavigationImplementor : Java.Lang.Object, View.IOnClickListener
        {
            readonly Toolbar owner;
            public EventHandler<NavigationClickEventArgs> Handler;
            public NavigationImplementor(Toolbar owner) { this.owner = owner; }
            public void OnClick(View v) => Handler?.Invoke(owner, new NavigationClickEventArgs(v));
        }
    }
}

namespace Android.Support.V7.App
{
    using View = Android.Views.View;
    using Android.Support.V4.App;
    using Toolbar = Android.Support.V7.Widget.Toolbar;

    public class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            if (SupportActionBar != null) SupportActionBar.Toolbar.ActionBarOwner = null;
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
            if (toolbar == null) return;
            toolbar.ActionBarOwner = this;
            if (!string.IsNullOrEmpty(Title)) toolbar.Title = Title;
            InvalidateOptionsMenu();
        }

        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();

        /// <summary>Up in the action bar; the stand-in app has no parent activities declared.</summary>
        public virtual bool OnSupportNavigateUp() => false;

        internal override void OnTitleChanged(string value)
        {
            if (SupportActionBar != null) SupportActionBar.Title = value;
        }

        internal override void OnOptionsMenuBuilt() =>
            SupportActionBar?.Toolbar.ShowMenu(OptionsMenu.Items, PerformOptionsItemSelected);

        /// <summary>The toolbar's navigation button, when no click listener of its own is set: the home item.</summary>
        internal void HomeSelected()
        {
            var home = new Menu(this).Add(0, Android.Resource.Id.Home, 0, string.Empty);
            if (!PerformOptionsItemSelected(home) && SupportActionBar?.DisplayHomeAsUp == true)
                OnSupportNavigateUp();
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Toolbar toolbar) { Toolbar = toolbar; }
        internal Toolbar Toolbar { get; }
        internal bool DisplayHomeAsUp { get; private set; }
        public string Title { get => Toolbar.Title; set => Toolbar.Title = value; }
        /// <summary>
        /// Elevation is only stored here; Android applies it as the shadow depth of the bar.
        /// </summary>
        public float Elevation { get; set; }
        public bool IsShowing => Toolbar.Visibility == ViewStates.Visible;
        public View CustomView { get; private set; }
        public void Hide() => Toolbar.Visibility = ViewStates.Gone;
        public void Show() => Toolbar.Visibility = ViewStates.Visible;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            DisplayHomeAsUp = showHomeAsUp;
            // A blank drawable stands in for the up arrow that Android would show as the
            // navigation icon.
            if (showHomeAsUp && Toolbar.NavigationIcon == null) Toolbar.NavigationIcon = new Drawable();
        }
        /// <summary>
        /// These four setters are ignored. On Android, turning off the title, for example, hides
        /// it; here the title stays visible.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowCustomEnabled(bool showCustom) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) => Toolbar.SetNavigationIcon(resId);
        public void SetHomeAsUpIndicator(Drawable indicator) => Toolbar.NavigationIcon = indicator;
        public void SetCustomView(View view) => CustomView = view;
    }

    /// <summary>Ties a drawer to the action bar's home button.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.Support.V4.Widget.DrawerLayout drawerLayout;

        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.drawerLayout = drawerLayout;
        }

        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : this(activity, drawerLayout, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
            toolbar.NavigationClick += (s, e) => Toggle();
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        void Toggle()
        {
            if (drawerLayout.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start)) drawerLayout.CloseDrawer(Android.Support.V4.View.GravityCompat.Start);
            else drawerLayout.OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
        }

        /// <summary>
        /// Android's SyncState updates the indicator icon to match the drawer's state. This stub
        /// does nothing, and the same is true of OnConfigurationChanged.
        /// </summary>
        public virtual void SyncState() { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item?.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled) return false;
            Toggle();
            return true;
        }

        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}

namespace Android.Support.Design.Widget
{
    using View = Android.Views.View;
    /// <summary>A message bar at the bottom of the screen: its view (a TextView and an action Button) goes into the
    /// window's content while shown; a timed one goes away by itself.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly ViewGroup parent;
        readonly LinearLayout layout;
        readonly Button action;

        Snackbar(View view, string text, int duration)
        {
            var root = view.RootView;
            parent = root.FindViewById(Android.Resource.Id.Content) as ViewGroup ?? root as ViewGroup ?? throw new Java.Lang.IllegalArgumentException("No suitable parent found from the given view.");
            layout = new LinearLayout(view.Context);
            layout.AddView(new TextView(view.Context) { Text = text });
            action = new Button(view.Context) { Visibility = ViewStates.Gone };
            layout.AddView(action);
            Duration = duration;
        }

        public int Duration { get; set; }
        public View View => layout;
        public bool IsShown => layout.Parent != null;

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);
        public static Snackbar Make(View view, int resId, int duration) => new Snackbar(view, view.Context.GetString(resId), duration);

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            action.Text = text;
            action.Visibility = ViewStates.Visible;
            action.Click += (s, e) => { clickHandler?.Invoke(action); Dismiss(); };
            return this;
        }

        public Snackbar SetAction(string text, View.IOnClickListener listener) => SetAction(text, v => listener?.OnClick(v));
        public Snackbar SetActionTextColor(int color) { action.SetTextColor(color); return this; }
        public Snackbar SetActionTextColor(Color color) { action.SetTextColor(color); return this; }

        /// <summary>
        /// Android's Snackbar manager shows one snackbar at a time and dismisses or queues the
        /// others. Here each snackbar is added on its own, so several can be shown at once.
        /// </summary>
        public void Show() => AndroidPlatform.OnUiThread(() =>
        {
            if (layout.Parent != null) return;
            parent.AddView(layout);
            if (Duration != LengthIndefinite)
                Looper.MainLooper.Post(Dismiss, Duration == LengthShort ? 1500 : Duration == LengthLong ? 2750 : Duration);
        });

        public void Dismiss() => AndroidPlatform.OnUiThread(() => (layout.Parent as ViewGroup)?.RemoveView(layout));
    }
}
