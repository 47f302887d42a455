/*
 * Reads the value's text as a boolean and inverts it before the base visibility conversion; text
 * that fails to parse counts as false, so true is passed on.
 */
using System;
using System.Globalization;
using MvvmCross.Plugins.Visibility;

namespace TechnicianTool.Core.MvxValueConverters
{
    public class NotBoolVisibilityValueConverter : MvxVisibilityValueConverter
    {
        protected override MvvmCross.Platform.UI.MvxVisibility Convert(object value, object parameter, CultureInfo culture)
        {
            bool val;
            bool.TryParse(value.ToString(), out val);

            return base.Convert(!val, parameter, culture);
        }
    }
}
