/*
 * Handles taps on the Home page's dashboard tiles by pushing the matching page, and exposes
 * calendar commands and events that reload one month of attendance data. The two async calendar
 * handlers follow the same steps. They skip work while the calendar activity indicator is visible,
 * then hide the calendar views and clear ListObjAttendanceTblList. Next they fill it from
 * CallWebService when online or from GetDataFromLocalDB otherwise, rebuild through ChangeCalendar
 * and show the views again. On an exception they show a "not responding" alert and write the stack
 * trace to Log.txt through ISaveException.
 */
using HRMS.Controls;
using HRMS.Enum;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.View.Attendance_PaySlip;
using Plugin.Media.Abstractions;
using SQLite.Net;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using System.Net.Http.Headers;
using System.Net.Http;
using Plugin.Geolocator;
using HRMS.Interface;
using System.Windows.Input;
using System.Diagnostics;

using HRMS.View.CompanyCommunication;
using Plugin;
using HRMS.View.Notification;
using Xamarin.Forms.Internals;
using HRMS.View.Miscellaneous;

namespace HRMS.MenuController
{
    public partial class Home : ContentPage
    {

       

        private async void Tile_Clicked(object sender, EventArgs e)
        {
            // The tile is identified by the ClassId of the tapped StackLayout, so this handler
            // expects the sender to be a StackLayout whose ClassId holds a tile title.
            StackLayout Data = sender as StackLayout;
            string tileClass = Data.ClassId;

            // A null ClassId skips navigation entirely, but Favstk is still disabled below.
            if (tileClass != null)
            {
                // string.Equals is ordinal and case-sensitive, so a tile's ClassId must match the
                // localized AppResources title exactly, in the current language. The first
                // matching branch pushes one page, and unmatched titles push nothing.
                if (tileClass.Equals(AppResources.TitleAttendanceCalendar))
                {
                    await Navigation.PushAsync(new AttendanceCalendar());
                }
                else if (tileClass.Equals(AppResources.TitleAttendanceTable))
                {
                    await Navigation.PushAsync(new AttendanceTable_New());
                }
                else if (tileClass.Equals(AppResources.TitlePayslip))
                {
                    await Navigation.PushAsync(new Payslip());

                }
                else if (tileClass.Equals(AppResources.TitleTimeSheetRecord))
                {
                    await Navigation.PushAsync(new TimeSheetRecord_New());

                }
                else if (tileClass.Equals(AppResources.TitleTimeSheetEntry))
                {
                    await Navigation.PushAsync(new TimeSheetEntryForm());

                }
                else if (tileClass.Equals(AppResources.TitleApplicationForm))
                {
                    await Navigation.PushAsync(new ApplicationForms());

                }
                else if (tileClass.Equals(AppResources.TitleStatus))
                {
                    await Navigation.PushAsync(new ApplicationStatus());
                }
                else if (tileClass.Equals(AppResources.TitleApplicationApproval))
                {
                    await Navigation.PushAsync(new ApplicationApproval());
                }
                else if (tileClass.Equals(AppResources.TitleTravelApplication))
                {
                    await Navigation.PushAsync(new EditTravelApplication());
                }
                else if (tileClass.Equals(AppResources.TitleExpenseApplication))
                {
                    await Navigation.PushAsync(new TravelExpenseList());
                }
                else if (tileClass.Equals("Expense Statement PDF"))
                {
                    await Navigation.PushAsync(new TravelExpenseStatementPdf());
                }
                else if (tileClass.Equals(AppResources.TitleEventList))
                {
                    await Navigation.PushAsync(new ListOfEvent_New());
                }
                else if (tileClass.Equals(AppResources.LDocument))
                {
                    await Navigation.PushAsync(new document_New());

                }
                else if (tileClass.Equals(AppResources.LOpinionPoll))
                {
                    await Navigation.PushAsync(new Opinion_Poll());

                }
                else if (tileClass.Equals(AppResources.LVacancyTitle))
                {
                    await Navigation.PushAsync(new Career_New());
                }
                else if (tileClass.Equals(AppResources.TitleNewsLetter))
                {
                    await Navigation.PushAsync(new NewsLetter());
                }
                else if (tileClass.Equals(AppResources.TitleSuggestionBox))
                {
                    await Navigation.PushAsync(new SuggestionBox());
                }
                else if (tileClass.Equals(AppResources.TitleAwardMemo))
                {
                    await Navigation.PushAsync(new AwardMemo());
                }
                else if (tileClass.Equals(AppResources.TitleResourceBookingForm))
                {
                    await Navigation.PushAsync(new ResourceBookingForm());
                }
                else if (tileClass.Equals(AppResources.TitleBookedResource))
                {
                    await Navigation.PushAsync(new BookedResources());
                }
                else if(tileClass.Equals(AppResources.LNotification))
                {
                    await Navigation.PushAsync(new NotificationMainPage());
                }

            }
            // Runs after every tap, whether or not a page was pushed. When a page is pushed, this
            // runs only after PushAsync completes.
            Favstk.IsEnabled = false;
        }


        /// <summary>
        /// Raised from AsynctRightArrowCommandClicked with the rebuilt StartDate as its DateTime.
        /// </summary>
        public event EventHandler RightArrowClicked;

        public event EventHandler LeftArrowClicked;
        /// <summary>
        /// Each read of this property builds a new Command. The parameter goes through
        /// Convert.ToDateTime, so it must be a DateTime or a parsable value, and null becomes
        /// DateTime.MinValue.
        /// </summary>
        public ICommand ReactiveClearCommand
        {
            get { return new Command((e) => UpdateCalendar(this, new HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs {DateTime= Convert.ToDateTime(e) })); }
        }
        /// <summary>
        /// The ActionType is set to Command so the handler receives the command's converted
        /// parameter tagged as a command call.
        /// </summary>
        public ICommand LeftArrowCommand
        {
            get { return new Command((e) => LeftArrowCommandClicked(this, new HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs { ActionType = HRMS.Enum.ActionType.Command, DateTime = Convert.ToDateTime(e) })); }
        }

