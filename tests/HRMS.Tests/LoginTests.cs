// Log in, log in from another device, forgot password, change password.
using HRMS.Login;
using HRMS.MenuController;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	/// <summary>
	/// Drives the login flows as a user would, each test on a fresh Phone: a login that survives a
	/// restart, refused logins, a move to a second device, the forgot-password page and a password
	/// change. Restart reuses the app's database while the server keeps its state, so tests point
	/// HRMS_DB at a new file whenever the next start must show the login page again.
	/// </summary>
	public class LoginTests
	{
		[Fact]
		public void LogInStoresTheProfileAndOpensTheSideMenuAlsoOnTheNextStart()
		{
			using var phone = new Phone();
			Assert.IsType<LoginPage>(Screen.CurrentPage);
			phone.LogIn("asha", "Asha@123");
			Assert.IsType<SideMenu>(Application.Current.MainPage);
			// The profile that comes back from the server is stored locally, and its first row
			// carries the seeded user's employee code.
			Assert.Equal("10018", App.repoStorage.GetAllData()[0].EmpCode);

			// The database still holds the profile, so the second start goes straight to the side
			// menu without a login.
			phone.Restart();
			Assert.IsType<SideMenu>(Application.Current.MainPage);
		}

		[Fact]
		public void LogInRefusesAWrongPasswordWithTheServersMessageAndAnEmptyFieldWithItsOwnAlert()
		{
			using var phone = new Phone();
			phone.LogIn("asha", "wrong");
			Assert.IsType<LoginPage>(Screen.CurrentPage);
			Assert.Contains("password", Screen.PendingAlert.Message, StringComparison.OrdinalIgnoreCase);
			Screen.Answer("OK");

			phone.LogIn("", "Asha@123");
			Assert.Equal(AppResources.VUsername, Screen.PendingAlert.Message);
		}

		[Fact]
		public void AUserBoundToOneDeviceLogsInFromAnotherThroughUpdateDevice()
		{
			using var phone = new Phone("DEVICE", "phone-one");
			phone.LogIn("asha", "Asha@123");
			Assert.IsType<SideMenu>(Application.Current.MainPage);

			// A second device id and an empty database make the next start look like a new phone,
			// while the server still binds the user to the first one.
			Environment.SetEnvironmentVariable("HRMS_DEVICE", "phone-two");
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("asha", "Asha@123");
			Assert.IsType<LoginPage>(Screen.CurrentPage);
			// The device alert is dismissed, and then the page's update-device button re-binds the
			// user and opens the side menu.
			Screen.Answer("OK");
			Screen.Tap("UpdateDeviceWithLoginButton");
			Assert.IsType<SideMenu>(Application.Current.MainPage);
		}

		[Fact]
		public void ForgotPasswordShowsTheServersAnswerAndAsksForAnEmptyCode()
		{
			using var phone = new Phone();
			Screen.Tap("LblForgotPassword");
			Assert.IsType<ForgotPasswordPage>(Screen.CurrentPage);
			Screen.Tap("BtnSubmit");
			Assert.Equal(AppResources.VEmployeeCode, Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Screen.Type("TxtEmployeeCode", "asha");
			Screen.Tap("BtnSubmit");
			Assert.NotEmpty(Screen.Toasts);
		}

		[Fact]
		public void ChangePasswordMakesTheNextLogInNeedTheNewOneAndRefusesAWrongOldOne()
		{
			using var phone = new Phone();
			phone.LogIn("vikram", "Vikram@123");
			Screen.Menu();
			Screen.Tap("LblChangePassword");
			Assert.IsType<ChangePassword>(Screen.CurrentPage);
			Screen.Type("TxtOldPassword", "nope");
			Screen.Type("TxtNewPassword", "Vikram@456");
			Screen.Type("TxtConfirmPassword", "Vikram@456");
			Screen.Tap("BtnChangePassword");
			Assert.NotNull(Screen.PendingAlert);
			Screen.Answer("OK");

			Screen.Type("TxtOldPassword", "Vikram@123");
			Screen.Tap("BtnChangePassword");
			Assert.IsType<SideMenu>(Application.Current.MainPage);

			// A new database file stops the restart from opening the side menu with the stored
			// profile, so the old password can be tried on the login page.
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("vikram", "Vikram@123");
			Assert.IsType<LoginPage>(Screen.CurrentPage);
			Screen.Answer("OK");
			phone.LogIn("vikram", "Vikram@456");
			Assert.IsType<SideMenu>(Application.Current.MainPage);
		}
	}
}
