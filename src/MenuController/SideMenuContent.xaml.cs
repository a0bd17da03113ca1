/*
 * Builds the app's side navigation menu and fills its profile header. The constructor loads the
 * XAML, reads screen size and app version from platform services, and calls BindText and then
 * BindFromDatabase. BindText sets every entry's localized title and shows or hides whole sections
 * depending on App.pname. BindFromDatabase fills photo, name, designation and role from the local
 * storage repository, and the role decides whether the Application Approval entry is shown.
 * BindFromIsolatedStorage does the same header work from Application.Current.Properties. The
 * Bindings properties hand the named XAML elements to callers, so all of them depend on
 * InitializeComponent having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HRMS.View.Attendance_PaySlip;
using Xamarin.Forms;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.Interface;
using HRMS.View;
using HRMS.View.CompanyCommunication;
using HRMS.View.Miscellaneous;
using Plugin.Geolocator;
using FFImageLoading.Forms;
using OxyPlot.Xamarin.Forms;
using OxyPlot;
using OxyPlot.Series;
using SQLite.Net.Async;
using System.IO;
using System.Diagnostics;
namespace HRMS.MenuController
{
    public partial class SideMenuContent : ContentPage
    {
        #region Local Variables

        /// <summary>
        /// Screen size as reported by the platform IDevice implementation, read once in the
        /// constructor.
        /// </summary>
        int height, width;
        /// <summary>
        /// Starts as an empty Profile in the constructor and is replaced by the stored
        /// "UserProfile" object when BindFromIsolatedStorage finds one.
        /// </summary>
        Profile objprofile;

        #endregion Local Variables

        #region Bindings
        
        /// <summary>
        /// Each property in this region returns the XAML-named element itself, not a copy, so
        /// setting Text or IsVisible through it changes the live menu; BindText uses these getters.
        /// The backing fields are null until InitializeComponent has run.
        /// </summary>
        public Label lblHomeHeader_LABEL
        {
            get { return LblHomeHeader; }
        }
        public StackLayout HeaderStackHome_STACK
        {
            get { return HeaderStackHome; }
        }
        
        public  Image ImgAttendancePaySlip_IMAGE
        {
            get { return ImgAttendancePaySlip; }
        }
        public Label lblAttendancePaySlip_LABEL
        {
            get { return LblAttendancePaySlip; }
        }
        public StackLayout  HeaderStackAttendancePaySlip_STACK
        {
            get { return HeaderStackAttendancePaySlip; }
        }
        public StackLayout StackAttendancePaySlip_STACK
        {
            get { return StackAttendancePaySlip; }
        }
        public Label lblAttendanceTable_LABEL
        {
            get { return LblAttendanceTable; }
        }
        public Label lblAttendanceCalendar_LABEL
        {
            get { return LblAttendanceCalendar; }
        }
       
       
        public Label lblTimesheetEntry_LABEL
        {
            get { return LblTimesheetEntry; }
        }
        public Label lblTimesheetReport_LABEL
        {
            get { return LblTimesheetReport; }
        }
        
        public Label lblHolidayList_LABEL
        {
            get { return LblHolidayList; }
        }
        public Label lblPayslip_LABEL
        {
            get { return LblPayslip; }
        }
        public Label lblCheckIO_LABEL
        {
            get { return LblCheckIO; }
        }
        public Label lblCheckIOStatus_LABEL
        {
            get { return LblCheckIOStatus; }
        }
        /// <summary>
        /// The Gen pair is the second check-in/out entry; BindText fills it from entries 8 and 9 of
        /// the attendance list.
        /// </summary>
        public Label lblGenCheckIO_LABEL
        {
            get { return GenLblCheckIO; }
        }
        public Label lblGenCheckIOStatus_LABEL
        {
            get { return GenLblCheckIOStatus; }
        }
        public Label lblMyProfile_LABEL
        {
            get { return LblMyProfile; }
        }
        public StackLayout HeaderStackMyProfile_STACK
        {
            get { return HeaderStackMyProfile; }
        }
        public Label lblApplicationStatus_LABEL
        {
            get { return LblApplicationStatus; }
        }
        public Label lblApplication_LABEL
        {
            get { return LblApplication; }
        }
        public Image ImgApplicationStatus_IMAGE
        {
            get { return ImgApplicationStatus; }
        }
        public Label lblStatus_LABEL
        {
            get { return LblStatus; }
        }
        public Label lblApplicationApproval_LABEL
        {
            get { return LblApplicationApproval; }
        }
        public StackLayout HeaderStackApplicationStatus_STACK
        {
            get { return HeaderStackApplicationStatus; }
        }
        public StackLayout StackApplicationStatus_STACK
        {
            get { return StackApplicationStatus; }
        }
        public Label lblCompanyCommunicationHeader_LABEL
        {
            get { return LblCompanyCommunication; }
        }
        public Label lblEventlist_LABEL
        {
            get { return LblEventlist; }
        }
        /// <summary>
        /// Returns LblDocuments, which BindText fills with the document-list title.
        /// </summary>
        public Label lblDocumentsr_LABEL
        {
            get { return LblDocuments; }
        }
        public Label lblOpinionPoll_LABEL
        {
            get { return LblOpinionPoll; }
        }
        public Label lblNewsLetter_LABEL
        {
            get { return LblNewsLetter; }
        }
        public Label lblCareer_LABEL
        {
            get { return LblCareer; }
        }
        public Image ImgCompanyCommunication_IMAGE
        {
            get { return ImgCompanyCommunication; }
        }
        public StackLayout HeaderStackCompanyCommunication_STACK
        {
            get { return HeaderStackCompanyCommunication; }
        }
        public StackLayout StackCompanyCommunication_STACK
        {
            get { return StackCompanyCommunication; }
        }
        public Label lblMiscellanous_LABEL
        {
            get { return LblMiscellanous; }
        }
        public Label lblSuggestionBox_LABEL
        {
            get { return LblSuggestionBox; }
        }
        public Label lblAwardMemo_LABEL
        {
            get { return LblAwardMemo; }
        }
        public Image ImgMiscellaneous_IMAGE
        {
            get { return ImgMiscellaneous; }
        }
        public StackLayout HeaderStackMiscellaneous_STACK
        {
            get { return HeaderStackMiscellaneous; }
        }
        public StackLayout StackMiscellaneous_STACK
        {
            get { return StackMiscellaneous; }
        }
        public Label lblNotification_LABEL
        {
            get { return LblNotification; }
        }
        public StackLayout HeaderStackNotification_STACK
        {
            get { return HeaderStackNotification; }
        }
        public Label lblGPSTracking_LABEL
        {
            get { return LblGPSTracking; }
        }
        public Label lblLoginLogout_LABEL
        {
            get { return LblLoginLogout; }
        }
        public StackLayout HeaderStackLoginLogout_STACK
        {
            get { return HeaderStackLoginLogout; }
        }
        public Image ImgResourceBooking_IMAGE
        {
            get { return ImgResourceBooking; }
        }
        public Label lblResourceBooking_LABEL
        {
            get { return LblResourceBooking; }
        }
        public Label lblResourceBooking1_LABEL
        {
            get { return LblResourceBooking1; }
        }
        public Label lblBookedResourceStatus_LABEL
        {
            get { return LblBookedResourceStatus; }
        }
        public StackLayout HeaderStackResourceBooking_STACK
        {
            get { return HeaderStackResourceBooking; }
        }
        public StackLayout StackResourceBooking_STACK
        {
            get { return StackResourceBooking; }
        }

        public Image ImgTravelManagement_IMAGE
        {
            get { return ImgTravelManagement; }
        }
        public Label lblTravelManagementHeader_LABEL
        {
            get { return LblTravelManagement; }
        }
        public Label lblTravelApplication_LABEL
        {
            get { return LblTravelApplication; }
        }
        public Label lblTravelExpense_LABEL
        {
            get { return LblTravelExpense; }
        }
        public Label lblExpenseStatementPdf_LABEL
        {
            // Returns LblTravelStatementpdf, the label for the third travel-management entry.
            get { return LblTravelStatementpdf; }
        }
        public StackLayout HeaderStackTravelManagement_STACK
        {
            get { return HeaderStackTravelManagement; }
        }
        public StackLayout StackTravelManagement_STACK
        {
            get { return StackTravelManagement; }
        }

        public Label lblChangePassword_LABEL
        {
            get { return LblChangePassword; }
        }
        public StackLayout HeaderStackChangePassword_STACK
        {
            get { return HeaderStackChangePassword; }
        }
        public Label lblFavorite_LABEL
        {
            get { return LblFavorite; }
        }
        /// <summary>
        /// Returns LFaq, whose text comes from AppResources.LFaq; the whole FAQ header is hidden
        /// for the three named App.pname values.
        /// </summary>
        public Label LFaq_LABEL
        {
            get { return LFaq; }
        }
        public StackLayout HeaderStackFAQ_STACK
        {
            get { return HeaderStackFAQ; }
        }
        #endregion Bindings

        /// <summary>
        /// Holds the RoleID from whichever profile source ran last; it is compared with
        /// ApprovalRole to toggle the approval entry.
        /// </summary>
        string userReportingRole = "";
        /// <summary>
        /// The comparison is an exact, case-sensitive string match: any other role value, including
        /// null, hides the Application Approval entry.
        /// </summary>
        private string ApprovalRole = "RPTTO";//RPTTO is Reporting Officer
        #region Constructor

        /// <summary>
        /// The order inside matters: the XAML must exist before any label is touched, and the menu
        /// titles are set before the profile header is filled.
        /// </summary>
        public SideMenuContent()
        {
            // Any exception is swallowed here, and the remaining steps are skipped. For example,
            // if BindText throws, the header and version label keep their XAML defaults.
            try
            {
                // Must come first: it creates every named element that the Binding properties and
                // both bind methods use.
                InitializeComponent();

                // Fetches the shared platform implementation rather than a new instance on each
                // call.
                IDevice displayMetrics = DependencyService.Get<IDevice>(DependencyFetchTarget.GlobalInstance);

                objprofile = new Profile();

                height = displayMetrics.GetHeight();
                width = displayMetrics.GetWidth();

                // Sets titles and per-brand visibility; it does not depend on the profile data
                // loaded next.
                BindText();

                // Fills photo, name, designation and role. Its own try/catch shows an alert and
                // logs instead of letting errors reach the constructor's catch.
                BindFromDatabase();

                IGetAppVersion appVersion = DependencyService.Get<IGetAppVersion>(DependencyFetchTarget.GlobalInstance);
                // The platform string is appended after a literal "V"; a returned "1.2" gives "App
                // Version : V1.2".
                lblVersion.Text = "App Version : V" + appVersion.GetMyAppVersion();
            }
            catch(Exception es)
            {

            }
        }
        

        /// <summary>
        /// Alternative header source: reads a Profile object kept in the application's property
        /// dictionary instead of the storage repository.
        /// </summary>
        private void BindFromIsolatedStorage()
        {

            // With no stored "UserProfile", the else branch sets placeholder header values and
            // leaves the approval entry as it already was.
            if (Application.Current.Properties.ContainsKey("UserProfile"))
            {
                objprofile = (Application.Current.Properties["UserProfile"] as Profile);

                if (objprofile.Photo != null)
                {

                    // The stored photo is a collection of ints, so it is rebuilt into a byte array
                    // one element at a time.
                    byte[] pic = new byte[objprofile.Photo.Count];

                    for (int i = 0; i < objprofile.Photo.Count; i++)
                    {
                        // Each value is clamped into byte range by IntToByte: 300 becomes 255, -5
                        // becomes 0, and 128 stays 128.
                        byte b = IntToByte(objprofile.Photo.ElementAt(i));
                        pic[i] = b;
                    }

                    // The factory lambda opens a new MemoryStream over the same array each time
                    // the image source is loaded.
                    ImgProfilePhoto.Source = ImageSource.FromStream(() => new MemoryStream(pic));
                }
                else
                {
                    ImgProfilePhoto.Source = "user_profile.png";
                }
                if (!string.IsNullOrEmpty(objprofile.EmpName))
                {
                    // Code and name are joined with " - ", so code 12345 and a name give "12345 -
                    // <name>". When the name is empty, the code is not shown either.
                    lblUserName.Text = objprofile.EmpCode + " - " + objprofile.EmpName;
                }
                else
                {
                    lblUserName.Text = "00000 - No Name";
                }

                if (!string.IsNullOrEmpty(objprofile.Designation))
                {
                    lblDesignation.Text = objprofile.Designation;
                }
                else
                {
                    lblDesignation.Text = "Not Available";
                }
                // The role is checked again on each call, so the approval entry follows the most
                // recently bound profile.
                userReportingRole = objprofile.RoleID;

                if (userReportingRole == ApprovalRole)
                {
                    stackApplicationApproval.IsVisible = true;
                }
                else
                {
                    stackApplicationApproval.IsVisible = false;
                }
            }
            else
            {
                // These fallbacks differ from the empty-name case above: "No Name" here has no
                // "00000 - " prefix.
                ImgProfilePhoto.Source = "user_profile.png";
                lblUserName.Text = "No Name";
                lblDesignation.Text = "Not Available";
            }
        }

        /// <summary>
        /// Primary header source, called by the constructor. It reads every row from
        /// App.repoStorage and uses the data only when there is exactly one.
        /// </summary>
        private void BindFromDatabase()
        {
            try
            {
                List<StorageList> listOfStorageData = new List<StorageList>();

                
               

                // The new list created above is replaced at once by the repository's result.
                listOfStorageData = App.repoStorage.GetAllData();

                // With zero rows or more than one row, nothing is changed: the header keeps its
                // XAML defaults and App.Role_Id is not set here.
                if (listOfStorageData.Count == 1)
                {

                    if (listOfStorageData[0].Photo != null)
                    {
                        // Unlike BindFromIsolatedStorage, the stored photo here is already a byte
                        // array and is used directly.
                        ImgProfilePhoto.Source = ImageSource.FromStream(() => new MemoryStream(listOfStorageData[0].Photo));
                    }
                    else
                    {
                        ImgProfilePhoto.Source = "user_profile.png";
                    }

                    if (!string.IsNullOrEmpty(listOfStorageData[0].EmpName))
                    {
                        lblUserName.Text = listOfStorageData[0].EmpCode + " - " + listOfStorageData[0].EmpName;
                    }
                    else
                    {
                        lblUserName.Text = "00000 - No Name";
                    }

                    if (!string.IsNullOrEmpty(listOfStorageData[0].Designation))
                    {
                        lblDesignation.Text = listOfStorageData[0].Designation;
                    }
                    else
                    {
                        lblDesignation.Text = "Not Available";
                    }
                    userReportingRole = listOfStorageData[0].RoleID;
                    // Also published on App.Role_Id, so code elsewhere in the app can read the
                    // signed-in user's role.
                    App.Role_Id = listOfStorageData[0].RoleID;
                    if (userReportingRole == ApprovalRole)
                    {
                        stackApplicationApproval.IsVisible = true;
                    }
                    else
                    {
                        stackApplicationApproval.IsVisible = false;
                    }
                }

                
            }
            catch(Exception es)
            {
                // DisplayAlert is not awaited, so logging goes ahead while the alert is shown.
                DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");

                ISaveException isaveexc = DependencyService.Get<ISaveException>(DependencyFetchTarget.GlobalInstance);
                // Only the stack trace is written to "Log.txt" through the platform ISaveException
                // service, not the message; the save is not awaited.
                isaveexc.SaveTextAsync("Log.txt", es.StackTrace);
            }
        }
        /// <summary>
        /// Clamps an int into 0–255 instead of throwing on out-of-range input, so a bad photo value
        /// becomes a saturated pixel byte.
        /// </summary>
        public static byte IntToByte(int i)
        {
            if (i < 0)
                return 0;
            if (i > 255)
                return 255;

            // The two checks above mean Convert.ToByte only ever receives 0–255 here, so it cannot
            // overflow.
            return Convert.ToByte(i);
        }
        #endregion Constructor

        #region BindText

        /// <summary>
        /// Sets every menu title from AppResources, then adjusts visibility by App.pname. Each list
        /// pairs a title with a page type, and only the Title is read here. The index used for each
        /// label must match the order in which entries are added.
        /// </summary>
        private void BindText()
        {

            //Nav Header
            lblHomeHeader_LABEL.Text = AppResources.LHome;
            lblAttendancePaySlip_LABEL.Text = AppResources.LAttendancePaySlip;


            // Entry order is fixed by the label assignments below: 0 payslip, 1 attendance table,
            // 2 calendar, 3–4 timesheet, 5 holidays, and 6–9 the two check-in/out pairs.
            List<BindTitleType> lstAttendancePaySlip = new List<BindTitleType>();

            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LPaySlip, TargetType = typeof(Payslip) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LAttendanceTable, TargetType = typeof(AttendanceTable_New) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LAttendanceCalendar, TargetType = typeof(AttendanceCalendar) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LTimeSheetSubMenu, TargetType = typeof(TimeSheetEntryForm) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LTimeSheetRecordSubMenu, TargetType = typeof(TimeSheetRecord_New) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.TitleHolidayList, TargetType = typeof(HolidayList) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LOdCheckInout, TargetType = typeof(CheckInOut) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LOdCheckInoutstatus, TargetType = typeof(CheckInOut_Status) });

            // Entries 8 and 9 reuse the titles of entries 6 and 7 but point to the Braleren
            // check-in/out pages, so both pairs show the same wording.
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LOdCheckInout, TargetType = typeof(View.Braleren_CheckIn_Out.BralerenCheckInOut) });
            lstAttendancePaySlip.Add(new BindTitleType() { Title = AppResources.LOdCheckInoutstatus, TargetType = typeof(View.Braleren_CheckIn_Out.BralerenCheckInOut_Status) });

            lblPayslip_LABEL.Text = lstAttendancePaySlip[0].Title;
            lblAttendanceTable_LABEL.Text = lstAttendancePaySlip[1].Title;
            lblAttendanceCalendar_LABEL.Text = lstAttendancePaySlip[2].Title;
            
           
            lblTimesheetEntry_LABEL.Text = lstAttendancePaySlip[3].Title;
            lblTimesheetReport_LABEL.Text = lstAttendancePaySlip[4].Title;
            
            lblHolidayList_LABEL.Text = lstAttendancePaySlip[5].Title;
            lblCheckIO_LABEL.Text = lstAttendancePaySlip[6].Title;
            lblCheckIOStatus_LABEL.Text = lstAttendancePaySlip[7].Title;
            lblGenCheckIO_LABEL.Text = lstAttendancePaySlip[8].Title;
            lblGenCheckIOStatus_LABEL.Text = lstAttendancePaySlip[9].Title;

            // The brand checks are separate if statements, not else-if, so each one only changes
            // the elements it names and leaves the rest as set by the XAML.
            if (App.pname == "ge")
            {
                // For "ge", the attendance/payslip group and the holiday list are hidden.
                AttndncePaySlip.IsVisible = false;
                HolidayList.IsVisible = false;

            }
            // Only "lorrobex" shows the first check-in/out pair, and only "braleren" shows the Gen
            // pair below. The two brands never show both pairs.
            if (App.pname == "lorrobex")
            {
                ChkIOStack.IsVisible = true;
                ChkIOStatusStack.IsVisible = true;
            }

            if (App.pname == "braleren")
            {
                GenChkIOStack.IsVisible = true;
                GenChkIOStatusStack.IsVisible = true;
            }

            lblMyProfile_LABEL.Text = AppResources.LMyProfile;


            lblApplicationStatus_LABEL.Text = AppResources.LApplicationStatus;

            // Order 0 status, 1 application form, 2 approval, matching the three label assignments
            // that follow.
            List<BindTitleType> lstApplicationStatus = new List<BindTitleType>();

            lstApplicationStatus.Add(new BindTitleType() { Title = AppResources.LStatus, TargetType = typeof(ApplicationStatus) });
            lstApplicationStatus.Add(new BindTitleType() { Title = AppResources.LApplication, TargetType = typeof(ApplicationForms) });
            lstApplicationStatus.Add(new BindTitleType() { Title = AppResources.TitleApplicationApproval, TargetType = typeof(ApplicationApproval) });

             lblStatus_LABEL.Text = lstApplicationStatus[0].Title;
            lblApplication_LABEL.Text = lstApplicationStatus[1].Title;
            // The approval title is always set, but whether the entry is visible is decided by the
            // role check in the bind methods.
            lblApplicationApproval_LABEL.Text = lstApplicationStatus[2].Title;

            lblCompanyCommunicationHeader_LABEL.Text = AppResources.LCompanyCommunication;

            // Five entries, read by index 0–4 below, so adding one in the middle shifts every
            // later label.
            List<BindTitleType> lstCompanyCommunication = new List<BindTitleType>();

            lstCompanyCommunication.Add(new BindTitleType() { Title = AppResources.LEventList, TargetType = typeof(ListOfEvent_New) });
            lstCompanyCommunication.Add(new BindTitleType() { Title = AppResources.LDocument, TargetType = typeof(document_New) });
            lstCompanyCommunication.Add(new BindTitleType() { Title = AppResources.LOpinionPoll, TargetType = typeof(Opinion_Poll) });
            lstCompanyCommunication.Add(new BindTitleType() { Title = AppResources.LNewsLetter, TargetType = typeof(NewsLetter) });
            lstCompanyCommunication.Add(new BindTitleType() { Title = AppResources.LCareer, TargetType = typeof(Career_New) });


            lblEventlist_LABEL.Text = lstCompanyCommunication[0].Title;
            lblDocumentsr_LABEL.Text = lstCompanyCommunication[1].Title;
            lblOpinionPoll_LABEL.Text = lstCompanyCommunication[2].Title;
            lblNewsLetter_LABEL.Text = lstCompanyCommunication[3].Title;
            lblCareer_LABEL.Text = lstCompanyCommunication[4].Title;
            // For "ge", both the header and the item stack of Company Communication are hidden.
            if (App.pname == "ge")
            {
                HeaderStackCompanyCommunication.IsVisible = false;
                StackCompanyCommunication.IsVisible = false;

            }

            lblMiscellanous_LABEL.Text = AppResources.LMiscellaneous;

            // Two entries: 0 suggestion box, 1 award memo.
            List<BindTitleType> lstMiscellaneous = new List<BindTitleType>();

            lstMiscellaneous.Add(new BindTitleType() { Title = AppResources.LSuggestionBox, TargetType = typeof(SuggestionBox) });
            lstMiscellaneous.Add(new BindTitleType() { Title = AppResources.LAwardMemo, TargetType = typeof(AwardMemo) });


            lblSuggestionBox_LABEL.Text = lstMiscellaneous[0].Title;
            lblAwardMemo_LABEL.Text = lstMiscellaneous[1].Title;
            if (App.pname == "ge")
            {
                HeaderStackMiscellaneous.IsVisible = false;
                StackMiscellaneous.IsVisible = false;

            }

            lblNotification_LABEL.Text = AppResources.LNotification;
            lblGPSTracking_LABEL.Text = AppResources.TitleGPSTracker;
            // The notification header and its divider are shown only for the three named brands.
            if (App.pname == "ge" || App.pname == "lorrobex" || App.pname == "braleren")
            {
                HeaderStackNotification.IsVisible = true;
                Divider9.IsVisible = true;
            }

            // The Logout entry appears only when App.MyEmployeeId is not null at the time the menu
            // is built. Changing it later does not update this menu.
            if (App.MyEmployeeId != null)
            {
                HeaderStackLoginLogout.IsVisible = true;
                lblLoginLogout_LABEL.Text = AppResources.LLogout;

            }



            lblResourceBooking_LABEL.Text = AppResources.TitleResourceManagement;



            // Two entries: 0 booking form, 1 booked-resource status.
            List<BindTitleType> lstResourceBooking = new List<BindTitleType>();

            lstResourceBooking.Add(new BindTitleType() { Title = AppResources.LResourceBookingSubMenu, TargetType = typeof(ResourceBookingForm) });
            lstResourceBooking.Add(new BindTitleType() { Title = AppResources.LResourceBookedSubMenu, TargetType = typeof(BookedResources) });


            lblResourceBooking1_LABEL.Text = lstResourceBooking[0].Title;
            lblBookedResourceStatus_LABEL.Text = lstResourceBooking[1].Title;

            // For "ge" and "lorrobex", resource booking is hidden together with its divider.
            // "braleren" still shows it.
            if (App.pname == "ge" || App.pname == "lorrobex")
            {
                HeaderStackResourceBooking.IsVisible = false;
                StackResourceBooking.IsVisible = false;
                Divider5.IsVisible = false;

            }

            lblTravelManagementHeader_LABEL.Text = AppResources.LTravelManagementMainMenu;
            List<BindTitleType> listtravelmanagement = new List<BindTitleType>();

            // Unlike the other sections, these three titles are fixed English strings rather than
            // AppResources values, so they are not localized.
            listtravelmanagement.Add(new BindTitleType() { Title = "Travel Application", TargetType = typeof(TravelApplicationForm) });
            listtravelmanagement.Add(new BindTitleType() { Title = "Expense Application", TargetType = typeof(TravelExpenseList)});
            listtravelmanagement.Add(new BindTitleType() { Title = "Expense Statement PDF", TargetType = typeof(TravelExpenseStatementPdf)});


            lblTravelApplication_LABEL.Text = listtravelmanagement[0].Title;
            lblTravelExpense_LABEL.Text = listtravelmanagement[1].Title;
            lblExpenseStatementPdf_LABEL.Text = listtravelmanagement[2].Title;

            
            // Travel management, its item stack and divider are hidden for all three named brands,
            // so only other pname values show it.
            if (App.pname == "ge" || App.pname == "lorrobex" || App.pname == "braleren")
            {
                HeaderStackTravelManagement.IsVisible = false;
                StackTravelManagement.IsVisible = false;
                Divider6.IsVisible = false;

            }



            // Change password and favorite titles are set for every brand; no pname check in this
            // method hides them.
            lblChangePassword_LABEL.Text = AppResources.LChangePassword;
            lblFavorite_LABEL.Text = AppResources.TitleFavorite;
            LFaq_LABEL.Text = AppResources.LFaq;
            // Same three-brand check as travel management, here hiding the FAQ header and its
            // divider.
            if (App.pname == "ge" || App.pname == "lorrobex" || App.pname == "braleren")
            {
                HeaderStackFAQ.IsVisible = false;
                Divider12.IsVisible = false;
            }
        }
        #endregion BindText
    }
}
