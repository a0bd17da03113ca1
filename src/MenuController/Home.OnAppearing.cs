/*
 * Builds and refreshes the home page each time it appears, including the leave balances, the leave
 * list, the events and a month calendar. When online, the first full load fetches the profile,
 * then the leave list, then the events. Later online visits refresh only the leave list and the
 * events. When offline, it shows cached balances and reads the leave list from the local database.
 * The flag field records whether the first load ran online (1), offline (2) or not yet (0), so the
 * calendar is built only once. Any exception shows an alert and saves its stack trace to a log
 * file.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using System.Diagnostics;
using HRMS.TableRepository;
using HRMS.View;
using HRMS.Controls;
using HRMS.Interface;
using FFImageLoading.Transformations;
using HRMS.View.Attendance_PaySlip;
using Rg.Plugins.Popup.Extensions;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using System.Net.NetworkInformation;
namespace HRMS.MenuController
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Backing store for flag; starts at 0 as an int field default, which marks that the page
        /// has not loaded yet.
        /// </summary>
        private int flag1;
        /// <summary>
        /// 0 means the page has not loaded yet, 1 means a full online load finished, and 2 means
        /// the first load ran offline; with 2, the next online visit still does a full profile
        /// load.
        /// </summary>
        public int flag
        {
            get
            {
                return flag1;
            }
            set
            {
                // Assigning an equal value changes nothing, so writing the current value again has
                // no effect.
                if (flag1 != value)
                {
                    flag1 = value;
                }
            }
        }

        /// <summary>
        /// Runs on every appearance, so everything outside the flag checks repeats on each visit;
        /// it is async void, so the catch below is the only place its exceptions are handled.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // The three repositories are created again and their tables ensured on every
                // appearance, so the local-database reads in the offline path have tables to
                // query.
                objAttendanceDtlRepository = new AttendanceDtlRepository(App._sqlitePlatform, App._dbpath);
                objAttendanceDtlRepository.CreateTable();

                objApplicationApprovalRepository = new ApplicationApprovalRepository(App._sqlitePlatform, App._dbpath);
                objApplicationApprovalRepository.CreateTable();

                repoAllApplicationStatusRepository = new AllApplicationStatusRepository(App._sqlitePlatform, App._dbpath);
                repoAllApplicationStatusRepository.CreateTable();

                if (Device.OS == TargetPlatform.iOS)
                {
                    // App.IsHomeFirst is cleared before the prompt, so the location request
                    // appears at most once while the app runs, even if the user declines.
                    if (App.IsHomeFirst)
                    {
                        App.IsHomeFirst = false;
                        if (!App.CheckGPSConnection())
                        {
                            var answer = await DisplayAlert("Location Require", "Please turn on location to track visited places for better product support in future.", "Turn On", "No, Thanks");
                            if (answer)
                            {
                                // Records the user's answer in App.IsPressYesInLocation before
                                // opening the platform location settings through the dependency
                                // service.
                                App.IsPressYesInLocation = true;
                                Xamarin.Forms.DependencyService.Get<IMoveToLocationSetting>().MoveToLocationSetting();
                            }
                            else
                            {
                                App.IsPressYesInLocation = false;
                            }
                        }
                    }
                }


                if (App.CheckInternetConnection())
                {
                    // True for flag 0 and flag 2, so a page first loaded offline still gets its
                    // profile, balances and buttons filled once a connection is available.
                    if (flag != 1)
                    {
                        GrdactIndicatorForUserProfile.IsVisible = true;
                        actIndicatorForUserProfile.IsRunning = true;


                        actIndicatorForLeaveStatus.IsRunning = true;
                        actIndicatorForEvents.IsRunning = true;

                        GrdForUserProfile.IsVisible = false;
                        ScrlForEvents.IsVisible = false;


                        // Awaited before the balance labels are set because they read objProfile,
                        // which this call is expected to fill.
                        await CallWebServiceForUserProfile();

                        // An empty or null balance shows as "0:00" instead of a blank label.
                        lblPL.Text = string.IsNullOrEmpty(objProfile.PLBalance) ? "0:00" : objProfile.PLBalance;
                        lblSL.Text = string.IsNullOrEmpty(objProfile.SLBalance) ? "0:00" : objProfile.SLBalance;
                        lblCL.Text = string.IsNullOrEmpty(objProfile.CLBalance) ? "0:00" : objProfile.CLBalance;
                        lblCOFF.Text = string.IsNullOrEmpty(objProfile.COFFBalance) ? "0:00" : objProfile.COFFBalance;

                        GrdactIndicatorForUserProfile.IsVisible = false;
                        btnApplyForLeave.IsVisible = true;
                        GrdForUserProfile.IsVisible = true;


                        // The RPTTO role sees applications waiting for its approval ("LA" data);
                        // every other role sees the status of its own leave applications.
                        if (App.Role_Id == "RPTTO")
                        {

                            await CallGetServiceForGetApplicationData("LA");

                        }
                        else
                        {

                            await CallWebServiceForLeaveApplication();

                        }
                        // The leave spinner stops only after the awaited list call returns, and
                        // the events load waits until then too.
                        actIndicatorForLeaveStatus.IsRunning = false;

                        await CallWebServiceForEvents();

                        actIndicatorForEvents.IsRunning = false;

                        btnViewEvents.IsVisible = true;
                        ScrlForEvents.IsVisible = true;


                        // The join date must be exactly day/month/four-digit year, for example
                        // "05/03/2016" gives 5 March 2016; any other format makes ParseExact
                        // throw, and the catch below then shows the not-responding alert.
                        if (!string.IsNullOrEmpty(objProfile.Join_Dt))
                        {
                            d = DateTime.ParseExact(objProfile.Join_Dt, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        }
                        // The old value is read before flag becomes 1, so the calendar is built
                        // only when no earlier load has happened (flag 0); after an offline first
                        // load (flag 2) it already exists and is not built again.
                        bool buildCalendar = flag == 0;
                        // Set before the calendar is built, so an exception while building it
                        // still counts the online load as done and the calendar is not attempted
                        // again on later visits.
                        flag = 1;

                        if (buildCalendar)
                        {
                        // Runs once per page instance, so the picker handlers subscribed below are
                        // never attached twice.
                        ActivityRunningStatus(true);
                        #region Calendar Code
                        //MonthNavigation
                        MonthNavigation.HeightRequest = Device.OS == TargetPlatform.Windows ? 50 : 32;
                        MonthNavigationLayout = MonthNavigation;

                        // Fresh lists for the labels, frames and buttons that FillCalendarWindows
                        // is expected to fill for the day cells.
                        labels = new List<Label>();
                        frames = new List<RoundedFrame>();
                        buttons = new List<ButtonRound>();

                        if (Device.OS == TargetPlatform.Android)
                        {
                            MonthPicker.Title = "Month";
                            YearPicker.Title = "Year";
                        }

                        var gridColumn1 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
                        var gridColumnAuto = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };
                        var gridRow1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };

                        // Day-name header with seven columns: six share the width equally and the
                        // last sizes to its content.
                        DayLabels = new Grid
                        {
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            RowSpacing = 0,
                            ColumnSpacing = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            ColumnDefinitions = {
                                gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1,
                                gridColumnAuto }
                        };


                        MainGrid = new Grid
                        {
                            VerticalOptions = LayoutOptions.Start,
                            RowSpacing = 0,
                            ColumnSpacing = 0,
                        };

                        // Date grid of seven equal columns (one per weekday) by six equal rows;
                        // six rows are enough for any month, since a 31-day month starting late in
                        // the week spans six weeks.
                        MainCalendar = new Grid
                        {
                            VerticalOptions = LayoutOptions.Start,
                            RowSpacing = 0,
                            ColumnSpacing = 0,

                            ColumnDefinitions = {
                                gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1 },
                            RowDefinitions = {
                                gridRow1, gridRow1, gridRow1, gridRow1, gridRow1, gridRow1,
                            },

                        };

                        // Each arrow gets 7.5% of the device width, rounded by Convert.ToInt32;
                        // for example, 360 wide gives 27 and 400 wide gives 30.
                        RightArrow.WidthRequest = Convert.ToInt32(App.DeviceWidth * (0.075));
                        LeftArrow.WidthRequest = Convert.ToInt32(App.DeviceWidth * (0.075));

                        MonthPicker.SelectedIndexChanged += MonthPicker_SelectedIndexChanged;
                        YearPicker.SelectedIndexChanged += YearPicker_SelectedIndexChanged;

                        // On iOS, when AttendanceCalendar has already loaded, the pickers are set
                        // back to its current month and year instead of their defaults.
                        if (AttendanceCalendar.isIOSLoad && Device.OS == TargetPlatform.iOS)
                        {
                            int month = AttendanceCalendar.currentDate.Month;
                            int year = AttendanceCalendar.currentDate.Year;

                            // IndexOf returns -1 when the year string is not among the picker
                            // items, which leaves the year picker without a selection.
                            YearPicker.SelectedIndex = YearPicker.Items.IndexOf(year.ToString());
                            // Picker indexes start at zero while DateTime months start at one, so
                            // March (3) becomes index 2.
                            MonthPicker.SelectedIndex = month - 1;

                        }
                        // End MonthNavigation

                        //Bind calendar cells to months
                        await FillCalendarWindows();
                        // The grey outer header wraps a white inner strip; narrow screens (under
                        // 400 units wide) get a header 30 units tall, wider screens 25.
                        sl.BackgroundColor = Color.FromHex("#CCCCCC");

                        sl.HorizontalOptions = LayoutOptions.FillAndExpand;
                        sl.VerticalOptions = LayoutOptions.CenterAndExpand;
                        sl.Padding = new Thickness(0, 3, 0, 3);

                        if (App.DeviceWidth < 400)
                        {
                            sl.HeightRequest = 30;
                        }
                        else
                        {
                            sl.HeightRequest = 25;
                        }

                        sl.Margin = new Thickness(0, 1, 0, 1);

                        var sl1 = new StackLayout()
                        {
                            BackgroundColor = Color.FromHex("#FFFFFF"),
                            Padding = new Thickness(5, 0, 10, 0),
                        };

                        if (App.DeviceWidth < 400)
                        {
                            sl1.HeightRequest = 30;
                        }
                        else
                        {
                            sl1.HeightRequest = 25;
                        }

                        sl1.Children.Add(DayLabels);

                        sl.Children.Add(sl1);
                        // The header is added to MainView before the date grid, so the weekday
                        // names appear above the dates.
                        MainView.Children.Add(sl);

                        MainGrid.Children.Add(MainCalendar);
                        MainView.Children.Add(MainGrid);
                        #endregion
                        }

                    }
                    else
                    {
                        // A repeat visit after a full online load only reloads the leave list and
                        // events, hiding the lists and the no-record panel while they load.
                        actIndicatorForLeaveStatus.IsRunning = true;

                        lstLeaveApplication.IsVisible = false;
                        lstLeaveApplicationForApproval.IsVisible = false;
                        stkForNoRecordFound.IsVisible = false;

                        actIndicatorForEvents.IsVisible = true;
                        ScrlForEvents.IsVisible = false;


                        if (App.Role_Id == "RPTTO")
                            await CallGetServiceForGetApplicationData("LA");
                        else
                            await CallWebServiceForLeaveApplication();

                        actIndicatorForLeaveStatus.IsRunning = false;

                        await CallWebServiceForEvents();

                        actIndicatorForEvents.IsRunning = false;

                        ScrlForEvents.IsVisible = true;

                    }
                }

                else //No internet connection
                {
                    // Offline: balances come from the values cached on App and the leave list from
                    // the local database, so nothing here waits on the network.
                    HelperToast.ShortMessage(AppResources.OffLineModeAlert);

                    ScrlForEvents.IsVisible = false;
                    actIndicatorForEvents.IsVisible = false;

                    GrdactIndicatorForUserProfile.IsVisible = false;
                    lblPL.Text = App.PLBalance;
                    lblSL.Text = App.SLBalance;
                    lblCL.Text = App.CLBalance;
                    lblCOFF.Text = App.COFFBalance;

                    // Uses the same role split as the online path, but reads the local tables
                    // ensured at the start of this method.
                    if (App.Role_Id == "RPTTO")
                        GetDataFromLocalDB_Approval("LA");
                    else
                        GetDataFromLocalDB_Status();

                    // Only the very first load builds the calendar here; flag becomes 2, so a
                    // later online visit still runs the full profile load without rebuilding the
                    // calendar.
                    if (flag == 0)
                    {
                        flag = 2;
                        ActivityRunningStatus(true);

                        #region Calendar Code
                        //MonthNavigation
                        MonthNavigation.HeightRequest = Device.OS == TargetPlatform.Windows ? 50 : 32;
                        MonthNavigationLayout = MonthNavigation;

                        labels = new List<Label>();
                        frames = new List<RoundedFrame>();
                        buttons = new List<ButtonRound>();

                        if (Device.OS == TargetPlatform.Android)
                        {
                            MonthPicker.Title = "Month";
                            YearPicker.Title = "Year";
                        }

                        var gridColumn1 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
                        var gridColumnAuto = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };
                        var gridRow1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };

                        DayLabels = new Grid
                        {
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            RowSpacing = 0,
                            ColumnSpacing = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            ColumnDefinitions = {
                                gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1,
                                gridColumnAuto }
                        };


                        MainGrid = new Grid
                        {
                            VerticalOptions = LayoutOptions.Start,
                            RowSpacing = 0,
                            ColumnSpacing = 0,
                        };

                        MainCalendar = new Grid
                        {
                            VerticalOptions = LayoutOptions.Start,
                            RowSpacing = 0,
                            ColumnSpacing = 0,

                            ColumnDefinitions = {
                                gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1, gridColumn1 },
                            RowDefinitions = {
                                gridRow1, gridRow1, gridRow1, gridRow1, gridRow1, gridRow1,
                            },

                        };

                        RightArrow.WidthRequest = Convert.ToInt32(App.DeviceWidth * (0.075));
                        LeftArrow.WidthRequest = Convert.ToInt32(App.DeviceWidth * (0.075));

                        MonthPicker.SelectedIndexChanged += MonthPicker_SelectedIndexChanged;
                        YearPicker.SelectedIndexChanged += YearPicker_SelectedIndexChanged;

                        if (AttendanceCalendar.isIOSLoad && Device.OS == TargetPlatform.iOS)
                        {
                            int month = AttendanceCalendar.currentDate.Month;
                            int year = AttendanceCalendar.currentDate.Year;

                            YearPicker.SelectedIndex = YearPicker.Items.IndexOf(year.ToString());
                            MonthPicker.SelectedIndex = month - 1;

                        }
                        // End MonthNavigation

                        //Bind calendar cells to months
                        await FillCalendarWindows();
                        sl.BackgroundColor = Color.FromHex("#CCCCCC");

                        sl.HorizontalOptions = LayoutOptions.FillAndExpand;
                        sl.VerticalOptions = LayoutOptions.CenterAndExpand;
                        sl.Padding = new Thickness(0, 3, 0, 3);

                        if (App.DeviceWidth < 400)
                        {
                            sl.HeightRequest = 30;
                        }
                        else
                        {
                            sl.HeightRequest = 25;
                        }

                        sl.Margin = new Thickness(0, 1, 0, 1);

                        var sl1 = new StackLayout()
                        {
                            BackgroundColor = Color.FromHex("#FFFFFF"),
                            Padding = new Thickness(6, 0, 10, 0),
                        };

                        if (App.DeviceWidth < 400)
                        {
                            sl1.HeightRequest = 30;
                        }
                        else
                        {
                            sl1.HeightRequest = 25;
                        }

                        sl1.Children.Add(DayLabels);

                        sl.Children.Add(sl1);
                        MainView.Children.Add(sl);

                        MainGrid.Children.Add(MainCalendar);
                        MainView.Children.Add(MainGrid);
                        #endregion
                    }

                }

            }
            catch (Exception com)
            {
                // The user sees a generic not-responding alert, and only the stack trace is saved,
                // not the exception message.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");

                await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", com.StackTrace);
            }
            // Runs after the try/catch, so the favourites panel is set up even when loading
            // failed.
            Favstk.Padding = -5;
            // The guard keeps the shared favourites layout from being added twice, since this code
            // runs on every appearance.
            if (!Favstk.Children.Contains(itm._layout))
                Favstk.Children.Add(itm._layout);

            // The panel is created and its item template bound again on each appearance, with this
            // page passed as the binding context source.
            itm.CreatePanel();
            itm.BindItemTemplate("FavoriteListItems", this);



            // Clears the selection right after a row is chosen, so no leave row stays highlighted.
            lstLeaveApplication.ItemSelected += (sender, e) =>
            {
                var listView = (ListView)sender;
                listView.SelectedItem = null;

            };

            // Does the same for the approval list, which is the list shown to the RPTTO role.
            lstLeaveApplicationForApproval.ItemSelected += (sender, e) =>
            {
                var listView = (ListView)sender;
                listView.SelectedItem = null;
            };


        }

    }
}
