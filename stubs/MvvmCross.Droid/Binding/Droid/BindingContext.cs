// Stand-in for MvvmCross 5's Android binding context (MvvmCross.Binding.Droid.BindingContext): BindingInflate, which inflates a layout with a LayoutInflater factory that binds each view's MvxBind.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        View BindingInflate(int resourceId, ViewGroup viewGroup);

        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>
    /// Inflates through the holder's LayoutInflater (or the context's when there is no holder).
    /// </summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context _droidContext;

        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            _droidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public LayoutInflater LayoutInflater => LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(_droidContext);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingInflate(resourceId, viewGroup, viewGroup != null);
        }

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflater.CloneInContext(LayoutInflater.Context);
            inflater.Factory2 = new MvxBindingLayoutInflaterFactory(this, inflater);
            MvxAndroidBindingContextHelpers.Push(this);
            try
            {
                return inflater.Inflate(resourceId, viewGroup, attachToRoot);
            }
            finally
            {
                MvxAndroidBindingContextHelpers.Pop();
            }
        }
    }

    public static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> _inflating;

        /// <summary>
        /// The binding context whose BindingInflate is running on this thread, or null.
        /// </summary>
        public static IMvxAndroidBindingContext Current()
        {
            return _inflating != null && _inflating.Count > 0 ? _inflating.Peek() : null;
        }

        internal static void Push(IMvxAndroidBindingContext context)
        {
            (_inflating ?? (_inflating = new Stack<IMvxAndroidBindingContext>())).Push(context);
        }

        internal static void Pop()
        {
            _inflating.Pop();
        }
    }

    public static class MvxBindingContextOwnerInflateExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
        }

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
        }
    }

    /// <summary>
    /// Android's inflater hook: creates each view as the inflater would (framework short names,
    /// full names, and Mvx widgets by their short name) and binds its MvxBind attribute against
    /// the binding context's DataContext.
    /// </summary>
    internal sealed class MvxBindingLayoutInflaterFactory : Java.Lang.Object, LayoutInflater.IFactory2
    {
        private static readonly string[] Prefixes = { "android.widget.", "android.view.", "android.webkit.", string.Empty };

        private readonly IMvxAndroidBindingContext _bindingContext;
        private readonly LayoutInflater _inflater;

        public MvxBindingLayoutInflaterFactory(IMvxAndroidBindingContext bindingContext, LayoutInflater inflater)
        {
            _bindingContext = bindingContext;
            _inflater = inflater;
        }

        public View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            return OnCreateView(null, name, context, attrs);
        }

        public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs)
        {
            View view = null;
            if (name.Contains("."))
            {
                view = _inflater.CreateView(name, null, attrs);
            }
            else
            {
                foreach (var prefix in Prefixes)
                {
                    view = _inflater.CreateView(name, prefix, attrs);
                    if (view != null)
                    {
                        break;
                    }
                }
            }

            // Only the MvxBind attribute is read. MvvmCross also binds MvxLang attributes in
            // layouts, which this stub ignores.
            var bind = view == null ? null : attrs.GetAttributeValue(null, "MvxBind");
            if (!string.IsNullOrWhiteSpace(bind))
            {
                Bind(view, bind, attrs);
            }

            return view;
        }

        private void Bind(View view, string bind, IAttributeSet attrs)
        {
            foreach (var description in MvxBindingDescription.Parse(bind))
            {
                try
                {
                    _bindingContext.RegisterBinding(view, new MvxFullBinding(view, description, _bindingContext.DataContext));
                }
                catch (Exception e)
                {
                    Trace.WriteLine("MvxBind: " + attrs.PositionDescription + ": " + description.TargetName + " " + description.SourcePath + " failed: " + e.Message);
                }
            }
        }
    }
}
