// Stand-in for MvvmCross 5's MvxNavigatingObject (MvvmCross.Core.ViewModels): closing view models through the navigation service.
using System.Threading.Tasks;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected Task<bool> Close(IMvxViewModel viewModel)
        {
            return Mvx.Resolve<IMvxNavigationService>().Close(viewModel);
        }

        protected Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            return Mvx.Resolve<IMvxNavigationService>().ChangePresentation(hint);
        }
    }
}
