// Stand-in for MvvmCross 5's Visibility plugin (MvvmCross.Plugins.Visibility): converters to MvxVisibility.
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Plugins;
using MvvmCross.Platform.UI;

namespace MvvmCross.Plugins.Visibility
{
    public abstract class MvxBaseVisibilityValueConverter<T> : MvxValueConverter<T, MvxVisibility>
    {
        protected override MvxVisibility Convert(T value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, parameter, culture);
        }

        protected abstract MvxVisibility Convert(T value, object parameter, CultureInfo culture);
    }

    public abstract class MvxBaseVisibilityValueConverter : MvxBaseVisibilityValueConverter<object>
    {
        /// <summary>
        /// True for true, a number above zero (or above the parameter), a non-blank text, or any
        /// other object; false for null.
        /// </summary>
        protected bool IsATrueValue(object value, object parameter, bool defaultValue)
        {
            if (value == null)
            {
                return false;
            }

            if (value is bool)
            {
                return (bool)value;
            }

            if (value is int)
            {
                return (int)value > (parameter == null ? 0 : int.Parse(parameter.ToString(), CultureInfo.InvariantCulture));
            }

            if (value is double)
            {
                return (double)value > 0;
            }

            if (value is string)
            {
                return !string.IsNullOrWhiteSpace((string)value);
            }

            return defaultValue;
        }
    }

    /// <summary>
    /// A true value shows the view, anything else collapses it.
    /// </summary>
    public class MvxVisibilityValueConverter : MvxBaseVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            return IsATrueValue(value, parameter, true) ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }
    }

    /// <summary>
    /// The converters need nothing registered; the platform layer turns an MvxVisibility into
    /// its own.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}
