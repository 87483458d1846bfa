// Stand-in for Plugin.Connectivity (Xam.Plugin.Connectivity; not served here): answers from the
// Xamarin.Essentials stand-in's Connectivity, so both say the same: offline unless set otherwise.
using Xamarin.Essentials;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Abstractions.IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation : Abstractions.IConnectivity
    {
        public bool IsConnected => Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
