using MvvmCross.Core.ViewModels;

using System.Linq.Expressions;
using static TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;

namespace TechnicianTool.Core
{
	/// <summary>
	/// Order view model.
	/// </summary>
	public class OrderViewModel : MvxViewModel
    {
		#region Private Members
		/// <summary>
		/// Fields behind properties that raise change notifications; properties without a field
		/// here are plain auto-properties and raise none, so bound views won't refresh when those
		/// change.
		/// </summary>
		private bool _isCheckedIn;
		private string _orderNumber;
		private string _accountName;
		private string _subject;
		private string _fitmentPartner;
		private string _region;
		private string _status;
		private string _fitmentDateTime;
		/// <summary>
		/// New orders show as new installations until OrderType is set; the text comes from
		/// LanguageResolver, so it follows the resolved language.
		/// </summary>
		private string _orderType = LanguageResolver.NewInstallation;
		private string _isoDateTimeString;
		private string _timeZoneShortCode;
		private string _utcIsoDateTimeString;
		/// <summary>
		/// Starts in the unchecked look so the row matches Selected, which defaults to false.
		/// </summary>
		private string _drawable = "talsatix_btn_check_off_holo_light";
		private bool _selected;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OrderViewModel"/> class.
		/// </summary>
		public OrderViewModel()
		{
			
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets or sets a value indicating whether this instance is my order.
		/// </summary>
		/// <value><c>true</c> if this instance is my order; otherwise, <c>false</c>.</value>
		public bool IsMyOrder { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is in edit mode.
		/// </summary>
		/// <value><c>true</c> if this instance is in edit mode; otherwise, <c>false</c>.</value>
		public bool EditMode { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is checked in.
		/// </summary>
		/// <value><c>true</c> if this instance is checked in; otherwise, <c>false</c>.</value>
		public bool IsCheckedIn
		{
			get => this._isCheckedIn;
			set
			{
				// The field is stored before the notification, so a bound view that reads back on
				// notify sees the new value.
				this._isCheckedIn = value;
				this.RaisePropertyChanged(() => this.IsCheckedIn);
			}
		}

		/// <summary>
		/// Gets or sets the order type.
		/// </summary>
		/// <value>The order type.</value>
		public string OrderType
		{
			get => this._orderType;
			set
			{
				this._orderType = value;
				this.RaisePropertyChanged(() => this.OrderType);
			}
		}

		/// <summary>
		/// Gets or sets the order number.
		/// </summary>
		/// <value>The order number.</value>
		public string OrderNumber
		{
			get => this._orderNumber;
			set
			{
				this._orderNumber = value;
				this.RaisePropertyChanged(() => this.OrderNumber);
			}
		}
		
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets the asset identifier.
		/// </summary>
		/// <value>The asset identifier.</value>
		public long AssetId { get; set; }

		/// <summary>
		/// Gets or sets the organisation identifier.
		/// </summary>
		/// <value>The organisation identifier.</value>
		public long OrganisationId { get; set; }

		/// <summary>
		/// Gets or sets the environment key.
		/// </summary>
		/// <value>The environment key.</value>
		public string EnvironmentKey { get; set; }

		/// <summary>
		/// Gets or sets the account identifier.
		/// </summary>
		/// <value>The account identifier.</value>
		public string AccountId { get; set; }
		
		/// <summary>
		/// Gets or sets the name of the account.
		/// </summary>
		/// <value>The name of the account.</value>
		public string AccountName
		{
			get => this._accountName;
			set
			{
				this._accountName = value;
				this.RaisePropertyChanged(() => this.AccountName);
			}

		}

		/// <summary>
		/// Gets or sets the subject.
		/// </summary>
		/// <value>The subject.</value>
		public string Subject
		{
			get => this._subject;
			set
			{
				this._subject = value;
				this.RaisePropertyChanged(() => this.Subject);
			}
		}

		/// <summary>
		/// Gets or sets the fitment partner.
		/// </summary>
		/// <value>The fitment partner.</value>
		public string FitmentPartner
		{
			get => this._fitmentPartner;
			set
			{
				this._fitmentPartner = value;
				this.RaisePropertyChanged(() => this.FitmentPartner);
			}
		}

		/// <summary>
		/// Gets or sets the region.
		/// </summary>
		/// <value>The region.</value>
		public string Region
		{
			get => this._region;
			set
			{
				this._region = value;
				this.RaisePropertyChanged(() => this.Region);
			}
		}

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public string Status 
		{
			get => this._status;
			set 
			{
				this._status = value;
				this.RaisePropertyChanged(() => this.Status);
			}
		}

		/// <summary>
		/// Gets or sets the work order enums status.
		/// </summary>
		/// <value>The work order enums status.</value>
		public WorkOrderStatus WorkOrderEnumsStatus { get; set; }

		/// <summary>
		/// Gets or sets the fitment time string.
		/// </summary>
		/// <value>The fitment time string.</value>
		public string FitmentDateTime
		{
			get => this._fitmentDateTime;
			set
			{
				this._fitmentDateTime = value;
				this.RaisePropertyChanged(() => this.FitmentDateTime);
			}
		}

		/// <summary>
		/// Gets or sets the iso date time string.
		/// </summary>
		/// <value>The iso date time string.</value>
		public string IsoDateTimeString
		{
			// Holds the raw ISO text next to the display text in FitmentDateTime; nothing here
			// converts between them, so whoever sets one must set the others.
			get => this._isoDateTimeString;
			set
			{
				this._isoDateTimeString = value;
				this.RaisePropertyChanged(() => this.IsoDateTimeString);
			}
		}

		/// <summary>
		/// Gets or sets the time zone short code.
		/// </summary>
		/// <value>The time zone short code.</value>
		public string TimeZoneShortCode
		{
			get => this._timeZoneShortCode;
			set
			{
				this._timeZoneShortCode = value;
				this.RaisePropertyChanged(() => this.TimeZoneShortCode);
			}
		}

		/// <summary>
		/// Gets or sets the utc iso date time string.
		/// </summary>
		/// <value>The utc iso date time string.</value>
		public string UtcIsoDateTimeString
		{
			get => this._utcIsoDateTimeString;
			set
			{
				this._utcIsoDateTimeString = value;
				this.RaisePropertyChanged(() => this.UtcIsoDateTimeString);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
		public bool Selected
		{
			get { return _selected; }
			set
			{
				this._selected = value;
				// Drawable is set through its property, so one change to Selected raises two
				// notifications, Drawable first and then Selected. Both names must match the image
				// names the platform views use, and they must stay in step with the default in
				// _drawable.
				this.Drawable = this._selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
				this.RaisePropertyChanged(() => Selected);
			}
		}

		/// <summary>
		/// Gets or sets the drawable.
		/// </summary>
		/// <value>The drawable.</value>
		public string Drawable
		{
			// Normally changed only through Selected; setting it directly leaves the checkbox
			// image out of step with Selected.
			get { return _drawable; }
			set
			{
				this._drawable = value;
				this.RaisePropertyChanged(() => Drawable);
			}	
		}
		/// <summary>
		/// Gets the account name label.
		/// </summary>
		/// <value>The account name label.</value>
		public string AccountNameLabel
		{
			// Label properties have no setter and raise no change notification, so a change of
			// language after binding won't update them.
			get { return LanguageResolver.AccountName; }
		}

		/// <summary>
		/// Gets the subject label.
		/// </summary>
		/// <value>The subject label.</value>
		public string SubjectLabel
		{
			get { return LanguageResolver.Subject; }
		}

		/// <summary>
		/// Gets the fitment partner label.
		/// </summary>
		/// <value>The fitment partner label.</value>
		public string FitmentPartnerLabel
		{
			get { return LanguageResolver.FitmentPartner; }
		}

		/// <summary>
		/// Gets the region's label.
		/// </summary>
		/// <value>The region label.</value>
		public string RegionLabel
		{
			get { return LanguageResolver.Region; }
		}

		/// <summary>
		/// Gets the current order's status' label.
		/// </summary>
		/// <value>The status label.</value>
		public string StatusLabel
		{
			get{ return LanguageResolver.Status;}
		}

		/// <summary>
		/// Gets the fitment date time label.
		/// </summary>
		/// <value>The fitment date time label.</value>
		public string FitmentDateTimeLabel
		{
			get { return LanguageResolver.FitmentDateTime; }
		}

		/// <summary>
		/// Gets or sets the fitment center identifier.
		/// </summary>
		/// <value>The fitment center identifier.</value>
		public string FitmentCenterId { get; set; }

		/// <summary>
		/// Gets or sets the current iso code.
		/// </summary>
		/// <value>The current iso code.</value>
		public string CurrentIsoCode { get; set; }

		/// <summary>
		/// Gets or sets the price book identifier.
		/// </summary>
		/// <value>The price book identifier.</value>
		public string PriceBookId { get; set; }
		
		#endregion
	}
}
