// Stand-in for MvvmCross 5's MvxSettings (MvvmCross.Core.Platform).
using MvvmCross.Platform;

namespace MvvmCross.Core.Platform
{
    public interface IMvxSettings
    {
        bool AlwaysRaiseInpcOnUserInterfaceThread { get; set; }
    }

    public class MvxSettings : IMvxSettings
    {
        private static readonly IMvxSettings Default = new MvxSettings();

        /// <summary>
        /// Property change notices go to the main thread unless this is turned off.
        /// </summary>
        public bool AlwaysRaiseInpcOnUserInterfaceThread { get; set; } = true;

        /// <summary>
        /// The registered settings, or the defaults.
        /// </summary>
        public static IMvxSettings Current
        {
            get
            {
                IMvxSettings settings;
                return Mvx.TryResolve(out settings) ? settings : Default;
            }
        }
    }
}
