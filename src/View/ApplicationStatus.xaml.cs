/*
 * Shows an employee's applications: leave, OD, COFF, missing punch and late come/early go. They
 * are filtered by date range, status and type, and come page by page from a web service when
 * online or from a local table when offline. The filters live in a picker, two date pickers and
 * three mutually exclusive check images whose state is mirrored in boolean fields.
 * CallWebserviceForAllLeaveStatus turns these filters into a query string with a page index, fills
 * a shared observable collection and caches unseen applications in the repository. OnAppearing,
 * the search tap and pull-to-refresh reset the page index to 1 before loading, and Loadmorelist
 * advances it as the last row scrolls into view. The repository is created in OnAppearing, so
 * every load or offline read depends on that having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.ServiceLayer;
using HRMS.Controls;
using System.Collections.ObjectModel;
using HRMS.Interface;

namespace HRMS
{
    public partial class ApplicationStatus : ContentPage
    {
        /// <summary>
        /// Total record count reported by the service on the last successful response; Loadmorelist
        /// divides it by 10 to get the number of pages.
        /// </summary>
        int totalAllApplications;
        /// <summary>
        /// One-based page number sent as the "index" query parameter; 1 means the list is rebuilt,
        /// higher values append to it.
        /// </summary>
        int index = 1;
        /// <summary>
        /// Query URL of the first page, reused with only its index changed for later pages.
        /// </summary>
        string GlobalUrl = string.Empty;

        /// <summary>
        /// At most one of these is true at a time, because each tap handler clears the other two;
        /// ClearForm clears all three.
        /// </summary>
        bool IsImgRejectChecked, IsImgApproveChecked, IsImgPendingChecked;

        /// <summary>
        /// Rows bound to lstApplication; recreated for page 1 or an offline read and appended to
        /// for later pages.
        /// </summary>
        ObservableCollection<LstApplicationStatusDtl> objLstApplicationStatusDtl;
        LstApplicationStatusDtl objtempLstApplicationStatusDtl;
        /// <summary>
        /// Created in OnAppearing, so it is null until the page first appears.
        /// </summary>
        AllApplicationStatusRepository repoAllApplicationStatusRepository;

        /// <summary>
        /// Default entry: no type is preselected (index -1), so the first query sends an empty
        /// LeaveType and an empty Status.
        /// </summary>
        public ApplicationStatus()
        {
            try
            {
                InitializeComponent();

                #region Set Favorites Image
                // Must follow InitializeComponent, since it reads Title and adds a toolbar item to
                // the built page.
                AddFavoriteImage();
                #endregion

                #region "Picker Status Type"
                PckrStatusType.Items.Add(AppResources.LLeaveApplication);
                PckrStatusType.Items.Add(AppResources.LODApplication);
                PckrStatusType.Items.Add(AppResources.LCOFFApplication);
                PckrStatusType.Items.Add(AppResources.LMissingPunchApplication);
                PckrStatusType.Items.Add(AppResources.LLateComeEarlyGo);
                // Picker order matters: indices 0 to 4 map to the codes LA, OD, COFF, MP and LCEG
                // in both the online and offline queries.
                PckrStatusType.SelectedIndex = -1;
                #endregion

                #region "DateTime From To Date Picker"
                DPickerFrom.Format = "dd/MM/yyyy";
                DPickerTo.Format = "dd/MM/yyyy";
                // Neither date can be set later than the moment the page was built.
                DPickerFrom.MaximumDate = DateTime.Now;
                DPickerTo.MaximumDate = DateTime.Now;
                #endregion

                #region "Unselect after item selcted"
                // Clearing the selection right away lets the same row be tapped again and keeps no
                // highlighted row.
                lstApplication.ItemSelected += (sender, e) =>
                {
                   ((ListView)sender).SelectedItem = null;
                };
                #endregion
            }
            catch (System.Exception ex)
            {
                // Any setup failure is only logged to Log.txt as a stack trace; the page still
                // opens with whatever was built before the error.
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Entry with a preset date range, given as "dd/MM/yyyy" strings. Here the first type
        /// (leave application) is preselected, so LeaveType=LA is sent until the user changes it.
        /// </summary>
        public ApplicationStatus(string frmDate,string toDate)
        {
            InitializeComponent();

            #region Set Favorites Image
            AddFavoriteImage();
            #endregion

            #region "Picker Status Type"
            PckrStatusType.Items.Add(AppResources.LLeaveApplication);
            PckrStatusType.Items.Add(AppResources.LODApplication);
            PckrStatusType.Items.Add(AppResources.LCOFFApplication);
            PckrStatusType.Items.Add(AppResources.LMissingPunchApplication);
            PckrStatusType.Items.Add(AppResources.LLateComeEarlyGo);
            PckrStatusType.SelectedIndex = 0;
            #endregion

            #region "DateTime From To Date Picker"
            DPickerFrom.Format = "dd/MM/yyyy";
            DPickerTo.Format = "dd/MM/yyyy";
            DPickerFrom.MaximumDate = DateTime.Now;
            DPickerTo.MaximumDate = DateTime.Now;
            // An empty or null date leaves that picker at its default. A non-empty string in any
            // other format throws FormatException to the caller, because this constructor has no
            // catch.
            if(string.IsNullOrEmpty(frmDate)==false)
            {
                this.DPickerFrom.IsVisible = true;
                this.DPickerFrom.IsEnabled = true;
                this.DPickerFrom.Date = DateTime.ParseExact(frmDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (string.IsNullOrEmpty(toDate) == false)
            {
                this.DPickerTo.IsVisible = true;
                this.DPickerTo.IsEnabled = true;
                this.DPickerTo.Date = DateTime.ParseExact(toDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            #endregion
            #region "Unselect after item selcted"
            lstApplication.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            #endregion
           
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page always reloads from page 1 with the
        /// current filters.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            index = 1;
            // The repository and its table are set up here, before either branch below reads or
            // writes them.
            repoAllApplicationStatusRepository = new AllApplicationStatusRepository(App._sqlitePlatform, App._dbpath);
            repoAllApplicationStatusRepository.CreateTable();
            // Offline, the cached rows are filtered locally with the same filter values instead of
            // calling the service.
            if (App.CheckInternetConnection())
            {
                Indicatior.IsRunning = true;
                await CallWebserviceForAllLeaveStatus();
                Indicatior.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
        }



        /// <summary>
        /// Builds the query from the current filters, fetches one page and binds the results. Page
        /// 1 replaces the list and later pages append to it. Every exception is caught and logged,
        /// so callers awaiting it never see a failure.
        /// </summary>
        private async Task CallWebserviceForAllLeaveStatus()
        {
            try
            {
                #region "Check if GlobalUrl empty then save url and if not empty then no change in url"
                string url = string.Empty;
                // Status sends R, A or P for the checked image, checked in that order, or an empty
                // value for none. Dates pass through App.GetDate. The type comes from the picker
                // index, and -1 gives an empty value.
                url = ServiceURL.GetAllApplicationStatus
                    + "EmpCd=" + App.MyEmployeeId
                    + "&FromDate=" + App.GetDate(DPickerFrom.Date)
                    + "&ToDate=" + App.GetDate(DPickerTo.Date)
                    + "&Status=" + (IsImgRejectChecked == true ? "R" : IsImgApproveChecked == true ? "A" : IsImgPendingChecked == true ? "P" : "")
                    + "&LeaveType=" + (PckrStatusType.SelectedIndex == -1 ? "" : PckrStatusType.SelectedIndex == 0 ? "LA" : PckrStatusType.SelectedIndex == 1 ? "OD" : PckrStatusType.SelectedIndex == 2 ? "COFF" : PckrStatusType.SelectedIndex == 3 ? "MP" : PckrStatusType.SelectedIndex == 4 ? "LCEG" : "")
                    + "&index=" + index;

                // A first page, or no saved URL yet, stores the freshly built URL.
                if (index == 1 || GlobalUrl == string.Empty) GlobalUrl = url;
                else
                {
                    // Later pages keep the filters stored with page 1 and replace only the page
                    // number. For example, "...&LeaveType=LA&index=1" with index 3 becomes
                    // "...&LeaveType=LA&index=3", even if the user has changed the filters since.
                    int lastindex = GlobalUrl.IndexOf("index");
                    GlobalUrl = GlobalUrl.Substring(0, lastindex) + "index=" + index;
                }

                #endregion
                RootObject_LstApplicationStatusDtl appstatus;
                
                // Page 1 uses the new URL and other pages use GlobalUrl, so paging can't mix two
                // filter sets in one list.
                if (index == 1) appstatus = await GetResponseFromWebService.GetResponse<RootObject_LstApplicationStatusDtl>(url);
                else
                    appstatus = await GetResponseFromWebService.GetResponse<RootObject_LstApplicationStatusDtl>(GlobalUrl);

                if (appstatus != null)
                {
                    if (appstatus.Flag == true)
                    {
                        this.AbsMain.IsVisible = true;
                        this.NoRecordFound.IsVisible = false;
                        this.lstApplication.IsVisible = true;
                        // A new collection on page 1 drops rows from any earlier search; on later
                        // pages the new rows are added after the existing ones.
                        if (objLstApplicationStatusDtl == null || index == 1)
                            objLstApplicationStatusDtl = new ObservableCollection<LstApplicationStatusDtl>();

                        // Refreshed on each successful page, so the page limit in Loadmorelist
                        // follows the latest count from the server.
                        totalAllApplications = Convert.ToInt32(appstatus.TotalCount);
                        foreach (var iteams in appstatus.LstApplicationStatusDtl)
                        {
                            objLstApplicationStatusDtl.Add(iteams);
                            // Rows are cached only if no stored row has the same AppNo, so
                            // repeated loads don't duplicate the offline table.
                            if (repoAllApplicationStatusRepository.GetData().Exists(s => s.AppNo == iteams.AppNo) == false)
                                repoAllApplicationStatusRepository.Save(iteams);
                        }
                        // Rebinding to the same collection after appending keeps the list in step
                        // with the new page.
                        this.lstApplication.ItemsSource = objLstApplicationStatusDtl;
                    }
                    else
                    {
                        if (!appstatus.Flag)
                        {
                            this.AbsMain.IsVisible = false;
                            this.NoRecordFound.IsVisible = true;
                        }
                    }
                }
                else
                {
                    // A null response is treated as a server error: the list area is hidden and an
                    // alert is shown.
                    this.AbsMain.IsVisible = false;
                    this.NoRecordFound.IsVisible = true;
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (System.Exception ex)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles the Reject filter. ClassId holds "true" or "false" as the checked state, and the
        /// icon switches between check_sel.png and check_nor.png to match it.
        /// </summary>
        public void imgForReject_Tapped(object sender, EventArgs args)
{
            var s = sender as Image;
            if (imgForReject.ClassId == "false")
            {
                s.Source = "check_sel.png";
                s.ClassId = "true";
                IsImgRejectChecked = true;
                // Checking Reject unchecks Approve and Pending, so the query carries a single
                // status.
                if (imgForApprove.ClassId == "true")
                {
                    imgForApprove.Source = "check_nor.png";
                    imgForApprove.ClassId = "false";
                    IsImgApproveChecked = false;
                }
                if (this.imgForPending.ClassId == "true")
                {
                    imgForPending.Source = "check_nor.png";
                    imgForPending.ClassId = "false";
                    IsImgPendingChecked = false;
                }

            }
            else
            {
                s.Source = "check_nor.png";
                s.ClassId = "false";
                IsImgRejectChecked = false;
            }
        }
        /// <summary>
        /// Same toggle as Reject, for Approve; checking it clears Reject and Pending.
        /// </summary>
        public void imgForApprove_Tapped(object sender, EventArgs args)//approve
        {
            var s = sender as Image;
            if (imgForApprove.ClassId == "false")
            {
                s.Source = "check_sel.png";
                s.ClassId = "true";
                IsImgApproveChecked = true;
                if (imgForReject.ClassId == "true")
                {
                    imgForReject.Source = "check_nor.png";
                    imgForReject.ClassId = "false";
                    IsImgRejectChecked = false;
                }
                if (this.imgForPending.ClassId == "true")
                {
                    imgForPending.Source = "check_nor.png";
                    imgForPending.ClassId = "false";
                    IsImgPendingChecked = false;
                }

            }
            else
            {
                s.Source = "check_nor.png";
                s.ClassId = "false";
                IsImgApproveChecked = false;
            }
        }

        /// <summary>
        /// Same toggle for Pending; checking it clears Reject and Approve.
        /// </summary>
        public void imgForPending_Tapped(object sender, EventArgs args)//pending
        {
            var s = sender as Image;
            if (imgForPending.ClassId == "false")
            {
                s.Source = "check_sel.png";
                s.ClassId = "true";
                IsImgPendingChecked = true;
                if (imgForReject.ClassId == "true")
                {
                    imgForReject.Source = "check_nor.png";
                    imgForReject.ClassId = "false";
                    IsImgRejectChecked = false;
                }
                if (imgForApprove.ClassId == "true")
                {
                    imgForApprove.Source = "check_nor.png";
                    imgForApprove.ClassId = "false";
                    IsImgApproveChecked = false;
                }
            }
            else
            {
                s.Source = "check_nor.png";
                s.ClassId = "false";
                IsImgPendingChecked = false;
            }
        }

        /// <summary>
        /// Search button: restarts from page 1 so the new filters replace the list and GlobalUrl is
        /// rebuilt from them.
        /// </summary>
        private async void SearchTap(object sender, EventArgs e)
        {
            if (App.CheckInternetConnection())
            {
                index = 1;
                Indicatior.IsRunning = true;
                await CallWebserviceForAllLeaveStatus();
                Indicatior.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
        }
        /// <summary>
        /// Resets the status images and the type picker to "no filter", leaving both dates
        /// unchanged.
        /// </summary>
        private void ClearForm()
        {
            imgForReject.Source = "check_nor.png";
            imgForReject.ClassId = "false";
            IsImgRejectChecked = false;
            imgForPending.Source = "check_nor.png";
            imgForPending.ClassId = "false";
            IsImgPendingChecked = false;
            imgForApprove.Source = "check_nor.png";
            imgForApprove.ClassId = "false";
            IsImgApproveChecked = false;
            PckrStatusType.SelectedIndex = -1;
        }

        /// <summary>
        /// Pull-to-refresh: clears the status and type filters and reloads page 1 for the current
        /// dates.
        /// </summary>
        private async void LstPulled(object sender, EventArgs e)
        {
            // Pull-to-refresh stays disabled until the load ends, so a second pull can't start an
            // overlapping load.
            lstApplication.IsPullToRefreshEnabled = false;
            ClearForm();
            index = 1;
            if (App.CheckInternetConnection())
            {
                Indicatior.IsRunning = true;
                await CallWebserviceForAllLeaveStatus();
                Indicatior.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
            // The refresh spinner is stopped only after the online or offline load has finished.
            lstApplication.IsRefreshing = false;
            lstApplication.IsPullToRefreshEnabled = true;
        }

        /// <summary>
        /// Loads the next page when the last row of the bound list becomes visible, and stops after
        /// the last page.
        /// </summary>
        private async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (totalAllApplications != 0)
                {
                    

                    // Pages hold 10 rows. For example, 25 applications give ceiling(2.5) = 3
                    // pages.
                    decimal val = System.Math.Ceiling((decimal)totalAllApplications / 10);
                    
                    // Only the appearance of the current last row triggers a fetch, not earlier
                    // rows coming back into view.
                    if (index <= val && objLstApplicationStatusDtl != null && e.Item != null && e.Item == objLstApplicationStatusDtl[objLstApplicationStatusDtl.Count - 1])
                    {
                        index++;
                        // With 3 pages, index goes 1→2 and 2→3, each fetching. At 3 it becomes 4
                        // and no fetch is made; after that the outer check fails until a reset
                        // sets index back to 1.
                        if (index <= val)
                        {                            
                            if (App.CheckInternetConnection())
                            {
                                Indicatior.IsRunning = true;
                                await CallWebserviceForAllLeaveStatus();
                                Indicatior.IsRunning = false;
                            }
                            else
                                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the user is told the service is not responding and the stack trace is
                // logged.
                if (ex != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Offline path: reads the cached applications, filters them with the current controls
        /// through GetFilterData, and binds copies of the matching rows to the list.
        /// </summary>
        private void GetDataFromLocalDB()
        {
            try
            {
                List<AllApplicationStatus> tableObjLastestPunch = repoAllApplicationStatusRepository.GetData();
                if (tableObjLastestPunch != null)
                {
                    // The list is rebuilt from scratch, so rows from an earlier online load are
                    // replaced.
                    objLstApplicationStatusDtl = new ObservableCollection<LstApplicationStatusDtl>();
                    List<AllApplicationStatus> objRCoffSumOfoffline = new List<AllApplicationStatus>();
                    if (tableObjLastestPunch.Count > 0)
                    {
                        AbsMain.IsVisible = true;
                        NoRecordFound.IsVisible = false;
                        lstApplication.IsVisible = true;
                        // Dates are formatted with App.GetDate_ForOffline for the local query,
                        // separately from App.GetDate used for the service URL.
                        string d1 = App.GetDate_ForOffline(this.DPickerFrom.Date);
                        string d2 = App.GetDate_ForOffline(this.DPickerTo.Date);
                        // The local filter uses full status words, whereas the service query uses
                        // single letters; the type codes are the same in both.
                        string R = IsImgRejectChecked == true ? "Rejected" : IsImgApproveChecked == true ? "Approved" : IsImgPendingChecked == true ? "Pending" : string.Empty;
                        string Type = (PckrStatusType.SelectedIndex == -1 ? string.Empty : PckrStatusType.SelectedIndex == 0 ? "LA" : PckrStatusType.SelectedIndex == 1 ? "OD" : PckrStatusType.SelectedIndex == 2 ? "COFF" : PckrStatusType.SelectedIndex == 3 ? "MP" : PckrStatusType.SelectedIndex == 4 ? "LCEG" : string.Empty);
                        objRCoffSumOfoffline = repoAllApplicationStatusRepository.GetFilterData(d1, d2, R, Type);
                        if (objRCoffSumOfoffline.Count > 0)
                        {
                            for (int i = 0; i < objRCoffSumOfoffline.Count; i++)
                            {
                                // Each stored row is copied field by field into a new list item.
                                // AppNo is not among the copied fields.
                                objtempLstApplicationStatusDtl = new LstApplicationStatusDtl();
                                objtempLstApplicationStatusDtl.AppDate = objRCoffSumOfoffline[i].AppDate;
                                objtempLstApplicationStatusDtl.ApplicationFor = objRCoffSumOfoffline[i].ApplicationFor;
                                objtempLstApplicationStatusDtl.AttnDate = objRCoffSumOfoffline[i].AttnDate;
                                objtempLstApplicationStatusDtl.FromDate = objRCoffSumOfoffline[i].FromDate;
                                objtempLstApplicationStatusDtl.Leave = objRCoffSumOfoffline[i].Leave;
                                objtempLstApplicationStatusDtl.NoOfDays = objRCoffSumOfoffline[i].NoOfDays;
                                objtempLstApplicationStatusDtl.NoofCoff = objRCoffSumOfoffline[i].NoofCoff;
                                objtempLstApplicationStatusDtl.PunchTime = objRCoffSumOfoffline[i].PunchTime;
                                objtempLstApplicationStatusDtl.Reason = objRCoffSumOfoffline[i].Reason;
                                objtempLstApplicationStatusDtl.Status = objRCoffSumOfoffline[i].Status;
                                objtempLstApplicationStatusDtl.ToDate = objRCoffSumOfoffline[i].ToDate;
                                objtempLstApplicationStatusDtl.Type = objRCoffSumOfoffline[i].Type;
                                objtempLstApplicationStatusDtl.TypeName = objRCoffSumOfoffline[i].TypeName;
                                objLstApplicationStatusDtl.Add(objtempLstApplicationStatusDtl);
                            }
                            this.lstApplication.ItemsSource = objLstApplicationStatusDtl;
                        }
                        else
                        {
                            // A cache with rows but no matches for the filters shows the no-record
                            // message.
                            this.lstApplication.IsVisible = false;
                            this.NoRecordFound.IsVisible = true;
                        }
                    }
                    else
                    {
                        this.lstApplication.IsVisible = false;
                        this.NoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    this.lstApplication.IsVisible = false;
                    this.NoRecordFound.IsVisible = true;
                }
            }
            catch (System.Exception ex)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }
        #region Favorites Part

        /// <summary>
        /// Holds the favorite repository's StatusMessage after CheckFavorite; "1" means this page
        /// is already a favorite.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";

        /// <summary>
        /// Adds the favorite toolbar item. Its icon shows whether this page's Title is saved for
        /// the current employee, and a click toggles that state.
        /// </summary>
        private void AddFavoriteImage()
        {
            isExists = String.Empty;
            CheckFavorite();
            ToolbarItem tbi=null;
           // The constructor's click action is empty; the toggle is handled by the Clicked handler
           // attached below.
           tbi = new ToolbarItem("", "favourite_normal.png", () => {
            }, 0, 0);
                this.ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
                    {
                        // Compares the icon's file name, so the hover icon means "is a favorite"
                        // and a click removes it.
                        if ((string)tbi.Icon == "favourite_normal.png")
                        {
                            tbi.Icon =
                            new FileImageSource {
                                File = "favourite_hover.png"
                            };
                            SetFavorite();
                            HelperToast.ShortMessage(Title + " added to favorite.");
                        }
                        else
                        {
                            tbi.Icon =
                            new FileImageSource {
                                File = "favourite_normal.png"
                            };
                            RemoveFavorite();
                            HelperToast.ShortMessage(Title + " removed from favorite.");
                        }
                    };
        }

        /// <summary>
        /// Picks the hover icon when isExists is "1" and the normal icon otherwise.
        /// </summary>
        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
            {
                tbi.Icon =
                    new FileImageSource
                    {
                        File = "favourite_hover.png"
                    };
            }
            else
            {
                tbi.Icon =
                    new FileImageSource
                    {
                        File = "favourite_normal.png"
                    };
            }
        }

        /// <summary>
        /// Saves this page as a favorite under its Title and the current employee, together with
        /// the ToString() text of the top page on the navigation stack.
        /// </summary>
        public void SetFavorite()
        {
            // Null if the navigation stack is empty, in which case the ToString() call below
            // throws.
            Page currentPage = Navigation.NavigationStack.LastOrDefault();

            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(Title, currentPage.ToString(), App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            // Removes by Title and employee, so it depends on Title matching the value used when
            // the favorite was added.
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Asks the repository whether this Title is a favorite for the current employee and keeps
        /// the answer from StatusMessage in isExists.
        /// </summary>
        public void CheckFavorite()
        {
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        #endregion
    }
}
