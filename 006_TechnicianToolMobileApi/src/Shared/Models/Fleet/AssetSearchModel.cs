namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    /// <summary>
    /// The asset search model.
    /// </summary>
    public class AssetSearchModel
    {
        /// <summary>
        /// The site id.
        /// </summary>
        public long SiteId { get; set; }

        /// <summary>
        /// The free search text.
        /// </summary>
        public string SearchText { get; set; }
    }
}
