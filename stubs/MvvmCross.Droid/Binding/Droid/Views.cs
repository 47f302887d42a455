// Stand-in for MvvmCross 5's bindable Android views (MvvmCross.Binding.Droid.Views): MvxListView, MvxAdapter, MvxListItemView and MvxImageView.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.ExtensionMethods;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
    {
        IEnumerable ItemsSource { get; set; }

        int ItemTemplateId { get; set; }

        object GetRawItem(int position);
    }

    public interface IMvxListItemView : IMvxDataConsumer
    {
        int TemplateId { get; }
    }

    /// <summary>
    /// A row of an MvxAdapter: the item template inflated and bound to the row's item.
    /// </summary>
    public class MvxListItemView : FrameLayout, IMvxListItemView, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId)
            : base(context)
        {
            TemplateId = templateId;
            var bindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            BindingContext = bindingContext;
            AddView(bindingContext.BindingInflate(templateId, parent, false));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public int TemplateId { get; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }
    }

    /// <summary>
    /// Shows the items of ItemsSource, each in a row inflated from ItemTemplateId and bound to
    /// the item; a collection that notifies its changes refreshes the list.
    /// </summary>
    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private IEnumerable _itemsSource;
        private int _itemTemplateId;

        public MvxAdapter(Context context)
            : this(context, MvxAndroidBindingContextHelpers.Current())
        {
        }

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext ?? new MvxAndroidBindingContext(context, null);
        }

        protected Context Context { get; }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public virtual IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                var old = _itemsSource as INotifyCollectionChanged;
                if (old != null)
                {
                    old.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                _itemsSource = value;
                var notifying = value as INotifyCollectionChanged;
                if (notifying != null)
                {
                    notifying.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }

        public virtual int ItemTemplateId
        {
            get { return _itemTemplateId; }
            set
            {
                if (_itemTemplateId == value)
                {
                    return;
                }

                _itemTemplateId = value;
                if (_itemsSource != null)
                {
                    NotifyDataSetChanged();
                }
            }
        }

        public override int Count => _itemsSource?.Count() ?? 0;

        public override Java.Lang.Object GetItem(int position)
        {
            return Java.Lang.Object.Wrap(GetRawItem(position));
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public virtual object GetRawItem(int position)
        {
            return _itemsSource.ElementAt(position);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, ItemTemplateId);
        }

        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            return _itemsSource == null ? null : GetBindableView(convertView, GetRawItem(position), parent, templateId);
        }

        /// <summary>
        /// The old row when it was made from the same template (bound to the new item), else a new one.
        /// </summary>
        protected virtual View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            var viewToUse = convertView as IMvxListItemView;
            if (viewToUse != null && viewToUse.TemplateId != templateId)
            {
                viewToUse = null;
            }

            if (viewToUse == null)
            {
                viewToUse = CreateBindableView(dataContext, parent, templateId);
            }
            else
            {
                BindBindableView(dataContext, viewToUse);
            }

            return viewToUse as View;
        }

        protected virtual void BindBindableView(object source, IMvxListItemView viewToUse)
        {
            viewToUse.DataContext = source;
        }

        protected virtual IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            return new MvxListItemView(Context, BindingContext.LayoutInflaterHolder, dataContext, parent, templateId);
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                NotifyDataSetChanged();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(NotifyDataSetChanged);
            }
        }
    }

    /// <summary>
    /// A list whose adapter is an MvxAdapter with the layout's local:MvxItemTemplate; ItemsSource
    /// passes to the adapter, and a new adapter takes them over; ItemClick runs
    /// its command with the clicked item.
    /// </summary>
    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs)
        {
            if (adapter != null)
            {
                adapter.ItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxItemTemplate", 0) ?? 0;
                Adapter = adapter;
            }

            base.ItemClick += OnItemClick;
        }

        public override IListAdapter Adapter
        {
            get { return base.Adapter; }
            set
            {
                var existing = base.Adapter as IMvxAdapter;
                if (existing == value)
                {
                    return;
                }

                var adapter = value as IMvxAdapter;
                if (existing != null && adapter != null)
                {
                    adapter.ItemsSource = existing.ItemsSource;
                    adapter.ItemTemplateId = existing.ItemTemplateId;
                }

                base.Adapter = value;
                if (existing != null)
                {
                    existing.ItemsSource = null;
                }
            }
        }

        public IEnumerable ItemsSource
        {
            get { return (Adapter as IMvxAdapter)?.ItemsSource; }
            set
            {
                var adapter = Adapter as IMvxAdapter;
                if (adapter != null)
                {
                    adapter.ItemsSource = value;
                }
            }
        }

        public new ICommand ItemClick { get; set; }

        private void OnItemClick(object sender, ItemClickEventArgs e)
        {
            var command = ItemClick;
            var item = (Adapter as IMvxAdapter)?.GetRawItem(e.Position);
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }
    }

    /// <summary>
    /// This stub adds nothing to ImageView, whereas the MvvmCross MvxImageView also loads and shows
    /// an image from its bindable ImageUrl property.
    /// </summary>
    public class MvxImageView : ImageView
    {
        public MvxImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
