/*
 * Builds the calibration choice screen for one install item and hands the chosen option to the
 * calibration service. Prepare receives the item from navigation, records its line on the
 * calibration service, and fills the title and option list. The speed line gets three options and
 * every other line gets two RPM options. Tapping a list item runs OnListItemClickedCommand, which
 * asks the calibration service to navigate to that option's calibration type, and CancelCommand
 * closes the screen.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Platform;
using Plugin.Connectivity;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using TechnicianTool.Core.Services.Contracts;
using System.Windows.Input;
using TechnicianTool.Common;
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core.ViewModels
{
    public class CalibrationSelectionViewModel : MessengerBaseViewModel, IMvxViewModel<InstallItemViewModel>, IMvxViewModel
    {
        /// <summary>
        /// Resolved from the container during Prepare rather than injected, so it is null until
        /// Prepare has run.
        /// </summary>
        private IDataService _dataService;
        private InstallItemViewModel selectedInstallItem;
        /// <summary>
        /// Starts empty, so a null model in Prepare leaves a blank title rather than null.
        /// </summary>
        private string _title = "";
        private string _calibrationPromptText;
        /// <summary>
        /// Stays null when Prepare gets a null model, so bindings see no list.
        /// </summary>
        private List<CalibrationSelectionItemViewModel> _calibrationSelectionItems;

        private IMvxAsyncCommand _cancelCommand;
        private MvxCommand<CalibrationSelectionItemViewModel> _onListItemClickedCommand;

        public CalibrationSelectionViewModel(IMvxMessenger messenger)
            : base(messenger)
        {

        }

        /// <summary>
        /// MvvmCross passes the navigation parameter here before the view model is initialized. A
        /// null model skips the title, the option list and the calibration service setup, but the
        /// prompt text below is still built.
        /// </summary>
        public void Prepare(InstallItemViewModel model)
        {
            if (model != null)
            {
                SelectedInstallItem = model;
                // Line must be non-null. It is lowered once so "Speed" and "SPEED" both take the
                // speed branch, and the same lowered value is stored on the service.
                String line = SelectedInstallItem.Line.ToLower();
                // The line picks the frequency input the calibration reads and writes.
                Mvx.Resolve<ICalibrationService>().SelectedFrequencyLine = line;
                // Runs after SelectedFrequencyLine is set, so it works with the line just stored.
                Mvx.Resolve<ICalibrationService>().SetFrequencyParameter();
                // Only an exact "speed" match gets the distance and GPS options; any other line,
                // including an unknown one, falls to the RPM list.
                if (line == "speed")
                {
                    Title = (LanguageResolver.SpeedCalibration).ToUpperInvariant();
                    // List order here is the item order the view binds to.
                    CalibrationSelectionItems = new List<CalibrationSelectionItemViewModel>
                    {
                        new CalibrationSelectionItemViewModel
                        {
                            CalibrationType = BluetoothEnums.CalibrationType.USER_DISTANCE,
                            Option = LanguageResolver.UserCalibrationOptionText,
                            Detail = LanguageResolver.UserCalibrationDistanceDetailText,
                        },
                        new CalibrationSelectionItemViewModel
                        {
                            CalibrationType = BluetoothEnums.CalibrationType.APP_SPEED,
                            Option = LanguageResolver.AppCalibrationGPSOptionText,
                            Detail = LanguageResolver.AppCalibrationGPSDetailText,
                        },
                       new CalibrationSelectionItemViewModel
                        {
                            CalibrationType = BluetoothEnums.CalibrationType.APP_DISTANCE,
                            Option = LanguageResolver.AppCalibrationDistanceOptionText,
                            Detail = LanguageResolver.AppCalibrationDistanceDetailText,
                        },
                    };
                }
                else
                {
                    Title = (LanguageResolver.RPMCalibration).ToUpperInvariant();
                    CalibrationSelectionItems = new List<CalibrationSelectionItemViewModel>
                    {
                        new CalibrationSelectionItemViewModel
                        {
                            CalibrationType = BluetoothEnums.CalibrationType.USER_RPM,
                            Option = LanguageResolver.UserCalibrationOptionText,
                            Detail = LanguageResolver.UserCalibrationRPMDetailText,
                        },
                        new CalibrationSelectionItemViewModel
                        {
                            CalibrationType = BluetoothEnums.CalibrationType.APP_RPM,
                            Option = LanguageResolver.AppCalibrationOptionText,
                            Detail = LanguageResolver.AppCalibrationRPMDetailText,
                        }
                    };

                }
            }
            _dataService = Mvx.Resolve<IDataService>();
            // String.Format puts the device type at the format's {0} placeholder, if it has one.
            CalibrationPromptText = String.Format(LanguageResolver.CalibrationPromptText, _dataService.MobileDeviceType);
        }

        public string DisplayDoneText
        {
            get
            {
                // Uses current-culture casing, unlike the invariant casing of the other labels.
                return LanguageResolver.Done.ToUpper();
            }
        }

        public InstallItemViewModel SelectedInstallItem
        {
            get
            {
                return this.selectedInstallItem;
            }
            set
            {
                this.selectedInstallItem = value;
            }
        }

        public string BackButtonLabel
        {
            get
            {
                return LanguageResolver.Back.ToUpperInvariant();
            }
        }

        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string CalibrationPromptText
        {
            get
            {
                return _calibrationPromptText;
            }
            set
            {
                _calibrationPromptText = value;
                RaisePropertyChanged(() => CalibrationPromptText);
            }
        }

        public List<CalibrationSelectionItemViewModel> CalibrationSelectionItems
        {
            get
            {
                return _calibrationSelectionItems;
            }
            set
            {
                _calibrationSelectionItems = value;
                RaisePropertyChanged(() => CalibrationSelectionItems);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Created once on first read and cached, so every binding gets the same command
                // instance.
                _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(DoCancel);
                return _cancelCommand;
            }
        }

        public ICommand OnListItemClickedCommand
        {
            get
            {
                // The lambda drops the Task from DoCalibration, so the command returns as soon as
                // navigation starts.
                _onListItemClickedCommand = _onListItemClickedCommand ??
                    new MvxCommand<CalibrationSelectionItemViewModel>((item) =>  DoCalibration(item));
                return _onListItemClickedCommand;
            }
        }

        private async Task DoCancel()
        {
            // Closes this view model through the base class navigation service.
            await NavigationService.Close(this);
        }

        /// <summary>
        /// item must be non-null; its CalibrationType picks the screen the calibration service
        /// opens.
        /// </summary>
        private async Task DoCalibration(CalibrationSelectionItemViewModel item)
        {
            await Mvx.Resolve<ICalibrationService>().NavigateTo(item.CalibrationType);
        }

    }
}
