/*
 * Shows one employee's daily attendance for a chosen month and year. When online the data comes
 * from a web service, and when offline it comes from a local database repository. Month and year
 * pickers (one pair per platform stack) supply the query. CallWebService maps each server row into
 * a display row, shortens some remarks, picks a remark color, saves the row locally and binds the
 * list; GetDataFromLocalDB reads saved rows back and recolors them by the same remark rules.
 * OnAppearing does the first load, and picker handlers, attached there and detached in
 * OnDisappearing, reload on each change; a toolbar star toggles the page in the side menu's
 * favorites, and the back button replaces the main page with the side menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.ServiceLayer;
using HRMS.TableRepository;
using HRMS.TableAttributes;
using HRMS.Controls;
using System.Net.Http.Headers;

namespace HRMS.View.Attendance_PaySlip
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceTable_New : ContentPage
    {
        /// <summary>
        /// Employee code read once when the page is built; it is sent as EmpCd in every attendance
        /// request from this page.
        /// </summary>
        string _empCode = App.MyEmployeeId;
        /// <summary>
        /// Holds the favorites repository's StatusMessage after CheckFavorite; SetFavoriteImage
        /// treats the value "1" as already a favorite.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";
        /// <summary>
        /// Hex colors for the Remark text, one per attendance category; both load paths pick from
        /// this set so a day is colored the same online and offline.
        /// </summary>
        const string fullDayLightGreenHex = "#00B050";
        const string halfDayBlueHex = "#0032CA";
        const string absentRedHex = "#FE0000";
        const string holidayGreyHex = "#4D8597";
        const string weekOffPinkHex = "#A733A0";
        const string onLeaveOrangeHex = "#FF5F31";
        const string onDutyGreenHex = "#556B2F";
        /// <summary>
        /// Remark texts compared against the server's Remark in CallWebService with plain Equals,
        /// so they must match character for character, spacing and case included, or the row falls
        /// through to a later branch.
        /// </summary>
        string strFullDay = "Full Day Present";
        string strOnLeave = "Full Day Leave";
        string strOD = "OD Full Day Present";
        string strAbsent = "Absent";
        string strFirstHalfPresent = "First Half Present";
        string strSecondHalfPresent = "Second Half  Present";
        string strFirstHalfAbsent = "First Half Absent";
        string strSecondHalfAbsent = "Second Half Absent";
        string strHalfDayWeekOff = "Half Day Weekly Off";
        string strHalfDayWeekOffSun = "Half Day Weekly Off : Sunday";
        string strHalfDayWeekOffMon = "Half Day Weekly Off: Monday";
        string strHalfDayWeekOffTue = "Half Day Weekly Off: Tuesday";
        string strHalfDayWeekOffWed = "Half Day Weekly Off: Wednesday";
        string strHalfDayWeekOffThur = "Half Day Weekly Off: Thursday";
        string strHalfDayWeekOffFri = "Half Day Weekly Off: Friday";
        string strHalfDayWeekOffSat = "Half Day Weekly Off: Saturday";
        /// <summary>
        /// Tested with Contains, so any remark holding "Paid Holiday." with the period goes to the
        /// holiday branch unless an earlier branch already matched.
        /// </summary>
        string strHoliday = "Paid Holiday.";
        string strHolidays = "Holiday";
        string strWeekOff = "Weekly Off";
        string strWeekOffSun = "Weekly Off : Sunday";
        string strWeekOffMon = "Weekly Off : Monday";
        string strWeekOffTue = "Weekly Off : Tuesday";
        string strWeekOffWed = "Weekly Off : Wednesday";
        string strWeekOffThur = "Weekly Off : Thursday";
        string strWeekOffFri = "Weekly Off : Friday";
        string strWeekOffSat = "Weekly Off : Saturday";
        string strWeekOffHolidaySun = "Weekly Off : Sunday Paid Holiday.";
        /// <summary>
        /// Today's date at midnight: formatting and reparsing with "dd/MM/yyyy" drops the time of
        /// day, so a row dated today compares equal, not greater, and is not treated as a future
        /// day.
        /// </summary>
        DateTime currDate = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy"), "dd/MM/yyyy", null);
        /// <summary>
        /// Used only by pickers to seed the year range and the initial month and year selection.
        /// </summary>
        DateTime StartDate = DateTime.Now;
        /// <summary>
        /// Display rows from the last online load; both picker handlers clear it before reloading.
        /// </summary>
        List<LstAttendanceDtl> ListObjAttendanceTblList;
        List<AttendanceDtl> ObjLstAttendanceDtl;
        /// <summary>
        /// Month names in calendar order; the month number sent is picker index plus one, so index
        /// 0, "January", becomes "1".
        /// </summary>
        Dictionary<String, int> Months = new Dictionary<string, int>() {
            {"January",1},
            {"February",2},
            {"March",3},
            {"April",4},
            {"May",5},
            {"June",6},
            {"July",7},
            {"August",8},
            {"September",9},
            {"October",10},
            {"November",11},
            {"December",12},
        };
        /// <summary>
        /// Filled by pickers with the last eleven years as string keys; Add throws on a duplicate
        /// key, so pickers must run only once per page instance.
        /// </summary>
        Dictionary<String, int> Years = new Dictionary<string, int>();
        /// <summary>
        /// Shared by CallWebService and GetDataFromLocalDB; each reloads both from the platform's
        /// pickers before querying.
        /// </summary>
        string MonthSelectedValue, YearSelectedValue;
        AttendanceDtlRepository objAttendanceDtlRepository;
        /// <summary>
        /// Stays 0 until the first online load in OnAppearing completes; an offline first
        /// appearance leaves it 0, so the next appearance tries the web service again.
        /// </summary>
        int flag;
        public AttendanceTable_New()
        {
            InitializeComponent();
            // Empty back-button title for pages pushed from here, such as the detail page.
            NavigationPage.SetBackButtonTitle(this, "");
            flag = 0;
            // Each platform shows its own stack; pickers fills all four pickers either way.
            if (Device.OS == TargetPlatform.Android)
            {
                stkFirstStack_Android.IsVisible = true;
                stkFirstStack_iOS.IsVisible = false;
                pickers();

            }
            if (Device.OS == TargetPlatform.iOS)
            {
                stkFirstStack_Android.IsVisible = false;
                stkFirstStack_iOS.IsVisible = true;
                pickers();
            }

            // Reads the stored favorite state and adds the toolbar star before the page is shown.
            AddFavoriteImage();
        }

        /// <summary>
        /// The first load happens here: the picker change handlers are attached only at the end of
        /// this method, so the initial SelectedIndex set in pickers raises no reload and this
        /// branch is the only first fetch.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // A new repository is built on every appearance; CreateTable runs in both branches so
            // the local table exists before Save or GetData use it.
            objAttendanceDtlRepository = new AttendanceDtlRepository(App._sqlitePlatform, App._dbpath);
            if (flag == 0)
            {
                if (App.CheckInternetConnection())
                {
                    objAttendanceDtlRepository.CreateTable();
                    // The activity indicator spins only while the web call is awaited;
                    // CallWebService catches its own exceptions, so the indicator is switched off
                    // afterwards.
                    actIndicator2.IsRunning = true;
                    await CallWebService();
                    actIndicator2.IsRunning = false;
                    flag = 1;
                }
                else
                {
                    objAttendanceDtlRepository.CreateTable();
                    // Offline: warn with a short toast, then show whatever rows were saved earlier
                    // for the selected month and year.
                    HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                    GetDataFromLocalDB();
                }
            }
            // Clears the selection at once so a row never stays highlighted and tapping the same
            // row again still raises ItemTapped.
            ListAttendanceTable.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            // Both picker pairs share the same two handlers, so a change on either platform's
            // pickers triggers the same reload.
            MonthPicker.SelectedIndexChanged += MonthPicker_SelectedIndexChanged;
            YearPicker.SelectedIndexChanged += YearPicker_SelectedIndexChanged;
            MonthPicker1.SelectedIndexChanged += MonthPicker_SelectedIndexChanged;
            YearPicker1.SelectedIndexChanged += YearPicker_SelectedIndexChanged;
        }

        /// <summary>
        /// Detaching here pairs with the attach in OnAppearing so each appearance leaves one
        /// subscription per picker.
        /// </summary>
        protected override void OnDisappearing()
        {
            MonthPicker.SelectedIndexChanged -= MonthPicker_SelectedIndexChanged;
            YearPicker.SelectedIndexChanged -= YearPicker_SelectedIndexChanged;
            MonthPicker1.SelectedIndexChanged -= MonthPicker_SelectedIndexChanged;
            YearPicker1.SelectedIndexChanged -= YearPicker_SelectedIndexChanged;
        }
        /// <summary>
        /// Builds the year list from ten years back through the current year, Y-10 to Y, eleven
        /// entries, then fills all four pickers and selects the current month and year. Any
        /// exception is caught and dropped, leaving the pickers as far as they got.
        /// </summary>
        private void pickers()
        {
            try
            {
                for (int i = StartDate.Year - 10; i <= StartDate.Year; ++i)
                {
                    Years.Add(i.ToString(), i);
                }

                foreach (var key in Months.Keys)
                {
                    MonthPicker.Items.Add(key);
                    MonthPicker1.Items.Add(key);
                }

                foreach (var key in Years.Keys)
                {
                    YearPicker.Items.Add(key);
                    YearPicker1.Items.Add(key);
                }

                // Month index is month minus one to match the Months order; the year is found by
                // its text, which is the last entry since the range ends at the current year.
                MonthPicker.SelectedIndex = (StartDate.Month) - 1;
                YearPicker.SelectedIndex = YearPicker.Items.IndexOf(StartDate.Year.ToString());

                MonthPicker1.SelectedIndex = (StartDate.Month) - 1;
                YearPicker1.SelectedIndex = YearPicker1.Items.IndexOf(StartDate.Year.ToString());
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        /// <summary>
        /// Reloads attendance after a year change: online from the web service, otherwise from the
        /// local store. Errors are dropped by the catch.
        /// </summary>
        private async void YearPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Drops the previous online rows before the reload rebuilds them.
                ListObjAttendanceTblList = null;
                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebService();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                    GetDataFromLocalDB();
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }

        /// <summary>
        /// Same reload as the year handler, run when the month changes; both platforms' month
        /// pickers use this one method.
        /// </summary>
        private async void MonthPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListObjAttendanceTblList = null;
                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebService();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                    GetDataFromLocalDB();
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }

        /// <summary>
        /// Fetches the month's attendance and turns each server row into a display row with
        /// defaults for blank fields, a shortened remark for weekly offs and holidays, and a color
        /// by category. Each row is saved locally and the list is bound. A false Flag shows the
        /// no-record view, a null response a server error alert and a WebException a not-responding
        /// alert; any other exception is dropped.
        /// </summary>
        private async Task CallWebService()
        {
            try
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    // Month number is picker index plus one, so index 2 gives "3"; the year is the
                    // picker's item text, already the four-digit year.
                    MonthSelectedValue = (MonthPicker.SelectedIndex + 1).ToString();
                    YearSelectedValue = YearPicker.Items[YearPicker.SelectedIndex];
                }
                if (Device.OS == TargetPlatform.Android)
                {
                    MonthSelectedValue = (MonthPicker1.SelectedIndex + 1).ToString();
                    YearSelectedValue = YearPicker1.Items[YearPicker1.SelectedIndex];
                }
                // Query parameters are appended straight onto ServiceURL.GetAttendanceTableList,
                // giving for example "Month=3&Year=<year>&EmpCd=<code>".
                RootObject_AttendanceTable objRootObject_AttendanceTable = await GetResponseFromWebService.GetResponse<RootObject_AttendanceTable>(
                    ServiceURL.GetAttendanceTableList + "Month=" + MonthSelectedValue + "&Year=" + YearSelectedValue + "&EmpCd=" + _empCode
               );
                if (objRootObject_AttendanceTable != null)
                {
                    if (objRootObject_AttendanceTable.Flag == true)
                    {
                        // Restores the list view if an earlier load had switched to the no-record
                        // view.
                        if (stkForNoRecordFound.IsVisible == true)
                        {
                            stkForNoRecordFound.IsVisible = false;
                            ListAttendanceTable.IsVisible = true;
                        }
                        ListObjAttendanceTblList = new List<LstAttendanceDtl>();
                        for (int i = 0; i < objRootObject_AttendanceTable.lstAttendanceDtl.Count; i++)
                        {
                            LstAttendanceDtl ObjAttendanceTbl = new LstAttendanceDtl();
                            // Alternating row backgrounds by index: rows 0, 2, 4 get the pink
                            // shade, rows 1, 3, 5 the grey one.
                            if (i % 2 == 0)
                                ObjAttendanceTbl.bgColorForStack = Color.FromHex("#ffe8e8");
                            else
                                ObjAttendanceTbl.bgColorForStack = Color.FromHex("#dddddd");
                            ObjAttendanceTbl.AttendanceDt = objRootObject_AttendanceTable.lstAttendanceDtl[i].AttendanceDt;
                            // Month and year go on each row so the saved copy can later be found
                            // by GetData with the same strings.
                            ObjAttendanceTbl.month = Convert.ToString(MonthSelectedValue);
                            ObjAttendanceTbl.year = Convert.ToString(YearSelectedValue);
                            ObjAttendanceTbl.EarlyDeparture = objRootObject_AttendanceTable.lstAttendanceDtl[i].EarlyDeparture;
                            // Blank or null times become "00:00" so no cell is empty; Reason,
                            // Shift and WorkingHrs below get the same treatment with "--" or
                            // "00:00".
                            if (objRootObject_AttendanceTable.lstAttendanceDtl[i].InTime == "" || objRootObject_AttendanceTable.lstAttendanceDtl[i].InTime == null)
                            {
                                ObjAttendanceTbl.InTime = "00:00";
                            }
                            else
                            {
                                ObjAttendanceTbl.InTime = objRootObject_AttendanceTable.lstAttendanceDtl[i].InTime;
                            }
                            ObjAttendanceTbl.LateArrival = objRootObject_AttendanceTable.lstAttendanceDtl[i].LateArrival;
                            if (objRootObject_AttendanceTable.lstAttendanceDtl[i].OutTime == "" || objRootObject_AttendanceTable.lstAttendanceDtl[i].OutTime == null)
                            {
                                ObjAttendanceTbl.OutTime = "00:00";
                            }
                            else
                            {
                                ObjAttendanceTbl.OutTime = objRootObject_AttendanceTable.lstAttendanceDtl[i].OutTime;
                            }
                            ObjAttendanceTbl.OverTime = objRootObject_AttendanceTable.lstAttendanceDtl[i].OverTime;
                            if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Reason == "" || objRootObject_AttendanceTable.lstAttendanceDtl[i].Reason == null)
                            {
                                ObjAttendanceTbl.Reason = "--";
                            }
                            else
                            {
                                ObjAttendanceTbl.Reason = objRootObject_AttendanceTable.lstAttendanceDtl[i].Reason;
                            }
                            // Remark branches are tested in order and the first match wins; an
                            // unmatched remark keeps its text and gets the absent red. A null
                            // Remark throws here, the outer catch drops it and the list is not
                            // rebound for this load.
                            if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strFullDay))
                            {
                                ObjAttendanceTbl.Remark = objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(fullDayLightGreenHex);
                            }
                            else if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strAbsent))
                            {
                                // An "Absent" day dated after today has not happened yet, so its
                                // text becomes "No Attendance Found" in grey, while today or
                                // earlier stays "Absent" in red. The date must be dd/MM/yyyy or
                                // ParseExact throws.
                                if (DateTime.ParseExact(objRootObject_AttendanceTable.lstAttendanceDtl[i].AttendanceDt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) > currDate)
                                {
                                    string str = "No Attendance Found";
                                    ObjAttendanceTbl.Remark = str; 
                                    ObjAttendanceTbl.RemarkColor = Color.FromHex("#BBBBBB");
                                }
                                else
                                {
                                    ObjAttendanceTbl.Remark = objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark;
                                    ObjAttendanceTbl.RemarkColor = Color.FromHex(absentRedHex);
                                }
                                
                            }
                            else if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strOnLeave))
                            {
                                ObjAttendanceTbl.Remark = objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(onLeaveOrangeHex);
                            }
                            else if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOff) || objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffMon) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffTue) || objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffWed) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffThur) || objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffFri) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffSat) || objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffSun) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strWeekOffHolidaySun))
                            {
                                string str = "Weekly Off";
                                ObjAttendanceTbl.Remark = str;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(weekOffPinkHex);
                            }
                            else if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Contains(strHoliday) || objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHolidays))
                            {
                                string str = "Paid Holiday";
                                ObjAttendanceTbl.Remark = str;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(holidayGreyHex);
                            }
                            else if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strFirstHalfAbsent) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strSecondHalfAbsent) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strFirstHalfPresent) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strSecondHalfPresent) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOff) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffMon) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffTue) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffWed) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffThur) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffFri) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffSat) ||
                                objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffSun))
                            {
                                ObjAttendanceTbl.Remark = objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(halfDayBlueHex);
                            }
                            else if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Equals(strOD) || objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark.Contains("OD"))
                            {
                                ObjAttendanceTbl.Remark = objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(onDutyGreenHex);
                            }
                            else
                            {
                                ObjAttendanceTbl.Remark = objRootObject_AttendanceTable.lstAttendanceDtl[i].Remark;
                                ObjAttendanceTbl.RemarkColor = Color.FromHex(absentRedHex);
                            }
                            if (objRootObject_AttendanceTable.lstAttendanceDtl[i].Shift == "" || objRootObject_AttendanceTable.lstAttendanceDtl[i].Shift == null)
                            {
                                ObjAttendanceTbl.Shift = "--";
                            }
                            else
                            {
                                ObjAttendanceTbl.Shift = objRootObject_AttendanceTable.lstAttendanceDtl[i].Shift;
                            }
                            if (objRootObject_AttendanceTable.lstAttendanceDtl[i].WorkingHrs == "" || objRootObject_AttendanceTable.lstAttendanceDtl[i].WorkingHrs == null)
                            {
                                ObjAttendanceTbl.WorkingHrs = "00:00";
                            }
                            else
                            {
                                ObjAttendanceTbl.WorkingHrs = objRootObject_AttendanceTable.lstAttendanceDtl[i].WorkingHrs;
                            }
                            // Icon size is 4% of the device size; a height of 800 gives 32.
                            ObjAttendanceTbl.ImageHeight = App.DeviceHeight * 4 / 100;
                            ObjAttendanceTbl.ImageWidth = App.DeviceWidth * 4 / 100;
                            ListObjAttendanceTblList.Add(ObjAttendanceTbl);
                            // Each display row is saved as it is built, so the offline path sees
                            // the same remark text and defaults that were shown online.
                            objAttendanceDtlRepository.Save(ObjAttendanceTbl);
                        }
                        // Binding happens once after the loop, so if any row throws, the list
                        // keeps its previous content.
                        ListAttendanceTable.ItemsSource = ListObjAttendanceTblList;
                    }
                    else
                    {
                        // A false Flag is read as no data for that month.
                        stkForNoRecordFound.IsVisible = true;
                        ListAttendanceTable.IsVisible = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException WEx)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                string s = WEx.Message;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }

        }
        /// <summary>
        /// Offline load that reads saved rows for the selected month and year, copies the text
        /// fields and recolors each row by its stored remark. Rows built here carry no alternating
        /// background, image size, month or year. A null result leaves the list as it was; an empty
        /// one shows the no-record view.
        /// </summary>
        private void GetDataFromLocalDB()
        {
            try
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    MonthSelectedValue = (MonthPicker.SelectedIndex + 1).ToString();
                    YearSelectedValue = YearPicker.Items[YearPicker.SelectedIndex];
                }
                if (Device.OS == TargetPlatform.Android)
                {
                    MonthSelectedValue = (MonthPicker1.SelectedIndex + 1).ToString();
                    YearSelectedValue = YearPicker1.Items[YearPicker1.SelectedIndex];
                }
                // The empty list is replaced at once by the repository's result; only that result
                // is used.
                ObjLstAttendanceDtl = new List<AttendanceDtl>();
                ObjLstAttendanceDtl = objAttendanceDtlRepository.GetData(MonthSelectedValue, YearSelectedValue);
                if (ObjLstAttendanceDtl != null)
                {
                    if (ObjLstAttendanceDtl.Count > 0)
                    {
                        stkForNoRecordFound.IsVisible = false;
                        ListAttendanceTable.IsVisible = true;
                        List<LstAttendanceDtl> ObjAttendanceTbl = new List<LstAttendanceDtl>();
                        for (int i = 0; i < ObjLstAttendanceDtl.Count; i++)
                        {
                            LstAttendanceDtl ObjAttendanceTability = new LstAttendanceDtl();
                            ObjAttendanceTability.AttendanceDt = ObjLstAttendanceDtl[i].AttendanceDt;
                            ObjAttendanceTability.Remark = ObjLstAttendanceDtl[i].Remark;
                            ObjAttendanceTability.InTime = ObjLstAttendanceDtl[i].InTime;
                            ObjAttendanceTability.OutTime = ObjLstAttendanceDtl[i].OutTime;
                            ObjAttendanceTability.WorkingHrs = ObjLstAttendanceDtl[i].WorkingHrs;
                            ObjAttendanceTability.Shift = ObjLstAttendanceDtl[i].Shift;
                            ObjAttendanceTability.Reason = ObjLstAttendanceDtl[i].Reason;
                            // Full-day, absent, leave and half-day tests ignore case here, while
                            // the weekly-off and holiday tests compare exactly against the reduced
                            // texts CallWebService saved.
                            if (ObjLstAttendanceDtl[i].Remark.Equals(strFullDay, StringComparison.OrdinalIgnoreCase))
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(fullDayLightGreenHex);
                            }
                            else if (ObjLstAttendanceDtl[i].Remark.Equals(strAbsent, StringComparison.OrdinalIgnoreCase) || ObjLstAttendanceDtl[i].Remark.Trim().Equals("No Attendance Found"))
                            {
                                if (DateTime.ParseExact(ObjLstAttendanceDtl[i].AttendanceDt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) > currDate)
                                {
                                    ObjAttendanceTability.RemarkColor = Color.FromHex("#BBBBBB");
                                }
                                else
                                {
                                    ObjAttendanceTability.RemarkColor = Color.FromHex(absentRedHex);
                                }
                            }
                            else if (ObjLstAttendanceDtl[i].Remark.Equals(strOnLeave, StringComparison.OrdinalIgnoreCase))
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(onLeaveOrangeHex);
                            }
                            else if (ObjLstAttendanceDtl[i].Remark.Equals("Weekly Off"))
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(weekOffPinkHex);
                            }
                            else if (ObjLstAttendanceDtl[i].Remark.Equals("Paid Holiday"))
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(holidayGreyHex);
                            }
                            else if (ObjLstAttendanceDtl[i].Remark.Equals(strFirstHalfAbsent, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strSecondHalfAbsent, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strFirstHalfPresent, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strSecondHalfPresent, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOff, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffMon, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffTue, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffWed, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffThur, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffFri, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffSat, StringComparison.OrdinalIgnoreCase) ||
                                ObjLstAttendanceDtl[i].Remark.Equals(strHalfDayWeekOffSun, StringComparison.OrdinalIgnoreCase))
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(halfDayBlueHex);
                            }
                            else if (ObjLstAttendanceDtl[i].Remark.Equals(strOD.ToLower()) || ObjLstAttendanceDtl[i].Remark.Contains("OD"))
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(onDutyGreenHex);
                            }
                            else
                            {
                                ObjAttendanceTability.RemarkColor = Color.FromHex(absentRedHex);
                            }
                            ObjAttendanceTbl.Add(ObjAttendanceTability);
                        }
                        // A fresh list is bound once after the loop.
                        ListAttendanceTable.ItemsSource = ObjAttendanceTbl;
                    }
                    else
                    {
                        stkForNoRecordFound.IsVisible = true;
                        ListAttendanceTable.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }
        /// <summary>
        /// Opens the detail page for the tapped row; both load paths build LstAttendanceDtl rows,
        /// so the cast holds for either.
        /// </summary>
        private void ListAttendanceTable_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Navigation.PushAsync(new AttendanceTableDetail((LstAttendanceDtl)e.Item));
        }

        /// <summary>
        /// Sets up the favorite star: it reads the stored state, adds a toolbar item, sets its icon
        /// from that state and toggles on click. The current icon name is the toggle state: the
        /// normal icon means not a favorite, so a click adds it and switches to the hover icon, and
        /// the reverse removes it.
        /// </summary>
        void AddFavoriteImage()
        {
            isExists = String.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            // The command passed here does nothing; the Clicked handler added below does the work.
            tbi = new ToolbarItem("", "favourite_normal.png", () => { }, 0, 0);
            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {
                if (tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(this.Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " removed from favorite.");
                }
            };
        }
        /// <summary>
        /// "1" from CheckFavorite shows the hover icon; any other value, the initial empty string
        /// included, shows the normal icon.
        /// </summary>
        void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
            {
                tbi.Icon = "favourite_hover.png";
            }
            else
            {
                tbi.Icon = "favourite_normal.png";
            }
        }
        /// <summary>
        /// Adds this page to the side menu's favorites under its title and employee ID, storing the
        /// string form of the top page of the navigation stack, then copies the repository's
        /// StatusMessage.
        /// </summary>
        public void SetFavorite()
        {
            var page = Navigation.NavigationStack.LastOrDefault();
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Removes the favorite by title and employee ID, the same key used when adding it.
        /// </summary>
        public void RemoveFavorite()
        {
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Asks the favorites repository whether this title is stored for the employee; the answer
        /// comes back through StatusMessage, not a return value.
        /// </summary>
        public void CheckFavorite()
        {
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Back does not pop this page: it replaces the app's main page with a new side menu, and
        /// returning true marks the back press as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }
    }
}
