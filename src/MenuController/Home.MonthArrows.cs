/*
 * Handles month-by-month navigation of the Home page's attendance calendar and repaints its day
 * buttons. Each arrow handler ignores taps while the calendar busy indicator is visible and keeps
 * the month within a range: no earlier than January ten years back and no later than the current
 * month. It then hides the calendar and pickers, moves StartDate one month, notifies listeners,
 * resyncs the year and month pickers, and loads attendance from the web service or the local
 * database. ChangeCalendar then colours each day button from ListObjAttendanceTblList before
 * everything is shown again. Any failure shows an alert and writes the stack trace to Log.txt.
 */
using System;
using Xamarin.Forms;
using HRMS.CustomControl;
using HRMS.Interface;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.View;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using HRMS.Enum;
using Rg.Plugins.Popup.Extensions;

namespace HRMS.MenuController
{
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Steps the calendar back one month, reloads that month's attendance and repaints the
        /// grid.
        /// </summary>
        async void LeftArrowTapped(object s, EventArgs e)
        {
            try
            {
                // The busy indicator doubles as a re-entry guard, so rapid taps cannot start
                // overlapping loads.
                if (GrdactIndicatorForCalendar.IsVisible)
                    return;

                // Pins the date to the first of the month so the bound checks and AddMonths work
                // on whole months; for example, 31 March 2024 becomes 1 March 2024 and then 1
                // February 2024.
                StartDate = new DateTime(StartDate.Year, StartDate.Month, 1);

                // Lower bound: if the current year is 2024, a tap while January 2014 is shown does
                // nothing.
                if (!(StartDate.Year == DateTime.Now.AddYears(-10).Year && StartDate.Month == 1))
                {
                    // Calendar, day labels and pickers stay hidden and locked until the new month
                    // is loaded and painted, so no stale month is tapped mid-reload.
                    ActivityRunningStatus(true);

                    MainCalendar.IsVisible = false;
                    DayLabels.IsVisible = false;
                    sl.IsVisible = false;
                    DisableYearMonthSelection(false);

                    StartDate = StartDate.AddMonths(-1);
                    // Listeners and the command receive the new month start, not the previous one.
                    LeftArrowClicked?.Invoke(s, new DateTimeEventArgs() { DateTime = StartDate });

                    if (LeftArrowCommand != null)
                        LeftArrowCommand.Execute(StartDate);

                    // IndexOf gives -1 when the year is not among the picker items.
                    YearPicker.SelectedIndex = YearPicker.Items.IndexOf(StartDate.Year.ToString());
                    MonthPicker.SelectedIndex = StartDate.Month - 1;

                    // Month - 1 is always 0 to 11, so in practice this fallback is reached only
                    // when the year is not listed, and both pickers then reset to today.
                    if (YearPicker.SelectedIndex < 0 || MonthPicker.SelectedIndex < 0)
                    {
                        YearPicker.SelectedIndex = YearPicker.Items.IndexOf(DateTime.Now.Year.ToString());
                        MonthPicker.SelectedIndex = Convert.ToInt32(DateTime.Now.Month - 1);
                    }

                    // With a connection the month comes from the web service; otherwise it is read
                    // from the local database, and the profile indicator is hidden because no
                    // network call will clear it.
                    if (App.CheckInternetConnection())
                    {
                        await CallWebService(StartDate.Month, StartDate.Year);
                    }
                    else
                    {
                        GrdactIndicatorForUserProfile.IsVisible = false;
                        GetDataFromLocalDB(StartDate.Month, StartDate.Year);
                    }

                    // Painting runs only after the data load, so the attendance list reflects the
                    // new month.
                    await ChangeCalendar(CalandarChanges.StartDate);

                    // Restores the controls hidden above and stops the busy indicator, which also
                    // re-enables arrow taps.
                    this.DisableYearMonthSelection(true);

                    sl.IsVisible = true;
                    DayLabels.IsVisible = true;
                    MainCalendar.IsVisible = true;
                    ActivityRunningStatus(false);
                }

            }
            catch (Exception ex)
            {
                // On failure the calendar is shown again, the user is alerted and the stack trace
                // is appended to the log.
                ShowCalendar();
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Advances the calendar one month using the same hide, load, paint and show sequence as
        /// the left arrow.
        /// </summary>
        async void RightArrowTapped(object s, EventArgs e)
        {
            try
            {
                if (GrdactIndicatorForCalendar.IsVisible)
                    return;

                StartDate = new DateTime(StartDate.Year, StartDate.Month, 1);


                // Upper bound: if today is in March 2024, a tap while February is shown moves to
                // March, and a tap while March is shown does nothing.
                if (!(StartDate > DateTime.Now || (StartDate.Month == DateTime.Now.Month && StartDate.Year == DateTime.Now.Year)))
                {
                    ActivityRunningStatus(true);

                    MainCalendar.IsVisible = false;
                    DayLabels.IsVisible = false;
                    sl.IsVisible = false;
                    DisableYearMonthSelection(false);

                    StartDate = StartDate.AddMonths(1);
                    RightArrowClicked?.Invoke(s, new DateTimeEventArgs() { DateTime = StartDate });

                    if (RightArrowCommand != null)
                        RightArrowCommand.Execute(StartDate);

                    YearPicker.SelectedIndex = YearPicker.Items.IndexOf(StartDate.Year.ToString());
                    MonthPicker.SelectedIndex = StartDate.Month - 1;

                    if (YearPicker.SelectedIndex < 0 || MonthPicker.SelectedIndex < 0)
                    {
                        YearPicker.SelectedIndex = YearPicker.Items.IndexOf(DateTime.Now.Year.ToString());
                        MonthPicker.SelectedIndex = Convert.ToInt32(DateTime.Now.Month - 1);
                    }

                    if (App.CheckInternetConnection())
                    {
                        await CallWebService(StartDate.Month, StartDate.Year);
                    }
                    else
                    {
                        GrdactIndicatorForUserProfile.IsVisible = false;
                        GetDataFromLocalDB(StartDate.Month, StartDate.Year);
                    }

                    await ChangeCalendar(CalandarChanges.StartDate);

                    this.DisableYearMonthSelection(true);

                    sl.IsVisible = true;
                    DayLabels.IsVisible = true;
                    MainCalendar.IsVisible = true;
                    ActivityRunningStatus(false);
                }
            }
            catch (Exception ex)
            {
                ShowCalendar();
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Paints every day button from CalendarStartDate onward, one day per button, colouring
        /// days that have an attendance record with that record's RemarkColor and all others grey.
        /// </summary>
        public async Task ChangeCalendar(CalandarChanges changes)
        {
            try
            {
                // This local StartDate hides the page field of the same name, so the walk below
                // never changes the month the arrows track.
                DateTime StartDate = CalendarStartDate;
                LstAttendanceDtl CalendarObjAttendance = new LstAttendanceDtl();
                // Both branches paint identically; only this one starts the busy indicator.
                if (CalendarStartDate < DateTime.Now)
                {
                    ActivityRunningStatus(true);

                    for (int i = 0; i < buttons.Count; i++)
                    {
                        // App.GetDate turns the day into a string that is compared with
                        // AttendanceDt by exact equality, so both must use the same format.
                        var currentdate = App.GetDate(StartDate.Date);
                        if (ListObjAttendanceTblList != null && !string.IsNullOrEmpty(currentdate))
                        {
                            // Find returns null when no record matches the day, which selects the
                            // grey styling below.
                            CalendarObjAttendance = ListObjAttendanceTblList.Find(s => s.AttendanceDt.Equals(currentdate));
                        }
                        // The first seven buttons form the first row, so their dates give the
                        // weekday header labels, rewritten only when the StartDay flag is set.
                        if (i < 7)
                        {
                            if (WeekdaysShow)
                            {
                                if (changes.HasFlag(CalandarChanges.StartDay))
                                {
                                    labels[i].Text = StartDate.ToString(WeekdaysFormat);
                                }
                            }
                        }

                        buttons[i].Text = string.Format("{0}", StartDate.Day);
                        if (CalendarObjAttendance != null)
                        {
                            buttons[i].BackgroundColor = CalendarObjAttendance.RemarkColor;
                            buttons[i].TextColor = Color.FromHex("#FFFFFF");
                            buttons[i].Opacity = 0.8;
                            // On Android the surrounding frame is made invisible; elsewhere a
                            // one-unit border in the fill colour makes the outline blend with the
                            // button.
                            if (Device.OS == TargetPlatform.Android)
                            {
                                frames[i].Opacity = 0;
                            }
                            else
                            {
                                buttons[i].BorderWidth = 1;
                                buttons[i].BorderColor = Color.Transparent;
                                buttons[i].BorderColor = CalendarObjAttendance.RemarkColor;
                            }

                            SetButtonNormal(buttons[i], true);
                        }
                        else
                        {
                            // Days without a record get a grey fill, a matching border and
                            // out-of-month styling.
                            buttons[i].BackgroundColor = Color.FromHex("#CCCCCC");
                            buttons[i].TextColor = Color.FromHex("#FFFFFF"); ;
                            buttons[i].Opacity = 0.8;
                            if (Device.OS == TargetPlatform.Android)
                            {
                                frames[i].Opacity = 0;
                            }
                            else
                            {
                                buttons[i].BorderWidth = 1;
                                buttons[i].BorderColor = Color.Transparent;
                                buttons[i].BorderColor = Color.FromHex("#CCCCCC");
                            }
                            SetButtonOutSideMonth(buttons[i]);
                        }

                        // Each button keeps its own date before the walk moves on to the next day.
                        buttons[i].Date = StartDate;
                        StartDate = StartDate.AddDays(1);
                    }
                }
                else
                {
                    // Same painting as above, used when CalendarStartDate is not earlier than now.
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        var currentdate = App.GetDate(StartDate.Date);
                        if (ListObjAttendanceTblList != null && !string.IsNullOrEmpty(currentdate))
                        {
                            CalendarObjAttendance = ListObjAttendanceTblList.Find(s => s.AttendanceDt.Equals(currentdate));
                        }

                        if (i < 7)
                        {
                            if (WeekdaysShow)
                            {
                                if (changes.HasFlag(CalandarChanges.StartDay))
                                {
                                    labels[i].Text = StartDate.ToString(WeekdaysFormat);
                                }
                            }
                        }

                        buttons[i].Text = string.Format("{0}", StartDate.Day);
                        if (CalendarObjAttendance != null)
                        {
                            buttons[i].BackgroundColor = CalendarObjAttendance.RemarkColor;
                            buttons[i].TextColor = Color.FromHex("#FFFFFF");
                            buttons[i].Opacity = 0.8;
                            if (Device.OS == TargetPlatform.Android)
                            {
                                frames[i].Opacity = 0;
                            }
                            else
                            {
                                buttons[i].BorderWidth = 1;
                                buttons[i].BorderColor = Color.Transparent;
                                buttons[i].BorderColor = CalendarObjAttendance.RemarkColor;
                            }
                            SetButtonNormal(buttons[i], true);
                        }
                        else
                        {
                            buttons[i].BackgroundColor = Color.FromHex("#CCCCCC");
                            buttons[i].TextColor = Color.FromHex("#FFFFFF");
                            buttons[i].Opacity = 0.8;
                            if (Device.OS == TargetPlatform.Android)
                            {
                                frames[i].Opacity = 0;
                            }
                            else
                            {
                                buttons[i].BorderWidth = 1;
                                buttons[i].BorderColor = Color.Transparent;
                                buttons[i].BorderColor = Color.FromHex("#CCCCCC");
                            }
                            SetButtonOutSideMonth(buttons[i]);
                        }

                        buttons[i].Date = StartDate;
                        StartDate = StartDate.AddDays(1);
                    }
                }

                // Stops the busy indicator whether or not the first branch started it.
                ActivityRunningStatus(false);
            }
            catch (Exception ex)
            {
                // Errors here are reported and logged, not rethrown, so awaiting callers carry on
                // to restore the calendar.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }
    }
}
