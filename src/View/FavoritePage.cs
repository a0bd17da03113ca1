/*
 * Shows the signed-in employee's saved favorites as list rows of up to three titled icons, and
 * opens the matching page when one is tapped. Each time the page appears, GetFavRecords reads the
 * favorites for App.MyEmployeeId from SideMenu.repoFavorite. It packs them three to an
 * ApplicationData row, picks each icon through ImageName and binds the rows to lstFavorite, or
 * shows NoRecordFound when nothing is stored. favImg_Tapped and btn_Tapped compare a title string
 * (a StackLayout's ClassId or a Button's Text) against localized titles to choose which page to
 * push. Pressing back replaces the main page with a new SideMenu instead of popping the stack.
 */
using HRMS.MenuController;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS.View
{
	public partial class FavoritePage : ContentPage
	{
		public FavoritePage()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			this.BackgroundImage = "login_bg.png";

			// The title comes from the localized resources, so it follows the app's current
			// language.
			ResourcesTitle();
		}

		private void ResourcesTitle()
		{
			this.Title = AppResources.TitleFavorite;
		}

		protected async override void OnAppearing()
		{
			// The indicator is switched on before the favorites are loaded and off once
			// GetFavRecords has returned, so it is visible only for the duration of that call.
			actIndicator2.IsRunning = true;
			base.OnAppearing();
			await GetFavRecords();
			actIndicator2.IsRunning = false;
		}

		/// <summary>
		/// Groups favorites into rows of three in stored order. With seven favorites the rows are
		/// (0,1,2), (3,4,5) and (6). The last row fills only FirstTitle and FirstImageName, and its
		/// Second and Third fields keep the ApplicationData defaults.
		/// </summary>
		public async Task GetFavRecords()
		{
			ObservableCollection<ApplicationData> abc = new ObservableCollection<ApplicationData>();
			// The repository call returns the list directly. A null list and an empty list both
			// end in the NoRecordFound branch.
			List<Favorite> listFav = SideMenu.repoFavorite.GetAllFavAsync(App.MyEmployeeId);
			if (listFav != null)
			{
				if (listFav.Count > 0)
				{
					NoRecordFound.IsVisible = false;
					lstFavorite.IsVisible = true;
					// This copy is used here only for indexed reads while the rows are built.
					ObservableCollection<Favorite> myFav = new ObservableCollection<Favorite>(listFav);

					for (int i = 0; i < myFav.Count; i++)
					{
						ApplicationData myFavs = new ApplicationData();
						myFavs.FirstTitle = myFav[i].FavoriteName;
						myFavs.FirstImageName = ImageName(myFav[i].FavoriteName);

						// The counter is moved forward inside the body as each slot is filled.
						// Together with the loop's own i++, each pass consumes three items. For
						// example, a pass that starts at i = 3 leaves i at 5, then the loop makes
						// it 6.
						i = i + 1;
						// This bound check stops a short final row from reading past the end. The
						// same check comes again before the third slot.
						if (i < myFav.Count)
						{
							myFavs.SecondTitle = myFav[i].FavoriteName;
							myFavs.SecondImageName = ImageName(myFav[i].FavoriteName);

							i = i + 1;
							if (i < myFav.Count)
							{
								myFavs.ThirdTitle = myFav[i].FavoriteName;
								myFavs.ThirdImageName = ImageName(myFav[i].FavoriteName);
							}
						}
						// The rows go into abc, which is not yet bound to the list. The list
						// therefore shows nothing until ItemsSource is assigned after the loop.
						lstFavorite.BeginRefresh();
						abc.Add(myFavs);
						lstFavorite.EndRefresh();
					}
					// The source is bound only after every row is built, so the list receives the
					// full set at once. It is cleared to null first, just before the new
					// collection is assigned.
					lstFavorite.ItemsSource = null;
					lstFavorite.ItemsSource = abc;
					NoRecordFound.IsVisible = false;
					lstFavorite.IsVisible = true;
				}
				else
				{
					NoRecordFound.IsVisible = true;
					lstFavorite.IsVisible = false;
				}
			}
			else
			{
				NoRecordFound.IsVisible = true;
				lstFavorite.IsVisible = false;
			}
		}

		/// <summary>
		/// Maps a favorite title to its icon file. It uses exact, case-sensitive string.Equals
		/// against the localized titles, and the first match wins. A title with no match returns
		/// string.Empty, so that slot gets no image. A null pageName throws NullReferenceException,
		/// because Equals is called on it.
		/// </summary>
		public string ImageName(string pageName)
		{
			string result = string.Empty;

			//ATTENDANCE AND PAYSLIP
			if (pageName.Equals(AppResources.TitleAttendanceCalendar))
			{
				result = AppResources.TitleAttendanceCalendarImage;
			}
			else if (pageName.Equals(AppResources.TitleAttendanceTable))
			{
				result = AppResources.TitleAttendanceTableImage;
			}
			else if (pageName.Equals(AppResources.TitlePayslip))
			{
				result = AppResources.TitlePayslipImage;
			}
			else if (pageName.Equals(AppResources.TitleTimeSheetRecord))
			{
				result = AppResources.TitleTimeSheetRecordImage;
			}
			else if (pageName.Equals(AppResources.TitleTimeSheetEntry))
			{
				result = AppResources.TitleTimeSheetEntryImage;
			}
			else if (pageName.Equals(AppResources.TitleHolidayList))
			{
				result = AppResources.TitleHolidayImage;
			}

			//APPLICATION
			else if (pageName.Equals(AppResources.TitleApplicationForm))
			{
				result = AppResources.TitleApplicationFormImage;
			}
			else if (pageName.Equals(AppResources.TitleStatus))
			{
				result = AppResources.TitleStatusImage;
			}
			else if (pageName.Equals(AppResources.TitleApplicationApproval))
			{
				result = AppResources.TitleApplicationApprovalImage;
			}
			else if (pageName.Equals(AppResources.TitleTravelApplication))
			{
				result = AppResources.TitleTravelApplicationImage;
			}
			else if (pageName.Equals(AppResources.TitleExpenseApplication))
			{
				result = AppResources.TitleTravelApplicationListImage;
			}
			else if (pageName.Equals("Expense Statement PDF"))
			{
				result = "expense_pdf_fav.png";
			}
			//COMPANY COMMUNICATION
			else if (pageName.Equals(AppResources.TitleEventList))
			{
				result = AppResources.TitleEventListImage;
			}
			else if (pageName.Equals(AppResources.LDocument))
			{
				result = AppResources.LDocumentImage;
			}
			else if (pageName.Equals(AppResources.LOpinionPoll))
			{
				result = AppResources.LOpinionPollImage;
			}
			else if (pageName.Equals(AppResources.LVacancyTitle))
			{
				result = AppResources.LVacancyTitleImage;
			}
			else if (pageName.Equals(AppResources.TitleNewsLetter))
			{
				result = AppResources.TitleNewsLetterImage;
			}
			//MISC. APPCATION
			else if (pageName.Equals(AppResources.TitleSuggestionBox))
			{
				result = AppResources.TitleSuggestionBoxImage;
			}
			else if (pageName.Equals(AppResources.TitleAwardMemo))
			{
				result = AppResources.TitleAwardMemoImage;
			}
			else if (pageName.Equals(AppResources.TitleResourceBookingForm))
			{
				result = AppResources.TitleResourceBookingFormImage;
			}
			else if (pageName.Equals(AppResources.TitleBookedResource))
			{
				result = AppResources.TitleBookedResourceImage;
			}
			else if (pageName.Equals(AppResources.LNotification))
			{
				result = AppResources.LNotificationImage;
			}

			return result;
		}

		/// <summary>
		/// Tap handler for a favorite icon. The sender is cast with as, so a sender that is not a
		/// StackLayout leaves stack null, and reading ClassId then throws. ClassId must hold the
		/// same title text that ImageName matched. A null ClassId or a title with no match does
		/// nothing. Because the handler is async void, exceptions from PushAsync go back to the
		/// caller's synchronization context and not to any awaiting code.
		/// </summary>
		public async void favImg_Tapped(object sender, EventArgs args)
		{
			var stack = sender as StackLayout;
			var pageName = stack.ClassId;

			// Only a null ClassId is guarded here. An empty string simply fails every comparison.
			if (pageName != null)
			{
				#region ATTENDANCE AND PAYSLIP
				if (pageName.Equals(AppResources.TitleAttendanceCalendar))
				{
					await Navigation.PushAsync(new Attendance_PaySlip.AttendanceCalendar());
				}
				else if (pageName.Equals(AppResources.TitleAttendanceTable))
				{
					await Navigation.PushAsync(new Attendance_PaySlip.AttendanceTable_New());
				}
				else if (pageName.Equals(AppResources.TitlePayslip))
				{
					await Navigation.PushAsync(new Attendance_PaySlip.Payslip());
				}
				else if (pageName.Equals(AppResources.TitleTimeSheetRecord))
				{
					await Navigation.PushAsync(new Attendance_PaySlip.TimeSheetRecord_New());
				}
				else if (pageName.Equals(AppResources.TitleTimeSheetEntry))
				{
					await Navigation.PushAsync(new Attendance_PaySlip.TimeSheetEntryForm());
				}
				else if (pageName.Equals(AppResources.TitleHolidayList))
				{
					await Navigation.PushAsync(new Attendance_PaySlip.HolidayList());
				}
				#endregion

				#region APPLICATION
				else if (pageName.Equals(AppResources.TitleApplicationForm))
				{
					await Navigation.PushAsync(new ApplicationForms());
				}
				else if (pageName.Equals(AppResources.TitleStatus))
				{
					await Navigation.PushAsync(new ApplicationStatus());
				}
				else if (pageName.Equals(AppResources.TitleApplicationApproval))
				{
					await Navigation.PushAsync(new ApplicationApproval());
				}
				else if (pageName.Equals(AppResources.TitleTravelApplication))
				{
					await Navigation.PushAsync(new TravelApplicationForm());
				}
				else if (pageName.Equals(AppResources.TitleExpenseApplication))
				{
					await Navigation.PushAsync(new TravelExpenseList());
				}
				else if (pageName.Equals("Expense Statement PDF"))
				{
					await Navigation.PushAsync(new TravelExpenseStatementPdf());
				}
				#endregion

				#region COMPANY COMMUNICATION
				else if (pageName.Equals(AppResources.TitleEventList))
				{
					await Navigation.PushAsync(new CompanyCommunication.ListOfEvent_New());
				}
				else if (pageName.Equals(AppResources.LDocument))
				{
					await Navigation.PushAsync(new CompanyCommunication.document_New());
				}
				else if (pageName.Equals(AppResources.LOpinionPoll))
				{
					await Navigation.PushAsync(new CompanyCommunication.Opinion_Poll());
				}
				else if (pageName.Equals(AppResources.LVacancyTitle))
				{
					await Navigation.PushAsync(new CompanyCommunication.Career_New());
				}
				else if (pageName.Equals(AppResources.TitleNewsLetter))
				{
					await Navigation.PushAsync(new CompanyCommunication.NewsLetter());
				}
				#endregion

				#region MISC. ADDITIONAL FORM 
				else if (pageName.Equals(AppResources.TitleSuggestionBox))
				{
					await Navigation.PushAsync(new Miscellaneous.SuggestionBox());
				}
				else if (pageName.Equals(AppResources.TitleAwardMemo))
				{
					await Navigation.PushAsync(new Miscellaneous.AwardMemo());
				}
				else if (pageName.Equals(AppResources.TitleResourceBookingForm))
				{
					await Navigation.PushAsync(new ResourceBookingForm());
				}
				else if (pageName.Equals(AppResources.TitleBookedResource))
				{
					await Navigation.PushAsync(new BookedResources());
				}
				else if (pageName.Equals(AppResources.LNotification))
				{
					await Navigation.PushAsync(new Notification.NotificationMainPage());
				}
				#endregion
			}
		}

		/// <summary>
		/// Tap handler for a Button; the button's Text is the title it matches. There is no null
		/// check, so a null Text or a sender that is not a Button throws. Its chain has no branches
		/// for TitleApplicationApproval or "Expense Statement PDF", so buttons with those titles do
		/// nothing, while favImg_Tapped does open those pages.
		/// </summary>
		public async void btn_Tapped(object sender, EventArgs args)
		{
			Button btn = sender as Button;
			var pageName = btn.Text;

			#region ATTENDANCE AND PAYSLIP
			if (pageName.Equals(AppResources.TitleAttendanceCalendar))
			{
				await Navigation.PushAsync(new Attendance_PaySlip.AttendanceCalendar());
			}
			else if (pageName.Equals(AppResources.TitleAttendanceTable))
			{
				await Navigation.PushAsync(new Attendance_PaySlip.AttendanceTable_New());
			}
			else if (pageName.Equals(AppResources.TitlePayslip))
			{
				await Navigation.PushAsync(new Attendance_PaySlip.Payslip());
			}
			else if (pageName.Equals(AppResources.TitleTimeSheetRecord))
			{
				await Navigation.PushAsync(new Attendance_PaySlip.TimeSheetRecord_New());
			}
			else if (pageName.Equals(AppResources.TitleTimeSheetEntry))
			{
				await Navigation.PushAsync(new Attendance_PaySlip.TimeSheetEntryForm());
			}
			else if (pageName.Equals(AppResources.TitleHolidayList))
			{
				await Navigation.PushAsync(new Attendance_PaySlip.HolidayList());
			}
			#endregion

			#region APPLICATION
			else if (pageName.Equals(AppResources.TitleApplicationForm))
			{
				await Navigation.PushAsync(new ApplicationForms());
			}
			else if (pageName.Equals(AppResources.TitleStatus))
			{
				await Navigation.PushAsync(new ApplicationStatus());
			}
			else if (pageName.Equals(AppResources.TitleTravelApplication))
			{
				await Navigation.PushAsync(new TravelApplicationForm());
			}
			else if (pageName.Equals(AppResources.TitleExpenseApplication))
			{
				await Navigation.PushAsync(new TravelExpenseList());
			}
			#endregion

			#region COMPANY COMMUNICATION
			else if (pageName.Equals(AppResources.TitleEventList))
			{
				await Navigation.PushAsync(new CompanyCommunication.ListOfEvent_New());
			}
			else if (pageName.Equals(AppResources.LDocument))
			{
				await Navigation.PushAsync(new CompanyCommunication.document_New());
			}
			else if (pageName.Equals(AppResources.LOpinionPoll))
			{
				await Navigation.PushAsync(new CompanyCommunication.Opinion_Poll());
			}
			else if (pageName.Equals(AppResources.LVacancyTitle))
			{
				await Navigation.PushAsync(new CompanyCommunication.Career_New());
			}
			else if (pageName.Equals(AppResources.TitleNewsLetter))
			{
				await Navigation.PushAsync(new CompanyCommunication.NewsLetter());
			}
			#endregion

			#region MISC. ADDITIONAL FORM 
			else if (pageName.Equals(AppResources.TitleSuggestionBox))
			{
				await Navigation.PushAsync(new Miscellaneous.SuggestionBox());
			}
			else if (pageName.Equals(AppResources.TitleAwardMemo))
			{
				await Navigation.PushAsync(new Miscellaneous.AwardMemo());
			}
			else if (pageName.Equals(AppResources.TitleResourceBookingForm))
			{
				await Navigation.PushAsync(new ResourceBookingForm());
			}
			else if (pageName.Equals(AppResources.TitleBookedResource))
			{
				await Navigation.PushAsync(new BookedResources());
			}
			else if (pageName.Equals(AppResources.LNotification))
			{
				await Navigation.PushAsync(new Notification.NotificationMainPage());
			}
			#endregion
		}

		/// <summary>
		/// Returning true marks the back press as handled, so the default pop does not run. The
		/// main page is replaced by a new SideMenu instead, which drops the current navigation
		/// stack.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			Application.Current.MainPage = new SideMenu(false);
			return true;
		}
	}
}
