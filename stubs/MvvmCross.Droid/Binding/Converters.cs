// Stand-in for MvvmCross 5's value converter registry and enumerable helpers used by bindings (MvvmCross.Binding.Converters, MvvmCross.Binding.ExtensionMethods).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding.Converters
{
    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);

        IMvxValueConverter Find(string name);
    }

    /// <summary>
    /// Converters by name; an assembly's converter classes are added as their class name without
    /// "ValueConverter" or "Converter" (NotBoolValueConverter: "NotBool").
    /// </summary>
    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_converters)
            {
                _converters[name] = converter;
            }
        }

        public IMvxValueConverter Find(string name)
        {
            lock (_converters)
            {
                IMvxValueConverter converter;
                return _converters.TryGetValue(name, out converter) ? converter : null;
            }
        }

        public void AddOrOverwriteFrom(Assembly assembly)
        {
            var types = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in types)
            {
                var name = type.Name;
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                {
                    if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    {
                        name = name.Substring(0, name.Length - suffix.Length);
                        break;
                    }
                }

                AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }
    }
}

namespace MvvmCross.Binding.ExtensionMethods
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable enumerable)
        {
            var collection = enumerable as ICollection;
            return collection?.Count ?? enumerable.Cast<object>().Count();
        }

        public static object ElementAt(this IEnumerable enumerable, int position)
        {
            var list = enumerable as IList;
            return list != null ? list[position] : enumerable.Cast<object>().ElementAt(position);
        }
    }
}
