/*
 * Result of an asset image upload: a success flag and the resulting image URL.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public sealed class AssetImageUploadResultModel
	{
		public bool IsSuccessful { get; set; }

		public string ImageUrl { get; set; }
	}
}
