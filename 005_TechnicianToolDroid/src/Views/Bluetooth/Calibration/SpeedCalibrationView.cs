/*
 * Hosts the speed calibration screen as an MvvmCross fragment shown in the navigation container.
 * OnCreateView inflates a bound layout, finds the calibrate button, attaches its click handler,
 * then prepares the view model content and enables calibration. A click asks the view model for an
 * automatic calibration of the frequency parameter and the tachometer.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Views.Bluetooth.Calibration
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.container, true)]
    [Register("techniciantool.droid.views.bluetooth.calibration.SpeedCalibrationView")]
    public class SpeedCalibrationView : MvxFragment
    {
        View _view;

        Button _calibrateButton;

        SpeedCalibrationViewModel viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is ignored; the fragment returns the bound view built in InitView.
            base.OnCreateView(inflater, container, savedInstanceState);
            InitView();
            return _view;
        }

        void InitView()
        {
            _view = this.BindingInflate(Resource.Layout.SpeedCalibrationView, null);
            HasOptionsMenu = true;

            // Controls must be looked up before events are wired, since InitViewEvents uses
            // _calibrateButton.
            InitViewControls();
            InitViewEvents();

            ViewModel.InitViewContent();
            ViewModel.CanCalibrate = true;
        }

        void InitViewControls()
        {
            _calibrateButton = _view.FindViewById<Button>(Resource.Id.calibrateButton);

            ImageView logo = _view.FindViewById<ImageView>(Resource.Id.logoImageView);
            logo.SetImageResource(Resource.Drawable.ic_logo_96dp);
        }

        void InitViewEvents()
        {
            _calibrateButton.Click += Calibrate;
        }

        public async void Calibrate(object sender, EventArgs e)
        {
            try
            {
                // The parameter list carries the calibration service's frequency parameter first,
                // then the tachometer.
                await ViewModel.Calibrate(BluetoothEnums.CalibrationType.Automatic,
                    new List<BluetoothEnums.DeviceParameter>
                    {
                        ViewModel.CalibrationService.FrequencyParameter,
                        BluetoothEnums.DeviceParameter.Tachometer
                    });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The cast result is cached; if the base view model is not a SpeedCalibrationViewModel it
        /// stays null and the cast is retried on every access.
        /// </summary>
        public new SpeedCalibrationViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as SpeedCalibrationViewModel);
    }
}
