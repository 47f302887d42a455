/*
 * MvvmCross colour converter for a boolean: false gives a dark grey (99, 98, 100) and true gives
 * pure red, so editable text turns red when the flag is set.
 */
using System.Globalization;
using MvvmCross.Platform.UI;
using MvvmCross.Plugins.Color;

namespace TechnicianTool.Core.Converters
{
    public class EditableTextColorRedValueConverter : MvxColorValueConverter<bool>
    {
        protected override MvxColor Convert(bool value, object parameter, CultureInfo culture)
        {
            if (value == false)
            {
                return new MvxColor(99, 98, 100);
            }
            else
            {
                return new MvxColor(255, 0, 0);
            }
        }
    }
}
