/*
 * Drives the home dashboard page: it fills month and year pickers, shows either the employee's own
 * leave applications or, for role "RPTTO", applications awaiting approval, and loads favourites
 * and calendar data. FunctionForPostData is the hub: "Leave_Data" and "Status_Drawer" each pick an
 * online path when there is an internet connection and the server is reachable, and otherwise fall
 * back to locally stored data. The local-data helpers and the online path all write to the same
 * two list controls, the no-record panel and the view-all button, so whichever runs last decides
 * what is visible. The navigation handlers push a page only when that page type is not already on
 * top of the stack. On iOS the back button asks for confirmation before closing the app.
 */
#region Using Directives
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Interface;
using HRMS.View.CompanyCommunication;
using Xamarin.Forms.Xaml;
using HRMS.FavoriteDrawer;
#endregion
namespace HRMS.MenuController
{
    public partial class Home : ContentPage
    {

        ObservableCollection<SbEventLst> lstEventList;
        // last current date
        DateTime CurrentDate = DateTime.Now;

        //Values and properties related with Leave Application
        List<LeaveApplication> lstObjLeaveApplication;
        /// <summary>
        /// Scratch row for the status list; each loop iteration assigns a new instance, so rows
        /// already added never share an object.
        /// </summary>
        LeaveApplication objLeaveApplication;
        /// <summary>
        /// Starts ten years before construction and sets the first year offered by pickers, so the
        /// year list has 11 entries. FunctionForPostData later overwrites it with parsed dates, but
        /// pickers has already run in the constructor by then, so the picker range is unaffected.
        /// </summary>
        DateTime d = DateTime.Now.AddYears(-10);
        /// <summary>
        /// Approval rows read from the local repository by GetDataFromLocalDB_Approval.
        /// </summary>
        List<CommanApproval> lstCommanApproval;
        int listRecordsCount = 10;
        int listEventCount = 10;

        /// <summary>
        /// Reset to null before each profile fetch; CallWebServiceForUserProfile treats a value
        /// that is still null afterwards as a failed fetch.
        /// </summary>
        Profile objProfile;
        /// <summary>
        /// Rows bound to lstLeaveApplicationForApproval; both the local-data path and the online
        /// path replace it with a new list rather than appending.
        /// </summary>
        List<LeaveLst> objLstLeaveLst;
        List<LeaveLst> tempobj;
        /// <summary>
        /// A single panel instance, added to stackforfav at most once because of the Contains check
        /// in the Status_Drawer branch.
        /// </summary>
        FavoritePanel itm = new FavoritePanel();
        //Properties of Month Navigation and Calendar
        Dictionary<string, int> Months = new Dictionary<string, int>
        {
            { "January", 1 }, { "February", 2 }, { "March", 3 }, { "April", 4 }, { "May", 5 }, { "June", 6 },
            { "July", 7 }, { "August", 8 }, { "September", 9 }, { "October", 10 }, { "November", 11 }, { "December", 12 }
        };
        /// <summary>
        /// Filled by pickers with the year as text for the key and as a number for the value.
        /// Dictionary.Add throws on a duplicate key, so pickers must run only once per page
        /// instance.
        /// </summary>
        Dictionary<string, int> Years = new Dictionary<string, int>();
        StackLayout sl = new StackLayout();
        AttendanceDtlRepository objAttendanceDtlRepository;
        AllApplicationStatusRepository repoAllApplicationStatusRepository;
        ApplicationApprovalRepository objApplicationApprovalRepository;
        float calButtonFontSizeSmall = 12;
        float calButtonFontSizeMedium = 13;
        float calButtonFontSizeLarge = 16f;

        /// <summary>
        /// Decides what OnBackButtonPressed returns on iOS. It starts true and becomes false once
        /// the user answers No in the exit dialog.
        /// </summary>
        bool _canClose = true;
        List<AttendanceDtl> ObjLstAttendanceDtl;

