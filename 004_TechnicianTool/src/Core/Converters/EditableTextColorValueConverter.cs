namespace TechnicianTool.Core.Converters
{
    using System;
    using MvvmCross.Platform.UI;
    using MvvmCross.Plugins.Color;

    /// <summary>
    /// Editable text color value converter.
    /// </summary>
    public class EditableTextColorValueConverter :
        MvxColorValueConverter<bool>
    {
        /// <summary>
        /// Convert the specified value, parameter and culture.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        protected override MvxColor Convert(bool value, object parameter, System.Globalization.CultureInfo culture)
        {
            // Read-only text is drawn grey (99, 98, 100).
            if (value == false)
            {
                return new MvxColor(99, 98, 100);
            }

            // Editable text is drawn green (85, 182, 78).
            return new MvxColor(85, 182, 78);
        }
    }
}
