// Starts the server stand-in on a loopback port and the app through the host's own bootstrap, on a fresh database;
// the tests then act as a user through Xamarin.Forms.Headless.Screen.
using System.Net;
using System.Net.Sockets;
using HRMS.Host;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms.Headless;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace HRMS.Tests
{
	public sealed class Phone : IDisposable
	{
		// ServiceURL keeps the first base URL it sees, so every server of this test run listens on the same port.
		static readonly int Port = FreePort();
		readonly WebApplication server;
		readonly string folder = Directory.CreateTempSubdirectory("hrms-test").FullName;

		public Phone(params string[] settings)
		{
			// The server runs off the app's UI loop (which a previous test left installed on this thread).
			SynchronizationContext.SetSynchronizationContext(null);
			foreach (string name in new[] { "URL", "PORT", "DB", "PNAME", "GPS", "ONLINE", "DEVICE", "NOTIFICATION", "PLATFORM", "PHOTO_FILE", "PICK_FILE" })
				Environment.SetEnvironmentVariable("HRMS_" + name, null);
			Environment.SetEnvironmentVariable("HRMS_PORT", Port.ToString());
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(folder, "hrms.db3"));
			for (int i = 0; i + 1 < settings.Length; i += 2)
				Environment.SetEnvironmentVariable("HRMS_" + settings[i], settings[i + 1]);
			server = Bootstrap.StartServer();
			Bootstrap.Start();
		}

		// Starts the app again on the same database (the server keeps its state).
		public void Restart() => Bootstrap.Start();

		public void LogIn(string user, string password)
		{
			Screen.Type("TxtUsername", user);
			Screen.Type("TxtPassword", password);
			Screen.Tap("LoginButton");
		}

		// Opens a page from the side menu.
		public static void Open(params string[] labels)
		{
			Screen.Menu();
			foreach (string label in labels)
				Screen.Tap(label);
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			while (Screen.PendingAlert != null)
				Screen.Answer(Screen.PendingAlert.Buttons[^1]);
			SynchronizationContext.SetSynchronizationContext(null);
			server?.StopAsync().Wait();
			server?.DisposeAsync().AsTask().Wait();
		}
	}
}
