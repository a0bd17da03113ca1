// Check-in/out with GPS location, its history, and GPS tracking: check in and out (lorrobex), the check-in/out
// status, the braleren check-in and its status, the GPS tracker; the rules: check-in before check-out, date ranges,
// location off, a place the geocoder cannot name.
using System.Globalization;
using System.Net.Http;
using System.Text;
using HRMS.Host;
using HRMS.View;
using HRMS.View.Braleren_CheckIn_Out;
using HRMS.View.GPSTracking;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using static HRMS.Tests.Phone;
using Xunit;

namespace HRMS.Tests
{
	/// <summary>
	/// Each test drives the app only through Screen and its own Phone; the helpers below wrap the
	/// taps and date pickers the tests repeat.
	/// </summary>
	public class CheckInOutTests
	{
		/// <summary>
		/// Read once when the class loads. Every date check compares against this value, formatted
		/// as dd/MM/yyyy with the invariant culture.
		/// </summary>
		static readonly DateTime Today = DateTime.Today;

		// The rows a list shows, as the screen prints them.
		static List<string> Rows() =>
			Screen.Describe().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 2 && l[0] == '[' && char.IsDigit(l[1])).ToList();

		/// <summary>
		/// Tapping the button raises a confirmation, and answering Yes carries out whichever action
		/// the button offers at that moment, check-in or check-out.
		/// </summary>
		static void CheckInOrOut()
		{
			Screen.Tap("btninout");
			Screen.Answer("Yes");
		}

		/// <summary>
		/// Both pickers are set before the tap. The tracker page searches through an image named
		/// ImgSearch instead of lblSearch, so the control is a parameter.
		/// </summary>
		static void Search(DateTime from, DateTime to, string button = "lblSearch")
		{
			Screen.SetDate("DPickerFrom", from);
			Screen.SetDate("DPickerTo", to);
			Screen.Tap(button);
		}

