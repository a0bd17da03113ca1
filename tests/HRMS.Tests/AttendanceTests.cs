// Attendance table and calendar, payslip, time sheets, holiday list: the attendance table and a day's detail
// (offline from the cache), the attendance calendar, the payslip request, time sheet entry and records (edit), the
// holiday list (offline from the cache); the rules: working hours from the punches, month bounds, time sheet times.
using HRMS.View.Attendance_PaySlip;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using static HRMS.Tests.Phone;
using Xunit;

namespace HRMS.Tests
{
	/// <summary>
	/// Reads the attendance, payslip, time sheet and holiday pages as the employee, online and
	/// offline, and checks the server's attendance rules against the rows the table shows.
	/// </summary>
	public class AttendanceTests
	{
		/// <summary>
		/// Read once when the class loads; the month tests compare against this date.
		/// </summary>
		static readonly DateTime Today = DateTime.Today;
		static readonly DateTime FirstOfMonth = new DateTime(Today.Year, Today.Month, 1);

		static Phone LogIn()
		{
			var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			return phone;
		}

		// The rows a list shows, as the screen prints them.
		static List<string> Rows() =>
			Screen.Describe().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 2 && l[0] == '[' && char.IsDigit(l[1])).ToList();

		// The day rows (LstAttendanceDtl, also compiled into the server) the attendance table shows.
		static List<dynamic> Days() =>
			((System.Collections.IEnumerable)Screen.FindView<ListView>("ListAttendanceTable").ItemsSource).Cast<dynamic>().ToList();

		/// <summary>
		/// Picks the year first, then the month by its zero-based index, so January is 0.
		/// </summary>
		static void PickMonth(DateTime month, string monthPicker, string yearPicker)
		{
			Screen.Pick(yearPicker, month.Year.ToString());
			Screen.Pick(monthPicker, month.Month - 1);
		}

		/// <summary>
		/// Fills every field the entry form needs, using fixed activity and flag choices.
		/// </summary>
		static void FillTimeSheet(DateTime date, string from, string to, string detail)
		{
			Screen.SetDate("DatePickerDate", date);
			Screen.Pick("PckrActivityType", "Development");
			Screen.Pick("PckrSelfActivity", "Testing");
			Screen.Pick("Pckrflags", "Productive");
			Screen.SetTime("TimePckrFromTime", TimeSpan.Parse(from));
			Screen.SetTime("TimePckrToTime", TimeSpan.Parse(to));
			Screen.Type("txtboxReason", detail);
		}

		static TimeSpan T(string hhmm) => TimeSpan.Parse(hhmm);

		[Fact]
		public void AttendanceTableListsTheMonthOpensATappedDayAndShowsTheCachedMonthOffline()
		{
			using var phone = LogIn();
			// Phone's static Open walks the menu labels in the order given.
			Open("LblAttendancePaySlip", "LblAttendanceTable");
			var rows = Rows();
			// The row colours are kept to compare with the offline view later.
			var colours = Days().Select(d => (Color)d.RemarkColor).ToList();
			// One row for each day of the current month, starting on the first.
			Assert.Equal(DateTime.DaysInMonth(Today.Year, Today.Month), rows.Count);
			Assert.StartsWith("[0] " + FirstOfMonth.ToString("dd/MM/yyyy"), rows[0]);

			Screen.TapItem("ListAttendanceTable", 0);
			Assert.IsType<AttendanceTableDetail>(Screen.CurrentPage);
			// The detail page is titled with the date and its weekday.
			Assert.Equal(FirstOfMonth.ToString("dd MMM yyyy, dddd"), Screen.CurrentPage.Title);
			Assert.Equal("General Shift", Screen.TextOf("lblShift"));
			Screen.Back();

			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			// Last month was never loaded, so offline nothing is cached for it and no rows show.
			Screen.Pick("MonthPicker1", Today.AddMonths(-1).Month - 1);
			Assert.Empty(Rows());
			Assert.Contains("No Record Found", Screen.Describe());
			Screen.Pick("MonthPicker1", Today.Month - 1);
			// The current month comes back from the cache with the same rows and the same colours,
			// and an offline toast is shown.
			Assert.Equal(rows.Count, Rows().Count);
			Assert.Equal(colours, Days().Select(d => (Color)d.RemarkColor));
			Assert.Contains(AppResources.OffLineModeAlert, Screen.Toasts);
		}

