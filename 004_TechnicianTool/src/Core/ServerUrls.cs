using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MvvmCross.Platform;

namespace TechnicianTool.Core
{
    public static class ServerUrls
    {
        private const int MaxRetryCount = 3;

        private static ObservableCollection<KeyValuePair<string, string>> _collection;
        public static ObservableCollection<KeyValuePair<string, string>> Collection => _collection ??
                                                                                       (_collection =
                                                                                           new ObservableCollection<KeyValuePair<string, string>>
                                                                                           {
                                                                                               new KeyValuePair<string, string>(LanguageResolver.LoginSelectServer, null)
                                                                                           });

        private static bool _fetched;
        public static bool Fetched => _fetched;

        public static async Task<ObservableCollection<KeyValuePair<string, string>>> RetryGetServers()
        {
            int retryCount = 0;

            while (retryCount < MaxRetryCount)
            {
                retryCount++;
                var result = await GetServers();

                if (result != null)
                {
                    UpdateServerList(result);
                    return result;
                }
            }

            return null;
        }

        public static async Task<ObservableCollection<KeyValuePair<string, string>>> RefreshServerList()
        {
            var result = await GetServers();

            if (result != null)
            {
                UpdateServerList(result);

                return result;
            }

            return null;
        }

        private static async Task<ObservableCollection<KeyValuePair<string, string>>> GetServers()
        {
            try
            {
                var _auth = Mvx.Resolve<IAuthenticationManager>();
                await _auth.InitializeServers();

                var servers = _auth.ServerList.Servers;

                var serverUrlList = new ObservableCollection<KeyValuePair<string, string>>();

                serverUrlList.Add(new KeyValuePair<string, string>(LanguageResolver.LoginSelectServer, null));

                foreach (var server in servers)
                {
                    serverUrlList.Add(
                      new KeyValuePair<string, string>(
                          server.Name, server.Uri.TechnicianToolMobile));
                }

                return serverUrlList;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Failed to retrieve server URLs!", ex, nameof(ServerUrls), nameof(GetServers));
            }

            return null;
        }

        private static void UpdateServerList(ObservableCollection<KeyValuePair<string, string>> newServerList)
        {
#if DEBUG
            newServerList.Add(new KeyValuePair<string, string>("alpha.example", "http://10.34.203.158"));
#endif
            _fetched = true;
            _collection = newServerList;
        }
    }
}