        /// <summary>
        /// Order matters: InitializeComponent must run first, because every later line uses named
        /// controls from the XAML.
        /// </summary>
        public Home()
        {
            InitializeComponent();
            // The events area is given a quarter of the device height, for example 200 when
            // App.DeviceHeight is 800.
            ScrlForEvents.HeightRequest = App.DeviceHeight * 0.25;
            GrdForEvents.HeightRequest = App.DeviceHeight * 0.25;
            this.BindingContext = this;
            NavigationPage.SetBackButtonTitle(this, "");
            // Users with role "RPTTO" see the approval-status caption, because for them the list
            // shows applications to approve rather than their own.
            if (App.Role_Id == "RPTTO")
            {
                lblLeaveStatus.Text = AppResources.NewHomeLApproveStatus;
            }
            else
            {
                lblLeaveStatus.Text = AppResources.NewHomeLeaveStatus;
            }
            // Runs after InitializeComponent because it adds items to MonthPicker and YearPicker.
            pickers();
            // Reset to 0 so that the first Status_Drawer call takes the one-time setup branch
            // instead of DrawerRefresh.
            flag = 0;

        }


        #region Constants
        public StackLayout MonthNavigationLayout { get; protected set; }
        List<Label> labels;
        List<RoundedFrame> frames;
        List<ButtonRound> buttons;
        List<LstAttendanceDtl> ListObjAttendanceTblList;

        /// <summary>
        /// Attendance status texts kept as literal values; spacing and punctuation are part of each
        /// value, so editing them changes the text.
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
        /// Hex colours paired by name with the status kinds above; unlike the status strings, these
        /// are compile-time constants.
        /// </summary>
        const string fullDayLightGreenHex = "#00B050";
        const string halfDayBlueHex = "#0032CA";
        const string absentRedHex = "#FE0000";
        const string holidayGreyHex = "#4D8597";
        const string weekOffPinkHex = "#A733A0";
        const string onLeaveOrangeHex = "#FF5F31";
        const string onDutyGreenHex = "#556B2F";
        #endregion
        /// <summary>
        /// Today at midnight: the date is formatted as dd/MM/yyyy and parsed back with the same
        /// format, which drops the time. Both steps use the current culture, so the separator
        /// matches on the round trip.
        /// </summary>
        DateTime currDate = DateTime.ParseExact(DateTime.Now.ToString("dd/MM/yyyy"), "dd/MM/yyyy", null);
        public Grid DayLabels;
        public Grid MainCalendar;
        public Grid MainGrid;
        /// <summary>
        /// Month and year at construction, as numbers; for example, March gives 3.
        /// </summary>
        int selectedmonth = System.DateTime.Now.Month;
        int selectedyear = System.DateTime.Now.Year;
        #region Local DB
        int leaveappflag = 0;
        int allappflag = 0;
        int leaveforapproval = 0;
        #endregion
        #region On Appearing Methods

