using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    /// <summary>
    /// Interface for Unit Model
    /// </summary>
    public interface IUnitModel
    {
        /// <summary>
        /// Gets or sets the Values.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        string Value { get; set; }

        /// <summary>
        /// Gets or sets the Unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        string Unit { get; set; }

        /// <summary>
        /// Gets the display string.
        /// </summary>
        /// <value>
        /// The display string.
        /// </value>
        string DisplayString { get; }

        /// <summary>
        /// Gets or sets the value data type.
        /// </summary>
        /// <value>
        /// The value data type.
        /// </value>
        UnitModelDataType ValueDataType { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        string ToString();
    }
}
