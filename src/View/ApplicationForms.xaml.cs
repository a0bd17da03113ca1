/*
 * Lets an employee file leave, OD, COFF and missing-punch applications, and look up late/early
 * attendance, on one page with five forms; a type picker decides which form is shown. Each time
 * the page appears, OnAppearing sets the date formats and loads leave types from the server into
 * DicLeaveType and pckrLeave. It then fills the half-day and in/out pickers and wires the handlers
 * that recompute day counts. Date and half-day changes write the shared fields ApplyLeave and
 * ODApplyLeave, which the labels, validation and requests all read. Each save handler validates
 * its fields, checks connectivity and posts JSON through GetResponseFromWebService, then shows a
 * toast and clears the form, or shows an alert. A toolbar item toggles the page as a favorite, and
 * the back button replaces the main page with the side menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Controls;
using Newtonsoft.Json;
using static HRMS.ServiceLayer.ServiceClasses;
using System.Net;
using HRMS.ServiceLayer;
using HRMS.MenuController;
using HRMS.View;
using System.Net.NetworkInformation;
using HRMS.Interface;

namespace HRMS
{
    public partial class ApplicationForms : ContentPage
    {
        #region Properties

        /// <summary>
        /// isExists receives the favorites repository's StatusMessage after CheckFavorite, and only
        /// the value "1" shows the favorited icon; favoriteStatus holds the status read after
        /// adding or removing a favorite.
        /// </summary>
        string isExists = "", favoriteStatus = "";
        /// <summary>
        /// Only the keys are used, as the two half-day choices in both the leave and OD session
        /// pickers; their order makes index 0 the first half and index 1 the second half, which the
        /// day-count and session code depend on.
        /// </summary>
        Dictionary<string, string> Halves = new Dictionary<string, string>() { { "First Half", "one" }, { "Second Half", "two" } };
        Dictionary<string, string> INOUT = new Dictionary<string, string>() { { "In Time", "one" }, { "Out Time", "two" } };
        /// <summary>
        /// Filled from the leave-type service: the key is the leave code sent to the server and the
        /// value is the text shown in pckrLeave, so a selection is turned back into a code by
        /// searching the values.
        /// </summary>
        Dictionary<string, string> DicLeaveType = new Dictionary<string, string>();
        /// <summary>
        /// Leave code of the current pckrLeave choice, emptied when the leave form is cleared; the
        /// value "LWP" skips both the balance comparison in SaveLeave and the balance display.
        /// </summary>
        private string PickedLeaveType = "";
        /// <summary>
        /// Set to false when the late/early attendance query comes back with an unsuccessful flag.
        /// </summary>
        public bool responseflag;

        #endregion


        #region View Initialization

        /// <summary>
        /// Builds the XAML, then fills the application-type picker, which selects and shows the
        /// leave form, then creates the favorites toolbar item; an empty back-button title means
        /// pages pushed from here show no text beside their back arrow.
        /// </summary>
        public ApplicationForms()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            FillLeaveAppType();
            AddFavoriteImage();
        }

        /// <summary>
        /// Runs on every appearance, not only the first, so each step below must cope with pickers
        /// and dictionaries that may already be filled.
        /// </summary>
        async protected override void OnAppearing()
        {
            base.OnAppearing();

            // Without a connection the leave picker and leave buttons start disabled, but the rest
            // of the setup still runs.
            if (!App.CheckInternetConnection())
            {
                pckrLeave.IsEnabled = false;
                btnLeavecancel.IsEnabled = false;
                btnLeavesave.IsEnabled = false;
            }

            // Sets only the display format of the date pickers; the values sent to the server are
            // formatted separately by App.GetDate.
            this.DatePickerOD_FromDate.Format = "dd/MM/yyyy";
            this.DatePickerOD_ToDate.Format = "dd/MM/yyyy";


            this.DatePickerLa_FromDate.Format = "dd/MM/yyyy";
            this.DatePickerLa_ToDate.Format = "dd/MM/yyyy";


            this.DatePickerCoffFromDate.Format = "dd/MM/yyyy";

            this.DatePickerAttendanceDate.Format = "dd/MM/yyyy";

            this.DatePickerLateEarlyFromDate.Format = "dd/MM/yyyy";
            this.DatePckrLateEarlyToDate.Format = "dd/MM/yyyy";

            #region  NextFocus

            // Pressing return in one entry moves focus to the next field of the same form.
            this.txtboxLa_ContactDetail.EntryCompleted += (sender, e) => { txtboxLa_Reason.Focus(); };
            this.EntryPlaceName.EntryCompleted += (sender, e) => { EditorOD_Reasonbox.Focus(); };
            this.txtNoOfCOFF.EntryCompleted += (sender, e) => { txtTotalOTHours.Focus(); };
            this.txtTotalOTHours.EntryCompleted += (sender, e) => { txtboxCoffReason.Focus(); };

            #endregion

            // The scroll view stays hidden and the spinner runs until the leave types are loaded,
            // so the leave picker is not used while it is still empty.
            this.ScrollLeave.IsVisible = false;
            this.IndicatiorLeave.IsRunning = true;

            // Awaited first because it fills DicLeaveType and pckrLeave and attaches the leave
            // recompute handlers before the other forms are set up.
            await InitiallizationLeave();

            InitializationMissPunch();

            InitializationOD();


            // Removing before adding keeps a single subscription, even though FillLeaveAppType in
            // the constructor already attached this handler.
            PckrStatusType.SelectedIndexChanged -= PckrStatusType_SelectedIndexChanged;
            PckrStatusType.SelectedIndexChanged += PckrStatusType_SelectedIndexChanged;

            // Focusing a leave date picker recomputes the requested days, so the label matches the
            // current dates and halves before a new date is picked.
            DatePickerLa_FromDate.Focused += (sender, e) =>
            {
                Get_Leave();
                lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
            };

            DatePickerLa_ToDate.Focused += (sender, e) =>
            {
                Get_Leave();
                lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
            };


            // Same refresh for the OD date pickers, writing ODApplyLeave into the OD days label.
            DatePickerOD_FromDate.Focused += (sender, e) =>
            {
                GetOD_Leave();
                lblNumberOfDays.Text = ODApplyLeave.ToString();
            };

            DatePickerOD_ToDate.Focused += (sender, e) =>
            {
                GetOD_Leave();
                lblNumberOfDays.Text = ODApplyLeave.ToString();
            };

            // Filters and caps the contact number as it is typed; OnDisappearing detaches it
            // again.
            this.txtboxLa_ContactDetail.EntryTextChanged += OnTextChangedEntry;
            DatePickerCoffFromDate.DateSelected += DatePickerCoffFromDate_DateSelected;

            // The form becomes visible only after every picker has its items and handlers.
            IndicatiorLeave.IsRunning = false;
            ScrollLeave.IsVisible = true;

        }

        /// <summary>
        /// Detaches handlers and empties the dictionaries. The pickers keep their items, so on the
        /// next appearance the Items.Count checks skip refilling them from the emptied Halves.
        /// DicLeaveType is filled again from the server.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.PckrStatusType.SelectedIndexChanged -= PckrStatusType_SelectedIndexChanged;

            //OD APPLICATION
            this.PckrOD_ToDay.SelectedIndexChanged -= PckrToDay_SelectedIndexChanged;
            this.PckrOD_FromDay.SelectedIndexChanged -= PckrFromDay_SelectedIndexChanged;

            this.DatePickerOD_ToDate.DateSelected -= DatePickerToDate_DateSelected;
            this.DatePickerOD_FromDate.DateSelected -= DatePickerFromDate_DateSelected;


            //LEAVE APPLICATION
            this.PckrLa_ToDay.SelectedIndexChanged -= PckrToDay_SelectedIndexChanged;
            this.PckrLa_FromDay.SelectedIndexChanged -= PckrFromDay_SelectedIndexChanged;

            this.DatePickerLa_ToDate.DateSelected -= DatePickerToDate_DateSelected;
            this.DatePickerLa_FromDate.DateSelected -= DatePickerFromDate_DateSelected;


            this.pckrLeave.SelectedIndexChanged -= PckrLeave_SelectedIndexChanged;

            this.txtboxLa_ContactDetail.EntryTextChanged -= OnTextChangedEntry;

            DicLeaveType.Clear();
            Halves.Clear();
            INOUT.Clear();
        }

        #endregion


        #region FillLeaveAppType + DatePicker TapEvents

        /// <summary>
        /// Fills the application-type picker once with five localized labels; DisableGrid compares
        /// the selected label with these same resource strings, so both places must use matching
        /// values.
        /// </summary>
        private void FillLeaveAppType()
        {
            try
            {
                if (PckrStatusType.Items.Count <= 0)
                {
                    PckrStatusType.Items.Add(AppResources.LLeaveApplication);
                    PckrStatusType.Items.Add(AppResources.LODApplication);
                    PckrStatusType.Items.Add(AppResources.LCOFFApplication);
                    PckrStatusType.Items.Add(AppResources.LMissingPunchApplication);
                    PckrStatusType.Items.Add(AppResources.LLateComeEarlyGo);
                }

                // Subscribing before setting index 0 lets that assignment fire the handler, which
                // clears and shows the leave form as the starting view.
                PckrStatusType.SelectedIndexChanged += PckrStatusType_SelectedIndexChanged;
                PckrStatusType.SelectedIndex = 0;
            }
            catch (Exception)
            {
            }
        }

        #endregion




        #region Calendar Image Tapped

        /// <summary>
        /// Focuses the picker that belongs to the tapped calendar or shift icon, chosen by the
        /// image's ClassId. For the leave and OD date icons it also recomputes the day count and
        /// shows it at once. Any other ClassId does nothing.
        /// </summary>
        public void CalenderImageTapped(object sender, EventArgs args)
        {
            // The cast expects the sender to be an Image; the ClassId strings below must match
            // those set on the images in the XAML.
            string fromFocus = (sender as Xamarin.Forms.Image).ClassId;
            switch (fromFocus)
            {
                //For OD
                case "FrmODToShift":
                    PckrOD_ToDay.Focus();
                    break;
                case "FrmODFromShift":
                    PckrOD_FromDay.Focus();
                    break;
                //For OD
                case "ImgODFromDate":
                    DatePickerOD_FromDate.Focus();
                    GetOD_Leave();
                    lblNumberOfDays.Text = ODApplyLeave.ToString();
                    break;
                case "ImgOdToDate":
                    DatePickerOD_ToDate.Focus();
                    GetOD_Leave();
                    lblNumberOfDays.Text = ODApplyLeave.ToString();
                    break;
                //For Leave
                case "ImgLAToDate":
                    DatePickerLa_ToDate.Focus();
                    Get_Leave();
                    lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
                    break;
                case "ImgLAFromDate":
                    DatePickerLa_FromDate.Focus();
                    Get_Leave();
                    lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
                    break;
                //For Coff
                case "ImgCoffFromDate":
                    DatePickerCoffFromDate.Focus();
                    break;

                //LateEarly Coming Going
                case "ImgLETodate":
                    DatePckrLateEarlyToDate.Focus();
                    break;
                case "ImgLEFromdate":
                    DatePickerLateEarlyFromDate.Focus();
                    break;


                //Misspunch
                case "ImgMissPunchDate":
                    DatePickerAttendanceDate.Focus();
                    break;
            }
        }

        #endregion




        #region Validation

        /// <summary>
        /// Returns whether the text contains a time of the form hh:mm:ss, with hours 00 to 23 and
        /// minutes and seconds 00 to 59. SaveCoff appends ":00" to its hh:mm field, so "08:30" is
        /// tested as "08:30:00" and passes, while "24:00" becomes "24:00:00" and fails because no
        /// two-digit hour there matches.
        /// </summary>
        public bool ValidateTime(string time)
        {
            try
            {
                Regex reg = new Regex(@"(([0-1][0-9])|([2][0-3])):([0-5][0-9]):([0-5][0-9])");
                return reg.IsMatch(time);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Shapes the COFF count entry as it is typed into a digit, a dot and a digit. Trace:
        /// typing "1" gives length 1, so the text becomes "1."; typing "5" gives "1.5"; one more
        /// digit makes length 4, and that digit is dropped, leaving "1.5".
        /// </summary>
        void OnChangeNoOfCoff(object sender, EventArgs e)
        {

            Entry entry = sender as Entry;
            string val = entry.Text;

            // A "N" or "-" anywhere makes the last character be removed, which undoes the
            // keystroke that was just added.
            if (val.Contains("N") || val.Contains("-"))
            {
                val = val.Remove(val.Length - 1);
            }
            // Keeps only letters, digits, underscore, dot and hyphen; the half-second timeout
            // bounds how long the regex may run.
            val = Regex.Replace(val, @"[^\w\.-]", "",
                                RegexOptions.None, TimeSpan.FromSeconds(.5));
            // A dot anywhere other than index 1 drops the last character, so "12." becomes "12".
            if (val.Contains(".") && val.IndexOf('.') != 1)
            {
                val = val.Remove(val.Length - 1);

            }
            // The dot is appended after any single character, so backspacing "1." to "1" puts the
            // dot straight back.
            if (val.Length == 1)
            {
                val += ".";
            }
            if (val.Length == 4)
            {
                val = val.Remove(val.Length - 1);
            }
            entry.Text = val;
        }

        /// <summary>
        /// Shapes the OT hours entry into hh:mm as it is typed. Trace: "0", then "08", which has
        /// length 2 and becomes "08:"; then "08:3" and "08:30"; a sixth character makes length 6
        /// and is dropped.
        /// </summary>
        void CoffTimeChanged(object sender, EventArgs e)
        {
            Entry entry = sender as Entry;
            string val = entry.Text;
            // Any dot makes the last character be removed.
            if (val.Contains("."))
            {
                val = val.Remove(val.Length - 1);
            }
            // A colon that is not at index 2 drops the last character, so "8:" becomes "8".
            if (val.Contains(":") && val.IndexOf(':') != 2)
            {
                val = val.Remove(val.Length - 1);

            }
            if (val.Length == 2)
            {
                val += ":";
            }
            if (val.Length == 6)
            {
                val = val.Remove(val.Length - 1);
            }
            entry.Text = val;
        }

        /// <summary>
        /// Filters the contact-detail entry as it is typed. A keystroke that adds "N", "-" or "."
        /// is undone, other non-word characters are stripped, and the length is capped. SaveLeave
        /// separately asks for at least 10 characters when the field is not empty.
        /// </summary>
        void OnTextChangedEntry(object sender, EventArgs e)
        {
            Entry entry = sender as Entry;
            string val = entry.Text;
            // The maximum length, 15, is held as a string and parsed on each call.
            string mobileNum = "15";
            if (val.Contains("N") || val.Contains("-") || val.Contains("."))
            {
                val = val.Remove(val.Length - 1);
            }
            val = Regex.Replace(val, @"[^\w\.-]", "",
                                RegexOptions.None, TimeSpan.FromSeconds(.5));

            entry.Text = val;

            // Only one character is cut when over the limit, which is enough when text grows one
            // character at a time; text longer by more keeps its extra characters.
            if (val.Length > int.Parse(mobileNum))
            {
                val = val.Remove(val.Length - 1);
                entry.Text = val;
            }
        }

        #endregion




        #region Applying/Cancel Application - Button Disability + Grid Isvisible

        /// <summary>
        /// Enables or disables, together, the save and cancel buttons of the leave, OD, COFF and
        /// missing-punch forms and the late/early Get Data and Reset buttons.
        /// </summary>
        void ButtonDisability(bool flag)
        {
            btnODsave.IsEnabled = flag;
            btnODcancel.IsEnabled = flag;

            btnLeavesave.IsEnabled = flag;
            btnLeavecancel.IsEnabled = flag;

            btnCoffsave.IsEnabled = flag;
            btnCoffcancel.IsEnabled = flag;

            btnMissPunchsave.IsEnabled = flag;
            btnMissPunchcancel.IsEnabled = flag;

            btnGetData.IsEnabled = flag;
            btnReset.IsEnabled = flag;
        }


        /// <summary>
        /// Hides and disables all five forms, then clears, shows and enables the one whose resource
        /// label equals GridName. A name that matches none of the labels leaves every form hidden.
        /// </summary>
        private void DisableGrid(string GridName)
        {
            LeaveApplicationForm.IsVisible = false;
            ODApplicationForm.IsVisible = false;
            CoofApplicationForm.IsVisible = false;
            LateEarlyApplicationForm.IsVisible = false;
            MissPunchApplicationForm.IsVisible = false;

            LeaveApplicationForm.IsEnabled = false;
            ODApplicationForm.IsEnabled = false;
            CoofApplicationForm.IsEnabled = false;
            LateEarlyApplicationForm.IsEnabled = false;
            MissPunchApplicationForm.IsEnabled = false;

            if (GridName == AppResources.LLeaveApplication)
            {
                ClearLeaveContent();
                LeaveApplicationForm.IsVisible = true;
                LeaveApplicationForm.IsEnabled = true;
            }
            else if (GridName == AppResources.LODApplication)
            {
                ClearODContent();
                ODApplicationForm.IsVisible = true;
                ODApplicationForm.IsEnabled = true;
            }
            else if (GridName == AppResources.LCOFFApplication)
            {
                clearCoffContent();
                CoofApplicationForm.IsVisible = true;
                CoofApplicationForm.IsEnabled = true;
            }
            else if (GridName == AppResources.LLateComeEarlyGo)
            {
                clearLateEarlyContent();
                LateEarlyApplicationForm.IsVisible = true;
                LateEarlyApplicationForm.IsEnabled = true;
            }
            else if (GridName == AppResources.LMissingPunchApplication)
            {
                clearMisspunchContent();
                MissPunchApplicationForm.IsVisible = true;
                MissPunchApplicationForm.IsEnabled = true;
            }

        }

        /// <summary>
        /// Runs on every application-type change. The buttons are enabled only while a connection
        /// exists, then the chosen form is shown. A null sender or null selection skips the form
        /// switch.
        /// </summary>
        private void PckrStatusType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!App.CheckInternetConnection())
            {
                ButtonDisability(false);
            }
            else
            {
                ButtonDisability(true);
            }

            if (sender != null)
            {
                if ((sender as Xamarin.Forms.Picker).SelectedItem != null)
                {
                    DisableGrid((sender as Xamarin.Forms.Picker).SelectedItem.ToString());
                }
            }

        }

        /// <summary>
        /// Picking a COFF date asks the server for the COFF count and OT hours of that date to
        /// prefill the form; offline, an alert is shown instead. Exceptions are swallowed.
        /// </summary>
        async private void DatePickerCoffFromDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                if (App.CheckInternetConnection())
                {
                    IndicatiorCoff.IsRunning = true;

                    await CallWebServiceCOffAppDtlFromDateChange();

                    IndicatiorCoff.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            catch (Exception)
            {
            }
        }




        #region Applying/Cancel OD's
        /// <summary>
        /// The cancel button is disabled while the form clears and enabled again afterwards.
        /// </summary>
        private void CancelOD(object sender, EventArgs e)
        {
            btnODcancel.IsEnabled = false;
            ClearODContent();
            btnODcancel.IsEnabled = true;
        }
        /// <summary>
        /// Resets the OD form to today with the first half on both ends. With both dates today and
        /// both first halves, GetOD_Leave gives 0 + 0.5, so the label ends at 0.5.
        /// </summary>
        public void ClearODContent()
        {
            EntryPlaceName.Text = "";
            DatePickerOD_FromDate.Date = DateTime.Now;
            DatePickerOD_ToDate.Date = DateTime.Now;
            PckrOD_ToDay.SelectedIndex = 0;
            PckrOD_FromDay.SelectedIndex = 0;
            lblNumberOfDays.Text = "0";
            EditorOD_Reasonbox.Text = "";
            GetOD_Leave();
            lblNumberOfDays.Text = ODApplyLeave.ToString();
        }

        /// <summary>
        /// Checks place, date order, day count and reason in that order, and each failed check
        /// shows a message and returns. Only then is the form posted. The finally block re-enables
        /// save on every path, including early returns and swallowed exceptions.
        /// </summary>
        async private void SaveOD(object sender, EventArgs e)
        {
            try
            {
                this.btnODsave.IsEnabled = false;

                if (string.IsNullOrEmpty(EntryPlaceName.Text.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid place.", "OK");
                    return;
                }

                // A negative day difference means To is before From; for example From on the 5th
                // and To on the 3rd gives -2.
                if ((DatePickerOD_ToDate.Date - DatePickerOD_FromDate.Date).Days < 0)
                {
                    await DisplayAlert(AppResources.LMessage, "From date should be less then to date", "Ok");
                    return;
                }

                // ODApplyLeave is 0 for the same day from the second half to the first half. When
                // From is after To, GetOD_Leave keeps the older value, but the check above already
                // rejects that case.
                if (ODApplyLeave <= 0)
                {
                    await DisplayAlert(AppResources.LMessage, "Please select proper dates", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(EditorOD_Reasonbox.Text.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid reason", "OK");
                    return;
                }

                // Connectivity is checked only after validation, so validation messages appear
                // even offline.
                if (App.CheckInternetConnection())
                {
                    IndicatiorOD.IsRunning = true;

                    await CallWebServiceForODForms();

                    IndicatiorOD.IsRunning = false;

                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.btnODsave.IsEnabled = true;
            }
        }

        #endregion




        #region Applying/Cancel Leave -104
        /// <summary>
        /// Checks leave type, date order, day count, contact length and reason, then the balance,
        /// before posting. The finally block re-enables save on every path.
        /// </summary>
        async private void SaveLeave(object sender, EventArgs e)
        {
            try
            {
                this.btnLeavesave.IsEnabled = false;

                // Index -1 is also the state ClearLeaveContent sets, so a cleared form must have
                // its type picked again.
                if (pckrLeave.SelectedIndex == -1)
                {
                    await DisplayAlert(AppResources.LMessage, "Please select leave type.", "OK");
                    return;
                }

                if ((DatePickerLa_ToDate.Date - DatePickerLa_FromDate.Date).Days < 0)
                {
                    await DisplayAlert(AppResources.LMessage, "From date should be less then to date", "Ok");
                    return;
                }

                // Reads the count from the label text, which every recompute writes from
                // ApplyLeave.
                if (float.Parse(lblNoOfLeaveAppli.Text) <= 0)
                {
                    await DisplayAlert(AppResources.LMessage, "Apply leave for more than zero days.", "OK");
                    return;
                }

                // The contact detail is optional; when given it must have at least 10 characters,
                // and OnTextChangedEntry caps it at 15 while typing.
                if (!string.IsNullOrEmpty(txtboxLa_ContactDetail.Text.Trim()) && txtboxLa_ContactDetail.Text.Trim().Length < 10)
                {
                    await DisplayAlert(AppResources.LMessage, "Please enter min. 10 and max. 15 characters in Contact Detail.", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(txtboxLa_Reason.Text.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid reason", "OK");
                    return;
                }

                // AvailableLeave is fetched only when a leave type is picked, so it reflects the
                // balance at that moment; "LWP" skips the comparison. Example: with a balance of
                // 2, a request of 2.5 is refused and a request of 2 is posted.
                if (AvailableLeave >= ApplyLeave || PickedLeaveType == "LWP")
                {
                    if (App.CheckInternetConnection())
                    {
                        IndicatiorLeave.IsRunning = true;

                        await CallWebServiceForLeaveForms(PickedLeaveType);

                        IndicatiorLeave.IsRunning = false;
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LMessage, "You dont have enough leave available", "OK");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.btnLeavesave.IsEnabled = true;
            }
        }

        /// <summary>
        /// Resets the leave form to today with first halves. Get_Leave then gives 0 + 0.5, so the
        /// label reads 0.5. AvailableLeave is 0 and the balance field shows "0" until a leave type
        /// is picked again.
        /// </summary>
        public void ClearLeaveContent()
        {
            DatePickerLa_ToDate.Date = DateTime.Now;
            DatePickerLa_FromDate.Date = DateTime.Now;
            PckrLa_ToDay.SelectedIndex = 0;
            PckrLa_FromDay.SelectedIndex = 0;
            // The handler is detached while the index is set to -1, because it would index Items
            // with -1 and call the balance service for a non-choice.
            if (pckrLeave.SelectedIndex != -1)
            {
                pckrLeave.SelectedIndexChanged -= PckrLeave_SelectedIndexChanged;
                pckrLeave.SelectedIndex = -1;
                pckrLeave.SelectedIndexChanged += PckrLeave_SelectedIndexChanged;
            }
            txtboxLa_ContactDetail.Text = "";
            PickedLeaveType = "";


            // Both counters are zeroed first; Get_Leave assigns only when From is not after To,
            // which holds here since both dates are today.
            ApplyLeave = 0;
            AvailableLeave = 0;
            Get_Leave();
            lblNoOfLeaveAppli.Text = (ApplyLeave != 0) ? ApplyLeave.ToString() : "0";
            this.txtboxLeaveAvailable.Text = "0";
            txtboxLa_Reason.Text = "";
        }

        private void CancelLeave(object sender, EventArgs e)
        {
            btnLeavecancel.IsEnabled = false;
            ClearLeaveContent();
            btnLeavecancel.IsEnabled = true;
        }


        #endregion




        #region Applying/Cancel Coff - COE

        /// <summary>
        /// Refuses a count of exactly "0" and hours of exactly "00:00", checks the hours with
        /// ValidateTime after appending ":00", requires a reason, then posts. The finally block
        /// re-enables save.
        /// </summary>
        async private void SaveCoff(object sender, EventArgs e)
        {
            try
            {
                this.btnCoffsave.IsEnabled = false;

                if (txtNoOfCOFF.Text == "0")
                {
                    await DisplayAlert(AppResources.LMessage, "Number of coffs should greater then zero", "OK");
                    return;
                }

                if (txtTotalOTHours.Text == "00:00")
                {
                    await DisplayAlert(AppResources.LMessage, "Number of hours cannot be zero.", "OK");
                    return;
                }

                if (!ValidateTime(txtTotalOTHours.Text + ":00"))
                {
                    await DisplayAlert(AppResources.LMessage, "Time format is not proper.", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(txtboxCoffReason.Text.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid Reason.", "OK");
                    return;
                }

                if (App.CheckInternetConnection())
                {
                    IndicatiorCoff.IsRunning = true;

                    await CallCoffWebServiceForForms();

                    IndicatiorCoff.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.btnCoffsave.IsEnabled = true;
            }
        }

        /// <summary>
        /// The date is reset with its handler detached, so the reset does not trigger the prefill
        /// request; the handler is attached again before the text fields are emptied.
        /// </summary>
        public void clearCoffContent()
        {
            DatePickerCoffFromDate.DateSelected -= DatePickerCoffFromDate_DateSelected;
            DatePickerCoffFromDate.Date = DateTime.Now;
            DatePickerCoffFromDate.DateSelected += DatePickerCoffFromDate_DateSelected;

            txtboxCoffReason.Text = "";
            txtNoOfCOFF.Text = "";
            txtTotalOTHours.Text = "";
        }

        private void CancelCoff(object sender, EventArgs e)
        {
            btnCoffcancel.IsEnabled = false;
            clearCoffContent();
            btnCoffcancel.IsEnabled = true;
        }

        #endregion




        #region Applying/Cancel MissPunch

        /// <summary>
        /// Only the reason is checked; the date, in/out choice and time are posted as they stand.
        /// </summary>
        async private void SaveMissPunch(object sender, EventArgs e)
        {
            try
            {
                this.btnMissPunchsave.IsEnabled = false;

                if (string.IsNullOrEmpty(txtboxMissPunchReason.Text.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid reason", "OK");
                    return;
                }

                if (App.CheckInternetConnection())
                {
                    IndicatiorMisspunch.IsRunning = true;

                    await CallWebServiceMissPunchForms();

                    IndicatiorMisspunch.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.btnMissPunchsave.IsEnabled = true;
            }
        }

        /// <summary>
        /// TimePckr returns to 00:00, the time of day of DateTime.MinValue, and the in/out picker
        /// returns to "In Time".
        /// </summary>
        public void clearMisspunchContent()
        {
            DatePickerAttendanceDate.Date = DateTime.Now;
            PckrAppType_INOUT.SelectedIndex = 0;
            TimePckr.Time = DateTime.MinValue.TimeOfDay;
            txtboxMissPunchReason.Text = "";
        }

        private void CancelMissPunch(object sender, EventArgs e)
        {
            btnMissPunchcancel.IsEnabled = false;
            clearMisspunchContent();
            btnMissPunchcancel.IsEnabled = true;
        }

        #endregion




        #region LateEarly

        /// <summary>
        /// Turns the late/early picker index into a status code and queries attendance for the
        /// chosen range.
        /// </summary>
        async private void GetData(object sender, EventArgs e)
        {
            try
            {
                this.btnGetData.IsEnabled = false;

                string status = "";

                // Index 0 gives "ALL" and 1 gives "EG"; any other index, including -1, gives "LC".
                // This matches the item order "All", "Early Going", "Late Coming" set in
                // InitializationMissPunch.
                if (PckrAppType_LateEarly.SelectedIndex == 0)
                {
                    status = "ALL";
                }
                else if (PckrAppType_LateEarly.SelectedIndex == 1)
                {
                    status = "EG";
                }
                else
                {
                    status = "LC";
                }

                if (App.CheckInternetConnection())
                {
                    // Calls the string overload, with both dates formatted by App.GetDate.
                    await GetData(App.GetDate(DatePickerLateEarlyFromDate.Date), App.GetDate(DatePckrLateEarlyToDate.Date), status);
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }


                // Reached after a completed query and after the offline alert, so the button is
                // usable again in both cases.
                this.btnGetData.IsEnabled = true;
            }
            catch (Exception )
            {
            }
        }

        private void Reset(object sender, EventArgs e)
        {
            btnReset.IsEnabled = false;
            clearLateEarlyContent();
            btnReset.IsEnabled = true;
        }

        /// <summary>
        /// Resets both dates to today and the filter to "All".
        /// </summary>
        public void clearLateEarlyContent()
        {
            DatePckrLateEarlyToDate.Date = DateTime.Now;
            DatePickerLateEarlyFromDate.Date = DateTime.Now;
            PckrAppType_LateEarly.SelectedIndex = 0;
        }


        #endregion

        #endregion




        /****************************** Web Services ******************************/

        #region COff Applications

        public async Task CallCoffWebServiceForForms()
        {
            // Posts the COFF application with the employee id, today as the application date, the
            // chosen date, count, hours and trimmed reason. Concatenating with "" turns a null
            // Text into an empty string. Flag true shows a toast and clears the form, false shows
            // the server's message, and a null response shows a generic server error. Only
            // WebException is caught here; other exceptions reach SaveCoff, which swallows them.
            try
            {
                string postdata = JsonConvert.SerializeObject(new COffApplicationFormClass()
                {
                    EmpCd = App.MyEmployeeId,
                    AppDt = App.GetDate(DateTime.Now),
                    FromDt = App.GetDate(DatePickerCoffFromDate.Date),
                    NoofCOff = "" + txtNoOfCOFF.Text,
                    Reason = txtboxCoffReason.Text.Trim(),
                    TotalOTHrs = "" + txtTotalOTHours.Text
                });

                var response = await GetResponseFromWebService.GetResponsePostData<RootObjectCoffApplicationForm>(ServiceURL.COffApplicationForm, postdata);

                if (response != null)
                {
                    if (response.Flag == true)
                    {
                        HelperToast.LongMessage(response.Message);
                        this.clearCoffContent();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, response.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        /// <summary>
        /// Queries the COFF details for the chosen date by employee id. On success it fills the
        /// count and OT hours, and leaves each empty when the server sends none; an unsuccessful
        /// flag shows the server's message.
        /// </summary>
        private async Task CallWebServiceCOffAppDtlFromDateChange()
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<Get_C_Off_ByDate>
                        (ServiceURL.COffAppDtlFromDateChange + "?EmpCd=" + App.MyEmployeeId + "&FromDate=" + App.GetDate(DatePickerCoffFromDate.Date) + "");

                if (response != null)
                {
                    if (response.Flag == true)
                    {
                        if (string.IsNullOrEmpty(response.NoofLeave))
                            this.txtNoOfCOFF.Text = "";
                        else
                            this.txtNoOfCOFF.Text = response.NoofLeave;

                        if (string.IsNullOrEmpty(response.TotalOTHours))
                            this.txtTotalOTHours.Text = "";
                        else
                            this.txtTotalOTHours.Text = response.TotalOTHours;
                    }
                    else
                    {
                        if (!response.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, response.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        #endregion


        #region Leave Applications

        /// <summary>
        /// When online, loads leave types into DicLeaveType. It then fills pckrLeave from the
        /// dictionary values and both half pickers from Halves keys, selects the first half and
        /// attaches the recompute handlers. Any exception is logged to Log.txt rather than shown,
        /// including a duplicate key thrown by DicLeaveType.Add.
        /// </summary>
        async public Task InitiallizationLeave()
        {
            try
            {
                if (App.CheckInternetConnection())
                {
                    await CallWebServiceForLeaveType();
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
                // The pickers are filled only while empty, so a picker filled on an earlier
                // appearance keeps its list. Offline, DicLeaveType stays empty and a new picker
                // stays empty too.
                if (pckrLeave.Items.Count <= 0)
                {
                    foreach (string leaveValue in DicLeaveType.Values)
                    {
                        pckrLeave.Items.Add(leaveValue);
                    }
                }
                if (PckrLa_ToDay.Items.Count <= 0)
                {
                    foreach (string leaveValue in Halves.Keys)
                    {
                        PckrLa_ToDay.Items.Add(leaveValue);
                        PckrLa_FromDay.Items.Add(leaveValue);
                    }
                }

                // The indexes are set before the handlers are attached below, so these assignments
                // do not trigger a recompute.
                this.PckrLa_FromDay.SelectedIndex = 0;
                this.PckrLa_ToDay.SelectedIndex = 0;

                this.PckrLa_ToDay.SelectedIndexChanged += PckrToDay_SelectedIndexChanged;


                this.PckrLa_FromDay.SelectedIndexChanged += PckrFromDay_SelectedIndexChanged;


                this.DatePickerLa_ToDate.DateSelected += DatePickerToDate_DateSelected;
                this.DatePickerLa_FromDate.DateSelected += DatePickerFromDate_DateSelected;


                this.pckrLeave.SelectedIndexChanged += PckrLeave_SelectedIndexChanged;
            }
            catch (Exception exc)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        /// <summary>
        /// Turns the chosen text back into its leave code, stores it in PickedLeaveType and asks
        /// the server for the balance of that type. Failures are logged to Log.txt.
        /// </summary>
        async private void PckrLeave_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var leaveValue = (sender as Picker);
                // Reverse lookup by value: if two codes share a text, FirstOrDefault picks the
                // first, and if none match, Item is the default pair with a null key.
                var Item = DicLeaveType.FirstOrDefault(x => x.Value == leaveValue.Items[leaveValue.SelectedIndex]);
                string value = Item.Key;
                PickedLeaveType = value;

                if (App.CheckInternetConnection())
                {
                    await CallWebServiceForLeaveCalculate(value);
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            catch (Exception exc)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        /// <summary>
        /// This handler and the three below recompute the leave days and refresh the label; the log
        /// write is started without being awaited because the handlers return void synchronously.
        /// </summary>
        private void DatePickerFromDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                Get_Leave();
                lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
            }
            catch (Exception exc)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        private void DatePickerToDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                Get_Leave();
                lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
            }
            catch (Exception exc)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        private void PckrFromDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Get_Leave();
                lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
            }
            catch (Exception exc)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        private void PckrToDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Get_Leave();
                lblNoOfLeaveAppli.Text = ApplyLeave.ToString();
            }
            catch (Exception exc)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }



        /// <summary>
        /// Requested leave days. Get_Leave writes it, and the label, the balance check in SaveLeave
        /// and the balance request read it.
        /// </summary>
        protected float ApplyLeave;
        /// <summary>
        /// Whole-day difference plus an adjustment for the halves: first to first adds 0.5, first
        /// to second adds 1, second to first adds 0, second to second adds 0.5. From the 1st to the
        /// 3rd these give 2.5, 3, 2 and 2.5. The same day from second to first half gives 0, which
        /// SaveLeave refuses. When From is after To, or FromDay has no selection, nothing is
        /// assigned and the old value stays.
        /// </summary>
        public void Get_Leave()
        {
            if (DatePickerLa_FromDate.Date <= DatePickerLa_ToDate.Date)
            {
                if (PckrLa_FromDay.SelectedIndex == 0)
                {
                    if (PckrLa_ToDay.SelectedIndex == 0)
                    {
                        ApplyLeave = (float)((DatePickerLa_ToDate.Date - DatePickerLa_FromDate.Date).TotalDays + 0.5);
                    }
                    else
                    {
                        ApplyLeave = (float)((DatePickerLa_ToDate.Date - DatePickerLa_FromDate.Date).TotalDays + 1);
                    }
                }
                else if (PckrLa_FromDay.SelectedIndex == 1)
                {
                    if (PckrLa_ToDay.SelectedIndex == 0)
                    {
                        ApplyLeave = (float)((DatePickerLa_ToDate.Date - DatePickerLa_FromDate.Date).TotalDays);
                    }
                    else
                    {
                        ApplyLeave = (float)((DatePickerLa_ToDate.Date - DatePickerLa_FromDate.Date).TotalDays + 0.5);
                    }
                }
            }
        }

        /// <summary>
        /// Balance returned by the balance request for the picked type, compared with ApplyLeave in
        /// SaveLeave; left unchanged for "LWP" or an unsuccessful reply.
        /// </summary>
        protected float AvailableLeave;

        /// <summary>
        /// Reloads the profile after a leave is filed. It copies the first PrInfoList entry into a
        /// Profile, turning null strings into empty ones; photo, state and country stay null. It
        /// updates the app-wide id, balances, designation, join date and role, then saves the
        /// profile through App.repoStorage. It expects at least one entry in PrInfoList.
        /// </summary>
        private async Task CallWebServiceForUserProfile()
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<Profile_RootObject>
                                 (ServiceURL.UserProfile + "UserId=" + App.MyEmployeeId + "");
                if (response != null)
                {
                    //Only When Success
                    if (response.Flag == true)
                    {
                        Profile profile = new Profile();
                        profile.BranchCd = response.PrInfoList[0].BranchCd != null ? response.PrInfoList[0].BranchCd : string.Empty;
                        profile.CLBalance = response.PrInfoList[0].CLBalance != null ? response.PrInfoList[0].CLBalance : string.Empty;
                        profile.COFFBalance = response.PrInfoList[0].COFFBalance != null ? response.PrInfoList[0].COFFBalance : string.Empty;
                        profile.Designation = response.PrInfoList[0].Designation != null ? response.PrInfoList[0].Designation : string.Empty;
                        profile.SLBalance = response.PrInfoList[0].SLBalance != null ? response.PrInfoList[0].SLBalance : string.Empty;
                        profile.EmpCode = response.PrInfoList[0].EmpCode != null ? response.PrInfoList[0].EmpCode : string.Empty;
                        profile.EmpName = response.PrInfoList[0].EmpName != null ? response.PrInfoList[0].EmpName : string.Empty;
                        profile.Grade = response.PrInfoList[0].Grade != null ? response.PrInfoList[0].Grade : string.Empty;
                        profile.HOD = response.PrInfoList[0].HOD != null ? response.PrInfoList[0].HOD : string.Empty;
                        profile.PLBalance = response.PrInfoList[0].PLBalance != null ? response.PrInfoList[0].PLBalance : string.Empty;
                        profile.LocCd = response.PrInfoList[0].LocCd != null ? response.PrInfoList[0].LocCd : string.Empty;
                        profile.ReportingTo = response.PrInfoList[0].ReportingTo != null ? response.PrInfoList[0].ReportingTo : string.Empty;
                        profile.Unit = response.PrInfoList[0].Unit != null ? response.PrInfoList[0].Unit : string.Empty;
                        profile.Photo = response.PrInfoList[0].Photo != null ? response.PrInfoList[0].Photo : null;
                        profile.Join_Dt = response.PrInfoList[0].Join_Dt != null ? response.PrInfoList[0].Join_Dt : string.Empty;
                        profile.RoleID = response.PrInfoList[0].RoleID;
                        profile.StateCd = response.PrInfoList[0].StateCd != null ? response.PrInfoList[0].StateCd : null;
                        profile.StateName = response.PrInfoList[0].StateName != null ? response.PrInfoList[0].StateName : null;
                        profile.CountryCd = response.PrInfoList[0].CountryCd != null ? response.PrInfoList[0].CountryCd : null;
                        profile.CountryName = response.PrInfoList[0].CountryName != null ? response.PrInfoList[0].CountryName : null;
                        profile.DeviceId = App.DeviceId;
                        // The employee id used by later requests is replaced with the code the
                        // server returned.
                        App.MyEmployeeId = profile.EmpCode;
                        // Empty balances are stored as "0.00" so later readers always get a number
                        // string.
                        App.CLBalance = string.IsNullOrEmpty(profile.CLBalance) ? "0.00" : profile.CLBalance;
                        App.PLBalance = string.IsNullOrEmpty(profile.PLBalance) ? "0.00" : profile.PLBalance;
                        App.COFFBalance = string.IsNullOrEmpty(profile.COFFBalance) ? "0.00" : profile.COFFBalance;
                        App.SLBalance = string.IsNullOrEmpty(profile.SLBalance) ? "0.00" : profile.SLBalance;
                        App.Designation = profile.Designation;
                        App.Join_Dt = profile.Join_Dt;
                        App.Role_Id = response.PrInfoList[0].RoleID;
                        App.repoStorage.Save(profile);
                    }
                    else
                    {
                        if (!response.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, response.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        /// <summary>
        /// Posts the leave application: session "1" for the first half and "2" otherwise, the count
        /// taken from the label text, and contact and reason trimmed. On success it shows a toast,
        /// clears the form and reloads the profile so the stored balances reflect the new
        /// application.
        /// </summary>
        async public Task CallWebServiceForLeaveForms(string LeaveType)
        {
            try
            {
                string postdata = JsonConvert.SerializeObject(new LeaveApplicationFormClass()
                {
                    EmpCd = App.MyEmployeeId,
                    LeaveCd = LeaveType,
                    AppDt = App.GetDate(DateTime.Now),
                    FromDt = App.GetDate(DatePickerLa_FromDate.Date),
                    ToDt = App.GetDate(DatePickerLa_ToDate.Date),
                    FromSession = PckrLa_FromDay.SelectedIndex == 0 ? "1" : "2",
                    ToSession = PckrLa_ToDay.SelectedIndex == 0 ? "1" : "2",
                    NoOfLeave = "" + lblNoOfLeaveAppli.Text,
                    Reason = txtboxLa_Reason.Text.Trim(),
                    ContactDtl = txtboxLa_ContactDetail.Text.Trim(),
                });

                var response = await GetResponseFromWebService.GetResponsePostData<RootObjectLeaveApplicationForm>(ServiceURL.LeaveApplicationForm, postdata);
                RootObjectLeaveApplicationForm rootSaveResponse = response;

                if (rootSaveResponse != null)
                {
                    if (rootSaveResponse.Flag == true)
                    {
                        HelperToast.LongMessage(rootSaveResponse.Message);
                        ClearLeaveContent();
                        await CallWebServiceForUserProfile();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, rootSaveResponse.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        /// <summary>
        /// Queries the balance for a leave type, sending the employee id, code, ApplyLeave, both
        /// dates and sessions as index + 1, so 1 is the first half and 2 the second. On success
        /// "LWP" shows "-" and keeps AvailableLeave; any other type shows and stores the balance.
        /// An unsuccessful flag shows "0" without changing AvailableLeave.
        /// </summary>
        private async Task CallWebServiceForLeaveCalculate(string LeaveType)
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<RootObjectLeaveBalance>
                               (ServiceURL.LeaveCalculation + "?EmpCd=" + App.MyEmployeeId + "&LeaveValue=" + LeaveType +
                               "&AppliedLeave=" + ApplyLeave + "&FromDate=" + App.GetDate(DatePickerLa_FromDate.Date) +
                               "&ToDate=" + App.GetDate(DatePickerLa_ToDate.Date) +
                               "&FromSession=" + (PckrLa_FromDay.SelectedIndex + 1) + "&ToSession=" + (PckrLa_ToDay.SelectedIndex + 1) + "");
                RootObjectLeaveBalance rootLeaveBalance = response;
                if (rootLeaveBalance != null)
                {
                    if (rootLeaveBalance.Flag)
                    {
                        if (LeaveType == "LWP")
                        {
                            this.txtboxLeaveAvailable.Text = "-";
                        }
                        else
                        {
                            var val = rootLeaveBalance.AvailableBalance;
                            if (string.IsNullOrEmpty(val.ToString()))
                            {
                                this.txtboxLeaveAvailable.Text = "0";
                            }
                            else
                            {
                                this.txtboxLeaveAvailable.Text = "" + rootLeaveBalance.AvailableBalance;
                            }
                            AvailableLeave = rootLeaveBalance.AvailableBalance;
                        }
                    }
                    else
                    {
                        if (!rootLeaveBalance.Flag)
                        {
                            this.txtboxLeaveAvailable.Text = "0";
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        /// <summary>
        /// Loads the leave types for the employee, adding every item whose text does not contain
        /// "Select", keyed by its value. On an unsuccessful flag it shows the server's message, or
        /// a fixed message when that is empty.
        /// </summary>
        private async Task CallWebServiceForLeaveType()
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<RootObjectLeaveType>
                                (ServiceURL.LeaveType + "?EmpCd=" + App.MyEmployeeId + "");
                if (response != null)
                {
                    if (response.Flag)
                    {
                        foreach (var leaveType in response.lstListComboData)
                        {
                            if (!leaveType.Text.Contains("Select"))
                            {
                                // Dictionary.Add throws on a value seen before; the exception is
                                // not a WebException, so it reaches InitiallizationLeave, which
                                // logs it.
                                DicLeaveType.Add(leaveType.Value, leaveType.Text);
                            }
                        }
                    }
                    else
                    {
                        if (!response.Flag)
                        {
                            if (string.IsNullOrEmpty(response.Message))
                            {
                                await DisplayAlert(AppResources.LMessage, "Please try again leave record not found.", "OK");
                            }
                            else
                            {
                                await DisplayAlert(AppResources.LMessage, response.Message, "OK");
                            }
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        #endregion


        #region Misspunch

        /// <summary>
        /// Fills the late/early and in/out pickers once and selects their first items. GetData and
        /// CallWebServiceMissPunchForms map these indexes by position, so the item order here must
        /// stay as it is.
        /// </summary>
        public void InitializationMissPunch()
        {
            if (PckrAppType_LateEarly.Items.Count <= 0)
            {
                PckrAppType_LateEarly.Items.Add("All");
                PckrAppType_LateEarly.Items.Add("Early Going");
                PckrAppType_LateEarly.Items.Add("Late Coming");
            }


            if (PckrAppType_INOUT.Items.Count <= 0)
            {
                PckrAppType_INOUT.Items.Add("In Time");
                PckrAppType_INOUT.Items.Add("Out Time");
            }
            this.PckrAppType_LateEarly.SelectedIndex = 0;
            this.PckrAppType_INOUT.SelectedIndex = 0;
            this.PckrAppType_INOUT.Title = "Application For";
            this.PckrAppType_LateEarly.Title = "Late/Early";
            this.PckrStatusType.Title = "Application Type";
        }

        /// <summary>
        /// Posts the missing-punch application: AppFor is "IT" for index 0, "In Time", and "OT"
        /// otherwise. The time is sent as hh:mm of the picked TimeSpan, so 14:05 is sent as
        /// "14:05". On success it shows a toast and clears the form.
        /// </summary>
        public async Task CallWebServiceMissPunchForms()
        {
            try
            {
                MissPunchApplicationFormClass missPunchApplicationFormClass = new MissPunchApplicationFormClass();
                missPunchApplicationFormClass.EmpCd = App.MyEmployeeId;
                missPunchApplicationFormClass.AppDt = App.GetDate(DateTime.Now);
                missPunchApplicationFormClass.AttnDt = App.GetDate(DatePickerAttendanceDate.Date);
                missPunchApplicationFormClass.AppFor = PckrAppType_INOUT.SelectedIndex == 0 ? "IT" : "OT";
                missPunchApplicationFormClass.InOutTime = TimePckr.Time.ToString(@"hh\:mm");
                missPunchApplicationFormClass.Reason = txtboxMissPunchReason.Text.Trim();


                string postdata = JsonConvert.SerializeObject(missPunchApplicationFormClass);
                var response = await GetResponseFromWebService.GetResponsePostData<MissPunchFormRootObject>(ServiceURL.MissingPunchForm, postdata);

                if (response != null)
                {
                    if (response.Flag == true)
                    {
                        HelperToast.LongMessage(response.Message);
                        this.clearMisspunchContent();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, response.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        #endregion



        #region OD Application

        /// <summary>
        /// Requested OD days, written by GetOD_Leave and read by the OD label and the validation in
        /// SaveOD.
        /// </summary>
        protected float ODApplyLeave;

        /// <summary>
        /// Fills both OD half pickers once from the Halves keys, selects the first half and
        /// attaches the OD recompute handlers.
        /// </summary>
        public void InitializationOD()
        {
            if (PckrOD_FromDay.Items.Count <= 0)
            {
                foreach (string leaveHalf in Halves.Keys)
                {
                    PckrOD_FromDay.Items.Add(leaveHalf);
                    PckrOD_ToDay.Items.Add(leaveHalf);
                }
            }
            this.PckrOD_FromDay.SelectedIndex = 0;
            this.PckrOD_ToDay.SelectedIndex = 0;

            this.PckrOD_ToDay.SelectedIndexChanged += PckrOD_ToDay_SelectedIndexChanged;
            this.PckrOD_FromDay.SelectedIndexChanged += PckrOD_FromDay_SelectedIndexChanged;
            this.DatePickerOD_ToDate.DateSelected += DatePickerOD_ToDate_DateSelected;
            this.DatePickerOD_FromDate.DateSelected += DatePickerOD_FromDate_DateSelected;
        }

        /// <summary>
        /// Follows the same half-day rule as Get_Leave, but tests index 1 on ToDay explicitly, so
        /// no selection on either picker leaves the value unchanged. Example: the 10th first half
        /// to the 11th second half gives 1 + 1 = 2. Each assignment raises PropertyChanged for
        /// "Leave_Apply".
        /// </summary>
        public void GetOD_Leave()
        {
            if (DatePickerOD_FromDate.Date <= DatePickerOD_ToDate.Date)
            {
                if (PckrOD_FromDay.SelectedIndex == 0)
                {
                    if (PckrOD_ToDay.SelectedIndex == 0)
                    {
                        ODApplyLeave = (float)((DatePickerOD_ToDate.Date - DatePickerOD_FromDate.Date).TotalDays + 0.5);
                        OnPropertyChanged("Leave_Apply");
                    }
                    else
                    {
                        if (PckrOD_ToDay.SelectedIndex == 1)
                        {
                            ODApplyLeave = (float)(DatePickerOD_ToDate.Date - DatePickerOD_FromDate.Date).TotalDays + 1;
                            OnPropertyChanged("Leave_Apply");
                        }
                    }
                }
                else if (PckrOD_FromDay.SelectedIndex == 1)
                {
                    if (PckrOD_ToDay.SelectedIndex == 0)
                    {
                        ODApplyLeave = (float)(DatePickerOD_ToDate.Date - DatePickerOD_FromDate.Date).TotalDays;
                        OnPropertyChanged("Leave_Apply");
                    }
                    else
                    {
                        if (PckrOD_ToDay.SelectedIndex == 1)
                        {
                            ODApplyLeave = (float)((DatePickerOD_ToDate.Date - DatePickerOD_FromDate.Date).TotalDays + 0.5);
                            OnPropertyChanged("Leave_Apply");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This handler and the three below recompute the OD days whenever a date or half changes
        /// and refresh the label.
        /// </summary>
        private void DatePickerOD_FromDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetOD_Leave();
            lblNumberOfDays.Text = ODApplyLeave.ToString();
        }

        private void DatePickerOD_ToDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetOD_Leave();
            lblNumberOfDays.Text = ODApplyLeave.ToString();
        }

        private void PckrOD_FromDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetOD_Leave();
            lblNumberOfDays.Text = ODApplyLeave.ToString();
        }

        private void PckrOD_ToDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetOD_Leave();
            lblNumberOfDays.Text = ODApplyLeave.ToString();
        }

        /// <summary>
        /// Posts the OD application with sessions as index + 1, the day count taken from the label
        /// text, and reason and place trimmed. On success it shows a toast and clears the form;
        /// otherwise it shows the server's message or a generic error.
        /// </summary>
        public async Task CallWebServiceForODForms()
        {
            try
            {

                ODApplicationFormClass odApplicationFormClass = new ODApplicationFormClass();
                odApplicationFormClass.EmpCd = App.MyEmployeeId;
                odApplicationFormClass.AppDt = App.GetDate(DateTime.Now);
                odApplicationFormClass.AppFromDt = App.GetDate(DatePickerOD_FromDate.Date);
                odApplicationFormClass.AppToDt = App.GetDate(DatePickerOD_ToDate.Date);
                odApplicationFormClass.FromSession = "" + (PckrOD_FromDay.SelectedIndex + 1);
                odApplicationFormClass.ToSession = "" + (PckrOD_ToDay.SelectedIndex + 1);
                odApplicationFormClass.NoOfDays = "" + lblNumberOfDays.Text;
                odApplicationFormClass.ReasonTxt = EditorOD_Reasonbox.Text.Trim();
                odApplicationFormClass.PlaceNm = EntryPlaceName.Text.Trim();

                string postdata = JsonConvert.SerializeObject(odApplicationFormClass);
                var response = await GetResponseFromWebService.GetResponsePostData<RootObjectODApplicationForm>(ServiceURL.OnDutyApplicationForm, postdata);
                RootObjectODApplicationForm rootSaveResponse = response;

                if (rootSaveResponse != null)
                {
                    if (rootSaveResponse.Flag == true)
                    {
                        HelperToast.LongMessage(rootSaveResponse.Message);
                        this.ClearODContent();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, rootSaveResponse.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }


        }


        /// <summary>
        /// Adds a favorites toolbar item whose first icon comes from the stored favorite status.
        /// Its Command does nothing; Clicked toggles between adding and removing the favorite and
        /// shows a toast naming the page Title.
        /// </summary>
        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            CheckFavorite();

            // Added a favorites option
            ToolbarItem tbi = null;
            tbi = new ToolbarItem
            {
                Text = "",
                Icon = "favourite_normal.png",
                Command = new Command(
                    () =>
                    {

                    })
            };
            this.ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);

            tbi.Clicked += (sender, e) =>
            {
                // The icon file name serves as the toggle state: the normal icon means not a
                // favorite, so a click adds it and switches to the hover icon.
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = (FileImageSource)"favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(this.Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = (FileImageSource)"favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " removed from favorite.");
                }
            };
        }

        /// <summary>
        /// Shows the hover icon only when the stored status is "1".
        /// </summary>
        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
            {
                tbi.Icon = (FileImageSource)("favourite_hover.png");
            }
            else
            {
                tbi.Icon = (FileImageSource)("favourite_normal.png");
            }
        }
        /// <summary>
        /// Adds a favorite keyed by page Title and employee id, storing the ToString of the last
        /// page on the navigation stack, and then records the repository's status. It expects the
        /// navigation stack to hold at least one page.
        /// </summary>
        public void SetFavorite()
        {
            var x = this.Navigation.NavigationStack.LastOrDefault();

            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, x.ToString(), App.MyEmployeeId);

            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Removes the favorite for this Title and employee id and records the repository's status.
        /// </summary>
        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);

            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Asks the repository whether this Title is a favorite of the employee and keeps its
        /// StatusMessage in isExists for SetFavoriteImage.
        /// </summary>
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);

            isExists = SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Queries attendance records for the date range and status code. On success it pushes a
        /// LateEarlyList page with the returned details; an unsuccessful flag clears responseflag
        /// and shows the server's message.
        /// </summary>
        async private Task GetData(string fromdate, string todate, string status)
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<LateEarlyRootObject>(ServiceURL.GetAttendanceData + "?EmpCd=" + App.MyEmployeeId + "&FromDate=" + fromdate + "&ToDate=" + todate + "&AppliedFor=" + status + "");
                LateEarlyRootObject lateEarlyRootObject = response;

                if (lateEarlyRootObject != null)
                {
                    if (lateEarlyRootObject.Flag)
                    {
                        await Navigation.PushAsync(new LateEarlyList(lateEarlyRootObject.LstAttendanceDataDtl));
                    }
                    else
                    {
                        if (!lateEarlyRootObject.Flag)
                        {
                            responseflag = false;
                            await DisplayAlert(AppResources.LMessage, lateEarlyRootObject.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException web)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", web.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Replaces the application's main page with a new side menu instead of popping this page;
        /// returning true marks the back press as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }

}
