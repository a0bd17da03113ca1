/*
 * Shows a submenu of buttons for one main-menu section and opens the feature page that the user
 * picks. The constructor takes a section key and collects that section's localized labels. It
 * wraps each label in an ApplicationList whose ID is its position, then calls NavigatePage to set
 * the page title and bind the list to lstApplicationButtons. Each button tap reaches
 * lblAppName_Tapped, which compares the button text with the same resource strings and pushes the
 * matching page. Because of this, a label serves both as display text and as the routing key, so
 * the two sets of resources must stay in step.
 */
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.View;
using HRMS.View.Attendance_PaySlip;
using HRMS.View.CompanyCommunication;
using HRMS.View.Miscellaneous;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace HRMS.MenuController
{
	public partial class MenuDetailsPage : ContentPage
	{
		#region private variables

		/// <summary>
		/// These keys are compared with the constructor argument. Profile and notification get a
		/// title but no buttons. A key that matches nothing leaves both the title and the list
		/// unset.
		/// </summary>
		private const string strAttendancePaySlip = "att_pay";
		private const string strMyProfile = "profile";
		private const string strApplicationStatus = "app_status";
		private const string strCompanyCommunication = "comp_comm";
		private const string strMiscellaneous = "miscellaneous";
		private const string strNotification = "notification";
		private const string strFavorite = "favorite";
		private const string strTravel = "travel";
		private const string strResource = "resource";
		/// <summary>
		/// A new instance is created on each loop pass before it is added, so every list entry is a
		/// distinct object even though this field is reused.
		/// </summary>
		private ApplicationList objAppList;
		/// <summary>
		/// This list is filled once in the constructor and then assigned by reference as the
		/// ItemsSource, so the list view shows whatever it holds at that point.
		/// </summary>
		List<ApplicationList> applicationLists = new List<ApplicationList>();
		#endregion

		public MenuDetailsPage(string pageName)
		{
			InitializeComponent();
			// Pages pushed from this one show a back button with empty text rather than this
			// page's title.
			NavigationPage.SetBackButtonTitle(this, "");
			List<string> lstApplicationNames = new List<string>();

			// Each section key adds its labels in a fixed order. That order becomes the button
			// order and the zero-based ID. Since the keys are distinct, at most one block runs.
			if (pageName == strAttendancePaySlip)
			{
				lstApplicationNames.Add(AppResources.LAttendanceCalendar);
				lstApplicationNames.Add(AppResources.LAttendanceTable);
				lstApplicationNames.Add(AppResources.LPaySlip);
				lstApplicationNames.Add(AppResources.LTimeSheetSubMenu);
				lstApplicationNames.Add(AppResources.LTimeSheetRecordSubMenu);
			}

			if (pageName == strCompanyCommunication)
			{
				lstApplicationNames.Add(AppResources.LEventList);
				lstApplicationNames.Add(AppResources.LDocument);
				lstApplicationNames.Add(AppResources.LOpinionPoll);
				lstApplicationNames.Add(AppResources.LNewsLetter);
				lstApplicationNames.Add(AppResources.LCareer);
			}

			if(pageName == strMiscellaneous)
			{
				lstApplicationNames.Add(AppResources.LSuggestionBox);
				lstApplicationNames.Add(AppResources.LAwardMemo);
			}

			if(pageName == strApplicationStatus)
			{
				lstApplicationNames.Add(AppResources.LApplication);
				lstApplicationNames.Add(AppResources.LStatus);
			}

			if(pageName == strTravel)
			{
				lstApplicationNames.Add(AppResources.LTravelApplicationSubMenu);
				lstApplicationNames.Add(AppResources.TitleExpenseApplication);
			}

			if(pageName == strResource)
			{
				lstApplicationNames.Add(AppResources.LResourceBookingSubMenu);
				lstApplicationNames.Add(AppResources.LResourceBookedSubMenu);
			}

			// The ID is the label's position in the list. For example, for the travel key the
			// travel application entry gets ID 0 and the expense entry gets ID 1.
			for (int i = 0; i < lstApplicationNames.Count; i++)
			{
				objAppList = new ApplicationList();
				objAppList.ID = i; 
				objAppList.Title = lstApplicationNames[i];
				applicationLists.Add(objAppList);
			}

			// This call must come after the loop, because most branches bind applicationLists as
			// it stands when they run.
			NavigatePage(pageName);
		}

		private void NavigatePage(string detailsPageName)
		{
			// Each section key maps to a title. Only the keys that had labels added above also
			// bind the button list.
			switch (detailsPageName)
			{
				case strAttendancePaySlip:
					Title = AppResources.TitleAttendancePayslip;
					lstApplicationButtons.ItemsSource = applicationLists;
					break;
				// No labels are collected for the profile key, so only the title changes here.
				case strMyProfile:
					Title = AppResources.TitleProfile;
					break;
				case strApplicationStatus:
					Title = AppResources.TitleApplicationStatus;
					lstApplicationButtons.ItemsSource = applicationLists;
					break;
				case strCompanyCommunication:
					Title = AppResources.TitleCompanyCommunication;
					lstApplicationButtons.ItemsSource = applicationLists;
					break;
				case strMiscellaneous:
					Title = AppResources.TitleMiscellaneous;
					lstApplicationButtons.ItemsSource = applicationLists;
					break;
				// Like profile, the notification key only sets the title, and the page shows no
				// buttons.
				case strNotification:
					Title = AppResources.TitleNotification;
					break;
				case strTravel:
					Title = AppResources.LTravelManagementMainMenu;
					lstApplicationButtons.ItemsSource = applicationLists;
					break;
				case strResource:
					Title = AppResources.TitleResourceManagement;
					lstApplicationButtons.ItemsSource = applicationLists;
					break;
			}
		}

		public async void lblAppName_Tapped(object sender, EventArgs args)
		{
			// The handler expects a Button. Its Text is one of the resource labels bound in the
			// constructor.
			var itemIndex = sender as Button;
			var currentPage = itemIndex.Text;

			// Routing compares the text with the current AppResources values, so it matches in
			// whatever culture built the labels. The blocks are not chained with else, but the
			// checks that follow match only if another resource has the same text.
			if (currentPage.Equals(AppResources.LApplication))
			{
				// If the top of the navigation stack is already this page type, nothing is pushed.
				// A repeated tap that arrives after the first push has completed therefore does
				// not stack a second copy.
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(ApplicationForms))
					return;
				var applictionFormPage = new ApplicationForms();
				await Navigation.PushAsync(applictionFormPage);
			}

			if (currentPage.Equals(AppResources.LStatus))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(ApplicationStatus))
					return;
				var ApplicationStatusPage = new ApplicationStatus();
				await Navigation.PushAsync(ApplicationStatusPage);
			}

			// The attendance and payslip blocks, down to the timesheet record block, handle the
			// labels that the attendance/payslip key adds, in the same order.
			if (currentPage.Equals(AppResources.LAttendanceCalendar))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(AttendanceCalendar))
					return;
				var AttendanceCalendarPage = new AttendanceCalendar();
				await Navigation.PushAsync(AttendanceCalendarPage);
			}

			if (currentPage.Equals(AppResources.LAttendanceTable))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(AttendanceTable_New))
					return;
				var AttendanceTablePage = new AttendanceTable_New();
				await Navigation.PushAsync(AttendanceTablePage);
			}

			if (currentPage.Equals(AppResources.LPaySlip))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(Payslip))
					return;
				var PayslipPage = new Payslip();
				await Navigation.PushAsync(PayslipPage);
			}

			if (currentPage.Equals(AppResources.LTimeSheetSubMenu))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(TimeSheetEntryForm))
					return;
				var TimeSheetEntryFormPage = new TimeSheetEntryForm();
				await Navigation.PushAsync(TimeSheetEntryFormPage);
			}

			if (currentPage.Equals(AppResources.LTimeSheetRecordSubMenu))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(TimeSheetRecord_New))
					return;
				var TimeSheetRecordPage = new TimeSheetRecord_New();
				await Navigation.PushAsync(TimeSheetRecordPage);
			}

			// The event, document, opinion poll, newsletter and career labels come from the
			// company communication key.
			if (currentPage.Equals(AppResources.LEventList))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(ListOfEvent_New))
					return;
				var ListOfEventPage = new ListOfEvent_New();
				await Navigation.PushAsync(ListOfEventPage);
			}

			if (currentPage.Equals(AppResources.LDocument))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(document_New))
					return;
				var DocumentPage = new document_New();
				await Navigation.PushAsync(DocumentPage);
			}

			if (currentPage.Equals(AppResources.LOpinionPoll))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(Opinion_Poll))
					return;
				var OpinionPollPage = new Opinion_Poll();
				await Navigation.PushAsync(OpinionPollPage);
			}

			if (currentPage.Equals(AppResources.LNewsLetter))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(NewsLetter))
					return;
				var NewsLetterPage = new NewsLetter();
				await Navigation.PushAsync(NewsLetterPage);
			}

			if(currentPage.Equals(AppResources.LCareer))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(Career_New))
					return;
				var CareerPage = new Career_New();
				await Navigation.PushAsync(CareerPage);
			}

			// The suggestion box and award memo labels come from the miscellaneous key.
			if (currentPage.Equals(AppResources.LSuggestionBox))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(SuggestionBox))
					return;
				var SuggestionBoxPage = new SuggestionBox();
				await Navigation.PushAsync(SuggestionBoxPage);
			}

			if(currentPage.Equals(AppResources.LAwardMemo))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(AwardMemo))
					return;
				var AwardMemoPage = new AwardMemo();
				await Navigation.PushAsync(AwardMemoPage);
			}

			if (currentPage.Equals(AppResources.LTravelApplicationSubMenu))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(EditTravelApplication))
					return;
				var TravelApplicationFormPage = new EditTravelApplication();
				await Navigation.PushAsync(TravelApplicationFormPage);
			}

			// This branch matches a Title resource rather than an L label, because the constructor
			// adds TitleExpenseApplication as the travel section's second button.
			if (currentPage.Equals(AppResources.TitleExpenseApplication))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(TravelExpenseList))
					return;
				var TravelExpenseListPage = new TravelExpenseList();
				await Navigation.PushAsync(TravelExpenseListPage);
			}

			// The resource booking and booked resources labels come from the resource key.
			if (currentPage.Equals(AppResources.LResourceBookingSubMenu))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(ResourceBookingForm))
					return;
				var ResourceBookingFormPage = new ResourceBookingForm();
				await Navigation.PushAsync(ResourceBookingFormPage);
			}

			if (currentPage.Equals(AppResources.LResourceBookedSubMenu))
			{
				if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() == typeof(BookedResources))
					return;
				// This block keeps the same top-of-stack guard as the others but creates the page
				// inline instead of through a local variable.
				await Navigation.PushAsync(new BookedResources());
			}
		}
	}
}
