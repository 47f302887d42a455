// Stand-in for MvvmCross 5's target bindings (MvvmCross.Binding.Bindings.Target, .Target.Construction): what sets a view's property, and the registry that finds one by target name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Android.Views;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform.UI;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }

        MvxBindingMode DefaultMode { get; }

        void SetValue(object value);

        /// <summary>
        /// Starts raising ValueChanged when the user changes the target.
        /// </summary>
        void SubscribeToEvents();

        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            // This stub holds the target by a strong reference, so it stays alive as long as the
            // binding does; MvvmCross keeps it through a WeakReference, and Target can turn null
            // there.
            Target = target;
        }

        protected object Target { get; }

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public abstract void SetValue(object value);

        public virtual void SubscribeToEvents()
        {
        }

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    /// <summary>
    /// Sets the target from a value brought to TargetType first; changes it makes while setting
    /// are not reported back.
    /// </summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        private bool _isUpdatingTarget;

        protected MvxConvertingTargetBinding(object target)
            : base(target)
        {
        }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
            {
                return;
            }

            value = MvxValueConversion.ChangeType(value, TargetType);
            _isUpdatingTarget = true;
            try
            {
                SetValueImpl(target, value);
            }
            finally
            {
                _isUpdatingTarget = false;
            }
        }

        protected abstract void SetValueImpl(object target, object value);

        protected override void FireValueChanged(object newValue)
        {
            if (!_isUpdatingTarget)
            {
                base.FireValueChanged(newValue);
            }
        }
    }

    public abstract class MvxConvertingTargetBinding<TTarget, TValue> : MvxConvertingTargetBinding
        where TTarget : class
    {
        protected MvxConvertingTargetBinding(TTarget target)
            : base(target)
        {
        }

        protected new TTarget Target => (TTarget)base.Target;

        public override Type TargetType => typeof(TValue);

        protected override void SetValueImpl(object target, object value)
        {
            SetValueImpl((TTarget)target, value == null ? default(TValue) : (TValue)value);
        }

        protected abstract void SetValueImpl(TTarget target, TValue value);
    }

    /// <summary>
    /// Sets a public property of the target by reflection.
    /// </summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly PropertyInfo _property;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target)
        {
            _property = targetPropertyInfo;
        }

        public override Type TargetType => _property.PropertyType;

        protected override void SetValueImpl(object target, object value)
        {
            _property.SetValue(target, value);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }

        public string Name { get; }
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxPluginTargetBindingFactory : IMvxTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void AddOrOverwrite(Type type, string name, IMvxPluginTargetBindingFactory factory);

        void AddOrOverwrite(IMvxPluginTargetBindingFactory factory);
    }

    /// <summary>
    /// A target binding is made by the factory registered for the target's type (or a base type)
    /// and the name, else it sets the target's public writable property of that name.
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<Tuple<Type, string>, IMvxPluginTargetBindingFactory> _factories = new Dictionary<Tuple<Type, string>, IMvxPluginTargetBindingFactory>();

        public void AddOrOverwrite(Type type, string name, IMvxPluginTargetBindingFactory factory)
        {
            lock (_factories)
            {
                _factories[Tuple.Create(type, name)] = factory;
            }
        }

        public void AddOrOverwrite(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var supported in factory.SupportedTypes)
            {
                AddOrOverwrite(supported.Type, supported.Name, factory);
            }
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                IMvxPluginTargetBindingFactory factory;
                lock (_factories)
                {
                    _factories.TryGetValue(Tuple.Create(type, targetName), out factory);
                }

                var binding = factory?.CreateBinding(target, targetName);
                if (binding != null)
                {
                    return binding;
                }
            }

            // Only a writable property is bound here, and an event of that name gives null;
            // MvvmCross also binds a command to a target event with the given name.
            var property = MvxSourcePath.FindProperty(target.GetType(), targetName);
            return property != null && property.CanWrite ? new MvxPropertyInfoTargetBinding(target, property) : null;
        }
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory
        where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _targetBindingCreator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            _targetName = targetName;
            _targetBindingCreator = targetBindingCreator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var typed = target as TTarget;
            return typed == null || targetName != _targetName ? null : _targetBindingCreator(typed);
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterFactory(this IMvxTargetBindingFactoryRegistry registry, IMvxPluginTargetBindingFactory factory)
        {
            registry.AddOrOverwrite(factory);
        }

        public static void RegisterCustomBindingFactory<TTarget>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TTarget, IMvxTargetBinding> creator)
            where TTarget : class
        {
            registry.AddOrOverwrite(new MvxCustomBindingFactory<TTarget>(customName, creator));
        }
    }
}

namespace MvvmCross.Binding.Bindings
{
    /// <summary>
    /// Brings a value to the type a target or source property takes: text for strings, numbers and
    /// enums by Convert, MvxVisibility and bool to ViewStates, MvxColor and int to Color.
    /// </summary>
    internal static class MvxValueConversion
    {
        public static object ChangeType(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null || (value is string && ((string)value).Length == 0 && underlying != null))
            {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            type = underlying ?? type;
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }

            if (type == typeof(ViewStates))
            {
                if (value is MvxVisibility)
                {
                    var visibility = (MvxVisibility)value;
                    return visibility == MvxVisibility.Visible ? ViewStates.Visible : visibility == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone;
                }

                if (value is bool)
                {
                    return (bool)value ? ViewStates.Visible : ViewStates.Gone;
                }
            }

            if (type == typeof(Android.Graphics.Color))
            {
                if (value is MvxColor)
                {
                    return new Android.Graphics.Color(((MvxColor)value).ARGB);
                }

                if (value is int)
                {
                    return new Android.Graphics.Color((int)value);
                }
            }

            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
            }

            return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }
    }
}
