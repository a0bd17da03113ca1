/*
 * Shows one employee's daily time-sheet entries for the date chosen in a date picker. On each
 * appearance and each date change, an online device fetches the entries from a web service, binds
 * them to the list and saves or updates each one in a local SQLite table keyed by dailyId.
 * Offline, the page reads that table for the date and hides the edit buttons. Tapping an edit
 * image remembers the entry's date in dt and d and opens the entry form, so the next OnAppearing
 * reselects that date instead of today. A toolbar item toggles the page as a favorite, and the
 * back button replaces the main page with the side menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableRepository;
using HRMS.Controls;
using HRMS.TableAttributes;
using HRMS.Interface;

namespace HRMS.View.Attendance_PaySlip
{
    public partial class TimeSheetRecord_New : ContentPage
    {
        /// <summary>
        /// Holds the rows from the last successful online load; EditTap looks entries up here, and
        /// only CallWebService assigns it.
        /// </summary>
        private ObservableCollection<LstTimeSheetDtl> LstObjTimeSheetDtl;
        /// <summary>
        /// Parsed date of the entry last opened by EditTap, restored into the picker on the next
        /// appearance.
        /// </summary>
        private DateTime dt;
        private TimeSheetRecordRepository objTimeSheetRecordRepository;
        /// <summary>
        /// Date string sent as DailyDate to the service and used as the local query key, always
        /// produced by App.GetDate.
        /// </summary>
        private string PickedDate = string.Empty;
        /// <summary>
        /// Empty until EditTap runs; OnAppearing uses it to choose between today and the last
        /// edited date.
        /// </summary>
        private string d = string.Empty;
        private string _empCode = App.MyEmployeeId;
        /// <summary>
        /// Receives the favorite repository's StatusMessage from CheckFavorite; SetFavoriteImage
        /// treats "1" as already a favorite.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";
        public TimeSheetRecord_New()
        {
            // AddFavoriteImage runs here rather than in OnAppearing, so the toolbar item is added
            // once per page instance.
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            AddFavoriteImage();
        }

        protected async override void OnAppearing()
        {
            // The repository is rebuilt on every appearance, and CreateTable runs before any read
            // or save that follows.
            objTimeSheetRecordRepository = new TimeSheetRecordRepository(App._sqlitePlatform, App._dbpath);
            objTimeSheetRecordRepository.CreateTable();

            if (d == string.Empty)
            {
                DatePickerDate.Date = DateTime.Now;
                DatePickerDate.MaximumDate = DateTime.Now;
                DatePickerDate.Format = "dd/MM/yyyy";
                // Removing the handler before adding it keeps a single DateSelected subscription
                // across repeated appearances.
                DatePickerDate.DateSelected -= DatePickerDate_DateSelected;
                DatePickerDate.DateSelected += DatePickerDate_DateSelected;
                PickedDate = App.GetDate(DateTime.Now);
            }
            else
            {
                // Coming back from the entry form, the picker returns to the edited entry's date
                // and d is used directly as the query date.
                DatePickerDate.Date = dt;
                DatePickerDate.MaximumDate = DateTime.Now;
                DatePickerDate.Format = "dd/MM/yyyy";
                DatePickerDate.DateSelected -= DatePickerDate_DateSelected;
                DatePickerDate.DateSelected += DatePickerDate_DateSelected;
                PickedDate = d;
            }
            if (App.CheckInternetConnection())
            {
                actIndicator2.IsRunning = true;
                await CallWebService();
                actIndicator2.IsRunning = false;
            }
            else
            {
                HRMS.Controls.HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                // Offline, the date is taken again from the picker, matching what the date-change
                // handler does.
                PickedDate = App.GetDate(DatePickerDate.Date);
                actIndicator2.IsRunning = true;
                GetDataFromLocalDB(PickedDate);
                actIndicator2.IsRunning = false;
            }
            // Clearing the selection at once means tapping a row never leaves it highlighted.
            lstTimeSheetRecordList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
        /// <summary>
        /// Repeats the online or offline load for the newly chosen date, with the same indicator
        /// handling as OnAppearing.
        /// </summary>
        private async void DatePickerDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (App.CheckInternetConnection())
            {
                PickedDate = App.GetDate(DatePickerDate.Date);
                actIndicator2.IsRunning = true;
                await CallWebService();
                actIndicator2.IsRunning = false;
            }
            else
            {
                HRMS.Controls.HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                PickedDate = App.GetDate(DatePickerDate.Date);
                actIndicator2.IsRunning = true;
                GetDataFromLocalDB(PickedDate);
                actIndicator2.IsRunning = false;
            }
        }
        /// <summary>
        /// Queries the daily time-sheet URL with EmpCd and DailyDate. A null response raises a
        /// server-error alert, and Flag false shows the no-record panel. Only WebException is
        /// caught here; any other exception reaches the awaiting caller.
        /// </summary>
        private async Task CallWebService()
        {
            try
            {
                
                RootObject_LstTimeSheetDtl objRootObject_LstTimeSheetDtl = await HRMS.ServiceLayer.GetResponseFromWebService.GetResponse<RootObject_LstTimeSheetDtl>(HRMS.ServiceLayer.ServiceURL.GetDailyTimeSheet + "EmpCd=" + _empCode + "&DailyDate=" + PickedDate);
                if (objRootObject_LstTimeSheetDtl != null)
                {
                    if (objRootObject_LstTimeSheetDtl.Flag == true)
                    {
                        // Visibility is swapped only when the no-record panel is showing, so an
                        // earlier empty date does not hide later results.
                        if (stkForNoRecordFound.IsVisible == true && lstTimeSheetRecordList.IsVisible == false)
                        {
                            lstTimeSheetRecordList.IsVisible = true;
                            stkForNoRecordFound.IsVisible = false;
                        }
                        // A new collection on every successful call means rows from the previously
                        // picked date never remain in the list.
                        LstObjTimeSheetDtl = new ObservableCollection<LstTimeSheetDtl>();

                        for (int i = 0; i < objRootObject_LstTimeSheetDtl.lstTimeSheetDtl.Count; i++)
                        {
                            LstTimeSheetDtl objlstTimeSheetDtl = new LstTimeSheetDtl();
                            objlstTimeSheetDtl.ActivityDate = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].ActivityDate;
                            objlstTimeSheetDtl.ActivityTypeCd = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].ActivityTypeCd;
                            objlstTimeSheetDtl.ActivityTypeNm = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].ActivityTypeNm;
                            objlstTimeSheetDtl.dailyId = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].dailyId;
                            objlstTimeSheetDtl.Flag = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].Flag;
                            objlstTimeSheetDtl.FromTime = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].FromTime;
                            objlstTimeSheetDtl.SelfActivityCd = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].SelfActivityCd;
                            objlstTimeSheetDtl.SelfActivityNm = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].SelfActivityNm;
                            objlstTimeSheetDtl.ToTime = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].ToTime;
                            objlstTimeSheetDtl.WorkDetail = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].WorkDetail;
                            objlstTimeSheetDtl.WorkHr = objRootObject_LstTimeSheetDtl.lstTimeSheetDtl[i].WorkHr;
                            // Online rows get BtnVisibility true, which offers editing; local rows
                            // get false.
                            objlstTimeSheetDtl.BtnVisibility = true;
                            
                            LstObjTimeSheetDtl.Add(objlstTimeSheetDtl); 
                           
                           // Upsert by dailyId: a new id is inserted and an existing id is
                           // overwritten, so reloading a date never duplicates rows.
                           if(! objTimeSheetRecordRepository.IsUniqueDailyIdExist(objlstTimeSheetDtl.dailyId))
                           objTimeSheetRecordRepository.Save(objlstTimeSheetDtl);
                           else objTimeSheetRecordRepository.Update(objlstTimeSheetDtl);
                        }
                        lstTimeSheetRecordList.ItemsSource = LstObjTimeSheetDtl;
                    }
                    else
                    {
                        lstTimeSheetRecordList.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException objWebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", objWebException.StackTrace);
            }
        }
        /// <summary>
        /// Null and empty results both show the no-record panel. Any exception is only logged, so
        /// the list keeps what it showed before.
        /// </summary>
        private void GetDataFromLocalDB(string activitydate)
        {
            try
            {
                List<TimeSheetDetail> objLst = objTimeSheetRecordRepository.GetData(activitydate);
                if (objLst != null)
                {
                    if (objLst.Count > 0)
                    {
                        lstTimeSheetRecordList.IsVisible = true;
                        stkForNoRecordFound.IsVisible = false;
                        // Rows loaded offline have editing hidden, because EditTap only searches
                        // the online collection.
                        objLst.ForEach(s => s.BtnVisibility = false);
                        lstTimeSheetRecordList.ItemsSource = objLst;
                    }
                    else
                    {
                        lstTimeSheetRecordList.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    lstTimeSheetRecordList.IsVisible = false;
                    stkForNoRecordFound.IsVisible = true;
                }
            }
            catch (Exception objException)
            {
                DependencyService.Get<HRMS.Interface.ISaveException>().SaveTextAsync("Log.txt", objException.StackTrace);
            }
        }
        /// <summary>
        /// The tapped Image's ClassId carries the entry's dailyId, which is matched against the
        /// online rows. An unmatched id does nothing.
        /// </summary>
        public void EditTap(object sender, EventArgs args)
        {
            try
            {
                var currentButton = sender as Image;
                string objClassId = currentButton.ClassId;
                LstTimeSheetDtl dlt = LstObjTimeSheetDtl.Where(s => s.dailyId == objClassId).FirstOrDefault();
                if (dlt != null)
                {
                    // ActivityDate must be day, month, then four-digit year with slashes; any
                    // other form throws and is only logged.
                    dt = DateTime.ParseExact(dlt.ActivityDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    d = App.GetDate(dt);
                    var pre = Navigation.NavigationStack;
                    // Pushes the entry form only when it is not already on top of the stack, so
                    // repeated taps open a single form.
                    if (pre[pre.Count - 1].GetType() != typeof(TimeSheetEntryForm))
                    {
                        Navigation.PushAsync(new TimeSheetEntryForm(dlt));
                    }
                }
            }
            catch (Exception objException)
            {
                DependencyService.Get<HRMS.Interface.ISaveException>().SaveTextAsync("Log.txt", objException.StackTrace);
            }
        }

        /// <summary>
        /// CheckFavorite runs first so SetFavoriteImage can show the stored state. After that, the
        /// icon file name is itself the toggle state that the click handler tests.
        /// </summary>
        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            // The constructor's callback is empty; the toggle work is done by the Clicked handler
            // attached below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, 0, 0);
            this.ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {
                if (tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(this.Title + " " + "added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " " + "removed from favorite.");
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

        /// <summary>
        /// Stores the page title together with the string form of the page on top of the navigation
        /// stack, then copies the repository's StatusMessage.
        /// </summary>
        public void SetFavorite()
        {
            var currentPage = Navigation.NavigationStack.LastOrDefault();
            HRMS.MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, currentPage.ToString(), App.MyEmployeeId);
            favoriteStatus = HRMS.MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Removes the favorite by title and employee id only; the page string is not needed for
        /// removal.
        /// </summary>
        public void RemoveFavorite()
        {
            HRMS.MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = HRMS.MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// The result comes back through the shared repository's StatusMessage, not through a
        /// return value.
        /// </summary>
        public void CheckFavorite()
        {
            HRMS.MenuController.SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = HRMS.MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        protected override bool OnBackButtonPressed()
        {
            // Instead of popping, a new side menu becomes the main page, and returning true tells
            // Xamarin.Forms the back press was handled.
            Application.Current.MainPage = new HRMS.MenuController.SideMenu(false);
            return true;
        }
    }
}
