/*
 * Copies an asset details view model onto a new API AssetModel. A null input gives an empty
 * AssetModel instead of null, so callers always get an object.
 */
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Common.Models.Fleet;

namespace TechnicianTool.Core.Extensions.Converters
{
    public static class AssetConverter
    {
        public static AssetModel ToModel(this IAssetDetailsViewModel assetDetailsViewModel)
        {
            if (assetDetailsViewModel == null)
            {
                return new AssetModel();
            }

            // Names differ between the two types: LongAssetId goes to Id, ShortAssetId to
            // FmVehicleId, OrganisationName to Organisation, SiteName to Site and ImageWidth to
            // ImageWith. Labels, heading, environment, permission flags and firmware versions are
            // not copied.
            return new AssetModel
            {
                Id = assetDetailsViewModel.LongAssetId,
                Description = assetDetailsViewModel.AssetDescription,
                RegistrationNumber = assetDetailsViewModel.Registration,
                Make = assetDetailsViewModel.Make,
                Model = assetDetailsViewModel.Model,
                Year = assetDetailsViewModel.Year,
                VinNumber = assetDetailsViewModel.VinNumber,
                Colour = assetDetailsViewModel.Colour,
                ImageUrl = assetDetailsViewModel.ImageUrl,
                ImageWith = assetDetailsViewModel.ImageWidth,
                ImageHeight = assetDetailsViewModel.ImageHeight,
                Selected = assetDetailsViewModel.Selected,
                Organisation = assetDetailsViewModel.OrganisationName,
                SiteId = assetDetailsViewModel.SiteId,
                Site = assetDetailsViewModel.SiteName,
                FmVehicleId = assetDetailsViewModel.ShortAssetId,
                Imei = assetDetailsViewModel.IMEI
            };
        }
    }
}
