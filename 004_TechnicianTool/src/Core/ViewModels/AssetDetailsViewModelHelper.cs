/*
 * Holds the display state for one asset's details panel. It keeps text values that raise
 * property-change notifications when set, fixed label strings read from LanguageResolver, and a
 * flag for whether the content starts expanded. Another view model fills the values on an instance
 * shared through IAssetDetailsViewModelHelper, and bound views pick up each change through the
 * notifications.
 */
using MvvmCross.Core.ViewModels;
using TechnicianTool.Core.ViewModels.Interfaces;

namespace TechnicianTool.Core.ViewModels
{       
    public class AssetDetailsViewModelHelper : MvxViewModel, IAssetDetailsViewModelHelper
    {
        private string _heading;
        private string _assetDescription;
        private string _registration;
        private string _assetId;
        private string _iMEI;
        private int _varCon;
        /// <summary>
        /// Starts true, so the content is expanded until something sets it false; the setter
        /// notifies bindings of each change.
        /// </summary>
        private bool _mustExpandContent = true;

        public AssetDetailsViewModelHelper()
        {
        }

        public string Heading
        {
            get => _heading;
            set
            {
                _heading = value;
                RaisePropertyChanged(() => Heading);
            }
        }

        public string AssetDescription
        {
            get => _assetDescription;
            set
            {
                _assetDescription = value;
                RaisePropertyChanged(() => AssetDescription);
            }
        }

        public string Registration
        {
            get => _registration;
            set
            {
                _registration = value;
                RaisePropertyChanged(() => Registration);
            }
        }

        public string AssetId
        {
            get => _assetId;
            set
            {
                _assetId = value;
                RaisePropertyChanged(() => AssetId);
            }
        }

        public string IMEI
        {
            get => _iMEI;
            set
            {
                _iMEI = value;
                RaisePropertyChanged(() => IMEI);
            }
        }

        /// <summary>
        /// Unlike the properties above, these two raise no change notification, so a bound view is
        /// not told when they change; GetAssets in the search view model reassigns the whole helper
        /// to get views to re-read them.
        /// </summary>
        public string OrganisationName { get; set; }

        public string SiteName { get; set; }

        /// <summary>
        /// Labels have no setters and are read from LanguageResolver on every get, so they follow
        /// whatever that resolver returns at the time.
        /// </summary>
        public string AssetDescriptionLabel => LanguageResolver.AssetDescription;

        public string RegistrationLabel => LanguageResolver.Registration;

        public string AssetIdLabel => LanguageResolver.AssetId;

        public string IMEILabel => LanguageResolver.IMEI;

        public string OrganisationNameLabel => LanguageResolver.SelectionOrg;

        public string SiteNameLabel => LanguageResolver.SelectionSite;

        public bool MustExpandContent
        {
            get => _mustExpandContent;
            set
            {
                _mustExpandContent = value;
                RaisePropertyChanged(() => MustExpandContent);
            }
        }

        /// <summary>
        /// Stored and announced like the other values; nothing in this class reads it.
        /// </summary>
        public int VarCon
        {
            get => _varCon;
            set
            {
                _varCon = value;
                RaisePropertyChanged(() => VarCon);
            }
        }
    }
}
