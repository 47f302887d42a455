using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.UI;
using System.Threading.Tasks;


namespace TechnicianTool.Core
{
	using System.Linq.Expressions;

	/// <summary>
	/// Peripheral view model.
	/// </summary>
	public class PeripheralViewModel : MvxViewModel
    {
        #region Private Members
		private string _id;
		private string _mobileDeviceId;
        private string _unitType;
        private string _serial;
		private string _iMEI;
		private List<InventoryItemViewModel> _peripheralsInventoryItems;
		private bool _editMode;
		private IMvxAsyncCommand _editSerialCommand;
		/// <summary>
		/// Starts in the primary colour, the same value EditMode false gives, so the display is
		/// right before EditMode is first set.
		/// </summary>
		private MvxColor _serialTextColor = Colors.Primary;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PeripheralViewModel"/> class.
		/// </summary>
		public PeripheralViewModel()
		{
			
		}
		#endregion

		#region HardCoded labels
		/// <summary>
		/// Gets the item heading.
		/// </summary>
		/// <value>The item heading.</value>
		public string Itemheading
        {
            get
            {
				// Upper-cased with invariant culture so the heading comes out the same on any
				// device locale.
				return LanguageResolver.ItemHeading.ToUpperInvariant();
            }
        }

		/// <summary>
		/// Gets the unit type label.
		/// </summary>
		/// <value>The unit type label.</value>
		public string UnitTypeLabel
        {
            get { return LanguageResolver.UnitType; }
        }

        /// <summary>
        /// Gets the serial label.
        /// </summary>
        /// <value>The serial label.</value>
        public string SerialLabel
        {
            get { return LanguageResolver.Serial; }
        }

		/// <summary>
		/// Gets the imei label.
		/// </summary>
		/// <value>The imei label.</value>
		public string IMEILabel
		{
			get { return LanguageResolver.IMEI.ToUpperInvariant(); }
		}

		/// <summary>
		/// Gets the quantity heading.
		/// </summary>
		/// <value>The quantity heading.</value>
		public string QuantityHeading
		{
			get { return LanguageResolver.QuantityHeading.ToUpperInvariant(); }
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the unit order identifier.
		/// </summary>
		/// <value>The unit order identifier.</value>
		public string Id
		{
			get => this._id;
			set
			{
				this._id = value;
				this.RaisePropertyChanged(() => Id);
			}
		}

		/// <summary>
		/// Gets or sets the mobile device identifier.
		/// </summary>
		/// <value>The mobile device identifier.</value>
		public string MobileDeviceId
		{
			get => this._mobileDeviceId;
			set
			{
				this._mobileDeviceId = value;
				this.RaisePropertyChanged(() => MobileDeviceId);
			}
		}

		/// <summary>
		/// Gets or sets the type of the unit.
		/// </summary>
		/// <value>The type of the unit.</value>
		public string UnitType
        {
            get => this._unitType;
            set
            {
				this._unitType = value;
				this.RaisePropertyChanged(() => UnitType);
            }
        }

        /// <summary>
        /// Gets or sets the serial.
        /// </summary>
        /// <value>The serial.</value>
        public string Serial
        {
			get => this._serial;
            set
            {
				this._serial = value;
				this.RaisePropertyChanged(() => Serial);
            }
        }

		/// <summary>
		/// Gets or sets the imei.
		/// </summary>
		/// <value>The imei.</value>
		public string IMEI
		{
			get => this._iMEI;
			set
			{
				this._iMEI = value;
				this.RaisePropertyChanged(() => IMEI);
			}
		}
		/// <summary>
		/// Gets or sets the serial text color.
		/// </summary>
		/// <value>The serial text color.</value>
		public MvxColor SerialTextColor
		{
			get => this._serialTextColor;
			set
			{
				this._serialTextColor = value;
				this.RaisePropertyChanged(() => SerialTextColor);
			}
		}
		/// <summary>
		/// Gets or sets the periperheral's inventory items.
		/// </summary>
		/// <value>The periperheral inventory items.</value>
		public List<InventoryItemViewModel> PeriperheralInventoryItems
		{ 
			// The list is replaced as a whole to notify; adding to or removing from it in place
			// raises no change.
			get => this._peripheralsInventoryItems;
			set
			{
				this._peripheralsInventoryItems = value;
				this.RaisePropertyChanged(()=>PeriperheralInventoryItems);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is in edit mode.
		/// </summary>
		/// <value><c>true</c> if this instance is edit mode; otherwise, <c>false</c>.</value>
		public bool EditMode
		{
			get { return _editMode; }
			set
			{
				this._editMode = value;
				// SerialTextColor is changed before EditMode is announced, so views bound to
				// either one see both values already updated.
				this.SerialTextColor = _editMode ? (MvxColor)Colors.TalsatixGreen : (MvxColor)Colors.Primary;
				this.RaisePropertyChanged(() => EditMode);
			}
		}

		/// <summary>
		/// Gets the edit serial command.
		/// </summary>
		/// <value>The edit serial command.</value>
		public ICommand EditSerialCommand
		{
			get
			{
				// Created once and reused, so bindings keep the same command instance for the life
				// of the view model.
				this._editSerialCommand = this._editSerialCommand ?? new MvxAsyncCommand(DoEditSerial);
				return this._editSerialCommand;
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Does the edit serial.
		/// </summary>
		/// <returns>The edit serial.</returns>
		private async Task DoEditSerial()
		{
			
		}
		#endregion
	}
}
