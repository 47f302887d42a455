using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    /// <summary>
    ///     Image upload request.
    /// </summary>
    public sealed class AssetImageUploadRequest
    {
        /// <summary>
        ///     The assets id.
        /// </summary>
        public long AssetId { get; set; }

        /// <summary>
        ///     Allowed image name.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        ///     Allowed image type.
        /// </summary>
        public AllowedImageType ImageType { get; set; }

        /// <summary>
        ///     Byte[] data. (Relevant encoding should take place client side)
        /// </summary>
        public byte[] ImageData { get; set; }

        /// <summary>
        ///     Image with.
        /// </summary>
        public int ImageWith { get; set; }

        /// <summary>
        ///     Image height.
        /// </summary>
        public int ImageHeight { get; set; }
    }
}
