/*
 * Lists the travel applications of the employee in App.MyEmployeeId, filtered by date range and
 * application number. Online, it fetches them page by page from a web service with
 * IsExpenseApplied=N, and it reads them from a local SQLite cache when offline. OnAppearing,
 * search and pull-to-refresh reset the page index to 1 and call GetTravelApplicationList_1.
 * Loadmorelist raises the index when the last row scrolls into view. Online rows are merged into
 * objLstSbFindMode, cached, sorted and bound to the list, while GetDataFromLocalDB rebuilds that
 * collection from filtered cached rows. Tapping a row's image opens TravelApplicationForm, and a
 * toolbar item toggles this page as a favorite.
 */
using HRMS.CustomControl;
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Controls;
using HRMS.MenuController;
using System.Globalization;

namespace HRMS
{
    public partial class EditTravelApplication : ContentPage
    {
        /// <summary>
        /// Created in the constructor, so each new instance of this page replaces the shared
        /// repository with one bound to App._sqlitePlatform and App._dbpath.
        /// </summary>
        public static TravelApplicationListRepository repoTravelApplicationListRepository { get; private set; }

        /// <summary>
        /// Rows currently bound to the list, shared by the online and offline loaders and searched
        /// by Update_img_Tapped and Loadmorelist; it is replaced by a new collection, not cleared,
        /// when results are reloaded or sorted.
        /// </summary>
        ObservableCollection<SbFindMode> objLstSbFindMode;
        SbFindMode objSbFindMode;
        /// <summary>
        /// Server-side TotalCount of matching applications, used by Loadmorelist to work out how
        /// many pages exist; it stays 0 until an online load succeeds.
        /// </summary>
        int totalItems;

        string isExists = "";
        string favoriteStatus = "";
        /// <summary>
        /// Request built for page 1, reused for later pages with only the index part rewritten.
        /// </summary>
        string GlobalUrl = string.Empty;
        /// <summary>
        /// One-based page number sent as the index query parameter.
        /// </summary>
        int index = 1;
        string url = String.Empty;

