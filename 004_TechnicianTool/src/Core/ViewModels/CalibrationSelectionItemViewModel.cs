/*
 * One selectable row in a list of calibration types, holding display texts and the CalibrationType
 * it stands for. Its command, created once, resolves ICalibrationService when tapped and asks it
 * to navigate to that type.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.ViewModels
{
    public class CalibrationSelectionItemViewModel : MvxViewModel
    {
        private string _option;
        private string _detail;
        private CalibrationType _calibrationType;
        private MvxAsyncCommand _doCalibrationCommand;

        public CalibrationSelectionItemViewModel()
        {
            
        }

        public string Option
        {
            get { return _option; }
            set
            {
                _option = value;
                RaisePropertyChanged(() => Option);
            }
        }

        public string Detail
        {
            get { return _detail; }
            set
            {
                _detail = value;
                RaisePropertyChanged(() => Detail);
            }
        }

        public CalibrationType CalibrationType
        {
            get => _calibrationType;
            set
            {
                _calibrationType = value;
                RaisePropertyChanged(() => CalibrationType);
            }
        }

        public ICommand DoCalibrationCommand
        {
            get
            {
                // The command is created on first read, stored, and returned from the same
                // expression.
                return _doCalibrationCommand = _doCalibrationCommand ?? new MvxAsyncCommand(DoCalibration);
            }
        }

        private async Task DoCalibration()
        {
            // Resolved when the command runs, so it uses whatever CalibrationType is set at tap
            // time.
            await Mvx.Resolve<ICalibrationService>().NavigateTo(CalibrationType);
        }
    }
}
