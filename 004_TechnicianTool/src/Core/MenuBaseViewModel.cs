/*
 * Base view model with a bindable model name, id, title and loading flag; each setter stores its
 * value and raises a change notification.
 */
using MvvmCross.Core.ViewModels;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Interfaces;

namespace TechnicianTool.Core
{
    public class MenuBaseViewModel : MvxViewModel
    {
        private bool _isLoading;
        private string _modelName;
        private string _title;
        private long _id;
        public string ModelName
        {
            get => _modelName;
            set
            {
                _modelName = value;
                RaisePropertyChanged(() => ModelName);
            }
        }
        public long Id
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                // A null title is stored as string.Empty, so once Title has been set, bound views
                // never get null from it; before any set it is null.
                _title = value ?? string.Empty;
                RaisePropertyChanged(() => Title);
            }
        }
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }
        public MenuBaseViewModel()
        {
        }
    }
}
