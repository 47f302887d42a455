/*
 * Backs a device configuration screen with localized, upper-cased labels, a bindable colour for
 * the Next button, and Back and Next commands. Back closes the screen through the navigation
 * service resolved from the container.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.UI;
using System.Windows.Input;
using TechnicianTool.Common;
using MvvmCross.Platform;
using MvvmCross.Core.Navigation;
using System.Threading.Tasks;

namespace TechnicianTool.Core.ViewModels
{
    public class DeviceConfigurationViewModel : MvxViewModel
    {
        /// <summary>
        /// Starts at the disabled colour; setting NextColor raises a change so the bound button
        /// repaints.
        /// </summary>
        private MvxColor _nextColor = Colors.TalsaTixGreenDisabled;

        private IMvxAsyncCommand _nextCommand;
        private IMvxAsyncCommand _backCommand;

        public DeviceConfigurationViewModel()
        {
        }

        public string NextButtonLabel
        {
            get
            {
                // ToUpperInvariant keeps the casing the same whatever the device culture.
                return LanguageResolver.Next.ToUpperInvariant();
            }
        }

        public string BackButtonLabel
        {
            get
            {
                return LanguageResolver.Back.ToUpperInvariant();
            }
        }

        public string DeviceConfigHeading
        {
            get
            {
                return LanguageResolver.DeviceConfigHeading.ToUpperInvariant();
            }
        }

        public MvxColor NextColor
        {
            get
            {
                return _nextColor;
            }

            set
            {
                _nextColor = value;
                RaisePropertyChanged(() => NextColor);
            }
        }

        public ICommand NextCommand
        {
            get
            {
                // Both commands are built on first read and cached, so the view binds one instance
                // of each.
                _nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext);
                return _nextCommand;
            }
        }

        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }

        private async Task DoBack()
        {
            // Resolves the navigation service at call time instead of holding a reference.
            await Mvx.Resolve<IMvxNavigationService>().Close(this);
        }

        private async Task DoNext()
        {

        }
    }
}
