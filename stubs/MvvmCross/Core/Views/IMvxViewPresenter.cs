// Stand-in for MvvmCross's view presenter and view contracts (MvvmCross.Core.Views); the platform layer implements them.
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Views
{
    /// <summary>
    /// Shows the view of a requested view model, and closes it. The navigation service calls it
    /// on the main thread; the platform layer registers its own as IMvxViewPresenter.
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);

        Task<bool> ChangePresentation(MvxPresentationHint hint);

        Task<bool> Close(IMvxViewModel toClose);
    }

    /// <summary>
    /// A view that shows a view model.
    /// </summary>
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }
}
