using HRMS.Controls;
using HRMS.Enum;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace HRMS.MenuController
{
    // The members the other parts of the dashboard use: the month calendar, approve/reject of a row,
    // and the loads of the offline/drawer flow.
    public partial class Home : ContentPage
    {
        #region Calendar
        // first day of the month shown
        DateTime StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

        // first day of the calendar grid: the Sunday on or before the first of the month
        DateTime CalendarStartDate
        {
            // DayOfWeek counts from Sunday as 0. A month starting on a Wednesday (3) has its grid
            // begin three days before the first, and a month starting on Sunday begins on the
            // first itself.
            get { return StartDate.AddDays(-(int)StartDate.DayOfWeek); }
        }

        bool WeekdaysShow = true;
        /// <summary>
        /// "ddd" is the culture's abbreviated day name.
        /// </summary>
        string WeekdaysFormat = "ddd";

        // the views made in code for the drawer
        List<ViewTypeLib> lstControls = new List<ViewTypeLib>();

        /// <summary>
        /// Shows or hides the calendar's busy indicator; while it shows, month changes are ignored.
        /// </summary>
        void ActivityRunningStatus(bool status)
        {
            GrdactIndicatorForCalendar.IsVisible = status;
        }

        // Shows the calendar again and frees the month and year selection when loading a month failed.
        void ShowCalendar()
        {
            DisableYearMonthSelection(true);
            sl.IsVisible = true;
            DayLabels.IsVisible = true;
            MainCalendar.IsVisible = true;
            ActivityRunningStatus(false);
        }

        /// <summary>
        /// Builds the day buttons of the calendar and fills them with the month's attendance.
        /// </summary>
        Task FillCalendarWindows()
        {
            return UIInitialize();
        }

        /// <summary>
        /// A day with attendance: it can be tapped for its details.
        /// </summary>
        void SetButtonNormal(ButtonRound button, bool enable)
        {
            button.IsEnabled = enable;
        }

        /// <summary>
        /// A day outside the month loaded (no attendance): it cannot be tapped.
        /// </summary>
        void SetButtonOutSideMonth(ButtonRound button)
        {
            button.IsEnabled = false;
        }

        /// <summary>
        /// Tap on a day: shows its attendance.
        /// </summary>
        async void DateClickedEvent(object sender, EventArgs e)
        {
            ButtonRound button = sender as ButtonRound;
            // Before any month has loaded the list can be null, and the tap then does nothing.
            if (button == null || ListObjAttendanceTblList == null)
                return;
            // The lookup is an exact string match against AttendanceDt, so GetDate must give the
            // same text the server sends. A day with no row shows nothing.
            string date = App.GetDate(button.Date);
            LstAttendanceDtl day = ListObjAttendanceTblList.Find(s => s.AttendanceDt == date);
            if (day != null)
            {
                await DisplayAlert(date, day.Remark + "\nIn: " + day.InTime + "   Out: " + day.OutTime + "\nWorking hours: " + day.WorkingHrs, "OK");
            }
        }

        void MonthPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            MonthChanged(sender);
        }

        void YearPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            AsynctRightArrowCommandClicked(sender, new DateTimeEventArgs { DateTime = StartDate });
        }

        /// <summary>
        /// Shows the month of e.DateTime, unless the calendar is loading already.
        /// </summary>
        void UpdateCalendar(object sender, DateTimeEventArgs e)
        {
            // While loading, a request is dropped rather than queued.
            if (GrdactIndicatorForCalendar.IsVisible)
                return;
            // Any day in e.DateTime gives the first of its month.
            StartDate = new DateTime(e.DateTime.Year, e.DateTime.Month, 1);
            AsynCallWebService(sender, e);
        }

        void LeftArrowCommandClicked(object sender, DateTimeEventArgs e)
        {
            UpdateCalendar(sender, e);
        }

        /// <summary>
        /// The month's attendance stored on the device (saved by CallWebService), coloured by remark.
        /// </summary>
        void GetDataFromLocalDB(int Month, int Year)
        {
            // The list is replaced first, so a null from the repository leaves it empty rather
            // than showing the previous month.
            ListObjAttendanceTblList = new List<LstAttendanceDtl>();
            // Month and year are queried as Convert.ToString of the numbers, the form
            // CallWebService saves them in.
            List<AttendanceDtl> stored = objAttendanceDtlRepository.GetData(Convert.ToString(Month), Convert.ToString(Year));
            if (stored == null)
                return;
            // Colours are recomputed from each remark rather than read back.
            foreach (AttendanceDtl day in stored)
            {
                ListObjAttendanceTblList.Add(new LstAttendanceDtl
                {
                    AttendanceDt = day.AttendanceDt,
                    EarlyDeparture = day.EarlyDeparture,
                    InTime = day.InTime,
                    LateArrival = day.LateArrival,
                    OutTime = day.OutTime,
                    OverTime = day.OverTime,
                    Reason = day.Reason,
                    Remark = day.Remark,
                    RemarkColor = RemarkColor(day.Remark),
                    Shift = day.Shift,
                    WorkingHrs = day.WorkingHrs,
                    month = day.month,
                    year = day.year
                });
            }
        }

        // the colour CallWebService gives a remark (the remarks are stored as it rewrote them)
        Color RemarkColor(string Remark)
        {
            // A null remark becomes empty and falls through to the absent colour.
            string remark = (Remark ?? string.Empty).ToLower().Trim();
            string[] weekOff = { strWeekOff, strWeekOffMon, strWeekOffTue, strWeekOffWed, strWeekOffThur, strWeekOffFri, strWeekOffSat, strWeekOffSun, strWeekOffHolidaySun };
            string[] halfDay = { strFirstHalfAbsent, strSecondHalfAbsent, strFirstHalfPresent, strSecondHalfPresent, strHalfDayWeekOff, strHalfDayWeekOffMon,
                strHalfDayWeekOffTue, strHalfDayWeekOffWed, strHalfDayWeekOffThur, strHalfDayWeekOffFri, strHalfDayWeekOffSat, strHalfDayWeekOffSun };
            // The tests follow the order of CallWebService, so online and offline loads give a day
            // the same colour.
            if (remark == strFullDay.ToLower())
                return Color.FromHex(fullDayLightGreenHex);
            // Checked before the absent test, because CallWebService stored future absences under
            // this text.
            if (remark == "no attendance found")
                return Color.FromHex("#BBBBBB");
            if (remark == strAbsent.ToLower())
                return Color.FromHex(absentRedHex);
            if (remark == strOnLeave.ToLower())
                return Color.FromHex(onLeaveOrangeHex);
            if (weekOff.Any(s => remark == s.ToLower()))
                return Color.FromHex(weekOffPinkHex);
            // "paid holiday" is the text CallWebService stored holidays under.
            if (remark == "paid holiday" || remark.Contains(strHoliday.ToLower()))
                return Color.FromHex(holidayGreyHex);
            if (remark == strOD.ToLower() || remark.Contains("od"))
                return Color.FromHex(onDutyGreenHex);
            if (halfDay.Any(s => remark == s.ToLower()))
                return Color.FromHex(halfDayBlueHex);
            return Color.FromHex(absentRedHex);
        }

        /// <summary>
        /// Shows the current month in the calendar, from the server (key names the data asked for).
        /// </summary>
        async Task GetData_MainCalendar(string key)
        {
            // There is nothing to fill before UIInitialize has built the day buttons.
            if (buttons == null || buttons.Count == 0)
                return;
            // Always shows the month of currDate, whatever was shown before.
            StartDate = new DateTime(currDate.Year, currDate.Month, 1);
            if (App.CheckInternetConnection())
                await CallWebService(StartDate.Month, StartDate.Year);
            else
                GetDataFromLocalDB(StartDate.Month, StartDate.Year);
            await ChangeCalendar(CalandarChanges.StartDate);
        }

        /// <summary>
        /// Shows the current month in the calendar from the attendance stored on the device.
        /// </summary>
        async void GetDataFromLocalDBForCalender(string key)
        {
            if (buttons == null || buttons.Count == 0)
                return;
            StartDate = new DateTime(currDate.Year, currDate.Month, 1);
            GetDataFromLocalDB(StartDate.Month, StartDate.Year);
            await ChangeCalendar(CalandarChanges.StartDate);
        }
        #endregion

        #region Approval
        /// <summary>
        /// Approve ("Approved") or reject ("Rejected") the pending leave application AppNo of the list.
        /// </summary>
        async Task functionForApprovalOrReject(string Status, string AppNo)
        {
            // AppNo is compared as text. A null list or no match returns without any call.
            tempobj = objLstLeaveLst == null ? new List<LeaveLst>() : objLstLeaveLst.Where(s => Convert.ToString(s.AppNo) == AppNo).ToList();
            if (tempobj.Count == 0)
                return;
            foreach (LeaveLst obj in tempobj)
            {
                // Each matching row is marked as a leave application ("LA"), with its AppNo as
                // SeqNo, before the status call.
                obj.SeqNo = obj.AppNo;
                obj.Application = "LA";
            }
            if (App.CheckInternetConnection())
            {
                actIndicatorForLeaveStatus.IsRunning = true;
                // Any status other than "Approved" is sent as "R".
                await FunctionToGetLeaveStatus(Status == "Approved" ? "A" : "R");
                actIndicatorForLeaveStatus.IsRunning = false;
            }
            else
            {
                // Offline, nothing is sent.
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }
        #endregion

        #region Drawer
        /// <summary>
        /// The events are not kept on the device: online the next ones are fetched, offline the panel says so.
        /// </summary>
        async void GetDataFromLocalDB_Event(string date, string roleId)
        {
            if (App.CheckInternetConnection())
            {
                await GetEventList();
            }
            else
            {
                // Offline, the old events are cleared so the panel shows only the no-record
                // notice.
                StkForEvents.Children.Clear();
                stkForNoRecordFound_event.IsVisible = true;
            }
        }

        /// <summary>
        /// Reads the favourites again into the drawer.
        /// </summary>
        Task DrawerRefresh()
        {
            App.hashFavourites = itm.internalPopulateFav();
            // The favourites are read synchronously, so the task is already complete when
            // returned.
            return Task.CompletedTask;
        }
        #endregion
    }
}
