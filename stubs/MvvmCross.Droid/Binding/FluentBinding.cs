// Stand-in for MvvmCross 5's fluent bindings (MvvmCross.Binding.BindingContext): CreateBindingSet, Bind, For, To, WithConversion, the modes and Apply.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget owner)
            where TOwningTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(owner);
        }
    }

    /// <summary>
    /// Bindings described in code; Apply makes them against the owner's DataContext and keeps
    /// them in its binding context, so that a new DataContext rebinds them.
    /// </summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource>
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<KeyValuePair<object, MvxBindingDescription>> _descriptions = new List<KeyValuePair<object, MvxBindingDescription>>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>();
            _descriptions.Add(new KeyValuePair<object, MvxBindingDescription>(childTarget, description.Description));
            return description;
        }

        public void Apply()
        {
            var context = _owner.BindingContext;
            foreach (var pair in _descriptions)
            {
                var description = pair.Value;
                description.TargetName = description.TargetName ?? MvxAndroidTargetBindings.DefaultTargetName(pair.Key.GetType());
                try
                {
                    context.RegisterBinding(pair.Key, new MvxFullBinding(pair.Key, description, context.DataContext));
                }
                catch (Exception e)
                {
                    Trace.WriteLine("MvxBind: binding " + description.TargetName + " of " + pair.Key.GetType().Name + " to " + description.SourcePath + " failed: " + e.Message);
                }
            }

            _descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
        where TTarget : class
    {
        internal MvxBindingDescription Description { get; } = new MvxBindingDescription { SourcePath = string.Empty };

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            Description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            return For(PathOf(targetPropertyPath));
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            Description.SourcePath = PathOf(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            Description.ConverterName = converterName;
            Description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            Description.Converter = converter;
            Description.ConverterParameter = converterParameter;
            return this;
        }

        /// <summary>
        /// The MvvmCross 6 form: a new converter of that type.
        /// </summary>
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter, new()
        {
            return WithConversion(new TValueConverter(), converterParameter);
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource()
        {
            Description.Mode = MvxBindingMode.OneWayToSource;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay()
        {
            Description.Mode = MvxBindingMode.OneWay;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> TwoWay()
        {
            Description.Mode = MvxBindingMode.TwoWay;
            return this;
        }

        /// <summary>
        /// The dotted property path of x => x.A.B ("A.B").
        /// </summary>
        private static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (true)
            {
                var unary = body as UnaryExpression;
                if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                {
                    body = unary.Operand;
                    continue;
                }

                var member = body as MemberExpression;
                if (member == null)
                {
                    break;
                }

                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }

            // Only member accesses and conversions are walked here, so a path with an indexer such
            // as x => x.Items[0] throws in this stub, while the MvvmCross expression parser also
            // accepts indexed paths.
            if (!(body is ParameterExpression))
            {
                throw new ArgumentException("Expected a property path, got " + expression);
            }

            return string.Join(".", names);
        }
    }
}
