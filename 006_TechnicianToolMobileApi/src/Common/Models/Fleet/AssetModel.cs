/*
 * Descriptive record of one asset: identity and vehicle details, image URL with pixel size,
 * organisation and site, a selection flag and IMEI.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class AssetModel
	{
		public long Id { get; set; }
		public string Description { get; set; }
		public string RegistrationNumber { get; set; }
		public string Make { get; set; }
		public string Model { get; set; }
		public string Year { get; set; }
		public string VinNumber { get; set; }
		public string Colour { get; set; }
		public string ImageUrl { get; set; }
		public int ImageWith { get; set; }
		public int ImageHeight { get; set; }
		public bool Selected { get; set; }
		public string Organisation { get; set; }
		/// <summary>
		/// SiteId and FmVehicleId are nullable, so an asset may have neither.
		/// </summary>
		public long? SiteId { get; set; }
		public string Site { get; set; }
		public int? FmVehicleId { get; set; }
		public string Imei { get; set; }
	}
}
