/*
 * Base Android fragment for calibration screens. It reads a frequency input configuration from a
 * Bluetooth LE unit and writes a calibration result back. Services are resolved from the MvvmCross
 * container when the fragment is constructed. To read, SetupView sets the defaults, then
 * ReadCalibrationConfigurationData posts InitCalibration, which queues the parameter on the shared
 * service and runs ExtractDataFromDevice on a worker thread. To save, SaveCalibration builds a
 * parameter batch and sends it through the static BluetoothLE.ServiceConnection. With no
 * connection, the read returns silently and the save shows a failure toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using System.Threading.Tasks;
using TechnicianTool.Core.Services.Contracts;
using MvvmCross.Platform;
using Android.Content.PM;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.BluetoothEnums;

namespace TechnicianTool.Droid.Views
{
    public class CalibrationBaseView : MvxFragment
    {
        #region Protected Variables          

        /// <summary>
        /// The _view.
        /// </summary>
        protected View _view;        

        /// <summary>
        /// The calibration service.
        /// </summary>
        protected ICalibrationService _calibrationService;

        /// <summary>
        /// The shared bluetooth le service.
        /// </summary>
        protected ISharedBluetoothLeService _sharedBluetoothLeService;

        /// <summary>
        /// Shows the alerts and toasts for both the read path and the save path.
        /// </summary>
        protected IUserInteraction _userInteraction;

        /// <summary>
        /// The messenger.
        /// </summary>
        protected IMvxMessenger Messenger;

        /// <summary>
        /// The parameter data converter.
        /// </summary>
        protected ParameterDataConverter parameterDataConverter;

        #endregion

        #region Private Variables

        /// <summary>
        /// The view model.
        /// </summary>
        private CalibrationBaseViewModel viewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TechnicianTool.Droid.Views.CalibrationBaseView"/> class.
        /// </summary>
        public CalibrationBaseView()
        {
            // Each of these services must already be registered in the MvvmCross container before
            // the fragment is constructed.
            Messenger=Mvx.Resolve<IMvxMessenger>();
            _calibrationService=Mvx.Resolve<ICalibrationService>();
            _sharedBluetoothLeService=Mvx.Resolve<ISharedBluetoothLeService>();
            _userInteraction=Mvx.Resolve<IUserInteraction>();
            // Created directly rather than resolved, so each fragment gets its own converter.
            parameterDataConverter=new ParameterDataConverter();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// _view must be assigned before this is called, because Post is called on it, and this
        /// class never assigns it.
        /// </summary>
        public void ReadCalibrationConfigurationData()
        {
            // Fire-and-forget: the caller returns at once and exceptions from InitCalibration are
            // not observed. Posted, so the read starts once the screen has resumed and subscribed
            // to the unit's replies.
            _view.Post(() => Task.Run(async () => {
                await InitCalibration();
            }));
        }

        /// <summary>
        /// Setups the view.
        /// </summary>
        public void SetupView()
        {

            // Lets the fragment add items to the activity's options menu.
            HasOptionsMenu=true;
            // Calibration starts disabled. In this class it is set back to true only on the read
            // and save failure paths.
            ViewModel.CanCalibrate=false;
            // Saves target the same frequency input configuration parameter that InitCalibration
            // fetches.
            ViewModel.ParameterToSave=_calibrationService.FrequencyInputConfigParameter;
        }

        /// <summary>
        /// Inits the calibration.
        /// </summary>
        public async Task InitCalibration()
        {
            // On success this class leaves IsLoading true; only the failure paths in
            // ExtractDataFromDevice clear it.
            ViewModel.IsLoading=true;
            // Adds to whatever ParametersToFetch already holds, then hands the whole collection to
            // the shared service as the parameters to request.
            ViewModel.ParametersToFetch.Add(_calibrationService.FrequencyInputConfigParameter);
            _sharedBluetoothLeService.SetDeviceParamerters(ViewModel.ParametersToFetch);
            // GetParameterData returns its result synchronously, so the exchange runs on a
            // thread-pool thread. A caller that awaits InitCalibration resumes once
            // ExtractDataFromDevice has returned.
            await Task.Run(() => {
                ExtractDataFromDevice();
            });
        }

        /// <summary>
        /// Writes a passed calibration result to the unit as one batch. It shows the
        /// CalibrationFailedText toast when the result did not pass or there is no connection. It
        /// shows the InvalidFreqInputConfigDataText toast when the initial configuration read is
        /// not marked done.
        /// </summary>
        public async Task SaveCalibration(CalibrationType calibrationType)
        {
            // A result that did not pass falls through to the failure toast.
            if(ViewModel.CalibrationResult.Passed)
            {
                // A null connection also falls through to the failure toast at the end.
                if(Classes.Bluetooth.BluetoothLE.ServiceConnection!=null)
                {
                    // The trigger levels written below come from FrequencyInputConfiguration, so
                    // saving is refused until the view model marks the initial read as done.
                    if(ViewModel.IsInitCalibrationDone)
                    {
                        try
                        {
                            // Replaces the service's parameter list instead of adding to it, so
                            // only this save's values are sent. The items go in this order:
                            // multiplier as uint, then divider, low trigger level and high trigger
                            // level as ushort.
                            _sharedBluetoothLeService.DeviceParameters=new List<BluetoothParameterModel>() { 
                                new BluetoothParameterModel {
                                    ParameterEntity=ViewModel.ParameterToSave,
                                    ParameterItems=new List<ParameterItem>()
                                    {
                                        new ParameterItem(typeof(uint), Convert.ToString(ViewModel.CalibrationResult.Multiplier), 8),
                                        new ParameterItem(typeof(ushort), Convert.ToString(ViewModel.CalibrationResult.Divider), 4),
                                        new ParameterItem(typeof(ushort), Convert.ToString(ViewModel.FrequencyInputConfiguration.InputLowTriggerLevel), 4),
                                        new ParameterItem(typeof(ushort), Convert.ToString(ViewModel.FrequencyInputConfiguration.InputHighTriggerLevel), 4)
                                    }
                                }
                            };

                            // The speed calibration, which switched the unit to GPS, also gives
                            // the unit its own speed source back.
                            if(calibrationType==CalibrationType.APP_SPEED)
                            {
                                // For example, APP_SPEED sends two entries, first the calibration
                                // parameter and then SystemSelectedSpeedSource; every other
                                // calibration type sends one.
                                _sharedBluetoothLeService.DeviceParameters.Add(new BluetoothParameterModel
                                {
                                    ParameterEntity=DeviceParameter.SystemSelectedSpeedSource,
                                    ParameterItems=new List<ParameterItem>()
                                        {
                                                new ParameterItem(typeof(ushort), Convert.ToString((int)ViewModel.DeviceSystemSpeedSource), 4),
                                        },
                                });
                            }

                            // SaveParameterValues is synchronous, so it runs on a worker thread,
                            // and any alert is raised from that thread. Any result other than the
                            // exact string "Success" is treated as a failure.
                            await Task.Run(() =>
                            {
                                if(Classes.Bluetooth.BluetoothLE.ServiceConnection.SaveParameterValues() != "Success")
                                {
                                    // Unlike the catch block, this path restores the start
                                    // instructions but leaves CanCalibrate and IsLoading
                                    // unchanged.
                                    ViewModel.DisplayInstructionsText=ViewModel.StartCalibInstructionsText;
                                    _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);
                                }
                            });
                        }
                        catch(Exception)
                        {
                            // Exceptions thrown while building the batch, or from the save task
                            // and rethrown by the await, land here. They re-enable calibration and
                            // clear loading before the alert is shown.
                            ViewModel.CanCalibrate=true;
                            ViewModel.IsLoading=false;
                            ViewModel.DisplayInstructionsText=ViewModel.StartCalibInstructionsText;
                            _userInteraction.Alert(LanguageResolver.CalibrationErrorText,
                                                        null,
                                                        LanguageResolver.CalibrationHeaderErrorText,
                                                        LanguageResolver.Ok);
                        }
                    }
                    else
                    {
                        _userInteraction.ToastErrorAlert(LanguageResolver.InvalidFreqInputConfigDataText);
                    }
                    // Returning here stops a connected save from also showing the failure toast
                    // below.
                    return;
                }
            }
            _userInteraction.ToastErrorAlert(LanguageResolver.CalibrationFailedText);
        }

        #endregion

        #region Protected Methods


        /// <summary>
        /// Extracts the data from device.
        /// </summary>
        protected void ExtractDataFromDevice()
        {
            try
            {
                if(Classes.Bluetooth.BluetoothLE.ServiceConnection==null) 
                {
                    return;
                }
                // Empties the shared service's HexStrings so the new read starts from an empty
                // collection.
                _sharedBluetoothLeService.HexStrings.Clear();
                // Only the exact result "Success" passes. Any other result stops loading, allows
                // another attempt and shows a toast, while a success leaves the flags as they are.
                if(Classes.Bluetooth.BluetoothLE.ServiceConnection.GetParameterData() != "Success")
                {
                    ViewModel.CanCalibrate=true;
                    ViewModel.IsLoading=false;
                    _userInteraction.ToastErrorAlert(LanguageResolver.DataExtractError);
                }
            }
            catch(Exception)
            {
                // An exception resets the same two flags as a failed result but shows no toast.
                ViewModel.CanCalibrate=true;
                ViewModel.IsLoading=false;
            }
        }
        public override void OnResume()
        {
            base.OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnDestroy()
        {
            // Drops the shared service's message subscriptions only when the fragment is
            // destroyed; pausing and resuming leave them in place.
            _sharedBluetoothLeService.UnsubscribeFromMessages();          
            base.OnDestroy();
        }
        #endregion

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public new CalibrationBaseViewModel ViewModel => viewModel ?? (viewModel=base.ViewModel as CalibrationBaseViewModel);
    }
}
