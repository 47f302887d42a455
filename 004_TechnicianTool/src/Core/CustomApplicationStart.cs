/*
 * Chooses the first screen: with no hint it navigates to login, and with any non-null hint to the
 * navigation view model.
 */
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core
{
    public class CustomApplicationStart : MvxNavigatingObject, IMvxAppStart
    {
        readonly IMvxNavigationService _navigationService;

        public CustomApplicationStart(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void Start(object hint = null)
        {
            if (hint == null)
            {
                // GetAwaiter().GetResult() blocks Start until the navigation task finishes and
                // rethrows its exception directly.
                _navigationService.Navigate<LoginViewModel>().GetAwaiter().GetResult();
            }
            else
            {
                _navigationService.Navigate<NavigationViewModel>().GetAwaiter().GetResult();
            }
        }
    }
}
