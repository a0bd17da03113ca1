/*
 * Shows one month of attendance as a grid of day cells coloured by remark. The month and year
 * pickers drive LoadMonth. Online, it fetches the month, stores its rows as JSON under a month key
 * and draws them; offline, it reads the JSON stored under the same key and draws that.
 * FillCalendar rebuilds the whole grid on every load, and the picker handlers are attached only
 * while the page is visible.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Controls;
using HRMS.Interface;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using Newtonsoft.Json;

namespace HRMS.View.Attendance_PaySlip
{
    /// <summary>
    /// The attendance of one month as a calendar: one cell per day, coloured by the day's remark
    /// (present, absent, leave, holiday, week off, half day, on duty). Offline it shows the stored month.
    /// </summary>
    public partial class AttendanceCalendar : ContentPage
    {
        /// <summary>
        /// Read once when the page is built, so every request and stored key uses the employee id
        /// current at that moment.
        /// </summary>
        string _empCode = App.MyEmployeeId;
        const string fullDayLightGreenHex = "#00B050";
        const string halfDayBlueHex = "#0032CA";
        const string absentRedHex = "#FE0000";
        const string holidayGreyHex = "#4D8597";
        const string weekOffPinkHex = "#A733A0";
        const string onLeaveOrangeHex = "#FF5F31";
        const string onDutyGreenHex = "#556B2F";

        // The month the calendar shows; the dashboard opens its own calendar on it (iOS).
        public static bool isIOSLoad;
        /// <summary>
        /// Static, so it outlives the page instance; LoadMonth resets it to the first day of each
        /// loaded month.
        /// </summary>
        public static DateTime currentDate = DateTime.Now;

        string[] Months = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        string[] WeekDays = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

        AttendanceDtlRepository objAttendanceDtlRepository;
        bool loaded;

        public AttendanceCalendar()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            foreach (string month in Months)
            {
                MonthPicker.Items.Add(month);
            }
            DateTime joinDate;
            // Without a parseable join date the year list starts at last year; with one it starts
            // at the join year. For example, joining two years ago gives three years to pick from.
            int firstYear = DateTime.Now.Year - 1;
            if (App.Join_Dt != null && DateTime.TryParseExact(App.Join_Dt, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out joinDate))
            {
                firstYear = joinDate.Year;
            }
            for (int year = firstYear; year <= DateTime.Now.Year; year++)
            {
                YearPicker.Items.Add(year.ToString());
            }
            // Selections are set before OnAppearing attaches the handlers, so building the page
            // triggers no load.
            MonthPicker.SelectedIndex = DateTime.Now.Month - 1;
            YearPicker.SelectedIndex = YearPicker.Items.IndexOf(DateTime.Now.Year.ToString());

            objAttendanceDtlRepository = new AttendanceDtlRepository(App._sqlitePlatform, App._dbpath);
            // The table must exist before the online path saves into it.
            objAttendanceDtlRepository.CreateTable();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            MonthPicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            YearPicker.SelectedIndexChanged += Picker_SelectedIndexChanged;
            // Only the first appearance loads. Coming back to the page keeps the drawn month, and
            // later changes come from the pickers.
            if (!loaded)
            {
                loaded = true;
                await LoadMonth();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MonthPicker.SelectedIndexChanged -= Picker_SelectedIndexChanged;
            YearPicker.SelectedIndexChanged -= Picker_SelectedIndexChanged;
        }

        async void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            await LoadMonth();
        }

        async Task LoadMonth()
        {
            // Nothing is loaded until both pickers have a selection.
            if (MonthPicker.SelectedIndex < 0 || YearPicker.SelectedIndex < 0)
                return;
            // The month is sent without padding (March is "3"), and this same string forms part of
            // the storage key.
            string month = (MonthPicker.SelectedIndex + 1).ToString();
            string year = YearPicker.Items[YearPicker.SelectedIndex];
            currentDate = new DateTime(int.Parse(year), int.Parse(month), 1);
            isIOSLoad = true;
            if (App.CheckInternetConnection())
            {
                actIndicator.IsRunning = true;
                await CallWebService(month, year);
                actIndicator.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB(month, year);
            }
        }

        async Task CallWebService(string month, string year)
        {
            try
            {
                RootObject_AttendanceTable objRootObject_AttendanceTable = await GetResponseFromWebService.GetResponse<RootObject_AttendanceTable>(
                    ServiceURL.GetAttendanceTableList + "Month=" + month + "&Year=" + year + "&EmpCd=" + _empCode);
                // A null answer only raises an alert; the calendar keeps whatever it showed
                // before.
                if (objRootObject_AttendanceTable != null)
                {
                    // When Flag is false or the list is missing, a blank month is drawn and
                    // nothing is stored, so the offline copy of that month stays as it was.
                    if (objRootObject_AttendanceTable.Flag && objRootObject_AttendanceTable.lstAttendanceDtl != null)
                    {
                        // kept apart from the attendance table's days (AttendanceDtl), which the table stores after its own remark rules
                        objAttendanceDtlRepository.SaveObject(new LstEntityData { Key = "AttendanceCalendar/" + month + "/" + year, EmpCode = _empCode, Date = DateTime.Now, JsonResult = JsonConvert.SerializeObject(objRootObject_AttendanceTable.lstAttendanceDtl) });
                        FillCalendar(int.Parse(month), int.Parse(year), objRootObject_AttendanceTable.lstAttendanceDtl);
                    }
                    else
                    {
                        FillCalendar(int.Parse(month), int.Parse(year), new List<LstAttendanceDtl>());
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        void GetDataFromLocalDB(string month, string year)
        {
            // Reads the JSON that the online path saved under the same month key; when none was
            // stored, the month is drawn blank.
            string json = new GlobalFuncRepo().GetValue("AttendanceCalendar/" + month + "/" + year);
            FillCalendar(int.Parse(month), int.Parse(year), json != null ? JsonConvert.DeserializeObject<List<LstAttendanceDtl>>(json) : new List<LstAttendanceDtl>());
        }

        // One header row with the week days, then one row per week; each day shows its number and remark.
        void FillCalendar(int month, int year, List<LstAttendanceDtl> lstAttendance)
        {
            CalendarGrid.Children.Clear();
            CalendarGrid.RowDefinitions.Clear();
            // The label reflects the rows received, not how many of them land in this month.
            lblNoRecordFound.IsVisible = lstAttendance.Count == 0;

            // Rows whose date does not parse as dd/MM/yyyy, or that fall outside this month, are
            // dropped. When two rows share a day, the later one wins.
            Dictionary<int, LstAttendanceDtl> byDay = new Dictionary<int, LstAttendanceDtl>();
            foreach (LstAttendanceDtl obj in lstAttendance)
            {
                DateTime day;
                if (obj.AttendanceDt != null && DateTime.TryParseExact(obj.AttendanceDt, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out day)
                    && day.Month == month && day.Year == year)
                {
                    byDay[day.Day] = obj;
                }
            }

            for (int i = 0; i < 7; i++)
            {
                CalendarGrid.Children.Add(new Label { Text = WeekDays[i], HorizontalTextAlignment = TextAlignment.Center }, i, 0);
            }

            DateTime firstDay = new DateTime(year, month, 1);
            int row = 1;
            // DayOfWeek counts from Sunday as 0, matching WeekDays, so the first day starts in its
            // own column. For example, a month starting on Wednesday fills columns 3 to 6 of row 1
            // with days 1 to 4 and puts day 5 at column 0 of row 2.
            int column = (int)firstDay.DayOfWeek;
            for (int dayNo = 1; dayNo <= DateTime.DaysInMonth(year, month); dayNo++)
            {
                DateTime date = new DateTime(year, month, dayNo);
                string remark = byDay.ContainsKey(dayNo) ? byDay[dayNo].Remark : null;
                // An Absent remark on a day still to come, and No Attendance Found, are both shown
                // as a plain number with no colour.
                if ((remark == "Absent" && date > DateTime.Now) || remark == "No Attendance Found")
                {
                    remark = null;
                }
                Label lblDay = new Label
                {
                    ClassId = "Day" + dayNo,
                    Text = string.IsNullOrEmpty(remark) ? dayNo.ToString() : dayNo + "\n" + remark,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = string.IsNullOrEmpty(remark) ? Color.Black : Color.White,
                    BackgroundColor = RemarkColor(remark)
                };
                // Row 0 holds the weekday headers, so the weeks start at row 1.
                CalendarGrid.Children.Add(lblDay, column, row);
                column++;
                if (column == 7)
                {
                    column = 0;
                    row++;
                }
            }
        }

        Color RemarkColor(string remark)
        {
            if (string.IsNullOrEmpty(remark))
                return Color.Transparent;
            // Order matters: exact matches come first, then substrings. So "Half Day Leave" turns
            // blue rather than orange, and any other non-empty remark falls through to red.
            if (remark.Equals("Full Day Present"))
                return Color.FromHex(fullDayLightGreenHex);
            if (remark.Equals("Absent"))
                return Color.FromHex(absentRedHex);
            if (remark.Equals("Full Day Leave"))
                return Color.FromHex(onLeaveOrangeHex);
            if (remark.Contains("Half"))
                return Color.FromHex(halfDayBlueHex);
            if (remark.StartsWith("Weekly Off"))
                return Color.FromHex(weekOffPinkHex);
            if (remark.Contains("Holiday"))
                return Color.FromHex(holidayGreyHex);
            if (remark.Contains("OD"))
                return Color.FromHex(onDutyGreenHex);
            return Color.FromHex(absentRedHex);
        }

        // Change Side Menu to home when Physical Back Button Press
        protected override bool OnBackButtonPressed()
        {
            // Replaces the whole navigation stack with the home side menu; returning true stops
            // the default back navigation.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
