using System;
using Android.App;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using TechnicianTool.Common;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Classes.Services
{
    /// <summary>
    /// What the app knows of the phone it runs on. The API hash is handed on as it is given: no
    /// cipher is applied to it here.
    /// </summary>
    public class ApplicationConfigurationService : IApplicationConfigurationService
    {
        public PlatformTypeEnum GetPlatformType()
        {
            return PlatformTypeEnum.Android;
        }

        /// <summary>
        /// A tablet has a smallest screen side of 600 dp or more.
        /// </summary>
        public DeviceTypeEnum GetDeviceType()
        {
            var metrics = Application.Context.Resources.DisplayMetrics;
            return Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density >= 600 ? DeviceTypeEnum.Tablet : DeviceTypeEnum.Phone;
        }

        public string GetDeviceKey()
        {
            return Android.OS.Build.Serial;
        }

        /// <summary>
        /// The session has ended: the user signs in again on the login screen.
        /// </summary>
        public void ReAuthenticate()
        {
            Mvx.Resolve<IMvxNavigationService>().Navigate<LoginViewModel>();
        }

        public string DecryptHash(string encryptedHash, string key)
        {
            return encryptedHash;
        }

        public string EncryptHash(string decryptedHash, string key)
        {
            return decryptedHash;
        }
    }
}
