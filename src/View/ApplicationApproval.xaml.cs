/*
 * Shows pending applications of five types (codes LA, OD, COFF, MP and LCEG), lets the user tick
 * rows, and posts an approve or reject decision for the ticked rows. The picker choice becomes a
 * type code held in Key. Online, CallGetServiceForGetApplicationData fetches that type's pending
 * rows, binds them to one of five list views and rewrites the local cache. Offline,
 * GetDataFromLocalDB shows the cached rows with the buttons disabled. Row taps and the select-all
 * image or label toggle each row's CheckSelect and background, and IsAnyItemSelected must run
 * before FunctionForPostData because it fills the tempobj lists the post sends. After a successful
 * post the posted AppNos are deleted from the cache and the list is fetched again, while a toolbar
 * icon adds or removes the page from the side menu's favorites.
 */
using FFImageLoading.Forms;
using HRMS.Controls;
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace HRMS
{
    public partial class ApplicationApproval : ContentPage
    {
        /// <summary>
        /// Rows read back from the local cache by GetDataFromLocalDB. Their shared columns
        /// (FromDate, ToDate, NoOfleave, TotalTime, AppFor) are mapped to different row fields
        /// depending on the type being shown.
        /// </summary>
        List<CommanApproval> lstCommanApproval;
        /// <summary>
        /// Maps each type code to its picker display text. The picker handler searches it by value
        /// to turn the selected text back into a code, so the lookup returns the first code whose
        /// text matches.
        /// </summary>
        Dictionary<string, string> dicObjForFillData;
        /// <summary>
        /// Created anew in every OnAppearing and used for all cache reads, saves and deletes. The
        /// offline fill and the post both depend on OnAppearing having created it first.
        /// </summary>
        ApplicationApprovalRepository objApplicationApprovalRepository;

        /// <summary>
        /// Scratch row filled inside the loops. Only the list on the next line keeps the rows once
        /// a loop ends.
        /// </summary>
        LeaveLst objLeaveLst;
        /// <summary>
        /// Leave rows currently bound to lstLeaveNotificationDetails. Their CheckSelect values are
        /// the selection state that ItemSelectionChanged, CheckUnCheckAll and IsAnyItemSelected
        /// read and change.
        /// </summary>
        List<LeaveLst> objLstLeaveLst;

        /// <summary>
        /// Scratch on-duty row, used the same way as objLeaveLst.
        /// </summary>
        OnDutyLst objOnDutyLst;
        /// <summary>
        /// On-duty rows bound to lstODNotificationDetails; they hold the selection state in the
        /// same way as the leave list.
        /// </summary>
        List<OnDutyLst> objLstOnDutyLst;

        /// <summary>
        /// Scratch COFF row for the fill loops.
        /// </summary>
        COFFLst objCOFFLst;
        /// <summary>
        /// COFF rows bound to lstCOFFNotificationDetails, with selection kept in CheckSelect.
        /// </summary>
        List<COFFLst> objLstCOFFLst;

        /// <summary>
        /// Scratch LCEG row for the fill loops.
        /// </summary>
        LCEGLst objLCEGLst;
        /// <summary>
        /// LCEG rows bound to lstLCEGNotificationDetails, with selection kept in CheckSelect.
        /// </summary>
        List<LCEGLst> objLstLCEGLst;

        /// <summary>
        /// Scratch MP row for the fill loops.
        /// </summary>
        MissPunchLst objMissPunchLst;
        /// <summary>
        /// MP rows bound to lstMissPunchNotificationDetails, with selection kept in CheckSelect.
        /// </summary>
        List<MissPunchLst> objLstMissPunchLst;

        /// <summary>
        /// Type code of the list on screen: LA, OD, COFF, MP or LCEG. ItemSelectionChanged,
        /// CheckUnCheckAll and the reload after a post switch on it. IsAnyItemSelected and
        /// FunctionForPostData switch on the picker index instead, so Key and the index must name
        /// the same type.
        /// </summary>
        string Key;
        /// <summary>
        /// Receives the favorite repository's StatusMessage in CheckFavorite. The text "1" makes
        /// SetFavoriteImage show favourite_hover.png.
        /// </summary>
        string isExists = "";
        /// <summary>
        /// Receives the repository's StatusMessage after SetFavorite or RemoveFavorite.
        /// </summary>
        string favoriteStatus = "";

        //Select All  
        TapGestureRecognizer tapGestureRecognizerForSelectAllImage = new TapGestureRecognizer(); //For Image  
        /// <summary>
        /// Both recognizers are created once per page and attached or detached only by
        /// DisableAllControl. Its Contains checks keep each Tapped handler from being subscribed
        /// more than once.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizerForSelectAllLabel = new TapGestureRecognizer(); //For Label  

        /// <summary>
        /// Read once when the page object is built, so a later change to App.MyEmployeeId does not
        /// reach this page. It is sent as both UserId and EmpCd and written as the approver on
        /// every fetched row.
        /// </summary>
        string _EmpCode = App.MyEmployeeId;

        /// <summary>
        /// Ticked rows collected by IsAnyItemSelected: leave in tempobj, on-duty in tempobj1, COFF
        /// in tempobj2, MP in tempobj3 and LCEG in tempobj4. FunctionForPostData sends the list
        /// that matches the picker index, so IsAnyItemSelected must have filled it just before.
        /// </summary>
        List<LeaveLst> tempobj;
        List<OnDutyLst> tempobj1;
        List<COFFLst> tempobj2;
        List<MissPunchLst> tempobj3;
        List<LCEGLst> tempobj4;
        /// <summary>
        /// Set to true only by the string constructor. When true, OnAppearing loads leave
        /// applications at once instead of waiting for a picker choice.
        /// </summary>
        bool IsComesFromHome = false;

        /// <summary>
        /// Set by the bool constructor when it is given true. On iOS, OnDisappearing clears
        /// App.N_flag only when this is true.
        /// </summary>
        public bool fromNoti;

        /// <summary>
        /// Default entry point. IsComesFromHome stays false, so OnAppearing either follows a
        /// pending notification (App.N_flag) or leaves the picker empty for the user to choose.
        /// </summary>
        public ApplicationApproval()
        {
            InitializeComponent();
            // Blanks the back-button text that navigation shows on pages pushed on top of this
            // one.
            NavigationPage.SetBackButtonTitle(this, "");
            // Builds the favorite toolbar button. It reads Title at this point to look up whether
            // the page is already a favorite.
            AddFavoriteImage();
            IsComesFromHome = false;

        }

        /// <summary>
        /// The Flag value itself is never read. Choosing this overload is what sets
        /// IsComesFromHome, which makes OnAppearing load LA rows straight away.
        /// </summary>
        public ApplicationApproval(string Flag = "")
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            AddFavoriteImage();
            IsComesFromHome = true;

        }

        /// <summary>
        /// With true, only fromNoti is set and IsComesFromHome keeps its default false, so
        /// OnAppearing takes the App.N_flag branch. With false, the page behaves as if built by the
        /// parameterless constructor.
        /// </summary>
        public ApplicationApproval(bool Fromnotification = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            AddFavoriteImage();
            if (Fromnotification == true)
            {

                fromNoti = Fromnotification;
            }
            else
            {
                IsComesFromHome = false;
            }

        }

        /// <summary>
        /// Runs each time the page shows and follows one of three paths. With IsComesFromHome it
        /// loads LA rows, online from the service or offline from the cache. With App.N_flag equal
        /// to "True" it loads the type named by App.N_AppType. Otherwise it clears the picker and
        /// loads nothing. An exception in any path is only written to Log.txt.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {

                // A fresh repository on every appearance; every cache call below uses this
                // instance.
                objApplicationApprovalRepository = new ApplicationApprovalRepository(App._sqlitePlatform, App._dbpath);
                // Select-all always starts unticked. The ClassId text "false" is the state that
                // the tap handlers test.
                imgSelectAll.Source = (@"check_nor.png");
                imgSelectAll.ClassId = "false";

                lblSelectAll.ClassId = "false";

                if (IsComesFromHome == true)
                {

                    // Without a connection, the cached rows from the last online fetch are used
                    // instead.
                    if (App.CheckInternetConnection())
                    {

                        // The first indicator covers the first load. Controls stay disabled and
                        // the grid hidden until rows are bound, so nothing can be tapped
                        // half-loaded.
                        actIndicator1.IsRunning = true;
                        DisableAllControl(false);
                        MainGrid.IsVisible = false;
                        FillApplicationTypePicker();
                        // Index 0 is the first entry added by FillApplicationTypePicker. Setting
                        // it before the handler is attached keeps the handler from starting a
                        // second load.
                        PckrApplicationType.SelectedIndex = 0;
                        // Key is assigned only after the fetch, but the fetch itself is given "LA"
                        // directly.
                        await CallGetServiceForGetApplicationData("LA");
                        Key = "LA";
                        stkForApproveReject.IsVisible = true;
                        MainGrid.IsVisible = true;
                        DisableAllControl(true);
                        actIndicator1.IsRunning = false;
                        // Attached only after the first load. OnDisappearing detaches it, so
                        // repeated appearances do not stack subscriptions.
                        PckrApplicationType.SelectedIndexChanged += PckrApplicationType_SelectedIndexChanged;
                    }
                    else
                    {
                        // Offline: GetDataFromLocalDB shows the cached LA rows but leaves the
                        // buttons and select-all disabled.
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        FillApplicationTypePicker();
                        PckrApplicationType.SelectedIndex = 0;
                        GetDataFromLocalDB("LA");
                        Key = "LA";
                        PckrApplicationType.SelectedIndexChanged += PckrApplicationType_SelectedIndexChanged;

                    }
                }
                else
                {
                    // App.N_flag is a string compared with "True"; other code on this page sets it
                    // back to "false".
                    if (App.N_flag == "True")
                    {
                        {
                            // Same loading sequence as the home path: indicator on, controls off,
                            // grid hidden until the notified type is bound.
                            actIndicator1.IsRunning = true;
                            DisableAllControl(false);
                            MainGrid.IsVisible = false;
                            FillApplicationTypePicker();

                            // Only the notification types "Leave" and "C-Off" load rows; "C-Off"
                            // selects index 2, the third picker entry, COFF. Since App.N_flag is
                            // still "True", the fetch narrows to App.N_AppId. Any other type
                            // leaves the picker filled with no selection and nothing loaded.
                            switch (App.N_AppType)
                            {
                                case "Leave":
                                    {
                                        PckrApplicationType.SelectedIndex = 0;
                                        await CallGetServiceForGetApplicationData("LA");
                                        Key = "LA";
                                        break;
                                    }
                                case "C-Off":
                                    {
                                        PckrApplicationType.SelectedIndex = 2;
                                        await CallGetServiceForGetApplicationData("COFF");
                                        Key = "COFF";
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            MainGrid.IsVisible = true;
                            DisableAllControl(true);
                            actIndicator1.IsRunning = false;
                            // As in the home path, the handler is attached only after the index
                            // has been set programmatically.
                            PckrApplicationType.SelectedIndexChanged += PckrApplicationType_SelectedIndexChanged;
                        }
                    }
                    else
                    {

                        // The handler is detached while the index is reset to -1, so the reset
                        // does not run a load with no type selected. It is then attached again for
                        // the user's choice.
                        PckrApplicationType.SelectedIndexChanged -= PckrApplicationType_SelectedIndexChanged;
                        PckrApplicationType.SelectedIndex = -1;
                        PckrApplicationType.SelectedIndexChanged += PckrApplicationType_SelectedIndexChanged;
                        // With no type chosen yet, the approve/reject panel and the button grid
                        // stay hidden until the picker handler shows them.
                        stkForApproveReject.IsVisible = false;
                        grdButtons.IsVisible = false;
                        FillApplicationTypePicker();
                        // Enables the controls and attaches the select-all recognizers, even
                        // though no rows are bound yet.
                        DisableAllControl(true);

                    }
                }
            }
            catch (Exception e)
            {
                // Only the stack trace goes to Log.txt, through the platform's ISaveException
                // service; the user sees no message.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", e.StackTrace);

            }
        }

        /// <summary>
        /// Adds the five fixed types only when the picker is empty, so repeated OnAppearing calls
        /// do not duplicate entries or rebuild the dictionary. IsAnyItemSelected and
        /// FunctionForPostData assume the entries land in the order 0 LA, 1 OD, 2 COFF, 3 MP, 4
        /// LCEG.
        /// </summary>
        public void FillApplicationTypePicker()
        {
            if (PckrApplicationType.Items.Count <= 0)
            {
                dicObjForFillData = new Dictionary<string, string>();
                dicObjForFillData.Add("LA", AppResources.LLeaveApplication);
                dicObjForFillData.Add("OD", AppResources.LODApplication);
                dicObjForFillData.Add("COFF", AppResources.LCOFFApplication);
                dicObjForFillData.Add("MP", AppResources.LMissingPunchApplication);
                dicObjForFillData.Add("LCEG", AppResources.LLateComeEarlyGo);

                // Only display texts reach the picker. The codes stay in the dictionary for the
                // reverse lookup.
                foreach (var obj in dicObjForFillData.Values)
                {
                    PckrApplicationType.Items.Add(obj);
                }
            }
        }

        /// <summary>
        /// On iOS, App.N_flag is cleared only if the page came from a notification; on Android it
        /// is always cleared. Clearing it stops later fetches from adding the AppNo filter. The
        /// picker handler is detached here so OnAppearing can attach it again without doubling.
        /// </summary>
        protected override void OnDisappearing()
        {

            if (Device.OS == TargetPlatform.iOS)
            {
                if (fromNoti == true)
                {
                    App.N_flag = "false";
                }

            }
            if (Device.OS == TargetPlatform.Android)
            {
                App.N_flag = "false";
            }
            App.IsAppResumeFlag = false;
            PckrApplicationType.SelectedIndexChanged -= PckrApplicationType_SelectedIndexChanged;
        }

        /// <summary>
        /// Loads the chosen type. It resets select-all, maps the picker text back to its code
        /// through dicObjForFillData and stores it in Key, then fetches online or reads the cache.
        /// Changes made while actIndicator2 runs, during a load or a post, are ignored, so a list
        /// is not rebuilt under an active request.
        /// </summary>
        private async void PckrApplicationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (actIndicator2.IsRunning == false)
            {
                // The button grid is shown before the load; the load hides it again if nothing
                // comes back.
                grdButtons.IsVisible = true;
                // Once the user picks a type by hand, fetches no longer filter by the notified
                // AppNo.
                App.N_flag = "false";
                imgSelectAll.Source = (@"check_nor.png");
                imgSelectAll.ClassId = "false";

                lblSelectAll.ClassId = "false";
                // The sender is expected to be the picker. Any other sender makes the cast yield
                // null, and nothing happens.
                Xamarin.Forms.Picker objApplicationType = sender as Xamarin.Forms.Picker;
                if (objApplicationType != null)
                {
                    // Reverse lookup by display text. With no match, FirstOrDefault yields a
                    // default pair whose Key is null.
                    KeyValuePair<string, string> kvp = dicObjForFillData.FirstOrDefault(x => x.Value == objApplicationType.Items[objApplicationType.SelectedIndex]);
                    Key = kvp.Key;
                    if (App.CheckInternetConnection())
                    {
                        // actIndicator2 also serves as the busy flag tested at the top of this
                        // handler.
                        actIndicator2.IsRunning = true;
                        DisableAllControl(false);
                        await CallGetServiceForGetApplicationData(Key);
                        DisableAllControl(true);
                        actIndicator2.IsRunning = false;
                    }
                    else
                    {
                        // Offline: the user is told, and the cached rows of the new type are shown
                        // read-only.
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        GetDataFromLocalDB(Key);
                    }
                }
            }
        }
        /// <summary>
        /// Fills the picker from the server instead of from fixed texts. Each combo item's Value
        /// becomes a dictionary key, and its Text becomes both the dictionary value and a picker
        /// entry. A false Flag shows the server message and disables the picker. A null response
        /// shows the server-error alert. A repeated Value makes Dictionary.Add throw
        /// ArgumentException, which the WebException handler does not catch.
        /// </summary>
        async Task CallWebServiceForFillApplication()
        {
            try
            {

                var objData = await GetResponseFromWebService.GetResponse<RootObjectLeaveType>(ServiceURL.GetFillApplication);
                if (objData != null)
                {
                    if (objData.Flag)
                    {
                        // Replaces any earlier mapping, while entries already in the picker stay.
                        dicObjForFillData = new Dictionary<string, string>();
                        foreach (var obj in objData.lstListComboData)
                        {

                            dicObjForFillData.Add(obj.Value, obj.Text);
                            PckrApplicationType.Items.Add(obj.Text);
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, objData.Message, "OK");
                        PckrApplicationType.IsEnabled = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                // Network failures are logged and then reported as not responding.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);

                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }

        }
        /// <summary>
        /// Offline fill from the cache. It reads the rows stored for the key by the last online
        /// fetch and binds them to the matching list. Rows get Enable false, select-all is disabled
        /// and DisableAllControl(false) turns off the buttons, so cached rows can be viewed but not
        /// acted on. A null or empty result shows the no-record panel. TapId is the row's position;
        /// for example, the third cached row gets TapId 2.
        /// </summary>
        void GetDataFromLocalDB(string key)
        {
            // The new list is replaced at once by GetData's result. A null result is handled by
            // the check below.
            lstCommanApproval = new List<CommanApproval>();
            lstCommanApproval = objApplicationApprovalRepository.GetData(key);

            // Both null and zero rows lead to the no-record branch.
            if (lstCommanApproval != null && lstCommanApproval.Count > 0)
            {
                grdButtons.IsVisible = true;
                stkForNoRecordFound.IsVisible = false;
                imgSelectAll.IsEnabled = false;
                stkForApproveReject.IsVisible = true;
                // Disables the buttons, AbsMain and the select-all taps. Nothing in this method
                // enables them again, which keeps the offline view read-only.
                DisableAllControl(false);
                switch (key)
                {
                    case "LA":
                        {
                            objLstLeaveLst = new List<LeaveLst>();
                            lstLeaveNotificationDetails.IsVisible = true;
                            lstMissPunchNotificationDetails.IsVisible = false;
                            lstCOFFNotificationDetails.IsVisible = false;
                            lstODNotificationDetails.IsVisible = false;
                            lstLCEGNotificationDetails.IsVisible = false;
                            // One view row per cached row, in the order GetData returned them.
                            for (int i = 0; i < lstCommanApproval.Count; i++)
                            {
                                objLeaveLst = new LeaveLst();
                                objLeaveLst.TapId = i;
                                objLeaveLst.AppNo = lstCommanApproval[i].AppNo;
                                objLeaveLst.EmpNm = lstCommanApproval[i].EmpNm;
                                objLeaveLst.FromDate = lstCommanApproval[i].FromDate;
                                objLeaveLst.ToDate = lstCommanApproval[i].ToDate;
                                objLeaveLst.NoOfLeave = lstCommanApproval[i].NoOfleave;
                                objLeaveLst.Reason = lstCommanApproval[i].Reason;
                                // Every row starts unselected: the #DDDDDD background and the
                                // ImgNotificationSelectionFalse icon. ItemSelectionChanged toggles
                                // from this state.
                                objLeaveLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                objLeaveLst.BgColor = Color.FromHex("#FFFFFF");
                                objLeaveLst.Enable = false;
                                objLeaveLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                objLstLeaveLst.Add(objLeaveLst);
                            }
                            // Binding a fresh list replaces whatever was shown for this type
                            // before.
                            lstLeaveNotificationDetails.ItemsSource = objLstLeaveLst;
                            break;
                        }
                    case "OD":
                        {
                            objLstOnDutyLst = new List<OnDutyLst>();
                            stkForNoRecordFound.IsVisible = false;
                            lstLeaveNotificationDetails.IsVisible = false;
                            lstMissPunchNotificationDetails.IsVisible = false;
                            lstCOFFNotificationDetails.IsVisible = false;
                            lstODNotificationDetails.IsVisible = true;
                            lstLCEGNotificationDetails.IsVisible = false;
                            for (int i = 0; i < lstCommanApproval.Count; i++)
                            {
                                objOnDutyLst = new OnDutyLst();
                                objOnDutyLst.TapId = i;
                                objOnDutyLst.AppNo = lstCommanApproval[i].AppNo;
                                objOnDutyLst.EmpNm = lstCommanApproval[i].EmpNm;
                                objOnDutyLst.AppFromDt = lstCommanApproval[i].FromDate;
                                objOnDutyLst.AppTodt = lstCommanApproval[i].ToDate;
                                // For OD, the shared NoOfleave column holds the day count.
                                objOnDutyLst.NoOfDays = lstCommanApproval[i].NoOfleave;
                                objOnDutyLst.Reason = lstCommanApproval[i].Reason;
                                objOnDutyLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                objOnDutyLst.BgColor = Color.FromHex("#FFFFFF");
                                objOnDutyLst.Enable = false;
                                objOnDutyLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                objLstOnDutyLst.Add(objOnDutyLst);
                            }
                            lstODNotificationDetails.ItemsSource = objLstOnDutyLst;

                            break;
                        }
                    case "COFF":
                        {
                            objLstCOFFLst = new List<COFFLst>();
                            stkForNoRecordFound.IsVisible = false;
                            lstLeaveNotificationDetails.IsVisible = false;
                            lstMissPunchNotificationDetails.IsVisible = false;
                            lstCOFFNotificationDetails.IsVisible = true;
                            lstODNotificationDetails.IsVisible = false;
                            lstLCEGNotificationDetails.IsVisible = false;
                            for (int i = 0; i < lstCommanApproval.Count; i++)
                            {
                                objCOFFLst = new COFFLst();
                                objCOFFLst.TapId = i;

                                objCOFFLst.Emp_Nm = lstCommanApproval[i].EmpNm;
                                objCOFFLst.AppFromDt = lstCommanApproval[i].FromDate;
                                // For COFF, the shared TotalTime column holds the overtime hours
                                // and NoOfleave holds the COFF count.
                                objCOFFLst.TotlOTHrs = lstCommanApproval[i].TotalTime;
                                objCOFFLst.NoofCoff = lstCommanApproval[i].NoOfleave;
                                objCOFFLst.Reason = lstCommanApproval[i].Reason;
                                objCOFFLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                objCOFFLst.BgColor = Color.FromHex("#FFFFFF");
                                objCOFFLst.Enable = false;
                                objCOFFLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                objLstCOFFLst.Add(objCOFFLst);
                            }
                            lstCOFFNotificationDetails.ItemsSource = objLstCOFFLst;
                            break;
                        }
                    case "MP":
                        {
                            objLstMissPunchLst = new List<MissPunchLst>();
                            stkForNoRecordFound.IsVisible = false;
                            lstLeaveNotificationDetails.IsVisible = false;
                            lstMissPunchNotificationDetails.IsVisible = true;
                            lstCOFFNotificationDetails.IsVisible = false;
                            lstODNotificationDetails.IsVisible = false;
                            lstLCEGNotificationDetails.IsVisible = false;


                            for (int i = 0; i < lstCommanApproval.Count; i++)
                            {
                                objMissPunchLst = new MissPunchLst();
                                objMissPunchLst.TapId = i;
                                objMissPunchLst.AppNo = lstCommanApproval[i].AppNo;
                                objMissPunchLst.Emp_Nm = lstCommanApproval[i].EmpNm;
                                // For MP, the cached FromDate is the attendance date and TotalTime
                                // is the in/out time.
                                objMissPunchLst.AttnDt = lstCommanApproval[i].FromDate;
                                objMissPunchLst.AppFor = lstCommanApproval[i].AppFor;
                                objMissPunchLst.Reason = lstCommanApproval[i].Reason;
                                objMissPunchLst.InOutTime = lstCommanApproval[i].TotalTime;
                                objMissPunchLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                objMissPunchLst.BgColor = Color.FromHex("#FFFFFF");
                                objMissPunchLst.Enable = false;
                                objMissPunchLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                objLstMissPunchLst.Add(objMissPunchLst);
                            }
                            lstMissPunchNotificationDetails.ItemsSource = objLstMissPunchLst;
                            break;
                        }
                    case "LCEG":
                        {
                            objLstLCEGLst = new List<LCEGLst>();
                            stkForNoRecordFound.IsVisible = false;
                            lstLeaveNotificationDetails.IsVisible = false;
                            lstMissPunchNotificationDetails.IsVisible = false;
                            lstCOFFNotificationDetails.IsVisible = false;
                            lstODNotificationDetails.IsVisible = false;
                            lstLCEGNotificationDetails.IsVisible = true;


                            for (int i = 0; i < lstCommanApproval.Count; i++)
                            {
                                objLCEGLst = new LCEGLst();
                                objLCEGLst.TapId = i;
                                objLCEGLst.AppNo = lstCommanApproval[i].AppNo;
                                objLCEGLst.Emp_Nm = lstCommanApproval[i].EmpNm;
                                // For LCEG, FromDate holds the application date and ToDate the
                                // attendance date.
                                objLCEGLst.AppDt = lstCommanApproval[i].FromDate;
                                objLCEGLst.AttnDt = lstCommanApproval[i].ToDate;
                                objLCEGLst.AppFor = lstCommanApproval[i].AppFor;
                                objLCEGLst.Reason = lstCommanApproval[i].Reason;
                                objLCEGLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                objLCEGLst.BgColor = Color.FromHex("#FFFFFF");
                                objLCEGLst.Enable = false;
                                objLCEGLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                objLstLCEGLst.Add(objLCEGLst);
                            }
                            lstLCEGNotificationDetails.ItemsSource = objLstLCEGLst;
                            break;
                        }

                }
            }
            else
            {
                // Nothing is cached for this type, so both buttons and select-all are disabled and
                // every list is hidden behind the no-record panel.
                btnReject.IsEnabled = false;
                btnApprove.IsEnabled = false;
                imgSelectAll.IsEnabled = false;
                stkForApproveReject.IsVisible = false;
                grdButtons.IsVisible = false;
                stkForNoRecordFound.IsVisible = true;
                lstLeaveNotificationDetails.IsVisible = false;
                lstMissPunchNotificationDetails.IsVisible = false;
                lstCOFFNotificationDetails.IsVisible = false;
                lstODNotificationDetails.IsVisible = false;
                lstLCEGNotificationDetails.IsVisible = false;
            }
        }
        /// <summary>
        /// Fetches pending applications (Status=P) of one type, binds them and rewrites that type's
        /// cache. For each type, the cache table is created if needed and its rows are deleted
        /// before Flag is checked, so a false Flag empties that type's cache as well as showing the
        /// no-record panel. With Flag true, every row is saved to the cache and added to the bound
        /// list, pre-filled with this user as approver, today's date and an empty remark for the
        /// later post. A null response shows the server-error alert and leaves the cache and lists
        /// as they were.
        /// </summary>
        async Task CallGetServiceForGetApplicationData(string key)
        {
            try
            {
                string url = string.Empty;
                if (App.N_flag == "True")
                {
                    // While App.N_flag is "True", the request narrows to one application through
                    // AppNo=App.N_AppId. Otherwise, key OD gives GetLeaveApplication followed by
                    // UserId=_EmpCode&EmpCd=_EmpCode&Application=OD&Status=P. The same address
                    // serves every type; only Application changes.
                    url = ServiceURL.GetLeaveApplication + "UserId=" + _EmpCode + "&EmpCd=" + _EmpCode + "&Application=" + key + "&Status=P&AppNo=" + App.N_AppId;
                }
                else
                {
                    url = ServiceURL.GetLeaveApplication + "UserId=" + _EmpCode + "&EmpCd=" + _EmpCode + "&Application=" + key + "&Status=P";
                }

                // The reply carries one list per type; each case below reads only the list for its
                // own key.
                var objData = await GetResponseFromWebService.GetResponse<RootObject_ApprovalList>(url);
                if (objData != null)
                {
                    switch (key)
                    {
                        case "LA":
                            {
                                // The table is created first so that GetData and DeleteData have a
                                // table on the first fetch.
                                objApplicationApprovalRepository.CreateTable();
                                // Deletes each row GetData returns for this key; rows cached under
                                // other keys are not touched here.
                                foreach (var obj in objApplicationApprovalRepository.GetData(key))
                                {
                                    objApplicationApprovalRepository.DeleteData(obj);
                                }
                                objLstLeaveLst = new List<LeaveLst>();
                                // Flag false means no pending rows for this type, or a refusal
                                // from the service.
                                if (objData.Flag)
                                {
                                    btnReject.IsEnabled = true;
                                    btnApprove.IsEnabled = true;
                                    imgSelectAll.IsEnabled = true;
                                    stkForApproveReject.IsVisible = true;
                                    grdButtons.IsVisible = true;
                                    stkForNoRecordFound.IsVisible = false;
                                    lstLeaveNotificationDetails.IsVisible = true;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                    // TapId is the row's position in the response.
                                    // ItemSelectionChanged matches it against the tapped view's
                                    // ClassId.
                                    for (int i = 0; i < objData.LeaveLst.Count; i++)
                                    {
                                        objLeaveLst = new LeaveLst();
                                        objLeaveLst.TapId = i;
                                        objLeaveLst.EmpNm = objData.LeaveLst[i].EmpNm;
                                        objLeaveLst.FromDate = objData.LeaveLst[i].FromDate;
                                        objLeaveLst.ToDate = objData.LeaveLst[i].ToDate;
                                        objLeaveLst.NoOfLeave = objData.LeaveLst[i].NoOfLeave;
                                        objLeaveLst.Reason = objData.LeaveLst[i].Reason;
                                        objLeaveLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                        objLeaveLst.BgColor = Color.FromHex("#FFFFFF");
                                        objLeaveLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                        objLeaveLst.AppNo = objData.LeaveLst[i].AppNo;
                                        // Approver, approval date and empty remark are set here,
                                        // so FunctionForPostData can send the rows as they are and
                                        // only change the status.
                                        objLeaveLst.Aprvby = _EmpCode;
                                        objLeaveLst.AprvDt = App.GetDate(DateTime.Now);
                                        objLeaveLst.AprvRemark = string.Empty;
                                        objLeaveLst.AprvStatus = objData.LeaveLst[i].AprvStatus;
                                        objLeaveLst.ChkEmp = objData.LeaveLst[i].ChkEmp;
                                        objLeaveLst.CompCd = objData.LeaveLst[i].CompCd;
                                        objLeaveLst.IpAddress = objData.LeaveLst[i].IpAddress;
                                        objLeaveLst.LeaveCd = objData.LeaveLst[i].LeaveCd;
                                        objLeaveLst.LocCd = objData.LeaveLst[i].LocCd;
                                        // LastUpdate comes from DateTime.Now.ToString(), so its
                                        // text follows the device culture.
                                        objLeaveLst.LastUpdate = DateTime.Now.ToString();
                                        objLeaveLst.EmpCd = objData.LeaveLst[i].EmpCd;
                                        // Online rows are enabled; rows shown from the cache
                                        // offline are not.
                                        objLeaveLst.Enable = true;
                                        // Each row is written to the cache before it is bound, so
                                        // the offline path later shows the same rows.
                                        objApplicationApprovalRepository.Save(objLeaveLst);
                                        objLstLeaveLst.Add(objLeaveLst);
                                    }
                                    // A fresh ItemsSource replaces any rows shown before,
                                    // including their selection state.
                                    lstLeaveNotificationDetails.ItemsSource = objLstLeaveLst;

                                }
                                else
                                {
                                    // No rows: both buttons and select-all are disabled and every
                                    // list is hidden behind the no-record panel.
                                    btnReject.IsEnabled = false;
                                    btnApprove.IsEnabled = false;
                                    imgSelectAll.IsEnabled = false;
                                    stkForApproveReject.IsVisible = false;
                                    grdButtons.IsVisible = false;
                                    stkForNoRecordFound.IsVisible = true;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                }
                                break;
                            }
                        case "OD":
                            {
                                objApplicationApprovalRepository.CreateTable();
                                foreach (var obj in objApplicationApprovalRepository.GetData(key))
                                {
                                    objApplicationApprovalRepository.DeleteData(obj);
                                }
                                objLstOnDutyLst = new List<OnDutyLst>();
                                if (objData.Flag)
                                {
                                    btnReject.IsEnabled = true;
                                    btnApprove.IsEnabled = true;
                                    imgSelectAll.IsEnabled = true;
                                    stkForApproveReject.IsVisible = true;
                                    grdButtons.IsVisible = true;
                                    stkForNoRecordFound.IsVisible = false;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = true;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                    for (int i = 0; i < objData.OnDutyLst.Count; i++)
                                    {
                                        objOnDutyLst = new OnDutyLst();
                                        // The on-duty response already uses the view model's field
                                        // names, so the fields copy across one to one.
                                        objOnDutyLst.TapId = i;
                                        objOnDutyLst.EmpNm = objData.OnDutyLst[i].EmpNm;
                                        objOnDutyLst.AppFromDt = objData.OnDutyLst[i].AppFromDt;
                                        objOnDutyLst.AppTodt = objData.OnDutyLst[i].AppTodt;
                                        objOnDutyLst.NoOfDays = objData.OnDutyLst[i].NoOfDays;
                                        objOnDutyLst.Reason = objData.OnDutyLst[i].Reason;
                                        objOnDutyLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                        objOnDutyLst.BgColor = Color.FromHex("#FFFFFF");
                                        objOnDutyLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                        objOnDutyLst.AppNo = objData.OnDutyLst[i].AppNo;
                                        objOnDutyLst.AppEmpCd = objData.OnDutyLst[i].AppEmpCd;
                                        objOnDutyLst.AprvDt = App.GetDate(DateTime.Now);
                                        objOnDutyLst.AprvRemark = string.Empty;
                                        objOnDutyLst.AppStatus = objData.OnDutyLst[i].AppStatus;
                                        objOnDutyLst.Aprvby = _EmpCode;
                                        objOnDutyLst.ChkEmp = objData.OnDutyLst[i].ChkEmp;
                                        objOnDutyLst.Loc_Cd = objData.OnDutyLst[i].Loc_Cd;
                                        objOnDutyLst.Branch_Cd = objData.OnDutyLst[i].Branch_Cd;
                                        objOnDutyLst.Ip_Address = objData.OnDutyLst[i].Ip_Address;
                                        // On-duty rows carry no leave code, so LeaveCd is cleared
                                        // before the row is saved and later posted.
                                        objOnDutyLst.LeaveCd = null;
                                        objOnDutyLst.PlaceNm = objData.OnDutyLst[i].PlaceNm;
                                        objOnDutyLst.Enable = true;
                                        objApplicationApprovalRepository.Save(objOnDutyLst);
                                        objLstOnDutyLst.Add(objOnDutyLst);
                                    }
                                    lstODNotificationDetails.ItemsSource = objLstOnDutyLst;
                                }
                                else
                                {
                                    btnReject.IsEnabled = false;
                                    btnApprove.IsEnabled = false;
                                    imgSelectAll.IsEnabled = false;
                                    stkForApproveReject.IsVisible = false;
                                    grdButtons.IsVisible = false;
                                    stkForNoRecordFound.IsVisible = true;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                }

                                break;
                            }
                        case "COFF":
                            {
                                objApplicationApprovalRepository.CreateTable();
                                foreach (var obj in objApplicationApprovalRepository.GetData(key))
                                {
                                    objApplicationApprovalRepository.DeleteData(obj);
                                }
                                objLstCOFFLst = new List<COFFLst>();
                                if (objData.Flag)
                                {
                                    btnReject.IsEnabled = true;
                                    btnApprove.IsEnabled = true;
                                    imgSelectAll.IsEnabled = true;
                                    stkForApproveReject.IsVisible = true;
                                    grdButtons.IsVisible = true;
                                    stkForNoRecordFound.IsVisible = false;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = true;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                    for (int i = 0; i < objData.COFFLst.Count; i++)
                                    {
                                        objCOFFLst = new COFFLst();
                                        objCOFFLst.TapId = i;
                                        objCOFFLst.Emp_Nm = objData.COFFLst[i].Emp_Nm;
                                        objCOFFLst.AppFromDt = objData.COFFLst[i].AppFromDt;
                                        // For COFF, the overtime hours and COFF count come
                                        // straight from the response fields of the same names.
                                        objCOFFLst.TotlOTHrs = objData.COFFLst[i].TotlOTHrs;
                                        objCOFFLst.NoofCoff = objData.COFFLst[i].NoofCoff;
                                        objCOFFLst.Reason = objData.COFFLst[i].Reason;
                                        objCOFFLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                        objCOFFLst.BgColor = Color.FromHex("#FFFFFF");
                                        objCOFFLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                        objCOFFLst.AppNo = objData.COFFLst[i].AppNo;
                                        objCOFFLst.AppEmpCd = objData.COFFLst[i].AppEmpCd;
                                        objCOFFLst.AprvDt = App.GetDate(DateTime.Now);
                                        objCOFFLst.AppRemarks = string.Empty;
                                        objCOFFLst.AppStatus = objData.COFFLst[i].AppStatus;
                                        // COFF rows record the approver as AprvEmpCd and the
                                        // remark as AppRemarks, unlike the leave rows.
                                        objCOFFLst.AprvEmpCd = _EmpCode;
                                        objCOFFLst.ChkEmp = objData.COFFLst[i].ChkEmp;
                                        objCOFFLst.Loc_Cd = objData.COFFLst[i].Loc_Cd;
                                        objCOFFLst.Branch_Cd = objData.COFFLst[i].Branch_Cd;
                                        objCOFFLst.Ip_Address = objData.COFFLst[i].Ip_Address;
                                        objCOFFLst.User_Id = objData.COFFLst[i].User_Id;
                                        objCOFFLst.Enable = true;
                                        objApplicationApprovalRepository.Save(objCOFFLst);
                                        objLstCOFFLst.Add(objCOFFLst);
                                    }
                                    lstCOFFNotificationDetails.ItemsSource = objLstCOFFLst;
                                }
                                else
                                {
                                    btnReject.IsEnabled = false;
                                    btnApprove.IsEnabled = false;
                                    imgSelectAll.IsEnabled = false;
                                    stkForApproveReject.IsVisible = false;
                                    grdButtons.IsVisible = false;
                                    stkForNoRecordFound.IsVisible = true;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                }
                                break;
                            }
                        case "MP":
                            {
                                objApplicationApprovalRepository.CreateTable();
                                foreach (var obj in objApplicationApprovalRepository.GetData(key))
                                {
                                    objApplicationApprovalRepository.DeleteData(obj);
                                }
                                objLstMissPunchLst = new List<MissPunchLst>();
                                if (objData.Flag)
                                {
                                    btnReject.IsEnabled = true;
                                    btnApprove.IsEnabled = true;
                                    imgSelectAll.IsEnabled = true;
                                    stkForApproveReject.IsVisible = true;
                                    grdButtons.IsVisible = true;
                                    stkForNoRecordFound.IsVisible = false;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = true;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                    for (int i = 0; i < objData.MissPunchLst.Count; i++)
                                    {
                                        objMissPunchLst = new MissPunchLst();
                                        objMissPunchLst.TapId = i;
                                        objMissPunchLst.Emp_Nm = objData.MissPunchLst[i].Emp_Nm;
                                        objMissPunchLst.AttnDt = objData.MissPunchLst[i].AttnDt;
                                        // PunchTime is blanked; the punch value travels in
                                        // InOutTime, set further down.
                                        objMissPunchLst.PunchTime = "";
                                        objMissPunchLst.AppFor = objData.MissPunchLst[i].AppFor;
                                        objMissPunchLst.Reason = objData.MissPunchLst[i].Reason;
                                        objMissPunchLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                        objMissPunchLst.BgColor = Color.FromHex("#FFFFFF");
                                        objMissPunchLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                        objMissPunchLst.AppNo = objData.MissPunchLst[i].AppNo;
                                        objMissPunchLst.Emp_Cd = objData.MissPunchLst[i].Emp_Cd;
                                        objMissPunchLst.AttnDt = objData.MissPunchLst[i].AttnDt;
                                        objMissPunchLst.AprvDt = App.GetDate(DateTime.Now);
                                        objMissPunchLst.AprvRemark = string.Empty;
                                        objMissPunchLst.AprvStatus = objData.MissPunchLst[i].AprvStatus;
                                        objMissPunchLst.AprvBy = _EmpCode;
                                        objMissPunchLst.ChkEmp = objData.MissPunchLst[i].ChkEmp;
                                        objMissPunchLst.CompCd = objData.MissPunchLst[i].CompCd;
                                        objMissPunchLst.LocCd = objData.MissPunchLst[i].LocCd;
                                        objMissPunchLst.IP_Address = objData.MissPunchLst[i].IP_Address;
                                        objMissPunchLst.Last_Update = DateTime.Now.ToString();
                                        objMissPunchLst.User_Id = objData.MissPunchLst[i].User_Id;
                                        // InOutTime is copied from the response and cached, so the
                                        // offline view shows it too.
                                        objMissPunchLst.InOutTime = objData.MissPunchLst[i].InOutTime;
                                        objMissPunchLst.Enable = true;
                                        objApplicationApprovalRepository.Save(objMissPunchLst);
                                        objLstMissPunchLst.Add(objMissPunchLst);
                                    }
                                    lstMissPunchNotificationDetails.ItemsSource = objLstMissPunchLst;
                                }
                                else
                                {
                                    btnReject.IsEnabled = false;
                                    btnApprove.IsEnabled = false;
                                    imgSelectAll.IsEnabled = false;
                                    stkForApproveReject.IsVisible = false;
                                    grdButtons.IsVisible = false;
                                    stkForNoRecordFound.IsVisible = true;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                }
                                break;
                            }
                        case "LCEG":
                            {
                                objApplicationApprovalRepository.CreateTable();
                                foreach (var obj in objApplicationApprovalRepository.GetData(key))
                                {
                                    objApplicationApprovalRepository.DeleteData(obj);
                                }
                                objLstLCEGLst = new List<LCEGLst>();
                                if (objData.Flag)
                                {
                                    btnReject.IsEnabled = true;
                                    btnApprove.IsEnabled = true;
                                    imgSelectAll.IsEnabled = true;
                                    stkForApproveReject.IsVisible = true;
                                    grdButtons.IsVisible = true;
                                    stkForNoRecordFound.IsVisible = false;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = true;
                                    for (int i = 0; i < objData.LCEGLst.Count; i++)
                                    {
                                        objLCEGLst = new LCEGLst();
                                        objLCEGLst.TapId = i;
                                        objLCEGLst.Emp_Nm = objData.LCEGLst[i].Emp_Nm;
                                        // LCEG rows carry both an application date and an
                                        // attendance date.
                                        objLCEGLst.AppDt = objData.LCEGLst[i].AppDt;
                                        objLCEGLst.AttnDt = objData.LCEGLst[i].AttnDt;
                                        objLCEGLst.AppFor = objData.LCEGLst[i].AppFor;
                                        objLCEGLst.Reason = objData.LCEGLst[i].Reason;
                                        objLCEGLst.BgMainStackColor = Color.FromHex("#DDDDDD");
                                        objLCEGLst.BgColor = Color.FromHex("#FFFFFF");
                                        objLCEGLst.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                        objLCEGLst.AppNo = objData.LCEGLst[i].AppNo;
                                        objLCEGLst.Emp_Cd = objData.LCEGLst[i].Emp_Cd;
                                        objLCEGLst.AttnDt = objData.LCEGLst[i].AttnDt;
                                        objLCEGLst.AprvDt = App.GetDate(DateTime.Now);
                                        objLCEGLst.AprvStatus = objData.LCEGLst[i].AprvStatus;
                                        objLCEGLst.AprvBy = _EmpCode;
                                        objLCEGLst.ChkEmp = objData.LCEGLst[i].ChkEmp;
                                        objLCEGLst.Loc_Cd = objData.LCEGLst[i].Loc_Cd;
                                        objLCEGLst.Branch_Cd = objData.LCEGLst[i].Branch_Cd;
                                        objLCEGLst.IP_Address = objData.LCEGLst[i].IP_Address;
                                        objLCEGLst.User_Id = objData.LCEGLst[i].User_Id;
                                        objLCEGLst.Enable = true;
                                        objApplicationApprovalRepository.Save(objLCEGLst);
                                        objLstLCEGLst.Add(objLCEGLst);
                                    }
                                    lstLCEGNotificationDetails.ItemsSource = objLstLCEGLst;
                                }
                                else
                                {
                                    btnReject.IsEnabled = false;
                                    btnApprove.IsEnabled = false;
                                    imgSelectAll.IsEnabled = false;
                                    stkForApproveReject.IsVisible = false;
                                    grdButtons.IsVisible = false;
                                    stkForNoRecordFound.IsVisible = true;
                                    lstLeaveNotificationDetails.IsVisible = false;
                                    lstMissPunchNotificationDetails.IsVisible = false;
                                    lstCOFFNotificationDetails.IsVisible = false;
                                    lstODNotificationDetails.IsVisible = false;
                                    lstLCEGNotificationDetails.IsVisible = false;
                                }
                                break;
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
                // Only WebException is caught here; any other exception passes to the caller.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);

                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }

        /// <summary>
        /// Tap on the select-all image. The image's ClassId text, "false" or "true", is the
        /// select-all state. It is flipped here together with the icon before every row of Key's
        /// list is ticked or unticked.
        /// </summary>
        public void imgNorNotification_Tapped(object sender, EventArgs args)
        {
            Xamarin.Forms.Image source = sender as Xamarin.Forms.Image;
            if (source.ClassId == "false")
            {
                source.Source = (@"check_sel.png");
                source.ClassId = "true";
                // Ticks every row of the current type, not only the visible ones.
                CheckUnCheckAll(true);
            }
            else
            {
                source.Source = (@"check_nor.png");
                source.ClassId = "false";
                CheckUnCheckAll(false);
            }
        }

        /// <summary>
        /// Tap on the select-all label. It does the same as the image tap but tests and flips the
        /// label's own ClassId while changing the image's icon.
        /// </summary>
        public void lblNorNotification_Tapped(object sender, EventArgs args)
        {
            Label source = sender as Label;
            if (source.ClassId == "false")
            {
                imgSelectAll.Source = (@"check_sel.png");
                source.ClassId = "true";
                CheckUnCheckAll(true);
            }
            else
            {
                imgSelectAll.Source = (@"check_nor.png");
                source.ClassId = "false";
                CheckUnCheckAll(false);
            }
        }

        /// <summary>
        /// Tap on a row's check image. The image's ClassId must carry the row's TapId as text.
        /// </summary>
        public void img_Tapped(object sender, EventArgs args)
        {
            CachedImage source = sender as CachedImage;
            ItemSelectionChanged(source, null);
        }

        /// <summary>
        /// Tap on a row's StackLayout. Its ClassId must likewise carry the row's TapId.
        /// </summary>
        public void OnItemTapped(object sender, EventArgs e)
        {
            StackLayout lstView = sender as StackLayout;
            ItemSelectionChanged(null, lstView);
        }

        /// <summary>
        /// Toggles one row of the list named by Key. The row is found by comparing TapId.ToString()
        /// with the tapped view's ClassId; for example, ClassId "3" matches the row with TapId 3.
        /// Ticking a row re-checks whether every row is now ticked, to update select-all. Unticking
        /// always clears select-all. The background flips between the unselected and selected
        /// colors, and the list is rebound so the change is drawn. A list that is still null, as
        /// before any load, leaves the call with no effect.
        /// </summary>
        public void ItemSelectionChanged(CachedImage source, StackLayout lstView)
        {
            string objClassId = "";
            // The image is used when it is given. Each caller passes exactly one of the two views.
            if (source != null)
            {
                objClassId = source.ClassId;
            }
            else
            {
                objClassId = lstView.ClassId;
            }

            // Key, not the picker index, decides which list is searched.
            switch (Key)
            {
                case "LA":
                    {
                        if (objLstLeaveLst != null)
                        {
                            var objEditData = objLstLeaveLst.Find(s => s.TapId.ToString() == objClassId);
                            var selectedIndex = objLstLeaveLst.IndexOf(objEditData);
                            // CheckSelect holds an icon file name, so the row's state is read by
                            // comparing it with the resource text.
                            if (objLstLeaveLst[selectedIndex].CheckSelect.ToString() == AppResources.ImgNotificationSelectionFalse)
                            {
                                objLstLeaveLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionTrue;
                                // Builds one flag per row, true where the icon is check_sel.png.
                                // ChangeSelectionImage ticks select-all only if all flags are
                                // true.
                                List<bool> ImageSelectionFlag = objLstLeaveLst.Select(s => s.CheckSelect.ToString() == "check_sel.png").ToList<bool>();
                                ChangeSelectionImage(ImageSelectionFlag);
                            }
                            else
                            {
                                // Unticking any row means not all rows are ticked, so select-all
                                // is cleared without counting.
                                objLstLeaveLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                imgSelectAll.Source = (@"check_nor.png");
                                imgSelectAll.ClassId = "false";

                                lblSelectAll.ClassId = "false";
                            }

                            var checkBgColor = objLstLeaveLst[selectedIndex].BgMainStackColor;
                            // Color.Equals compares the color value, so rows created with #DDDDDD
                            // match #dddddd here. #f15a23 is the selected background.
                            if (checkBgColor.Equals(Color.FromHex("#dddddd")))
                            {
                                objLstLeaveLst[selectedIndex].BgMainStackColor = Color.FromHex("#f15a23");
                            }
                            else
                            {
                                objLstLeaveLst[selectedIndex].BgMainStackColor = Color.FromHex("#dddddd");
                            }
                            // Setting ItemsSource to null and back makes the list view redraw rows
                            // whose properties were changed in place.
                            lstLeaveNotificationDetails.ItemsSource = null;
                            lstLeaveNotificationDetails.ItemsSource = objLstLeaveLst;
                            // On iOS, the list is scrolled after the rebind to center the row that
                            // was just tapped.
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                lstLeaveNotificationDetails.ScrollTo(objEditData, ScrollToPosition.Center, true);
                            }
                        }
                        break;
                    }
                // Same toggle for on-duty rows, redrawing lstODNotificationDetails.
                case "OD":
                    {
                        if (objLstOnDutyLst != null)
                        {
                            var objEditData = objLstOnDutyLst.Find(s => s.TapId.ToString() == objClassId);
                            var selectedIndex = objLstOnDutyLst.IndexOf(objEditData);
                            if (objLstOnDutyLst[selectedIndex].CheckSelect.ToString() == AppResources.ImgNotificationSelectionFalse)
                            {
                                objLstOnDutyLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionTrue;
                                List<bool> ImageSelectionFlag = objLstOnDutyLst.Select(s => s.CheckSelect.ToString() == "check_sel.png").ToList<bool>();
                                ChangeSelectionImage(ImageSelectionFlag);
                            }
                            else
                            {
                                objLstOnDutyLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                imgSelectAll.Source = (@"check_nor.png");
                                imgSelectAll.ClassId = "false";

                                lblSelectAll.ClassId = "false";
                            }

                            var checkBgColor = objLstOnDutyLst[selectedIndex].BgMainStackColor;
                            if (checkBgColor.Equals(Color.FromHex("#dddddd")))
                            {
                                objLstOnDutyLst[selectedIndex].BgMainStackColor = Color.FromHex("#f15a23");
                            }
                            else
                            {
                                objLstOnDutyLst[selectedIndex].BgMainStackColor = Color.FromHex("#dddddd");
                            }
                            lstODNotificationDetails.ItemsSource = null;
                            lstODNotificationDetails.ItemsSource = objLstOnDutyLst;
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                lstODNotificationDetails.ScrollTo(objEditData, ScrollToPosition.Center, true);
                            }


                        }
                        break;
                    }
                // Same toggle for COFF rows, redrawing lstCOFFNotificationDetails.
                case "COFF":
                    {
                        if (objLstCOFFLst != null)
                        {
                            var objEditData = objLstCOFFLst.Find(s => s.TapId.ToString() == objClassId);
                            var selectedIndex = objLstCOFFLst.IndexOf(objEditData);
                            if (objLstCOFFLst[selectedIndex].CheckSelect.ToString() == AppResources.ImgNotificationSelectionFalse)
                            {
                                objLstCOFFLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionTrue;
                                List<bool> ImageSelectionFlag = objLstCOFFLst.Select(s => s.CheckSelect.ToString() == "check_sel.png").ToList<bool>();
                                ChangeSelectionImage(ImageSelectionFlag);
                            }
                            else
                            {
                                objLstCOFFLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                imgSelectAll.Source = (@"check_nor.png");
                                imgSelectAll.ClassId = "false";

                                lblSelectAll.ClassId = "false";
                            }

                            var checkBgColor = objLstCOFFLst[selectedIndex].BgMainStackColor;
                            if (checkBgColor.Equals(Color.FromHex("#dddddd")))
                            {
                                objLstCOFFLst[selectedIndex].BgMainStackColor = Color.FromHex("#f15a23");
                            }
                            else
                            {
                                objLstCOFFLst[selectedIndex].BgMainStackColor = Color.FromHex("#dddddd");
                            }
                            lstCOFFNotificationDetails.ItemsSource = null;
                            lstCOFFNotificationDetails.ItemsSource = objLstCOFFLst;
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                lstCOFFNotificationDetails.ScrollTo(objEditData, ScrollToPosition.Center, true);
                            }
                        }
                        break;
                    }
                // Same toggle for MP rows, redrawing lstMissPunchNotificationDetails.
                case "MP":
                    {
                        if (objLstMissPunchLst != null)
                        {
                            var objEditData = objLstMissPunchLst.Find(s => s.TapId.ToString() == objClassId);
                            var selectedIndex = objLstMissPunchLst.IndexOf(objEditData);
                            if (objLstMissPunchLst[selectedIndex].CheckSelect.ToString() == AppResources.ImgNotificationSelectionFalse)
                            {
                                objLstMissPunchLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionTrue;
                                List<bool> ImageSelectionFlag = objLstMissPunchLst.Select(s => s.CheckSelect.ToString() == "check_sel.png").ToList<bool>();
                                ChangeSelectionImage(ImageSelectionFlag);
                            }
                            else
                            {
                                objLstMissPunchLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                imgSelectAll.Source = (@"check_nor.png");
                                imgSelectAll.ClassId = "false";

                                lblSelectAll.ClassId = "false";
                            }
                            var checkBgColor = objLstMissPunchLst[selectedIndex].BgMainStackColor;
                            if (checkBgColor.Equals(Color.FromHex("#dddddd")))
                            {
                                objLstMissPunchLst[selectedIndex].BgMainStackColor = Color.FromHex("#f15a23");
                            }
                            else
                            {
                                objLstMissPunchLst[selectedIndex].BgMainStackColor = Color.FromHex("#dddddd");
                            }
                            lstMissPunchNotificationDetails.ItemsSource = null;
                            lstMissPunchNotificationDetails.ItemsSource = objLstMissPunchLst;
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                lstMissPunchNotificationDetails.ScrollTo(objEditData, ScrollToPosition.Center, true);
                            }
                        }
                        break;
                    }
                // Same toggle for LCEG rows, redrawing lstLCEGNotificationDetails.
                case "LCEG":
                    {
                        if (objLstLCEGLst != null)
                        {
                            var objEditData = objLstLCEGLst.Find(s => s.TapId.ToString() == objClassId);
                            var selectedIndex = objLstLCEGLst.IndexOf(objEditData);
                            if (objLstLCEGLst[selectedIndex].CheckSelect.ToString() == AppResources.ImgNotificationSelectionFalse)
                            {
                                objLstLCEGLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionTrue;
                                List<bool> ImageSelectionFlag = objLstLCEGLst.Select(s => s.CheckSelect.ToString() == "check_sel.png").ToList<bool>();
                                ChangeSelectionImage(ImageSelectionFlag);
                            }
                            else
                            {
                                objLstLCEGLst[selectedIndex].CheckSelect = AppResources.ImgNotificationSelectionFalse;
                                imgSelectAll.Source = (@"check_nor.png");
                                imgSelectAll.ClassId = "false";

                                lblSelectAll.ClassId = "false";
                            }
                            var checkBgColor = objLstLCEGLst[selectedIndex].BgMainStackColor;
                            if (checkBgColor.Equals(Color.FromHex("#dddddd")))
                            {
                                objLstLCEGLst[selectedIndex].BgMainStackColor = Color.FromHex("#f15a23");
                            }
                            else
                            {
                                objLstLCEGLst[selectedIndex].BgMainStackColor = Color.FromHex("#dddddd");
                            }
                            lstLCEGNotificationDetails.ItemsSource = null;
                            lstLCEGNotificationDetails.ItemsSource = objLstLCEGLst;
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                lstLCEGNotificationDetails.ScrollTo(objEditData, ScrollToPosition.Center, true);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Ticks select-all only when every flag is true; the loop stops at the first false. For
        /// flags [true, true, false], checkFlag ends false and select-all is cleared. For [true,
        /// true, true], it ends true. An empty list leaves checkFlag false, and a null list changes
        /// nothing. The image and label ClassIds are set together, so both tap handlers see the
        /// same state.
        /// </summary>
        void ChangeSelectionImage(List<bool> ImageSelectionFlag)
        {
            if (ImageSelectionFlag != null)
            {
                bool checkFlag = false;
                for (int i = 0; i < ImageSelectionFlag.Count; i++)
                {
                    if (ImageSelectionFlag[i])
                    {
                        checkFlag = true;
                    }
                    else
                    {
                        checkFlag = false;
                        break;
                    }
                }
                if (checkFlag)
                {
                    imgSelectAll.Source = (@"check_sel.png");
                    imgSelectAll.ClassId = "true";

                    lblSelectAll.ClassId = "true";
                }
                else
                {
                    imgSelectAll.Source = (@"check_nor.png");
                    imgSelectAll.ClassId = "false";

                    lblSelectAll.ClassId = "false";
                }
            }
        }

        /// <summary>
        /// Rejects the ticked rows. It needs a connection and at least one ticked row, then posts
        /// status R while actIndicator2 and disabled controls block other input.
        /// </summary>
        async void btnReject_Clicked(object sender, EventArgs e)
        {
            if (App.CheckInternetConnection())
            {
                // This call also fills the tempobj list that FunctionForPostData sends, so it must
                // come first.
                if (IsAnyItemSelected())
                {
                    {
                        actIndicator2.IsRunning = true;
                        DisableAllControl(false);
                        await FunctionForPostData("R");
                        DisableAllControl(true);
                        actIndicator2.IsRunning = false;
                    }
                }
                else
                {
                    // The prompt text is fixed in English here, unlike the other messages, which
                    // come from AppResources.
                    await DisplayAlert(AppResources.LMessage, "Please select atleast one application for rejection", "OK");
                }
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }
        /// <summary>
        /// Approve counterpart to btnReject_Clicked, posting status A under the same checks and the
        /// same order of calls.
        /// </summary>
        async void btnApprove_Clicked(object sender, EventArgs e)
        {
            if (App.CheckInternetConnection())
            {
                {
                    if (IsAnyItemSelected())
                    {
                        {
                            actIndicator2.IsRunning = true;
                            DisableAllControl(false);
                            await FunctionForPostData("A");
                            DisableAllControl(true);
                            actIndicator2.IsRunning = false;
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, "Please select atleast one application for approval", "OK");
                    }
                }
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }
        /// <summary>
        /// Returns whether any row of the type at the picker index is ticked and, as a side effect,
        /// stores those rows in the matching tempobj field for FunctionForPostData. A list that is
        /// not loaded yet counts as empty through the ?? fallback. Index -1, or any index outside 0
        /// to 4, returns false.
        /// </summary>
        bool IsAnyItemSelected()
        {
            switch (PckrApplicationType.SelectedIndex)
            {
                case 0://LA
                    tempobj = new List<LeaveLst>();
                    // The ticked rows are the same objects as in the bound list, so later changes
                    // to them show in the list too.
                    tempobj = (objLstLeaveLst ?? new List<LeaveLst>()).Where(s => s.CheckSelect.ToString() == "check_sel.png").ToList();
                    if (tempobj.Count != 0)
                    {
                        return true;
                    }
                    return false;
                case 1://OD
                    tempobj1 = new List<OnDutyLst>();
                    tempobj1 = (objLstOnDutyLst ?? new List<OnDutyLst>()).Where(s => s.CheckSelect.ToString() == "check_sel.png").ToList();
                    if (tempobj1.Count != 0)
                    {
                        return true;
                    }
                    return false;
                case 2://COFF
                    tempobj2 = new List<COFFLst>();
                    tempobj2 = (objLstCOFFLst ?? new List<COFFLst>()).Where(s => s.CheckSelect.ToString() == "check_sel.png").ToList();
                    if (tempobj2.Count != 0)
                    {
                        return true;
                    }
                    return false;
                case 3://MP
                    tempobj3 = new List<MissPunchLst>();
                    tempobj3 = (objLstMissPunchLst ?? new List<MissPunchLst>()).Where(s => s.CheckSelect.ToString() == "check_sel.png").ToList();
                    if (tempobj3.Count != 0)
                    {
                        return true;
                    }
                    return false;
                case 4://LCEG
                    tempobj4 = new List<LCEGLst>();
                    tempobj4 = (objLstLCEGLst ?? new List<LCEGLst>()).Where(s => s.CheckSelect.ToString() == "check_sel.png").ToList();
                    if (tempobj4.Count != 0)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Posts the decision for the ticked rows of the picker's type. The ApplicationPostData
        /// carries this user as UserId and EmpCd, the status, and one list set with the other four
        /// null. Select writes the status into each ticked row: AprvStatus for LA, MP and LCEG,
        /// AppStatus for OD and COFF. On Flag true, the posted AppNos are removed from the cache,
        /// the server message is shown and Key's list is fetched again. For example, two ticked
        /// leave rows and Approve send Application "LA" with both rows' AprvStatus set to "A".
        /// </summary>
        async Task FunctionForPostData(string Status)
        {
            // With no type chosen, nothing is built or posted.
            if (PckrApplicationType.SelectedIndex != -1)
            {
                var objPostData = new ApplicationPostData();
                objPostData.UserId = _EmpCode;
                objPostData.EmpCd = _EmpCode;
                objPostData.Status = Status;
                switch (PckrApplicationType.SelectedIndex)
                {
                    case 0://LA
                        objPostData.Application = "LA";
                        // The lambda runs when ToList enumerates, so the status is written into
                        // every ticked row before serialization.
                        objPostData.LeaveLst = tempobj.Select(c => { c.AprvStatus = Status; return c; }).ToList();
                        objPostData.LCEGLst = null;
                        objPostData.MissPunchLst = null;
                        objPostData.OnDutyLst = null;
                        objPostData.COFFLst = null;
                        break;
                    case 1://OD
                        objPostData.Application = "OD";
                        objPostData.LeaveLst = null;
                        objPostData.LCEGLst = null;
                        objPostData.MissPunchLst = null;
                        objPostData.OnDutyLst = tempobj1.Select(c => { c.AppStatus = Status; return c; }).ToList();
                        objPostData.COFFLst = null;
                        break;
                    case 2://COFF
                        objPostData.Application = "COFF";
                        objPostData.LeaveLst = null;
                        objPostData.LCEGLst = null;
                        objPostData.MissPunchLst = null;
                        objPostData.OnDutyLst = null;
                        objPostData.COFFLst = tempobj2.Select(c => { c.AppStatus = Status; return c; }).ToList();
                        break;
                    case 3://MP
                        objPostData.Application = "MP";
                        objPostData.LeaveLst = null;
                        objPostData.LCEGLst = null;
                        objPostData.MissPunchLst = tempobj3.Select(c => { c.AprvStatus = Status; return c; }).ToList();
                        objPostData.OnDutyLst = null;
                        objPostData.COFFLst = null;
                        break;
                    case 4://LCEG
                        objPostData.Application = "LCEG";
                        objPostData.LeaveLst = null;
                        objPostData.LCEGLst = tempobj4.Select(c => { c.AprvStatus = Status; return c; }).ToList();
                        objPostData.MissPunchLst = null;
                        objPostData.OnDutyLst = null;
                        objPostData.COFFLst = null;
                        break;
                }
                // With default Json.NET settings, the four unused lists are written as null
                // properties.
                var serializedData = JsonConvert.SerializeObject(objPostData);
                var objData = await GetResponseFromWebService.GetResponsePostData<RootObject>(ServiceURL.PostApproveApplication, serializedData);
                // A null reply means the call produced no usable response. The cache and the list
                // are left as they were.
                if (objData != null)
                {
                    if (objData.Flag)
                    {

                        switch (objPostData.Application)
                        {
                            case "LA":
                                {
                                    // DeleteData receives a CommanApproval holding only the posted
                                    // AppNo, one per sent row.
                                    for (int i = 0; i < objPostData.LeaveLst.Count; i++)
                                    {
                                        CommanApproval objApprovedData = new CommanApproval();
                                        objApprovedData.AppNo = objPostData.LeaveLst[i].AppNo;
                                        objApplicationApprovalRepository.DeleteData(objApprovedData);
                                    }
                                    break;
                                }
                            case "OD":
                                {
                                    for (int i = 0; i < objPostData.OnDutyLst.Count; i++)
                                    {
                                        CommanApproval objApprovedData = new CommanApproval();
                                        objApprovedData.AppNo = objPostData.OnDutyLst[i].AppNo;
                                        objApplicationApprovalRepository.DeleteData(objApprovedData);
                                    }
                                    break;
                                }
                            case "COFF":
                                {
                                    for (int i = 0; i < objPostData.COFFLst.Count; i++)
                                    {
                                        CommanApproval objApprovedData = new CommanApproval();
                                        objApprovedData.AppNo = objPostData.COFFLst[i].AppNo;
                                        objApplicationApprovalRepository.DeleteData(objApprovedData);
                                    }
                                    break;
                                }
                            case "MP":
                                {
                                    for (int i = 0; i < objPostData.MissPunchLst.Count; i++)
                                    {
                                        CommanApproval objApprovedData = new CommanApproval();
                                        objApprovedData.AppNo = objPostData.MissPunchLst[i].AppNo;
                                        objApplicationApprovalRepository.DeleteData(objApprovedData);
                                    }
                                    break;
                                }
                            case "LCEG":
                                {
                                    for (int i = 0; i < objPostData.LCEGLst.Count; i++)
                                    {
                                        CommanApproval objApprovedData = new CommanApproval();
                                        objApprovedData.AppNo = objPostData.LCEGLst[i].AppNo;
                                        objApplicationApprovalRepository.DeleteData(objApprovedData);
                                    }
                                    break;
                                }
                        }
                        HelperToast.LongMessage(objData.Message);
                        // The connection is checked again because the post may have taken a while.
                        // If it has dropped, the posted rows stay on screen until the next load.
                        if (App.CheckInternetConnection())
                        {
                            DisableAllControl(false);
                            // Reloads by Key, which the picker handler keeps in step with the
                            // index used above.
                            await CallGetServiceForGetApplicationData(Key);
                            DisableAllControl(true);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                        }
                    }
                    else
                    {
                        // Flag false: the server's message is shown and the cache is left
                        // untouched.
                        await DisplayAlert(AppResources.LMessage, objData.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
                objPostData = null;
                objData = null;
            }
        }
        /// <summary>
        /// Ticks or unticks every row of Key's list, setting the icon and background together so
        /// rows match what ItemSelectionChanged produces, then rebinds. The lambda changes the
        /// existing row objects, and ToList stores a new list over those same objects back in the
        /// field. An unknown Key changes nothing.
        /// </summary>
        void CheckUnCheckAll(bool isChecked)
        {
            switch (Key)
            {
                case "LA":
                    {
                        if (isChecked)
                        {
                            objLstLeaveLst = objLstLeaveLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionTrue; c.BgMainStackColor = Color.FromHex("#f15a23"); return c; }).ToList();
                        }
                        else
                        {
                            objLstLeaveLst = objLstLeaveLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionFalse; c.BgMainStackColor = Color.FromHex("#dddddd"); return c; }).ToList();
                        }
                        // Rebinding through null forces the redraw, as in ItemSelectionChanged.
                        lstLeaveNotificationDetails.ItemsSource = null;
                        lstLeaveNotificationDetails.ItemsSource = objLstLeaveLst;
                        break;
                    }
                case "OD":
                    {
                        if (isChecked)
                        {
                            objLstOnDutyLst = objLstOnDutyLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionTrue; c.BgMainStackColor = Color.FromHex("#f15a23"); return c; }).ToList();
                        }
                        else
                        {
                            objLstOnDutyLst = objLstOnDutyLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionFalse; c.BgMainStackColor = Color.FromHex("#dddddd"); return c; }).ToList();
                        }
                        lstODNotificationDetails.ItemsSource = null;
                        lstODNotificationDetails.ItemsSource = objLstOnDutyLst;
                        break;
                    }
                case "COFF":
                    {
                        if (isChecked)
                        {
                            objLstCOFFLst = objLstCOFFLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionTrue; c.BgMainStackColor = Color.FromHex("#f15a23"); return c; }).ToList();
                        }
                        else
                        {
                            objLstCOFFLst = objLstCOFFLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionFalse; c.BgMainStackColor = Color.FromHex("#dddddd"); return c; }).ToList();
                        }
                        lstCOFFNotificationDetails.ItemsSource = null;
                        lstCOFFNotificationDetails.ItemsSource = objLstCOFFLst;
                        break;
                    }
                case "MP":
                    {
                        if (isChecked)
                        {
                            objLstMissPunchLst = objLstMissPunchLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionTrue; c.BgMainStackColor = Color.FromHex("#f15a23"); return c; }).ToList();
                        }
                        else
                        {
                            objLstMissPunchLst = objLstMissPunchLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionFalse; c.BgMainStackColor = Color.FromHex("#dddddd"); return c; }).ToList();
                        }
                        lstMissPunchNotificationDetails.ItemsSource = null;
                        lstMissPunchNotificationDetails.ItemsSource = objLstMissPunchLst;
                        break;
                    }
                case "LCEG":
                    {
                        if (isChecked)
                        {
                            objLstLCEGLst = objLstLCEGLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionTrue; c.BgMainStackColor = Color.FromHex("#f15a23"); return c; }).ToList();
                        }
                        else
                        {
                            objLstLCEGLst = objLstLCEGLst.Select(c => { c.CheckSelect = AppResources.ImgNotificationSelectionFalse; c.BgMainStackColor = Color.FromHex("#dddddd"); return c; }).ToList();
                        }
                        lstLCEGNotificationDetails.ItemsSource = null;
                        lstLCEGNotificationDetails.ItemsSource = objLstLCEGLst;
                        break;
                    }
            }
        }

        /// <summary>
        /// True enables both buttons and AbsMain and attaches the select-all tap recognizers; false
        /// disables them and detaches the recognizers. The flag sets IsEnabled, not IsVisible.
        /// Because of the Contains checks, calling it twice in a row with the same value has no
        /// extra effect.
        /// </summary>
        void DisableAllControl(bool VisibilityFlag)
        {
            btnApprove.IsEnabled = VisibilityFlag;
            btnReject.IsEnabled = VisibilityFlag;
            AbsMain.IsEnabled = VisibilityFlag;
            if (VisibilityFlag)
            {
                // Each += is paired with one Add, so a recognizer that is already attached is not
                // given a second Tapped subscription.
                if (!imgSelectAll.GestureRecognizers.Contains(tapGestureRecognizerForSelectAllImage)) //Checking if the items are no added  
                {
                    tapGestureRecognizerForSelectAllImage.Tapped += imgNorNotification_Tapped;
                    imgSelectAll.GestureRecognizers.Add(tapGestureRecognizerForSelectAllImage);
                }
                if (!lblSelectAll.GestureRecognizers.Contains(tapGestureRecognizerForSelectAllLabel)) //Checking if the items are no added  
                {
                    tapGestureRecognizerForSelectAllLabel.Tapped += lblNorNotification_Tapped;
                    lblSelectAll.GestureRecognizers.Add(tapGestureRecognizerForSelectAllLabel);
                }
            }
            else
            {
                // The handler is removed together with the recognizer, so a later attach starts
                // from no subscription.
                if (imgSelectAll.GestureRecognizers.Contains(tapGestureRecognizerForSelectAllImage))
                {
                    tapGestureRecognizerForSelectAllImage.Tapped -= imgNorNotification_Tapped;
                    imgSelectAll.GestureRecognizers.Remove(tapGestureRecognizerForSelectAllImage);
                }
                if (lblSelectAll.GestureRecognizers.Contains(tapGestureRecognizerForSelectAllLabel))
                {
                    tapGestureRecognizerForSelectAllLabel.Tapped -= lblNorNotification_Tapped;
                    lblSelectAll.GestureRecognizers.Remove(tapGestureRecognizerForSelectAllLabel);
                }
            }

        }

        /// <summary>
        /// Adds the favorite toolbar button with the icon that matches the stored state and toggles
        /// it on click. The icon name is the state: favourite_normal.png means not a favorite, so a
        /// click adds the page and switches to favourite_hover.png, and the reverse. The
        /// ToolbarItem's own action is empty; the Clicked handler does the work. Each constructor
        /// calls it, so each page object gets one button.
        /// </summary>
        void AddFavoriteImage()
        {
            isExists = string.Empty;
            // Must run before SetFavoriteImage, which reads isExists.
            CheckFavorite();

            //toolbar favorite button
            ToolbarItem tbi = null;
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, 0, 0);
            ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);

            //toolbar favorite button click
            tbi.Clicked += (sender, e) =>
            {
                // The current icon name decides whether this click adds or removes the favorite.
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = (@"favourite_hover.png");
                    SetFavorite();
                    // The toast text joins the page Title with a fixed English phrase.
                    HelperToast.ShortMessage(Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = (@"favourite_normal.png");
                    RemoveFavorite();
                    HelperToast.ShortMessage(Title + " removed from favorite.");
                }

            };
        }

        /// <summary>
        /// Only the text "1" counts as an existing favorite. Any other StatusMessage, including
        /// null, shows the normal icon.
        /// </summary>
        void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
            {
                tbi.Icon = (@"favourite_hover.png");
            }
            else
            {
                tbi.Icon = (@"favourite_normal.png");
            }
        }

        /// <summary>
        /// Stores Title, the text of the top page on the navigation stack, and the employee id in
        /// the side menu's favorite repository, then copies its StatusMessage.
        /// </summary>
        public void SetFavorite()
        {
            var objPage = Navigation.NavigationStack.LastOrDefault();
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(Title, objPage.ToString(), App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// Removes by Title and employee id, the same pair CheckFavorite looks up.
        /// </summary>
        public void RemoveFavorite()
        {
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        /// <summary>
        /// The repository reports its result through StatusMessage, which is copied into isExists
        /// for SetFavoriteImage.
        /// </summary>
        public void CheckFavorite()
        {
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Back replaces the whole MainPage with a new side menu instead of popping this page.
        /// Returning true stops the default back handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }
    }
}
