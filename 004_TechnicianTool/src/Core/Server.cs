/*
 * Bindable server entry holding a display name, a URL and a selection flag; each property raises a
 * change notification when set.
 */
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core
{
    public class Server : MvxViewModel, ISimpleListItem
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public Server()
        {
        }

        /// <summary>
        /// Writes the backing fields directly, so no notifications fire, and IsSelected starts
        /// false.
        /// </summary>
        public Server(string name, string url)
        {
            _name = name;
            _url = url;
        }

        private string _url;

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
                RaisePropertyChanged(() => Url);
            }
        }
    }
}
