namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    /// <summary>
    ///     Result of the image upload.
    /// </summary>
    public sealed class AssetImageUploadResultModel
    {
        /// <summary>
        ///     Successful result.
        /// </summary>
        public bool IsSuccessful { get; set; }

        /// <summary>
        ///     Not true or false result. Image that was returned from server.
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
