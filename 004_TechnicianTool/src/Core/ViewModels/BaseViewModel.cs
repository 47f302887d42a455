/*
 * Base view model holding a model name and a loading flag for binding. Setting IsLoading also sets
 * BusyMessage and raises notifications for both properties.
 */
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {
        private bool _isLoading;
        private string _modelName;

        public string ModelName
        {
            get { return _modelName; }
            set
            {
                _modelName = value;
                RaisePropertyChanged(() => ModelName);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // Fixed English text while loading, and empty otherwise.
                BusyMessage = _isLoading ? "Refreshing..." : string.Empty;
                RaisePropertyChanged(() => IsLoading);
                // BusyMessage raises no notification of its own, so it is notified here
                // alongside IsLoading.
                RaisePropertyChanged(() => BusyMessage);
            }
        }

        /// <summary>
        /// Setting this directly raises no notification; only the IsLoading setter notifies it.
        /// </summary>
        public string BusyMessage { get; set; }
    }
}
