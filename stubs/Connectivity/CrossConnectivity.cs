// Stand-in for Xam.Plugin.Connectivity (Plugin.Connectivity, Plugin.Connectivity.Abstractions): this machine's network state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    /// <summary>
    /// Narrower than the plugin's interface, which also offers reachability checks, bandwidths and
    /// a ConnectionTypesChanged event.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        public static IConnectivity Current => Implementation.Value;
    }

    /// <summary>
    /// Connected while a network interface other than loopback is up; ConnectivityChanged is
    /// raised when the machine's network availability changes.
    /// </summary>
    public class ConnectivityImplementation : IConnectivity
    {
        private ConnectivityChangedEventHandler _connectivityChanged;

        /// <summary>
        /// Reflects the host machine's network, not a phone's; the plugin on Android asks the
        /// system ConnectivityManager instead.
        /// </summary>
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up
                                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                                && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .Select(n => TypeOf(n.NetworkInterfaceType))
                    .Distinct()
                    .ToList();
            }
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged
        {
            add
            {
                lock (this)
                {
                    if (_connectivityChanged == null)
                    {
                        NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                    }

                    _connectivityChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _connectivityChanged -= value;
                    if (_connectivityChanged == null)
                    {
                        NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                    }
                }
            }
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            _connectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
        }

        /// <summary>
        /// Never yields Bluetooth, which the plugin on Android can report for a Bluetooth
        /// connection.
        /// </summary>
        private static ConnectionType TypeOf(NetworkInterfaceType type)
        {
            switch (type)
            {
                case NetworkInterfaceType.Wireless80211:
                    return ConnectionType.WiFi;
                case NetworkInterfaceType.Wwanpp:
                case NetworkInterfaceType.Wwanpp2:
                    return ConnectionType.Cellular;
                case NetworkInterfaceType.Wman:
                    return ConnectionType.Wimax;
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.GigabitEthernet:
                    return ConnectionType.Desktop;
                default:
                    return ConnectionType.Other;
            }
        }
    }
}
