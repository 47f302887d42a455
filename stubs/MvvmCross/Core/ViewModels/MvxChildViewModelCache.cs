// Stand-in for MvvmCross 5's MvxChildViewModelCache (MvvmCross.Core.ViewModels): keeps built view models under a key until their view takes them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxChildViewModelCache
    {
        int Cache(IMvxViewModel viewModel);

        IMvxViewModel Get(int index);

        bool Exists(Type viewModelType);

        void Remove(int index);
    }

    public class MvxChildViewModelCache : IMvxChildViewModelCache
    {
        private readonly Dictionary<int, IMvxViewModel> _viewModels = new Dictionary<int, IMvxViewModel>();
        private int _next;

        public int Cache(IMvxViewModel viewModel)
        {
            lock (_viewModels)
            {
                // Keys here count up from 1, whereas MvvmCross's cache draws each key from Random.
                var index = ++_next;
                _viewModels[index] = viewModel;
                return index;
            }
        }

        public IMvxViewModel Get(int index)
        {
            lock (_viewModels)
            {
                IMvxViewModel viewModel;
                return _viewModels.TryGetValue(index, out viewModel) ? viewModel : null;
            }
        }

        public bool Exists(Type viewModelType)
        {
            lock (_viewModels)
            {
                return _viewModels.Values.Any(vm => vm.GetType() == viewModelType);
            }
        }

        public void Remove(int index)
        {
            lock (_viewModels)
            {
                _viewModels.Remove(index);
            }
        }
    }
}
