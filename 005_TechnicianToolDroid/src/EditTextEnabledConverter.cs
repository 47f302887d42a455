/*
 * Converts a bool binding into an EditText input type: true allows numeric entry with a decimal
 * point, while false gives InputTypes.Null, so the field requests no input class.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;
using TechnicianTool.Core;
using Android.Text;

namespace TechnicianTool.Droid
{
    public class EditTextEnabledConverter
    : MvxValueConverter<bool, InputTypes>
    {

        protected override InputTypes Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                return InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            }
            else
            {
                return InputTypes.Null;
            }
        }


    }


}
