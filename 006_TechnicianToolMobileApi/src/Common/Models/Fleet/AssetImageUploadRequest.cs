/*
 * Upload payload for one asset's image: raw bytes, a name, an AllowedImageType value, and pixel
 * width and height.
 */
using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public sealed class AssetImageUploadRequest
	{
		public long AssetId { get; set; }

		public string ImageName { get; set; }

		public AllowedImageType ImageType { get; set; }

		public byte[] ImageData { get; set; }

		public int ImageWith { get; set; }

		public int ImageHeight { get; set; }
	}
}
