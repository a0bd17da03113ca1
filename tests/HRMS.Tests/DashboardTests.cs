// Dashboard, side menu, sub-menus, favourites, log out: Home, SideMenu/SideMenuContent, FavoritePage.
using System.Net.Http;
using HRMS.Login;
using HRMS.MenuController;
using HRMS.View;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	public class DashboardTests
	{
		/// <summary>
		/// The exact text of Home's exit alert, which NoExit compares with any alert still pending.
		/// </summary>
		const string ExitPrompt = "Do you want to exit the application?";

		// Home asks whether to exit only when the app itself is left, not when another page takes its place.
		static void NoExit() => Assert.NotEqual(ExitPrompt, Screen.PendingAlert?.Message);

		// A view is shown when it and every view around it are visible.
		static bool Shown(string name)
		{
			// Walks from the view up its parents, and one hidden ancestor, such as a collapsed
			// menu group, is enough for false.
			for (Element e = Screen.FindView(name); e != null; e = e.Parent)
				if (e is VisualElement v && !v.IsVisible)
					return false;
			return true;
		}

		static void Open(string group, string item)
		{
			// The menu is opened only when it is not already showing, so several Open calls in a
			// row work whether the last tap left it open or closed.
			if (!((MasterDetailPage)Application.Current.MainPage).IsPresented)
				Screen.Menu();
			// The group is tapped only when its item is hidden, because tapping an open group
			// again can close it.
			if (group != null && !Shown(item))
				Screen.Tap(group);
			Screen.Tap(item);
			// Every navigation is also checked not to have raised Home's exit prompt.
			NoExit();
		}

		static void ApplyForLeave(DateTime day, string reason)
		{
			// A single-day casual leave ending in the second half, with a contact number and a
			// reason, saved from the leave form.
			Screen.Pick("pckrLeave", "Casual Leave");
			Screen.SetDate("DatePickerLa_FromDate", day);
			Screen.SetDate("DatePickerLa_ToDate", day);
			Screen.Pick("PckrLa_ToDay", "Second Half");
			Screen.Type("txtboxLa_ContactDetail", "9820012345");
			Screen.Type("txtboxLa_Reason", reason);
			Screen.Tap("btnLeavesave");
		}

		[Fact]
		public void TheDashboardShowsBalancesApplicationsEventsAndTheMonthsCalendar()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Assert.IsType<Home>(Screen.CurrentPage);
			// Balances are shown with two decimals, 6.00 casual and 12.50 paid.
			Assert.Equal("6.00", Screen.TextOf("lblCL"));
			Assert.Equal("12.50", Screen.TextOf("lblPL"));
			Assert.Contains("Family function | Approved", Screen.Describe());
			// SelectedIndex counts from zero, so month 3 is index 2; after LeftArrow in January
			// the expected index is 11, since AddMonths(-1) gives December.
			Assert.Equal(DateTime.Today.Month - 1, Screen.FindView<Picker>("MonthPicker").SelectedIndex);

			Screen.Tap("LeftArrow");
			Assert.Equal(DateTime.Today.AddMonths(-1).Month - 1, Screen.FindView<Picker>("MonthPicker").SelectedIndex);

			// Tapping day "1" in the calendar opens that day's event, the annual-day entry.
			Screen.Tap("1");
			NoExit();
			Assert.IsType<HRMS.View.CompanyCommunication.EventListDetail>(Screen.CurrentPage);
			Assert.Equal("Annual Day Celebration", Screen.TextOf("lblEventLabel"));
		}

		[Fact]
		public void AnOfficerApprovesAndRejectsPendingLeaveOnTheDashboardAndTheServerKeepsIt()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Screen.Tap("btnApplyForLeave");
			NoExit();
			ApplyForLeave(DateTime.Today.AddDays(7), "Wedding in family");
			ApplyForLeave(DateTime.Today.AddDays(12), "Dentist");

			// A new database path gives the restarted app an empty local store, while the server
			// keeps the two leaves.
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("ravi", "Ravi@123");
			// Both leaves wait for the officer on the dashboard's approval list.
			Assert.Equal(2, Screen.FindView<ListView>("lstLeaveApplicationForApproval").ItemsSource.Cast<object>().Count());
			// The first Approve acts on the wedding leave and the Reject that follows on the
			// dentist leave, as the server checks below confirm.
			Screen.Tap("Approve");
			Assert.Contains("approved", Screen.Toasts[^1]);
			Screen.Tap("Reject");
			Assert.Contains("rejected", Screen.Toasts[^1]);
			Assert.True(Shown("stkForNoRecordFound"));

			using var http = new HttpClient();
			// Asks the server for employee 10018's leave applications with one status code, A, R
			// or P, and no date limits.
			string Status(string s) => http.GetStringAsync(Environment.GetEnvironmentVariable("HRMS_URL")
				+ "/GetApplicationStatusDetails?EmpCd=10018&FromDate=&ToDate=&Status=" + s + "&LeaveType=LA&index=1").Result;
			Assert.Contains("Wedding in family", Status("A"));
			Assert.Contains("Dentist", Status("R"));
			Assert.DoesNotContain("Dentist", Status("P"));
		}

		[Fact]
		public void EveryItemOfTheSideMenuOpensItsPageAndAGroupCollapsesOnASecondTap()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			phone.LogIn("ravi", "Ravi@123");
			// Each entry gives the menu group (null for a top-level item), the item label, and the
			// type name of the page it must open.
			var items = new (string Group, string Item, string Page)[]
			{
				(null, "LblMyProfile", "MyProfile"),
				("LblAttendancePaySlip", "LblPayslip", "Payslip"),
				("LblAttendancePaySlip", "LblAttendanceTable", "AttendanceTable_New"),
				("LblAttendancePaySlip", "LblAttendanceCalendar", "AttendanceCalendar"),
				("LblAttendancePaySlip", "LblTimesheetEntry", "TimeSheetEntryForm"),
				("LblAttendancePaySlip", "LblTimesheetReport", "TimeSheetRecord_New"),
				("LblAttendancePaySlip", "LblHolidayList", "HolidayList"),
				("LblAttendancePaySlip", "GenLblCheckIO", "BralerenCheckInOut"),
				("LblAttendancePaySlip", "GenLblCheckIOStatus", "BralerenCheckInOut_Status"),
				("LblApplicationStatus", "LblStatus", "ApplicationStatus"),
				("LblApplicationStatus", "LblApplication", "ApplicationForms"),
				("LblApplicationStatus", "LblApplicationApproval", "ApplicationApproval"),
				("LblCompanyCommunication", "LblEventlist", "ListOfEvent_New"),
				("LblCompanyCommunication", "LblDocuments", "document_New"),
				("LblCompanyCommunication", "LblOpinionPoll", "Opinion_Poll"),
				("LblCompanyCommunication", "LblNewsLetter", "NewsLetter"),
				("LblCompanyCommunication", "LblCareer", "Career_New"),
				("LblMiscellanous", "LblSuggestionBox", "SuggestionBox"),
				("LblMiscellanous", "LblAwardMemo", "AwardMemo"),
				("LblResourceBooking", "LblResourceBooking1", "ResourceBookingForm"),
				("LblResourceBooking", "LblBookedResourceStatus", "BookedResources"),
				(null, "LblNotification", "NotificationMainPage"),
				(null, "LblFavorite", "FavoritePage"),
				(null, "LblChangePassword", "ChangePassword"),
				(null, "LblHomeHeader", "Home"),
			};
			// Open opens the menu and expands the group only when needed, so items of one group
			// can follow one another.
			foreach (var (group, item, page) in items)
			{
				Open(group, item);
				Assert.Equal(page, Screen.CurrentPage.GetType().Name);
			}

			// The group's label expands it, and its image is the second tap that collapses it
			// again.
			Screen.Menu();
			Screen.Tap("LblMiscellanous");
			Assert.True(Shown("LblAwardMemo"));
			Screen.Tap("ImgMiscellaneous");
			Assert.False(Shown("LblAwardMemo"));
		}

		[Fact]
		public void MenuItemsFollowTheFlavourAndApprovalShowsOnlyForAReportingOfficer()
		{
			// Under this flavour the employee's menu hides whole groups, while notifications and
			// the status item stay.
			using var phone = new Phone("PNAME", "ge");
			phone.LogIn("asha", "Asha@123");
			Screen.Menu();
			Assert.False(Shown("LblAttendancePaySlip"));
			Assert.False(Shown("LblCompanyCommunication"));
			Assert.False(Shown("LblResourceBooking"));
			Assert.False(Shown("LblTravelManagement"));
			Assert.True(Shown("LblNotification"));
			Screen.Tap("LblApplicationStatus");
			Assert.True(Shown("LblStatus"));
			Assert.False(Shown("LblApplicationApproval"));

			// A new flavour and a new database, so the officer's session starts clean; this menu
			// drops notifications and check-in and adds the FAQ and travel items.
			Environment.SetEnvironmentVariable("HRMS_PNAME", "newage");
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("ravi", "Ravi@123");
			Screen.Menu();
			Assert.False(Shown("LblNotification"));
			Assert.False(Shown("GenLblCheckIO"));
			Assert.True(Shown("LFaq"));
			Open("LblTravelManagement", "LblTravelExpense");
			Assert.Equal("TravelExpenseList", Screen.CurrentPage.GetType().Name);
			Open("LblApplicationStatus", "LblApplicationApproval");
			Assert.Equal("ApplicationApproval", Screen.CurrentPage.GetType().Name);
		}

		[Fact]
		public void TheStarAddsAPageToFavouritesItsTileOpensItAndTheStarAgainRemovesIt()
		{
			// The star image is found by file name: the normal star adds the page to favourites
			// and the hover star removes it.
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Open("LblResourceBooking", "LblBookedResourceStatus");
			Screen.Tap("favourite_normal.png");
			Assert.Contains("added", Screen.Toasts[^1]);

			Open(null, "LblFavorite");
			Assert.IsType<FavoritePage>(Screen.CurrentPage);
			Assert.Single(Screen.FindView<ListView>("lstFavorite").ItemsSource.Cast<object>());
			// Favourites are listed as tiles, described here with their index and title.
			Assert.Contains("[0] Booked Resources", Screen.Describe());
			Screen.Tap("Booked Resources");
			Assert.IsType<BookedResources>(Screen.CurrentPage);

			Screen.Tap("favourite_hover.png");
			Assert.Contains("removed", Screen.Toasts[^1]);
			Open(null, "LblFavorite");
			Assert.True(Shown("NoRecordFound"));
			Assert.False(Shown("lstFavorite"));
		}

		[Fact]
		public void LogOutAsksFirstThenDropsTheLocalDataAndTheNextStartShowsTheLogIn()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Open(null, "LblLoginLogout");
			// Answering No keeps Home open and the single stored row untouched.
			Assert.Equal(AppResources.LAlertMessageLogout, Screen.PendingAlert.Message);
			Screen.Answer(AppResources.LNo);
			Assert.IsType<Home>(Screen.CurrentPage);
			Assert.Single(App.repoStorage.GetAllData());

			Open(null, "LblLoginLogout");
			// Yes empties the local store and shows the login page, and since nothing is left
			// stored, a restart stays on the login page too.
			Screen.Answer(AppResources.LYes);
			NoExit();
			Assert.IsType<LoginPage>(Screen.CurrentPage);
			Assert.Empty(App.repoStorage.GetAllData());

			phone.Restart();
			Assert.IsType<LoginPage>(Screen.CurrentPage);
		}

		[Fact]
		public void TheNextUserOfThePhoneSeesNoneOfTheApplicationsTheLastOneLeftOffline()
		{
			using var phone = new Phone("PNAME", "braleren");
			// A first online search stores the employee's applications on the phone.
			phone.LogIn("asha", "Asha@123");
			Open("LblApplicationStatus", "LblStatus");
			Screen.SetDate("DPickerFrom", new DateTime(2026, 10, 1));
			Screen.Tap("lblSearch");
			Assert.Contains("Family function", Screen.Describe());
			Open(null, "LblLoginLogout");
			Screen.Answer(AppResources.LYes);

			phone.LogIn("vikram", "Vikram@123");
			// The next user searches offline over the same range and must not see the previous
			// user's stored rows.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Open("LblApplicationStatus", "LblStatus");
			Screen.SetDate("DPickerFrom", new DateTime(2026, 10, 1));
			Screen.Tap("lblSearch");
			Assert.DoesNotContain("Family function", Screen.Describe());
		}

		[Fact]
		public void ADashboardFirstShownOfflineLoadsTheProfileWhenItAppearsAgainOnline()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			// A restart while offline still shows Home, without the apply button.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			phone.Restart();
			NoExit();
			Assert.False(Shown("btnApplyForLeave"));

			Environment.SetEnvironmentVariable("HRMS_ONLINE", "1");
			// Back online, going to the full application list and back makes Home appear again and
			// load the profile, so the paid balance and the apply button return.
			Screen.Tap("btnViewAllApplications");
			NoExit();
			Screen.Back();
			Assert.IsType<Home>(Screen.CurrentPage);
			Assert.Equal("12.50", Screen.TextOf("lblPL"));
			Screen.Tap("btnApplyForLeave");
			NoExit();
			Assert.IsType<ApplicationForms>(Screen.CurrentPage);
		}

		[Fact]
		public void WhenTheProfileNamesAnotherDeviceTheUserIsLoggedOutAlsoForTheNextStartOffline()
		{
			string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
			// The first device name and its own database file, kept so the test can return to
			// them.
			using var phone = new Phone("PNAME", "braleren", "DEVICE", "phone-one", "DB", first);
			phone.LogIn("asha", "Asha@123");
			Assert.IsType<Home>(Screen.CurrentPage);

			// On a second device with an empty database, the log in raises an alert, and the
			// button that updates the device completes it.
			Environment.SetEnvironmentVariable("HRMS_DEVICE", "phone-two");
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("asha", "Asha@123");
			Screen.Answer("OK");
			Screen.Tap("UpdateDeviceWithLoginButton");
			Assert.IsType<Home>(Screen.CurrentPage);

			// Back on the first device and its database, the profile now names the other device,
			// so the app starts on the login page.
			Environment.SetEnvironmentVariable("HRMS_DEVICE", "phone-one");
			Environment.SetEnvironmentVariable("HRMS_DB", first);
			phone.Restart();
			NoExit();
			Assert.IsType<LoginPage>(Screen.CurrentPage);

			// The logout is kept locally, so an offline restart also shows the login page.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			phone.Restart();
			Assert.IsType<LoginPage>(Screen.CurrentPage);
		}
	}
}
