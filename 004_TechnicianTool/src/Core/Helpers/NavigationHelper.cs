/*
 * Navigates to a view model through the navigation service resolved from the MvvmCross container,
 * passing any non-default navigation mode along as a bundle.
 */
namespace TechnicianTool.Core.Helpers
{
    using System.Threading.Tasks;
    using MvvmCross.Core.Navigation;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using TechnicianTool.Common.Enums;

    /// <summary>
    /// Navigation helper.
    /// </summary>
    public static class NavigationHelper
    {
        /// <summary>
        /// Navigate the specified mode.
        /// </summary>
        /// <returns>The navigate.</returns>
        /// <param name="mode">Mode.</param>
        /// <typeparam name="TViewModel">The 1st type parameter.</typeparam>
        public static async Task Navigate<TViewModel>(NavigationMode mode = NavigationMode.ToViewModel) where TViewModel : IMvxViewModel
        {
            MvxBundle bundle = null;

            // The default ToViewModel mode sends a null bundle; any other mode is sent as its
            // name, keyed by the enum's full type name, so the key is
            // "TechnicianTool.Common.Enums.NavigationMode" and the value is the mode's name.
            if (mode != NavigationMode.ToViewModel)
            {
                bundle = new MvxBundle(new System.Collections.Generic.Dictionary<string, string>
                {
                    { typeof (NavigationMode).ToString(), mode.ToString() }
                });
            }

            await Mvx.Resolve<IMvxNavigationService>().Navigate<TViewModel>(bundle);
        }
    }
}
