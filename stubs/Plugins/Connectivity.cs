// Stand-in of Plugin.Connectivity (Xam.Plugin.Connectivity), not served by NuGet: IsConnected and
// ConnectivityChanged, which follow the phone's offline / online commands.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public class PhoneConnectivity : IConnectivity
    {
        public bool IsConnected { get; private set; } = true;

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        /// <summary>
        /// Called by the phone when its connection goes or comes back.
        /// </summary>
        public void SetConnected(bool isConnected)
        {
            IsConnected = isConnected;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
        }
    }

    public static class CrossConnectivity
    {
        public static PhoneConnectivity Current { get; } = new PhoneConnectivity();
    }
}
