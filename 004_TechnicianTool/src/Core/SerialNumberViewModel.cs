using System.Linq.Expressions;

namespace TechnicianTool.Core
{
	/// <summary>
	/// Serial number view model.
	/// </summary>
	public class SerialNumberViewModel : MvvmCross.Core.ViewModels.MvxViewModel
    {
		#region Private Members
		/// <summary>
		/// Each property raises a change notification so bound list rows refresh when the serial or
		/// id is replaced.
		/// </summary>
		string _serial;
		string _id;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SerialNumberViewModel"/> class.
		/// </summary>
		public SerialNumberViewModel()
		{
			
		}
		#endregion

		#region Public Properties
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
				this.RaisePropertyChanged(() =>Serial);
			}
		}
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id
		{
			get => this._id;
			set
			{
				this._id = value;
				this.RaisePropertyChanged(() =>Id);
			}
		}
		#endregion
	}
}
