using System.Globalization;
using Color = System.Drawing.Color;
using MvvmCross.Plugin.Color;

namespace TechnicianTool.Core.Converters
{
    /// <summary>
    /// Maps true to red and false to a dark grey for editable text.
    /// </summary>
    public class EditableTextColorRedValueConverter : MvxColorValueConverter<bool>
    {
        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            if (value == false)
            {
                return Color.FromArgb(99, 98, 100);
            }
            else
            {
                return Color.FromArgb(255, 0, 0);
            }
        }
    }
}
