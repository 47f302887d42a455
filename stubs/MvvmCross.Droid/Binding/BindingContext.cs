// Stand-in for MvvmCross 5's binding contexts (MvvmCross.Binding, MvvmCross.Binding.BindingContext): a view's data context and the bindings made against it.
using System.Collections.Generic;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// Far narrower than MvvmCross's interface, which also has DataContextChanged, DelayBind and
    /// clearing bindings by target.
    /// </summary>
    public interface IMvxBindingContext : IMvxDataConsumer
    {
        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>
    /// Holds the bindings of one view tree; a new DataContext becomes the source of each of them.
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> _bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get { return _dataContext; }
            // Only hands the new source to the registered bindings; MvvmCross also runs delayed
            // binding actions and raises DataContextChanged.
            set
            {
                if (ReferenceEquals(_dataContext, value))
                {
                    return;
                }

                _dataContext = value;
                foreach (var binding in Bindings())
                {
                    binding.Value.DataContext = value;
                }
            }
        }

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            lock (_bindings)
            {
                _bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
            }
        }

        public void ClearAllBindings()
        {
            var bindings = Bindings();
            lock (_bindings)
            {
                _bindings.Clear();
            }

            foreach (var binding in bindings)
            {
                binding.Value.Dispose();
            }
        }

        private List<KeyValuePair<object, IMvxUpdateableBinding>> Bindings()
        {
            lock (_bindings)
            {
                return new List<KeyValuePair<object, IMvxUpdateableBinding>>(_bindings);
            }
        }
    }
}
