// Stand-in of the missing platform head (what the Android MainActivity did): Forms.Init, the device's
// DependencyService implementations, then new App(...) with the settings of this machine.
using HRMS.Controls;
using HRMS.Interface;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xamarin.Forms.Headless;

namespace HRMS.Host
{
	public static class Bootstrap
	{
		public static string DbPath => Settings.Get("DB", "hrms.db3");
		public static readonly List<string> Notes = new List<string>();
		public static bool Closed;

		// The server stand-in in this process, unless HRMS_URL names a running one.
		public static WebApplication StartServer()
		{
			if (Settings.Get("URL") != "")
				return null;
			var server = HrmsServer.ServerApp.Start("http://127.0.0.1:" + Settings.Get("PORT", "5080"));
			Environment.SetEnvironmentVariable("HRMS_URL", HrmsServer.ServerApp.Address(server).TrimEnd('/'));
			return server;
		}

		public static App Start()
		{
			Forms.Init();
			DependencyService.Register<ISaveException, LogFile>();
			DependencyService.Register<IDevice, DeviceInfo>();
			DependencyService.Register<IGetAppVersion, AppVersion>();
			DependencyService.Register<IGetNotificationDetail, NotificationDetail>();
			DependencyService.Register<IInternetConnectivity, InternetConnectivity>();
			DependencyService.Register<IGPSConnectivity, GPSConnectivity>();
			DependencyService.Register<IKeyboardHelper, KeyboardHelper>();
			DependencyService.Register<IGetTokenID, TokenID>();
			DependencyService.Register<IMoveToLocationSetting, LocationSetting>();
			DependencyService.Register<ICloseApp, AppCloser>();
			DependencyService.Register<IFilePicker, FilePicker>();
			DependencyService.Register<IGetImageBytes, ImageBytes>();
			DependencyService.Register<IGeoFencingService, GeoFencingService>();
			HelperToast.Shown += Screen.Toast;
			Device.OS = Settings.Get("PLATFORM") == "iOS" ? TargetPlatform.iOS : TargetPlatform.Android;
			Screen.ScreenWidth = new DeviceInfo().GetWidth();
			Screen.ScreenHeight = new DeviceInfo().GetHeight();

			App app = null;
			UiLoop loop = UiLoop.Install();
			loop.Run(() => app = new App((int)Screen.ScreenWidth, (int)Screen.ScreenHeight, new SQLite.Net.Platform.Generic.SQLitePlatformGeneric(),
				DbPath, Settings.Get("URL"), Settings.Get("PNAME", "ge")));
			// The reverse-geocoding URL the check-in pages read: the server stand-in's own answer unless HRMS_GEOCODE_URL names another.
			HRMS.ServiceLayer.ServiceURL.GeocodeURL = Settings.Get("GEOCODE_URL", Settings.Get("URL") + "/geocode/xml?latlng={0},{1}&sensor=false");
			Screen.Start();
			return app;
		}
	}
}
