/*
 * A bindable view model holding the details of one asset. Each settable property stores its value
 * and raises a change notification so that bound views refresh. The label properties return
 * localized text from LanguageResolver. UpdateDetails fills the identity, organisation and site
 * fields from an AssetViewModel, and takes the environment and organisation id from the resolved
 * IDataService. ChangeSiteCommand runs GoChangeSite, which navigates to ChangeAssetSitesViewModel
 * only while CanEditAssetPhotoPermission is true.
 */
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Navigation;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.Helpers;

namespace TechnicianTool.Core.ViewModels
{
    public class AssetDetailsViewModel : MvxViewModel, IAssetDetailsViewModel
    {
        private bool _updatedFromMobile;

        /// <summary>
        /// Like every settable property in this class, the setter stores the value and then raises
        /// a notification for this property alone. It notifies even when the new value equals the
        /// old one. UpdateDetails never assigns this one, so it keeps whatever value another caller
        /// last set.
        /// </summary>
        public bool UpdatedFromMobile
        {
            get => _updatedFromMobile;
            set{
                _updatedFromMobile = value;
                RaisePropertyChanged(() => UpdatedFromMobile);}
        }

        /// <summary>
        /// Set from AssetViewModel.AssetId in UpdateDetails. It is kept apart from the nullable
        /// ShortAssetId, which comes from a different source field.
        /// </summary>
        private long _longAssetId;

        public long LongAssetId
        {
            get => _longAssetId; set{ _longAssetId = value; 
                                                        RaisePropertyChanged(() => LongAssetId);}
        }

        private string _assetDescription;

        public string AssetDescription
        {
            get => _assetDescription;
            set { _assetDescription = value;
                                                RaisePropertyChanged(() => AssetDescription); }
        }
        /// <summary>
        /// Recomputed from AssetDescription on each read, passing 25 as the limit to
        /// StringHelper.Truncate. It has no backing field, and AssetDescription's setter raises no
        /// notification for it.
        /// </summary>
        public string TruncatedDescription => StringHelper.Truncate(AssetDescription, 25);

        /// <summary>
        /// These label getters read LanguageResolver on every access and raise no change
        /// notifications. A view sees new text only when it reads the label again.
        /// </summary>
        public string MakeLabel => LanguageResolver.Make;
        public string ModelLabel => LanguageResolver.Model;
        public string VinNumberLabel => LanguageResolver.VIN;
        public string YearLabel => LanguageResolver.Year;
        public string ColourLabel => LanguageResolver.AssetColor;
        private string _registration;

        public string Registration
        {
            get => _registration;
            set
            {
                _registration = value;
                RaisePropertyChanged(() => Registration);
            }
        }

        /// <summary>
        /// Make, Model, Year, VinNumber and Colour are plain strings that UpdateDetails does not
        /// assign. They stay null until something else sets them. Year is held as text rather than
        /// as a number.
        /// </summary>
        private string _make;
        public string Make
        {
            get => _make;
            set
            {
                _make = value;
                RaisePropertyChanged(() => Make);
            }
        }

