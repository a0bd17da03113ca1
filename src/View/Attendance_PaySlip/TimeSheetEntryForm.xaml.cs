/*
 * Lets an employee enter a new daily time-sheet row or edit an existing one: date, activity type,
 * self-activity, productive flag, from and to times, the working hours computed from them, and a
 * reason. The constructor chooses the mode. Passing a selected row sets OpFlag "U" and keeps its
 * dailyId; otherwise the page inserts. OnAppearing loads activity types from the web service and,
 * when editing, the self-activities for the row's type. It then preselects the stored values with
 * the picker handlers detached, so no reload fires. Picking an activity type reloads the
 * self-activity list, Time_diff recomputes hours whenever either time changes, and save validates
 * the fields in order before posting JSON. A successful post runs ClearForm, which returns the
 * page to insert mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HRMS.Controls;
using System.Diagnostics;
using HRMS.MenuController;
using HRMS.Interface;

namespace HRMS.View.Attendance_PaySlip
{
    public partial class TimeSheetEntryForm : ContentPage
    {
        /// <summary>
        /// Maps activity-type code (Value) to display text. The picker holds only the text, so the
        /// selection handler searches this dictionary by text to get the code back. A duplicate
        /// Value from the service would make Add throw.
        /// </summary>
        Dictionary<string, string> DicObjActivityType;
        /// <summary>
        /// Code-to-text map for the self-activity picker. It is rebuilt on each successful
        /// self-activity load and searched by text in PckrSelfActivity_SelectedIndexChanged.
        /// </summary>
        Dictionary<string, string> DicObjSelfActivity;
        TimeSheetEntryFormClass objTimeSheetEntryFormClass;
        LstTimeSheetDtl objForLstTimeSheetDtl;
        /// <summary>
        /// Read from App.MyEmployeeId when the page is constructed. Save refuses to post when it is
        /// null or empty.
        /// </summary>
        public string EmpCode = App.MyEmployeeId;
        /// <summary>
        /// Holds the selected codes rather than display text, because codes are what
        /// CallPostWebService sends.
        /// </summary>
        string PickedActivityType = string.Empty;
        string PickedSelfActivity = string.Empty;
        /// <summary>
        /// "I" means insert and "U" means update. ClearForm sets it back to "I" after a successful
        /// save or a cancel.
        /// </summary>
        string OpFlag = "I";
        /// <summary>
        /// "0" is sent for new rows. In update mode it carries the dailyId of the row being edited.
        /// </summary>
        string pdailyId = "0";
        /// <summary>
        /// Hours as "hh:mm", written by Time_diff (or copied from the stored row when editing) and
        /// posted as WorkHr.
        /// </summary>
        string Final_Working_Hours = string.Empty;
        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Filled from repoFavorite.StatusMessage by CheckFavorite. Only the value "1" shows the
        /// highlighted favorite icon.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";
        public TimeSheetEntryForm()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            AddFavoriteImage();
        }

        /// <summary>
        /// Edit-mode constructor. A null item leaves the page in insert mode, exactly like the
        /// parameterless constructor.
        /// </summary>
        public TimeSheetEntryForm(LstTimeSheetDtl objLstTimeSheetDtl_SelectedItem)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            AddFavoriteImage();
            if (objLstTimeSheetDtl_SelectedItem != null)
            {
                objForLstTimeSheetDtl = new LstTimeSheetDtl();
                OpFlag = "U";
                objForLstTimeSheetDtl = objLstTimeSheetDtl_SelectedItem;
                pdailyId = objForLstTimeSheetDtl.dailyId;
            }
        }

        /// <summary>
        /// Runs on every appearance. Handlers attached here are removed in OnDisappearing, so
        /// returning to the page does not fire the save or picker handlers twice.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Without a connection the main inputs are disabled, but the branches below still run
            // and show the offline alert.
            if (!App.CheckInternetConnection())
            {
                PckrActivityType.IsEnabled = false;
                btnTimeSheetEntrysave.IsEnabled = false;
                btnTimeSheetEntrycancel.IsEnabled = false;
            }

            DatePickerDate.MaximumDate = DateTime.Now;
            DatePickerDate.Format = "dd/MM/yyyy";

            DatePickerDate.Focused += (sender, e) =>
            {
            };    
            PckrActivityType.Title = "Select Activity-Type";
            PckrSelfActivity.Title = "Select Self-Activity";
            btnTimeSheetEntrysave.Clicked += BtnTimeSheetEntrysave_Clicked;
            btnTimeSheetEntrycancel.Clicked += BtnTimeSheetEntrycancel_Clicked;

            Pckrflags.Title = "Select Flag";
            Pckrflags.Items.Add("Productive");
            Pckrflags.Items.Add("Non - Productive");

            // Edit mode: the date is locked, and the stored activity, flag, times, hours and
            // reason are loaded into the controls.
            if (objForLstTimeSheetDtl != null)
            {
                btnTimeSheetEntrysave.Text = "UPDATE";
                DatePickerDate.IsEnabled = false;
                DatePickerDate.Date = DateTime.ParseExact(objForLstTimeSheetDtl.ActivityDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                PckrActivityType.SelectedIndexChanged += PckrActivityType_SelectedIndexChanged;
                PckrSelfActivity.SelectedIndexChanged += PckrSelfActivity_SelectedIndexChanged;
                PckrSelfActivity.IsEnabled = true;
                if (App.CheckInternetConnection())
                {                   
                    actIndicator1.IsRunning = true;
                    // MakeControlDisable(false) also detaches the activity-type handler, and
                    // MakeControlDisable(true) reattaches it. This keeps the handler attached once
                    // after the loads.
                    MakeControlDisable(false);
                    await CallGetWebService_ActivityType();
                    await CallGetWebService_SelfActivity(objForLstTimeSheetDtl.ActivityTypeCd);
                    MakeControlDisable(true);
                    // MakeControlDisable(true) re-enabled the date picker, so it is locked again
                    // for edits.
                    DatePickerDate.IsEnabled = false;
                    actIndicator1.IsRunning = false;
                    // The handler is detached while the index is set in code. Otherwise it would
                    // clear and reload the self-activity list just loaded and wipe
                    // PickedSelfActivity. IndexOf returns -1 if the stored name is missing, which
                    // leaves no selection.
                    PckrActivityType.SelectedIndexChanged -= PckrActivityType_SelectedIndexChanged;
                    PckrActivityType.SelectedIndex = PckrActivityType.Items.IndexOf(objForLstTimeSheetDtl.ActivityTypeNm);
                    PickedActivityType = objForLstTimeSheetDtl.ActivityTypeCd;
                    PckrActivityType.SelectedIndexChanged += PckrActivityType_SelectedIndexChanged;

                    PckrSelfActivity.SelectedIndexChanged -= PckrSelfActivity_SelectedIndexChanged;
                    PckrSelfActivity.SelectedIndex = PckrSelfActivity.Items.IndexOf(objForLstTimeSheetDtl.SelfActivityNm);
                    PckrSelfActivity.SelectedIndexChanged += PckrSelfActivity_SelectedIndexChanged;
                    // The code comes from the stored row, not from the picker, so it stays set
                    // even if the name was not found in the list.
                    PickedSelfActivity = objForLstTimeSheetDtl.SelfActivityCd;
                }
                else
                {                   
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }

                // Any Flag other than "Productive" selects index 1 ("Non - Productive").
                if (objForLstTimeSheetDtl.Flag == "Productive")
                    Pckrflags.SelectedIndex = 0;
                else
                    Pckrflags.SelectedIndex = 1;
              
                // TimeSpan.Parse expects a value such as "09:30" and throws on text it cannot
                // parse. The time is set before the PropertyChanged subscription, so Time_diff
                // does not run for the initial value.
                TimeSpan fromTimenew = TimeSpan.Parse(objForLstTimeSheetDtl.FromTime);
                TimePckrFromTime.Time = fromTimenew;
                TimePckrFromTime.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    {
                        Time_diff();
                    }
                };
                TimeSpan toTimenew = TimeSpan.Parse(objForLstTimeSheetDtl.ToTime);
                TimePckrToTime.Time = toTimenew;
                TimePckrToTime.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    {
                        Time_diff();
                    }
                };
                // Stored hours are shown as they are, not recomputed, until either time is
                // changed.
                lblTotalWorkingHours.Text = Final_Working_Hours = objForLstTimeSheetDtl.WorkHr;
                txtboxReason.Text = objForLstTimeSheetDtl.WorkDetail;
            }
            else
            {
                DatePickerDate.Date = DateTime.Now;
                DatePickerDate.MaximumDate = DateTime.Now;
                DatePickerDate.Format = "dd/MM/yyyy";

                // Insert mode: self-activity stays disabled until an activity type is picked and
                // its list loads.
                PckrSelfActivity.IsEnabled = false;
                // Indexes are reset with handlers detached. SelectedIndex -1 would otherwise reach
                // the handlers, and Items[-1] would throw there.
                PckrActivityType.SelectedIndexChanged -= PckrActivityType_SelectedIndexChanged;
                PckrActivityType.SelectedIndex = -1;
                PckrActivityType.SelectedIndexChanged += PckrActivityType_SelectedIndexChanged;

                PckrSelfActivity.SelectedIndexChanged -= PckrSelfActivity_SelectedIndexChanged;
                PckrSelfActivity.SelectedIndex = -1;
                PckrSelfActivity.SelectedIndexChanged += PckrSelfActivity_SelectedIndexChanged;
                if (App.CheckInternetConnection())
                {                    
                    actIndicator1.IsRunning = true;
                    MakeControlDisable(false);
                    await CallGetWebService_ActivityType();
                    MakeControlDisable(true);
                    actIndicator1.IsRunning = false;
                    stkMain.IsEnabled = true;
                }
                else
                {                    
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }

                Pckrflags.SelectedIndex = -1;
               
                TimePckrFromTime.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    {
                        Time_diff();
                    }
                };
                TimePckrToTime.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    {
                        Time_diff();
                    }
                };
                // Starts at "00:00". Save rejects that value, so the user must set times that
                // differ.
                lblTotalWorkingHours.Text = Final_Working_Hours = "00:00";
                txtboxReason.Text = string.Empty;
            }
        }

        /// <summary>
        /// Removes the handlers added in OnAppearing so each appearance adds exactly one
        /// subscription.
        /// </summary>
        protected override void OnDisappearing()
        {
            PckrActivityType.SelectedIndexChanged -= PckrActivityType_SelectedIndexChanged;
            PckrSelfActivity.SelectedIndexChanged -= PckrSelfActivity_SelectedIndexChanged;
            btnTimeSheetEntrysave.Clicked -= BtnTimeSheetEntrysave_Clicked;
            btnTimeSheetEntrycancel.Clicked -= BtnTimeSheetEntrycancel_Clicked;
        }
       
        /// <summary>
        /// Fills DicObjActivityType and the activity picker from the service response. Flag false
        /// shows the server's message and disables the picker. A null response shows a server
        /// error. Exceptions show an alert and write the stack trace to Log.txt through
        /// ISaveException.
        /// </summary>
        async Task CallGetWebService_ActivityType()
        {
            try
            {
                RootObject_LstListComboData objLstListComboData = await GetResponseFromWebService.GetResponse<RootObject_LstListComboData>(ServiceURL.GetActivityType);

                if (objLstListComboData != null)
                {
                    if (objLstListComboData.Flag)
                    {
                        // Items are appended to the picker while the dictionary is recreated.
                        DicObjActivityType = new Dictionary<string, string>();
                        foreach (LstListComboData objBindActivityType in objLstListComboData.lstListComboData)
                        {
                            DicObjActivityType.Add(objBindActivityType.Value, objBindActivityType.Text);
                            PckrActivityType.Items.Add(objBindActivityType.Text);
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, objLstListComboData.Message, "OK");
                        PckrActivityType.IsEnabled = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (Exception objException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", objException.StackTrace);
            }
        }

        /// <summary>
        /// Loads self-activities for one activity-type code, passed in the query as
        /// "ActivityTypeCd=" + code. A null list with Flag true leaves an empty picker and an empty
        /// dictionary.
        /// </summary>
        async Task CallGetWebService_SelfActivity(string strkey)
        {
            try
            {
                RootObject_LstListComboData objLstListComboData = await GetResponseFromWebService.GetResponse<RootObject_LstListComboData>(string.Concat(ServiceURL.GetSelfActivity, "ActivityTypeCd=", strkey));

                if (objLstListComboData != null)
                {
                    if (objLstListComboData.Flag)
                    {
                        DicObjSelfActivity = new Dictionary<string, string>();
                        if (objLstListComboData.lstListComboData != null)
                        {
                            foreach (LstListComboData objBindSelfActivity in objLstListComboData.lstListComboData)
                            {
                                DicObjSelfActivity.Add(objBindSelfActivity.Value, objBindSelfActivity.Text);
                                PckrSelfActivity.Items.Add(objBindSelfActivity.Text);
                            }
                        }
                    }
                    else
                    {
                        // A false Flag disables the picker silently, with no message.
                        PckrSelfActivity.IsEnabled = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (Exception objException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", objException.StackTrace);
            }
        }

        /// <summary>
        /// Builds the insert or update payload from the current fields and posts it as JSON. It is
        /// only called after the save handler has checked its rules, which guarantees
        /// Pckrflags.SelectedIndex is not -1 when indexing Items.
        /// </summary>
        async Task CallPostWebService()
        {
            objTimeSheetEntryFormClass = new TimeSheetEntryFormClass();

            objTimeSheetEntryFormClass.OpFlag = OpFlag;
            objTimeSheetEntryFormClass.pdailyId = pdailyId;
            objTimeSheetEntryFormClass.EmpCd = EmpCode;
            objTimeSheetEntryFormClass.ActivityDate = App.GetDate(DatePickerDate.Date);
            objTimeSheetEntryFormClass.ActivityTypeCd = PickedActivityType;
            objTimeSheetEntryFormClass.SelfActivityCd = PickedSelfActivity;
            objTimeSheetEntryFormClass.Flag = Pckrflags.Items[Pckrflags.SelectedIndex];
            // The "hh\:mm" format gives two-digit hours and minutes, e.g. 9 h 5 min becomes
            // "09:05".
            objTimeSheetEntryFormClass.FromTime = TimePckrFromTime.Time.ToString("hh\\:mm");
            objTimeSheetEntryFormClass.ToTime = TimePckrToTime.Time.ToString("hh\\:mm");
            objTimeSheetEntryFormClass.WorkHr = Final_Working_Hours;
            objTimeSheetEntryFormClass.WorkDetail = txtboxReason.Text.Trim();
            string jsonProductGroup = JsonConvert.SerializeObject(objTimeSheetEntryFormClass);
            RootObject_PostTimeSheetEntry objPaySlipListClass = await GetResponseFromWebService.GetResponsePostData<RootObject_PostTimeSheetEntry>(ServiceURL.PostDailyTimeSheet, jsonProductGroup);

            if (objPaySlipListClass != null)
            {
                if (objPaySlipListClass.Flag)
                {
                    HelperToast.LongMessage(objPaySlipListClass.Message);
                    // Success resets the form to insert mode, so another save creates a new row
                    // instead of updating this one.
                    ClearForm();
                }
                else
                {
                    await DisplayAlert(AppResources.LMessage, objPaySlipListClass.Message, "OK");
                }
            }
            else
            {
                await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
            }
        }

        /// <summary>
        /// Resolves the picked text to its code and reloads the self-activity list for it.
        /// FirstOrDefault on a dictionary yields a default pair with a null Key when no text
        /// matches, so a null strkey skips the reload. Any exception, including a bad index, is
        /// caught, shown and logged.
        /// </summary>
        async void PckrActivityType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string strkey;
                Picker objActivityType = sender as Picker;
                strkey = DicObjActivityType.FirstOrDefault(x => x.Value == objActivityType.Items[objActivityType.SelectedIndex]).Key;
                PickedActivityType = strkey;
                // Any earlier self-activity choice belongs to the old type, so it is cleared
                // before the reload and cannot be posted by mistake.
                PickedSelfActivity = string.Empty;
                if (strkey != null)
                {
                    if (App.CheckInternetConnection())
                    {
                        // Items only exist after a successful load, and that load always creates
                        // DicObjSelfActivity. Checking Count first keeps Clear from touching a
                        // null dictionary.
                        if (PckrSelfActivity.Items.Count > 0)
                        {
                            DicObjSelfActivity.Clear();
                            PckrSelfActivity.Items.Clear();
                        }
                        PckrSelfActivity.IsEnabled = true;
                        actIndicator2.IsRunning = true;
                        await CallGetWebService_SelfActivity(strkey);
                        actIndicator2.IsRunning = false;
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                    }
                }
            }
            catch (Exception objException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", objException.StackTrace);
            }

        }

        /// <summary>
        /// Stores the code of the picked self-activity. This handler has no try/catch, so it relies
        /// on being detached whenever SelectedIndex is set to -1 in code.
        /// </summary>
        private void PckrSelfActivity_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker objSelfActivity = sender as Picker;
            string strkey;
            strkey = DicObjSelfActivity.FirstOrDefault(x => x.Value == objSelfActivity.Items[objSelfActivity.SelectedIndex]).Key;
            PickedSelfActivity = strkey;

        }

        /// <summary>
        /// The save button is disabled first to block repeated taps and re-enabled at the end on
        /// every path. Checks run in order and stop at the first failure. Self-activity is not
        /// checked, so an empty PickedSelfActivity can be posted.
        /// </summary>
        async void BtnTimeSheetEntrysave_Clicked(object sender, EventArgs e)
        {
            btnTimeSheetEntrysave.IsEnabled = false;
            if (string.IsNullOrEmpty(EmpCode))
            {
                await DisplayAlert(AppResources.LMessage, "Employee code is null", "OK");
            }
            else if (string.IsNullOrEmpty(PickedActivityType) || PickedActivityType == "-1" || PckrActivityType.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please Select Activity Type", "OK");
            }
            else if (Pckrflags.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please Select Flag Type", "OK");
            }
            else if (Time_diff() == 1)
            {
                await DisplayAlert(AppResources.LMessage, "From Time Should be less than To Time", "Ok");
                lblTotalWorkingHours.Text = "00:00";
            }
            else if (Time_diff() == 2)
            {
                await DisplayAlert(AppResources.LMessage, "From Time and To Time should not be same", "Ok");
                lblTotalWorkingHours.Text = "00:00";
            }
            else if (string.IsNullOrEmpty(lblTotalWorkingHours.Text) || lblTotalWorkingHours.Text == "00:00")
            {
                await DisplayAlert(AppResources.LMessage, "Total Working hours should not be null", "OK");
            }
            else if (Final_Working_Hours == "00:00")
            {
                await DisplayAlert(AppResources.LMessage, "From Time and To Time Should not be equal", "OK");

            }
            else if (string.IsNullOrEmpty(txtboxReason.Text.Trim()))
            {
                await DisplayAlert(AppResources.LMessage, "Reason should not be blank", "OK");
            }
            else
            {
                if (App.CheckInternetConnection())
                {                      
                    actIndicator2.IsRunning = true;
                    MakeControlDisable(false);
                    await CallPostWebService();
                    MakeControlDisable(true);
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            btnTimeSheetEntrysave.IsEnabled = true;
        }

        void BtnTimeSheetEntrycancel_Clicked(object sender, EventArgs e)
        {
            ClearForm();
        }

        /// <summary>
        /// Computes To minus From and writes "hh:mm" to Final_Working_Hours and usually to the
        /// label. It returns 0 for a positive span, 1 for a negative one and 2 for zero. Example:
        /// 09:15 to 17:45 gives "08:30" and 0.
        /// </summary>
        public int Time_diff()
        {
            TimeSpan duration = TimePckrToTime.Time.Subtract(TimePckrFromTime.Time);
            Final_Working_Hours = duration.ToString(@"hh\:mm");
            // The custom "hh\:mm" format drops the sign, so 10:00 to 09:00 still yields "01:00".
            // The sign is detected from the default string form "-01:00:00" instead, and the label
            // is forced to "00:00".
            if (Convert.ToString(duration).Contains("-"))
            {
                lblTotalWorkingHours.Text = "00:00";
                return 1;
            }
            else if (Final_Working_Hours == "00:00")
            {
                lblTotalWorkingHours.Text = "00:00";
                return 2;
            }
            else
                lblTotalWorkingHours.Text = Final_Working_Hours;
            return 0;
        }

        /// <summary>
        /// Resets pickers, times, hours, reason and button text, and sets OpFlag "I" and pdailyId
        /// "0", so the next save inserts. Pickers are reset to -1 with handlers detached to avoid
        /// Items[-1] in the handlers.
        /// </summary>
        void ClearForm()
        {
            DatePickerDate.MaximumDate = DateTime.Now;
            PckrActivityType.SelectedIndexChanged -= PckrActivityType_SelectedIndexChanged;
            PckrActivityType.SelectedIndex = -1;
            PckrActivityType.SelectedIndexChanged += PckrActivityType_SelectedIndexChanged;

            PckrSelfActivity.SelectedIndexChanged -= PckrSelfActivity_SelectedIndexChanged;
            PckrSelfActivity.SelectedIndex = -1;
            PckrSelfActivity.SelectedIndexChanged += PckrSelfActivity_SelectedIndexChanged;
            PckrSelfActivity.IsEnabled = false;

            Pckrflags.SelectedIndex = -1;
            // DateTime.MinValue.TimeOfDay is 00:00. Setting both times fires the PropertyChanged
            // handlers, so Time_diff runs and sets Final_Working_Hours to "00:00".
            TimePckrFromTime.Time = DateTime.MinValue.TimeOfDay;
            TimePckrToTime.Time = DateTime.MinValue.TimeOfDay;
            lblTotalWorkingHours.Text = "00:00";
            txtboxReason.Text = "";
            btnTimeSheetEntrysave.Text = "SAVE";
            OpFlag = "I";
            pdailyId = "0";
        }

        /// <summary>
        /// True enables the inputs and attaches the activity-type handler; false disables them and
        /// detaches it. Calls must come in false/true pairs, or the handler can end up attached
        /// twice and reload self-activities twice per pick. The self-activity picker is not
        /// touched.
        /// </summary>
        void MakeControlDisable(bool VisibilityFlag)
        {
            PckrActivityType.IsEnabled = VisibilityFlag;
            Pckrflags.IsEnabled = VisibilityFlag;
            TimePckrToTime.IsEnabled = VisibilityFlag;
            TimePckrFromTime.IsEnabled = VisibilityFlag;
            txtboxReason.IsEnabled = VisibilityFlag;
            btnTimeSheetEntrycancel.IsEnabled = VisibilityFlag;
            btnTimeSheetEntrysave.IsEnabled = VisibilityFlag;
            DatePickerDate.IsEnabled = VisibilityFlag;

            if (VisibilityFlag)
                PckrActivityType.SelectedIndexChanged += PckrActivityType_SelectedIndexChanged;
            else PckrActivityType.SelectedIndexChanged -= PckrActivityType_SelectedIndexChanged;
        }

        /// <summary>
        /// CheckFavorite runs first so SetFavoriteImage can pick the starting icon. Each click
        /// toggles based on the icon currently shown and adds or removes the favorite to match.
        /// </summary>
        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            CheckFavorite();

            var tbi = new ToolbarItem("", "favourite_normal.png", () => { });
            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(this.Title+" added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title+" removed from favorite.");
                }
            };
        }

        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
                tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";
        }

        /// <summary>
        /// Records the page title, the ToString of the top page on the navigation stack and the
        /// employee id. favoriteStatus is read from StatusMessage right after the call returns.
        /// </summary>
        public void SetFavorite()
        {
            Page page = Navigation.NavigationStack.LastOrDefault();
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Puts the repository's StatusMessage into isExists. SetFavoriteImage treats "1" as an
        /// existing favorite.
        /// </summary>
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Returning true stops the default back navigation. The root page is replaced with a new
        /// SideMenu instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