		[Fact]
		public void AttendanceCalendarShowsTheDaysWithTheirRemarksAndChangesMonth()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblAttendanceCalendar");
			Assert.IsType<AttendanceCalendar>(Screen.CurrentPage);
			int days = DateTime.DaysInMonth(Today.Year, Today.Month);
			// Calendar cells are named Day1 to DayN, so the last day of the month must exist.
			Assert.NotNull(Screen.FindView("Day" + days));

			var last = Today.AddMonths(-1);
			PickMonth(last, "MonthPicker", "YearPicker");
			var sunday = new DateTime(last.Year, last.Month, 1);
			while (sunday.DayOfWeek != DayOfWeek.Sunday) sunday = sunday.AddDays(1);
			// A cell's text is the day number, a line break, then the remark.
			Assert.StartsWith(sunday.Day + "\nWeekly Off", Screen.TextOf("Day" + sunday.Day));
			var monday = sunday.AddDays(1);
			Assert.StartsWith(monday.Day + "\n", Screen.TextOf("Day" + monday.Day));
			Assert.NotNull(Screen.FindView("Day" + DateTime.DaysInMonth(last.Year, last.Month)));
			// The static currentDate holds the first day of the month shown.
			Assert.Equal(new DateTime(last.Year, last.Month, 1), AttendanceCalendar.currentDate);
		}

		// Rule: the calendar keeps its months apart from the table's days; offline each shows what it showed online.
		[Fact]
		public void AfterTheCalendarTheTableShowsItsOwnDaysOfflineAndTheCalendarItsMonth()
		{
			// Reads the text of every calendar cell of the current month.
			List<string> CalendarDays() => Enumerable.Range(1, DateTime.DaysInMonth(Today.Year, Today.Month)).Select(d => Screen.TextOf("Day" + d)).ToList();
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblAttendanceTable");
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			// Opening the table again offline reads from the cache, and these are the rows
			// captured.
			Open("LblAttendanceTable");
			var rows = Rows();
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "1");
			Open("LblAttendanceCalendar");
			var days = CalendarDays();

			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Open("LblAttendanceTable");
			// Loading the calendar online in between left the table's cached days as they were.
			Assert.Equal(rows, Rows());
			Open("LblAttendanceCalendar");
			Assert.Equal(days, CalendarDays());
		}

		[Fact]
		public void PayslipOfAMonthWithOneIsSentByEmailAndOfAMonthWithoutIsNotAvailable()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblPayslip");
			Assert.IsType<Payslip>(Screen.CurrentPage);
			// A month that has a payslip sends it by email; a month without one is refused with a
			// toast.
			Screen.Pick("YearPicker1", "2026");
			Screen.Pick("MonthPicker1", "November");
			Screen.Tap("lblSearch");
			Assert.Contains("Requested PaySlip has been sent to your registered email address.", Screen.Toasts);

			Screen.Pick("MonthPicker1", "October");
			Screen.Tap("lblSearch");
			Assert.Equal("Payslip for selected month is not available", Screen.Toasts[^1]);
		}

		[Fact]
		public void TimeSheetEntryComputesTheHoursSavesAndRefusesAToTimeBeforeTheFromTime()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblTimesheetEntry");
			// A to time of 09:15 lies before the from time of 10:00.
			FillTimeSheet(Today, "10:00", "09:15", "Regression tests");
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Equal("From Time Should be less than To Time", Screen.PendingAlert.Message);
			Screen.Answer("Ok");

			Screen.SetTime("TimePckrToTime", T("12:45"));
			// 12:45 − 10:00 = 02:45.
			Assert.Equal("02:45", Screen.TextOf("lblTotalWorkingHours"));
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Equal("Time sheet entry saved successfully.", Screen.Toasts[^1]);
			// A successful save clears the detail field.
			Assert.Equal("", Screen.TextOf("txtboxReason"));
		}

		[Fact]
		public void TimeSheetRecordsListTheEntriesOfADateAndAnEditedEntryShowsChanged()
		{
			using var phone = LogIn();
			var day = Today.AddDays(-1);
			Open("LblAttendancePaySlip", "LblTimesheetEntry");
			FillTimeSheet(day, "10:00", "12:45", "Regression tests");
			Screen.Tap("btnTimeSheetEntrysave");

			Open("LblTimesheetReport");
			Screen.SetDate("DatePickerDate", day);
			// Each row reads activity | self activity | from | to | hours | detail.
			Assert.Equal(new[] { "[0] Development | Testing | 10:00 | 12:45 | 02:45 | Regression tests" }, Rows());
			// The edit icon of the first row opens the entry form in update mode.
			Screen.Tap("lstTimeSheetRecordList[0].imgEdit");
			Assert.IsType<TimeSheetEntryForm>(Screen.CurrentPage);
			Assert.Equal("UPDATE", Screen.TextOf("btnTimeSheetEntrysave"));
			Screen.SetTime("TimePckrToTime", T("11:30"));
			Screen.Type("txtboxReason", "Review with the client");
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Equal("Time sheet entry updated successfully.", Screen.Toasts[^1]);

			Open("LblTimesheetReport");
			Screen.SetDate("DatePickerDate", day);
			// 11:30 − 10:00 = 01:30. There is still a single row, so the edit changed the stored
			// entry instead of adding one.
			Assert.Equal(new[] { "[0] Development | Testing | 10:00 | 11:30 | 01:30 | Review with the client" }, Rows());
		}

		[Fact]
		public void HolidayListShowsTheYearsHolidaysAndTheCachedListOffline()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblHolidayList");
			Assert.IsType<HolidayList>(Screen.CurrentPage);
			var rows = Rows();
			Assert.NotEmpty(rows);
			// Every holiday row ends with "/" and the current year.
			Assert.All(rows, r => Assert.EndsWith("/" + Today.Year, r));

			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			// After a restart offline, the list comes from the cache kept across the restart.
			phone.Restart();
			Open("LblAttendancePaySlip", "LblHolidayList");
			Assert.Equal(rows, Rows());
			Assert.Contains(AppResources.OffLineModeAlert, Screen.Toasts);
		}

		// Rule: working hours are out minus in; late and early are counted against the shift (09:30 to 18:00) on working
		// days; six hours make a full day; an in-punch without an out-punch gives no hours.
		[Fact]
		public void AttendanceWorkingHoursLateAndEarlyComeFromThePunchesAgainstTheShift()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblAttendanceTable");
			var days = Days();
			// Last month's days are added, so the rules are checked over both months.
			PickMonth(Today.AddMonths(-1), "MonthPicker1", "YearPicker1");
			days.AddRange(Days());

			// Only days with both punches have hours to check.
			var punched = days.Where(d => d.InTime != "00:00" && d.OutTime != "00:00").ToList();
			Assert.NotEmpty(punched);
			foreach (var d in punched)
			{
				// For example, in at 09:45 and out at 17:30 gives 07:45 worked, 00:15 late and
				// 00:30 early. Since 07:45 is at least six hours, the remark must be Full Day
				// Present.
				TimeSpan worked = T(d.OutTime) - T(d.InTime);
				Assert.Equal(worked.ToString(@"hh\:mm"), (string)d.WorkingHrs);
				string remark = d.Remark;
				// Weekly offs and holidays still have their hours checked, but not late or early.
				if (remark.StartsWith("Weekly Off") || remark.Contains("Holiday")) continue;
				Assert.Equal(T(d.InTime) > T("09:30") ? T(d.InTime) - T("09:30") : TimeSpan.Zero, T(d.LateArrival));
				Assert.Equal(T(d.OutTime) < T("18:00") ? T("18:00") - T(d.OutTime) : TimeSpan.Zero, T(d.EarlyDeparture));
				if (worked >= TimeSpan.FromHours(6)) Assert.Equal("Full Day Present", remark);
			}
			// At least one late day and one early day must occur, so the checks above are not all
			// vacuous.
			Assert.Contains(punched, d => d.LateArrival != "00:00");
			Assert.Contains(punched, d => d.EarlyDeparture != "00:00");
			// Days with an in-punch but no out-punch.
			var noOut = days.Where(d => d.InTime != "00:00" && d.OutTime == "00:00").ToList();
			Assert.NotEmpty(noOut);
			Assert.All(noOut, d => Assert.Equal(("00:00", "Absent"), ((string)d.WorkingHrs, (string)d.Remark)));
		}

		// Rule: a month runs from its first to its last day (29 in a leap February); the calendar starts on its weekday.
		[Fact]
		public void TableAndCalendarHoldExactlyTheDaysOfThePickedMonthAlsoInALeapFebruary()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblAttendanceTable");
			PickMonth(new DateTime(2024, 2, 1), "MonthPicker1", "YearPicker1");
			var days = Days();
			// The leap February holds 29 rows, from its first day to its 29th.
			Assert.Equal(29, days.Count);
			Assert.Equal(("01/02/2024", "29/02/2024"), ((string)days[0].AttendanceDt, (string)days[^1].AttendanceDt));
			PickMonth(new DateTime(2023, 2, 1), "MonthPicker1", "YearPicker1");
			Assert.Equal("28/02/2023", (string)Days()[^1].AttendanceDt);

			Open("LblAttendanceCalendar");
			PickMonth(new DateTime(2024, 2, 1), "MonthPicker", "YearPicker");
			// The grid column is the weekday number, with Sunday as 0. This February starts on a
			// Thursday, and its 29th falls 28 days later, also on a Thursday.
			Assert.Equal((int)DayOfWeek.Thursday, Grid.GetColumn(Screen.FindView("Day1")));
			Assert.Equal((int)DayOfWeek.Thursday, Grid.GetColumn(Screen.FindView("Day29")));
			// There is no cell beyond the month's last day.
			Assert.Null(Screen.FindView("Day30"));
		}

		// The form's own checks (same times, empty detail) and the server's refusal of an entry overlapping a stored one.
		[Fact]
		public void TimeSheetEntryRefusesEqualTimesAnEmptyDetailAndATimeOverlappingAStoredEntry()
		{
			using var phone = LogIn();
			Open("LblAttendancePaySlip", "LblTimesheetEntry");
			// Equal times are refused before anything else.
			FillTimeSheet(Today, "10:00", "10:00", "Regression tests");
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Equal("From Time and To Time should not be same", Screen.PendingAlert.Message);
			Screen.Answer("Ok");

			Screen.SetTime("TimePckrToTime", T("12:00"));
			// A single space counts as blank.
			Screen.Type("txtboxReason", " ");
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Equal("Reason should not be blank", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Screen.Type("txtboxReason", "Regression tests");
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Null(Screen.PendingAlert);

			// The second entry, 11:00 to 13:00, overlaps the saved 10:00 to 12:00. Only the server
			// knows the stored entry, and its message names the stored times.
			FillTimeSheet(Today, "11:00", "13:00", "Code review");
			Screen.Tap("btnTimeSheetEntrysave");
			Assert.Contains("overlaps the entry from 10:00 to 12:00", Screen.PendingAlert.Message);
		}
	}
}
