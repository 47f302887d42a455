/*
 * Pairs a numeric value held as a string with a unit label and renders the two for display,
 * rounding according to ValueDataType. UnitExtensions turns any IUnitModel's value into a double
 * through HelperUtils.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System;
    using System.Globalization;
    using TechnicianTool.Mobile.Api.Common.Enums;
    using TechnicianTool.Mobile.Api.Common.Utils;

    public class UnitModel : IUnitModel
    {
        /// <summary>
        /// An empty model has null value and unit, and None as its data type, so ToString returns
        /// empty text.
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

        public string DisplayString
        {
            get { return $"{ToString()}"; }
        }

        public UnitModelDataType ValueDataType { get; set; }

        public override string ToString()
        {
            // A blank value shows nothing, even if a unit is set.
            if (string.IsNullOrWhiteSpace(Value))
            {
                return string.Empty;
            }

            // With no unit, the raw value text is returned without parsing or rounding.
            if (string.IsNullOrWhiteSpace(Unit))
            {
                return Value;
            }

            try
            {
                // The value is parsed with the invariant culture but printed in the current
                // culture. Zero is handled here because the "#" patterns below would print nothing
                // for zero.
                if (Convert.ToDouble(Value, CultureInfo.InvariantCulture).Equals(0))
                {
                    return $"0 {Unit}".Trim();
                }

                if (ValueDataType == UnitModelDataType.Decimal)
                {
                    // Shows at most one decimal place and drops a trailing zero: "12.34" with "km"
                    // gives "12.3 km", and "12.0" gives "12 km".
                    return $"{Convert.ToDouble(Value, CultureInfo.InvariantCulture).ToString("#.#", CultureInfo.CurrentCulture)} {Unit}".Trim();
                }

                if (ValueDataType == UnitModelDataType.None)
                {
                    return $"{Value} {Unit}".Trim();
                }

                if (ValueDataType == UnitModelDataType.Int)
                {
                    // Rounds to whole-number text in the current culture, then parses that text
                    // back with Convert.ToInt32, e.g. "7.6" becomes "8".
                    return $"{Convert.ToInt32(Convert.ToDouble(Value, CultureInfo.InvariantCulture).ToString("#", CultureInfo.CurrentCulture))} {Unit}".Trim();
                }

                // Any other data type goes through Int16. A rounded value outside its range throws
                // and falls into the catch.
                return $"{Convert.ToInt16(Convert.ToDouble(Value, CultureInfo.InvariantCulture).ToString("#", CultureInfo.CurrentCulture))} {Unit}".Trim();
            }
            catch (Exception)
            {
            }

            // Reached after any parse or conversion failure: raw Value and Unit are joined
            // unchanged.
            return $"{Value} {Unit}".Trim();
        }
    }

    public static class UnitExtensions
    {
        public static double ToDouble(this IUnitModel unit)
        {
            // A null unit counts as 0 instead of throwing.
            if (unit == null)
            {
                return 0;
            }

            return HelperUtils.ToTechToolDouble(unit.Value);
        }
    }
}
