// Stands in for Xam.Plugin.Connectivity (Plugin.Connectivity, Plugin.Connectivity.Abstractions): whether the phone is online.
// Read from the environment variable HRMS_ONLINE: "0" or "false" is offline, anything else (or unset) online.
using System;
using Plugin.Connectivity.Abstractions;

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
		static readonly IConnectivity current = new ConnectivityImplementation();

		public static IConnectivity Current
		{
			get { return current; }
		}
	}

	class ConnectivityImplementation : IConnectivity
	{
		public bool IsConnected
		{
			get
			{
				string value = Environment.GetEnvironmentVariable("HRMS_ONLINE");
				return !(value == "0" || string.Equals(value, "false", StringComparison.OrdinalIgnoreCase));
			}
		}
	}
}
