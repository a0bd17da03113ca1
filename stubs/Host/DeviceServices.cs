// Stand-in of the phone under the HRMS app: the platform head's DependencyService implementations of the
// HRMS.Interface interfaces, answering from this machine and the host's settings (environment variables HRMS_*).
using HRMS.Interface;
using Plugin.Geolocator.Abstractions;

namespace HRMS.Host
{
	public static class Settings
	{
		public static string Get(string name, string fallback = "")
		{
			string value = Environment.GetEnvironmentVariable("HRMS_" + name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		public static bool Online => Get("ONLINE", "1") is not ("0" or "false");
	}

	// The log file the app writes its stack traces to, in the folder of the database.
	class LogFile : ISaveException
	{
		public Task SaveTextAsync(string fileName, string text) =>
			File.AppendAllTextAsync(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Bootstrap.DbPath)), fileName), DateTime.Now + " " + text + Environment.NewLine);
	}

	class DeviceInfo : IDevice
	{
		public string GetIdentifier() => Settings.Get("DEVICE", "host-device-1");
		public int GetHeight() => int.Parse(Settings.Get("HEIGHT", "640"));
		public int GetWidth() => int.Parse(Settings.Get("WIDTH", "360"));
	}

	class AppVersion : IGetAppVersion
	{
		public string GetMyAppVersion() => Settings.Get("VERSION", "1.0");
	}

	// The push notification the app was opened from ("flag~appId~appType"), if any.
	class NotificationDetail : IGetNotificationDetail
	{
		public string GetAllNotificationDetail() => Settings.Get("NOTIFICATION");
	}

	class InternetConnectivity : IInternetConnectivity
	{
		public bool IsInternetConnected() => Settings.Online;
	}

	// Location is on when HRMS_GPS holds a position ("latitude,longitude").
	class GPSConnectivity : IGPSConnectivity
	{
		public bool CheckGPSConnection() => Settings.Get("GPS").Contains(',');

		public Position GetCurrentPossition()
		{
			if (!CheckGPSConnection())
				return null;
			string[] parts = Settings.Get("GPS").Split(',');
			return new Position { Latitude = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), Longitude = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) };
		}
	}

	class KeyboardHelper : IKeyboardHelper
	{
		public void HideKeyboard() { }
	}

	// Push registration: this machine has no push service, so there is no token to fetch.
	class TokenID : IGetTokenID
	{
		public Task GetTokenID() => Task.CompletedTask;
	}

	class LocationSetting : IMoveToLocationSetting
	{
		public void MoveToLocationSetting() => Bootstrap.Notes.Add("the device's location settings were opened");
	}

	class AppCloser : ICloseApp
	{
		public void CloseApp() => Bootstrap.Closed = true;
	}

	// The document picker: the file named by HRMS_PICK_FILE, none when unset (the user cancelled).
	class FilePicker : IFilePicker
	{
		public async Task<PickedFile> PickFile()
		{
			string path = Settings.Get("PICK_FILE");
			if (path == "")
				return null;
			return new PickedFile { DataArray = await File.ReadAllBytesAsync(path), FileName = Path.GetFileName(path) };
		}
	}

	class ImageBytes : IGetImageBytes
	{
		static readonly HttpClient http = new HttpClient();
		public Task<byte[]> GetImageByte(string url) => http.GetByteArrayAsync(url);
	}

	class GeoFencingService : IGeoFencingService
	{
		public void StartGeoFenceService() => Bootstrap.Notes.Add("geofence service started");
	}
}
