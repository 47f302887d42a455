/*
 * Holds the editable details of an asset: description, registration, make, model, color, year and
 * VIN. Each of these properties raises a change notification when set, so a bound view refreshes.
 * The constructor passes the messenger to the base class and resolves the data service. Init then
 * seeds only the description and registration with fixed text.
 */
namespace TechnicianTool.Core
{
    /// <summary>
    /// This is the view model for the EditAsset view
    /// </summary>
    public class EditAssetViewModel : MessengerBaseViewModel
    {
        /// <summary>
        /// Resolved from the MvvmCross container in the constructor, so IDataService must be
        /// registered before this view model is built.
        /// </summary>
        private IDataService _dataService;


        /// <summary>
        /// Unlike the asset fields below, setting Order raises no property change, so a bound view
        /// will not pick up a replacement order after binding.
        /// </summary>
        public OrderViewModel Order { get; set; }


        private string _assetDescription;
        public string AssetDescription
        {
            get { return _assetDescription; }
            set
            {
                _assetDescription = value;
                RaisePropertyChanged(() => AssetDescription);
            }
        }

        private string _registration;
        public string Registration
        {
            get { return _registration; }
            set
            {
                _registration = value;
                RaisePropertyChanged(() => Registration);
            }
        }

        private string _make;
        public string Make
        {
            get { return _make; }
            set
            {
                _make = value;
                RaisePropertyChanged(() => Make);
            }
        }

        private string _model;
        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        private string _color;
        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                RaisePropertyChanged(() => Color);
            }
        }

        private string _year;
        public string Year
        {
            get { return _year; }
            set
            {
                _year = value;
                RaisePropertyChanged(() => Year);
            }
        }

        private string _vin;
        public string VIN
        {
            get { return _vin; }
            set
            {
                _vin = value;
                RaisePropertyChanged(() => VIN);
            }
        }

        public EditAssetViewModel(MvvmCross.Plugins.Messenger.IMvxMessenger messenger) : base(messenger)
        {
            _dataService = MvvmCross.Platform.Mvx.Resolve<IDataService>();
        }

        /// <summary>
        /// Takes no navigation parameters and fills only two fields. Their setters raise
        /// notifications, so the view shows the text at once. Make, Model, Color, Year and VIN stay
        /// null until something sets them.
        /// </summary>
        public void Init()
        {
            AssetDescription = "INIT NAME";
            Registration = "CA INITNIT";
        }
    }
}