        public EditTravelApplication()
        {
            InitializeComponent();

            //Add Favoite Image
            AddFavoriteImage();

            index = 1;

            // *** To clear the text ***

            NavigationPage.SetBackButtonTitle(this, "");

            // Opens the travel application cache before any load runs, because the online path
            // saves into it and the offline path reads from it.
            repoTravelApplicationListRepository = new TravelApplicationListRepository(App._sqlitePlatform, App._dbpath);

            //To Hide the Select Item from List
            lst.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        /// <summary>
        /// Each time the page is shown, the list is reloaded from page 1, so rows from earlier
        /// paging are discarded.
        /// </summary>
        protected async override void OnAppearing()
        {
            
                base.OnAppearing();

                index = 1;

                //Check for Internet Connectivity
                if (App.CheckInternetConnection())
                {
                    // Disables the new-application button while the request is in flight.
                    DisableControl(false);
                    //Show Loader
                    Indicatior_List.IsRunning = true;

                    await GetTravelApplicationList_1(); //Function to Get Travel Application List

                    DisableControl(true);

                    // The picker formats are applied only after a successful online load, not on
                    // the offline path.
                    DPickerFrom.Format = "dd/MM/yyyy";
                    DPickerTo.Format = "dd/MM/yyyy";

                    Indicatior_List.IsRunning = false;
                }
                else
                {
                    HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                    // Offline, the list comes from the cache with the current picker dates and
                    // application number as filters.
                    GetDataFromLocalDB();                  
                }
            
        }

        /// <summary>
        /// Builds the request from the current filters and fetches one page. Page 1 starts a fresh
        /// collection, and later pages are merged into the rows already shown. Any row not yet
        /// cached is saved, and the whole collection is sorted by travel start date before
        /// rebinding. WebException shows an alert and logs the stack trace.
        /// </summary>
        async Task GetTravelApplicationList_1()
        {
            try
            {
                // An inverted date range aborts the load and clears the application number,
                // leaving the list as it was.
                if (DPickerFrom.Date > DPickerTo.Date)
                {
                    await DisplayAlert(AppResources.LMessage, "To Date should be grater than the From Date", "OK");
                    ClearForm();
                    return;
                }

                // The application number is sent empty when the box is blank, and the index
                // parameter is placed last so it can be cut off and replaced.
                url = ServiceURL.GetAllTravelDetailsList + "Emp_Cd=" + App.MyEmployeeId +
                     "&FromDate=" + App.GetDate(DPickerFrom.Date) + "&ToDate=" + App.GetDate(DPickerTo.Date) + "&AppNo=" + (!string.IsNullOrEmpty(txtAppNo.Text) ? txtAppNo.Text : string.Empty) + "" + "&IsApproved=&IsExpenseApplied=N&index=" + index;

                // Later pages keep the filters of page 1, with only the trailing index rewritten.
                // For example, ...&AppNo=&IsApproved=&IsExpenseApplied=N&index=1 becomes
                // ...&index=2 for the second page, even if the pickers changed in between.
                if (index == 1 || GlobalUrl == string.Empty)
                    GlobalUrl = url;
                else
                {
                    var str = GlobalUrl.IndexOf("index");
                    GlobalUrl = GlobalUrl.Substring(0, str) + "index=" + this.index;
                }

                RootObjectTravelFindAppList _result;
                // Page 1 uses the freshly built url and later pages use the rewritten GlobalUrl.
                if (this.index == 1)
                    _result = await GetResponseFromWebService.GetResponse<RootObjectTravelFindAppList>(url);
                else
                    _result = await GetResponseFromWebService.GetResponse<RootObjectTravelFindAppList>(GlobalUrl);

                if (_result != null)
                {
                    // A false Flag is treated as no matching records, not as an error.
                    if (_result.Flag)
                    {
                        //Create Table if Not Exists
                        repoTravelApplicationListRepository.CreateTable();

                        //Visibiling List
                        lst.IsVisible = true;
                        NoRecordFound.IsVisible = false;

                        #region Offline Mode
                        // A new page 1 drops the previous rows, while later pages append to them.
                        if (this.objLstSbFindMode == null || index == 1)
                            this.objLstSbFindMode = new ObservableCollection<SbFindMode>();

                        foreach (var items in _result.SbFindMode)
                        {
                            // Skips rows already in the list by ApplicationID, so a page fetched
                            // twice adds no duplicates.
                            if (!this.objLstSbFindMode.Any(s => s.ApplicationID == items.ApplicationID))
                            {
                                objLstSbFindMode.Add(items);
                            }
                            // Caches each row once by ApplicationID, so GetDataFromLocalDB can
                            // show them when offline; this reads the whole cached table for every
                            // incoming row.
                            if (!repoTravelApplicationListRepository.GetData().Exists(s => s.ApplicationID == items.ApplicationID))
                            {

                                repoTravelApplicationListRepository.Save(items);
                            }

                        }
                        #endregion
                        totalItems = Convert.ToInt32(_result.TotalCount);
                        // Rows are shown newest travel start first. Each TravelFromDate must be in
                        // dd/MM/yyyy form, because ParseExact throws on any other format. The
                        // sorted copy becomes the collection Loadmorelist compares against, so the
                        // trigger row is the oldest trip shown.
                        this.objLstSbFindMode = new ObservableCollection<SbFindMode>(objLstSbFindMode.OrderByDescending(i => DateTime.ParseExact(i.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture)));

                        //Set Item Source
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
            }
            catch (WebException e)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");

                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", e.StackTrace);
            }



        }

        /// <summary>
        /// Pull-to-refresh handler; pulling is switched off during the reload, so a second pull
        /// cannot start an overlapping load.
        /// </summary>
        async void LstPulled(object sender, EventArgs e)
        {
            lst.IsPullToRefreshEnabled = false;
            // A refresh drops the application number filter and keeps only the date range.
            ClearForm();
            //Load List whith Current Filter
            index = 1;
            //Check for Internet Connectivity
            if (App.CheckInternetConnection())
            {
                //Show Loader
                Indicatior_List.IsRunning = true;
                //Function to Get Travel Application List
                await GetTravelApplicationList_1();
                //To Disable Loader
                Indicatior_List.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();              
            }
            // Ends the spinner and re-enables pulling on both the online and offline paths.
            lst.IsRefreshing = false;
            lst.IsPullToRefreshEnabled = true;
        }

        /// <summary>
        /// Shows cached applications matching the current filters, converting each cached
        /// TravelFindModeForApplicationList row into an SbFindMode field by field. Rows keep the
        /// order returned by GetFilterData and are not re-sorted. A null or empty cache, or no
        /// matches, shows the no-records label, and exceptions are only logged.
        /// </summary>
        void GetDataFromLocalDB()
        {
            try {
                var _getTravelApplicationListFromDB = repoTravelApplicationListRepository.GetData();
                if (_getTravelApplicationListFromDB != null)
                {
                    // Starts from an empty collection, so offline results never mix with rows
                    // loaded online.
                    objLstSbFindMode = new ObservableCollection<SbFindMode>();

                    List<TravelFindModeForApplicationList> _getFilteredData = new List<TravelFindModeForApplicationList>();

                    if (_getTravelApplicationListFromDB.Count > 0)
                    {
                        if (DPickerFrom.Date > DPickerTo.Date)
                        {
                            DisplayAlert(AppResources.LMessage, "To Date should be grater than the From Date", "OK");
                            ClearForm();
                            return;
                        }

                        // The offline filter uses the date format from App.GetDate_ForOffline,
                        // which may differ from the one sent to the service.
                        var FromDate = App.GetDate_ForOffline(DPickerFrom.Date);
                        var ToDate = App.GetDate_ForOffline(DPickerTo.Date);
                        var AppNO = !string.IsNullOrEmpty(txtAppNo.Text) ? txtAppNo.Text : string.Empty;

                        _getFilteredData = repoTravelApplicationListRepository.GetFilterData(FromDate, ToDate, AppNO);

                        if (_getFilteredData.Count > 0)
                        {
                            NoRecordFound.IsVisible = false;
                            lst.IsVisible = true;

                            for (int i = 0; i <= _getFilteredData.Count - 1; i++)
                            {
                                objSbFindMode = new SbFindMode();
                                objSbFindMode.Address = _getFilteredData[i].Address;
                                objSbFindMode.ApplicationID = _getFilteredData[i].ApplicationID;
                                objSbFindMode.ApprovalStatus = _getFilteredData[i].ApprovalStatus;
                                objSbFindMode.BudgetAmount = _getFilteredData[i].BudgetAmount;
                                objSbFindMode.City = _getFilteredData[i].City;
                                objSbFindMode.CityId = _getFilteredData[i].CityId;
                                objSbFindMode.Country = _getFilteredData[i].Country;
                                objSbFindMode.CountryID = _getFilteredData[i].CountryID;
                                objSbFindMode.CurrencyCode = _getFilteredData[i].CurrencyCode;
                                objSbFindMode.EmpGrade = _getFilteredData[i].EmpGrade;
                                objSbFindMode.Emp_Nm = _getFilteredData[i].Emp_Nm;
                                objSbFindMode.Emp_Cd = _getFilteredData[i].Emp_Cd;
                                objSbFindMode.GrandTotal = _getFilteredData[i].GrandTotal;
                                objSbFindMode.Last_Update = _getFilteredData[i].Last_Update;
                                objSbFindMode.Remarks = _getFilteredData[i].Remarks;
                                objSbFindMode.State = _getFilteredData[i].State;
                                objSbFindMode.StateId = _getFilteredData[i].StateId;
                                objSbFindMode.TravelAppDate = _getFilteredData[i].TravelAppDate;
                                objSbFindMode.TravelAppId = _getFilteredData[i].TravelAppId;
                                objSbFindMode.TravelExpenseApplicationID = _getFilteredData[i].TravelExpenseApplicationID;
                                objSbFindMode.TravelFromDate = _getFilteredData[i].TravelFromDate;
                                objSbFindMode.TravelPurpose = _getFilteredData[i].TravelPurpose;
                                objSbFindMode.TravelPurposeId = _getFilteredData[i].TravelPurposeId;
                                objSbFindMode.TravelToDate = _getFilteredData[i].TravelToDate;
                                objSbFindMode.TravelTypeId = _getFilteredData[i].TravelTypeId;
                                objSbFindMode.TravelTypeNm = _getFilteredData[i].TravelTypeNm;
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
            catch(Exception e)
            {
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", e.StackTrace);
            }
        }



        /// <summary>
        /// Runs whenever a row appears, and loads the next page only when that row is the last item
        /// of objLstSbFindMode. Page size is taken as 10, so with totalItems = 25 there are
        /// Math.Ceiling(2.5) = 3 pages. Index moves 1→2→3, and the request for a fourth page is
        /// skipped.
        /// </summary>
        async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // With totalItems still 0 (no successful online load yet), paging does nothing.
                if (totalItems != 0)
                {
                    Decimal totalpagecount = Math.Ceiling((decimal)((decimal)totalItems / (decimal)10));
                    if ((decimal)index <= totalpagecount)
                    {
                        // Compares references, so the trigger must be the exact object bound to
                        // the list.
                        if (objLstSbFindMode != null && e.Item != null && e.Item == objLstSbFindMode[objLstSbFindMode.Count - 1])
                        {
                            // The index is raised before the page-count check and before the
                            // connectivity check, and it keeps its new value if the fetch does not
                            // run.
                            index = index + 1;
                            if ((decimal)index <= totalpagecount)
                            {
                                //Check for Internet Connectivity
                                if (App.CheckInternetConnection())
                                {
                                    this.DisableControl(false);
                                    Indicatior_List.IsRunning = true;

                                    await GetTravelApplicationList_1();

                                    Indicatior_List.IsRunning = false;
                                    this.DisableControl(true);
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                                }
                            }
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
        /// Opens a blank application form unless one is already on top of the stack, which stops
        /// repeated taps from pushing several forms.
        /// </summary>
        public async void btnNewTravelApp_Clicked(object sender, EventArgs e)
        {
            if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(TravelApplicationForm))
            {
                await Navigation.PushAsync(new TravelApplicationForm());
            }
        }

        /// <summary>
        /// A search hides the keyboard and restarts from page 1 with the current pickers and
        /// application number.
        /// </summary>
        async void SearchClicked(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();

            //Check for Internet Connectivity
            if (App.CheckInternetConnection())
            {
                //Set Lst Current Index 
                index = 1;

                DisableControl(false);
                //Show Loader
                Indicatior_List.IsRunning = true;
                await GetTravelApplicationList_1(); //Function to Get Travel Application List
                //To Disable Loader
                Indicatior_List.IsRunning = false;
                this.DisableControl(true);
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();                  
            }
        }

        /// <summary>
        /// The tapped image's ClassId carries the ApplicationID, which is looked up in the rows
        /// currently shown and opened for editing. Editing needs a connection; offline, only a
        /// message is shown. First throws when no row matches, and the catch then shows the
        /// not-responding alert.
        /// </summary>
        public async void Update_img_Tapped(Object sender, EventArgs args)
        {
            try
            {
                Image img = sender as Image;
                var objClassId = img.ClassId; //Get Travel Application ID

                //Check for Internet Connectivity
                if (App.CheckInternetConnection())
                {
                    // Same guard as the new-application button against pushing a second form.
                    if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(TravelApplicationForm))
                    {
                        var Data = objLstSbFindMode.First(x => x.ApplicationID == objClassId);

                        if (Data != null)
                            await Navigation.PushAsync(new TravelApplicationForm(Data));
                    }
                }
                else
                {
                    HelperToast.LongMessage(AppResources.LOfflineMessage);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");

                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Only the application number is cleared; the date pickers keep their values.
        /// </summary>
        void ClearForm()
        {
            txtAppNo.Text = String.Empty;
        }

        /// <summary>
        /// Only the new-application button is toggled; the search controls stay active during a
        /// load.
        /// </summary>
        void DisableControl(bool flag)
        {
            btnNewTravelApp.IsEnabled = flag;
        }

        /// <summary>
        /// Adds a toolbar star whose icon reflects whether this page's Title is a favorite for the
        /// current employee. Tapping it toggles between add and remove, deciding by the icon file
        /// name currently shown, so the icon is the only state the toggle relies on. CheckFavorite
        /// must run before SetFavoriteImage, since that reads isExists.
        /// </summary>
        void AddFavoriteImage()
        {
            isExists = string.Empty;
            //check the current title exists in favorite table or not
            CheckFavorite();

            ToolbarItem tbi = null;

            // The constructor's callback is empty; the toggle behaviour is attached through
            // Clicked below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {

            }, ToolbarItemOrder.Primary, 0);
            (this.ToolbarItems).Add(tbi);

            //Set the fav image if item exists in favorite table
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {
                if (((tbi.Icon) == ("favourite_normal.png")))
                {

                    tbi.Icon = ("favourite_hover.png");
                    //Add the selected title to favorite table
                    SetFavorite();
                    HelperToast.ShortMessage(this.Title + " " + "added to favorite.");
                }
                else
                {
                    tbi.Icon = ("favourite_normal.png");
                    //remove the selected title 
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " " + "removed from favorite.");
                }
            };
        }

        void SetFavoriteImage(ToolbarItem tbi)
        {
            // The repository status message "1" means the title is already stored as a favorite,
            // and any other value shows the normal icon.
            if (isExists == "1")
                tbi.Icon = ("favourite_hover.png");
            else
                tbi.Icon = ("favourite_normal.png");
        }

        /// <summary>
        /// Stores this page's Title with the type name of the top page on the stack, keyed to the
        /// current employee, then keeps the repository's status message.
        /// </summary>
        public void SetFavorite()
        {
            //add title in favorite table
            var page = Navigation.NavigationStack.LastOrDefault();

            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            //remove title from favorite table
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Sets isExists from the repository's status message after the lookup by Title and
        /// employee.
        /// </summary>
        public void CheckFavorite()
        {
            //check title in favorite table
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;

        }
        /// <summary>
        /// Back replaces the whole main page with a new SideMenu instead of popping, and returning
        /// true stops the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
