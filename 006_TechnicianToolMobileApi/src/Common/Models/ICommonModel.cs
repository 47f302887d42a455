namespace TechnicianTool.Mobile.Api.Common.Models
{
    /// <summary>
    /// Specifies that all models should have an Id element
    /// </summary>
    public interface ICommonModel
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        string Id { get; set; }
    }
}
