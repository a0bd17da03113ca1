/*
 * Builds a six-row, seven-column month calendar of round date buttons under a row of weekday
 * labels, then loads one month of attendance records and redraws the calendar. UIInitialize
 * creates the controls and does the first load. MonthChanged reloads when a month is picked from
 * MonthPicker. CallWebService fetches the records, gives each a colour from its remark text, saves
 * each row to objAttendanceDtlRepository and collects them in ListObjAttendanceTblList. The
 * loaders read StartDate and fill that list, and ChangeCalendar is awaited only after the load has
 * finished.
 */
using HRMS.Controls;
using HRMS.Interface;
using HRMS.Enum;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.View;
using HRMS.View.Attendance_PaySlip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Xamarin.Forms;

namespace HRMS.MenuController
{
    public partial class Home : ContentPage
    {

        /// <summary>
        /// Every call appends 42 new buttons, plus weekday labels and, on Android, 42 frames, to
        /// the labels, buttons and frames lists and to the layout grids. So it builds the grid
        /// once, and nothing here removes earlier controls. The busy state set first is always
        /// cleared in the finally block.
        /// </summary>
        public async System.Threading.Tasks.Task UIInitialize()
        {
            try
            {
                ActivityRunningStatus(true);
                // Row index i runs 0 to 5 and column index j runs 0 to 6. Six rows are enough for
                // a month whose 31 days spread over six calendar weeks.
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        // Weekday labels are made only during the first row, so exactly seven are
                        // added, one per column of DayLabels row 0.
                        if (i == 0)
                        {
                            // Screens narrower than 400 get a tight uniform margin with left
                            // alignment. Wider screens centre the label with a larger right
                            // margin.
                            if (App.DeviceWidth < 400)
                            {
                                labels.Add(new Label
                                {
                                    Margin = 3,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    VerticalOptions = LayoutOptions.StartAndExpand,
                                    TextColor = Color.Black,
                                    FontSize = 12,
                                    FontAttributes = FontAttributes.Bold
                                });
                            }
                            else
                            {
                                labels.Add(new Label
                                {
                                    Margin = new Thickness(6, 3, 10, 3),
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.StartAndExpand,
                                    TextColor = Color.Black,
                                    FontSize = 12,
                                    FontAttributes = FontAttributes.Bold,
                                });
                            }
                            //Set Weekday Label
                            DayLabels.Children.Add(labels.Last(), j, i);
                        }
                        // Set Buttons
                        if (Device.OS == TargetPlatform.iOS)
                        {
                            // On iOS the button is square, with each side 7.8 percent of the
                            // device width. For a width of 375 that is 29.25, which
                            // Convert.ToInt32 rounds to 29.
                            buttons.Add(new ButtonRound {
                                FontSize = calButtonFontSizeMedium,
                                Margin = 3,
                                WidthRequest=Convert.ToInt32((App.DeviceWidth)*(0.078)),
                                HeightRequest=Convert.ToInt32((App.DeviceWidth)*(0.078))
                            });
                        }
                        else
                        {
                            // Android adds one transparent frame per cell, in step with the
                            // buttons list. Index k in frames and in buttons therefore refers to
                            // the same cell, while on iOS frames stays empty.
                            frames.Add(new RoundedFrame
                            {
                                OutlineColor = Color.Transparent,
                                BackgroundColor = Color.Transparent
                            });
                            // Android sizes fall into width bands. Up to 360 uses the small font
                            // at 11.5 by 9.5 percent, so a width of 360 gives 41 by 34. From 361
                            // to 400 uses the medium font at 10.5 by 8.5 percent. Above 400 uses
                            // the large font with the small band's proportions.
                            if (App.DeviceWidth <= 360)
                            {
                                buttons.Add(new ButtonRound
                                {
                                    FontSize = calButtonFontSizeSmall,
                                    BackgroundColor=Color.Transparent,
                                    TextColor=Color.Black,
                                    Margin = 1,
                                    WidthRequest = Convert.ToInt32((App.DeviceWidth) * (0.115)),
                                    HeightRequest = Convert.ToInt32((App.DeviceWidth) * (0.095))
                                });
                            }
                            else if(App.DeviceWidth <= 400 && App.DeviceWidth > 360)
                            {
                                buttons.Add(new ButtonRound
                                {
                                    FontSize = calButtonFontSizeMedium,
                                    BackgroundColor = Color.Transparent,
                                    TextColor = Color.Black,
                                    Margin = 1,
                                    WidthRequest = Convert.ToInt32((App.DeviceWidth) * (0.105)),
                                    HeightRequest = Convert.ToInt32((App.DeviceWidth) * (0.085))
                                });
                            }
                            else
                            {
                                buttons.Add(new ButtonRound
                                {
                                    FontSize = calButtonFontSizeLarge,
                                    BackgroundColor = Color.Transparent,
                                    TextColor = Color.Black,
                                    Margin = 1,
                                    WidthRequest = Convert.ToInt32((App.DeviceWidth) * (0.115)),
                                    HeightRequest = Convert.ToInt32((App.DeviceWidth) * (0.095))
                                });
                            }
                        }
                        // All 42 buttons share one handler, so DateClickedEvent has to work out
                        // the clicked date from the sender.
                        buttons.Last().Clicked += DateClickedEvent;
                        // On Android the button and its frame share the single auto-sized cell of
                        // a small grid. The frame is added second, so it is drawn over the button,
                        // and the small grid then fills cell (j, i) of MainCalendar.
                        if (Device.OS == TargetPlatform.Android)
                        {
                            var DateBoxGrid = new Grid
                            {
                                Padding = new Thickness(3, 2, 3, 2)
                            };
                            DateBoxGrid.RowDefinitions.Add(new RowDefinition
                            {
                                Height = GridLength.Auto,
                            });
                            DateBoxGrid.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = GridLength.Auto
                            });
                            DateBoxGrid.Children.Add(buttons.Last());
                            DateBoxGrid.Children.Add(frames.Last());
                            MainCalendar.Children.Add(DateBoxGrid, j, i);
                        }
                        else
                        {
                            MainCalendar.Children.Add(buttons.Last(), j, i);
                        }
                    }
                }
                // Both branches load data for the month and year of StartDate. The online path
                // also saves each record locally, and the offline path reads the same month back
                // from the local store.
                if (App.CheckInternetConnection())
                {
                    await CallWebService(StartDate.Month, StartDate.Year);
                    Callegends.IsVisible = true;
                }
                else
                {
                    GetDataFromLocalDB(StartDate.Month, StartDate.Year);
                    // Only the offline path hides the user-profile indicator here.
                    GrdactIndicatorForUserProfile.IsVisible = false;
                    Callegends.IsVisible = true;
                }
                // CalandarChanges.All redraws everything once the month's data is in the list.
                await ChangeCalendar(CalandarChanges.All);
            }
            catch (Exception ex)
            {
                // Any failure during setup, including one from CallWebService other than a
                // WebException, ends here. The stack trace is written to Log.txt.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
            finally
            {
                ActivityRunningStatus(false);
            }
        }
        /// <summary>
        /// Because this is async void, the caller cannot await it or see its exceptions, so it
        /// handles them itself. A selection made while GrdactIndicatorForCalendar is visible is
        /// ignored, not queued.
        /// </summary>
        public async void MonthChanged(object sender)
        {
            try
            {
                //Make the activity indicator and display it and Change the Arrows mode to false
                if (GrdactIndicatorForCalendar.IsVisible == false)
                {
                    ActivityRunningStatus(true);
                    MainCalendar.IsVisible = false;
                    DayLabels.IsVisible = false;
                    sl.IsVisible = false;
                    DisableYearMonthSelection(false);
                    // SelectedIndex starts at 0, so index 2 becomes month 3, and StartDate moves
                    // to day 1 of that month in the same year. With no selection the index is -1,
                    // which gives month 0; the DateTime constructor then throws, and the catch
                    // below handles it.
                    selectedmonth = MonthPicker.SelectedIndex + 1;
                    StartDate = new DateTime(StartDate.Year, selectedmonth, 1);
                    if (Device.OS == TargetPlatform.Android)
                    {
                        // While loading, Android cells are greyed: frame outlines turn light grey
                        // and button text turns grey.
                        frames.ForEach(item => {
                            item.OutlineColor = Color.FromHex("#CCCCCC");
                        });
                        buttons.ForEach(item =>
                        {
                            item.TextColor = Color.Gray;
                        });
                    }
                    // The event and the command are both optional, and each receives the new
                    // first-of-month StartDate.
                    if (RightArrowClicked != null)
                        RightArrowClicked(sender, new DateTimeEventArgs { DateTime = StartDate });
                    if (RightArrowCommand != null)
                        RightArrowCommand.Execute(StartDate);
                    // The list is emptied first. If the online response is null or its Flag is
                    // false, CallWebService leaves it empty, and the calendar is redrawn with no
                    // records.
                    ListObjAttendanceTblList = new List<LstAttendanceDtl>();
                    if (App.CheckInternetConnection())
                    {
                        await CallWebService(StartDate.Month, StartDate.Year);
                    }
                    else
                    {
                        GrdactIndicatorForUserProfile.IsVisible = false;
                        GetDataFromLocalDB(StartDate.Month, StartDate.Year);
                    }
                    // Only the start-date change is applied here, unlike the full redraw in
                    // UIInitialize.
                    await ChangeCalendar(CalandarChanges.StartDate);
                    // These steps undo the hiding and busy state set above. They are skipped when
                    // an exception is thrown, which is why the catch calls ShowCalendar.
                    DisableYearMonthSelection(true);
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
        /// The query appends Month, Year and the employee code, for example
        /// Month=3&amp;Year=...&amp;EmpCd=... . The busy state is switched on but never off here,
        /// because the callers clear it. Only WebException is caught, so other exceptions reach the
        /// callers' catch blocks.
        /// </summary>
        public async System.Threading.Tasks.Task CallWebService(int Month, int Year)
        {

            try
            {
                ActivityRunningStatus(true);
                var AttendanceTable = await GetResponseFromWebService.GetResponse<RootObject_AttendanceTable>(ServiceURL.GetAttendanceTableList +
                                 "Month=" + Month + "&Year=" + Year + "&EmpCd=" + App.MyEmployeeId);
                    // A null response shows a server-error alert. A response whose Flag is false
                    // is ignored silently, and the list is left unchanged.
                    if (AttendanceTable != null)
                    {
                        if (AttendanceTable.Flag != false)
                        {
                            ListObjAttendanceTblList = null;
                            ListObjAttendanceTblList = new List<LstAttendanceDtl>();
                            // Each record is copied field by field into a new LstAttendanceDtl, so
                            // colour and relabelling changes do not touch the response object.
                            for (int i = 0; i < AttendanceTable.lstAttendanceDtl.Count; i++)
                            {
                                LstAttendanceDtl item = new LstAttendanceDtl();
                                item.AttendanceDt = AttendanceTable.lstAttendanceDtl[i].AttendanceDt;
                                item.EarlyDeparture = AttendanceTable.lstAttendanceDtl[i].EarlyDeparture;
                                item.InTime = AttendanceTable.lstAttendanceDtl[i].InTime;
                                item.LateArrival = AttendanceTable.lstAttendanceDtl[i].LateArrival;
                                item.OutTime = AttendanceTable.lstAttendanceDtl[i].OutTime;
                                item.OverTime = AttendanceTable.lstAttendanceDtl[i].OverTime;
                                item.Reason = AttendanceTable.lstAttendanceDtl[i].Reason;
                                item.Remark = AttendanceTable.lstAttendanceDtl[i].Remark;
                                // Each remark is lower-cased and trimmed, then tested against the
                                // categories in order, and the first match decides the colour. A
                                // null Remark throws here.
                                if (item.Remark.ToLower().Trim().Equals(strFullDay.ToLower()))
                                {
                                    item.RemarkColor = Color.FromHex(fullDayLightGreenHex);
                                }
                                else if (item.Remark.ToLower().Trim().Equals(strAbsent.ToLower()))
                                {
                                    // condition to check date is less or greater then current date.
                                    if (DateTime.ParseExact(AttendanceTable.lstAttendanceDtl[i].AttendanceDt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) > currDate)
                                    {
                                        // Absent days dated strictly after currDate are relabelled
                                        // and shown grey. Absent days on or before currDate stay
                                        // red. AttendanceDt must be in day/month/year form, or
                                        // ParseExact throws.
                                        string EmpRemark = "No Attendance Found";
                                        item.Remark = EmpRemark; item.RemarkColor = Color.FromHex("#BBBBBB");
                                    }
                                    else
                                    {
                                        item.RemarkColor = Color.FromHex(absentRedHex);
                                    }
                                }
                                else if (item.Remark.ToLower().Trim().Equals(strOnLeave.ToLower()))
                                {
                                    item.RemarkColor = Color.FromHex(onLeaveOrangeHex);
                                }
                                else if (item.Remark.ToLower().Trim().Equals(strWeekOff.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffMon.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffTue.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffWed.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffThur.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffFri.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffSat.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffSun.ToLower()) ||
                                    item.Remark.ToLower().Trim().Equals(strWeekOffHolidaySun.ToLower()))
                                {
                                    // The week-off test comes before the holiday test, so any
                                    // remark that exactly matches a week-off string, including the
                                    // holiday-Sunday variant, stays pink.
                                    item.RemarkColor = Color.FromHex(weekOffPinkHex);
                                }
                                else if (item.Remark.ToLower().Trim().Contains(strHoliday.ToLower()))
                                {
                                    // The holiday test uses Contains, so any remark that includes
                                    // the holiday text is replaced by "Paid Holiday" in grey.
                                    string EmpRemark = "Paid Holiday";
                                    item.Remark = EmpRemark;
                                    item.RemarkColor = Color.FromHex(holidayGreyHex);
                                }
                                else if (item.Remark.ToLower().Trim().Equals(strOD.ToLower()) || item.Remark.ToLower().Trim().Contains("od"))
                                {
                                    // Besides the exact match, any remaining remark that contains
                                    // the letters "od" anywhere is coloured on-duty green. The
                                    // half-day list below is tried only when that does not match.
                                    item.RemarkColor = Color.FromHex(onDutyGreenHex);
                                }
                                else if (item.Remark.ToLower().Trim().Equals(strFirstHalfAbsent.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strSecondHalfAbsent.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strFirstHalfPresent.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strSecondHalfPresent.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOff.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffMon.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffTue.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffWed.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffThur.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffFri.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffSat.ToLower()) ||
                                        item.Remark.ToLower().Trim().Equals(strHalfDayWeekOffSun.ToLower()))
                                {
                                    item.RemarkColor = Color.FromHex(halfDayBlueHex);
                                }

                                else
                                {
                                    // A remark that matches no category gets the same red as a
                                    // past absence.
                                    item.RemarkColor = Color.FromHex(absentRedHex);
                                }
                                item.Shift = AttendanceTable.lstAttendanceDtl[i].Shift;
                                item.WorkingHrs = AttendanceTable.lstAttendanceDtl[i].WorkingHrs;
                                // Each row is tagged with the requested month and year, not values
                                // taken from AttendanceDt.
                                item.month = Convert.ToString(Month);
                                item.year = Convert.ToString(Year);
                                // Each record is saved to the repository before it is added to the
                                // in-memory list. If Save throws part way through, earlier rows
                                // stay saved and the list is left partly filled.
                                objAttendanceDtlRepository.Save(item);
                                ListObjAttendanceTblList.Add(item);
                            }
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
    }
}
