/*
 * Runs a six-part travel expense claim page: travel mode, local conveyance, lodging, meals,
 * personal conveyance and other expenses, shown one section (StackA to StackF) at a time. The
 * constructor bounds every date picker to the trip's date range and creates the SQLite
 * repositories. Tapping a category frame shows one section and loads the record chosen in
 * App.selectedExpense. Each Post method builds an entity from that section's controls and sends it
 * to updateMasterOffline, tagged with the application id in strExpenseId, which GetExpenseId can
 * obtain from the server. After an insert the section is reset and GetTravelSummary rebuilds the
 * six record lists, and OnDisappearing detaches the handlers and stores the visible section in
 * App.ExpenseType.
 */
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Controls;
using Newtonsoft.Json;
using SQLite.Net.Async;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
		/// <summary>
		/// Sets up the page from the find object, whose TravelFromDate and TravelToDate must be
		/// "dd/MM/yyyy" strings. When TravelExpenseApplicationID is filled, the page works on that
		/// existing application. Otherwise strExpenseId stays empty until GetExpenseId assigns one.
		/// </summary>
		public TravelExpenseForm (SbFindMode findobj)
		{
            // Assigned before the try block so AppFindObj is never null, even when
            // InitializeComponent throws before the real find object is stored further down.
            AppFindObj = new SbFindMode();

            // Maps the travel mode label shown to the user to the code sent to the server.
            // PostTravelModeExpense indexes this with SelectedTravelModeA.Text, so the picker
            // labels must match these keys exactly, including case.
            DicTravelMode = new Dictionary<string, string>() { { "Air", "AT" }, { "Railway", "RR" }, { "Bus", "BS" } };
            // Travel class and other-type dictionaries start empty. GetTravelClass,
            // GetTravelClass_B and GetTravelOtherType fill them from the server, keyed by display
            // text.
            DicTraveClass_A = new Dictionary<string, string>();
            DicOtherType_F = new Dictionary<string, string>();
            DicTraveClass_B = new Dictionary<string, string>();
            // Vehicle label to vehicle code. PostPersonalConvayanceExpense looks up by label, and
            // GetPersonalConvayanceExpense goes the other way, finding the label for a stored code
            // such as "3" → "Four Wheeler(AC)".
            DicVehichleType = new Dictionary<string, string>() { { "Two Wheeler", "1" }, { "Four Wheeler(AC)", "3" }, { "Four Wheeler(Non AC)", "2" } };

            // The previous-value strings start empty rather than null, so comparisons against them
            // are safe before any record has been loaded.
            OldDistance_E = "";
            OldAmount_F="";
            OldAmount_D="";
            OldAmount_C="";
            OldAmount_E="";
            OldAmount_B="";
            OldAmount_A = "";
            // Every later step sits in one try block whose catch only reads the message. A
            // failure, for example a date string not in "dd/MM/yyyy" form, silently stops setup at
            // that point and leaves the remaining pickers without limits.
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                FromDropdown = false;
                FromPopUp = false;
                FromAttachmentPopup = false;
                AttachmentType = "";
                AppFindObj = findobj;
                strExpenseId = string.Empty;
                strExpenseId1 = string.Empty;
                // Both id fields get the existing application id when one is given. With no id,
                // both stay empty and the Post methods send a null TravelExpenseApplicationID.
                if(!string.IsNullOrEmpty(AppFindObj.TravelExpenseApplicationID))
                {
                    strExpenseId = AppFindObj.TravelExpenseApplicationID;
                    strExpenseId1 = AppFindObj.TravelExpenseApplicationID;
                }

                SelectedTravelCity.Text = null;
                SelectedTravelCity.Value = null;

                // Each new page starts on the travel mode section (0). OnDisappearing later
                // overwrites this with whichever section is visible.
                App.ExpenseType = 0;

                // The repositories are static properties, so constructing another instance of this
                // page replaces them for every user of these properties. All six share
                // App._sqlitePlatform and App._dbpath.
                repoTravelMode = new TravelModeRepository(App._sqlitePlatform, App._dbpath);
                repoLocalConvayance = new LocalConvayanceRepository(App._sqlitePlatform, App._dbpath);
                repoLodgingExpense = new LodgingExpenseRepository(App._sqlitePlatform, App._dbpath);
                repoMealExpense = new MealExpenseRepository(App._sqlitePlatform, App._dbpath);
                repoPersonalExpense = new PersonalConvayanceExpenseRepository(App._sqlitePlatform, App._dbpath);
                repoOtherExpense = new OtherExpenseRepository(App._sqlitePlatform, App._dbpath);

                FromGallery = false;

                //Travel Date From and Upto
                DpckrTravelDate_A.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrTravelDate_B.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_C.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DPckrFromDate_C.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DPckrToDate_C.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_D.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_E.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_F.MinimumDate = DateTime.ParseExact(findobj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                
                // All eight pickers get the same upper bound, so any expense date the user can
                // pick lies within the trip's from/to range.
                DpckrTravelDate_A.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrTravelDate_B.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_C.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DPckrFromDate_C.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DPckrToDate_C.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_D.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_E.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_F.MaximumDate = DateTime.ParseExact(findobj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
			catch(Exception ex)
            {
                var s = ex.Message;
            }
        }

        /// <summary>
        /// Detaches every handler the page subscribed, so a page kept on the navigation stack does
        /// not react to events while hidden. It also records which expense section was showing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Cleared together with the unsubscriptions below, so the flag matches the fact that
            // no handlers are attached any more.
            handlersAttached = false;
            btnSubmit_A.Clicked -= BtnSubmit_A_Clicked;
            btnCancel_A.Clicked -= BtnCancel_A_Clicked;

            btnSubmit_B.Clicked -= BtnSubmit_B_Clicked;
            btnCancel_B.Clicked -= BtnCancel_B_Clicked;

            btnSubmit_C.Clicked -= BtnSubmit_C_Clicked;
            btnCancel_C.Clicked -= BtnCancel_C_Clicked;

            btnSubmit_D.Clicked -= BtnSubmit_D_Clicked;
            btnCancel_D.Clicked -= BtnCancel_D_Clicked;

            btnSubmit_E.Clicked -= BtnSubmit_E_Clicked;
            btnCancel_E.Clicked -= BtnCancel_E_Clicked;

            btnSubmit_F.Clicked -= BtnSubmit_F_Clicked;
            btnCancel_F.Clicked -= BtnCancel_F_Clicked;

            // One handler serves all six browse buttons, so each one is removed separately.
            BtnBrowse_A.Clicked -= OnBrowse_A_B_C_D_E_F;
            BtnBrowse_B.Clicked -= OnBrowse_A_B_C_D_E_F;
            BtnBrowse_E.Clicked -= OnBrowse_A_B_C_D_E_F;
            BtnBrowse_C.Clicked -= OnBrowse_A_B_C_D_E_F;
            BtnBrowse_D.Clicked -= OnBrowse_A_B_C_D_E_F;
            BtnBrowse_F.Clicked -= OnBrowse_A_B_C_D_E_F;

            // The amount and distance text-changed handlers are removed as well, so programmatic
            // text changes made while the page is hidden do not trigger them.
            TxtAmount_A.EntryTextChanged -= TxtAmount_A_TextChanged;
            TxtAmount_B.EntryTextChanged -= TxtAmount_B_TextChanged;
            TxtAmount_E.EntryTextChanged -= TxtAmount_E_TextChanged;
            TxtExpenseAmount_C.EntryTextChanged -= TxtExpenseAmount_C_TextChanged;
            TxtExpenseAmount_D.EntryTextChanged -= TxtExpenseAmount_D_TextChanged;
            TxtExpenseAmount_F.EntryTextChanged -= TxtExpenseAmount_F_TextChanged;
            TxtDistance_E.EntryTextChanged -= TxtDistance_E_TextChanged;

            // The checks run in order, so if several sections were visible the last one wins (F
            // over E and so on). If none is visible, App.ExpenseType keeps its previous value.
            // ExpenseTypeFrameTapped normally leaves exactly one section visible.
            if (StackA.IsVisible)
            {
                App.ExpenseType = 0;
            }
            if(StackB.IsVisible)
            {
                App.ExpenseType = 1;
            }
            if(StackC.IsVisible)
            {
                App.ExpenseType = 2;
            }
            if(StackD.IsVisible)
            {
                App.ExpenseType = 3;
            }
            if(StackE.IsVisible)
            {
                App.ExpenseType = 4;
            }
            if(StackF.IsVisible)
            {
                App.ExpenseType = 5;
            }
        }

        /// <summary>
        /// Static repository handles, written only by the constructor and readable from anywhere
        /// through the class.
        /// </summary>
        public static TravelModeRepository repoTravelMode { get; private set; }
        public static LocalConvayanceRepository repoLocalConvayance { get; private set; }
        public static LodgingExpenseRepository repoLodgingExpense { get; private set; }
        public static MealExpenseRepository repoMealExpense { get; private set; }
        public static PersonalConvayanceExpenseRepository repoPersonalExpense { get; private set; }
        public static OtherExpenseRepository repoOtherExpense { get; private set; }

        /// <summary>
        /// Handles a tap on one of the category frames. The sender must be a StackLayout whose
        /// ClassId names the category; any ClassId not listed falls through to the Other section.
        /// It highlights the matching frame, shows only its section, and loads the selected record
        /// for that category.
        /// </summary>
        public async void ExpenseTypeFrameTapped(object sender, EventArgs args)
        {
            StackLayout FType = sender as StackLayout;

            // Resets every frame to white before the chosen one is turned silver. It also
            // unsubscribes this method from each frame's first TapGestureRecognizer, so further
            // taps on these frames do not reach this method unless it is subscribed again. Every
            // child must be a Frame with a tap recognizer, or the cast or FirstOrDefault yields
            // null and this throws.
            foreach(var Child in ExpenseTypeStack.Children)
            {
                (Child as Frame).BackgroundColor = Color.White;
                (Child as Frame).GestureRecognizers.Where(c => c is TapGestureRecognizer).Select(c => c as TapGestureRecognizer).FirstOrDefault().Tapped -= ExpenseTypeFrameTapped; ;
            }
            // ClassId comparisons are exact and case-sensitive, so they must match the XAML values
            // character for character.
            if(FType.ClassId=="TravelMode")
            {
                Frame1.BackgroundColor = Color.Silver;
                App.ExpenseType = 0;
                StackA.IsVisible = true;
                StackB.IsVisible = false;
                StackC.IsVisible = false;
                StackD.IsVisible = false;
                StackE.IsVisible = false;
                StackF.IsVisible = false;
                try
                {
                    // Load failures are caught and dropped here. The section stays visible with
                    // whatever values its controls already held.
                    await GetTravelModeExpense();
                }
                catch (Exception ex)
                {
                    var s = ex.Message;
                }
            }
            else if(FType.ClassId=="LocalConveyance")
            {
                Frame2.BackgroundColor = Color.Silver;
                App.ExpenseType = 1;
                StackA.IsVisible = false;
                StackB.IsVisible = true;
                StackC.IsVisible = false;
                StackD.IsVisible = false;
                StackE.IsVisible = false;
                StackF.IsVisible = false;
                try
                {
                    await GetLocalConveyanceExpense();
                }
                catch (Exception ex)
                {
                    var s = ex.Message;
                }
            }
            else if (FType.ClassId == "Lodging")
            {
                Frame3.BackgroundColor = Color.Silver;
                App.ExpenseType = 2;
                StackA.IsVisible = false;
                StackB.IsVisible = false;
                StackC.IsVisible = true;
                StackD.IsVisible = false;
                StackE.IsVisible = false;
                StackF.IsVisible = false;
                try
                {
                    await GetTravelLodgingExpense();
                }
                catch(Exception ex)
                {
                    var s = ex.Message;
                }
            }
            else if (FType.ClassId == "Meals")
            {
                Frame4.BackgroundColor = Color.Silver;
                App.ExpenseType = 3;
                StackA.IsVisible = false;
                StackB.IsVisible = false;
                StackC.IsVisible = false;
                StackD.IsVisible = true;
                StackE.IsVisible = false;
                StackF.IsVisible = false;
                try
                {
                    await GetTravelMealsExpense();
                }
                catch (Exception ex)
                {
                    var s = ex.Message;
                }
            }
            else if (FType.ClassId == "PersonalConveyance")
            {
                Frame5.BackgroundColor = Color.Silver;
                App.ExpenseType = 4;
                StackA.IsVisible = false;
                StackB.IsVisible = false;
                StackC.IsVisible = false;
                StackD.IsVisible = false;
                StackE.IsVisible = true;
                StackF.IsVisible = false;
                try
                {
                    await GetPersonalConvayanceExpense();
                }
                catch (Exception ex)
                {
                    var s = ex.Message;
                }
            }
            else
            {
                Frame6.BackgroundColor = Color.Silver;
                App.ExpenseType = 5;
                StackA.IsVisible = false;
                StackB.IsVisible = false;
                StackC.IsVisible = false;
                StackD.IsVisible = false;
                StackE.IsVisible = false;
                StackF.IsVisible = true;
                try
                {
                    await GetTravelOtherExpense();
                }
                catch (Exception ex)
                {
                    var s = ex.Message;
                }
            }
        }

        /// <summary>
        /// Creates a new, empty travel expense application on the server and stores the id it
        /// returns in both strExpenseId and strExpenseId1. The Post methods use that id to attach
        /// each expense line to this application, and GetTravelSummary uses it to list them.
        /// </summary>
        public async Task GetExpenseId()
        {
            try
            {
                await App.BusyIndicator(true, this);
                // AppICode is the current time as a 16-digit string: year, month, day, hour,
                // minute, second and hundredths of a second. Status "P" is sent with a null
                // application id so the server assigns a new one.
                StaffTravelExpenseApplicationEntity StaffData = new StaffTravelExpenseApplicationEntity()
                {
                    AppICode = DateTime.Now.ToString("yyyyMMddHHmmssff"),
                    TravelExpenseApplicationID = null,
                    StaffCode = App.LoginData.StaffCode,
                    Activity = App.Strings.GetString("Add"),
                    ApplicationDate = DateTime.Now,
                    CustomerCode = App.LoginData.CustomerCode,
                    Status = "P",
                    StatusName = null,
                    Stamp = DateTime.Now
                };

                // The response is wrapped twice. The outer JSON has a "d" member whose value is
                // itself a JSON string, so it is deserialized a second time before
                // TravelExpenseApplicationID can be read.
                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var TravelExpenseApplicationID = secondconvertusrJson["TravelExpenseApplicationID"];
                // A missing id stores empty strings. The Post methods turn an empty strExpenseId
                // back into null when sending.
                if (TravelExpenseApplicationID != null)
                {
                    strExpenseId = TravelExpenseApplicationID.ToString();
                    strExpenseId1 = TravelExpenseApplicationID.ToString();
                }
                else
                {
                    strExpenseId = "";
                    strExpenseId1 = "";
                }
                await App.BusyIndicator(false, this);
            }
            catch(Exception ex)
            {
                // Any failure, including a malformed response, shows the exception text. The busy
                // indicator is cleared on both paths so the page is not left blocked.
                DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                await App.BusyIndicator(false, this);
            }
        }

        /// <summary>
        /// Fills DicTraveClass_A with the travel classes allowed for one travel mode. It keeps a
        /// server grade only when DicTravelGradeCode contains "GradeCode_TravelModeKey", e.g. grade
        /// "G1" with key "AT" is kept only if "G1_AT" is present. Clearing first means repeated
        /// calls replace the list rather than add to it. A duplicate Description makes Add throw;
        /// the catch drops the error, leaving only the entries added before it.
        /// </summary>
        public async Task GetTravelClass(string TravelModeKey)
        {
            DicTraveClass_A.Clear();
            try
            {
                // OData-style query. CustomerCode is quoted inside the URL and results come back
                // sorted by Description, which sets the insertion order of the dictionary.
                var cls = await WebUrls.Get(App.BaseURL + WebUrls.GetGradeCodeForTravelClass + "?CustomerCode='" + App.LoginData.CustomerCode + "'&$orderby=Description asc&$format=json");

                // The GET result is expected to be a dictionary with "d" holding "results". Any
                // other shape gives a null and a NullReferenceException, which the catch drops.
                var json = cls as IDictionary;
                var json1 = json["d"] as IDictionary;
                var datas = json1["results"] as IEnumerable;
                foreach (var Travelclass in datas)
                {
                    string Grade_Code_TravelMode = (((Travelclass as IDictionary)["GradeCode"] as string)+"_"+TravelModeKey).ToString();

                    if (DicTravelGradeCode.ContainsKey(Grade_Code_TravelMode))
                    {
                        DicTraveClass_A.Add((Travelclass as IDictionary)["Description"] as string, (Travelclass as IDictionary)["GradeCode"] as string);
                    }
                }
            }
            catch (Exception ex)
            {
                var s = ex.Message;
            }
        }

        /// <summary>
        /// Same filtering as GetTravelClass, but the key suffix is always App.BusTravelModeCode and
        /// the result goes to DicTraveClass_B.
        /// </summary>
        public async Task GetTravelClass_B()
        {
            DicTraveClass_B.Clear();
            try
            {
                var cls = await WebUrls.Get(App.BaseURL + WebUrls.GetGradeCodeForTravelClass + "?CustomerCode='" + App.LoginData.CustomerCode + "'&$orderby=Description asc&$format=json");

                var json = cls as IDictionary;
                var json1 = json["d"] as IDictionary;
                var datas = json1["results"] as IEnumerable;
                foreach (var Travelclass in datas)
                {
                    string Grade_Code_TravelMode = (((Travelclass as IDictionary)["GradeCode"] as string) + "_" + App.BusTravelModeCode).ToString();

                    if (DicTravelGradeCode.ContainsKey(Grade_Code_TravelMode))
                    {
                        DicTraveClass_B.Add((Travelclass as IDictionary)["Description"] as string, (Travelclass as IDictionary)["GradeCode"] as string);
                    }
                }
            }
            catch (Exception ex)
            {
                var s = ex.Message;
            }
        }

        /// <summary>
        /// Fills DicOtherType_F with the localized other-expense types for App.GlobalLanguage,
        /// mapping BindingText to BindingValue. Unlike the travel class lookups, the
        /// DicTravelGradeCode check uses the bare BindingValue with no suffix.
        /// </summary>
        public async Task GetTravelOtherType()
        {
            DicOtherType_F.Clear();
            try
            {
                var cls = await WebUrls.Get(App.BaseURL + WebUrls.TextByID+"?ControlName='ddlTravelOtherType'&LanguageCode='"+App.GlobalLanguage+"'&$orderby=BindingText asc&$format=json");

                var json = cls as IDictionary;
                var json1 = json["d"] as IDictionary;
                var datas = json1["results"] as IEnumerable;
                foreach (var TravelOtherType in datas)
                {
                    // A missing or non-string BindingValue gives null, and ToString then throws.
                    // The catch ends the loop early, keeping the types added so far.
                    string Grade_Code_TravelMode = ((TravelOtherType as IDictionary)["BindingValue"] as string).ToString();

                    if (DicTravelGradeCode.ContainsKey(Grade_Code_TravelMode))
                    {
                        DicOtherType_F.Add((TravelOtherType as IDictionary)["BindingText"] as string, (TravelOtherType as IDictionary)["BindingValue"] as string);
                    }
                }
            }
            catch (Exception ex)
            {
                var s = ex.Message;
            }
        }

        /// <summary>
        /// Saves the travel mode form. InsertOrUpdate "I" inserts and any other value updates the
        /// record whose id is passed. After a successful insert the form is reset and the summary
        /// reloaded. On update the form keeps its values and only App.PageType and the alert
        /// change.
        /// </summary>
        public async Task PostTravelModeExpense(string InsertOrUpdate, string travelModeExpenseID)
        {
            await App.BusyIndicator(true, this);
            try
            {
                // Building the entity can throw before anything is sent: a label missing from
                // DicTravelMode or DicTraveClass_A gives KeyNotFoundException, a null label gives
                // ArgumentNullException, and int.Parse rejects empty or decimal amounts such as
                // "150.50". All of these reach the catch and show the Offline alert. ToPlace falls
                // back to the source city when no destination is chosen.
                StaffTrvlExpTravelModeEntity StaffData = new StaffTrvlExpTravelModeEntity()
                {
                    TravelModeExpenseID = travelModeExpenseID,
                    TravelExpenseApplicationID = string.IsNullOrEmpty(strExpenseId) ? null : strExpenseId,
                    StaffCode = App.LoginData.StaffCode,
                    CustomerCode = App.LoginData.CustomerCode,
                    ExpenseCategoryCode = "TV",
                    TravelModeCode = DicTravelMode[SelectedTravelModeA.Text],
                    TravelFromDate = null,
                    TravelToDate = null,
                    TravelDate = DpckrTravelDate_A.Date,
                    TravelGradeCode = DicTraveClass_A[SelectedTravelClass.Text],
                    NoOfJourneys = 1,
                    FromPlace = SelectedTravelCity.Text,
                    ToPlace = string.IsNullOrEmpty(SelectedTravelDestinationCity.Text) ? SelectedTravelCity.Text : SelectedTravelDestinationCity.Text,
                    VehicleType = "",
                    VehicleRegistrationNo = "",
                    Distance = 0,
                    CategoryCode = "",
                    BookedThrough = "",
                    Remarks = Editor_A.Text,
                    FileName = OldImagePath_A != ImagePath_A.Text ? ImagePath_A.Text : null,
                    FilePath = OldImagePath_A != ImagePath_A.Text ? "HRMS/Uploads/" + App.LoginData.CustomerCode + "/" + App.LoginData.StaffCode + "/TravelExpense/" + strExpenseId + "/TravelMode/" + ImagePath_A.Text : null,
                    Amount = int.Parse(TxtAmount_A.Text),
                    InsertOrUpdate = InsertOrUpdate,
                    Stamp = DateTime.Now,
                };

                // Same double-wrapped response as GetExpenseId. StatusMessage is read, but which
                // alert appears depends only on whether an exception was thrown.
                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var successcode = secondconvertusrJson["StatusMessage"];

                // Only inserts reset the form. The section is expanded (minus icon), selections
                // and amount are cleared, and the source city goes back to the user's login city
                // rather than null.
                if (InsertOrUpdate == "I")
                {
                    App.PageType="Add";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Added"), App.Strings.GetString("Ok"));

                    MaxImage_A.Source = "minus.png";
                    FormA.IsVisible = true;
                    FormA.InputTransparent = false;

                    SelectedTravelClass.Text = null;
                    SelectedTravelClass.Value = null;

                    SelectedTravelModeA.Text = null;
                    SelectedTravelModeA.Value = null;

                    SelectedTravelCity.Text = App.LoginData.City;
                    SelectedTravelCity.Value = null;

                    DisplayDestinationCity.Text = null;
                    SelectedTravelDestinationCity.Text = null;
                    SelectedTravelDestinationCity.Value = null;

                    TxtAmount_A.Text = null;

                    ImagePath_A.Text = "";
                    FormA.InputTransparent = false;

                    // The remarks editor is replaced rather than cleared. Editor_A now points at
                    // the new control, which is what the next Post reads, and the " *" placeholder
                    // marks remarks as required for this section.
                    EditorStack_A.Children.Clear();
                    Editor_A = new CustomEditor1
                    {
                        HeightRequest = 70,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    Editor_A.Placeholder = App.Strings.GetString("Remarks") + " *";
                    Editor_A.SetBinding(CustomEditor1.TextProperty, "ERemark", BindingMode.OneWay);
                    EditorStack_A.Children.Add(Editor_A);
                    // Called without await, so the busy indicator below is cleared while the six
                    // summary lists are still being reloaded.
                    GetTravelSummary();
                }
                else
                {
                    App.PageType="Edit";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Updated"), App.Strings.GetString("Ok"));
                }
                await App.BusyIndicator(false, this);
            }
            catch (Exception ex)
            {
                // Every exception, whether a parse error, missing selection or network failure,
                // shows the same Offline text. The real cause is not shown to the user.
                await DisplayAlert(App.Strings.GetString("Error") + "!", App.Strings.GetString("Offline"), App.Strings.GetString("Ok"));
               await App.BusyIndicator(false, this);
            }

        }

        /// <summary>
        /// Saves the local conveyance form in the same way as PostTravelModeExpense, with a fixed
        /// bill type "CD" and no remarks. The id parameter becomes LocalConvenceExpenseID. The
        /// attachment name and path are sent only when ImagePath_B differs from the name loaded by
        /// GetLocalConveyanceExpense.
        /// </summary>
        public async Task PostLocalConveyanceExpense(string InsertOrUpdate, string travelModeExpenseID)
        {
            await App.BusyIndicator(true, this);
            try
            {
                StaffTrvlExpLocalConvEntity StaffData = new StaffTrvlExpLocalConvEntity()
                {
                    LocalConvenceExpenseID = travelModeExpenseID,
                    TravelExpenseApplicationID = string.IsNullOrEmpty(strExpenseId) ? null : strExpenseId,
                    StaffCode = App.LoginData.StaffCode,
                    CustomerCode = App.LoginData.CustomerCode,
                    ExpenseCategoryCode = "LC",
                    TravelDate = DpckrTravelDate_B.Date,
                    BillTypeCode = "CD",
                    Amount = int.Parse(TxtAmount_B.Text),
                    FileName = OldImagePath_B != ImagePath_B.Text ? ImagePath_B.Text : null,
                    FilePath = OldImagePath_B != ImagePath_B.Text ? "HRMS/Uploads/" + App.LoginData.CustomerCode + "/" + App.LoginData.StaffCode + "/TravelExpense/" + strExpenseId + "/LocalConveyance/" + ImagePath_B.Text : null,
                    InsertOrUpdate = InsertOrUpdate,
                    Stamp = DateTime.Now
                };
                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var successcode = secondconvertusrJson["StatusMessage"];

                if (InsertOrUpdate == "I")
                {
                    App.PageType="Add";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Added"), App.Strings.GetString("Ok"));
                    MaxImage_B.Source = "minus.png";
                    MaxImage_B.Source = "minus.png";
                    // After an insert the section stays expanded and editable, with amount and
                    // attachment cleared for the next entry. The date keeps its value.
                    FormB.IsVisible = true;
                    FormB.InputTransparent = false;

                    TxtAmount_B.Text = null;
                    ImagePath_B.Text = "";
                    FormB.InputTransparent = false;
                    GetTravelSummary();
                }
                else
                {
                    App.PageType = "Edit";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Updated"), App.Strings.GetString("Ok"));
                }
                await App.BusyIndicator(false, this);
            }
            catch (Exception ex)
            {
                await DisplayAlert(App.Strings.GetString("Error") + "!", App.Strings.GetString("Offline"), App.Strings.GetString("Ok"));
                await App.BusyIndicator(false, this);
            }
        }

        /// <summary>
        /// Saves the lodging form. Stay dates come from the separate from/to pickers, both limited
        /// to the trip range by the constructor. This method does not compare them, so the server
        /// receives whatever order the user picked.
        /// </summary>
        public async Task PostTravelLodgingExpense(string InsertOrUpdate, string TravelLodgingExpenseId)
        {
            await App.BusyIndicator(true, this);
            try
            {
                StaffTrvlExpLodgingEntity StaffData = new StaffTrvlExpLodgingEntity()
                {
                    LodgingExpenseID = TravelLodgingExpenseId,
                    TravelExpenseApplicationID = string.IsNullOrEmpty(strExpenseId) ? null : strExpenseId,
                    StaffCode = App.LoginData.StaffCode,
                    CustomerCode = App.LoginData.CustomerCode,
                    ExpenseCategoryCode = "LD",
                    FromDate = DPckrFromDate_C.Date,
                    ToDate = DPckrToDate_C.Date,
                    BillTypeCode = "CD",
                    Remarks = Editor_C.Text,
                    FileName = OldImagePath_C != ImagePath_C.Text ? ImagePath_C.Text : null,
                    FilePath = OldImagePath_C != ImagePath_C.Text ? "HRMS/Uploads/" + App.LoginData.CustomerCode + "/" + App.LoginData.StaffCode + "/TravelExpense/" + strExpenseId + "/Lodging/" + ImagePath_C.Text : null,
                    Amount = int.Parse(TxtExpenseAmount_C.Text),
                    InsertOrUpdate = InsertOrUpdate,
                    Stamp = DateTime.Now,
                };

                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var successcode = secondconvertusrJson["StatusMessage"];

                // After an insert the amount and attachment are cleared and the remarks editor is
                // rebuilt. The from/to dates keep their values.
                if (InsertOrUpdate == "I")
                {
                    App.PageType="Add";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Added"), App.Strings.GetString("Ok"));

                    MaxImage_C.Source = "minus.png";
                    MaxImage_C.Source = "minus.png";
                    FormC.IsVisible = true;
                    FormC.InputTransparent = false;

                    TxtExpenseAmount_C.Text = null;
                    ImagePath_C.Text = "";
                    FormC.InputTransparent = false;

                    EditorStack_C.Children.Clear();
                    Editor_C = new CustomEditor1
                    {
                        HeightRequest = 70,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    Editor_C.Placeholder = App.Strings.GetString("Remarks")+" *";
                    Editor_C.SetBinding(CustomEditor1.TextProperty, "ERemark", BindingMode.OneWay);
                    EditorStack_C.Children.Add(Editor_C);
                    GetTravelSummary();
                }
                else
                {
                    App.PageType = "Edit";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Updated"), App.Strings.GetString("Ok"));
                }
                await App.BusyIndicator(false, this);
            }
            catch (Exception ex)
            {
                await DisplayAlert(App.Strings.GetString("Error") + "!", App.Strings.GetString("Offline"), App.Strings.GetString("Ok"));
                await App.BusyIndicator(false, this);
            }
        }

        /// <summary>
        /// Saves the meals form, sending one flag per meal from the checkboxes together with the
        /// amount, date, remarks and, when it changed, the attachment.
        /// </summary>
        public async Task PostTravelMealsExpense(string InsertOrUpdate, string travelModeExpenseID)
        {
            await App.BusyIndicator(true, this);
            try
            {
                StaffTrvlExpDailyAllowanceEntity StaffData = new StaffTrvlExpDailyAllowanceEntity()
                {
                    TravelDailyAllowanceExpenseID = travelModeExpenseID,
                    TravelExpenseApplicationID = string.IsNullOrEmpty(strExpenseId) ? null : strExpenseId,
                    StaffCode = App.LoginData.StaffCode,
                    CustomerCode = App.LoginData.CustomerCode,
                    ExpenseCategoryCode = "MB",
                    TravelDate = DpckrExpense_D.Date,
                    BillTypeCode = "CD",
                    IsBreakfast = chkBrfst_D.IsChecked,
                    IsLunch = chkLunch_D.IsChecked,
                    IsDinner = chkDinner_D.IsChecked,
                    Remarks = Editor_D.Text,
                    FileName = OldImagePath_D != ImagePath_D.Text ? ImagePath_D.Text : null,
                    FilePath = OldImagePath_D != ImagePath_D.Text ? "HRMS/Uploads/" + App.LoginData.CustomerCode + "/" + App.LoginData.StaffCode + "/TravelExpense/" + strExpenseId + "/Meals/" + ImagePath_D.Text : null,
                    Amount = int.Parse(TxtExpenseAmount_D.Text),
                    InsertOrUpdate = InsertOrUpdate,
                    Stamp = DateTime.Now,
                };

                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var successcode = secondconvertusrJson["StatusMessage"];

                if (InsertOrUpdate == "I")
                {
                    App.PageType="Add";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Added"), App.Strings.GetString("Ok"));
                    MaxImage_D.Source = "minus.png";
                    MaxImage_D.Source = "minus.png";
                    FormD.IsVisible = true;
                    FormD.InputTransparent = false;

                    TxtExpenseAmount_D.Text = null;
                    ImagePath_D.Text = "";
                    FormD.InputTransparent = false;

                    // After an insert the meal checkboxes and labels are hidden, the same state
                    // GetTravelMealsExpense gives for meals marked false.
                    chkBrfst_D.IsVisible = false;
                    LblBrfst_D.IsVisible = false;

                    chkLunch_D.IsVisible = false;
                    LblLunch_D.IsVisible = false;

                    chkDinner_D.IsVisible = false;
                    LblDinner_D.IsVisible = false;

                    EditorStack_D.Children.Clear();
                    Editor_D = new CustomEditor1
                    {
                        HeightRequest = 70,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    // The placeholder has no " *" here, unlike the lodging, travel mode and
                    // personal conveyance editors.
                    Editor_D.Placeholder = App.Strings.GetString("Remarks");
                    Editor_D.SetBinding(CustomEditor1.TextProperty, "ERemark", BindingMode.OneWay);
                    EditorStack_D.Children.Add(Editor_D);
                    GetTravelSummary();
                }
                else
                {
                    App.PageType = "Edit";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Updated"), App.Strings.GetString("Ok"));
                }
                await App.BusyIndicator(false, this);
            }
            catch (Exception ex)
            {
                await DisplayAlert(App.Strings.GetString("Error") + "!", App.Strings.GetString("Offline"), App.Strings.GetString("Ok"));
                await App.BusyIndicator(false, this);
            }
        }

        /// <summary>
        /// Saves the personal conveyance form. The vehicle label is mapped through DicVehichleType,
        /// and distance and amount are parsed as whole numbers. RatePerKm is always 1 and the
        /// amount is taken as entered, not computed here from distance times rate.
        /// </summary>
        public async Task PostPersonalConvayanceExpense(string InsertOrUpdate, string travelModeExpenseID)
        {
            await App.BusyIndicator(true, this);
            try
            {
                StaffTrvlExpPersonalConvEntity StaffData = new StaffTrvlExpPersonalConvEntity()
                {
                    PersonalConvenceExpenseID = travelModeExpenseID,
                    TravelExpenseApplicationID = string.IsNullOrEmpty(strExpenseId) ? null : strExpenseId,
                    StaffCode = App.LoginData.StaffCode,
                    CustomerCode = App.LoginData.CustomerCode,
                    ExpenseCategoryCode = "PC",
                    TravelDate = DpckrExpense_E.Date,
                    VehicleType = DicVehichleType[SelectedVehicleType.Text],
                    VehicleRegistrationNo = TxtRegNo.Text,
                    Distance = int.Parse(TxtDistance_E.Text),
                    Amount = int.Parse(TxtAmount_E.Text),
                    RatePerKm = int.Parse("1"),
                    FileName = OldImagePath_E != ImagePath_E.Text ? ImagePath_E.Text : null,
                    FilePath = OldImagePath_E != ImagePath_E.Text ? "HRMS/Uploads/" + App.LoginData.CustomerCode + "/" + App.LoginData.StaffCode + "/TravelExpense/" + strExpenseId + "/PersonalConveyance/" + ImagePath_E.Text : null,
                    InsertOrUpdate = InsertOrUpdate,
                    Stamp = DateTime.Now
                };

                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var successcode = secondconvertusrJson["StatusMessage"];

                // After an insert the vehicle type, registration, distance, amount, attachment and
                // remarks are cleared so the next entry starts blank.
                if (InsertOrUpdate == "I")
                {
                    App.PageType="Add";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Added"), App.Strings.GetString("Ok"));
                    MaxImage_E.Source = "minus.png";
                    MaxImage_E.Source = "minus.png";
                    FormE.IsVisible = true;
                    FormE.InputTransparent = false;

                    SelectedVehicleType.Text = null;
                    SelectedVehicleType.Value = null;

                    TxtRegNo.Text = null;
                    TxtDistance_E.Text = null;
                    TxtAmount_E.Text = null;

                    ImagePath_E.Text = "";
                    FormE.InputTransparent = false;

                    EditorStack_E.Children.Clear();
                    Editor_E = new CustomEditor1
                    {
                        HeightRequest = 70,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    Editor_E.Placeholder = App.Strings.GetString("Remarks")+" *";
                    Editor_E.SetBinding(CustomEditor1.TextProperty, "ERemark", BindingMode.OneWay);
                    EditorStack_E.Children.Add(Editor_E);
                    GetTravelSummary();
                }
                else
                {
                    App.PageType = "Edit";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Updated"), App.Strings.GetString("Ok"));
                }
                await App.BusyIndicator(false, this);
            }
            catch (Exception ex)
            {
                await DisplayAlert(App.Strings.GetString("Error") + "!", App.Strings.GetString("Offline"), App.Strings.GetString("Ok"));
                await App.BusyIndicator(false, this);
            }
        }

        /// <summary>
        /// Saves the other-expense form. OtherType is the dropdown's Value as a string, which is
        /// null when nothing has been chosen or the value is not a string.
        /// </summary>
        public async Task PostTravelOtherExpense(string InsertOrUpdate, string travelOtherExpenseID)
        {
            await App.BusyIndicator(true, this);
            try
            {
                StaffTrvlExpOtherEntity StaffData = new StaffTrvlExpOtherEntity()
                {
                    OtherExpenseID = travelOtherExpenseID,
                    TravelExpenseApplicationID = string.IsNullOrEmpty(strExpenseId) ? null : strExpenseId,
                    StaffCode = App.LoginData.StaffCode,
                    CustomerCode = App.LoginData.CustomerCode,
                    ExpenseCategoryCode = "OT",
                    TravelDate = DpckrExpense_F.Date,
                    OtherType = FDropdown.Value as string,
                    Amount = int.Parse(TxtExpenseAmount_F.Text),
                    BillTypeCode = "CD",
                    Remarks = Editor_F.Text,
                    FileName = OldImagePath_F != ImagePath_F.Text ? ImagePath_F.Text : null,
                    FilePath = OldImagePath_F != ImagePath_F.Text ? "HRMS/Uploads/" + App.LoginData.CustomerCode + "/" + App.LoginData.StaffCode + "/TravelExpense/" + strExpenseId + "/OtherType/" + ImagePath_F.Text : null,
                    InsertOrUpdate = InsertOrUpdate,
                    Stamp = DateTime.Now,
                };
                var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(StaffData));
                var convertusrJson = JsonConvert.DeserializeObject(jsonResult) as IDictionary;
                var secondconvertusrJson = JsonConvert.DeserializeObject(convertusrJson["d"].ToString()) as IDictionary;
                var successcode = secondconvertusrJson["StatusMessage"];

                if (InsertOrUpdate == "I")
                {
                    App.PageType="Add";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Added"), App.Strings.GetString("Ok"));
                    // After an insert the type dropdown, amount, attachment and remarks are
                    // cleared; the date is kept.
                    MaxImage_F.Source = "minus.png";
                    MaxImage_F.Source = "minus.png";
                    FormF.IsVisible = true;
                    FormF.InputTransparent = false;

                    FDropdown.Text = null;
                    FDropdown.Value = null;
                    
                    TxtExpenseAmount_F.Text = null;

                    ImagePath_F.Text = "";
                    FormF.InputTransparent = false;

                    EditorStack_F.Children.Clear();
                    Editor_F = new CustomEditor1
                    {
                        HeightRequest = 70,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    Editor_F.Placeholder = App.Strings.GetString("Remarks");
                    Editor_F.SetBinding(CustomEditor1.TextProperty, "ERemark", BindingMode.OneWay);
                    EditorStack_F.Children.Add(Editor_F);
                    GetTravelSummary();
                }
                else
                {
                    App.PageType = "Edit";
                    await DisplayAlert(App.Strings.GetString("Success"), App.Strings.GetString("Updated"), App.Strings.GetString("Ok"));
                }
                await App.BusyIndicator(false, this);
            }
            catch (Exception ex)
            {
                await DisplayAlert(App.Strings.GetString("Error") + "!", App.Strings.GetString("Offline"), App.Strings.GetString("Ok"));
                await App.BusyIndicator(false, this);
            }
        }

        /// <summary>
        /// Loads one local conveyance record, chosen by App.selectedExpense, into section B. Every
        /// row returned overwrites the controls, so with several rows the last one wins, and with
        /// none the controls keep their values. OldImagePath_B records the stored file name, so the
        /// next Post resends the attachment only if the user picks a different file.
        /// </summary>
        private async Task GetLocalConveyanceExpense()
        {
            try
            {
                string getUrl = WebUrls.GetStaffTrvlExpLocalConv + "?LocalConvenceExpenseID='" + App.selectedExpense.ToString() + "'&$format=json";
                var json = await WebUrls.Get(App.BaseURL + getUrl);
                var dynJson = json as IDictionary;
                var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                foreach (var pro in res)
                {
                    // TravelDate must come back as a "dd/MM/yyyy" string. Any other form throws,
                    // and the catch shows the exception text.
                    DpckrTravelDate_B.Date = DateTime.ParseExact((pro as IDictionary)["TravelDate"] as string, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    TxtAmount_B.Text = (pro as IDictionary)["Amount"].ToString();
                    ImagePath_B.Text = (pro as IDictionary)["FileName"] as string;
                    // VoucherAmount may be JSON null or DBNull. Either one clears the label
                    // instead of showing the text of a null value.
                    if(((pro as IDictionary)["VoucherAmount"]) is System.DBNull || ((pro as IDictionary)["VoucherAmount"]) == null)
                    {
                        LabAdvamtE1_C.Text = null;
                    }
                    else
                    {
                        LabAdvamtE1_C.Text = (pro as IDictionary)["VoucherAmount"].ToString();
                    }

                    OldImagePath_B= (pro as IDictionary)["FileName"] as string;
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
            }
        }

        /// <summary>
        /// Loads one meals record into section D. Each meal's checkbox and label are shown and
        /// ticked only when the stored flag is true, so only meals already claimed stay visible and
        /// adjustable.
        /// </summary>
        private async Task GetTravelMealsExpense()
        {
            try
            {
                string getUrl = WebUrls.GetStaffTrvlExpDailyAllowence + "?TravelDailyAllowanceExpenseID='" + App.selectedExpense.ToString() + "'&$format=json";
                var json = await WebUrls.Get(App.BaseURL + getUrl);
                var dynJson = json as IDictionary;
                var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                foreach (var pro in res)
                {
                    DpckrExpense_D.Date = DateTime.ParseExact((pro as IDictionary)["TravelDate"] as string, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // bool.Parse reads the flag's text, e.g. a boolean true becomes "True" and
                    // parses. A null flag throws a NullReferenceException on ToString, which ends
                    // up in the catch alert.
                    if (bool.Parse((pro as IDictionary)["IsBreakfast"].ToString()) == true)
                    {
                        chkBrfst_D.IsChecked = true;
                        chkBrfst_D.IsVisible = true;
                        LblBrfst_D.IsVisible = true;
                    }
                    else
                    {
                        chkBrfst_D.IsChecked = false;
                        chkBrfst_D.IsVisible = false;
                        LblBrfst_D.IsVisible = false;
                    }

                    if (bool.Parse((pro as IDictionary)["IsLunch"].ToString()) == true)
                    {
                        chkLunch_D.IsChecked = true;
                        chkLunch_D.IsVisible = true;
                        LblLunch_D.IsVisible = true;
                    }
                    else
                    {
                        chkLunch_D.IsChecked = false;
                        chkLunch_D.IsVisible = false;
                        LblLunch_D.IsVisible = false;
                    }
                    if (bool.Parse((pro as IDictionary)["IsDinner"].ToString()) == true)
                    {
                        chkDinner_D.IsChecked = true;
                        chkDinner_D.IsVisible = true;
                        LblDinner_D.IsVisible = true;
                    }
                    else
                    {
                        chkDinner_D.IsChecked = false;
                        chkDinner_D.IsVisible = false;
                        LblDinner_D.IsVisible = false;
                    }
                    
                    TxtExpenseAmount_D.Text = (pro as IDictionary)["Amount"].ToString();
                    ImagePath_D.Text = (pro as IDictionary)["FileName"] as string;
                    Editor_D.Text= (pro as IDictionary)["Remarks"] as string;

                    OldImagePath_D = (pro as IDictionary)["FileName"] as string;

                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
            }
        }

        /// <summary>
        /// Loads one personal conveyance record into section E. Numbers are shown using their
        /// ToString form, and OldImagePath_E keeps the stored file name to compare against on the
        /// next Post.
        /// </summary>
        private async Task GetPersonalConvayanceExpense()
        {
            try
            {
                string getUrl = WebUrls.GetStaffTrvlExpPersonalConv + "?PersonalConvenceExpenseID='" + App.selectedExpense.ToString() + "'&$format=json";
                var json = await WebUrls.Get(App.BaseURL + getUrl);
                var dynJson = json as IDictionary;
                var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                foreach (var pro in res)
                {
                    DpckrExpense_E.Date = DateTime.ParseExact((pro as IDictionary)["TravelDate"] as string, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // Reverse lookup from the stored code to its label, taking the last pair with
                    // a matching value, e.g. "2" → "Four Wheeler(Non AC)". A code not in
                    // DicVehichleType makes Last throw InvalidOperationException, so none of the
                    // fields after this one are filled.
                    SelectedVehicleType.Text = ((DicVehichleType.Last(item => item.Value == (pro as IDictionary)["VehicleType"] as string)).Key).ToString();
                    SelectedVehicleType.Value = (pro as IDictionary)["VehicleType"] as string;
                    TxtRegNo.Text = (pro as IDictionary)["VehicleRegistrationNo"] as string;
                    TxtDistance_E.Text = (pro as IDictionary)["Distance"].ToString();
                    TxtAmount_E.Text = (pro as IDictionary)["Amount"].ToString();
                    ImagePath_E.Text = (pro as IDictionary)["FileName"] as string;
                    Editor_E.Text= (pro as IDictionary)["Remarks"] as string;

                    OldImagePath_E = (pro as IDictionary)["FileName"] as string;

                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
            }
        }

        /// <summary>
        /// Rebuilds the six record lists for the current application id. Each category is fetched
        /// from its own endpoint, newest first by CreatedOn, inside its own try block, so one
        /// failing endpoint shows an alert while the others still load. The no-record labels are
        /// hidden first and shown again only for lists that come back empty.
        /// </summary>
        public async Task GetTravelSummary()
        {
            NoRecordA.IsVisible = false;
            NoRecordB.IsVisible = false;
            NoRecordC.IsVisible = false;
            NoRecordD.IsVisible = false;
            NoRecordE.IsVisible = false;
            NoRecordF.IsVisible = false;

            try
            {
                // The lists are emptied before fetching, so a failed fetch leaves that category's
                // list empty rather than stale.
                StackRecordA.Children.Clear();
                StackRecordB.Children.Clear();
                StackRecordC.Children.Clear();
                StackRecordD.Children.Clear();
                StackRecordE.Children.Clear();
                StackRecordF.Children.Clear();

                try
                {
                    string getUrl = WebUrls.GetStaffTrvlExpTravelMode + "?TravelExpenseApplicationID='" + strExpenseId + "'&$orderby=CreatedOn desc&$format=json";
                    var json = await WebUrls.Get(App.BaseURL + getUrl);
                    var dynJson = json as IDictionary;
                    var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                    // i counts every element in results, including ones that are null or not
                    // dictionaries. So the no-record label appears only when the server returns an
                    // empty list.
                    int i = 0;
                    foreach (var pro in res)
                    {
                        if (pro != null && pro is IDictionary)
                        {
                            var dates = new JSonDateToDateTime();
                            // The template receives the whole response plus the position i, not
                            // the current row, so it picks the i-th result from the response
                            // itself.
                            StackRecordA.Children.Add(TmplatechildViewA(dynJson, i));
                        }
                        i++;
                    }
                    if (i < 1)
                    {
                        StackRecordA.Children.Clear();
                        NoRecordA.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                }

                // Local conveyance list, built the same way as the travel mode list into
                // StackRecordB.
                try
                {
                    string getUrl = WebUrls.GetStaffTrvlExpLocalConv + "?TravelExpenseApplicationID='" + strExpenseId + "'&$orderby=CreatedOn desc&$format=json";
                    var json = await WebUrls.Get(App.BaseURL + getUrl);
                    var dynJson = json as IDictionary;
                    var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                    int i = 0;
                    foreach (var pro in res)
                    {
                        if (pro != null && pro is IDictionary)
                        {
                            var dates = new JSonDateToDateTime();
                            StackRecordB.Children.Add(TmplatechildViewB(dynJson, i));
                        }
                        i++;
                    }
                    if (i < 1)
                    {
                        StackRecordB.Children.Clear();
                        NoRecordB.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                }

                // Lodging list into StackRecordC, same pattern.
                try
                {
                    string getUrl = WebUrls.GetStaffTrvlExpLodging + "?TravelExpenseApplicationID='" + strExpenseId + "'&$orderby=CreatedOn desc&$format=json";
                    var json = await WebUrls.Get(App.BaseURL + getUrl);
                    var dynJson = json as IDictionary;
                    var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                    int i = 0;
                    foreach (var pro in res)
                    {
                        if (pro != null && pro is IDictionary)
                        {
                            var dates = new JSonDateToDateTime();
                            StackRecordC.Children.Add(TmplatechildViewC(dynJson, i));
                        }
                        i++;
                    }
                    if (i < 1)
                    {
                        StackRecordC.Children.Clear();
                        NoRecordC.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                }

                // Meals list into StackRecordD, queried from the daily allowance endpoint.
                try
                {
                    string getUrl = WebUrls.GetStaffTrvlExpDailyAllowence + "?TravelExpenseApplicationID='" + strExpenseId + "'&$orderby=CreatedOn desc&$format=json";
                    var json = await WebUrls.Get(App.BaseURL + getUrl);
                    var dynJson = json as IDictionary;
                    var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                    int i = 0;
                    foreach (var pro in res)
                    {
                        if (pro != null && pro is IDictionary)
                        {
                            var dates = new JSonDateToDateTime();
                            StackRecordD.Children.Add(TmplatechildViewD(dynJson, i));
                        }
                        i++;
                    }
                    if (i < 1)
                    {
                        StackRecordD.Children.Clear();
                        NoRecordD.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                }

                // Personal conveyance list into StackRecordE.
                try
                {
                    string getUrl = WebUrls.GetStaffTrvlExpPersonalConv + "?TravelExpenseApplicationID='" + strExpenseId + "'&$orderby=CreatedOn desc&$format=json";
                    var json = await WebUrls.Get(App.BaseURL + getUrl);
                    var dynJson = json as IDictionary;
                    var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                    int i = 0;
                    foreach (var pro in res)
                    {
                        if (pro != null && pro is IDictionary)
                        {
                            var dates = new JSonDateToDateTime();
                            StackRecordE.Children.Add(TmplatechildViewE(dynJson, i));
                        }
                        i++;
                    }
                    if (i < 1)
                    {
                        StackRecordE.Children.Clear();
                        NoRecordE.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                }

                // Other expenses list into StackRecordF.
                try
                {
                    string getUrl = WebUrls.GetStaffTrvlExpOthers + "?TravelExpenseApplicationID='" + strExpenseId + "'&$orderby=CreatedOn desc&$format=json";
                    var json = await WebUrls.Get(App.BaseURL + getUrl);
                    var dynJson = json as IDictionary;
                    var res = ((dynJson["d"] as IDictionary)["results"] as IEnumerable);
                    int i = 0;
                    foreach (var pro in res)
                    {
                        if (pro != null && pro is IDictionary)
                        {
                            var dates = new JSonDateToDateTime();
                            StackRecordF.Children.Add(TmplatechildViewF(dynJson, i));
                        }
                        i++;
                    }
                    if (i < 1)
                    {
                        StackRecordF.Children.Clear();
                        NoRecordF.IsVisible = true;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error!", ex.Message, App.Strings.GetString("Ok"));
            }
        }
        /// <summary>
        /// Deletes one travel mode line by sending an entity that holds only its id and
        /// InsertOrUpdate "D". The response is not read, and there is no try block, so network
        /// errors go to the caller.
        /// </summary>
        private async Task DeleteTravelMode(string travelExpenseID)
        {
            var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(new StaffTrvlExpTravelModeEntity()
            {
                TravelModeExpenseID = travelExpenseID,
                InsertOrUpdate = "D"
            }));
        }
        /// <summary>
        /// Same delete call for a local conveyance line, keyed by LocalConvenceExpenseID.
        /// </summary>
        private async Task DeleteLocalConveyance(string travelExpenseID)
        {
            var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(new StaffTrvlExpLocalConvEntity()
            {
                LocalConvenceExpenseID = travelExpenseID,
                InsertOrUpdate = "D"
            }));
        }
        /// <summary>
        /// Same delete call for a lodging line, keyed by LodgingExpenseID.
        /// </summary>
        private async Task DeleteTravelLodging(string travelExpenseID)
        {
            var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(new StaffTrvlExpLodgingEntity()
            {
                LodgingExpenseID = travelExpenseID,
                InsertOrUpdate = "D"
            }));
        }
        /// <summary>
        /// Same delete call for a meals line, keyed by TravelDailyAllowanceExpenseID.
        /// </summary>
        private async Task DeleteTravelMeals(string travelExpenseID)
        {
            var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(new StaffTrvlExpDailyAllowanceEntity()
            {
                TravelDailyAllowanceExpenseID = travelExpenseID,
                InsertOrUpdate = "D"
            }));
        }
        /// <summary>
        /// Same delete call for a personal conveyance line, keyed by PersonalConvenceExpenseID.
        /// </summary>
        private async Task DeletePersonalConvayance(string travelExpenseID)
        {
            var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(new StaffTrvlExpPersonalConvEntity()
            {
                PersonalConvenceExpenseID = travelExpenseID,
                InsertOrUpdate = "D"
            }));
        }
        /// <summary>
        /// Same delete call for an other-expense line, keyed by OtherExpenseID.
        /// </summary>
        private async Task DeleteTravelOther(string travelExpenseID)
        {
            var jsonResult = await WebUrls.Post(App.BaseURL + WebUrls.updateMasterOffline, JsonConvert.SerializeObject(new StaffTrvlExpOtherEntity()
            {
                OtherExpenseID= travelExpenseID,
                InsertOrUpdate = "D"
            }));
        }

        /// <summary>
        /// Expands or collapses a section's form, or the grand total grid, when its header is
        /// tapped. Taps are ignored while MainIndicator is running. The sender must be a
        /// StackLayout whose ClassId names the target. A collapsed form shows "plus_white.png" and
        /// an expanded one shows "minus.png".
        /// </summary>
        public void MaxImageTapped(object sender, EventArgs args)
        {
            if (!MainIndicator.IsRunning)
            {
                StackLayout maxminsender = sender as StackLayout;
                // The header is disabled during the toggle and enabled again at the end, so a
                // second tap during the switch has no effect. An exception in between would leave
                // it disabled.
                maxminsender.IsEnabled = false;
                if (maxminsender.ClassId != null && maxminsender.ClassId == "MaxMin_A")
                {
                    if (FormA.IsVisible)
                    {
                        FormA.IsVisible = false;
                        MaxImage_A.Source = "plus_white.png";
                    }
                    else
                    {
                        FormA.IsVisible = true;
                        MaxImage_A.Source = "minus.png";
                    }
                }
                else if (maxminsender.ClassId != null && maxminsender.ClassId == "MaxMin_B")
                {
                    if (FormB.IsVisible)
                    {
                        FormB.IsVisible = false;
                        MaxImage_B.Source = "plus_white.png";
                    }
                    else
                    {
                        FormB.IsVisible = true;
                        MaxImage_B.Source = "minus.png";
                    }
                }
                else if (maxminsender.ClassId != null && maxminsender.ClassId == "MaxMin_C")
                {
                    if (FormC.IsVisible)
                    {
                        FormC.IsVisible = false;
                        MaxImage_C.Source = "plus_white.png";
                    }
                    else
                    {
                        FormC.IsVisible = true;
                        MaxImage_C.Source = "minus.png";
                    }
                }
                else if (maxminsender.ClassId != null && maxminsender.ClassId == "MaxMin_D")
                {
                    if (FormD.IsVisible)
                    {
                        FormD.IsVisible = false;
                        MaxImage_D.Source = "plus_white.png";
                    }
                    else
                    {
                        FormD.IsVisible = true;
                        MaxImage_D.Source = "minus.png";
                    }
                }
                else if (maxminsender.ClassId != null && maxminsender.ClassId == "MaxMin_E")
                {
                    if (FormE.IsVisible)
                    {
                        FormE.IsVisible = false;
                        MaxImage_E.Source = "plus_white.png";
                    }
                    else
                    {
                        FormE.IsVisible = true;
                        MaxImage_E.Source = "minus.png";
                    }
                }
                else if (maxminsender.ClassId != null && maxminsender.ClassId == "MaxMin_F")
                {
                    if (FormF.IsVisible)
                    {
                        FormF.IsVisible = false;
                        MaxImage_F.Source = "plus_white.png";
                    }
                    else
                    {
                        FormF.IsVisible = true;
                        MaxImage_F.Source = "minus.png";
                    }
                }
                else if (maxminsender.ClassId != null && maxminsender.ClassId == "GrantTotal" && GrandTotal == true)
                {
                    if (GridSummary.IsVisible)
                    {
                        GridSummary.IsVisible = false;
                        GrandTotalMaxImage.Source = "plus_white.png";
                    }
                    else
                    {
                        GridSummary.IsVisible = true;
                        GrandTotalMaxImage.Source = "minus.png";
                    }
                }
                maxminsender.IsEnabled = true;
            }
        }
	}
}
