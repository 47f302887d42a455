/*
 * Holds asset header data for a view: seven settable values, six of them paired with a read-only
 * label (Heading has none), plus MustExpandContent.
 */
namespace TechnicianTool.Core.ViewModels.Interfaces
{
    public interface IAssetDetailsViewModelHelper
    {
        string Heading { get; set; }
        string AssetDescription { get; set; }
        string Registration { get; set; }
        string AssetId { get; set; }
        string IMEI { get; set; }
        string OrganisationName { get; set; }
        string SiteName { get; set; }

        string AssetDescriptionLabel { get; }
        string RegistrationLabel { get; }
        string AssetIdLabel { get; }
        string IMEILabel { get; }
        string OrganisationNameLabel { get; }
        string SiteNameLabel { get; }

        bool MustExpandContent { get; set; }
    }
}
