// Application status, approval by the reporting officer, and notifications: the employee's status list,
// the reporting officer's approval page, the notification pages and the start from a push notification.
using System.Text.RegularExpressions;
using HRMS.MenuController;
using HRMS.View.Notification;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	public class ApprovalTests
	{
		// asha (10018) applies through the server (the forms have tests of their own); returns the application number.
		static string Apply(string path, string json)
		{
			// The HttpClient is created and disposed for each call, and .Result blocks until the
			// server has answered, so the application exists on the server before the test's next
			// step.
			using var http = new HttpClient();
			// The base address comes from HRMS_URL, which Phone clears and the host bootstrap is
			// left to fill, so this works only after a Phone has been created.
			string answer = http.PostAsync(Environment.GetEnvironmentVariable("HRMS_URL") + path, new StringContent(json)).Result.Content.ReadAsStringAsync().Result;
			// Takes the digits that follow "no. " in the server's reply text; if that text is
			// absent, Value is empty rather than an exception.
			return Regex.Match(answer, @"no\. (\d+)").Groups[1].Value;
		}

		/// <summary>
		/// Always posts for employee 10018 as a casual leave from session 1 of the first day to
		/// session 2 of the last, so two dates a day apart make a two-day leave.
		/// </summary>
		static string ApplyLeave(string from, string to, string reason)
			=> Apply("/PostLeaveApplication", "{\"EmpCd\":\"10018\",\"LeaveCd\":\"CL\",\"FromDt\":\"" + from + "\",\"ToDt\":\"" + to + "\",\"FromSession\":\"1\",\"ToSession\":\"2\",\"Reason\":\"" + reason + "\"}");

		/// <summary>
		/// Status sits inside the application-status group of the side menu, so the group label is
		/// tapped before the item.
		/// </summary>
		static void OpenStatus()
		{
			Screen.Menu();
			Screen.Tap("LblApplicationStatus");
			Screen.Tap("LblStatus");
		}

		/// <summary>
		/// The approval item is in the same group, and the employee's menu does not show it, so
		/// only the officer's tests call this.
		/// </summary>
		static void OpenApproval()
		{
			Screen.Menu();
			Screen.Tap("LblApplicationStatus");
			Screen.Tap("LblApplicationApproval");
		}

		// One property of every item of a list (the item classes are ServiceClasses, compiled into the app and the server alike).
		static List<string> Column(string list, string property)
			=> Screen.FindView<ListView>(list).ItemsSource.Cast<object>().Select(i => i.GetType().GetProperty(property).GetValue(i)?.ToString()).ToList();

		/// <summary>
		/// Reads the Status property of each row, in list order, so an assertion also checks the
		/// order the server returned.
		/// </summary>
		static List<string> Statuses() => Column("lstApplication", "Status");

		/// <summary>
		/// The tick images are told apart only by file name, so the cast assumes the page sets a
		/// file source on them.
		/// </summary>
		static string ImageOf(string name) => ((FileImageSource)Screen.FindView<Image>(name).Source).File;

		/// <summary>
		/// The logout prompt is answered "Yes", which leaves the app on the login page where
		/// phone.LogIn types into the fields.
		/// </summary>
		static void LogOutAndIn(string user, string password, Phone phone)
		{
			Screen.Menu();
			Screen.Tap("LblLoginLogout");
			Screen.Answer("Yes");
			phone.LogIn(user, password);
		}

		[Fact]
		public void AnEmployeeSeesTheirApplicationsOfARangeAndFiltersThemByStatus()
		{
			// Phone turns each name and value pair into an HRMS_ environment variable, here the
			// flavour and a fixed GPS position.
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			phone.LogIn("asha", "Asha@123");
			OpenStatus();
			Assert.IsType<ApplicationStatus>(Screen.CurrentPage);

			// Only the from date is set and the to date keeps its default; the two seeded
			// applications in that range come back rejected first, then approved.
			Screen.SetDate("DPickerFrom", new DateTime(2026, 10, 1));
			Screen.Tap("lblSearch");
			Assert.Equal(new[] { "Rejected", "Approved" }, Statuses());

			// Ticking Approved limits the next search to that status, so one of the two rows
			// remains.
			Screen.Tap("imgForApprove");
			Screen.Tap("lblSearch");
			Assert.Equal(new[] { "Approved" }, Statuses());
		}

		[Fact]
		public void TheStatusTicksExcludeEachOtherUntickToAllAndFilterTheSavedListOffline()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			// The leave is posted before logging in, so the first search already finds it pending.
			ApplyLeave("14/12/2026", "15/12/2026", "Cousin wedding");
			phone.LogIn("asha", "Asha@123");
			OpenStatus();
			Screen.SetDate("DPickerFrom", new DateTime(2026, 10, 1));
			// Tapping Pending after Approved unticks Approved, as the following check on its image
			// shows; only one status tick is on at a time.
			Screen.Tap("imgForApprove");
			Screen.Tap("imgForPending");
			Assert.Equal("check_nor.png", ImageOf("imgForApprove"));
			Screen.Tap("lblSearch");
			Assert.Equal(new[] { "Pending" }, Statuses());

			// Unticking the only tick means all statuses: the two seeded rows plus the new pending
			// leave make 3.
			Screen.Tap("imgForPending");
			Screen.Tap("lblSearch");
			Assert.Equal(3, Statuses().Count);

			Screen.Tap("imgForReject");
			// Rejected is ticked, and the C-Off type has no rejected entry in range, so the
			// no-record frame shows.
			Screen.Pick("PckrStatusType", "C-Off Application");
			Screen.Tap("lblSearch");
			Assert.True(Screen.FindView<Frame>("NoRecordFound").IsVisible);

			// With HRMS_ONLINE set to 0 the search is answered from the phone's saved data, and
			// the Rejected tick still filters it down to one on-duty record.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Screen.Pick("PckrStatusType", "On Duty Application");
			Screen.Tap("lblSearch");
			Assert.Equal(new[] { "Rejected" }, Statuses());
			Assert.Contains("Vendor audit", Screen.Describe());
			// A later from date drops that record, so the offline search also filters by date.
			Screen.SetDate("DPickerFrom", new DateTime(2026, 10, 21));
			Screen.Tap("lblSearch");
			Assert.True(Screen.FindView<Frame>("NoRecordFound").IsVisible);
		}

		[Fact]
		public void TheStatusListPagesOnOnlyWhileTheTotalCountHasMore()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			// Nine miss-punch applications, one for each of the nine days before today, added to
			// what the employee already has.
			for (int day = 1; day <= 9; day++)
				Apply("/PostMissPunchApplication", "{\"EmpCd\":\"10018\",\"AttnDt\":\"" + DateTime.Today.AddDays(-day).ToString("dd/MM/yyyy") + "\",\"AppFor\":\"IT\",\"InOutTime\":\"09:30\",\"Reason\":\"Card not read\"}");
			phone.LogIn("asha", "Asha@123");
			OpenStatus();
			Screen.SetDate("DPickerFrom", new DateTime(2026, 10, 1));
			Screen.Tap("lblSearch");
			// The first page holds 10 rows, although more exist.
			Assert.Equal(10, Statuses().Count);

			// Reaching the end loads the next page, which brings the total to 11 rows.
			Screen.ScrollToEnd("lstApplication");
			Assert.Equal(11, Statuses().Count);
			// A second scroll adds nothing, because the list already holds as many rows as the
			// total count; the list also stays visible.
			Screen.ScrollToEnd("lstApplication");
			Assert.Equal(11, Statuses().Count);
			Assert.True(Screen.FindView<ListView>("lstApplication").IsVisible);
		}

		[Fact]
		public void TheOfficerApprovesATickedLeaveAndTheEmployeeSeesItApprovedAndTheBalanceLowered()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			ApplyLeave("14/12/2026", "15/12/2026", "Cousin wedding");
			phone.LogIn("ravi", "Ravi@123");
			OpenApproval();
			Screen.Pick("PckrApplicationType", "Leave Application");
			// With no row ticked, Approve raises an alert and sends nothing.
			Screen.Tap("btnApprove");
			Assert.Equal("Please select atleast one application for approval", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			// Tapping the row by its reason text ticks that application.
			Screen.Tap("Cousin wedding");
			Screen.Tap("btnApprove");
			// Toasts[^1] is the latest toast; the approved row then leaves the list, which becomes
			// empty and shows the no-record stack.
			Assert.Contains("1 application(s) approved", Screen.Toasts[^1]);
			Assert.True(Screen.FindView<StackLayout>("stkForNoRecordFound").IsVisible);

			LogOutAndIn("asha", "Asha@123", phone);
			// 4.00 is the 6.00 casual-leave balance the dashboard tests expect for this employee,
			// minus the two days of the approved leave.
			Assert.Equal("4.00", Screen.TextOf("lblCL"));
			OpenStatus();
			// Index 0 is the first entry of the type picker, and no date is set, yet the only row
			// is the leave just approved.
			Screen.Pick("PckrStatusType", 0);
			Screen.Tap("lblSearch");
			Assert.Equal(new[] { "Approved" }, Statuses());
		}

		[Fact]
		public void SelectAllTicksEveryRowUntickingOneClearsItAndRejectingLeavesTheBalance()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			ApplyLeave("14/12/2026", "14/12/2026", "Dentist");
			ApplyLeave("21/12/2026", "22/12/2026", "Travel home");
			phone.LogIn("ravi", "Ravi@123");
			OpenApproval();
			Screen.Pick("PckrApplicationType", "Leave Application");
			// Select All ticks both pending leaves, and every row's CheckSelect property becomes
			// the ticked image.
			Screen.Tap("lblSelectAll");
			Assert.Equal(new[] { "check_sel.png", "check_sel.png" }, Column("lstLeaveNotificationDetails", "CheckSelect"));

			// Unticking one row also clears the Select All image, so that tick reflects every row
			// and not just the last tap.
			Screen.Tap("Travel home");
			Assert.Equal("check_nor.png", ImageOf("imgSelectAll"));
			// Reject acts on the one row still ticked, and the other row stays in the list.
			Screen.Tap("btnReject");
			Assert.Contains("1 application(s) rejected", Screen.Toasts[^1]);
			Assert.Equal(new[] { "Travel home" }, Column("lstLeaveNotificationDetails", "Reason"));

			LogOutAndIn("asha", "Asha@123", phone);
			// A rejected leave leaves the casual-leave balance at 6.00.
			Assert.Equal("6.00", Screen.TextOf("lblCL"));
		}

		[Fact]
		public void OnlyTheReportingOfficerSeesApprovalAndOnlyTheApproverMayApprove()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			string appNo = ApplyLeave("14/12/2026", "14/12/2026", "Dentist");
			phone.LogIn("asha", "Asha@123");
			Screen.Menu();
			Screen.Tap("LblApplicationStatus");
			// Approval is missing from the employee's menu, as the page description shows.
			Assert.DoesNotContain("LblApplicationApproval", Screen.Describe());
			Screen.Menu();

			using var http = new HttpClient();
			// Approves directly on the server as user 10018 for 10018's own leave, with appNo
			// inserted into the JSON as a bare number.
			string answer = http.PostAsync(Environment.GetEnvironmentVariable("HRMS_URL") + "/ApproveApplication", new StringContent(
				"{\"UserId\":\"10018\",\"EmpCd\":\"10018\",\"Application\":\"LA\",\"Status\":\"A\",\"LeaveLst\":[{\"AppNo\":" + appNo + "}]}")).Result.Content.ReadAsStringAsync().Result;
			// The server refuses because this user is not the approver, so the leave is still
			// pending when the officer opens approval.
			Assert.Contains("not the approver", answer);

			LogOutAndIn("ravi", "Ravi@123", phone);
			OpenApproval();
			Screen.Pick("PckrApplicationType", "Leave Application");
			Assert.Equal(new[] { "Dentist" }, Column("lstLeaveNotificationDetails", "Reason"));
		}

		[Fact]
		public void TheOfficerOpensNotificationsAndAPendingTypesApplications()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			phone.LogIn("ravi", "Ravi@123");
			Screen.Menu();
			Screen.Tap("LblNotification");
			Assert.IsType<NotificationMainPage>(Screen.CurrentPage);
			// With no pending applications, the notification page shows its no-record label.
			Assert.True(Screen.FindView<Label>("lblNoRecordFound").IsVisible);

			ApplyLeave("14/12/2026", "15/12/2026", "Cousin wedding");
			Apply("/PostMissPunchApplication", "{\"EmpCd\":\"10018\",\"AttnDt\":\"08/12/2026\",\"AppFor\":\"OT\",\"InOutTime\":\"18:30\",\"Reason\":\"Card not read\"}");
			Screen.Menu();
			Screen.Tap("LblNotification");
			// One row per application type with something pending, in the order Leave, then Miss
			// Punch.
			Assert.Equal(new[] { "Leave", "Miss Punch" }, Column("lstNotification", "AppTypeTitle"));

			// Tapping the Leave row opens the details page, which lists only leave applications.
			Screen.TapItem("lstNotification", 0);
			Assert.IsType<NotificationDetailsPage>(Screen.CurrentPage);
			Assert.Equal(new[] { "Cousin wedding" }, Column("lstLeaveNotificationDetails", "Reason"));
			Assert.True(Screen.FindView<ListView>("lstLeaveNotificationDetails").IsVisible);
		}

		[Fact]
		public void APushNotificationOnIOSOpensTheApprovalPageOnTheNotifiedApplication()
		{
			using var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			ApplyLeave("14/12/2026", "14/12/2026", "Dentist");
			string appNo = ApplyLeave("21/12/2026", "22/12/2026", "Travel home");
			phone.LogIn("ravi", "Ravi@123");

			// HRMS_NOTIFICATION holds a flag, the application number and the type, separated by
			// tildes; with the iOS platform set, a restart handles it as a start from a push
			// notification.
			Environment.SetEnvironmentVariable("HRMS_PLATFORM", "iOS");
			Environment.SetEnvironmentVariable("HRMS_NOTIFICATION", "True~" + appNo + "~Leave");
			phone.Restart();
			// The app starts inside the side menu, not on its home page, and the approval list
			// holds only the notified application, not the other pending leave.
			Assert.IsType<SideMenu>(Application.Current.MainPage);
			Assert.IsType<ApplicationApproval>(Screen.CurrentPage);
			Assert.Equal(new[] { "Travel home" }, Column("lstLeaveNotificationDetails", "Reason"));

			// choosing a type again shows all the pending applications (and ends the notification's filter)
			Screen.Pick("PckrApplicationType", "Miss Punch Application");
			// Picking Leave again lists both pending leaves in the order they were applied.
			Screen.Pick("PckrApplicationType", "Leave Application");
			Assert.Equal(new[] { "Dentist", "Travel home" }, Column("lstLeaveNotificationDetails", "Reason"));
		}
	}
}
