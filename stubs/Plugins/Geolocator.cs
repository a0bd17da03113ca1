// Stands in for Xam.Plugin.Geolocator (Plugin.Geolocator, Plugin.Geolocator.Abstractions): the phone's GPS.
// The position is read from the environment variable HRMS_GPS ("latitude,longitude"); unset means no position (null).
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
	public class Position
	{
		public Position()
		{
		}

		public Position(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public interface IGeolocator
	{
		double DesiredAccuracy { get; set; }
		bool AllowsBackgroundUpdates { get; set; }
		Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false);
	}
}

namespace Plugin.Geolocator
{
	public static class CrossGeolocator
	{
		static readonly IGeolocator current = new GeolocatorImplementation();

		public static IGeolocator Current
		{
			get { return current; }
		}
	}

	class GeolocatorImplementation : IGeolocator
	{
		public double DesiredAccuracy { get; set; }
		public bool AllowsBackgroundUpdates { get; set; }

		// The position in HRMS_GPS, or null when it is not set.
		public Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false)
		{
			// The stub ignores the timeout, token and includeHeading arguments and answers at once
			// from HRMS_GPS, whereas the plugin waits for a fix, gives up after the timeout and
			// honours cancellation.
			string value = Environment.GetEnvironmentVariable("HRMS_GPS");
			if (string.IsNullOrWhiteSpace(value))
			{
				return Task.FromResult<Position>(null);
			}
			string[] parts = value.Split(',');
			if (parts.Length != 2)
			{
				throw new FormatException("HRMS_GPS must be \"latitude,longitude\": " + value);
			}
			return Task.FromResult(new Position(
				double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
				double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
		}
	}
}
