/*
 * Backs the server-picker screen. Prepare receives the current server, loads name and URL pairs
 * from ServerUrls (from cache, or by retrying the fetch) and rebuilds Servers, reselecting the
 * entry with a matching URL. RefreshData reloads the list or shows a connectivity alert. Choosing
 * a server through SaveServerCommand publishes a SettingChangedMessage before closing the view,
 * while BackCommand only closes it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class LoginServersViewModel : MessengerBaseViewModel, IMvxViewModel<Server>
    {
        private readonly IUserSettings _userSettings;
        private Server _selectedServer;
        private List<Server> _servers;

        public LoginServersViewModel(IMvxMessenger messenger, IUserSettings userSettings)
            : base(messenger)
        {
            _userSettings = userSettings;
            _backCommand = new MvxAsyncCommand(GoBack);
        }

        /// <summary>
        /// Declared async void, so navigation carries on before the list arrives; IsLoading covers
        /// the wait until the pairs are in.
        /// </summary>
        public async void Prepare(Server selectedServer)
        {
            // Resets the backing field directly, so no change notification is raised here.
            _serverHasChanged = false;

            _selectedServer = selectedServer;

            IsLoading = true;

            IReadOnlyList<KeyValuePair<string, string>> serverList;

            //Get servers only if it hasn't been fetched
            if (ServerUrls.Fetched)
            {
                serverList = ServerUrls.Collection;
            }
            else
            {
                //If it's null, internet connectivity issues in app settings
                serverList = await ServerUrls.RetryGetServers();

                // A null list means the fetch failed; Servers is left as it was, which is an empty
                // list on first open.
                if (serverList == null)
                {
                    IsLoading = false;
                    return;
                }
            }

            IsLoading = false;

            UpdateServerList(serverList);
        }

        /// <summary>
        /// IsRefreshing is cleared in both outcomes; a null list leaves Servers untouched and shows
        /// the no-connection alert instead.
        /// </summary>
        public override async Task RefreshData()
        {
            var refreshServersList = await ServerUrls.RefreshServerList();

            if (refreshServersList != null)
            {
                UpdateServerList(refreshServersList);
            }
            else
            {
                Mvx.Resolve<IUserInteraction>().Alert(
                    LanguageResolver.NoConnectionExceptionMessage,
                    null,
                    LanguageResolver.NoConnectivity,
                    LanguageResolver.Ok);
            }

            IsRefreshing = false;
        }

        private void UpdateServerList(IReadOnlyList<KeyValuePair<string, string>> newServerList)
        {
            // Drops the pair whose key equals the select-server prompt text and maps the rest to
            // new, unselected Server objects.
            Servers = newServerList
              .Where(s => s.Key != LanguageResolver.LoginSelectServer)
              .Select(s => new Server
              {
                  Name = s.Key,
                  Url = s.Value,
                  IsSelected = false
              })
              .ToList();

            if (_selectedServer != null)
            {
                //Automatically select, the previously selected Server in the list
                var filtered = Servers.Where(s => s.Url == _selectedServer.Url)
                      .Select(s => s).FirstOrDefault();

                if (filtered != null)
                {
                    filtered.IsSelected = true;
                    SelectedServer = filtered;
                }
            }
        }

        public async Task GoBack()
        {
            await NavigationService.Close(this);
        }

        public string LoginServersTitle => LanguageResolver.ServerSelection.ToUpperInvariant();

        private bool _serverHasChanged;
        public bool ServerHasChanged
        {
            get
            {
                return _serverHasChanged;
            }
            set
            {
                _serverHasChanged = value;
                RaisePropertyChanged(() => ServerHasChanged);
            }
        }

        public Server SelectedServer
        {
            get => _selectedServer;
            set
            {
                _selectedServer = value;
                RaisePropertyChanged(() => SelectedServer);
            }
        }

        public List<Server> Servers
        {
            // The getter creates an empty list on first read, so bindings never see null.
            get => _servers ?? (_servers = new List<Server>());
            set
            {
                _servers = value;
                RaisePropertyChanged(() => Servers);
            }
        }

        private IMvxAsyncCommand<Server> _saveServer;
        public ICommand SaveServerCommand => _saveServer ?? (_saveServer = new MvxAsyncCommand<Server>(DoSaveSetting));

        /// <summary>
        /// Only the tapped item's flag is set; the message carries this view model, the Server
        /// update type and the chosen item.
        /// </summary>
        private async Task DoSaveSetting(Server item)
        {
            item.IsSelected = true;
            Messenger.Publish(new SettingChangedMessage(this, SettingUpdateType.Server, item));
            ServerHasChanged = true;
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Built once in the constructor, unlike SaveServerCommand, which is created lazily.
        /// </summary>
        private MvxAsyncCommand _backCommand;
        public ICommand BackCommand => _backCommand;
    }
}
