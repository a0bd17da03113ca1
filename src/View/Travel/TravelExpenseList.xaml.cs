/*
 * Shows the signed-in employee's travel applications in a paged, filterable list and lets each row
 * open a form or summary page. When App.CheckInternetConnection returns true,
 * GetTravelApplicationList builds a query from the date pickers, application number and checkbox
 * flags, fetches one page, merges it into objLstSbFindMode and copies new rows into a local table.
 * When the check fails, GetDataFromLocalDB filters that table instead. The index field carries the
 * page number between searches, pull-to-refresh and Loadmorelist, and every filter or search
 * action resets it to 1. A toolbar star adds or removes the page as a favorite through
 * SideMenu.repoFavorite.
 */
using System;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Net;
using HRMS.Controls;
using System.Collections.Generic;
using System.Linq;
using HRMS.Interface;
using HRMS.MenuController;
using System.Globalization;

namespace HRMS
{
    public partial class TravelExpenseList : ContentPage
    {
        /// <summary>
        /// Collection bound to lst; later pages are merged into it, and the tap handlers look rows
        /// up in it by ClassId.
        /// </summary>
        ObservableCollection<SbFindMode> objLstSbFindMode;
        /// <summary>
        /// Scratch row reused by GetDataFromLocalDB; each loop pass assigns a new instance before
        /// it is added.
        /// </summary>
        SbFindMode objSbFindMode;
        /// <summary>
        /// The four checkbox flags are read when a query is built; the tap handlers keep
        /// Pending/Approval and Applied/NotApplied mutually exclusive.
        /// </summary>
        bool IsImgPendingChecked;
        bool IsImgApprovalChecked;
        bool IsImgAppliedChecked;
        bool IsImgNotAppliedChecked;
        /// <summary>
        /// One-based page number sent as the index query parameter; Loadmorelist increments it and
        /// the other entry points reset it to 1.
        /// </summary>
        int index = 1;
        /// <summary>
        /// Server-reported total row count; Loadmorelist treats pages as 10 rows each, and a value
        /// of 0 disables loading more.
        /// </summary>
        int totalItems = 0;
        /// <summary>
        /// Holds the URL of the most recent online request.
        /// </summary>
        string GlobleURL = string.Empty;

        /// <summary>
        /// Static, so it is replaced each time a page instance is constructed.
        /// </summary>
        public static TravelExpenseListRepository repoTravelExpenseListRepository { get; private set; }

