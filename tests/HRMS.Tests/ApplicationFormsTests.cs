// Apply for leave, on-duty, comp-off, miss-punch and late/early regularisation: ApplicationForms and LateEarlyList.
using System.Collections;
using System.Net.Http;
using HRMS.View;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	public class ApplicationFormsTests
	{
		/// <summary>
		/// Signs the test user in on a simulated phone and opens the application forms page; a
		/// non-null type switches the status picker to that form, null keeps the leave form.
		/// </summary>
		static Phone Open(string type)
		{
			var phone = new Phone("PNAME", "braleren", "GPS", "12.97,77.59");
			phone.LogIn("asha", "Asha@123");
			Screen.Menu();
			Screen.Tap("LblApplicationStatus");
			Screen.Tap("LblApplication");
			Assert.IsType<ApplicationForms>(Screen.CurrentPage);
			if (type != null) Screen.Pick("PckrStatusType", type);
			return phone;
		}

		/// <summary>
		/// Day(0) is today; negative offsets are past days.
		/// </summary>
		static DateTime Day(int fromToday) => DateTime.Today.AddDays(fromToday);
		/// <summary>
		/// Formats a date the way the server's stored fields are compared below.
		/// </summary>
		static string D(DateTime d) => d.ToString("dd/MM/yyyy");

		// The newest pending application of this type the server holds for asha (as the status page gets it).
		static JToken Stored(string type)
		{
			// Reads pending (Status=P) applications of the given type for employee 10018 from the
			// service at HRMS_URL, first page, and returns element 0.
			using var http = new HttpClient();
			string json = http.GetStringAsync(Environment.GetEnvironmentVariable("HRMS_URL")
				+ "/GetApplicationStatusDetails?EmpCd=10018&FromDate=&ToDate=&Status=P&LeaveType=" + type + "&index=1").Result;
			return JObject.Parse(json)["LstApplicationStatusDtl"][0];
		}

		static string Alert()
		{
			// Message is null when no alert is pending; answering "OK" dismisses it so the next
			// step can go on.
			string message = Screen.PendingAlert?.Message;
			Screen.Answer("OK");
			return message;
		}

		[Fact]
		public void LeaveWithHalfDaysIsStoredItsDaysAreHeldFromTheBalanceAndCancelClearsTheForm()
		{
			using var phone = Open(null);
			Screen.Pick("pckrLeave", "Casual Leave");
			Assert.Equal("6", Screen.TextOf("txtboxLeaveAvailable"));
			Screen.SetDate("DatePickerLa_FromDate", Day(30));
			Screen.SetDate("DatePickerLa_ToDate", Day(31));
			Screen.Pick("PckrLa_ToDay", "Second Half");
			// Day 30 full plus day 31 up to its second half gives 2 days.
			Assert.Equal("2", Screen.TextOf("lblNoOfLeaveAppli"));
			Screen.Type("txtboxLa_ContactDetail", "9820012345");
			Screen.Type("txtboxLa_Reason", "Family function");
			Screen.Tap("btnLeavesave");
			Assert.Null(Screen.PendingAlert);
			Assert.Contains("submitted", Screen.Toasts[^1]);
			var a = Stored("LA");
			// The stored row must match the leave type, "2.0" days and both dates.
			Assert.Equal(("Casual Leave", "2.0", D(Day(30)), D(Day(31))), ((string)a["Leave"], (string)a["NoOfDays"], (string)a["FromDate"], (string)a["ToDate"]));

			Screen.Pick("pckrLeave", "Casual Leave");
			// The balance drops from 6 to 4 because the pending 2 days are held.
			Assert.Equal("4", Screen.TextOf("txtboxLeaveAvailable"));
			Screen.Type("txtboxLa_Reason", "Changed my mind");
			Screen.Tap("btnLeavecancel");
			// Cancel empties the leave picker (index -1) and the reason box.
			Assert.Equal(-1, Screen.FindView<Picker>("pckrLeave").SelectedIndex);
			Assert.Equal("", Screen.TextOf("txtboxLa_Reason"));
		}

		[Fact]
		public void OnDutyWithPlaceAndHalfDaysIsStored()
		{
			using var phone = Open("On Duty Application");
			Screen.Type("EntryPlaceName", "Client site, Thane");
			Screen.SetDate("DatePickerOD_FromDate", Day(20));
			Screen.Pick("PckrOD_FromDay", "Second Half");
			Screen.SetDate("DatePickerOD_ToDate", Day(21));
			Screen.Pick("PckrOD_ToDay", "Second Half");
			// From the second half of day 20 through the second half of day 21: 0.5 + 1 = 1.5.
			Assert.Equal("1.5", Screen.TextOf("lblNumberOfDays"));
			Screen.Type("EditorOD_Reasonbox", "Vendor audit");
			Screen.Tap("btnODsave");
			Assert.Contains("submitted", Screen.Toasts[^1]);
			var a = Stored("OD");
			Assert.Equal(("Client site, Thane", "1.5", D(Day(20))), ((string)a["ApplicationFor"], (string)a["NoOfDays"], (string)a["FromDate"]));
		}

		[Fact]
		public void CompOffFillsTheOvertimeOfThePickedDayAndIsStored()
		{
			// Walks back from yesterday to the latest Sunday strictly before today.
			var sunday = Day(-1);
			while (sunday.DayOfWeek != DayOfWeek.Sunday) sunday = sunday.AddDays(-1);
			using var phone = Open("C-Off Application");
			Screen.SetDate("DatePickerCoffFromDate", sunday);
			// Picking that Sunday fills 1.0 comp-off and 08:30 overtime hours from the server.
			Assert.Equal(("1.0", "08:30"), (Screen.TextOf("txtNoOfCOFF"), Screen.TextOf("txtTotalOTHours")));
			Screen.Type("txtboxCoffReason", "Worked on Sunday for the release");
			Screen.Tap("btnCoffsave");
			Assert.Contains("submitted", Screen.Toasts[^1]);
			var a = Stored("COFF");
			Assert.Equal(("1.0", D(sunday)), ((string)a["NoofCoff"], (string)a["AttnDate"]));
		}

		[Fact]
		public void MissPunchWithDateOutTimeAndReasonIsStored()
		{
			using var phone = Open("Miss Punch Application");
			Screen.SetDate("DatePickerAttendanceDate", Day(-3));
			Screen.Pick("PckrAppType_INOUT", "Out Time");
			// An out time of 18:10 must be stored as PunchTime "18:10".
			Screen.SetTime("TimePckr", new TimeSpan(18, 10, 0));
			Screen.Type("txtboxMissPunchReason", "Forgot to punch out");
			Screen.Tap("btnMissPunchsave");
			Assert.Contains("submitted", Screen.Toasts[^1]);
			var a = Stored("MP");
			Assert.Equal(("Out Time", "18:10", D(Day(-3))), ((string)a["ApplicationFor"], (string)a["PunchTime"], (string)a["AttnDate"]));
		}

		[Fact]
		public void LateComingAndEarlyGoingDaysAreListedSubmittedWithAReasonEachAndTheListGoesBack()
		{
			using var phone = Open("Late Coming / Early Going");
			Screen.SetDate("DatePickerLateEarlyFromDate", Day(-14));
			Screen.SetDate("DatePckrLateEarlyToDate", Day(-1));
			Screen.Tap("btnGetData");
			Assert.IsType<LateEarlyList>(Screen.CurrentPage);
			// Every listed late or early day gets its own reason before the list is submitted.
			int rows = ((IList)Screen.FindView<ListView>("lst").ItemsSource).Count;
			for (int i = 0; i < rows; i++)
				Screen.Type("lst[" + i + "].EntryReason", "Reason " + i);
			// Tapping btnReset submits the list; the toast then starts with the row count and the
			// page returns to ApplicationForms.
			Screen.Tap("btnReset");
			Assert.IsType<ApplicationForms>(Screen.CurrentPage);
			Assert.StartsWith(rows + " late coming", Screen.Toasts[^1]);

			Screen.Tap("btnGetData");
			// All days in the range are now submitted, so fetching again finds none.
			Assert.Contains("No late coming", Alert());
		}

		[Fact]
		public void DayCountCountsEachHalfDayAndZeroDaysAreRefused()
		{
			using var phone = Open(null);
			Screen.Pick("pckrLeave", "Casual Leave");
			Screen.SetDate("DatePickerLa_FromDate", Day(40));
			Screen.SetDate("DatePickerLa_ToDate", Day(41));
			// Worked counts over two days: "Second Half" on the From day counts 0.5 for that day,
			// "First Half" on the To day counts 0.5 for that day, and every other case counts a
			// full day.
			foreach (var (from, to, days) in new[] { ("First Half", "First Half", "1.5"), ("First Half", "Second Half", "2"), ("Second Half", "First Half", "1"), ("Second Half", "Second Half", "1.5") })
			{
				Screen.Pick("PckrLa_FromDay", from);
				Screen.Pick("PckrLa_ToDay", to);
				Assert.Equal(days, Screen.TextOf("lblNoOfLeaveAppli"));
			}
			Screen.SetDate("DatePickerLa_ToDate", Day(40));
			Screen.Pick("PckrLa_ToDay", "First Half");
			// Day 40 from its second half to its first half gives 0, which saving refuses.
			Assert.Equal("0", Screen.TextOf("lblNoOfLeaveAppli"));
			Screen.Tap("btnLeavesave");
			Assert.Equal("Apply leave for more than zero days.", Alert());

			Screen.Pick("PckrStatusType", "On Duty Application");
			Screen.Type("EntryPlaceName", "Pune branch");
			Screen.SetDate("DatePickerOD_ToDate", Day(1));
			Screen.Pick("PckrOD_FromDay", "Second Half");
			// With the To date one day after the From date and From set to "Second Half", the
			// count is 1; moving To back to day 0 gives 0.
			Assert.Equal("1", Screen.TextOf("lblNumberOfDays"));
			Screen.SetDate("DatePickerOD_ToDate", Day(0));
			Assert.Equal("0", Screen.TextOf("lblNumberOfDays"));
			Screen.Tap("btnODsave");
			Assert.Equal("Please select proper dates", Alert());
		}

		[Fact]
		public void BalanceCheckRefusesMoreLeaveThanAvailableExceptLeaveWithoutPay()
		{
			using var phone = Open(null);
			Screen.Pick("pckrLeave", "Sick Leave");
			Assert.Equal("5", Screen.TextOf("txtboxLeaveAvailable"));
			Screen.SetDate("DatePickerLa_FromDate", Day(50));
			// Day 50 to the second half of day 55 is 6 days, more than the 5 available.
			Screen.SetDate("DatePickerLa_ToDate", Day(55));
			Screen.Pick("PckrLa_ToDay", "Second Half");
			Screen.Type("txtboxLa_Reason", "Surgery");
			Screen.Tap("btnLeavesave");
			Assert.Equal("You dont have enough leave available", Alert());

			Screen.Pick("pckrLeave", "Leave Without Pay");
			// Leave without pay shows "-" as its balance and skips the balance check, so the same
			// 6 days are accepted.
			Assert.Equal("-", Screen.TextOf("txtboxLeaveAvailable"));
			Screen.Tap("btnLeavesave");
			Assert.Contains("submitted", Screen.Toasts[^1]);
			Assert.Equal(("Leave Without Pay", "6.0"), ((string)Stored("LA")["Leave"], (string)Stored("LA")["NoOfDays"]));
		}

		[Fact]
		public void ContactDetailTakesTenToFifteenCharacters()
		{
			using var phone = Open(null);
			Screen.Pick("pckrLeave", "Casual Leave");
			Screen.SetDate("DatePickerLa_FromDate", Day(60));
			Screen.SetDate("DatePickerLa_ToDate", Day(60));
			Screen.Type("txtboxLa_Reason", "Bank work");
			// Nine characters are refused.
			Screen.Type("txtboxLa_ContactDetail", "982001234");
			Screen.Tap("btnLeavesave");
			Assert.Equal("Please enter min. 10 and max. 15 characters in Contact Detail.", Alert());

			Screen.Type("txtboxLa_ContactDetail", "98200123450000099");
			// The field keeps only the first 15 of the 17 typed characters, which is then
			// accepted.
			Assert.Equal("982001234500000", Screen.TextOf("txtboxLa_ContactDetail"));
			Screen.Tap("btnLeavesave");
			Assert.Null(Screen.PendingAlert);
			Assert.Contains("submitted", Screen.Toasts[^1]);
		}

		[Fact]
		public void EveryFormAndEveryLateEarlyRowAsksForItsReason()
		{
			var sunday = Day(-1);
			while (sunday.DayOfWeek != DayOfWeek.Sunday) sunday = sunday.AddDays(-1);
			using var phone = Open(null);
			Screen.Pick("pckrLeave", "Casual Leave");
			// Each form is saved with its reason left empty; the C-off message has its own capital
			// R and full stop.
			Screen.SetDate("DatePickerLa_ToDate", Day(1));
			Screen.Tap("btnLeavesave");
			Assert.Equal("Please add valid reason", Alert());

			Screen.Pick("PckrStatusType", "On Duty Application");
			Screen.Type("EntryPlaceName", "Pune branch");
			Screen.Tap("btnODsave");
			Assert.Equal("Please add valid reason", Alert());

			Screen.Pick("PckrStatusType", "C-Off Application");
			Screen.SetDate("DatePickerCoffFromDate", sunday);
			Screen.Tap("btnCoffsave");
			Assert.Equal("Please add valid Reason.", Alert());

			Screen.Pick("PckrStatusType", "Miss Punch Application");
			Screen.Tap("btnMissPunchsave");
			Assert.Equal("Please add valid reason", Alert());

			Screen.Pick("PckrStatusType", "Late Coming / Early Going");
			Screen.SetDate("DatePickerLateEarlyFromDate", Day(-14));
			Screen.Tap("btnGetData");
			// Only row 0 gets a reason, so the submission is refused and the list page stays open.
			Screen.Type("lst[0].EntryReason", "Bus was late");
			Screen.Tap("btnReset");
			Assert.Equal("Please add valid reason", Alert());
			Assert.IsType<LateEarlyList>(Screen.CurrentPage);
		}

		[Fact]
		public void WhatOnlyTheServerKnowsComesBackAsAnAlert()
		{
			using var phone = Open(null);
			Screen.Pick("pckrLeave", "Casual Leave");
			// A fixed date that already holds a leave on the server is refused by the server, not
			// by the form.
			Screen.SetDate("DatePickerLa_FromDate", new DateTime(2026, 10, 13));
			Screen.SetDate("DatePickerLa_ToDate", new DateTime(2026, 10, 13));
			Screen.Pick("PckrLa_ToDay", "Second Half");
			Screen.Type("txtboxLa_Reason", "Again");
			Screen.Tap("btnLeavesave");
			Assert.Contains("already applied", Alert());

			Screen.Pick("PckrStatusType", "C-Off Application");
			// Tomorrow has no overtime, so the alert appears and the comp-off count stays empty.
			Screen.SetDate("DatePickerCoffFromDate", Day(1));
			Assert.Contains("No overtime", Alert());
			Assert.Equal("", Screen.TextOf("txtNoOfCOFF"));

			Screen.Pick("PckrStatusType", "Late Coming / Early Going");
			Screen.SetDate("DatePickerLateEarlyFromDate", Day(1));
			Screen.SetDate("DatePckrLateEarlyToDate", Day(1));
			// No late or early days exist for tomorrow, so the alert appears and the list page
			// never opens.
			Screen.Tap("btnGetData");
			Assert.Contains("No late coming", Alert());
			Assert.IsType<ApplicationForms>(Screen.CurrentPage);
		}
	}
}
