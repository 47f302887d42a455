/*
 * A single row in the device list, holding bindable device details: name, address, UUID, serial,
 * IMEI and device type. Every setter stores its value and raises a change notification. Selection
 * is reflected in the row's background colour.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using TechnicianTool.Common.Enums.Bluetooth;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core
{
    public class BluetoothDeviceViewModel : MvxViewModel
    {
        public BluetoothDeviceViewModel()
        {

        }
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged(() => DeviceName);
            }
        }

        public string DeviceAddress
        {
            get { return _deviceAddress; }
            set
            {
                _deviceAddress = value;
                RaisePropertyChanged(() => DeviceAddress);
            }
        }

        public string DeviceUUID
        {
            get { return _deviceUUID; }
            set
            {
                _deviceUUID = value;
                RaisePropertyChanged(() => DeviceUUID);
            }
        }

        public string DeviceSerial
        {
            get { return _deviceSerial; }
            set
            {
                _deviceSerial = value;
                RaisePropertyChanged(() => DeviceSerial);
            }
        }

        public string DeviceIMEI
        {
            get { return _deviceIMEI; }
            set
            {
                _deviceIMEI = value;
                RaisePropertyChanged(() => DeviceIMEI);
            }
        }
        public DeviceType TalsaTixDeviceType
        {
            get { return _talsatixDeviceType; }
            set
            {
                _talsatixDeviceType = value;
                RaisePropertyChanged(() => TalsaTixDeviceType);
            }
        }
        public MvxColor BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                RaisePropertyChanged(() => BackgroundColor);
            }
        }
        /// <summary>
        /// Selecting a row sets the background to grey, and deselecting sets it back to white.
        /// BackgroundColor is assigned before IsSelected is raised, so both notifications fire on
        /// each set.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (value)
                {
                    this.BackgroundColor = Colors.Grey;
                }
                else
                {
                    this.BackgroundColor = Colors.White;
                }
                RaisePropertyChanged(() => IsSelected);
            }
        }
        
        private string _deviceName;
        private string _deviceAddress;
        private string _deviceUUID;
        private string _deviceSerial;
        private string _deviceIMEI;
        private DeviceType _talsatixDeviceType;
        /// <summary>
        /// Starts white, which matches the default unselected state.
        /// </summary>
        private MvxColor _backgroundColor = Colors.White;
        private bool _isSelected;
    }
}
