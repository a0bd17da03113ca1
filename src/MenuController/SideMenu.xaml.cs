/*
 * Runs the app's side drawer. It builds the SQLite-backed repositories shared across the app,
 * attaches tap handlers to the menu's labels and arrow images, and replaces the detail area with a
 * new page when an entry is chosen. The constructor must call InitializeComponent before the
 * tap-wiring calls, because they reach into the masterPage controls. It then fills the static
 * repositories that OnAppearing, DeleteTables and other code share. Six collapsible sections act
 * as an accordion, tracked by one bool flag each: opening one closes the others, and tapping an
 * open header closes it. Leaf entries and sub-items close the drawer, recolor labels so that one
 * shows the highlight color, and swap Detail. Logout drops the cached tables and puts a login page
 * at the application root.
 */
using HRMS.Interface;
using HRMS.Login;
using HRMS.TableRepository;
using HRMS.View;
using HRMS.View.Attendance_PaySlip;
using HRMS.View.CompanyCommunication;
using HRMS.View.FAQ;
using HRMS.View.GPSTracking;
using HRMS.View.Braleren_CheckIn_Out;
using HRMS.View.Miscellaneous;
using HRMS.View.Notification;
using SQLite.Net;
using SQLite.Net.Async;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace HRMS.MenuController
{
	[XamlFilePath("MenuController\\SideMenu.xaml")]
	public partial class SideMenu : MasterDetailPage
	{
		#region Class objects
		/// <summary>
		/// These are static, so any code in the app reaches the same instances through SideMenu.
		/// They stay null until the first SideMenu constructor runs, and each later construction
		/// replaces them with new objects built on App._sqlitePlatform and App._dbpath. The static
		/// LogOut and DeleteTables methods read these fields. They therefore only work once a
		/// SideMenu has been built in the running process; otherwise the first DropTable call meets
		/// a null reference.
		/// </summary>
		public static LocationRepository repoLocation { get; set; }
		public static FavoriteRepository repoFavorite { get; set; }
		public static TravelModeRepository repoTravelMode { get; set; }
		public static LocalConvayanceRepository repoLocalConvayance { get; set; }
		public static LodgingExpenseRepository repoLodgingExpense { get; set; }
		public static MealExpenseRepository repoMealExpense { get; set; }
		public static PersonalConvayanceExpenseRepository repoPersonalExpense { get; set; }
		public static OtherExpenseRepository repoOtherExpense { get; set; }
		public static LeaveRepository repoLeave { get; set; }
		public static MisspunchRespository repoMissPunch { get; set; }
		public static LateEarlyRepository repoLateEarly { get; set; }
		public static CoffRepository repoCoff { get; set; }
		public static OdRepository repoOd { get; set; }
		public static TravelAppRepository repoTravelApp { get; set; }
		public static TravelFindRepository repoTravelFind { get; set; }
		public static VacancyRepository repoVacancy { get; set; }
		public static TimeSheetRecordRepository repoTimeSheetRecord { get; set; }
		public static NewsLettersRepository repoNewsLetter { get; set; }
		public static HolidayListRepository repoHolidays { get; set; }
		public static TravelExpenseListRepository repoTravelExpenseListRepository { get; set; }
		public static TravelApplicationListRepository repoTravelApplicationListRepository { get; set; }
		public static AttendanceDtlRepository repoAttendanceDtlRepository { get; set; }
		public static ApplicationApprovalRepository repoApplicationApprovalRepository { get; set; }
		public static AllApplicationStatusRepository repoAllApplicationStatusRepository { get; set; }
		public static ResourceManagementRepository repoResourceManagementRepository { get; set; }

		#endregion

		#region Private fields		

		/// <summary>
		/// Open or closed state of the six collapsible sections: attendance and payslip,
		/// application status, resource booking, travel management, miscellaneous and company
		/// communication. Each expand branch clears the other five, each leaf handler clears all
		/// six, and a collapse clears only its own. Starting from all false, at most one of the six
		/// is therefore true at any time.
		/// </summary>
		bool flagHome = false, flagAttendancePayslip = false, flagApplicaionStatus = false,
			 flagResourceBooking = false, flagtravelmanagement = false, flagMiscellaneous = false, flagCompanyCommunication = false;
		bool flagPayslip = false, flagAttendanceTable = false, flagAttendanceCalendar = false, flagMyProfile = false, flagNotification = false, flagLoguot = false;
		SQLiteAsyncConnection dbConn;
		#endregion

		/// <summary>
		/// FromNotification picks the first detail page. True opens ApplicationApproval directly;
		/// the default false lands on Home, the same page HomeTap_Tapped opens.
		/// </summary>
		public SideMenu(bool FromNotification = false)
		{
			// This must come first. It builds masterPage and the labels, images and stacks inside
			// it, and every CreateTap call below dereferences those controls.
			InitializeComponent();
			// Wires the top-level entries; the next six calls wire the sub-items inside each
			// collapsible section. Each of these methods must run only once per SideMenu. A second
			// call adds another recognizer to the same label, and one tap would then run the
			// handler twice, which for the accordion toggles would open and immediately close a
			// section.
			CreateSideMenuTitleHeaderTapEvent();
			CreateTapEventForAttendancePayslip();
			CreateTapEventForResourceBooking();
			CreateTapEventForApplicationStatus();
			CreateTapEventForCompanyCommunication();
			CreateTapEventForTravelManagement();
			CreateTapEventForMiscellaneous();
			// Whenever the drawer opens or closes, the keyboard service resolved through
			// DependencyService hides any soft keyboard that a detail page left open. The lambda
			// resolves the service on each change rather than caching it.
			this.IsPresentedChanged += (sender, e) =>
			DependencyService.Get<IKeyboardHelper>().HideKeyboard();

			//initialize repository object
			repoLocation = new LocationRepository(App._sqlitePlatform, App._dbpath);
			// Every repository gets the same platform object and database path from App, so all of
			// them work against one SQLite file. These assignments overwrite the static fields set
			// by any earlier SideMenu. The tables for most of these repositories are created later
			// in OnAppearing, not here.
			repoFavorite = new FavoriteRepository(App._sqlitePlatform, App._dbpath);
			repoTravelMode = new TravelModeRepository(App._sqlitePlatform, App._dbpath);
			repoLocalConvayance = new LocalConvayanceRepository(App._sqlitePlatform, App._dbpath);
			repoLodgingExpense = new LodgingExpenseRepository(App._sqlitePlatform, App._dbpath);
			repoMealExpense = new MealExpenseRepository(App._sqlitePlatform, App._dbpath);
			repoPersonalExpense = new PersonalConvayanceExpenseRepository(App._sqlitePlatform, App._dbpath);
			repoOtherExpense = new OtherExpenseRepository(App._sqlitePlatform, App._dbpath);
			repoLeave = new LeaveRepository(App._sqlitePlatform, App._dbpath);
			repoMissPunch = new MisspunchRespository(App._sqlitePlatform, App._dbpath);
			repoLateEarly = new LateEarlyRepository(App._sqlitePlatform, App._dbpath);
			repoCoff = new CoffRepository(App._sqlitePlatform, App._dbpath);
			repoOd = new OdRepository(App._sqlitePlatform, App._dbpath);
			repoTravelApp = new TravelAppRepository(App._sqlitePlatform, App._dbpath);
			repoTravelFind = new TravelFindRepository(App._sqlitePlatform, App._dbpath);
			repoTravelExpenseListRepository = new TravelExpenseListRepository(App._sqlitePlatform, App._dbpath);
			repoTravelApplicationListRepository = new TravelApplicationListRepository(App._sqlitePlatform, App._dbpath);
			repoTimeSheetRecord = new TimeSheetRecordRepository(App._sqlitePlatform, App._dbpath);
			repoNewsLetter = new NewsLettersRepository(App._sqlitePlatform, App._dbpath);
			repoVacancy = new VacancyRepository(App._sqlitePlatform, App._dbpath);
			repoHolidays = new HolidayListRepository(App._sqlitePlatform, App._dbpath);
			repoAttendanceDtlRepository = new AttendanceDtlRepository(App._sqlitePlatform, App._dbpath);
			repoApplicationApprovalRepository = new ApplicationApprovalRepository(App._sqlitePlatform, App._dbpath);
			repoAllApplicationStatusRepository = new AllApplicationStatusRepository(App._sqlitePlatform, App._dbpath);
			repoResourceManagementRepository = new ResourceManagementRepository(App._sqlitePlatform, App._dbpath);

			// Each branch wraps the start page in a NavigationPage, so it gets a navigation bar
			// and its own push stack inside the detail area.
			if (FromNotification)
			{
				Detail = new NavigationPage(new ApplicationApproval());
			}
			else
			{
				// Activator.CreateInstance(typeof(Home)) calls Home's public parameterless
				// constructor, which has the same effect as new Home(); the cast to Page is
				// checked at run time. Each menu handler below builds its page with this same
				// pattern.
				Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(Home)));
			}
		}
		/// <summary>
		/// This method is async void, so the framework does not wait for it. The base call runs
		/// first, then, when online, the token request, and the CreateTable calls only run after
		/// that request completes. If the token request throws, the method stops there and no table
		/// is created on that appearance.
		/// </summary>
		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// When offline, the token request is skipped and the method goes straight to creating
			// the tables.
			if (App.CheckInternetConnection())
			{
				// Awaited, so the table creation below waits for the platform token service to
				// finish.
				await DependencyService.Get<IGetTokenID>().GetTokenID();
			}
			// OnAppearing runs on every appearance of the drawer page, not only the first, so
			// these calls repeat each time SideMenu comes back on screen. They cover twenty of the
			// repositories and are the counterpart of the DropTable calls in DeleteTables.
			repoLocation.CreateLocationTrackTable();
			repoFavorite.CreateFavoriteTable();
			repoTravelMode.CreateTable();
			repoLocalConvayance.CreateTable();
			repoLodgingExpense.CreateTable();
			repoMealExpense.CreateTable();
			repoPersonalExpense.CreateTable();
			repoOtherExpense.CreateTable();
			repoTravelExpenseListRepository.CreateTable();
			repoLeave.CreateTable();
			repoMissPunch.CreateTable();
			repoLateEarly.CreateTable();
			repoCoff.CreateTable();
			repoOd.CreateTable();
			repoTravelApp.CreateTable();
			repoTravelFind.CreateTable();
			repoAttendanceDtlRepository.CreateTable();
			repoApplicationApprovalRepository.CreateTable();
			repoAllApplicationStatusRepository.CreateTable();
			repoResourceManagementRepository.CreateTable();
		}
		#region sidemenu event's methods
		/// <summary>
		/// Attaches one TapGestureRecognizer per top-level entry. Each collapsible section gets
		/// two: one on the header label and one on its arrow image. Both route to the same toggle
		/// method, so tapping either behaves the same way. Leaf entries get a single recognizer on
		/// their label.
		/// </summary>
		public void CreateSideMenuTitleHeaderTapEvent()
		{
			// Recognizer for Home. It is the only entry here whose handler resets everything and
			// opens the start page that the constructor normally shows.
			TapGestureRecognizer homeHeaderTap = new TapGestureRecognizer();
			homeHeaderTap.Tapped += new EventHandler(HomeTap_Tapped);
			masterPage.lblHomeHeader_LABEL.GestureRecognizers.Add(homeHeaderTap);

			TapGestureRecognizer attendancePayslipHeaderTap = new TapGestureRecognizer();
			attendancePayslipHeaderTap.Tapped += new EventHandler(AttendancePayslipTap_Tapped);
			masterPage.lblAttendancePaySlip_LABEL.GestureRecognizers.Add(attendancePayslipHeaderTap);

			// The arrow image gets its own recognizer because a tap on the image does not reach
			// the label's recognizer. Each section repeats this label-plus-image pairing.
			TapGestureRecognizer lblimglblAttendancePayslipHeaderTap = new TapGestureRecognizer();
			lblimglblAttendancePayslipHeaderTap.Tapped += new EventHandler(ImgAttendancePayslipTap_Tapped);
			masterPage.ImgAttendancePaySlip_IMAGE.GestureRecognizers.Add(lblimglblAttendancePayslipHeaderTap);

			TapGestureRecognizer myProfileHeaderTap = new TapGestureRecognizer();
			myProfileHeaderTap.Tapped += new EventHandler(MyProfileTap_Tapped);
			masterPage.lblMyProfile_LABEL.GestureRecognizers.Add(myProfileHeaderTap);

			TapGestureRecognizer applicationStatusHeaderTap = new TapGestureRecognizer();
			applicationStatusHeaderTap.Tapped += new EventHandler(ApplicationStatusTap_Tapped);
			masterPage.lblApplicationStatus_LABEL.GestureRecognizers.Add(applicationStatusHeaderTap);

			TapGestureRecognizer lblimgApplicationStatusHeaderTap = new TapGestureRecognizer();
			lblimgApplicationStatusHeaderTap.Tapped += new EventHandler(ImgApplicationStatus_Tapped);
			masterPage.ImgApplicationStatus_IMAGE.GestureRecognizers.Add(lblimgApplicationStatusHeaderTap);

			TapGestureRecognizer resourceBookingHeaderTap = new TapGestureRecognizer();
			resourceBookingHeaderTap.Tapped += new EventHandler(ResourceBookingTap_Tapped);
			masterPage.lblResourceBooking_LABEL.GestureRecognizers.Add(resourceBookingHeaderTap);

			TapGestureRecognizer lblimgresourceBookingHeaderTap = new TapGestureRecognizer();
			lblimgresourceBookingHeaderTap.Tapped += new EventHandler(ImgResourceBooking_Tapped);
			masterPage.ImgResourceBooking_IMAGE.GestureRecognizers.Add(lblimgresourceBookingHeaderTap);

			TapGestureRecognizer travelManagementHeaderTap = new TapGestureRecognizer();
			travelManagementHeaderTap.Tapped += new EventHandler(TravelManagementTap_Tapped);
			masterPage.lblTravelManagementHeader_LABEL.GestureRecognizers.Add(travelManagementHeaderTap);

			TapGestureRecognizer lblimgtravelManagementHeaderTap = new TapGestureRecognizer();
			lblimgtravelManagementHeaderTap.Tapped += new EventHandler(ImgTravelManagement_Tapped);
			masterPage.ImgTravelManagement_IMAGE.GestureRecognizers.Add(lblimgtravelManagementHeaderTap);

			TapGestureRecognizer companyCommunicationHeaderTap = new TapGestureRecognizer();
			companyCommunicationHeaderTap.Tapped += new EventHandler(CompanyCommunicationTap_Tapped);
			masterPage.lblCompanyCommunicationHeader_LABEL.GestureRecognizers.Add(companyCommunicationHeaderTap);

			TapGestureRecognizer lblimgcompanyCommunicationHeaderTap = new TapGestureRecognizer();
			lblimgcompanyCommunicationHeaderTap.Tapped += new EventHandler(ImgComanyCommunication_Tapped);
			masterPage.ImgCompanyCommunication_IMAGE.GestureRecognizers.Add(lblimgcompanyCommunicationHeaderTap);

			TapGestureRecognizer miscellaneousHeaderTap = new TapGestureRecognizer();
			miscellaneousHeaderTap.Tapped += new EventHandler(MiscellaneousTap_Tapped);
			masterPage.lblMiscellanous_LABEL.GestureRecognizers.Add(miscellaneousHeaderTap);

			TapGestureRecognizer lblimgmiscellaneousHeaderTap = new TapGestureRecognizer();
			lblimgmiscellaneousHeaderTap.Tapped += new EventHandler(ImgMiscellaneous_Tapped);
			masterPage.ImgMiscellaneous_IMAGE.GestureRecognizers.Add(lblimgmiscellaneousHeaderTap);



			// Notifications, GPS tracking and favorites, like the profile entry above, open a page
			// directly instead of expanding a section.
			TapGestureRecognizer NotificationTap = new TapGestureRecognizer();
			NotificationTap.Tapped += new EventHandler(NotificationTap_Tapped);
			masterPage.lblNotification_LABEL.GestureRecognizers.Add(NotificationTap);

			TapGestureRecognizer GPSTrackingTap = new TapGestureRecognizer();
			GPSTrackingTap.Tapped += new EventHandler(GPSTrackingTap_Tapped);
			masterPage.lblGPSTracking_LABEL.GestureRecognizers.Add(GPSTrackingTap);

			
			TapGestureRecognizer FavoriteTap = new TapGestureRecognizer();
			FavoriteTap.Tapped += new EventHandler(FavoriteTap_Tapped);
			masterPage.lblFavorite_LABEL.GestureRecognizers.Add(FavoriteTap);


			// Logout does not act on the first tap; its handler asks for confirmation before
			// anything is removed.
			TapGestureRecognizer logoutHeaderTap = new TapGestureRecognizer();
			logoutHeaderTap.Tapped += new EventHandler(LogoutTap_Tapped);
			masterPage.lblLoginLogout_LABEL.GestureRecognizers.Add(logoutHeaderTap);

			// Change password and FAQ are leaf entries; their handlers follow the same
			// reset-then-navigate steps as Home.
			TapGestureRecognizer ChangePasswordHeaderTap = new TapGestureRecognizer();
			ChangePasswordHeaderTap.Tapped += new EventHandler(ChangePasswordTap_Tapped);
			masterPage.lblChangePassword_LABEL.GestureRecognizers.Add(ChangePasswordHeaderTap);

			TapGestureRecognizer FAQHeaderTap = new TapGestureRecognizer();
			FAQHeaderTap.Tapped += new EventHandler(FAQTap_Tapped);
			masterPage.LFaq_LABEL.GestureRecognizers.Add(FAQHeaderTap);

		}
		/// <summary>
		/// Leaf pattern, repeated by the profile, notification, GPS tracking, favorite, change
		/// password and FAQ handlers: close the drawer, clear all six section flags, point every
		/// arrow back to the collapsed image, blacken the top-level labels, highlight this entry,
		/// hide every section stack, then replace Detail. Replacing Detail with a new
		/// NavigationPage discards any pages the user had pushed in the old detail.
		/// </summary>
		private void HomeTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			// ChangeMenuItemColor must run before the highlight line below, because it also sets
			// this label back to black.
			ChangeMenuItemColor();
			// This hex value is the highlight color used throughout this class to mark the
			// selected entry.
			masterPage.lblHomeHeader_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			// A new Home instance is built on every tap, so the start page never keeps state from
			// an earlier visit.
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(Home)));
		}
		/// <summary>
		/// Accordion toggle for the attendance and payslip section. Example: with every flag false,
		/// a tap takes the first branch, sets this flag, points the arrow down and shows
		/// StackAttendancePaySlip while hiding the other five stacks. A second tap finds the flag
		/// true and collapses only this section. If application status was open, the first branch
		/// also clears its flag and hides its stack. The drawer stays open in both branches and
		/// Detail is left as it was.
		/// </summary>
		private void AttendancePaySlipTapEvent_Method()
		{
			if (!flagAttendancePayslip)
			{
				flagAttendancePayslip = true;
				flagApplicaionStatus = false;
				flagResourceBooking = false;
				flagtravelmanagement = false;
				flagMiscellaneous = false;
				flagCompanyCommunication = false;
				// Only this section's arrow shows the down image; the other five are forced back
				// to the collapsed image, whichever of them was open.
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow_down.png";
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
				// Blackens the top-level labels, including a section header highlighted earlier,
				// before this header is highlighted.
				ChangeMenuItemColor();
				masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.FromHex("#f15a23");
				// Expanding resets all ten sub-item labels of this section to black, so a
				// highlight left from an earlier visit is cleared even if that page is still in
				// Detail.
				masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
				masterPage.lblPayslip_LABEL.TextColor = Color.Black;
				masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
				masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
				masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
				masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
				masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
				masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
				masterPage.lblGenCheckIO_LABEL.TextColor = Color.Black;
				masterPage.lblGenCheckIOStatus_LABEL.TextColor = Color.Black;
				masterPage.StackAttendancePaySlip_STACK.IsVisible = true;
				masterPage.StackApplicationStatus_STACK.IsVisible = false;
				masterPage.StackCompanyCommunication_STACK.IsVisible = false;
				masterPage.StackMiscellaneous_STACK.IsVisible = false;
				masterPage.StackResourceBooking_STACK.IsVisible = false;
				masterPage.StackTravelManagement_STACK.IsVisible = false;
			}
			else
			{
				// Collapse touches only this section's flag, header label, arrow and stack; the
				// other sections are already closed because of the flag rule.
				flagAttendancePayslip = false;
				masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
				masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			}
		}
		/// <summary>
		/// The image and label handlers both call the one toggle method, so state changes live in
		/// one place per section.
		/// </summary>
		private void ImgAttendancePayslipTap_Tapped(object sender, EventArgs e)
		{
			AttendancePaySlipTapEvent_Method();
		}
		private void AttendancePayslipTap_Tapped(object sender, EventArgs e)
		{
			AttendancePaySlipTapEvent_Method();
		}
		/// <summary>
		/// Leaf handler for the profile page; the steps match HomeTap_Tapped, with this label
		/// highlighted and MyProfile placed in Detail.
		/// </summary>
		private void MyProfileTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			ChangeMenuItemColor();
			masterPage.lblMyProfile_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(MyProfile)));
		}
		/// <summary>
		/// Accordion toggle for application status, built like the attendance toggle. Expanding
		/// resets its three sub-items (forms, status, approval) to black; collapsing touches only
		/// this section.
		/// </summary>
		private void ApplicationStatusTapEvent_Method()
		{
			if (!flagApplicaionStatus)
			{
				flagApplicaionStatus = true;
				flagAttendancePayslip = false;
				flagResourceBooking = false;
				flagtravelmanagement = false;
				flagMiscellaneous = false;
				flagCompanyCommunication = false;
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow_down.png";
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
				ChangeMenuItemColor();
				masterPage.lblApplicationStatus_LABEL.TextColor = Color.FromHex("#f15a23");
				masterPage.lblApplication_LABEL.TextColor = Color.Black;
				masterPage.lblStatus_LABEL.TextColor = Color.Black;
				masterPage.lblApplicationApproval_LABEL.TextColor = Color.Black;
				masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
				masterPage.StackApplicationStatus_STACK.IsVisible = true;
				masterPage.StackCompanyCommunication_STACK.IsVisible = false;
				masterPage.StackMiscellaneous_STACK.IsVisible = false;
				masterPage.StackResourceBooking_STACK.IsVisible = false;
				masterPage.StackTravelManagement_STACK.IsVisible = false;
			}
			else
			{
				flagApplicaionStatus = false;
				masterPage.lblApplicationStatus_LABEL.TextColor = Color.Black;
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
				masterPage.StackApplicationStatus_STACK.IsVisible = false;
			}
		}
		/// <summary>
		/// Header label and arrow image both call ApplicationStatusTapEvent_Method, so either tap
		/// opens or closes the section.
		/// </summary>
		private void ApplicationStatusTap_Tapped(object sender, EventArgs e)
		{
			ApplicationStatusTapEvent_Method();
		}
		private void ImgApplicationStatus_Tapped(object sender, EventArgs e)
		{
			ApplicationStatusTapEvent_Method();
		}
		/// <summary>
		/// Accordion toggle for resource booking. Expanding highlights the header and resets its
		/// two sub-items, booked-resource status and the booking form, to black.
		/// </summary>
		private void ResourceBookingTapEvent_Method()
		{
			if (!flagResourceBooking)
			{
				flagResourceBooking = true;
				flagAttendancePayslip = false;
				flagApplicaionStatus = false;
				flagtravelmanagement = false;
				flagMiscellaneous = false;
				flagCompanyCommunication = false;
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow_down.png";
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
				ChangeMenuItemColor();
				masterPage.lblResourceBooking_LABEL.TextColor = Color.FromHex("#f15a23");
				masterPage.lblBookedResourceStatus_LABEL.TextColor = Color.Black;
				masterPage.lblResourceBooking1_LABEL.TextColor = Color.Black;
				masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
				masterPage.StackApplicationStatus_STACK.IsVisible = false;
				masterPage.StackCompanyCommunication_STACK.IsVisible = false;
				masterPage.StackMiscellaneous_STACK.IsVisible = false;
				masterPage.StackResourceBooking_STACK.IsVisible = true;
				masterPage.StackTravelManagement_STACK.IsVisible = false;
			}
			else
			{
				flagResourceBooking = false;
				masterPage.lblResourceBooking_LABEL.TextColor = Color.Black;
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
				masterPage.StackResourceBooking_STACK.IsVisible = false;
			}
		}
		/// <summary>
		/// Header handler for the resource booking section. It is distinct from
		/// ResourceBookingTap_Tapped1, which opens the booking form.
		/// </summary>
		private void ResourceBookingTap_Tapped(object sender, EventArgs e)
		{
			ResourceBookingTapEvent_Method();
		}
		private void ImgResourceBooking_Tapped(object sender, EventArgs e)
		{
			ResourceBookingTapEvent_Method();
		}
		/// <summary>
		/// Accordion toggle for travel management. Expanding resets the application, expense and
		/// PDF-statement sub-items and highlights the header. Resetting lblTravelApplication before
		/// the header highlight has no effect on the result, since they are different labels.
		/// </summary>
		private void TravelManagementTapEvent_Method()
		{
			if (!flagtravelmanagement)
			{
				flagtravelmanagement = true;
				flagAttendancePayslip = false;
				flagApplicaionStatus = false;
				flagResourceBooking = false;
				flagMiscellaneous = false;
				flagCompanyCommunication = false;
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow_down.png";
				ChangeMenuItemColor();
				masterPage.lblTravelApplication_LABEL.TextColor = Color.Black;
				masterPage.lblTravelManagementHeader_LABEL.TextColor = Color.FromHex("#f15a23");
				masterPage.lblTravelExpense_LABEL.TextColor = Color.Black;
				masterPage.lblExpenseStatementPdf_LABEL.TextColor = Color.Black;
				masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
				masterPage.StackApplicationStatus_STACK.IsVisible = false;
				masterPage.StackCompanyCommunication_STACK.IsVisible = false;
				masterPage.StackMiscellaneous_STACK.IsVisible = false;
				masterPage.StackResourceBooking_STACK.IsVisible = false;
				masterPage.StackTravelManagement_STACK.IsVisible = true;
			}
			else
			{
				flagtravelmanagement = false;
				masterPage.lblTravelManagementHeader_LABEL.TextColor = Color.Black;
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
				masterPage.StackTravelManagement_STACK.IsVisible = false;
			}
		}
		private void TravelManagementTap_Tapped(object sender, EventArgs e)
		{
			TravelManagementTapEvent_Method();
		}
		private void ImgTravelManagement_Tapped(object sender, EventArgs e)
		{
			TravelManagementTapEvent_Method();
		}
		/// <summary>
		/// Accordion toggle for company communication. Expanding resets its five sub-items (events,
		/// documents, opinion poll, newsletter, career) to black.
		/// </summary>
		private void CompanyCommunicationTapEvent_Method()
		{
			if (!flagCompanyCommunication)
			{
				flagCompanyCommunication = true;
				flagAttendancePayslip = false;
				flagApplicaionStatus = false;
				flagResourceBooking = false;
				flagMiscellaneous = false;
				flagtravelmanagement = false;
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow_down.png";
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
				ChangeMenuItemColor();
				masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.FromHex("#f15a23");
				masterPage.lblEventlist_LABEL.TextColor = Color.Black;
				masterPage.lblDocumentsr_LABEL.TextColor = Color.Black;
				masterPage.lblOpinionPoll_LABEL.TextColor = Color.Black;
				masterPage.lblNewsLetter_LABEL.TextColor = Color.Black;
				masterPage.lblCareer_LABEL.TextColor = Color.Black;
				masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
				masterPage.StackApplicationStatus_STACK.IsVisible = false;
				masterPage.StackCompanyCommunication_STACK.IsVisible = true;
				masterPage.StackMiscellaneous_STACK.IsVisible = false;
				masterPage.StackResourceBooking_STACK.IsVisible = false;
				masterPage.StackTravelManagement_STACK.IsVisible = false;
			}
			else
			{
				flagCompanyCommunication = false;
				masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
				masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			}
		}
		private void CompanyCommunicationTap_Tapped(object sender, EventArgs e)
		{
			CompanyCommunicationTapEvent_Method();
		}
		private void ImgComanyCommunication_Tapped(object sender, EventArgs e)
		{
			CompanyCommunicationTapEvent_Method();
		}
		/// <summary>
		/// Accordion toggle for the miscellaneous section. Expanding resets its two sub-items, the
		/// suggestion box and award memo, to black.
		/// </summary>
		private void MiscellaneousTapEvent_Method()
		{
			if (!flagMiscellaneous)
			{
				flagMiscellaneous = true;
				flagAttendancePayslip = false;
				flagApplicaionStatus = false;
				flagResourceBooking = false;
				flagCompanyCommunication = false;
				flagtravelmanagement = false;
				masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow_down.png";
				masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
				masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
				ChangeMenuItemColor();
				masterPage.lblMiscellanous_LABEL.TextColor = Color.FromHex("#f15a23");
				masterPage.lblSuggestionBox_LABEL.TextColor = Color.Black;
				masterPage.lblAwardMemo_LABEL.TextColor = Color.Black;
				masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
				masterPage.StackApplicationStatus_STACK.IsVisible = false;
				masterPage.StackCompanyCommunication_STACK.IsVisible = false;
				masterPage.StackMiscellaneous_STACK.IsVisible = true;
				masterPage.StackResourceBooking_STACK.IsVisible = false;
				masterPage.StackTravelManagement_STACK.IsVisible = false;
			}
			else
			{
				flagMiscellaneous = false;
				masterPage.lblMiscellanous_LABEL.TextColor = Color.Black;
				masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
				masterPage.StackMiscellaneous_STACK.IsVisible = false;
			}
		}
		private void MiscellaneousTap_Tapped(object sender, EventArgs e)
		{
			MiscellaneousTapEvent_Method();
		}
		private void ImgMiscellaneous_Tapped(object sender, EventArgs e)
		{
			MiscellaneousTapEvent_Method();
		}
		/// <summary>
		/// Leaf handler for notifications, following the HomeTap_Tapped steps. It places
		/// NotificationMainPage in Detail.
		/// </summary>
		private void NotificationTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			ChangeMenuItemColor();
			masterPage.lblNotification_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(NotificationMainPage)));
		}
		/// <summary>
		/// Leaf handler with no highlight step. ChangeMenuItemColor does not reset
		/// lblGPSTracking_LABEL, so that label keeps whatever color it already had, and the labels
		/// that method resets all end up black.
		/// </summary>
		private void GPSTrackingTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			ChangeMenuItemColor();
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(GPSTracker)));
		}

        /// <summary>
        /// Leaf handler for favorites. Here the highlight comes after the stacks are hidden rather
        /// than before; the result is the same, because those steps touch different controls.
        /// </summary>
        private void FavoriteTap_Tapped(object sender, EventArgs e)
        {
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			ChangeMenuItemColor();
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			masterPage.lblFavorite_LABEL.TextColor = Color.FromHex("#f15a23");
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(FavoritePage)));
			

		}

        /// <summary>
        /// Resets the thirteen top-level labels to black: the six section headers plus home,
        /// profile, change password, logout, notifications, favorites and FAQ. Sub-item labels are
        /// not touched here; the section toggles and sub-item handlers reset those. Callers
        /// highlight one label right after this returns.
        /// </summary>
        private void ChangeMenuItemColor()
		{
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblHomeHeader_LABEL.TextColor = Color.Black;
			masterPage.lblApplicationStatus_LABEL.TextColor = Color.Black;
			masterPage.lblResourceBooking_LABEL.TextColor = Color.Black;
			masterPage.lblTravelManagementHeader_LABEL.TextColor = Color.Black;
			masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
			masterPage.lblMiscellanous_LABEL.TextColor = Color.Black;
			masterPage.lblMyProfile_LABEL.TextColor = Color.Black;
			masterPage.lblChangePassword_LABEL.TextColor = Color.Black;
			masterPage.lblLoginLogout_LABEL.TextColor = Color.Black;
			masterPage.lblNotification_LABEL.TextColor = Color.Black;
			masterPage.lblFavorite_LABEL.TextColor = Color.Black;
			masterPage.LFaq_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Leaf handler for changing the password, with the same reset-then-navigate steps as
		/// HomeTap_Tapped.
		/// </summary>
		private void ChangePasswordTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			ChangeMenuItemColor();
			masterPage.lblChangePassword_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(ChangePassword)));
		}
		/// <summary>
		/// The drawer is closed before the confirmation dialog is awaited. DisplayAlert returns
		/// true for the accept button (LYes) and false for the cancel button (LNo).
		/// </summary>
		private async void LogoutTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			var isAnswer = await this.DisplayAlert(AppResources.LAlertTitleLogout, AppResources.LAlertMessageLogout, AppResources.LYes, AppResources.LNo);
			// Declining leaves the session, tables and Detail as they were; only the drawer has
			// closed.
			if (isAnswer)
			{
				LogOut();
			}
		}
		// Ends the session: the cached tables go and the login page shows (also MenuMasterScreen's Logout entry).
		internal static void LogOut()
		{
			// Tables are dropped before the page swap. DeleteTables reads the static repositories,
			// so a SideMenu must have been built earlier in this process.
			DeleteTables();
			// Clears App's login flag before the login page is shown.
			App.IsLoginSuccessfull = false;
			// Replacing the application's MainPage takes this SideMenu and its detail stack off
			// screen. The login page gets its own NavigationPage root.
			Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage());
		}
		/// <summary>
		/// Drops the table behind each of the twenty-five static repositories and also resets App's
		/// storage table. OnAppearing creates tables for twenty of these repositories, so after a
		/// later appearance those twenty exist again; the rest stay absent until something else
		/// creates them.
		/// </summary>
		private static void DeleteTables()
		{
			repoCoff.DropTable();
			repoOd.DropTable();
			repoLeave.DropTable();
			repoMissPunch.DropTable();
			repoLateEarly.DropTable();
			repoTravelApp.DropTable();
			repoTravelFind.DropTable();
			repoTravelMode.DropTable();
			repoLocalConvayance.DropTable();
			repoLodgingExpense.DropTable();
			repoMealExpense.DropTable();
			repoPersonalExpense.DropTable();
			repoOtherExpense.DropTable();
			repoTimeSheetRecord.DropTable();
			repoVacancy.DropTable();
			repoNewsLetter.DropTable();
			repoHolidays.DropTable();
			repoTravelExpenseListRepository.DropTable();
			repoTravelApplicationListRepository.DropTable();
			// App's storage table is dropped and then created again at once, so that table exists
			// when logout finishes while the other tables are gone.
			App.repoStorage.DropTable();
			App.repoStorage.CreateStorageTable();
			repoFavorite.DropTable();
			repoLocation.DropTable();
			repoAttendanceDtlRepository.DropTable();
			repoApplicationApprovalRepository.DropTable();
			repoAllApplicationStatusRepository.DropTable();
			repoResourceManagementRepository.DropTable();
		}
		#endregion
		#region sidemenu2 event's methods
		/// <summary>
		/// Wires the ten sub-items of the attendance and payslip section, one recognizer per label.
		/// Like the other CreateTapEventFor methods, it runs once from the constructor.
		/// </summary>
		public void CreateTapEventForAttendancePayslip()
		{
			TapGestureRecognizer PayslipTap = new TapGestureRecognizer();
			PayslipTap.Tapped += new EventHandler(PayslipTap_Tapped);
			masterPage.lblPayslip_LABEL.GestureRecognizers.Add(PayslipTap);
			TapGestureRecognizer AttendanceTableTap = new TapGestureRecognizer();
			AttendanceTableTap.Tapped += new EventHandler(AttendanceTableTap_Tapped);
			masterPage.lblAttendanceTable_LABEL.GestureRecognizers.Add(AttendanceTableTap);
			TapGestureRecognizer AttendanceCalendarTap = new TapGestureRecognizer();
			AttendanceCalendarTap.Tapped += new EventHandler(AttendanceCalendarTap_Tapped);
			masterPage.lblAttendanceCalendar_LABEL.GestureRecognizers.Add(AttendanceCalendarTap);
			TapGestureRecognizer TimesheetEntryTap = new TapGestureRecognizer();
			TimesheetEntryTap.Tapped += new EventHandler(TimeSheetEntryTap_Tapped);
			masterPage.lblTimesheetEntry_LABEL.GestureRecognizers.Add(TimesheetEntryTap);
			TapGestureRecognizer TimesheetReportTap = new TapGestureRecognizer();
			TimesheetReportTap.Tapped += new EventHandler(TimeSheetReportTap_Tapped);
			masterPage.lblTimesheetReport_LABEL.GestureRecognizers.Add(TimesheetReportTap);
			TapGestureRecognizer HolidayListTap = new TapGestureRecognizer();
			HolidayListTap.Tapped += new EventHandler(HolidayListTap_Tapped);
			masterPage.lblHolidayList_LABEL.GestureRecognizers.Add(HolidayListTap);
			TapGestureRecognizer OdcheckinoutTap = new TapGestureRecognizer();
			OdcheckinoutTap.Tapped += new EventHandler(OdcheckinoutTap_Tapped);
			masterPage.lblCheckIO_LABEL.GestureRecognizers.Add(OdcheckinoutTap);
			TapGestureRecognizer OdcheckinoutStatusTap = new TapGestureRecognizer();
			OdcheckinoutStatusTap.Tapped += new EventHandler(OdcheckinoutStatusTap_Tapped);
			masterPage.lblCheckIOStatus_LABEL.GestureRecognizers.Add(OdcheckinoutStatusTap);
			TapGestureRecognizer OdGencheckinoutTap = new TapGestureRecognizer();
			OdGencheckinoutTap.Tapped += new EventHandler(OdGencheckinoutTap_Tapped);
			masterPage.lblGenCheckIO_LABEL.GestureRecognizers.Add(OdGencheckinoutTap);
			TapGestureRecognizer OdGencheckinoutStatusTap = new TapGestureRecognizer();
			OdGencheckinoutStatusTap.Tapped += new EventHandler(OdGencheckinoutStatusTap_Tapped);
			masterPage.lblGenCheckIOStatus_LABEL.GestureRecognizers.Add(OdGencheckinoutStatusTap);
		}
		/// <summary>
		/// Sub-item pattern: close the drawer, swap Detail, blacken the section header, highlight
		/// this label and blacken some or all of its siblings. No section flag, arrow or stack is
		/// changed, so the section is still expanded the next time the drawer opens.
		/// </summary>
		private void OdGencheckinoutTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(BralerenCheckInOut)));
			// The section header goes back to black, so that among these labels only the chosen
			// sub-item shows the highlight color.
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblGenCheckIO_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblGenCheckIOStatus_LABEL.TextColor = Color.Black;
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
		}
		private void OdGencheckinoutStatusTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(BralerenCheckInOut_Status)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblGenCheckIOStatus_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblGenCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens CheckInOut and highlights its label, resetting the status partner and the other
		/// attendance sub-items it lists.
		/// </summary>
		private void OdcheckinoutTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(CheckInOut)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Status counterpart of the check-in/out entry; it opens CheckInOut_Status.
		/// </summary>
		private void OdcheckinoutStatusTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(CheckInOut_Status)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens the holiday list and highlights its label. A new attendance sub-item has to be
		/// added both to the blacken lists of the sibling handlers like this one and to the
		/// section's expand branch.
		/// </summary>
		private void HolidayListTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(HolidayList)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens TimeSheetRecord_New from the timesheet report label.
		/// </summary>
		private void TimeSheetReportTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(TimeSheetRecord_New)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens TimeSheetEntryForm and marks the entry label as selected.
		/// </summary>
		private void TimeSheetEntryTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(TimeSheetEntryForm)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens Payslip and marks its label as selected.
		/// </summary>
		private void PayslipTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(Payslip)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblPayslip_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens AttendanceTable_New and marks its label as selected.
		/// </summary>
		private void AttendanceTableTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(AttendanceTable_New)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens AttendanceCalendar and marks its label as selected.
		/// </summary>
		private void AttendanceCalendarTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(AttendanceCalendar)));
			masterPage.lblAttendancePaySlip_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceCalendar_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblPayslip_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetEntry_LABEL.TextColor = Color.Black;
			masterPage.lblAttendanceTable_LABEL.TextColor = Color.Black;
			masterPage.lblTimesheetReport_LABEL.TextColor = Color.Black;
			masterPage.lblHolidayList_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIO_LABEL.TextColor = Color.Black;
			masterPage.lblCheckIOStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Wires the status, application and approval sub-items of the application status section.
		/// </summary>
		public void CreateTapEventForApplicationStatus()
		{
			TapGestureRecognizer StatusTap = new TapGestureRecognizer();
			StatusTap.Tapped += new EventHandler(StatusTapped_Tapped);
			masterPage.lblStatus_LABEL.GestureRecognizers.Add(StatusTap);
			TapGestureRecognizer ApplicationTap = new TapGestureRecognizer();
			ApplicationTap.Tapped += new EventHandler(ApplicationTap_Tapped);
			masterPage.lblApplication_LABEL.GestureRecognizers.Add(ApplicationTap);
			TapGestureRecognizer ApplicationApprovalTap = new TapGestureRecognizer();
			ApplicationApprovalTap.Tapped += new EventHandler(ApplicationApprovalTap_Tapped);
			masterPage.lblApplicationApproval_LABEL.GestureRecognizers.Add(ApplicationApprovalTap);
		}
		/// <summary>
		/// ApplicationApproval is also what the constructor opens when FromNotification is true.
		/// Reached from the menu, its label is highlighted as well.
		/// </summary>
		private void ApplicationApprovalTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(ApplicationApproval)));
			masterPage.lblApplicationStatus_LABEL.TextColor = Color.Black;
			masterPage.lblApplicationApproval_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblStatus_LABEL.TextColor = Color.Black;
			masterPage.lblApplication_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens ApplicationForms and marks the application sub-item as selected.
		/// </summary>
		private void ApplicationTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(ApplicationForms)));
			masterPage.lblApplicationStatus_LABEL.TextColor = Color.Black;
			masterPage.lblApplication_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblStatus_LABEL.TextColor = Color.Black;
			masterPage.lblApplicationApproval_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens ApplicationStatus and marks the status sub-item as selected, blackening the
		/// section header.
		/// </summary>
		private void StatusTapped_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(ApplicationStatus)));
			masterPage.lblApplicationStatus_LABEL.TextColor = Color.Black;
			masterPage.lblStatus_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblApplication_LABEL.TextColor = Color.Black;
			masterPage.lblApplicationApproval_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Wires the five company communication sub-items: events, documents, opinion poll,
		/// newsletter and career.
		/// </summary>
		public void CreateTapEventForCompanyCommunication()
		{
			TapGestureRecognizer EventTap = new TapGestureRecognizer();
			EventTap.Tapped += new EventHandler(EventTap_Tapped);
			masterPage.lblEventlist_LABEL.GestureRecognizers.Add(EventTap);
			TapGestureRecognizer DocumentTap = new TapGestureRecognizer();
			DocumentTap.Tapped += new EventHandler(DocumentTap_Tapped);
			masterPage.lblDocumentsr_LABEL.GestureRecognizers.Add(DocumentTap);
			TapGestureRecognizer OpinionpollTap = new TapGestureRecognizer();
			OpinionpollTap.Tapped += new EventHandler(OpinionpollTap_Tapped);
			masterPage.lblOpinionPoll_LABEL.GestureRecognizers.Add(OpinionpollTap);
			TapGestureRecognizer NewLetterTap = new TapGestureRecognizer();
			NewLetterTap.Tapped += new EventHandler(NewLetterTap_Tapped);
			masterPage.lblNewsLetter_LABEL.GestureRecognizers.Add(NewLetterTap);
			TapGestureRecognizer CarrerTap = new TapGestureRecognizer();
			CarrerTap.Tapped += new EventHandler(CarrerTap_Tapped);
			masterPage.lblCareer_LABEL.GestureRecognizers.Add(CarrerTap);
		}
		/// <summary>
		/// Opens Career_New; each handler in this group blackens the header and the other four
		/// sub-items.
		/// </summary>
		private void CarrerTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(Career_New)));
			masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
			masterPage.lblCareer_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblEventlist_LABEL.TextColor = Color.Black;
			masterPage.lblDocumentsr_LABEL.TextColor = Color.Black;
			masterPage.lblOpinionPoll_LABEL.TextColor = Color.Black;
			masterPage.lblNewsLetter_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens the NewsLetter page.
		/// </summary>
		private void NewLetterTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(NewsLetter)));
			masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
			masterPage.lblNewsLetter_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblEventlist_LABEL.TextColor = Color.Black;
			masterPage.lblDocumentsr_LABEL.TextColor = Color.Black;
			masterPage.lblOpinionPoll_LABEL.TextColor = Color.Black;
			masterPage.lblCareer_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens the Opinion_Poll page.
		/// </summary>
		private void OpinionpollTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(Opinion_Poll)));
			masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
			masterPage.lblOpinionPoll_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblEventlist_LABEL.TextColor = Color.Black;
			masterPage.lblDocumentsr_LABEL.TextColor = Color.Black;
			masterPage.lblCareer_LABEL.TextColor = Color.Black;
			masterPage.lblNewsLetter_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens document_New from the documents label.
		/// </summary>
		private void DocumentTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(document_New)));
			masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
			masterPage.lblDocumentsr_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblEventlist_LABEL.TextColor = Color.Black;
			masterPage.lblCareer_LABEL.TextColor = Color.Black;
			masterPage.lblOpinionPoll_LABEL.TextColor = Color.Black;
			masterPage.lblNewsLetter_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens ListOfEvent_New from the event list label.
		/// </summary>
		private void EventTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(ListOfEvent_New)));
			masterPage.lblCompanyCommunicationHeader_LABEL.TextColor = Color.Black;
			masterPage.lblEventlist_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblCareer_LABEL.TextColor = Color.Black;
			masterPage.lblDocumentsr_LABEL.TextColor = Color.Black;
			masterPage.lblOpinionPoll_LABEL.TextColor = Color.Black;
			masterPage.lblNewsLetter_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Wires the two resource booking sub-items. The form label uses
		/// ResourceBookingTap_Tapped1, not the header toggle ResourceBookingTap_Tapped; the names
		/// differ only by the suffix, and using the other one would turn this sub-item into a
		/// second section toggle.
		/// </summary>
		public void CreateTapEventForResourceBooking()
		{
			TapGestureRecognizer ResourceBookingTap = new TapGestureRecognizer();
			ResourceBookingTap.Tapped += new EventHandler(ResourceBookingTap_Tapped1);
			masterPage.lblResourceBooking1_LABEL.GestureRecognizers.Add(ResourceBookingTap);
			TapGestureRecognizer BookedResourceStatus = new TapGestureRecognizer();
			BookedResourceStatus.Tapped += new EventHandler(BookedResourceStatus_Tapped);
			masterPage.lblBookedResourceStatus_LABEL.GestureRecognizers.Add(BookedResourceStatus);
		}
		/// <summary>
		/// Opens BookedResources and highlights the status sub-item.
		/// </summary>
		private void BookedResourceStatus_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(BookedResources)));
			masterPage.lblResourceBooking_LABEL.TextColor = Color.Black;
			masterPage.lblBookedResourceStatus_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblResourceBooking1_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens ResourceBookingForm and highlights the form sub-item.
		/// </summary>
		private void ResourceBookingTap_Tapped1(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(ResourceBookingForm)));
			masterPage.lblResourceBooking_LABEL.TextColor = Color.Black;
			masterPage.lblResourceBooking1_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblBookedResourceStatus_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Wires the three travel management sub-items: application, expense list and
		/// expense-statement PDF.
		/// </summary>
		public void CreateTapEventForTravelManagement()
		{
			TapGestureRecognizer TravelApplicationTap = new TapGestureRecognizer();
			TravelApplicationTap.Tapped += new EventHandler(TravelApplicationTap_Tapped);
			masterPage.lblTravelApplication_LABEL.GestureRecognizers.Add(TravelApplicationTap);
			TapGestureRecognizer TravelExpenseTap = new TapGestureRecognizer();
			TravelExpenseTap.Tapped += new EventHandler(TravelExpenseTap_Tapped);
			masterPage.lblTravelExpense_LABEL.GestureRecognizers.Add(TravelExpenseTap);
			TapGestureRecognizer TravelStatementpdf = new TapGestureRecognizer();
			TravelStatementpdf.Tapped += new EventHandler(TravelStatementpdf_Tapped);
			masterPage.lblExpenseStatementPdf_LABEL.GestureRecognizers.Add(TravelStatementpdf);
		}
		/// <summary>
		/// Opens TravelExpenseStatementPdf and highlights its label.
		/// </summary>
		private void TravelStatementpdf_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(TravelExpenseStatementPdf)));
			masterPage.lblTravelManagementHeader_LABEL.TextColor = Color.Black;
			masterPage.lblExpenseStatementPdf_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblTravelApplication_LABEL.TextColor = Color.Black;
			masterPage.lblTravelExpense_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens TravelExpenseList and highlights its label.
		/// </summary>
		private void TravelExpenseTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(TravelExpenseList)));
			masterPage.lblTravelManagementHeader_LABEL.TextColor = Color.Black;
			masterPage.lblTravelExpense_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblTravelApplication_LABEL.TextColor = Color.Black;
			masterPage.lblExpenseStatementPdf_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// The travel application entry opens EditTravelApplication.
		/// </summary>
		private void TravelApplicationTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(EditTravelApplication)));
			masterPage.lblTravelManagementHeader_LABEL.TextColor = Color.Black;
			masterPage.lblTravelApplication_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblExpenseStatementPdf_LABEL.TextColor = Color.Black;
			masterPage.lblTravelExpense_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Wires the two miscellaneous sub-items, the suggestion box and award memo.
		/// </summary>
		public void CreateTapEventForMiscellaneous()
		{
			TapGestureRecognizer SuggessionBoxTap = new TapGestureRecognizer();
			SuggessionBoxTap.Tapped += new EventHandler(SuggestionBoxTap_Tapped);
			masterPage.lblSuggestionBox_LABEL.GestureRecognizers.Add(SuggessionBoxTap);
			TapGestureRecognizer AwardMemoTap = new TapGestureRecognizer();
			AwardMemoTap.Tapped += new EventHandler(AwardMemoTap_Tapped);
			masterPage.lblAwardMemo_LABEL.GestureRecognizers.Add(AwardMemoTap);
		}
		/// <summary>
		/// Opens AwardMemo and highlights its label; its only sibling is the suggestion box.
		/// </summary>
		private void AwardMemoTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(AwardMemo)));
			masterPage.lblMiscellanous_LABEL.TextColor = Color.Black;
			masterPage.lblAwardMemo_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblSuggestionBox_LABEL.TextColor = Color.Black;
		}
		/// <summary>
		/// Opens SuggestionBox and highlights its label.
		/// </summary>
		private void SuggestionBoxTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(SuggestionBox)));
			masterPage.lblMiscellanous_LABEL.TextColor = Color.Black;
			masterPage.lblSuggestionBox_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.lblAwardMemo_LABEL.TextColor = Color.Black;
		}
		#endregion

		/// <summary>
		/// Leaf handler for FAQ, with the same reset-then-navigate steps as HomeTap_Tapped.
		/// </summary>
		private void FAQTap_Tapped(object sender, EventArgs e)
		{
			IsPresented = false;
			flagAttendancePayslip = false;
			flagApplicaionStatus = false;
			flagResourceBooking = false;
			flagtravelmanagement = false;
			flagMiscellaneous = false;
			flagCompanyCommunication = false;
			masterPage.ImgAttendancePaySlip_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgApplicationStatus_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgCompanyCommunication_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgMiscellaneous_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgResourceBooking_IMAGE.Source = "gray_arrow.png";
			masterPage.ImgTravelManagement_IMAGE.Source = "gray_arrow.png";
			ChangeMenuItemColor();
			masterPage.LFaq_LABEL.TextColor = Color.FromHex("#f15a23");
			masterPage.StackAttendancePaySlip_STACK.IsVisible = false;
			masterPage.StackApplicationStatus_STACK.IsVisible = false;
			masterPage.StackCompanyCommunication_STACK.IsVisible = false;
			masterPage.StackMiscellaneous_STACK.IsVisible = false;
			masterPage.StackResourceBooking_STACK.IsVisible = false;
			masterPage.StackTravelManagement_STACK.IsVisible = false;
			// The page type is written with its namespace path, View.FAQ.FAQ, because the class
			// shares its name with the HRMS.View.FAQ namespace imported above.
			Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(View.FAQ.FAQ)));
		}
	}
}