		// A check-in or check-out posted from another device of the same employee.
		static void PostFromAnotherDevice(string type)
		{
			// Uses the phone's coordinates but the DeviceId "other", so the server holds a record
			// that the phone did not make. Type is CheckIn or CheckOut.
			string json = "[{\"Emp_Cd\":\"10018\",\"Latitude\":19.07,\"Longitude\":72.87,\"PlaceName\":\"\",\"DeviceId\":\"other\",\"Type\":\"" + type + "\"}]";
			using var http = new HttpClient();
			// The call blocks on .Result, and EnsureSuccessStatusCode throws for a non-success
			// status, so a refused post fails the test here and not at a later assertion.
			http.PostAsync(Environment.GetEnvironmentVariable("HRMS_URL") + "/PostODCheckIO", new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
		}

		[Fact]
		public void CheckInThenCheckOutAreStoredWithThePlaceAndShownOfflineFromTheCache()
		{
			// The phone gets a fixed position; the place text asserted below is the name the
			// geocoder returns for that position.
			using var phone = new Phone("PNAME", "lorrobex", "GPS", "19.07,72.87");
			phone.LogIn("asha", "Asha@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			Assert.IsType<CheckInOut>(Screen.CurrentPage);
			CheckInOrOut();
			Assert.Equal("CheckOut", Screen.TextOf("btninout"));
			// The invariant culture keeps '/' as the separator. Under a culture whose date
			// separator is a dot, dd/MM/yyyy would print dots and the prefix would not match.
			Assert.StartsWith("Checked-In @" + Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Screen.TextOf("lbl_time"));
			CheckInOrOut();
			Assert.Equal("CheckIn", Screen.TextOf("btninout"));
			Assert.Contains("Check-In/Out Successfully.", Screen.Toasts);
			var rows = Rows();
			// There is one row for each action, the check-in and the check-out, and row 0 is the
			// CheckOut, so the newest row comes first.
			Assert.Equal(2, rows.Count);
			Assert.StartsWith("[0] CheckOut |", rows[0]);
			Assert.All(rows, r => Assert.EndsWith("| Bandra Kurla Complex, Mumbai, Maharashtra 400051, India", r));

			// With HRMS_ONLINE at 0 and a restart, the list can only come from the local cache,
			// and it must still carry the place name and the check-out.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			phone.Restart();
			Open("LblAttendancePaySlip", "LblCheckIO");
			rows = Rows();
			Assert.Equal(2, rows.Count);
			Assert.All(rows, r => Assert.Contains("Bandra Kurla Complex", r));
			Assert.Contains(rows, r => r.Contains("CheckOut"));
		}

		[Fact]
		public void CheckInOutStatusShowsTheRecordsOfTheRangeAndAlertsWhenFromIsAfterTo()
		{
			using var phone = new Phone("PNAME", "lorrobex", "GPS", "19.2,72.95");
			phone.LogIn("asha", "Asha@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			CheckInOrOut();
			Open("LblCheckIOStatus");
			Assert.IsType<CheckInOut_Status>(Screen.CurrentPage);
			Search(Today.AddDays(-3), Today);
			var row = Assert.Single(Rows());
			Assert.Contains("CheckIn | " + Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), row);
			Assert.Contains("Wagle Estate, Thane", row);

			// From today to yesterday is a reversed range: the page answers with an alert instead
			// of searching.
			Search(Today, Today.AddDays(-1));
			Assert.Equal("To Date should be grater than the From Date", Screen.PendingAlert.Message);
		}

		[Fact]
		public void BralerenCheckInBuildsTheRecordFromThePositionShowsTodaysListAndItsStatus()
		{
			using var phone = new Phone("PNAME", "lorrobex", "GPS", "30.51,76.24");
			phone.LogIn("asha", "Asha@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			CheckInOrOut();
			// The flavour changes through the environment and takes effect only after the restart.
			// The check-in made under lorrobex is then the single row of today's list.
			Environment.SetEnvironmentVariable("HRMS_PNAME", "braleren");
			phone.Restart();

			Open("LblAttendancePaySlip", "GenLblCheckIO");
			Assert.IsType<BralerenCheckInOut>(Screen.CurrentPage);
			Assert.Single(Rows());
			Assert.Equal("CheckOut", Screen.TextOf("btninout"));
			Screen.Tap("btninout");
			// Without a chosen site, the tap stops at this alert and nothing is posted.
			Assert.Equal("Please Select Site Name for Check In !", Screen.PendingAlert.Message);
			Screen.Answer("Ok");
			Screen.Pick("pickSiteName", "Riverbend Renewables");
			// Cleared just before the check-in, so the note asserted below can only come from this
			// action.
			Bootstrap.Notes.Clear();
			CheckInOrOut();
			// The label shows the phone's position and then the chosen site's stored coordinates,
			// each pair joined by ' - '.
			Assert.Equal("Checked-In @30.51 - 76.24 & is Site @30.513997 - 76.241981", Screen.TextOf("lbl_time"));
			Assert.Contains("geofence service started", Bootstrap.Notes);

			Open("GenLblCheckIOStatus");
			Assert.IsType<BralerenCheckInOut_Status>(Screen.CurrentPage);
			Search(Today.AddDays(-1), Today);
			Assert.Contains("CheckIn | " + Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Assert.Single(Rows()));
		}

		[Fact]
		public void GPSTrackerListsThePointsOfTheRangeAndOpensATappedOneInMaps()
		{
			// No GPS value is given here: the tracker only reads points already stored for this
			// user, four of them in the seven-day range.
			using var phone = new Phone("PNAME", "ge");
			phone.LogIn("asha", "Asha@123");
			Open("LblGPSTracking");
			Assert.IsType<GPSTracker>(Screen.CurrentPage);
			Search(Today.AddDays(-7), Today, "ImgSearch");
			var rows = Rows();
			Assert.Equal(4, rows.Count);
			Assert.Contains("Wagle Estate, Thane, Maharashtra 400604, India | 19.2011,72.9545", rows[1]);

			// Tapping the coordinate text opens a geo: URI that carries the same pair both as the
			// location and as the query.
			Screen.Tap("19.2011,72.9545");
			Assert.Equal("geo:19.2011,72.9545?q=19.2011,72.9545", Screen.OpenedUris.Last().OriginalString);
		}

		// The tracker asks for the logged-in employee's points, not for another employee's.
		[Fact]
		public void GPSTrackerListsThePointsOfTheLoggedInEmployeeOnly()
		{
			using var phone = new Phone("PNAME", "lorrobex", "GPS", "19.07,72.87");
			phone.LogIn("vikram", "Vikram@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			CheckInOrOut();
			Open("LblGPSTracking");
			Search(Today.AddDays(-7), Today, "ImgSearch");
			// The single point is the one this user's check-in just created at the phone's
			// position; points of other employees do not appear.
			Assert.EndsWith("| 19.07,72.87", Assert.Single(Rows()));
		}

		[Fact]
		public void CheckOutNeedsACheckInAndASecondCheckInIsRefusedWithTheServersMessage()
		{
			using var phone = new Phone("PNAME", "lorrobex", "GPS", "19.07,72.87");
			phone.LogIn("asha", "Asha@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			// The server now holds an open check-in from another device, so the phone's own
			// check-in is refused with the server's text.
			PostFromAnotherDevice("CheckIn");
			CheckInOrOut();
			Assert.StartsWith("You are already checked in since", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			// Reopening the page reloads the state, and the button offers CheckOut because of the
			// other device's check-in.
			Open("LblCheckIO");
			Assert.Equal("CheckOut", Screen.TextOf("btninout"));
			// The other device closes the check-in first, so the phone's check-out finds nothing
			// open.
			PostFromAnotherDevice("CheckOut");
			CheckInOrOut();
			Assert.Equal("Please check in before checking out.", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Open("LblCheckIO");
			// The two rows are the records posted by the other device: the phone's refused
			// attempts add none, and the button is back to CheckIn.
			Assert.Equal(2, Rows().Count);
			Assert.Equal("CheckIn", Screen.TextOf("btninout"));
		}

		[Fact]
		public void ARangeWithoutRecordsShowsNoRecordFoundAndTheTrackerAlertsWhenFromIsAfterTo()
		{
			using var phone = new Phone("PNAME", "lorrobex", "GPS", "19.07,72.87");
			phone.LogIn("asha", "Asha@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			CheckInOrOut();
			Open("LblCheckIOStatus");
			// A range that ends yesterday leaves out today's check-in, so the list is empty and
			// the no-record view is shown.
			Search(Today.AddDays(-2), Today.AddDays(-1));
			Assert.Empty(Rows());
			Assert.True(Screen.FindView<VisualElement>("NoRecordFound").IsVisible);

			Open("LblGPSTracking");
			// This is the same reversed range as on the status page, but the tracker uses its own
			// alert wording.
			Search(Today, Today.AddDays(-1), "ImgSearch");
			Assert.Equal("From date should be greater then to date.", Screen.PendingAlert.Message);
			Screen.Answer("Ok");
			Assert.Empty(Rows());
		}

		[Fact]
		public void LocationOffOpensTheLocationSettingsAndAPlaceTheGeocoderCannotNameIsStoredAsNotFound()
		{
			// The phone is given no GPS value, which the app treats as location being off.
			using var phone = new Phone("PNAME", "lorrobex");
			phone.LogIn("asha", "Asha@123");
			Open("LblAttendancePaySlip", "LblCheckIO");
			Bootstrap.Notes.Clear();
			Screen.Tap("btninout");
			Assert.Equal(AppResources.NewHomeLocationIOS, Screen.PendingAlert.Message);
			Screen.Answer(AppResources.LYes);
			Assert.Contains("the device's location settings were opened", Bootstrap.Notes);
			Assert.Equal("CheckIn", Screen.TextOf("btninout"));

			// A position is set, and the geocode URL points at a query the server answers without
			// a place. The URL is cleared after the restart because environment variables are
			// shared by the whole process.
			Environment.SetEnvironmentVariable("HRMS_GPS", "12.97,77.75");
			Environment.SetEnvironmentVariable("HRMS_GEOCODE_URL", Environment.GetEnvironmentVariable("HRMS_URL") + "/geocode/xml?latlng=nowhere");
			phone.Restart();
			Environment.SetEnvironmentVariable("HRMS_GEOCODE_URL", null);
			Open("LblAttendancePaySlip", "LblCheckIO");
			CheckInOrOut();
			// The check-in is still stored, with the fixed text the app uses when no place name
			// comes back.
			Assert.EndsWith("| Place Name Not Found.", Assert.Single(Rows()));
		}
	}
}
