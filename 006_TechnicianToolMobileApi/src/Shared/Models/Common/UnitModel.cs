/*
 * Shows a numeric string value with its unit, with the rounding set by the value's data type.
 * ToString tries a fixed order: empty value, missing unit, zero, Decimal, None, then whole-number
 * rounding. Any conversion failure falls back to the raw value and unit. UnitExtensions reads the
 * value as a double, returning 0 for a null unit.
 */
using System;
using System.Globalization;
using TechnicianTool.Mobile.Api.Shared.Common;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class UnitModel : IUnitModel
    {
        /// <summary>
        /// A unit built with no arguments has data type None, so a value set later is shown raw.
        /// </summary>
        public UnitModel()
        {
            Value = null;
            Unit = null;
            ValueDataType = UnitModelDataType.None;
        }
        public UnitModel(string value, string unit, UnitModelDataType valueDataType = UnitModelDataType.Decimal)
        {
            Value = value;
            Unit = unit;
            ValueDataType = valueDataType;
        }

        public string Value { get; set; }
        public string Unit { get; set; }
        public string DisplayString => ToString();
        public UnitModelDataType ValueDataType { get; set; }

        public override string ToString()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Value)) { return string.Empty; }
                if (string.IsNullOrWhiteSpace(Unit)) { return Value; }

                // Value is parsed with the invariant culture, so "." is its decimal point; a zero
                // value shows as "0 km" whatever its data type.
                if (Convert.ToDouble(Value, CultureInfo.InvariantCulture).Equals(0))
                    return string.Format("{0} {1}", 0, Unit).Trim();
                
                // The "#.#" format keeps at most one decimal in the current culture, so "12.34"
                // and "km" give "12.3 km".
                if (ValueDataType == UnitModelDataType.Decimal)
                    return string.Format("{0} {1}", Convert.ToDouble(Value, CultureInfo.InvariantCulture).ToString("#.#", CultureInfo.CurrentCulture), Unit).Trim();
                
                if(ValueDataType == UnitModelDataType.None)
                    return string.Format("{0} {1}", Value, Unit).Trim();
                
                // Other data types round to a whole number: "12.6" gives "13", then 13 km. A
                // result outside the Int16 range throws and falls back to the raw text.
                return string.Format("{0} {1}", Convert.ToInt16(Convert.ToDouble(Value, CultureInfo.InvariantCulture).ToString("#", CultureInfo.CurrentCulture)), Unit).Trim();
            }
            catch(Exception)
            {
                return string.Format("{0} {1}", Value, Unit).Trim();
            }
        }
    }

    public static class UnitExtensions
    {
        public static double ToDouble(this IUnitModel unit)
        {
            // A null unit counts as zero instead of throwing.
            if (unit == null) { return 0.0; }

            return HelperUtils.ToTechToolDouble(unit.Value);
        }
    }
}
