/*
 * Describes a value stored as a string with its unit, a read-only DisplayString, and the value's
 * data type.
 */
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public interface IUnitModel
    {
        string Value { get; set; }
        string Unit { get; set; }
        string DisplayString { get; }
        UnitModelDataType ValueDataType { get; set; }
        string ToString();
    }
}
