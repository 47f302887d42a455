using MvvmCross.Core.ViewModels;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Core
{
    /// <summary>
    /// One row of an install table: a wired line, how it is connected and its latest value. The
    /// heading row carries the column titles in the same fields.
    /// </summary>
    public class InstallItemViewModel : MvxViewModel
    {
        private UnitModel _voltageValue;

        public bool IsHeading { get; set; }

        public string Line { get; set; }

        public string Connection { get; set; }

        public string WireDrawable { get; set; }

        public bool CanCalibrate { get; set; }

        /// <summary>
        /// Replaced whenever a new reading arrives from the unit, so the row is told of the change.
        /// </summary>
        public UnitModel VoltageValue
        {
            get => _voltageValue;
            set
            {
                _voltageValue = value;
                RaisePropertyChanged(() => VoltageValue);
            }
        }
    }
}
