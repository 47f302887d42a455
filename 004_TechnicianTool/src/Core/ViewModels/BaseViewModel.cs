using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.ViewModels
{
    /// <summary>
    /// Base view model with a loading flag that also drives the busy message.
    /// </summary>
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
                RaisePropertyChanged(() => IsLoading);
                // BusyMessage raises no notification of its own, so views see it change only on
                // the IsLoading notification.
                BusyMessage = _isLoading ? "Refreshing..." : string.Empty;
            }
        }

        public string BusyMessage { get; set; }
    }
}