        /// <summary>
        /// Get Data From Local DB for Approval
        /// </summary>
        /// <param name="key"></param>
        private void GetDataFromLocalDB_Approval(string key)
        {
            // This empty list is replaced at once by the repository result; the check below also
            // covers the repository returning null.
            lstCommanApproval = new List<CommanApproval>();
            lstCommanApproval = objApplicationApprovalRepository.GetData(key, "10");

            // A null or empty result takes the else branch, which shows the no-record panel and
            // hides both lists.
            if (lstCommanApproval != null && lstCommanApproval.Count > 0)
            {
                btnViewAllApplications.IsVisible = true;
                stkForNoRecordFound.IsVisible = false;
                lstLeaveApplication.IsVisible = false;
                // The approval list becomes visible for any key that has data, but only the "LA"
                // key rebuilds its rows. For other keys it keeps whatever ItemsSource it already
                // had.
                lstLeaveApplicationForApproval.IsVisible = true;

                // Only the "LA" key turns approval records into leave rows here.
                if (key == "LA")
                {
                    objLstLeaveLst = new List<LeaveLst>();
                    for (int i = 0; i < lstCommanApproval.Count; i++)
                    {
                        LeaveLst obj = new LeaveLst();
                        // TapId is the row position, 0 to Count-1, so a tapped row can be traced
                        // back to its index in objLstLeaveApplicationForApproval's source.
                        obj.TapId = i;
                        obj.AppNo = lstCommanApproval[i].AppNo;
                        obj.EmpNm = lstCommanApproval[i].EmpNm;
                        obj.FromDate = lstCommanApproval[i].FromDate;
                        obj.ToDate = lstCommanApproval[i].ToDate;
                        obj.NoOfLeave = lstCommanApproval[i].NoOfleave;
                        obj.Reason = lstCommanApproval[i].Reason;
                        // Every row starts in the same unselected state: a grey outer background,
                        // a white inner background, disabled, and the not-selected image.
                        obj.BgMainStackColor = Color.FromHex("#DDDDDD");
                        obj.BgColor = Color.FromHex("#FFFFFF");
                        obj.Enable = false;
                        obj.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                        objLstLeaveLst.Add(obj);
                    }
                    lstLeaveApplicationForApproval.ItemsSource = objLstLeaveLst;
                }
            }
            else
            {
                // The view-all button stays visible even when nothing is found, so the user can
                // still open the full list page.
                btnViewAllApplications.IsVisible = true;
                stkForNoRecordFound.IsVisible = true;
                lstLeaveApplication.IsVisible = false;
                lstLeaveApplicationForApproval.IsVisible = false;
            }
        }
        /// <summary>
        /// Get Data From Local DB
        /// </summary>
        private void GetDataFromLocalDB_Status()
        {
            try
            {
                // Queries local statuses over a five-year window ending at CurrentDate, with both
                // dates formatted by App.GetDate_ForOffline. The last two filters are passed as
                // empty strings.
                List<AllApplicationStatus> ObjLstAllApplicationStatus = repoAllApplicationStatusRepository.GetFilterData(App.GetDate_ForOffline(CurrentDate.AddYears(-5)), App.GetDate_ForOffline(CurrentDate), string.Empty, string.Empty);

                if (ObjLstAllApplicationStatus != null && ObjLstAllApplicationStatus.Count > 0)
                {
                    btnViewAllApplications.IsVisible = true;
                    stkForNoRecordFound.IsVisible = false;
                    lstLeaveApplication.IsVisible = true;
                    lstLeaveApplicationForApproval.IsVisible = false;

                    lstObjLeaveApplication = new List<LeaveApplication>();
                    // At most six rows are shown: nine records give rows 0 to 5, three records
                    // give rows 0 to 2.
                    for (int i = 0; i < 6 && i < ObjLstAllApplicationStatus.Count; i++)
                    {
                        objLeaveApplication = new LeaveApplication();
                        // FromDate must be in dd/MM/yyyy form. Any other form throws
                        // FormatException, which the catch below logs; by then the list is already
                        // visible but its ItemsSource is not replaced.
                        DateTime d = DateTime.ParseExact(ObjLstAllApplicationStatus[i].FromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        // Pads a single-digit day with a zero: day 7 becomes "07", while day 17
                        // stays "17".
                        if (d.Day.ToString().Length == 1)
                        {
                            objLeaveApplication.DateLabel = "0" + d.Day.ToString();
                        }
                        else
                        {
                            objLeaveApplication.DateLabel = d.Day.ToString();
                        }
                        
                        // Month abbreviation in the current culture, for example "Mar".
                        objLeaveApplication.MonthLabel = d.ToString("MMM");
                        objLeaveApplication.FromDate = ObjLstAllApplicationStatus[i].FromDate;
                        objLeaveApplication.ToDate = ObjLstAllApplicationStatus[i].ToDate;
                        objLeaveApplication.Reason = ObjLstAllApplicationStatus[i].Reason;
                        objLeaveApplication.Status = ObjLstAllApplicationStatus[i].Status;
                        // An exact, case-sensitive comparison: "Approved" is green, "Pending" is
                        // blue, and every other value, including an empty one, is red.
                        if (ObjLstAllApplicationStatus[i].Status == "Approved")
                        {
                            objLeaveApplication.BgColour = Color.FromHex("#19be5b");
                        }
                        else if (ObjLstAllApplicationStatus[i].Status == "Pending")
                        {
                            objLeaveApplication.BgColour = Color.FromHex("#195fbe");
                        }
                        else
                        {
                            objLeaveApplication.BgColour = Color.FromHex("#e51c1c");
                        }
                        lstObjLeaveApplication.Add(objLeaveApplication);
                    }
                    lstLeaveApplication.ItemsSource = lstObjLeaveApplication;
                }
                else
                {
                    btnViewAllApplications.IsVisible = true;
                    stkForNoRecordFound.IsVisible = true;
                    lstLeaveApplication.IsVisible = false;
                    lstLeaveApplicationForApproval.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is written to Log.txt through the platform service. This
                // method is synchronous, so the write is not awaited.
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }

        }
        /// <summary>
        /// Disable Controls
        /// </summary>
        private void DisableControl()
        {
            // Besides locking month and year navigation, this also hides the calendar
            // activity-indicator grid.
            MonthPicker.IsEnabled = false;
            YearPicker.IsEnabled = false;
            LeftArrow.IsEnabled = false;
            RightArrow.IsEnabled = false;
            GrdactIndicatorForCalendar.IsVisible = false;
        }

        /// <summary>
        /// Method for enable disable of year and month selection
        /// </summary>
        /// <param name="flag"></param>
        private void DisableYearMonthSelection(bool flag)
        {
            // The argument is copied straight to all four controls: true enables them and false
            // disables them.
            MonthPicker.IsEnabled = flag;
            YearPicker.IsEnabled = flag;
            LeftArrow.IsEnabled = flag;
            RightArrow.IsEnabled = flag;
        }

        /// <summary>
        /// Append Year And Month In Picker
        /// </summary>
        private void pickers()
        {
            // Inclusive range from d.Year to the current year, added in ascending order.
            for (int i = d.Year; i <= CurrentDate.Year; i++)
            {
                Years.Add(Convert.ToString(i), i);
            }
            foreach (string key in Months.Keys)
            {
                MonthPicker.Items.Add(key);
            }
            foreach (string key in Years.Keys)
            {
                YearPicker.Items.Add(key);
            }
            // Depends on Months keeping its January-to-December insertion order, so index month-1
            // is correct; for example, March is index 2.
            MonthPicker.SelectedIndex = CurrentDate.Month - 1;
            // Finds the current year by its text. Because years are added in ascending order, it
            // is the last item, at index 10.
            YearPicker.SelectedIndex = YearPicker.Items.IndexOf(Convert.ToString(CurrentDate.Year));
        }
        #endregion
        // called when page sizing is done
        protected override void OnSizeAllocated(double width, double height)
        {
            // Only defers to the base layout; no sizes are recalculated here.
            base.OnSizeAllocated(width, height);
        }
        /// <summary>
        /// Call Web Service For Leave Application
        /// </summary>
        public async Task CallWebServiceForLeaveApplication()
        {
            // Same work as CallGetServiceForGetApplicationData with key "LA", but without that
            // method's try/catch.
            await FunctionForPostData("Leave_Data");
        }
        /// <summary>
        /// Call Web Service For User Profile
        /// </summary>
        /// <returns></returns>
        private async Task CallWebServiceForUserProfile()
        {
            // Cleared first so a profile left over from an earlier load cannot be mistaken for a
            // successful fetch.
            objProfile = null;
            await FunctionToDisplayProfileDetails();
            // Falls back to the balances and join date held on App and records the offline alert.
            // The ServiceConnError object must already be stored under "ServiceConnectionError" in
            // Application.Current.Properties; a missing key throws.
            if (objProfile == null)
            {
                // the profile could not be fetched: show the balances stored at log in
                objProfile = new Profile { PLBalance = App.PLBalance, SLBalance = App.SLBalance, CLBalance = App.CLBalance, COFFBalance = App.COFFBalance, Join_Dt = App.Join_Dt };
                ((ServiceConnError)Application.Current.Properties["ServiceConnectionError"]).GetStackRecord(AppResources.OffLineModeAlert, MethodInfo.GetCurrentMethod().DeclaringType.Name, "CallWebServiceForUserProfile");
            }
        }
        /// <summary>
        /// Call Web Service For User Profile Check
        /// </summary>
        /// <param name="EmpCode"></param>
        /// <returns></returns>
        private async Task CallWebServiceForUserProfileCheck(string EmpCode)
        {
            // The offline-mode alert is recorded after every call, whatever the profile fetch
            // returned.
            await FunctionToDisplayProfileDetailsAfterLogin(EmpCode);
            ((ServiceConnError)Application.Current.Properties["ServiceConnectionError"]).GetStackRecord(AppResources.OffLineModeAlert, MethodInfo.GetCurrentMethod().DeclaringType.Name, "CallWebServiceForUserProfileCheck");
        }
        /// <summary>
        /// Call Get Service For Get Application Data
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private async Task CallGetServiceForGetApplicationData(string key)
        {
            try
            {
                // "LA" and "LALIST" both load leave data; any other key goes to the Status_Drawer
                // path.
                if (key == "LA" || key == "LALIST")
                {
                    await FunctionForPostData("Leave_Data");
                }
                else
                {
                    await FunctionForPostData("Status_Drawer");
                }
            }
            catch (Exception es)
            {
                ((ServiceConnError)Application.Current.Properties["ServiceConnectionError"]).GetStackRecord(es.Message.ToString(), MethodInfo.GetCurrentMethod().DeclaringType.Name, "CallGetServiceForGetApplicationData");
            }
        }

        /// <summary>
        /// Call Web Service For Get Events
        /// </summary>
        /// <returns></returns>
        private async Task CallWebServiceForEvents()
        {
            // A thin wrapper that only awaits GetEventList.
            await GetEventList();
        }

        /// <summary>
        /// Function For Post Data
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        private async Task FunctionForPostData(string Status)
        {
            
            try
            {
                // Only "Leave_Data" and "Status_Drawer" do any work. Any other value skips both
                // branches but still runs the finally block.
                if (Status == "Leave_Data")
                {
                   
                    // The online path requires both a working connection and a reachable server;
                    // failing either check falls through to the local-data branch.
                    if (App.CheckInternetConnection() && App.ServerAccessibilityStatus == ServerAccessibility.ServerAccessible)
                    {
                        // The status activity indicator is shown for the duration of the download
                        // and hidden again at the end of this branch.
                        actIndicatorForLeaveStatus.IsRunning = true;
                        actIndicatorForLeaveStatus.IsVisible = true;
                        SqlLiteAttendanceDtlViewModel temp = new SqlLiteAttendanceDtlViewModel();
                        // Downloads the attendance detail model for the signed-in employee.
                        temp = await LeaveApplicationService.GetAttendenceDTLTableus(App.MyEmployeeId);

                        var datapopup = temp;
                        // The downloaded model goes to the repository's ReplaceData before any
                        // list is built.
                        List<LstAttendanceDtl> ll = await objAttendanceDtlRepository.ReplaceData(datapopup);
                        // Cleared on every online load, so approval rows from an earlier call do
                        // not pile up.
                        objLstLeaveLst = new List<LeaveLst>();
                        if (datapopup != null)
                        {
                            // Treenode holds the employee's own applications, shown in the status
                            // list; Treenode1 below holds applications for approval.
                            if (datapopup.Treenode != null)
                            {
                                btnViewAllApplications.IsVisible = true;
                                stkForNoRecordFound.IsVisible = false;
                                lstLeaveApplication.IsVisible = true;
                                lstLeaveApplicationForApproval.IsVisible = false;

                                lstObjLeaveApplication = new List<LeaveApplication>();
                                // Same six-row limit as the local status list.
                                for (int i = 0; i < 6 && i < datapopup.Treenode.Count; i++)
                                {
                                    objLeaveApplication = new LeaveApplication();
                                    // Reuses the field d rather than a local variable, so after
                                    // this loop d holds the last parsed from-date.
                                    d = DateTime.ParseExact(datapopup.Treenode[i].App_FrmDt, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                                    if (d.Day.ToString().Length == 1)
                                    {
                                        objLeaveApplication.DateLabel = "0" + d.Day.ToString();
                                    }
                                    else
                                    {
                                        objLeaveApplication.DateLabel = d.Day.ToString();
                                    }
                                    
                                    objLeaveApplication.MonthLabel = d.ToString("MMM");
                                    objLeaveApplication.FromDate = datapopup.Treenode[i].App_FrmDt;
                                    objLeaveApplication.ToDate = datapopup.Treenode[i].App_ToDt;
                                    objLeaveApplication.Reason = datapopup.Treenode[i].App_Reason;
                                    objLeaveApplication.Status = datapopup.Treenode[i].Status;
                                    if (datapopup.Treenode[i].Status == "Approved")
                                    {
                                        objLeaveApplication.BgColour = Color.FromHex("#19be5b");
                                    }
                                    else if (datapopup.Treenode[i].Status == "Pending")
                                    {
                                        objLeaveApplication.BgColour = Color.FromHex("#195fbe");
                                    }
                                    else
                                    {
                                        objLeaveApplication.BgColour = Color.FromHex("#e51c1c");
                                    }
                                    lstObjLeaveApplication.Add(objLeaveApplication);
                                }
                                lstLeaveApplication.ItemsSource = lstObjLeaveApplication;
                            }
                            else
                            {
                                btnViewAllApplications.IsVisible = true;
                                stkForNoRecordFound.IsVisible = true;
                                lstLeaveApplication.IsVisible = false;
                                lstLeaveApplicationForApproval.IsVisible = false;
                            }
                        }

                        // Runs after the Treenode block, so when both lists are present the
                        // approval list wins: the status list is hidden and the approval list
                        // shown.
                        if (datapopup != null && datapopup.Treenode1 != null)
                        {
                            btnViewAllApplications.IsVisible = true;
                            stkForNoRecordFound.IsVisible = false;
                            lstLeaveApplication.IsVisible = false;
                            lstLeaveApplicationForApproval.IsVisible = true;

                            // Unlike the status list, every approval record is added, with no
                            // six-row limit.
                            for (int i = 0; i < datapopup.Treenode1.Count; i++)
                            {
                                LeaveLst obj = new LeaveLst();
                                obj.TapId = i;
                                obj.AppNo = datapopup.Treenode1[i].App_No;
                                obj.EmpNm = datapopup.Treenode1[i].Emp_Nm;
                                obj.FromDate = datapopup.Treenode1[i].App_FrmDt;
                                obj.ToDate = datapopup.Treenode1[i].App_ToDt;
                                obj.NoOfLeave = datapopup.Treenode1[i].App_NoOfLeave;
                                obj.Reason = datapopup.Treenode1[i].App_Reason;
                                obj.BgMainStackColor = Color.FromHex("#DDDDDD");
                                obj.BgColor = Color.FromHex("#FFFFFF");
                                obj.Enable = false;
                                obj.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                objLstLeaveLst.Add(obj);
                            }
                            lstLeaveApplicationForApproval.ItemsSource = objLstLeaveLst;
                        }
                        actIndicatorForLeaveStatus.IsRunning = false;
                        actIndicatorForLeaveStatus.IsVisible = false;
                    }
                    else
                    {
                        // The lookup key embeds the employee id and currDate's short date string,
                        // so cached data is per employee and per day.
                        string key = "EmployeeService.svc/Getdata?key=MainCalendar" + "&data={\"EmpCode\":\"" + App.MyEmployeeId + "\",\"date\":\"" + currDate.ToShortDateString() + "\"}";
                        GlobalFuncRepo objRepo = new GlobalFuncRepo();
                        LstEntityData lstData = new LstEntityData();
                        // "Main_Calendor" is the key the calendar readers use at other call sites
                        // in this method, so the spelling must stay the same.
                        lstData.Key = "Main_Calendor";
                        lstData.EmpCode = App.MyEmployeeId;
                        lstData.Date = currDate;
                        lstData.JsonResult = objRepo.GetValue(key);
                        // Saves the cached JSON under the calendar key before the calendar is read
                        // back from that same key.
                        int res = objAttendanceDtlRepository.SaveObject(lstData);
                        await GetData_MainCalendar(key);
                        // After the calendar, the status list is filled from local data.
                        GetDataFromLocalDB_Status();
                        ((ServiceConnError)Application.Current.Properties["ServiceConnectionError"]).GetStackRecord(AppResources.LInternetConnection, MethodInfo.GetCurrentMethod().DeclaringType.Name, "FunctionForPostData");
                    }
                }
                else if (Status == "Status_Drawer")
                {
                    // The favourites panel is shown whether or not the device is online.
                    stackforfav.IsVisible = true;
                    if (!stackforfav.Children.Contains(itm))
                        stackforfav.Children.Add(itm);
                    if (App.CheckInternetConnection() && App.ServerAccessibilityStatus == ServerAccessibility.ServerAccessible)
                    {
                        GetDataFromLocalDB_Event(currDate.ToString("dd/MM/yyyy"), App.Role_Id);
                        // Refreshes the app-wide favourites set from the panel on every online
                        // Status_Drawer call.
                        App.hashFavourites = itm.internalPopulateFav();
                        // The first call after construction does one-time setup; every later call
                        // refreshes the drawer instead.
                        if (flag == 0)
                        {
                            flag = 1;
                            //##CheckInCheckOut
                            bool IsAlreadyExist_CheckInCheckOutBut = lstControls.Where(item => item.Name == "CheckInButton").Any();
                            // Creates the check-in button only when lstControls has no control
                            // named "CheckInButton", so repeated setup does not add a second one.
                            if (IsAlreadyExist_CheckInCheckOutBut == false)
                            {
                                ViewTypeLib obj = new ViewTypeLib("Button", "CheckInButton", MapSection.btn_CheckIn_Clicked, string.Empty);
                                // 46% of the device width, for example about 184 when
                                // App.DeviceWidth is 400.
                                obj.objProp.WidthRequest = App.DeviceWidth * 0.46;
                                obj.objProp.Margin = new Thickness(0, 5, 0, 5);
                                (GrdFavMapListForActInd.Children[0] as StackLayout).Children.Clear();
                                (GrdFavMapListForActInd.Children[0] as StackLayout).Children.Add(obj.objProp);
                                // The button is placed in the layout but starts hidden.
                                obj.objProp.IsVisible = false;
                            }
                            // Reached only when this connection check returns false after the
                            // outer check passed a moment earlier; in that case it falls back to
                            // the local calendar plus either approvals or events, depending on
                            // role.
                            if (App.CheckInternetConnection() == false)
                            {
                                GetDataFromLocalDBForCalender("Main_Calendor");
                               
                                if (App.Role_Id == "RPTTO")
                                {
                                    GetDataFromLocalDB_Approval("LA");
                                }
                                else
                                {
                                    GetDataFromLocalDB_Event(currDate.ToString("dd/MM/yyyy"), App.Role_Id);
                                }
                                ((ServiceConnError)Application.Current.Properties["ServiceConnectionError"]).msg(AppResources.LInternetConnection);
                            }
                        }
                        else
                        {
                            await DrawerRefresh();
                        }
                    }
                    else
                    {
                        // In offline mode the calendar is read from the locally stored
                        // "Main_Calendor" data.
                        GetData_MainCalendar("Main_Calendor");
                        ((ServiceConnError)Application.Current.Properties["ServiceConnectionError"]).GetStackRecord(AppResources.LInternetConnection, MethodInfo.GetCurrentMethod().DeclaringType.Name, "FunctionForPostData");
                    }
                }
            }
            catch (Exception exx)
            {
                // As in the local-status helper, only the stack trace is logged; the exception
                // does not reach the caller.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exx.StackTrace);
            }
            finally
            {
                // Runs after every call, whatever the Status value or outcome, so
                // objAttendanceDtlRepository is disposed each time and any later use depends on it
                // being assigned again.
                objAttendanceDtlRepository.Dispose();
                
            }
        }
        /// <summary>
        /// Stack Tap Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackTap_Tapped(object sender, EventArgs e)
        {
            // The tapped layout's ClassId carries the event identifier passed to the detail page.
            var Id = (sender as StackLayout).ClassId;
            var namespacee = Navigation.NavigationStack;
            // Pushes the detail page only if it is not already on top of the stack, so a double
            // tap does not open it twice.
            if (namespacee[namespacee.Count - 1].GetType() != typeof(EventListDetail))
            {
                Navigation.PushAsync(new EventListDetail(Id, string.Empty));
            }
        }

        #region approved and rejected methods
        /// <summary>
        /// Approved Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Approved_Clicked(object sender, EventArgs e)
        {

            // The button's ClassId identifies the application, and the literal decision text
            // "Approved" or "Rejected" is passed along with it.
            await functionForApprovalOrReject("Approved", (sender as Button).ClassId);
        }
        /// <summary>
        /// Rejected Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Rejected_Clicked(object sender, EventArgs e)
        {
            await functionForApprovalOrReject("Rejected", (sender as Button).ClassId);

        }
        #endregion
        #region Button Events
        /// <summary>
        /// View All Applications
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnViewAllApplications_Clicked(object sender, EventArgs e)
        {
            // Users with role "RPTTO" go to the approval page; everyone else goes to their own
            // application status page.
            if (App.Role_Id == "RPTTO")
            {
                var namespacee = Navigation.NavigationStack;
                if (namespacee[namespacee.Count - 1].GetType() != typeof(ApplicationStatus))
                {
                    // iOS uses the parameterless constructor and Android passes "home"; on any
                    // other platform nothing is pushed.
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        Navigation.PushAsync(new ApplicationApproval());
                    }
                    if (Device.OS == TargetPlatform.Android)
                    {
                        Navigation.PushAsync(new ApplicationApproval("home"));
                    }
                }
            }
            else
            {
                var namespacee = Navigation.NavigationStack;
                if (namespacee[namespacee.Count - 1].GetType() != typeof(ApplicationStatus))
                {
                    // Opens the status page over the same five-year window used for local data,
                    // formatted with App.GetDate.
                    Navigation.PushAsync(new ApplicationStatus(App.GetDate(CurrentDate.AddYears(-5)), App.GetDate(CurrentDate)));
                }
            }
        }
        /// <summary>
        /// Apply For Leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApplyForLeave_Clicked(object sender, EventArgs e)
        {
            var namespacee = Navigation.NavigationStack;
            // Same top-of-stack guard as the other navigation handlers, so repeated taps push only
            // one form page.
            if (namespacee[namespacee.Count - 1].GetType() != typeof(ApplicationForms))
            {
                Navigation.PushAsync(new ApplicationForms());
            }
        }
        /// <summary>
        /// View All Events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnViewEvents_Clicked(object sender, EventArgs e)
        {
            var namespacee = Navigation.NavigationStack;
            if (namespacee[namespacee.Count - 1].GetType() != typeof(ListOfEvent_New))
            {
                Navigation.PushAsync(new ListOfEvent_New());
            }
        }
        #endregion
        /// <summary>
        /// On iOS, while _canClose is true, it returns true and shows the exit dialog. After the
        /// user has answered No, it returns false without a dialog. Other platforms always return
        /// false.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                if (_canClose)
                {
                    ShowExitDialog();
                }
                return _canClose;
            }
            return false;
        }
        /// <summary>
        /// async void, so OnBackButtonPressed has already returned before the user answers the
        /// dialog.
        /// </summary>
        async void ShowExitDialog()
        {
            //user clicked ok to exit
            var result = await this.DisplayAlert(AppResources.LAlert, AppResources.LAlertMessageLogout, AppResources.LYes, AppResources.LNo);

            if (result)
            {
                // A Yes answer asks the current process to close its main window.
                _canClose = true;
                //close the app
                System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
            }
            else
            {
                // A No answer stops the dialog from appearing on later iOS back presses.
                _canClose = false;
            }
        }
    }

}
