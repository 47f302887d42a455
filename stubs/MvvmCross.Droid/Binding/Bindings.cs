// Stand-in for MvvmCross 5's bindings (MvvmCross.Binding.Bindings): a binding description, its Swiss-syntax form, and the binding that moves values between a source path and a target.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.OS;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Converters;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// One binding: the target's property name, the source path (dotted, empty for the data
    /// context itself), an optional converter (given, or by name) with its parameter, the mode.
    /// </summary>
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }

        public string SourcePath { get; set; }

        public IMvxValueConverter Converter { get; set; }

        public string ConverterName { get; set; }

        public object ConverterParameter { get; set; }

        public MvxBindingMode Mode { get; set; }

        /// <summary>
        /// The descriptions of a layout's MvxBind text: "Target Path[, Converter=Name]
        /// [, ConverterParameter=x][, Mode=OneWay]", several separated by ';'.
        /// </summary>
        public static IEnumerable<MvxBindingDescription> Parse(string text)
        {
            foreach (var part in Split(text, ';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var pieces = Split(part, ',');
                var head = pieces[0].Trim();
                var space = head.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription
                {
                    TargetName = space < 0 ? head : head.Substring(0, space),
                    SourcePath = space < 0 ? string.Empty : head.Substring(space + 1).Trim()
                };
                foreach (var option in pieces.Skip(1))
                {
                    var equals = option.IndexOf('=');
                    if (equals < 0)
                    {
                        throw new MvxException("Cannot read '" + option.Trim() + "' in binding '" + part + "'");
                    }

                    var key = option.Substring(0, equals).Trim();
                    var value = option.Substring(equals + 1).Trim().Trim('\'', '"');
                    switch (key)
                    {
                        case "Converter":
                            description.ConverterName = value;
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = value;
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value, true);
                            break;
                        // Only Converter, ConverterParameter and Mode are read. Any other option
                        // throws here, so a binding using FallbackValue throws instead of binding,
                        // although MvvmCross's Swiss syntax accepts that option.
                        default:
                            throw new MvxException("Unknown option '" + key + "' in binding '" + part + "'");
                    }
                }

                yield return description;
            }
        }

        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var start = 0;
            char quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == separator)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }

            parts.Add(text.Substring(start));
            return parts;
        }
    }

    /// <summary>
    /// Moves values from the source path to the target (OneWay, TwoWay, OneTime) and back
    /// (TwoWay, OneWayToSource), through the converter. Target values are set on the UI thread.
    /// </summary>
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly MvxBindingDescription _description;
        private readonly IMvxTargetBinding _targetBinding;
        private readonly IMvxValueConverter _converter;
        private readonly MvxBindingMode _mode;
        private MvxSourcePath _source;
        private object _dataContext;
        private bool _updatingTarget;
        private bool _disposed;

        public MvxFullBinding(object target, MvxBindingDescription description, object dataContext)
        {
            _description = description;
            // When the factory gives no target binding, this stub throws. MvvmCross instead traces
            // a warning and keeps a target binding that does nothing.
            _targetBinding = MvxAndroidTargetBindings.Factory.CreateBinding(target, description.TargetName)
                ?? throw new MvxException("No target binding " + description.TargetName + " on " + target.GetType().Name);
            _converter = description.Converter ?? FindConverter(description.ConverterName);
            _mode = description.Mode == MvxBindingMode.Default ? _targetBinding.DefaultMode : description.Mode;
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _targetBinding.ValueChanged += OnTargetValueChanged;
                _targetBinding.SubscribeToEvents();
            }

            DataContext = dataContext;
        }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                if (_disposed)
                {
                    return;
                }

                _dataContext = value;
                _source?.Dispose();
                var follow = _mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay;
                _source = new MvxSourcePath(value, _description.SourcePath, follow ? (Action)UpdateTarget : null);
                if (_mode != MvxBindingMode.OneWayToSource)
                {
                    UpdateTarget();
                }
            }
        }

        private static IMvxValueConverter FindConverter(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            IMvxValueConverterRegistry converters;
            var converter = Mvx.TryResolve(out converters) ? converters.Find(name) : null;
            if (converter == null)
            {
                Trace.WriteLine("MvxBind: no value converter named " + name);
            }

            return converter;
        }

        private void UpdateTarget()
        {
            object value;
            var source = _source;
            // This stub has no fallback value, so a source that cannot be read leaves the target
            // as it was.
            if (source == null || !source.TryGetValue(out value))
            {
                return;
            }

            if (_converter != null)
            {
                value = _converter.Convert(value, _targetBinding.TargetType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
            }

            if (value == MvxBindingConstant.DoNothing || value == MvxBindingConstant.UnsetValue)
            {
                return;
            }

            OnUiThread(() =>
            {
                if (_disposed || source != _source)
                {
                    return;
                }

                _updatingTarget = true;
                try
                {
                    _targetBinding.SetValue(value);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("MvxBind: setting " + _description.TargetName + " from " + _description.SourcePath + " failed: " + e);
                }
                finally
                {
                    _updatingTarget = false;
                }
            });
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_updatingTarget || _disposed || _source == null)
            {
                return;
            }

            var value = e.Value;
            if (_converter != null)
            {
                value = _converter.ConvertBack(value, _source.LeafType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
            }

            if (value != MvxBindingConstant.DoNothing && value != MvxBindingConstant.UnsetValue)
            {
                _source.TrySetValue(value);
            }
        }

        private static void OnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _source?.Dispose();
            _targetBinding.ValueChanged -= OnTargetValueChanged;
            _targetBinding.Dispose();
        }
    }

    /// <summary>
    /// A dotted property path from a root object: reads and writes its value and, when given a
    /// callback, calls it whenever a property along the path changes (INotifyPropertyChanged).
    /// A getter that throws is logged and gives no value.
    /// </summary>
    internal sealed class MvxSourcePath : IDisposable
    {
        private readonly object _root;
        private readonly string[] _names;
        private readonly Action _changed;
        private readonly List<INotifyPropertyChanged> _listening = new List<INotifyPropertyChanged>();

        public MvxSourcePath(object root, string path, Action changed)
        {
            _root = root;
            path = (path ?? string.Empty).Trim();
            // Paths are split on dots only, and FindProperty skips indexed properties. So an
            // indexer step such as Items[0], which MvvmCross source paths accept, is looked up as
            // a plain property name and is not found.
            _names = path.Length == 0 || path == "." ? new string[0] : path.Split('.').Select(n => n.Trim()).ToArray();
            _changed = changed;
            Listen();
        }

        public Type LeafType
        {
            get
            {
                object parent;
                return _names.Length > 0 && TryGetParent(out parent) && parent != null
                    ? FindProperty(parent.GetType(), _names[_names.Length - 1])?.PropertyType ?? typeof(object)
                    : typeof(object);
            }
        }

        public bool TryGetValue(out object value)
        {
            value = null;
            object parent;
            if (_root == null || !TryGetParent(out parent))
            {
                return false;
            }

            if (_names.Length == 0)
            {
                value = _root;
                return true;
            }

            return parent == null || TryRead(parent, _names[_names.Length - 1], out value);
        }

        public bool TrySetValue(object value)
        {
            object parent;
            if (_names.Length == 0 || !TryGetParent(out parent) || parent == null)
            {
                return false;
            }

            var name = _names[_names.Length - 1];
            var property = FindProperty(parent.GetType(), name);
            if (property == null || !property.CanWrite)
            {
                Trace.WriteLine("MvxBind: cannot write " + name + " on " + parent.GetType().Name);
                return false;
            }

            try
            {
                property.SetValue(parent, MvxValueConversion.ChangeType(value, property.PropertyType));
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("MvxBind: writing " + name + " on " + parent.GetType().Name + " failed: " + e.GetBaseException().Message);
                return false;
            }
        }

        private bool TryGetParent(out object parent)
        {
            parent = _root;
            for (var i = 0; i < _names.Length - 1; i++)
            {
                if (parent == null)
                {
                    return true;
                }

                if (!TryRead(parent, _names[i], out parent))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool TryRead(object source, string name, out object value)
        {
            value = null;
            var property = FindProperty(source.GetType(), name);
            if (property == null || !property.CanRead)
            {
                Trace.WriteLine("MvxBind: no property " + name + " on " + source.GetType().Name);
                return false;
            }

            try
            {
                value = property.GetValue(source);
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("MvxBind: reading " + name + " on " + source.GetType().Name + " failed: " + e.GetBaseException());
                return false;
            }
        }

        /// <summary>
        /// The public instance property of that name declared nearest the type (a property hidden
        /// with new wins over the one it hides).
        /// </summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null)
                {
                    return property;
                }
            }

            return null;
        }

        private void Listen()
        {
            lock (_listening)
            {
                Unlisten();
                if (_changed == null)
                {
                    return;
                }

                var current = _root;
                for (var i = 0; i < _names.Length && current != null; i++)
                {
                    var notifying = current as INotifyPropertyChanged;
                    if (notifying != null)
                    {
                        // This is an ordinary strong event subscription, held until Unlisten.
                        // MvvmCross subscribes its source steps weakly, so there the source object
                        // does not keep the binding alive.
                        notifying.PropertyChanged += OnPropertyChanged;
                    }

                    _listening.Add(notifying);
                    if (i == _names.Length - 1 || !TryRead(current, _names[i], out current))
                    {
                        break;
                    }
                }
            }
        }

        private void Unlisten()
        {
            foreach (var notifying in _listening.Where(n => n != null))
            {
                notifying.PropertyChanged -= OnPropertyChanged;
            }

            _listening.Clear();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int level;
            lock (_listening)
            {
                level = _listening.IndexOf(sender as INotifyPropertyChanged);
            }

            if (level < 0 || (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _names[level]))
            {
                return;
            }

            if (level < _names.Length - 1)
            {
                Listen();
            }

            _changed?.Invoke();
        }

        public void Dispose()
        {
            lock (_listening)
            {
                Unlisten();
            }
        }
    }
}
