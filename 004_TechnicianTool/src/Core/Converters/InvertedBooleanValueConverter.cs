/*
 * Negates a bound boolean in both directions, so a view property shows the opposite of a
 * view-model flag and also writes the opposite back.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace TechnicianTool.Core.Converters
{
    public class InvertedBooleanValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool originalBooleanValue, Type targetType, object parameter, CultureInfo culture)
        {
            return !originalBooleanValue;
        }

        protected override bool ConvertBack(bool originalBooleanValue, Type targetType, object parameter, CultureInfo culture)
        {
            return !originalBooleanValue;
        }
    }
}
