// Stand-in for MvvmCross 5's view model base and its lifecycle (MvvmCross.Core.ViewModels).
using System.Threading.Tasks;

namespace MvvmCross.Core.ViewModels
{
    /// <summary>
    /// Lifecycle, in order: the constructor; Init(bundle) and every public method named Init, fed
    /// from the navigation values; ReloadState; Start; Prepare(); Prepare(parameter); Initialize,
    /// awaited by the navigation. The view then calls ViewCreated, ViewAppearing, ViewAppeared,
    /// ViewDisappearing, ViewDisappeared and ViewDestroy.
    /// </summary>
    public interface IMvxViewModel
    {
        void ViewCreated();

        void ViewAppearing();

        void ViewAppeared();

        void ViewDisappearing();

        void ViewDisappeared();

        void ViewDestroy(bool viewFinishing = true);

        void Init(IMvxBundle parameters);

        void ReloadState(IMvxBundle state);

        void SaveState(IMvxBundle state);

        void Start();

        void Prepare();

        Task Initialize();

        Task InitializeTask { get; set; }
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public Task InitializeTask { get; set; }

        public virtual void ViewCreated()
        {
        }

        public virtual void ViewAppearing()
        {
        }

        public virtual void ViewAppeared()
        {
        }

        public virtual void ViewDisappearing()
        {
        }

        public virtual void ViewDisappeared()
        {
        }

        public virtual void ViewDestroy(bool viewFinishing = true)
        {
        }

        void IMvxViewModel.Init(IMvxBundle parameters)
        {
            InitFromBundle(parameters);
        }

        void IMvxViewModel.ReloadState(IMvxBundle state)
        {
            ReloadFromBundle(state);
        }

        void IMvxViewModel.SaveState(IMvxBundle state)
        {
            SaveStateToBundle(state);
        }

        protected virtual void InitFromBundle(IMvxBundle parameters)
        {
        }

        protected virtual void ReloadFromBundle(IMvxBundle state)
        {
        }

        protected virtual void SaveStateToBundle(IMvxBundle bundle)
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize()
        {
            return Task.CompletedTask;
        }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }
}
