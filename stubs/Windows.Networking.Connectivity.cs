// Stand-in for the Windows Runtime's Windows.Networking.Connectivity, compiled only off Windows:
// the internet profile's cost type is the one that NETWORK_COST_TYPE names, Unknown when it is unset.
using System;

namespace Windows.Networking.Connectivity
{
    /// <summary>
    /// Cost type of a network, with Windows' values
    /// </summary>
    public enum NetworkCostType
    {
        Unknown = 0,
        Unrestricted = 1,
        Fixed = 2,
        Variable = 3
    }

    /// <summary>
    /// NetworkInformation : The host's network connections
    /// </summary>
    public static class NetworkInformation
    {
        /// <summary>
        /// Get the profile of the connection to the internet
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            return new ConnectionProfile();
        }
    }

    /// <summary>
    /// ConnectionProfile : One network connection
    /// </summary>
    public sealed class ConnectionProfile
    {
        /// <summary>
        /// Get the cost of the connection; an unknown NETWORK_COST_TYPE throws
        /// </summary>
        public ConnectionCost GetConnectionCost()
        {
            string _costType = Environment.GetEnvironmentVariable("NETWORK_COST_TYPE");
            return new ConnectionCost { NetworkCostType = _costType == null ? NetworkCostType.Unknown : Enum.Parse<NetworkCostType>(_costType) };
        }
    }

    /// <summary>
    /// ConnectionCost : Cost of a network connection
    /// </summary>
    public sealed class ConnectionCost
    {
        /// <summary>
        /// Cost type of the connection
        /// </summary>
        public NetworkCostType NetworkCostType { get; internal set; }
    }
}
