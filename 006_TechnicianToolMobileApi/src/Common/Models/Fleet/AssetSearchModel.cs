/*
 * Search criteria pairing a site id with free text; the empty constructor leaves SiteId at zero
 * and SearchText null.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class AssetSearchModel
	{
        public AssetSearchModel()
        {
        }

		public AssetSearchModel(long siteId, string searchText)
		{
			SiteId = siteId;
			SearchText = searchText;
		}

		public long SiteId { get; set; }

		public string SearchText { get; set; }
	}
}