        /// <summary>
        /// Set from the favorite repository's StatusMessage; "1" means this page is already a
        /// favorite.
        /// </summary>
        string isExists = "";
        /// <summary>
        /// Receives StatusMessage after the last add or remove of a favorite.
        /// </summary>
        string favoriteStatus = "";
        public TravelExpenseList()
        {
            // CheckFavorite and the toolbar icon only need Title once InitializeComponent has run,
            // so the favorite button is built after it.
            this.InitializeComponent();
            AddFavoriteImage();
            NavigationPage.SetBackButtonTitle(this, "");
            repoTravelExpenseListRepository = new TravelExpenseListRepository(App._sqlitePlatform, App._dbpath);
            // Clears each selection right away so no row stays highlighted; rows react through
            // their image taps instead.
            lst.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Resets to the first page on every appearance, so returning from a pushed form
            // rebuilds the list from page 1.
            index = 1;
            if (App.CheckInternetConnection())
            {
                DisableAllControls(false);
                await GetTravelApplicationList();
                // The display format is set after the first fetch; the query text comes from
                // App.GetDate, not from this format.
                DPickerFrom.Format = "dd/MM/yyyy";
                DPickerTo.Format = "dd/MM/yyyy";
                DisableAllControls(true);
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
        }
        /// <summary>
        /// Fetches page index with the current filters and merges it into objLstSbFindMode, sorted
        /// by travel start date. For example, with IsImgApprovalChecked and IsImgNotAppliedChecked
        /// set, the query carries IsApproved=A and IsExpenseApplied=N. Only WebException is caught
        /// here; other exceptions reach the caller.
        /// </summary>
        private async Task GetTravelApplicationList()
        {
            try
            {
                string URL = string.Empty;
                // Approval takes precedence over Pending, though the tap handlers never leave both
                // set; when neither is checked the parameter is empty, so no approval filter is
                // sent.
                string ApprovalStatus = IsImgApprovalChecked ? "A" : (IsImgPendingChecked ? "P" : "");
                string ExpenseApplied = IsImgAppliedChecked ? "Y" : (IsImgNotAppliedChecked ? "N" : "");

                // An inverted range shows an alert and clears the text and checkbox filters, but
                // the dates are kept and no request is sent.
                if (DPickerFrom.Date > DPickerTo.Date)
                {
                    await DisplayAlert(AppResources.LMessage, "To Date should be greater than the From Date", "OK");
                    ClearForm();
                    return;
                }


                // The parameters are appended directly after GetAllTravelDetailsList with no added
                // separator, and the values are concatenated without URL encoding.
                URL = ServiceURL.GetAllTravelDetailsList
                    + "Emp_Cd=" + App.MyEmployeeId
                    + "&FromDate=" + App.GetDate(DPickerFrom.Date)
                    + "&ToDate=" + App.GetDate(DPickerTo.Date)
                    + "&AppNo=" + (!string.IsNullOrEmpty(txtAppNo.Text) ? txtAppNo.Text : string.Empty)
                    + "&IsApproved=" + ApprovalStatus
                    + "&IsExpenseApplied=" + ExpenseApplied
                    + "&index=" + index;
                GlobleURL = URL;


                RootObjectTravelFindAppList sbFindMode = await ServiceLayer.GetResponseFromWebService.GetResponse<RootObjectTravelFindAppList>(GlobleURL);
                if (sbFindMode != null)
                {
                    // A false Flag is treated as "no records" and hides the list, leaving the
                    // collection as it was.
                    if (sbFindMode.Flag)
                    {
                        // Runs before any Save in the loop below so that the table is in place for
                        // local storage.
                        repoTravelExpenseListRepository.CreateTable();
                        lst.IsVisible = true;
                        NoRecordFound.IsVisible = false;

                        // Page 1 starts a new collection, while later pages add to the existing
                        // one, which makes load-more append.
                        if (objLstSbFindMode == null || index == 1)
                        {
                            objLstSbFindMode = new ObservableCollection<SbFindMode>();
                        }

                        // Rows with no TravelExpenseApplicationID get the edit image, and rows
                        // that have one get the summary image. Both branches append the rupee
                        // sign, skip ApplicationIDs already in the list, and store rows not yet in
                        // the local table.
                        foreach (SbFindMode items in sbFindMode.SbFindMode)
                        {
                            if (string.IsNullOrEmpty(items.TravelExpenseApplicationID))
                            {
                                items.EditImgVisibility = true;
                                items.SummaryImgVisibility = false;
                                items.GrandTotal = items.GrandTotal + " ₹";
                                if (!objLstSbFindMode.Any(s => s.ApplicationID == items.ApplicationID))
                                {
                                    objLstSbFindMode.Add(items);
                                }
                                // GetData reloads the whole table for every row, so the duplicate
                                // check always sees the rows saved earlier in this loop.
                                if (!repoTravelExpenseListRepository.GetData().Exists(s => s.ApplicationID == items.ApplicationID))
                                {
                                    repoTravelExpenseListRepository.Save(items);
                                }
                            }
                            else
                            {
                                items.EditImgVisibility = false;
                                items.SummaryImgVisibility = true;
                                items.GrandTotal = items.GrandTotal + " ₹";
                                if (!objLstSbFindMode.Any(s => s.ApplicationID == items.ApplicationID))
                                {
                                    objLstSbFindMode.Add(items);
                                }
                                if (!repoTravelExpenseListRepository.GetData().Exists(s => s.ApplicationID == items.ApplicationID))
                                {
                                    repoTravelExpenseListRepository.Save(items);
                                }
                            }
                        }

                        // Convert.ToInt32 accepts a numeric string or null (giving 0) and throws
                        // on any other text.
                        totalItems = Convert.ToInt32(sbFindMode.TotalCount);

                        // The merged list is rebuilt in descending TravelFromDate order.
                        // ParseExact needs exact dd/MM/yyyy text, so for example "05/03/2024"
                        // becomes 5 March. Any other format throws FormatException, which this
                        // method does not catch.
                        objLstSbFindMode = new ObservableCollection<SbFindMode>(objLstSbFindMode.OrderByDescending(i => DateTime.ParseExact(i.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture)));

                        // Assigns the new collection so the ListView shows the re-sorted order
                        // rather than the old instance.
                        lst.ItemsSource = objLstSbFindMode;
                    }
                    else
                    {
                        lst.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
                ApprovalStatus = null;
                ExpenseApplied = null;

            }
            catch (WebException NetEx)
            {
                // Network failures produce an alert and a stack-trace entry in Log.txt through the
                // platform ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", NetEx.StackTrace);
                NetEx = null;
            }
        }
        /// <summary>
        /// Pull-to-refresh clears every filter except the dates and reloads page 1. While the
        /// reload runs, further pulls are disabled.
        /// </summary>
        private async void LstPulled(object sender, EventArgs e)
        {
            lst.IsPullToRefreshEnabled = false;
            ClearForm();
            index = 1;
            if (App.CheckInternetConnection())
            {
                DisableAllControls(false);
                await GetTravelApplicationList();
                DisableAllControls(true);
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
            // Stops the refresh spinner and then lets pulls start again.
            lst.IsRefreshing = false;
            lst.IsPullToRefreshEnabled = true;
        }
        /// <summary>
        /// Runs as each row appears and fetches the next page only when the last row shows and
        /// pages remain. For example, with totalItems = 25 there are ceil(25/10) = 3 pages. At
        /// index 2, seeing the last row raises index to 3 and fetches it. At index 3, index becomes
        /// 4 and nothing is fetched. After that the outer check fails.
        /// </summary>
        private async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (totalItems != 0)
                    if (index <= (Math.Ceiling(Convert.ToDecimal(totalItems) / 10)) && objLstSbFindMode != null && e.Item != null && e.Item == objLstSbFindMode[objLstSbFindMode.Count - 1])
                    {
                        // The index is raised before the second bound check, so the last page ends
                        // with index one past the page count. Offline it still advances even
                        // though nothing is loaded.
                        index = index + 1;
                        if (index <= (Math.Ceiling(Convert.ToDecimal(totalItems) / 10)))
                        {
                            if (App.CheckInternetConnection())
                            {
                                DisableAllControls(false);
                                await GetTravelApplicationList();
                                DisableAllControls(true);
                            }
                            else
                            {
                                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                            }
                        }
                    }

            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }
        /// <summary>
        /// Offline path: filters the local table by the same controls and shows the result,
        /// unsorted and unpaged, with each TravelFindMode copied field by field into an SbFindMode
        /// for binding.
        /// </summary>
        private void GetDataFromLocalDB()
        {
            try
            {
                List<TableAttributes.TravelFindMode> TravelFindData = repoTravelExpenseListRepository.GetData();
                if (TravelFindData != null)
                {
                    objLstSbFindMode = new ObservableCollection<SbFindMode>();
                    var objLstTravelFindMode = new List<TableAttributes.TravelFindMode>();
                    if (TravelFindData.Count > 0)
                    {
                        // The alert is shown without awaiting it and the form is cleared. The list
                        // is left empty but keeps its current visibility.
                        if (DPickerFrom.Date > DPickerTo.Date)
                        {
                            DisplayAlert(AppResources.LMessage, "To Date should be greater than the From Date", "OK");
                            ClearForm();
                        }
                        else
                        {
                            // GetDate_ForOffline is used here instead of GetDate so the date text
                            // matches the format passed to the local filter.
                            string FromDate = App.GetDate_ForOffline(DPickerFrom.Date);
                            string ToDate = App.GetDate_ForOffline(DPickerTo.Date);
                            string AppNo = !string.IsNullOrEmpty(txtAppNo.Text) ? txtAppNo.Text : string.Empty;
                            // Offline filtering passes the words "Already Approved" and "Pending"
                            // rather than the A/P codes sent to the server.
                            string ApprovalStatus = IsImgApprovalChecked ? "Already Approved" : (IsImgPendingChecked ? "Pending" : "");
                            string ExpenseApplied = IsImgAppliedChecked ? "Y" : (IsImgNotAppliedChecked ? "N" : "");

                            objLstTravelFindMode = repoTravelExpenseListRepository.GetFilterData(FromDate, ToDate, AppNo, ExpenseApplied, ApprovalStatus);

                            if (objLstTravelFindMode.Count > 0)
                            {
                                NoRecordFound.IsVisible = false;
                                lst.IsVisible = true;
                                for (int i = 0; i < objLstTravelFindMode.Count; i++)
                                {
                                    objSbFindMode = new SbFindMode();
                                    objSbFindMode.Address = objLstTravelFindMode[i].Address;
                                    objSbFindMode.ApplicationID = objLstTravelFindMode[i].ApplicationID;
                                    objSbFindMode.ApprovalStatus = objLstTravelFindMode[i].ApprovalStatus;
                                    objSbFindMode.BudgetAmount = objLstTravelFindMode[i].BudgetAmount;
                                    objSbFindMode.City = objLstTravelFindMode[i].City;
                                    objSbFindMode.CityId = objLstTravelFindMode[i].CityId;
                                    objSbFindMode.Country = objLstTravelFindMode[i].Country;
                                    objSbFindMode.CountryID = objLstTravelFindMode[i].CountryID;
                                    objSbFindMode.CurrencyCode = objLstTravelFindMode[i].CurrencyCode;
                                    objSbFindMode.EmpGrade = objLstTravelFindMode[i].EmpGrade;
                                    objSbFindMode.Emp_Nm = objLstTravelFindMode[i].Emp_Nm;
                                    objSbFindMode.Emp_Cd = objLstTravelFindMode[i].Emp_Cd;
                                    objSbFindMode.GrandTotal = objLstTravelFindMode[i].GrandTotal;
                                    objSbFindMode.Last_Update = objLstTravelFindMode[i].Last_Update;
                                    objSbFindMode.Remarks = objLstTravelFindMode[i].Remarks;
                                    objSbFindMode.State = objLstTravelFindMode[i].State;
                                    objSbFindMode.StateId = objLstTravelFindMode[i].StateId;
                                    objSbFindMode.TravelAppDate = objLstTravelFindMode[i].TravelAppDate;
                                    objSbFindMode.TravelAppId = objLstTravelFindMode[i].TravelAppId;
                                    objSbFindMode.TravelExpenseApplicationID = objLstTravelFindMode[i].TravelExpenseApplicationID;
                                    objSbFindMode.TravelFromDate = objLstTravelFindMode[i].TravelFromDate;
                                    objSbFindMode.TravelPurpose = objLstTravelFindMode[i].TravelPurpose;
                                    objSbFindMode.TravelPurposeId = objLstTravelFindMode[i].TravelPurposeId;
                                    objSbFindMode.TravelToDate = objLstTravelFindMode[i].TravelToDate;
                                    objSbFindMode.TravelTypeId = objLstTravelFindMode[i].TravelTypeId;
                                    objSbFindMode.TravelTypeNm = objLstTravelFindMode[i].TravelTypeNm;
                                    // The image visibilities come from the stored row, because the
                                    // online path set them before saving.
                                    objSbFindMode.EditImgVisibility = objLstTravelFindMode[i].EditImgVisibility;
                                    objSbFindMode.SummaryImgVisibility = objLstTravelFindMode[i].SummaryImgVisibility;
                                    objLstSbFindMode.Add(objSbFindMode);
                                }
                                lst.ItemsSource = objLstSbFindMode;
                            }
                            else
                            {
                                lst.IsVisible = false;
                                NoRecordFound.IsVisible = true;
                            }
                        }
                    }
                    else
                    {
                        lst.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    lst.IsVisible = false;
                    NoRecordFound.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // The stack trace is logged and nothing is shown to the user. The save task is not
                // awaited.
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Each row image's ClassId holds the row's ApplicationID. The page is pushed only when the
        /// top of the stack is not already TravelExpenseForm, which stops a fast double tap from
        /// pushing it twice.
        /// </summary>
        public async void Add_img_Tapped(object sender, EventArgs args)
        {
            Image img = (sender as Image);
            string objClassId = ((Image)img).ClassId;
            if (App.CheckInternetConnection())
            {
                if ((Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]).GetType() != typeof(TravelExpenseForm))
                {
                    // FirstOrDefault plus the null check means a ClassId matching no loaded row
                    // does nothing.
                    SbFindMode TravelAppFind = objLstSbFindMode.Where(x => x.ApplicationID == objClassId).FirstOrDefault();
                    if (TravelAppFind != null)
                    {
                        await Navigation.PushAsync(new TravelExpenseForm(TravelAppFind));
                    }
                }
            }
            else
            {
                HelperToast.LongMessage(AppResources.LOfflineMessage);
            }
        }

        /// <summary>
        /// Uses the same ApplicationID lookup and top-of-stack guard as Add_img_Tapped, but opens
        /// TravelApplicationForm.
        /// </summary>
        public async void Update_img_Tapped(object sender, EventArgs args)
        {
            Image img = (sender as Image);
            string objClassId = ((Image)img).ClassId;
            if (App.CheckInternetConnection())
            {
                if ((Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]).GetType() != typeof(TravelApplicationForm))
                {
                    // First throws InvalidOperationException when no row matches, so the null
                    // check after it never sees a miss.
                    SbFindMode TravelAppFind = objLstSbFindMode.First(x => x.ApplicationID == objClassId);
                    if (TravelAppFind != null)
                    {
                        await Navigation.PushAsync(new TravelApplicationForm(TravelAppFind));
                    }
                }
            }
            else
            {
                HelperToast.LongMessage(AppResources.LOfflineMessage);
            }
        }

        /// <summary>
        /// The summary image's ClassId carries TravelExpenseApplicationID rather than
        /// ApplicationID, and that id is passed on to TravelApplicationSummary.
        /// </summary>
        public async void Summary_img_Tapped(object sender, EventArgs args)
        {
            Image img = (sender as Image);
            string objClassId = ((Image)img).ClassId;
            if (App.CheckInternetConnection())
            {
                if ((Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]).GetType() != typeof(TravelApplicationSummary))
                {
                    SbFindMode TravelAppFind = objLstSbFindMode.First(x => x.TravelExpenseApplicationID == objClassId);
                    if (TravelAppFind != null)
                    {
                        await Navigation.PushAsync(new TravelApplicationSummary(TravelAppFind.TravelExpenseApplicationID));
                    }
                }
            }
            else
            {
                HelperToast.LongMessage(AppResources.LOfflineMessage);
            }
        }

        /// <summary>
        /// Each checkbox's state is the string "true" or "false" kept in ClassId, and the image
        /// swaps between check_sel.png and check_nor.png. Checking Pending clears Approval. Every
        /// toggle resets index, so the next search starts at page 1.
        /// </summary>
        public void imgForPending_Tapped(object sender, EventArgs args)
        {
            index = 1;
            Image I1 = sender as Image;
            if (imgForPending.ClassId == "false")
            {
                I1.Source = "check_sel.png";
                I1.ClassId = "true";
                IsImgPendingChecked = true;

                if (imgForApproval.ClassId == "true")
                {
                    imgForApproval.Source = "check_nor.png";
                    imgForApproval.ClassId = "false";
                    IsImgApprovalChecked = false;
                }
            }
            else
            {
                I1.Source = "check_nor.png";
                I1.ClassId = "false";
                IsImgPendingChecked = false;
            }
        }

        /// <summary>
        /// Mirror of imgForPending_Tapped: checking Approval clears Pending.
        /// </summary>
        public void imgForApproval_Tapped(object sender, EventArgs args)
        {
            index = 1;
            Image I1 = sender as Image;
            if (imgForApproval.ClassId == "false")
            {
                I1.Source = "check_sel.png";
                I1.ClassId = "true";
                IsImgApprovalChecked = true;

                if (imgForPending.ClassId == "true")
                {
                    imgForPending.Source = "check_nor.png";
                    imgForPending.ClassId = "false";
                    IsImgPendingChecked = false;
                }
            }
            else
            {
                I1.Source = "check_nor.png";
                I1.ClassId = "false";
                IsImgApprovalChecked = false;
            }
        }

        /// <summary>
        /// Checking Applied clears NotApplied, so the query's IsExpenseApplied is Y, N or empty.
        /// </summary>
        public void imgForApplied_Tapped(object sender, EventArgs args)
        {
            index = 1;
            Image I1 = sender as Image;
            if (imgForApplied.ClassId == "false")
            {
                I1.Source = "check_sel.png";
                I1.ClassId = "true";
                IsImgAppliedChecked = true;

                if (imgForNotApplied.ClassId == "true")
                {
                    imgForNotApplied.Source = "check_nor.png";
                    imgForNotApplied.ClassId = "false";
                    IsImgNotAppliedChecked = false;
                }
            }
            else
            {
                I1.Source = "check_nor.png";
                I1.ClassId = "false";
                IsImgAppliedChecked = false;
            }
        }

        /// <summary>
        /// Mirror of imgForApplied_Tapped: checking NotApplied clears Applied.
        /// </summary>
        public void imgForNotApplied_Tapped(object sender, EventArgs args)
        {
            index = 1;
            Image I1 = sender as Image;
            if (imgForNotApplied.ClassId == "false")
            {
                I1.Source = "check_sel.png";
                I1.ClassId = "true";
                IsImgNotAppliedChecked = true;

                if (imgForApplied.ClassId == "true")
                {
                    imgForApplied.Source = "check_nor.png";
                    imgForApplied.ClassId = "false";
                    IsImgAppliedChecked = false;
                }
            }
            else
            {
                I1.Source = "check_nor.png";
                I1.ClassId = "false";
                IsImgNotAppliedChecked = false;
            }
        }

        /// <summary>
        /// Hides the keyboard first so the activity indicator and results are visible. Online
        /// searches restart at page 1; offline ones filter the local table.
        /// </summary>
        private async void SearchClicked(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            if (App.CheckInternetConnection())
            {
                index = 1;
                DisableAllControls(false);
                await GetTravelApplicationList();
                DisableAllControls(true);
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
        }
        /// <summary>
        /// Only the activity indicator changes: false starts it and true stops it. No controls are
        /// actually disabled.
        /// </summary>
        private void DisableAllControls(bool flag)
        {
            Indicatior_List.IsRunning = !flag;
        }
        /// <summary>
        /// Resets the application number and all four checkboxes, keeping ClassId text and the bool
        /// flags in step. The date pickers are left as they are.
        /// </summary>
        private void ClearForm()
        {
            txtAppNo.Text = string.Empty;
            imgForPending.Source = "check_nor.png";
            imgForPending.ClassId = "false";
            imgForApproval.Source = "check_nor.png";
            imgForApproval.ClassId = "false";
            imgForApplied.Source = "check_nor.png";
            imgForApplied.ClassId = "false";
            imgForNotApplied.Source = "check_nor.png";
            imgForNotApplied.ClassId = "false";
            IsImgPendingChecked = false;
            IsImgApprovalChecked = false;
            IsImgAppliedChecked = false;
            IsImgNotAppliedChecked = false;
        }

        /// <summary>
        /// Replaces the whole main page with the side menu instead of popping. Returning true
        /// consumes the hardware back press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }

        /// <summary>
        /// CheckFavorite must run before SetFavoriteImage so isExists holds the stored state. After
        /// that, the icon file name acts as the toggle's state: normal means not a favorite and
        /// hover means it is.
        /// </summary>
        void AddFavoriteImage()
        {
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            // The constructor's action is empty; the real work is done by the Clicked handler
            // attached below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {}, 0, 0);
            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {
                // The icon is switched before the repository call, so the toast and icon do not
                // depend on whether saving succeeds.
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
        void SetFavoriteImage(ToolbarItem tbi)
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
            // The top page's ToString() is stored as the favorite's page identifier together with
            // Title and the employee id.
            var page = Navigation.NavigationStack.LastOrDefault();
            // The returned task is not awaited, so StatusMessage is read right after the call
            // starts.
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        public void CheckFavorite()
        {
            // The call's result is not used directly; the answer is taken from StatusMessage
            // afterwards, and SetFavoriteImage compares it with "1".
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }
    }
}
