/*
 * Holds one asset's details as bindable properties for list rows and asset screens; each setter
 * stores the value and raises a change notification for its own property. Selected also rewrites
 * Drawable to a checked or unchecked drawable name, so a row bound to Drawable shows its check
 * state without reading Selected. AssetsViewModel matches items by AssetId, flips Selected, and
 * maps the chosen item to an AssetModel for navigation, so the property names here are also what
 * that mapping reads.
 */
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.ViewModels.Interfaces;

namespace TechnicianTool.Core.ViewModels
{
    public class AssetViewModel : MessengerBaseViewModel
    {
        private string _colour;
        private string _description;
        /// <summary>
        /// Nullable, so an asset may carry no vehicle id; null is stored and notified like any
        /// other value.
        /// </summary>
        private int? _fmVehicleId;
        /// <summary>
        /// Backs AssetId, the key AssetsViewModel uses to find list items, so the first item with a
        /// matching id is the one checked or unchecked.
        /// </summary>
        private long _id;
        private int _imageHeight;
        private string _imageUrl;
        private int _imageWidth;
        private string _make;
        private string _model;
        private string _registrationNumber;
        private string _vinNumber;
        private string _year;
        private bool _selected;
        private string _drawable;
        private string _organisation;
        private string _site;
        private long _siteId;
        private string _imei;

        public AssetViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }

        public string Colour
        {
            get { return _colour; }
            set
            {
                _colour = value;
                RaisePropertyChanged(() => Colour);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public int? FmVehicleId
        {
            get { return _fmVehicleId; }
            set
            {
                _fmVehicleId = value;
                RaisePropertyChanged(() => FmVehicleId);
            }
        }

        public long AssetId
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => AssetId);
            }
        }
        /// <summary>
        /// Read from LanguageResolver on every get and never notified, so a binding only picks up a
        /// changed text when it re-reads the property.
        /// </summary>
        public string AssetIdLabelText => LanguageResolver.AssetIdLabelText;

        public int ImageHeight
        {
            get { return _imageHeight; }
            set
            {
                _imageHeight = value;
                RaisePropertyChanged(() => ImageHeight);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        /// <summary>
        /// Bindings must use this property name as written; it reads and writes _imageWidth.
        /// </summary>
        public int ImageWith
        {
            get { return _imageWidth; }
            set
            {
                _imageWidth = value;
                RaisePropertyChanged(() => ImageWith);
            }
        }

        public string Make
        {
            get { return _make; }
            set
            {
                _make = value;
                RaisePropertyChanged(() => Make);
            }
        }

        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        public string RegistrationNumber
        {
            get { return _registrationNumber; }
            set
            {
                _registrationNumber = value;
                RaisePropertyChanged(() => RegistrationNumber);
            }
        }

        public string VinNumber
        {
            get { return _vinNumber; }
            set
            {
                _vinNumber = value;
                RaisePropertyChanged(() => VinNumber);
            }
        }

        /// <summary>
        /// Held as text, with no parsing or range check.
        /// </summary>
        public string Year
        {
            get { return _year; }
            set
            {
                _year = value;
                RaisePropertyChanged(() => Year);
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // Drawable is set before Selected is raised, so by the time the Selected
                // notification fires, Drawable already matches; both notifications fire on every
                // set, even when the value is unchanged.
                Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
                RaisePropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// Publicly settable, so setting it directly can make it disagree with Selected until
        /// Selected is set again.
        /// </summary>
        public string Drawable
        {
            get { return _drawable; }
            set
            {
                _drawable = value;
                RaisePropertyChanged(() => Drawable);
            }
        }

        public string Organisation
        {
            get { return _organisation; }
            set
            {
                _organisation = value;
                RaisePropertyChanged(() => Organisation);
            }
        }

        public string Site
        {
            get { return _site; }
            set
            {
                _site = value;
                RaisePropertyChanged(() => Site);
            }
        }

        public long SiteId
        {
            get { return _siteId; }
            set
            {
                _siteId = value;
                RaisePropertyChanged(() => SiteId);
            }
        }

        /// <summary>
        /// AssetsViewModel does not pass this value to the details helper on selection; it shows
        /// the not-available text there instead.
        /// </summary>
        public string IMEI
        {
            get { return _imei; }
            set
            {
                _imei = value;
                RaisePropertyChanged(() => IMEI);
            }
        }

        /// <summary>
        /// The asset menu's screens share one set of asset details, filled from the chosen asset;
        /// its environment and organisation are the ones this asset is fetched from.
        /// </summary>
        public IAssetDetailsViewModel AssetDetailsViewModel => Mvx.Resolve<IAssetDetailsViewModel>();
    }
}