        private string _model;
        public string Model
        {
            get => _model;
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        private string _year;
        public string Year
        {
            get => _year;
            set
            {
                _year = value;
                RaisePropertyChanged(() => Year);
            }
        }

        private string _vinNumber;
        public string VinNumber
        {
            get => _vinNumber;
            set
            {
                _vinNumber = value;
                RaisePropertyChanged(() => VinNumber);
            }
        }

        private string _colour;
        public string Colour
        {
            get => _colour;
            set
            {
                _colour = value;
                RaisePropertyChanged(() => Colour);
            }
        }

        private string _imageUrl;
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        /// <summary>
        /// ImageWidth and ImageHeight are ints that default to 0 until set. UpdateDetails does not
        /// assign them or ImageUrl.
        /// </summary>
        private int _imageWidth;
        public int ImageWidth
        {
            get => _imageWidth;
            set
            {
                _imageWidth = value;
                RaisePropertyChanged(() => ImageWidth);
            }
        }
        private int _imageHeight;
        public int ImageHeight
        {
            get => _imageHeight;
            set
            {
                _imageHeight = value;
                RaisePropertyChanged(() => ImageHeight);
            }
        }
        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        private string _organisationName;
        public string OrganisationName
        {
            get => _organisationName;
            set
            {
                _organisationName = value;
                RaisePropertyChanged(() => OrganisationName);
            }
        }

        /// <summary>
        /// Assigned from AssetViewModel.SiteId in UpdateDetails, alongside SiteName, so that the id
        /// and the name shown come from the same asset.
        /// </summary>
        private long _siteId;
        public long SiteId
        {
            get => _siteId;
            set
            {
                _siteId = value;
                RaisePropertyChanged(() => SiteId);
            }
        }

        private string _siteName;
        public string SiteName
        {
            get => _siteName;
            set
            {
                _siteName = value;
                RaisePropertyChanged(() => SiteName);
            }
        }

        /// <summary>
        /// Nullable because the source value AssetViewModel.FmVehicleId is assigned directly. A
        /// null here makes ShortAssetIdString empty.
        /// </summary>
        private int? _shortAssetId;
        public int? ShortAssetId
        {
            get => _shortAssetId;
            set
            {
                _shortAssetId = value;
                RaisePropertyChanged(() => ShortAssetId);
            }
        }
        private string  _iMEI;
        public string IMEI
        {
            get => _iMEI;
            set
            {
                _iMEI = value;
                RaisePropertyChanged(() => IMEI);
            }
        }

        private string _mobileDeviceType;
        public string MobileDeviceType
        {
            get => _mobileDeviceType;
            set
            {
                _mobileDeviceType = value;
                RaisePropertyChanged(() => MobileDeviceType);
            }
        }

        /// <summary>
        /// Heading, Environment and OrganisationId only store and notify. Of these, UpdateDetails
        /// fills Environment and OrganisationId; Heading must be set elsewhere.
        /// </summary>
        private string _heading;
        public string Heading
        {
            get => _heading;
            set
            {
                _heading = value;
                RaisePropertyChanged(() => Heading);
            }
        }

        private long _organisationId;
        public long OrganisationId
        {
            get => _organisationId;
            set
            {
                _organisationId = value;
                RaisePropertyChanged(() => OrganisationId);
            }
        }

        private string _environment;
        public string Environment
        {
            get => _environment;
            set
            {
                _environment = value;
                RaisePropertyChanged(() => Environment);
            }
        }

        public string ShortAssetIdString
        {
            // Derived from ShortAssetId on each read: a value of 42 gives "42", and a null value
            // gives an empty string, because Nullable<int>.ToString returns "" when no value is
            // present.
            get => ShortAssetId.ToString();
            set
            {
                _shortAssetIdString = value;
                RaisePropertyChanged(() => ShortAssetIdString);
            }
        }

        public string AssetDescriptionLabel => LanguageResolver.AssetDescription;
        public string RegistrationLabel => LanguageResolver.Registration;
        public string AssetIdLabel => LanguageResolver.AssetId;
        public string IMEILabel => LanguageResolver.IMEI;
        public string OrganisationNameLabel => LanguageResolver.SelectionOrg;
        public string SiteNameLabel => LanguageResolver.SelectionSite;

        private string _shortAssetIdString;
        private bool _canEditAssetPhotoPermission;
        private bool _canEditAssetPhotoAndroidPermission;
        private int _countPermissionRequested;
        private bool _canAccessUpdateMobileSettings;
        private bool _canAssignImei;
        private IMvxAsyncCommand _changeSiteCommand;

        /// <summary>
        /// Besides being bindable, this flag decides whether GoChangeSite navigates at all.
        /// </summary>
        public bool CanEditAssetPhotoPermission
        {
            get => _canEditAssetPhotoPermission;
            set
            {
                _canEditAssetPhotoPermission = value;
                RaisePropertyChanged(() => CanEditAssetPhotoPermission);
            }
        }
        public bool CanEditAssetPhotoAndroidPermission
        {
            get => _canEditAssetPhotoAndroidPermission;
            set
            {
                _canEditAssetPhotoAndroidPermission = value;
                RaisePropertyChanged(() => CanEditAssetPhotoAndroidPermission);
            }
        }
        /// <summary>
        /// A plain counter that starts at 0. Nothing in this class increments it, so callers own
        /// its value.
        /// </summary>
        public int CountPermissionRequested
        {
            get => _countPermissionRequested;
            set
            {
                _countPermissionRequested = value;
                RaisePropertyChanged(() => CountPermissionRequested);
            }
        }
        public bool CanAccessUpdateMobileSettings
        {
            get => _canAccessUpdateMobileSettings;
            set
            {
                _canAccessUpdateMobileSettings = value;
                RaisePropertyChanged(() => CanAccessUpdateMobileSettings);
            }
        }
        public bool CanAssignImei
        {
            get => _canAssignImei;
            set
            {
                _canAssignImei = value;
                RaisePropertyChanged(() => CanAssignImei);
            }
        }

        /// <summary>
        /// The command is created on first read and cached in _changeSiteCommand, so every later
        /// read returns the same instance bound to GoChangeSite.
        /// </summary>
        public IMvxAsyncCommand ChangeSiteCommand => _changeSiteCommand = _changeSiteCommand ?? new MvxAsyncCommand(GoChangeSite);

        /// <summary>
        /// The two firmware properties use fields without an underscore prefix. They are not filled
        /// by UpdateDetails.
        /// </summary>
        private string firmwareVersion;
        public string FirmwareVersion
        {
            get => firmwareVersion;
            set
            {
                firmwareVersion = value;
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        private string preferredFirmwareVersion;
        public string PreferredFirmwareVersion
        {
            get => preferredFirmwareVersion;
            set
            {
                preferredFirmwareVersion = value;
                RaisePropertyChanged(() => PreferredFirmwareVersion);
            }
        }

        /// <summary>
        /// Completes without doing anything when CanEditAssetPhotoPermission is false. The
        /// navigation service is resolved from the IoC container on each call, not injected.
        /// </summary>
        public async Task GoChangeSite()
        {
            if (CanEditAssetPhotoPermission)
            {
                // Navigate is awaited, so the returned task completes only after the navigation
                // call completes.
                var _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                await _navigationService.Navigate<ChangeAssetSitesViewModel>();
            }
        }

        /// <summary>
        /// Copies the fields of one AssetViewModel into this shared instance. Each assignment
        /// raises its own notification, so bound views update property by property. Fields not
        /// named here keep their previous values from an earlier asset.
        /// </summary>
        public void UpdateDetails(AssetViewModel assetViewModel)
        {
            // The environment and organisation id come from the data service's current state, not
            // from the asset. Both reflect whatever the data service holds at the moment of the
            // call.
            Environment = Mvx.IoCProvider.Resolve<IDataService>().CurrentEnvironment;
            OrganisationId = Mvx.IoCProvider.Resolve<IDataService>().CurrentOrganisationId64;
            LongAssetId = assetViewModel.AssetId;
            AssetDescription = assetViewModel.Description;
            Registration = assetViewModel.RegistrationNumber;
            // FmVehicleId feeds ShortAssetId, while AssetId above feeds LongAssetId.
            ShortAssetId = assetViewModel.FmVehicleId;
            OrganisationName = assetViewModel.Organisation;
            SiteName = assetViewModel.Site;
            IMEI = assetViewModel.IMEI;
            SiteName = assetViewModel.Site;
            SiteId = assetViewModel.SiteId;
            // Copies the asset's own Selected flag. AssetSearchViewModel sets that flag to true
            // before calling this method for a single search result.
            Selected = assetViewModel.Selected;
        }
    }
}