        /// <summary>
        /// Each read creates a new ReactiveCommand that forwards the DateTime parameter to
        /// AsynctRightArrowCommandClicked.
        /// </summary>
        public ReactiveCommand<DateTime> RightArrowCommand
        {
            get { return new ReactiveCommand<DateTime>((e) => AsynctRightArrowCommandClicked(this, new HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs { ActionType = HRMS.Enum.ActionType.Command, DateTime = e }), true); }
        }

        /// <summary>
        /// Reloads the month already held in StartDate through AsynCallWebService. The passed
        /// DateTime is placed in the event args.
        /// </summary>
        public ReactiveCommand<DateTime> DataCallCommand
        {
            get { return new ReactiveCommand<DateTime>((e) => AsynCallWebService(this, new HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs { ActionType = HRMS.Enum.ActionType.Command, DateTime = e }), true); }
        }

        private async void AsynctRightArrowCommandClicked(object sender, HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs e)
        {
            try
            {
                // A visible calendar indicator is treated as a load in progress, so a second
                // trigger during a reload does nothing.
                if (!GrdactIndicatorForCalendar.IsVisible)
                {
                    ActivityRunningStatus(true);
                    MainCalendar.IsVisible = false;
                    DayLabels.IsVisible = false;
                    sl.IsVisible = false;

                    DisableYearMonthSelection(false);
                    // The year comes from the picker's selected item text. If nothing is selected,
                    // SelectedIndex is -1, indexing throws, and the catch block shows the alert.
                    selectedyear = Convert.ToInt32(YearPicker.Items[YearPicker.SelectedIndex]);
                    // Keeps StartDate's month and replaces its year and day. For example, 15 March
                    // 2023 with 2024 picked becomes 1 March 2024.
                    StartDate = new DateTime(selectedyear, StartDate.Month, 1);
                    // Only on Android, every frame outline and button text colour is reset to grey
                    // before the new month is drawn.
                    if (Device.OS==TargetPlatform.Android)
                    {
                        frames.ForEach(b => b.OutlineColor = Color.FromHex("#CCCCCC"));
                        buttons.ForEach(a => a.TextColor = Color.Gray);

                    }

                    
                    RightArrowClicked?.Invoke(sender, new HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs { DateTime = StartDate });
                    // Executing this command calls back into this same method. The nested call
                    // does work only if GrdactIndicatorForCalendar is not visible at that moment.
                    RightArrowCommand?.Execute(StartDate);

                    // A fresh list keeps the previous month's entries from mixing into the one
                    // being loaded.
                    ListObjAttendanceTblList = new List<LstAttendanceDtl>();
                    if (App.CheckInternetConnection())
                        await CallWebService(StartDate.Month, StartDate.Year);
                    else
                    {
                        // The offline path hides the user-profile indicator before reading the
                        // local database.
                        this.GrdactIndicatorForUserProfile.IsVisible = false;
                        GetDataFromLocalDB(StartDate.Month, StartDate.Year);
                    }
                    // Must follow the data load, so the calendar is rebuilt from the newly filled
                    // list for StartDate's month.
                    await ChangeCalendar(CalandarChanges.StartDate);
                    DisableYearMonthSelection(true);
                    sl.IsVisible = true;
                    DayLabels.IsVisible = true;
                    MainCalendar.IsVisible = true;
                    ActivityRunningStatus(false);
                }

            }
            catch (Exception ex)
            {
                // Restores the calendar display before the alert so the page is not left with
                // hidden views.
                ShowCalendar();
                // Only the stack trace is written to the log, not the exception message.
                string exception = ex.StackTrace;
                await this.DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exception);
            }
           
        }


        /// <summary>
        /// Unlike the right-arrow handler, this one does not read the year picker or change
        /// StartDate. It also hides the month/year header (monthsyear) during the load.
        /// </summary>
        private async void AsynCallWebService(object sender, HRMS.ServiceLayer.ServiceClasses.DateTimeEventArgs e)
        {
            try
            {
                if (!GrdactIndicatorForCalendar.IsVisible)
                {
                    ActivityRunningStatus(true);
                    MainCalendar.IsVisible = false;
                    DayLabels.IsVisible = false;
                    monthsyear.IsVisible = false;
                    sl.IsVisible = false;
                    ListObjAttendanceTblList = new List<LstAttendanceDtl>();
                    if (App.CheckInternetConnection())
                        await CallWebService(StartDate.Month, StartDate.Year);
                    else
                        GetDataFromLocalDB(StartDate.Month, StartDate.Year);
                    // Offline loads reach this step without touching the user-profile indicator,
                    // unlike the right-arrow handler.
                    await ChangeCalendar(CalandarChanges.StartDate);
                    sl.IsVisible = true;
                    monthsyear.IsVisible = true;
                    DayLabels.IsVisible = true;
                    MainCalendar.IsVisible = true;
                    ActivityRunningStatus(false);
                }

            }
            catch (Exception ex)
            {
                // The catch restores each hidden view individually and stops the activity display,
                // so a failed load still leaves the calendar usable.
                sl.IsVisible = true;
                monthsyear.IsVisible = true;
                DayLabels.IsVisible = true;
                MainCalendar.IsVisible = true;
                ActivityRunningStatus(false);
                string exception = ex.StackTrace;
                await this.DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exception);
            }
          
        }
        
    }
}
