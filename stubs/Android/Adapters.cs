// Stand-in for Android.Widget's adapter views: an AdapterView shows one child per adapter item (made by the
// adapter's GetView, rebuilt on the UI thread when the data set changes); a tap on a row is an item click;
// a Spinner shows its selected item and, when tapped, a dialog of items to pick from.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int GetItemViewType(int position);
        int ViewTypeCount { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        public virtual void RegisterDataSetObserver(DataSetObserver observer) { lock (observers) observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) { lock (observers) observers.Remove(observer); }
        public virtual void NotifyDataSetChanged() { foreach (var o in Observers()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in Observers()) o.OnInvalidated(); }
        List<DataSetObserver> Observers() { lock (observers) return observers.ToList(); }
    }

    /// <summary>Items shown as one-line text (each item's ToString) in the given layout's TextView.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        int dropDownResource;
        protected readonly List<object> Items;

        public ArrayAdapter(Context context, int resource, System.Collections.IEnumerable objects)
        {
            this.context = context;
            this.resource = dropDownResource = resource;
            // The items are copied into a growable list, so Add works even after the array
            // constructor. Android's ArrayAdapter wraps an array in a fixed-size list and throws
            // UnsupportedOperationException on Add.
            Items = objects?.Cast<object>().ToList() ?? new List<object>();
        }

        public Context Context => context;
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(Items[position]);
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;
        public void Add(object item) { Items.Add(item); NotifyDataSetChanged(); }
        public void Clear() { Items.Clear(); NotifyDataSetChanged(); }

        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, dropDownResource);

        View Bind(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(layout, parent, false);
            var text = view as TextView ?? FirstTextView(view) ?? throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = Items[position]?.ToString() ?? string.Empty;
            return view;
        }

        static TextView FirstTextView(View view)
        {
            if (view is TextView t) return t;
            if (view is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    if (FirstTextView(g.GetChildAt(i)) is TextView found) return found;
            return null;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
        public new T GetItem(int position) => (T)Items[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        int selected = InvalidPosition;
        int notified = InvalidPosition;
        bool refreshPosted;
        readonly Observer observer;

        protected AdapterView(Context context) : this(context, null) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

        internal abstract IAdapter RawAdapter { get; }

        internal void AdapterChanged(IAdapter old, IAdapter adapter)
        {
            old?.UnregisterDataSetObserver(observer);
            adapter?.RegisterDataSetObserver(observer);
            RemoveAllViews();
            selected = adapter != null && adapter.Count > 0 && this is Spinner ? 0 : InvalidPosition;
            ScheduleRefresh();
        }

        sealed class Observer : DataSetObserver
        {
            readonly AdapterView owner;
            public Observer(AdapterView owner) { this.owner = owner; }
            public override void OnChanged() => owner.ScheduleRefresh();
            public override void OnInvalidated() => owner.ScheduleRefresh();
        }

        void ScheduleRefresh()
        {
            lock (observer)
            {
                if (refreshPosted) return;
                refreshPosted = true;
            }
            Looper.MainLooper.Post(() =>
            {
                lock (observer) refreshPosted = false;
                Refresh();
            });
        }

        /// <summary>Builds the children from the adapter, reusing the old row at a position for the same item type.</summary>
        internal virtual void Refresh()
        {
            // Every item gets a child here. Android's ListView creates views only for rows on
            // screen and recycles the ones scrolled off. Here convertView is just the row that
            // held the same position with the same view type before.
            var adapter = RawAdapter;
            var old = rows;
            rows = new List<(View Row, int Type)>();
            RemoveAllViews();
            if (adapter == null) return;
            int count = adapter.Count;
            if (this is Spinner && count > 0 && (selected < 0 || selected >= count)) selected = 0;
            if (selected >= count) selected = count - 1;
            for (int i = 0; i < count; i++)
            {
                int type = adapter.GetItemViewType(i);
                var convert = i < old.Count && old[i].Type == type ? old[i].Row : null;
                var row = adapter.GetView(i, convert, this);
                if (row == null) continue;
                if (row.Parent is ViewGroup p) p.RemoveView(row);
                AddView(row);
                rows.Add((row, type));
            }
            NotifySelection();
        }

        List<(View Row, int Type)> rows = new List<(View, int)>();

        internal void SetSelectionSilently(int position) => selected = position;

        public int Count => RawAdapter?.Count ?? 0;
        public Java.Lang.Object GetItemAtPosition(int position) => position < 0 || position >= Count ? null : RawAdapter.GetItem(position);
        public long GetItemIdAtPosition(int position) => position < 0 || position >= Count ? long.MinValue : RawAdapter.GetItemId(position);
        public int SelectedItemPosition => selected;
        public long SelectedItemId => GetItemIdAtPosition(selected);
        public Java.Lang.Object SelectedItem => GetItemAtPosition(selected);
        public View SelectedView => selected >= 0 ? GetChildAt(this is Spinner ? 0 : selected) : null;
        /// <summary>
        /// These are fixed values that treat every row as visible. On Android they follow the
        /// scroll position.
        /// </summary>
        public int FirstVisiblePosition => 0;
        public int LastVisiblePosition => Count - 1;

        public virtual void SetSelection(int position)
        {
            selected = position;
            Looper.MainLooper.Post(NotifySelection);
        }

        /// <summary>Tells the item-selected listeners when the selection differs from the one last told.</summary>
        internal void NotifySelection()
        {
            if (selected == notified) return;
            notified = selected;
            if (selected >= 0 && selected < Count)
            {
                OnItemSelectedListener?.OnItemSelected(this, SelectedView, selected, SelectedItemId);
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, SelectedView, selected, SelectedItemId));
            }
            else
            {
                OnItemSelectedListener?.OnNothingSelected(this);
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            }
        }

        /// <summary>The position of the row the view is in, or InvalidPosition.</summary>
        public int GetPositionForView(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (v.Parent == this) return IndexOfChild(v);
            return InvalidPosition;
        }

        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            bool handled = OnItemClickListener != null || ItemClick != null;
            OnItemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return handled;
        }

        internal bool PerformItemLongClick(View view, int position, long id)
        {
            bool handled = OnItemLongClickListener?.OnItemLongClick(this, view, position, id) == true;
            var e = new ItemLongClickEventArgs(true, this, view, position, id);
            if (ItemLongClick != null) { ItemLongClick(this, e); handled |= e.Handled; }
            return handled;
        }

        /// <summary>A touch that reached this view from inside one of its rows: on release, a click on that item.</summary>
        internal virtual bool TouchItem(View row, MotionEvent e)
        {
            int position = IndexOfChild(row);
            if (position < 0 || !Enabled) return false;
            if (e.Action == MotionEventActions.Up && (!(RawAdapter is IListAdapter list) || list.IsEnabled(position)))
                PerformItemClick(row, position, GetItemIdAtPosition(position));
            return true;
        }

        public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemLongClickListener { bool OnItemLongClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
    }

    public abstract class AbsListView : AdapterView
    {
        int checkedPosition = InvalidPosition;
        IListAdapter adapter;

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual IListAdapter Adapter
        {
            get => adapter;
            set { var old = adapter; adapter = value; AdapterChanged(old, value); }
        }

        internal override IAdapter RawAdapter => adapter;

        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItemPosition => checkedPosition;
        public bool IsItemChecked(int position) => position == checkedPosition;
        /// <summary>
        /// ChoiceMode is ignored and only one checked position is kept. Android records nothing
        /// when the mode is None and keeps every checked position in Multiple mode.
        /// </summary>
        public void SetItemChecked(int position, bool value)
        {
            if (value) checkedPosition = position;
            else if (checkedPosition == position) checkedPosition = InvalidPosition;
        }

        /// <summary>
        /// This is empty here. Android scrolls the list until the position is on screen.
        /// </summary>
        public void SmoothScrollToPosition(int position) { }

        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        /// <summary>The user scrolling the list (the stand-in shows every row; only the events happen).</summary>
        internal void Scrolled(ScrollState state)
        {
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, state));
            Scroll?.Invoke(this, new ScrollEventArgs(this, FirstVisiblePosition, Count, Count));
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, ScrollState.Idle));
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Both values are only stored; no divider is drawn between rows.
        /// </summary>
        public int DividerHeight { get; set; }
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
    }

    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;

        public Spinner(Context context) : this(context, null) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
            var prompt = attrs?.GetAttributeValue(AndroidNs, "prompt");
            if (prompt != null) Prompt = Content.Res.ResourceTable.Resolve(prompt);
        }
        /// <summary>
        /// The handle and ownership arguments are ignored and no context is set. The Xamarin
        /// binding constructor instead wraps the existing Java object.
        /// </summary>
        protected Spinner(IntPtr handle, JniHandleOwnership transfer) : base(null) { }

        public virtual ISpinnerAdapter Adapter
        {
            get => adapter;
            set { var old = adapter; adapter = value; AdapterChanged(old, value); }
        }

        internal override IAdapter RawAdapter => adapter;

        public string Prompt { get; set; }

        public void SetSelection(int position, bool animate) => SetSelection(position);

        public override void SetSelection(int position)
        {
            base.SetSelection(position);
            Looper.MainLooper.Post(Refresh);
        }

        /// <summary>Only the selected item is shown.</summary>
        internal override void Refresh()
        {
            var old = GetChildAt(0);
            RemoveAllViews();
            if (adapter == null || adapter.Count == 0) { NotifySelection(); return; }
            if (SelectedItemPosition < 0 || SelectedItemPosition >= adapter.Count) SetSelectionSilently(0);
            var row = adapter.GetView(SelectedItemPosition, old, this);
            if (row.Parent is ViewGroup p) p.RemoveView(row);
            AddView(row);
            NotifySelection();
        }

        /// <summary>
        /// The shown row never raises an item click. Android's Spinner goes further and throws if
        /// an item click listener is set on it.
        /// </summary>
        internal override bool TouchItem(View row, MotionEvent e) => false;

        /// <summary>A tap opens the list of items (a dialog of drop-down views); tapping one selects it.</summary>
        public override bool PerformClick()
        {
            base.PerformClick();
            if (adapter == null) return true;
            // A dialog is always used here. Android's default dropdown mode opens a popup anchored
            // to the spinner, and only dialog mode shows the prompt as a title.
            var dialog = new Dialog(Context);
            var list = new ListView(Context) { Adapter = new DropDownAdapter(adapter) };
            list.ItemClick += (s, e) =>
            {
                SetSelection(e.Position);
                dialog.Dismiss();
            };
            if (!string.IsNullOrEmpty(Prompt)) dialog.SetTitle(Prompt);
            dialog.SetContentView(list);
            dialog.Show();
            return true;
        }

        sealed class DropDownAdapter : BaseAdapter
        {
            readonly ISpinnerAdapter inner;
            public DropDownAdapter(ISpinnerAdapter inner) { this.inner = inner; }
            public override int Count => inner.Count;
            public override Java.Lang.Object GetItem(int position) => inner.GetItem(position);
            public override long GetItemId(int position) => inner.GetItemId(position);
            public override View GetView(int position, View convertView, ViewGroup parent) => inner.GetDropDownView(position, convertView, parent);
        }
    }
}
