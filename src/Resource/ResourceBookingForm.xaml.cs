/*
 * Runs a resource booking page. Each time it appears, it loads premises, reasons and resource
 * names from web services into three pickers. It then collects booking, visitor and contact
 * details and posts them as JSON. Picking a resource name fills its description and selects its
 * premises, so the premises dictionary must be loaded before a name is picked; picking a reason
 * stores its id for the request. The time pickers recompute a total-hours label that the submit
 * checks read. The named handlers attached in OnAppearing are detached in OnDisappearing, and a
 * toolbar icon toggles the page in the side menu's favorites store.
 */
using HRMS.Controls;
using HRMS.Interface;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class ResourceBookingForm : ContentPage
    {
        /// <summary>
        /// Starts as an empty object so it is not null before GetName runs. GetName replaces it
        /// only when the service reports success and returns a non-null resource list.
        /// </summary>
        RootObjectName NameResponse = new RootObjectName();
        /// <summary>
        /// Set by the reason picker handler and copied into the posted request.
        /// </summary>
        public string ResourceReasonId = "";
        /// <summary>
        /// Maps premises id to display text. Both dictionaries are filled with Add, which throws on
        /// a repeated key, so they are cleared in OnDisappearing before the next load.
        /// </summary>
        Dictionary<string, string> DicPremises = new Dictionary<string, string>();
        Dictionary<string, string> DicReason = new Dictionary<string, string>();
        /// <summary>
        /// Holds the favorites repository's StatusMessage after CheckFavorite; the value "1"
        /// selects the highlighted icon.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";
        #region ==========Constructor==========
        public ResourceBookingForm()
        {
            // AddFavoriteImage runs once here, not in OnAppearing, so only one toolbar item is
            // ever added per page instance.
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            AddFavoriteImage();
        }
        #endregion

        #region ==========Methods==========
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // With no connection the pickers and buttons stay disabled; the same check below then
            // shows the alert instead of loading data.
            if (!App.CheckInternetConnection())
            {
                PckrResourceName.IsEnabled = false;
                PckrResourceReason.IsEnabled = false;
                btnSubmit.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }

            // Pressing Completed in one entry moves focus to the next field.
            EntryEstimatedCost.EntryCompleted += delegate { EditorOtherInfo.Focus(); };
            LblVisitorName.EntryCompleted += delegate { EditorAddress.Focus(); };

            
            // The form and buttons stay hidden while the lists load and are shown again at the end
            // of this method.
            TabResource.IsVisible = false;
            BtnGrid.IsVisible = false;
            // The premises picker is only set from code, by the resource-name handler.
            PckrResourcePremises.IsEnabled = false;
            DatePickerRequesDate.Format = "dd/MM/yyyy";
            DatePickerArrive.Format = "dd/MM/yyyy";
            DatePickerDepart.Format = "dd/MM/yyyy";
            // The minimum dates are taken from the current time at each appearance.
            DatePickerRequesDate.MinimumDate = DateTime.Now;
            DatePickerArrive.MinimumDate = DateTime.Now;
            DatePickerDepart.MinimumDate = DateTime.Now;

            if (App.CheckInternetConnection())
            {
                IndicatiorResource.IsRunning = true;

                // The loads run one after another. Each method shows its own alert on failure and
                // leaves its dictionary or NameResponse as it was.
                await GetPremises();
                await GetReason();
                await GetName();
                IndicatiorResource.IsRunning = false;
                // The pickers are emptied before refilling so a repeated appearance does not
                // duplicate their entries.
                PckrResourcePremises.Items.Clear();
                PckrResourceReason.Items.Clear();
                PckrResourceName.Items.Clear();
                
                if (DicPremises != null && DicPremises.Count > 0)
                {
                    foreach (var item in DicPremises.Values)
                    {
                        PckrResourcePremises.Items.Add(item);
                    }
                }
                if (DicReason != null && DicReason.Count > 0)
                {
                    foreach (var item in DicReason.Values)
                    {
                        PckrResourceReason.Items.Add(item);
                    }
                }

                if (NameResponse != null && NameResponse.SbResourceName.Count > 0)
                {
                    foreach (var item in NameResponse.SbResourceName)
                    {
                        PckrResourceName.Items.Add(item.ResourceNm);
                    }
                }
                   
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }

            // These subscriptions are repeated on every appearance, which is why OnDisappearing
            // removes the same handlers.
            PckrResourceReason.SelectedIndexChanged += PckrResourceReason_SelectedIndexChanged;
            PckrResourceName.SelectedIndexChanged += PckrResourceName_SelectedIndexChanged;
            btnSubmit.Clicked += BtnSubmit_Clicked;
            btnCancel.Clicked += BtnCancel_Clicked;
            // PropertyChanged fires for every property, so the TimeProperty check limits the
            // recalculation to real time changes.
            ArriveTime.PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    await Time_diff_vistor();
                }
            };

            DepartTime.PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    await Time_diff_vistor();
                }
            };

            TimePickerTo.PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    await Time_diff();
                }
            };

            TimePickerFrom.PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    await Time_diff();
                }
            };
            lblContact.EntryTextChanged += OnTextChangedEntry;

            TabResource.IsVisible = true;
            BtnGrid.IsVisible = true;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PckrResourceReason.SelectedIndexChanged -= PckrResourceReason_SelectedIndexChanged;
            PckrResourceName.SelectedIndexChanged -= PckrResourceName_SelectedIndexChanged;
            btnSubmit.Clicked -= BtnSubmit_Clicked;
            btnCancel.Clicked -= BtnCancel_Clicked;
            lblContact.EntryTextChanged -= OnTextChangedEntry;

            // Clearing here lets the next OnAppearing run Add on every entry again without hitting
            // a duplicate key.
            DicPremises.Clear();
            DicReason.Clear();
        }
        /// <summary>
        /// Finds the selected resource by its display name, shows its description, and converts its
        /// premises id to a name through DicPremises. It then selects the first premises item that
        /// contains that name. First throws if the name or premises id has no match, so all three
        /// lists must come from the same load.
        /// </summary>
        private void PckrResourceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;
            EditorDescription.Text = NameResponse.SbResourceName.First(x => x.ResourceNm == picker.Items[picker.SelectedIndex]).Description;
            string PremisesID = NameResponse.SbResourceName.First(x => x.ResourceNm == picker.Items[picker.SelectedIndex]).ResourcePreID;
            var PremisesName = DicPremises.First(x => x.Key == PremisesID).Value;
            for (int i = 0; i <= PckrResourcePremises.Items.Count; i++)
            {
                if (PckrResourcePremises.Items[i].Contains(PremisesName))
                {
                    PckrResourcePremises.SelectedIndex = i;
                    break;
                }
            }
        }
        /// <summary>
        /// FirstOrDefault on a dictionary returns a default pair when no value matches, which
        /// leaves ResourceReasonId null.
        /// </summary>
        private void PckrResourceReason_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;
            string reasonId = DicReason.FirstOrDefault(x => x.Value == picker.Items[picker.SelectedIndex]).Key;
            ResourceReasonId = reasonId;
        }
        /// <summary>
        /// Uses the tapped frame's ClassId to choose which date picker to show, enable and focus,
        /// which opens it. Any other ClassId is ignored.
        /// </summary>
        public void FrameTapped(object sender, EventArgs args)
        {
            var frame = sender as Frame;
            switch (frame.ClassId)
            {
                case "FrmRequestDate":
                    DatePickerRequesDate.IsVisible = true;
                    DatePickerRequesDate.IsEnabled = true;
                    DatePickerRequesDate.Focus();
                    break;
                case "FrmDateArrive":
                    DatePickerArrive.IsVisible = true;
                    DatePickerArrive.IsEnabled = true;
                    DatePickerArrive.Focus();
                    break;
                case "FrmDateDepart":
                    DatePickerDepart.IsVisible = true;
                    DatePickerDepart.IsEnabled = true;
                    DatePickerDepart.Focus(); 
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Filters the contact entry as the user types.
        /// </summary>
        private void OnTextChangedEntry(object sender, EventArgs e)
        {
            var v1 = sender as Entry;
            string val = v1.Text;
            // If the text holds an 'N', '-' or '.' anywhere, its last character is dropped.
            if (val.Contains("N") || val.Contains("-") || val.Contains("."))
            { val = val.Remove(val.Length - 1); }
            // Removes every character that is not a word character, dot or hyphen. For example,
            // "98 76+54" becomes "987654". The half-second timeout bounds the regex run.
            val = Regex.Replace(val, @"[^\w\.-]", "",
                                       RegexOptions.None, TimeSpan.FromSeconds(0.5));
            v1.Text = val;
            // Keeps the entry at 15 characters at most by dropping the last one. Submit validation
            // supplies the 10-character minimum.
            if (val.Length > 15)
            {
                val = val.Remove(val.Length - 1);
                v1.Text = val;
            }
        }

        /// <summary>
        /// Fills DicPremises from the combo data, with Value as the key and Text as the display
        /// name. A false Flag shows the server's message; a null response or a WebException shows
        /// the not-responding alert.
        /// </summary>
        async Task GetPremises()
        {
            try
            {
                var premisesResponse = await GetResponseFromWebService.GetResponse<RootObjectPremises>(ServiceURL.GetResourcePremises);
                if (premisesResponse != null)
                {
                    if (premisesResponse.Flag)
                    {
                        if (premisesResponse.lstListComboData != null)
                        {
                            foreach (var item in premisesResponse.lstListComboData)
                            {
                                DicPremises.Add(item.Value, item.Text);
                            }
                        }
                    }
                    else
                    {
                        if (!premisesResponse.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, premisesResponse.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }
        /// <summary>
        /// Same pattern as GetPremises, filling DicReason. Its values are the texts shown in the
        /// reason picker.
        /// </summary>
        async Task GetReason()
        {
            try
            {
                var reasonResponse = await GetResponseFromWebService.GetResponse<RootObjectReason>(ServiceURL.GetResourceReason);
                if (reasonResponse != null)
                {
                    if (reasonResponse.Flag)
                    {
                        if (reasonResponse.lstListComboData != null)
                        {
                            foreach (var item in reasonResponse.lstListComboData)
                            {
                                DicReason.Add(item.Value, item.Text);
                            }
                        }
                    }
                    else
                    {
                        if (!reasonResponse.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, reasonResponse.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    return;
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }
        /// <summary>
        /// Keeps the whole response object because the name handler and the request builder both
        /// need each resource's id, premises id and description.
        /// </summary>
        async Task GetName()
        {
            try
            {
                var nameResponse = await GetResponseFromWebService.GetResponse<RootObjectName>(ServiceURL.GetResourceName);
                if (nameResponse != null)
                {
                    if (nameResponse.Flag)
                    {
                        if (nameResponse.SbResourceName != null)
                        {
                            NameResponse = nameResponse;
                        }
                    }
                    else
                    {
                        if (!nameResponse.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, nameResponse.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    return;
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }
        /// <summary>
        /// Builds a BookResource from the form and posts it. A successful response shows the server
        /// message as a toast and resets the form; a failure shows the message in an alert.
        /// </summary>
        public async Task CallWebServiceForForm()
        {
            try
            {
                var resourceDetailsResponse = new BookResource
                {
                    EmpCd = App.MyEmployeeId
                };
                // Takes the id of the first resource whose name contains the selected picker text.
                for (int i = 0; i <= NameResponse.SbResourceName.Count; i++)
                {
                    if (NameResponse.SbResourceName[i].ResourceNm.Contains(PckrResourceName.Items[PckrResourceName.SelectedIndex]))
                    {
                        resourceDetailsResponse.ResourceId = NameResponse.SbResourceName[i].ResourceID;
                        break;
                    }
                }
                resourceDetailsResponse.ApplicationDt = App.GetDate(DateTime.Now);
                // App.GetDate formats each date for the request. The same request date is used
                // below as InToDate, so the from and to times fall on one day.
                resourceDetailsResponse.RequestDate = App.GetDate(DatePickerRequesDate.Date);

                // The "hh\:mm" format gives two-digit hours and minutes with no seconds, so
                // 14:05:00 becomes "14:05".
                resourceDetailsResponse.InFromTime = TimePickerFrom.Time.ToString(@"hh\:mm");
                resourceDetailsResponse.InToDate = App.GetDate(DatePickerRequesDate.Date);

                resourceDetailsResponse.InToTime = TimePickerTo.Time.ToString(@"hh\:mm");
                resourceDetailsResponse.Remarks = EditorRemarks.Text;
                resourceDetailsResponse.Purpose = EditorPurpose.Text;
                resourceDetailsResponse.ResourceReasonId = ResourceReasonId;

                resourceDetailsResponse.EstimatedCost = EntryEstimatedCost.Text;
                resourceDetailsResponse.OtherInformation = EditorOtherInfo.Text;
                resourceDetailsResponse.VisitorName = LblVisitorName.Text;
                resourceDetailsResponse.Address = EditorAddress.Text;

                resourceDetailsResponse.ArrivedDate = App.GetDate(DatePickerArrive.Date);
                resourceDetailsResponse.ArrivedTime = ArriveTime.Time.ToString(@"hh\:mm");

                resourceDetailsResponse.LeavedDate = App.GetDate(DatePickerDepart.Date);
                resourceDetailsResponse.LeaveTime = DepartTime.Time.ToString(@"hh\:mm");

                resourceDetailsResponse.ContactNo = lblContact.Text;
                resourceDetailsResponse.Reason = EditorReason.Text;

                // Json.NET serializes the object, and the service receives the JSON string as the
                // post body.
                var jsonObject = JsonConvert.SerializeObject(resourceDetailsResponse);

                var responseJSON = await GetResponseFromWebService.GetResponsePostData<RootObjectODApplicationForm>(ServiceURL.PostBookResource, jsonObject);
                if (responseJSON != null)
                {
                    if (responseJSON.Flag)
                    {
                        HelperToast.LongMessage(responseJSON.Message);
                        Clearcontent();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, responseJSON.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }
        /// <summary>
        /// Disabling the button blocks repeated taps while alerts or the post are awaited. It is
        /// enabled again at the end whatever the outcome. Only the first failed check is reported.
        /// </summary>
        async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            btnSubmit.IsEnabled = false;
            if (PckrResourceName.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please select resource name.", "OK");
            }
            else if (PckrResourcePremises.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please select resource premises.", "OK");
            }
            else if (PckrResourceReason.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please select reason.", "OK");
            }
            else if (LblTotalHours.Text.Contains("00:00"))
            {
                await DisplayAlert(AppResources.LMessage, "Please select valid time.", "OK");
            }
            else if (LblTotalHours.Text.Contains("-"))
            {
                await DisplayAlert(AppResources.LMessage, "Please select valid time.", "OK");
            }
            else if (!string.IsNullOrEmpty(lblContact.Text) && lblContact.Text.Length < 10)
            {
                await DisplayAlert(AppResources.LMessage, "Please enter min. 10 and max. 15 characters in Contact Detail.", "OK");
            }
            else if (!string.IsNullOrEmpty(EntryEstimatedCost.Text) && (string.IsNullOrEmpty(EntryEstimatedCost.Text.Trim()) || !float.TryParse(EntryEstimatedCost.Text, out float estimatedCost) || estimatedCost <= 0))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid estimated cost.", "OK");
            }
            else if (!string.IsNullOrEmpty(EditorOtherInfo.Text) && (string.IsNullOrEmpty(EditorOtherInfo.Text.Trim())))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid information.", "OK");
            }
            else if (!string.IsNullOrEmpty(EditorPurpose.Text) && (string.IsNullOrEmpty(EditorPurpose.Text.Trim())))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid purpose.", "OK");
            }
            else if (!string.IsNullOrEmpty(EditorRemarks.Text) && (string.IsNullOrEmpty(EditorRemarks.Text.Trim())))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid remarks.", "OK");
            }
            else if (!string.IsNullOrEmpty(LblVisitorName.Text) && (string.IsNullOrEmpty(LblVisitorName.Text.Trim())))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid name.", "OK");
            }
            else if (!string.IsNullOrEmpty(EditorAddress.Text) && (string.IsNullOrEmpty(EditorAddress.Text.Trim())))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid address.", "OK");
            }
            else if (!string.IsNullOrEmpty(EditorReason.Text) && (string.IsNullOrEmpty(EditorReason.Text.Trim())))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid reason.", "OK");
            }
            else
            { 
                if (App.CheckInternetConnection())
                {
                    IndicatiorResource.IsRunning = true;
                    await CallWebServiceForForm();
                    IndicatiorResource.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            btnSubmit.IsEnabled = true;
        }
        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            btnCancel.IsEnabled = false;
            Clearcontent();
            btnCancel.IsEnabled = true;
        }
        /// <summary>
        /// Adds one toolbar item and sets its icon from the favorites check. Each tap switches the
        /// icon and adds the page to favorites or removes it, so the icon name serves as the
        /// current state.
        /// </summary>
        private void AddFavoriteImage()
        {
            // isExists is reset before the check so that StatusMessage alone decides the icon.
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            {
                tbi = new ToolbarItem("", "favourite_normal.png", () => { }, 0, 0);
                ToolbarItems.Add(tbi);
            }
            SetFavoriteImage(tbi);

            tbi.Clicked += (sender, e) =>
            {
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(Title + " added" + " " + "to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(Title + " removed" + " " + "from favorite.");
                }
            };
        }
        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
            {
                tbi.Icon = "favourite_hover.png";
            }
            else
            {
                tbi.Icon = "favourite_normal.png";
            }
        }
        public void SetFavorite()
        {
            // The page on top of the navigation stack, rendered with ToString, is stored with the
            // title as the favorite's target.
            Page page1 = Navigation.NavigationStack.LastOrDefault();
            // favoriteStatus keeps the repository's StatusMessage as it reads right after the
            // call.
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page1.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Subtracts the from time from the to time. For example, 17:15 minus 09:30 gives "07:45".
        /// If the end is earlier, such as 08:00 against 09:00, the result is -01:00 and the label
        /// shows "00:00".
        /// </summary>
        public async Task Time_diff()
        {
            try
            {
                TimeSpan ts = TimePickerTo.Time.Subtract(TimePickerFrom.Time);
                string timeFormat = ts.ToString(@"hh\:mm");
                // The sign is checked on the default string form because the "hh\:mm" custom
                // format does not print a minus sign.
                if (Convert.ToString(ts).Contains("-"))
                {
                    LblTotalHours.Text = "00:00";
                    OnPropertyChanged("working_hours");
                    return;
                }
                else
                {
                    LblTotalHours.Text = timeFormat;
                    OnPropertyChanged("working_hours");
                }
            }
            catch (Exception)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                return;
            }
        }
        /// <summary>
        /// Computes departure minus arrival and raises the "working_hours" change in both branches.
        /// No label is written here.
        /// </summary>
        public async Task Time_diff_vistor()
        {
            try
            {
                TimeSpan ts = DepartTime.Time.Subtract(ArriveTime.Time);
                string timeFormat = ts.ToString(@"hh\:mm");
                if (Convert.ToString(ts).Contains("-"))
                {
                    OnPropertyChanged("working_hours");
                    return;
                }
                else
                {
                    OnPropertyChanged("working_hours");
                }
            }
            catch (Exception)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                return;
            }
        }
        /// <summary>
        /// Resets every field to its empty state, with today's dates and 00:00 times.
        /// </summary>
        public void Clearcontent()
        {
            DatePickerDepart.Date = System.DateTime.Now;
            DatePickerArrive.Date = System.DateTime.Now;
            DatePickerRequesDate.Date = System.DateTime.Now;

            // Each picker handler is detached while its index goes to -1 and attached again
            // afterwards. Without this the handler would run with SelectedIndex -1 and index Items
            // with it.
            PckrResourceReason.SelectedIndexChanged -= PckrResourceReason_SelectedIndexChanged;
            PckrResourceReason.SelectedIndex = -1;
            PckrResourceReason.SelectedIndexChanged += PckrResourceReason_SelectedIndexChanged;

            EditorDescription.Text = "";
            PckrResourceName.SelectedIndexChanged -= PckrResourceName_SelectedIndexChanged;
            PckrResourceName.SelectedIndex = -1;
            PckrResourceName.SelectedIndexChanged += PckrResourceName_SelectedIndexChanged;

            PckrResourcePremises.SelectedIndex = -1;
            EntryEstimatedCost.Text = "";
            EditorOtherInfo.Text = "";
            EditorPurpose.Text = "";
            EditorRemarks.Text = "";
            LblVisitorName.Text = "";
            EditorAddress.Text = "";
            EditorReason.Text = "";
            lblContact.Text = "";
            // DateTime.MinValue.TimeOfDay is zero. Setting it fires the time PropertyChanged
            // handlers, which recompute the total-hours label to "00:00".
            TimePickerFrom.Time = DateTime.MinValue.TimeOfDay;
            TimePickerTo.Time = DateTime.MinValue.TimeOfDay;
            DepartTime.Time = DateTime.MinValue.TimeOfDay;
            ArriveTime.Time = DateTime.MinValue.TimeOfDay;
        }
      
        /// <summary>
        /// Replaces the app's main page with a new side menu instead of popping this page.
        /// Returning true marks the back press as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Xamarin.Forms.Application.Current.MainPage = new SideMenu(false);
            return true;
        }
        #endregion
    }
}
