// Stand-in for MvvmCross 5's Color plugin (MvvmCross.Plugins.Color): converters to MvxColor.
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Plugins;
using MvvmCross.Platform.UI;

namespace MvvmCross.Plugins.Color
{
    public abstract class MvxColorValueConverter<T> : MvxValueConverter<T, MvxColor>
    {
        protected override MvxColor Convert(T value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, parameter, culture);
        }

        protected abstract MvxColor Convert(T value, object parameter, CultureInfo culture);
    }

    public abstract class MvxColorValueConverter : MvxColorValueConverter<object>
    {
    }

    /// <summary>
    /// The converters need nothing registered; the platform layer turns an MvxColor into its
    /// own colour.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}
