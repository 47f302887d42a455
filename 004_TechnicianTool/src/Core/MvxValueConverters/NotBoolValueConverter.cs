/*
 * Binding converter that returns the inverse of a boolean source value; it overrides only the
 * forward direction.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace TechnicianTool.Core.MvxValueConverters
{
    public class NotBoolValueConverter : MvxValueConverter<bool>
    {
        protected override object Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
