/*
 * Describes an asset details view model: editable asset data, get-only display labels, a site
 * change command, permission flags and firmware versions. AssetConverter reads the data members to
 * build an AssetModel. The labels, permissions, heading, environment and firmware members take no
 * part in that mapping.
 */
namespace TechnicianTool.Core.ViewModels.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Core.Navigation;
    using TechnicianTool.Common.Constants;
    using TechnicianTool.Common.Enums;
    using TechnicianTool.Common.Enums.Bluetooth;
    using TechnicianTool.Core.Extensions;
    using TechnicianTool.Core.Models.Bluetooth;
    using TechnicianTool.Core.Services.Contracts;
    using TechnicianTool.Core.ViewModels;
    using TechnicianTool.Mobile.Api.Common.Models;

    public interface IAssetDetailsViewModel
    {
        // Login, update Mobile Settings page Asset Details
        bool UpdatedFromMobile { get; set; }

        long LongAssetId { get; set; }

        string AssetDescription { get; set; }

        /// <summary>
        /// Get-only, unlike AssetDescription, so bindings can read it but not set it.
        /// </summary>
        string TruncatedDescription { get; }

        string Registration { get; set; }

        string Make { get; set; }

        string Model { get; set; }

        string Year { get; set; }

        string VinNumber { get; set; }

        string Colour { get; set; }

        /// <summary>
        /// The label properties are get-only, while the values beside them are settable, so a view
        /// can write the values but not the captions.
        /// </summary>
        string MakeLabel { get; }

        string ModelLabel { get; }

        string YearLabel { get; }

        string VinNumberLabel { get; }

        string ColourLabel { get; }

        string ImageUrl { get; set; }

        /// <summary>
        /// AssetConverter copies this to AssetModel.ImageWith.
        /// </summary>
        int ImageWidth { get; set; }

        int ImageHeight { get; set; }

        bool Selected { get; set; }

        long SiteId { get; set; }

        string SiteName { get; set; }

        string OrganisationName { get; set; }

        /// <summary>
        /// Nullable, unlike LongAssetId, and copied to FmVehicleId. ShortAssetIdString is a
        /// separate settable string, and nothing in this contract keeps the two in step.
        /// </summary>
        int? ShortAssetId { get; set; }

        string IMEI { get; set; }

        string MobileDeviceType { get; set; }

        string ShortAssetIdString { get; set; }

        string Heading { get; set; }

        long OrganisationId { get; set; }

        string Environment { get; set; }

        string AssetDescriptionLabel { get; }

        string RegistrationLabel { get; }

        string AssetIdLabel { get; }

        string IMEILabel { get; }

        string OrganisationNameLabel { get; }

        string SiteNameLabel { get; }

        /// <summary>
        /// Changing site is offered both as a bindable async command and as a method that returns a
        /// Task.
        /// </summary>
        IMvxAsyncCommand ChangeSiteCommand { get; }

        Task GoChangeSite();

        // Login page
        bool CanEditAssetPhotoPermission { get; set; }

        bool CanEditAssetPhotoAndroidPermission { get; set; }

        int CountPermissionRequested { get; set; }

        bool CanAccessUpdateMobileSettings { get; set; }

        // Update Mobile Setting page
        bool CanAssignImei { get; set; }

        /// <summary>
        /// After connect, the device active FW and preferred FW will be returned
        /// via DiagnosticParameters.  These are used to determine if the user
        /// will be prompted to update the device to preferred FW.
        /// </summary>
        string FirmwareVersion { get; set; }

        /// <summary>
        /// Set alongside FirmwareVersion from the diagnostic parameters, as the comment above
        /// describes.
        /// </summary>
        string PreferredFirmwareVersion { get; set; }

        /// <summary>
        /// Takes an AssetViewModel as the source for refreshing the details held here.
        /// </summary>
        void UpdateDetails(AssetViewModel assetViewModel);
    }
}
