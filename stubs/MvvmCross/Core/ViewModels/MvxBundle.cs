// Stand-in for MvvmCross 5's IMvxBundle/MvxBundle (MvvmCross.Core.ViewModels): navigation values as text, keyed by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }

        void Write(object toStore);

        T Read<T>() where T : new();

        object Read(Type type);

        IEnumerable<object> CreateArgumentList(IEnumerable<ParameterInfo> requiredParameters, string debugText);
    }

    public class MvxBundle : IMvxBundle
    {
        private static readonly MvxStringToTypeParser Parser = new MvxStringToTypeParser();

        public MvxBundle()
            : this(new Dictionary<string, string>())
        {
        }

        public MvxBundle(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// Adds each public readable property of the object as text.
        /// </summary>
        public void Write(object toStore)
        {
            if (toStore is IDictionary<string, string> dictionary)
            {
                foreach (var pair in dictionary)
                {
                    Data[pair.Key] = pair.Value;
                }

                return;
            }

            foreach (var property in toStore.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                         .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && Parser.TypeSupported(p.PropertyType)))
            {
                Data[property.Name] = System.Convert.ToString(property.GetValue(toStore), CultureInfo.InvariantCulture);
            }
        }

        public T Read<T>() where T : new()
        {
            return (T)Read(typeof(T));
        }

        /// <summary>
        /// A new object of the type with each public writable property that has a value here.
        /// </summary>
        public object Read(Type type)
        {
            var result = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                         .Where(p => p.CanWrite && Parser.TypeSupported(p.PropertyType)))
            {
                string text;
                if (Data.TryGetValue(property.Name, out text))
                {
                    property.SetValue(result, Parser.ReadValue(text, property.PropertyType, property.Name));
                }
            }

            return result;
        }

        /// <summary>
        /// Arguments for the parameters by name: a single parameter of a class type that is not
        /// text is read as a whole object; a missing value gives the parameter's default.
        /// </summary>
        public IEnumerable<object> CreateArgumentList(IEnumerable<ParameterInfo> requiredParameters, string debugText)
        {
            var parameters = requiredParameters.ToList();
            if (parameters.Count == 1 && parameters[0].ParameterType.IsClass && parameters[0].ParameterType != typeof(string)
                && !Data.ContainsKey(parameters[0].Name))
            {
                return new[] { Read(parameters[0].ParameterType) };
            }

            var arguments = new List<object>();
            foreach (var parameter in parameters)
            {
                string text;
                if (Data.TryGetValue(parameter.Name, out text))
                {
                    arguments.Add(Parser.ReadValue(text, parameter.ParameterType, parameter.Name));
                }
                else if (parameter.IsOptional)
                {
                    arguments.Add(parameter.DefaultValue);
                }
                else
                {
                    arguments.Add(Parser.ReadValue(null, parameter.ParameterType, parameter.Name));
                }
            }

            return arguments;
        }
    }

    public static class MvxBundleExtensions
    {
        /// <summary>
        /// The bundle's values, or null for no bundle.
        /// </summary>
        public static IDictionary<string, string> SafeGetData(this IMvxBundle bundle)
        {
            return bundle?.Data;
        }
    }
}
