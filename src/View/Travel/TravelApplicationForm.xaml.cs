/*
 * Travel application screen that either creates a new request or, when built from an SbFindMode
 * record, edits and resubmits an existing one. Country, state, city and purpose choices live in
 * public static fields, so they outlive any one page instance and are read back into the labels on
 * every OnAppearing after the tap handlers push the autocomplete or drop-down page. OnAppearing
 * loads currencies before travel types, because GetTravelType preselects the domestic type and
 * looks up the rupee label that GetCurrency records. Save checks the fields in a fixed order and
 * then calls SubmitTravelApplication, which turns picker labels back into service IDs through the
 * two dictionaries and posts JSON. A toolbar star adds or removes the page title in the favorites
 * repository.
 */
using HRMS.Controls;
using HRMS.Interface;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class TravelApplicationForm : ContentPage
    {

        /// <summary>
        /// Shared by every instance because they are static, so a value left by an earlier visit or
        /// written from elsewhere is still present. Each constructor and ClearFormContent resets
        /// the ones it owns.
        /// </summary>
        public static LstCountryData SelectedCountry = new LstCountryData();
        public static LstState SelectedState = new LstState();
        public static LstCity SelectedCity = new LstCity();
        public static LstTravelPurpose SelectedTravelPurpose = new LstTravelPurpose();

        /// <summary>
        /// Both dictionaries map the service Value (an ID) to the label shown in the picker.
        /// SubmitTravelApplication searches them by label to get the ID back, so a label must not
        /// change between loading and submitting.
        /// </summary>
        Dictionary<string, string> DicTravelType = new Dictionary<string, string>();
        Dictionary<string, string> DicCurrency = new Dictionary<string, string>();
        /// <summary>
        /// True only for a page built from an existing application. It makes Save post an update
        /// and lets OnAppearing restore the saved address and picker choices.
        /// </summary>
        bool IsComesFromApplicationList = false;
        string selectedTravelType, selectedCurrencyCode, selectedApplicationId, selectedAddress;
        string isExists = "", favoriteStatus = "";
        /// <summary>
        /// Holds the first travel-type label containing "Domestic" and the rupee currency label.
        /// Both stay empty if the service returns no such item.
        /// </summary>
        string domesticTravelType = string.Empty;
        string CurrencyType = string.Empty;
        /// <summary>
        /// Stays true until the user opens any autocomplete picker. While it is true in edit mode,
        /// OnAppearing shows the stored address rather than replacing it with the city name.
        /// </summary>
        bool Flag = true;

        SbFindMode Object = new SbFindMode();
        /// <summary>
        /// Edit-mode constructor. Dates must be in dd/MM/yyyy form: ParseExact throws on anything
        /// else, the catch only logs it, and every assignment after the failing line is skipped.
        /// </summary>
        public TravelApplicationForm(SbFindMode Obj)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");

                AddFavoriteImage();
                // Set even when Obj is null, so the page still submits as an update, with a null
                // TravelAppID.
                IsComesFromApplicationList = true;
                Object = Obj;

                if (Obj != null)
                {
                    SelectedCountry.Text = Obj.Country;
                    SelectedCountry.Value = Obj.CountryID;
                    SelectedState.Text = Obj.State;
                    SelectedState.Value = Obj.StateId;
                    SelectedCity.Text = Obj.City;
                    SelectedCity.Value = Obj.CityId;
                    SelectedTravelPurpose.Text = Obj.TravelPurpose;
                    SelectedTravelPurpose.Value = Obj.TravelPurposeId;
                    DatePickerFrom.Date = DateTime.ParseExact(Obj.TravelFromDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    DatePickerTo.Date = DateTime.ParseExact(Obj.TravelToDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                   
                    // Also kept in selectedAddress, because OnAppearing would otherwise overwrite
                    // the editor with the city name once a city is present.
                    EditorAddress.Text = selectedAddress = Obj.Address;
                    EditorRemarks.Text = Obj.Remarks;

                    SelectedTravelPurpose.Text = Obj.TravelPurpose;
                    selectedTravelType = Obj.TravelTypeNm;
                    selectedCurrencyCode = Obj.CurrencyCode;
                    selectedApplicationId = Obj.ApplicationID;

                    // The save button label reflects the mode. ClearFormContent sets it back to
                    // "SAVE" when the form returns to new-application mode.
                    btnODsave.Text = "UPDATE";
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// New-application constructor. It clears the purpose and city, and defaults country and
        /// state to the first stored row when the storage repository returns a list.
        /// </summary>
        public TravelApplicationForm()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            AddFavoriteImage();
            SelectedTravelPurpose.Text = null;
            SelectedTravelPurpose.Value = null;

            List<StorageList> table = App.repoStorage.GetAllData();
            if (table != null)
            {
                SelectedCountry.Text = table[0].CountryName;
                SelectedCountry.Value = table[0].CountryCd;
                SelectedState.Text = table[0].StateName;
                SelectedState.Value = table[0].StateCd;
            }
            else
            {
                SelectedCountry.Text = null;
                SelectedCountry.Value = null;
                SelectedState.Text = null;
                SelectedState.Value = null;
            }

            SelectedCity.Text = null;
            SelectedCity.Value = null;

            btnODsave.Text = "SAVE";
        }

        /// <summary>
        /// Runs each time the page becomes visible, including on return from a picker page. It
        /// refreshes the labels from the static selections and loads the picker lists on the first
        /// online appearance.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Offline, every picker frame and both buttons are disabled. Nothing in this page
            // turns them back on.
            if (!App.CheckInternetConnection())
            {
                PckrTravelType.IsEnabled = false;
                FrmPurpose.IsEnabled = false;
                PickerCurrency.IsEnabled = false;
                FrmCity.IsEnabled = false;
                FrmState.IsEnabled = false;
                FrmCountry.IsEnabled = false;
                btnODsave.IsEnabled = false;
                btnODcancel.IsEnabled = false;
            }
         
            // If the country chosen since the last appearance differs from the label currently
            // shown, the dependent state and city choices no longer belong to it and are cleared.
            // Example: the label says the old country and the user picked a new one, so both state
            // and city reset to the placeholders below.
            if (SelectedCountry != null && !String.IsNullOrEmpty(SelectedCountry.Text))
            {
                if (lblCountry.Text != "Select Country")
                {
                    if (SelectedCountry.Text != lblCountry.Text)
                    {
                        SelectedState.Text = null;
                        SelectedState.Value = null;
                        SelectedCity.Text = null;
                        SelectedCity.Value = null;
                    }
                }

            }

            if (SelectedCountry != null && !String.IsNullOrEmpty(SelectedCountry.Text))
            {
                lblCountry.Text = SelectedCountry.Text;
            }
            else
            {
                lblCountry.Text = "Select Country";
            }

            if (SelectedState != null && !String.IsNullOrEmpty(SelectedState.Text))
            {
                lblState.Text = SelectedState.Text;
            }
            else
            {
                lblState.Text = "Select State";
            }

            if (!String.IsNullOrEmpty(SelectedCity.Text))
            {
                EditorAddress.Text = SelectedCity.Text;
            }

            // In edit mode, before any autocomplete tap, the saved address wins over the city
            // name. Once the user has opened a picker (Flag false), the address editor is replaced
            // by the selected city name.
            if (SelectedCity != null && !String.IsNullOrEmpty(SelectedCity.Text))
            {
                lblCity.Text = SelectedCity.Text;
                EditorAddress.Text = lblCity.Text;
                if (IsComesFromApplicationList && Flag)
                {
                    EditorAddress.Text = selectedAddress;
                }
                else
                {
                    EditorAddress.Text = SelectedCity.Text;
                }
            }
            else
            {
                lblCity.Text = "Select City";
            }

            if (SelectedTravelPurpose != null && !String.IsNullOrEmpty(SelectedTravelPurpose.Text))
            {
                lblTravelPurpose.Text = SelectedTravelPurpose.Text;
            }
            else
            {
                lblTravelPurpose.Text = "Select Purpose";
            }

            // Choosing the domestic travel type forces the currency to the rupee entry; any other
            // type clears the currency so the user must pick one. If no rupee label was loaded,
            // IndexOf gives -1, which also leaves no currency selected.
            PckrTravelType.SelectedIndexChanged += (object sender, EventArgs e) =>
            {
                if (PckrTravelType.SelectedIndex >= 0 && PckrTravelType.Items[PckrTravelType.SelectedIndex].Equals(domesticTravelType))
                {
                    int index = PickerCurrency.Items.IndexOf(CurrencyType);
                    PickerCurrency.SelectedIndex = Convert.ToInt32(index);
                }
                else
                {
                    PickerCurrency.SelectedIndex = -1;
                }
            };
            
            DatePickerFrom.Format = "dd/MM/yyyy";
            DatePickerTo.Format = "dd/MM/yyyy";

            // Both dates are capped at 30 days after the current moment. No minimum is set here;
            // Save only checks that To is not before From.
            DatePickerFrom.MaximumDate = System.DateTime.Now.AddDays(30);
            DatePickerTo.MaximumDate = System.DateTime.Now.AddDays(30);

            if (App.CheckInternetConnection())
            {
                this.Indicatior.IsRunning = true;
                // Order matters: currencies first, so CurrencyType is known when GetTravelType
                // preselects the domestic entry. The Count checks stop a repeat appearance from
                // adding the items a second time.
                if (DicCurrency.Count == 0)
                    await GetCurrency();
                if (DicTravelType.Count == 0)
                    await GetTravelType();
                this.Indicatior.IsRunning = false;

                // Edit mode restores the stored travel type by label; a label not in the list
                // gives -1, meaning nothing selected. Currency code "2" picks the second picker
                // row and any other code the first, so this depends on the service's currency
                // order.
                if (IsComesFromApplicationList)
                {
                    PckrTravelType.SelectedIndex = PckrTravelType.Items.IndexOf(selectedTravelType);
                    if (selectedCurrencyCode == "1")
                        PickerCurrency.SelectedIndex = 0;
                    else if (selectedCurrencyCode == "2")
                        PickerCurrency.SelectedIndex = 1;
                    else
                        PickerCurrency.SelectedIndex = 0;
                }
            }
            else
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Fetches travel types, fills the picker and the ID-to-label dictionary, and preselects
        /// the last item whose text contains "Domestic" (if several match, the later one overwrites
        /// the earlier). A false Flag shows the service message and a null response shows a server
        /// error. A duplicate Value makes Dictionary.Add throw, which the general catch logs,
        /// leaving the items before it loaded.
        /// </summary>
        public async Task GetTravelType()
        {
            try
            {
                this.Indicatior.IsRunning = true;
                RootObjectCityTravelType res = await GetResponseFromWebService.GetResponse<RootObjectCityTravelType>(ServiceURL.GetTravelType);
                if (res != null)
                {
                    if (res.Flag)
                    {
                        foreach (var item in res.lstListComboData)
                        {
                            DicTravelType.Add(item.Value,item.Text);

                            PckrTravelType.Items.Add(item.Text);

                            if (item.Text.Contains("Domestic"))
                            {
                                // The item was just appended, so Count - 1 is its index. Selecting
                                // it here also sets the currency to rupees through the check
                                // below, the same rule the SelectedIndexChanged handler applies.
                                PckrTravelType.SelectedIndex = PckrTravelType.Items.Count - 1;
                                domesticTravelType = item.Text;

                                if (PckrTravelType.Items[PckrTravelType.SelectedIndex].Equals(domesticTravelType))
                                {
                                   int index = PickerCurrency.Items.IndexOf(CurrencyType);
                                   PickerCurrency.SelectedIndex = Convert.ToInt32(index);
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        if (res.Flag == false)
                        {
                            await DisplayAlert(AppResources.LMessage, res.Message, "OK");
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
            catch (Exception ex)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Fetches currencies and replaces each service label with one of two fixed labels: any
        /// text containing "Rs" becomes the rupee label, and every other item becomes the dollar
        /// label. Two non-rupee items would both read "$ - Dollar", and the reverse lookup at
        /// submit returns the first matching key.
        /// </summary>
        public async Task GetCurrency()
        {
            try
            {
                this.Indicatior.IsRunning = true;
                RootObjectCurrency res = await GetResponseFromWebService.GetResponse<RootObjectCurrency>(ServiceURL.GetCurrency);
                if (res != null)
                {
                    if (res.Flag)
                    {
                        foreach (var item in res.lstListComboData)
                        {
                            if (item.Text.Contains("Rs"))
                            {
                                DicCurrency.Add(item.Value, "₹ - INR Rupee");
                                PickerCurrency.Items.Add("₹ - INR Rupee");
                                // Remembered so GetTravelType, the travel-type handler and
                                // ClearFormContent can find the rupee row by label.
                                CurrencyType = "₹ - INR Rupee";
                            }
                            else
                            {
                                DicCurrency.Add(item.Value, "$ - Dollar");
                                PickerCurrency.Items.Add("$ - Dollar");
                            }
                        }
                    }
                    else
                    {
                        if (res.Flag == false)
                        {
                            await DisplayAlert(AppResources.LMessage, res.Message, "OK");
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
            catch (Exception ex)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Requires both pickers to have a selection, which Save checks first; Items[-1] would
        /// throw and the general catch would only log it. The IDs come from searching the
        /// dictionaries by the selected label.
        /// </summary>
        public async Task SubmitTravelApplication()
        {
            try
            {
                this.Indicatior.IsRunning = true;
                string typeAppId = DicTravelType.FirstOrDefault(X => X.Value == PckrTravelType.Items[PckrTravelType.SelectedIndex]).Key;
                string purpApp = SelectedTravelPurpose.Value;
                string currencyId = DicCurrency.FirstOrDefault(X => X.Value == PickerCurrency.Items[PickerCurrency.SelectedIndex]).Key;
                TravelPostClass objTravelPost = new TravelPostClass()
                {
                    TravelAppDate = App.GetDate(DateTime.Now),
                    EmpCd = App.MyEmployeeId,
                    TravelTypeId = typeAppId,
                    TravelPurposeId = purpApp,
                    FromDate = App.GetDate(DatePickerFrom.Date),
                    ToDate = App.GetDate(DatePickerTo.Date),
                    CountryId = SelectedCountry.Value,
                    StateId = SelectedState.Value,
                    CityId = SelectedCity.Value,
                    Address = EditorAddress.Text,
                    IsAutoApproved = "Y",
                    CurrencyCode = currencyId,
                    Remarks = EditorRemarks.Text
                };

                // The same endpoint handles both modes: an existing ID with status "U" updates a
                // record, while ID "0" with status "I" creates one.
                if (IsComesFromApplicationList)
                {
                    objTravelPost.TravelAppID = selectedApplicationId;
                    objTravelPost.AppStatus = "U";
                }
                else
                {
                    objTravelPost.TravelAppID = "0";
                    objTravelPost.AppStatus = "I";
                }

                string json = JsonConvert.SerializeObject(objTravelPost);
                RootObjectTravelForm res = await GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostTravelForm, json);
                if (res != null)
                {
                    // On success the form is reset before the page is popped. This clears the
                    // static selections, so the next page instance starts from storage defaults
                    // rather than this application's values.
                    if (res.Flag)
                    {
                        Controls.HelperToast.LongMessage(res.Message);
                        ClearFormContent();
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, res.Message, "OK");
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
            catch (Exception ex)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Resets the form to new-application defaults: domestic type and rupee currency when they
        /// were loaded, today's dates, empty text, country and state from the first stored row, and
        /// no city. It also leaves edit mode, so a later save creates a new record.
        /// </summary>
        public void ClearFormContent()
        {
            IsComesFromApplicationList = false;
            int index = PckrTravelType.Items.IndexOf(domesticTravelType);
            PckrTravelType.SelectedIndex = Convert.ToInt32(index);

            int indexValue = PickerCurrency.Items.IndexOf(CurrencyType);
            PickerCurrency.SelectedIndex = Convert.ToInt32(indexValue);

            DatePickerFrom.Date = System.DateTime.Now;
            DatePickerTo.Date = System.DateTime.Now;
            EditorAddress.Text = "";
            EditorRemarks.Text = "";

            SelectedCountry.Text = null;
            SelectedCountry.Value = null;

            SelectedState.Text = null;
            SelectedState.Value = null;

            SelectedCity.Text = null;
            SelectedCity.Value = null;

            lblCountry.Text = "Select Country";
            lblState.Text = "Select State";
            lblCity.Text = "Select City";

            lblTravelPurpose.Text = "Select Purpose";
            // Writes the placeholder text instead of null, and Save treats that exact text as "no
            // purpose selected". The purpose Value is left as it was.
            SelectedTravelPurpose.Text = "Select Purpose";
            btnODsave.Text = "SAVE";

            List<StorageList> table = App.repoStorage.GetAllData();
            if(table != null)
            {
                SelectedCountry.Text = table[0].CountryName;
                SelectedCountry.Value = table[0].CountryCd;
                SelectedState.Text = table[0].StateName;
                SelectedState.Value = table[0].StateCd;
            }else
            {
                SelectedCountry.Text = null;
                SelectedCountry.Value = null;
                SelectedState.Text = null;
                SelectedState.Value = null;
            }

            SelectedCity.Text = null;
            SelectedCity.Value = null;

            if (SelectedCountry != null && !String.IsNullOrEmpty(SelectedCountry.Text))
            {
                if (lblCountry.Text != "Select Country")
                {
                    if (SelectedCountry.Text != lblCountry.Text)
                    {
                        SelectedState.Text = null;
                        SelectedState.Value = null;
                        SelectedCity.Text = null;
                        SelectedCity.Value = null;
                    }
                }

            }

            // Refreshes the country and state labels from the defaults just reloaded; the city
            // label stays at its placeholder.
            if (SelectedCountry != null && !String.IsNullOrEmpty(SelectedCountry.Text))
            {
                lblCountry.Text = SelectedCountry.Text;
            }
            else
            {
                lblCountry.Text = "Select Country";
            }

            if (SelectedState != null && !String.IsNullOrEmpty(SelectedState.Text))
            {
                lblState.Text = SelectedState.Text;
            }
            else
            {
                lblState.Text = "Select State";
            }
        }

        /// <summary>
        /// The tapped image's ClassId, "FromDate" or "ToDate", says which date picker to focus,
        /// which opens it. Any other ClassId does nothing.
        /// </summary>
        public void CalenderImageTapped(object sender, EventArgs args)
        {
            string images = (sender as Image).ClassId;
            switch (images)
            {
                case "FromDate":
                    DatePickerFrom.Focus();
                    break;
                case "ToDate":
                    DatePickerTo.Focus();
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Opens the autocomplete page for the tapped frame, identified by its ClassId, passing the
        /// parent selections it needs: nothing for country, the country Value for state, and
        /// country and state Values for any other frame. A state tap needs a country; the last
        /// branch needs both, and otherwise nothing is pushed.
        /// </summary>
        public async void AutoCompTap(object sender, EventArgs args)
        {
            try
            {
                Frame frm = sender as Frame;
                if (App.CheckInternetConnection())
                {
                    // The frame stays disabled while the push is awaited so repeated taps do
                    // nothing. Clearing Flag makes later appearances show the picked city instead
                    // of the stored edit address.
                    frm.IsEnabled = false;
                    Flag = false;
                    if (frm.ClassId != null && frm.ClassId == "Select Country")
                    {
                        // Picking a country invalidates the state and city below it, and the
                        // address built from them, so they are cleared before the picker opens.
                        // They are cleared only when a state is set.
                        if (SelectedState.Value != null && SelectedState.Text != null)
                        {
                            SelectedState.Value = null;
                            SelectedState.Text = null;

                            SelectedCity.Value = null;
                            SelectedCity.Text = null;
                            EditorAddress.Text = string.Empty;
                        }

                        // Checking the type of the top page prevents stacking a second
                        // autocomplete page when one is already showing.
                        if (typeof(AutoCompleteView) != Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType())
                        {
                            await Navigation.PushAsync(new AutoCompleteView(frm.ClassId, "", ""));
                        }
                    }
                    else if (frm.ClassId != null && frm.ClassId == "Select State" && !string.IsNullOrEmpty(SelectedCountry.Text))
                    {
                        // A new state choice invalidates only the city and the address.
                        if (SelectedCity.Value != null && SelectedCity.Text != null)
                        {
                            SelectedCity.Value = null;
                            SelectedCity.Text = null;
                            EditorAddress.Text = string.Empty;
                        }

                        if (typeof(AutoCompleteView) != Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType())
                        {
                            await Navigation.PushAsync(new AutoCompleteView(frm.ClassId, SelectedCountry.Value, ""));
                        }
                    }
                    else if (!string.IsNullOrEmpty(SelectedCountry.Text) && !string.IsNullOrEmpty(SelectedState.Text))
                    {
                        if (typeof(AutoCompleteView) != Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType())
                        {
                            await Navigation.PushAsync(new AutoCompleteView(frm.ClassId, SelectedCountry.Value, SelectedState.Value));
                        }
                    }
                    frm.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the purpose drop-down page for the frame whose ClassId is "Select Purpose", with
        /// the same disable-and-top-page check as AutoCompTap. It does nothing offline.
        /// </summary>
        public async void DropDownTap(object sender, EventArgs args)
        {
            Frame frm = sender as Frame;
            if (App.CheckInternetConnection())
            {
                frm.IsEnabled = false;
                if (frm.ClassId != null && frm.ClassId == "Select Purpose")
                {
                    if (typeof(DropDownView) != Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType())
                    {
                        await Navigation.PushAsync(new DropDownView(frm.ClassId));
                    }
                }
                frm.IsEnabled = true;
            }
        }

        /// <summary>
        /// The button is disabled around ClearFormContent. Cancel resets the form and leaves edit
        /// mode; it does not close the page.
        /// </summary>
        void Cancel(object sender, EventArgs e)
        {

            btnODcancel.IsEnabled = false;
            ClearFormContent();
            btnODcancel.IsEnabled = true;
        }

        /// <summary>
        /// The save button stays disabled for the whole run, including the awaited submit, which
        /// stops a second tap from posting twice. Checks run in order and only the first failure is
        /// shown.
        /// </summary>
        async void Save(object sender, EventArgs e)
        {
            btnODsave.IsEnabled = false;
            if (this.PckrTravelType.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please select travel type.", "OK");
            }
            else if (string.IsNullOrEmpty(SelectedTravelPurpose.Text) || SelectedTravelPurpose.Text == "Select Purpose")
            {
                await DisplayAlert(AppResources.LMessage, "Please select travel purpose.", "OK");
            }
            else if ((DatePickerTo.Date-DatePickerFrom.Date).Days < 0)
            {
                await DisplayAlert(AppResources.LMessage, "To date should be greater than from date.", "OK");
            }
            else if (string.IsNullOrEmpty(SelectedCountry.Text))
            {
                await DisplayAlert(AppResources.LMessage, "Please select country.", "OK");
            }
            else if (string.IsNullOrEmpty(SelectedState.Text))
            {
                await DisplayAlert(AppResources.LMessage, "Please select state.", "OK");
            }
            else if (string.IsNullOrEmpty(SelectedCity.Text))
            {
                await DisplayAlert(AppResources.LMessage, "Please select city.", "OK");
            }
            else if (string.IsNullOrEmpty(EditorAddress.Text.Trim()))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid address with city.", "OK");
            }
            else if (this.PickerCurrency.SelectedIndex == -1)
            {
                await DisplayAlert(AppResources.LMessage, "Please select currency.", "OK");
            }
            else if (!String.IsNullOrEmpty(EditorRemarks.Text) && String.IsNullOrEmpty(EditorRemarks.Text.Trim()))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid remarks.", "OK");
            }
            else
            {
                if (App.CheckInternetConnection())
                {
                    this.Indicatior.IsRunning = true;
                    await SubmitTravelApplication();
                    this.Indicatior.IsRunning = false;
                }
                else
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
            btnODsave.IsEnabled = true;
        }

        #region -- Add To Faviourite --
        /// <summary>
        /// Reads the favorite state before building the toolbar item, so the icon starts filled
        /// when the title is already a favorite. Each click decides between add and remove from the
        /// current icon file name, then flips the icon.
        /// </summary>
        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, ToolbarItemOrder.Default);
            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(this.Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " removed from favorite.");
                }
            };
        }

        /// <summary>
        /// The repository reports "1" in StatusMessage when the favorite exists; any other value
        /// shows the empty star.
        /// </summary>
        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
                tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";
        }

        /// <summary>
        /// Stores the title, the ToString() text of the top page in the navigation stack, and the
        /// employee ID. The status is read from StatusMessage straight after the call.
        /// </summary>
        public void SetFavorite()
        {
            Page previousPage = Navigation.NavigationStack.LastOrDefault();
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, previousPage.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Sets isExists from the repository's StatusMessage, which SetFavoriteImage compares with
        /// "1".
        /// </summary>
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }
        #endregion

        /// <summary>
        /// Hardware back replaces the whole main page with a new SideMenu instead of popping.
        /// Returning true stops the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
