// Stand-in for MvvmCross 5's navigation service (MvvmCross.Core.Navigation): builds the view model, runs its lifecycle, hands it to the presenter.
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.Navigation
{
    /// <summary>
    /// This stub's interface has only these six members, while the MvvmCross 5 interface also
    /// offers navigation by URL path, overloads that await a result returned by the view model, and
    /// events raised before and after navigating and closing.
    /// </summary>
    public interface IMvxNavigationService
    {
        Task Navigate<TViewModel>(IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel;

        Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel<TParameter>;

        Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null);

        Task Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null);

        Task<bool> Close(IMvxViewModel viewModel);

        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>
    /// Navigate builds the view model through IoC, runs Init, Start and Prepare, starts
    /// Initialize, asks the presenter (on the main thread) to show an MvxViewModelInstanceRequest
    /// holding the view model, then waits for Initialize. The bundle given to Navigate becomes the
    /// request's PresentationValues.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _viewPresenter;
        private readonly IMvxViewModelLoader _viewModelLoader;

        /// <summary>
        /// A presenter or loader not given here is resolved from the container when needed.
        /// </summary>
        public MvxNavigationService(IMvxViewPresenter viewPresenter, IMvxViewModelLoader viewModelLoader)
        {
            _viewPresenter = viewPresenter;
            _viewModelLoader = viewModelLoader;
        }

        protected IMvxViewPresenter ViewPresenter => _viewPresenter ?? Mvx.Resolve<IMvxViewPresenter>();

        protected IMvxViewModelLoader ViewModelLoader => _viewModelLoader ?? Mvx.Resolve<IMvxViewModelLoader>();

        public Task Navigate<TViewModel>(IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel
        {
            return Navigate(typeof(TViewModel), presentationBundle);
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel<TParameter>
        {
            return Navigate(typeof(TViewModel), param, presentationBundle);
        }

        public Task Navigate(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            var request = CreateRequest(viewModelType, presentationBundle);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
            return Show(request);
        }

        public Task Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null)
        {
            var request = CreateRequest(viewModelType, presentationBundle);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, param, null);
            return Show(request);
        }

        private static MvxViewModelInstanceRequest CreateRequest(Type viewModelType, IMvxBundle presentationBundle)
        {
            return new MvxViewModelInstanceRequest(viewModelType) { PresentationValues = presentationBundle.SafeGetData() };
        }

        protected virtual async Task Show(MvxViewModelInstanceRequest request)
        {
            await OnMainThread(() => ViewPresenter.Show(request)).ConfigureAwait(false);
            var initialize = request.ViewModelInstance.InitializeTask;
            if (initialize != null)
            {
                await initialize.ConfigureAwait(false);
            }
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            return OnMainThread(() => ViewPresenter.Close(viewModel));
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            return OnMainThread(() => ViewPresenter.ChangePresentation(hint));
        }

        private static async Task<bool> OnMainThread(Func<Task<bool>> action)
        {
            Task<bool> result = null;
            await MvxMainThreadDispatcher.Instance.ExecuteOnMainThreadAsync(() => result = action(), false).ConfigureAwait(false);
            return await result.ConfigureAwait(false);
        }
    }
}
