/*
 * Builds a read-only detail page for one attendance record. Each field row is sized, then shown or
 * hidden depending on whether its value carries data. The page is bound to the record, and its
 * title is set to the record's date, reformatted from its stored day/month/year text.
 */
using static HRMS.ServiceLayer.ServiceClasses;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS.View.Attendance_PaySlip
{
    public partial class AttendanceTableDetail : ContentPage
    {
        public AttendanceTableDetail(LstAttendanceDtl obj)
        {
            InitializeComponent();

            // An empty back-button title means a page pushed on top of this one shows no text
            // beside its back arrow.
            NavigationPage.SetBackButtonTitle(this, "");
            // Captions take 40% of the device width and values take 60%, so each row spans the
            // full width. For example, a width of 360 gives 144 for each caption and 216 for each
            // value.
            lblTitleInTime.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleOutTime.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleLateArrival.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleEarlyDeparture.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleWorkingHours.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleRemark.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleReason.WidthRequest = App.DeviceWidth * 0.4;
            lblTitleShift.WidthRequest = App.DeviceWidth * 0.4;
            lblInTime.WidthRequest = App.DeviceWidth * 0.6;
            lblOutTime.WidthRequest = App.DeviceWidth * 0.6;
            lblLateArrival.WidthRequest = App.DeviceWidth * 0.6;
            lblEarlyDeparture.WidthRequest = App.DeviceWidth * 0.6;
            lblWorkingHrs.WidthRequest = App.DeviceWidth * 0.6;
            lblRemark.WidthRequest = App.DeviceWidth * 0.6;
            lblReason.WidthRequest = App.DeviceWidth * 0.6;
            lblShift.WidthRequest = App.DeviceWidth * 0.6;

            // A row is hidden when its value is "-" or the empty string; a null value matches
            // neither test and leaves the row visible. Both branches set IsVisible explicitly, so
            // the result does not depend on the XAML default.
            if (obj.InTime == "-" || obj.InTime == "")
            {
                stkInTime.IsVisible = false;
            }
            else
            {
                stkInTime.IsVisible = true;
            }
            if (obj.OutTime == "-" || obj.OutTime == "")
            {
                stkOutTime.IsVisible = false;
            }
            else
            {
                stkOutTime.IsVisible = true;
            }
            if (obj.LateArrival == "-" || obj.LateArrival == "")
            {
                stkLateArrival.IsVisible = false;
            }
            else
            {
                stkLateArrival.IsVisible = true;
            }
            if (obj.EarlyDeparture == "-" || obj.EarlyDeparture == "")
            {
                stkEarlyDeparture.IsVisible = false;
            }
            else
            {
                stkEarlyDeparture.IsVisible = true;
            }
            if (obj.WorkingHrs == "-" || obj.WorkingHrs == "")
            {
                stkWorkingHour.IsVisible = false;
            }
            else
            {
                stkWorkingHour.IsVisible = true;
            }
            if (obj.Remark == "-" || obj.Remark == "")
            {
                stkRemark.IsVisible = false;
            }
            else
            {
                stkRemark.IsVisible = true;
            }
            if (obj.Reason== "-" || obj.Reason == "")
            {
                stkReason.IsVisible = false;
            }
            else
            {
                stkReason.IsVisible = true;
            }
            if (obj.Shift == "-" || obj.Shift == "")
            {
                stkShift.IsVisible = false;
            }
            else
            {
                stkShift.IsVisible = true;
            }
            BindingContext = obj;
            // ParseExact with the invariant culture needs two-digit day and month, slashes and a
            // four-digit year. Any other shape throws a FormatException, which fails the
            // constructor.
            DateTime dt = DateTime.ParseExact(obj.AttendanceDt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // No culture is passed here, so the month and weekday names follow the device's
            // current culture.
            string date = dt.Date.ToString("dd MMM yyyy, dddd");

            Title = date;
        }
    }
}
