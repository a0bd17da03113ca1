/*
 * Shows the signed-in employee's travel applications in the list `lst`, or a "no record" label
 * when there are none. Each time the page appears, and on pull-to-refresh, it either loads the
 * list from the web service or, when offline, rebuilds it from rows cached in the local
 * repository. Online results are given a translucent grey background and inserted into that
 * repository, which is what feeds the offline path later. A toolbar star toggles whether this page
 * is saved as a favorite for the employee, through SideMenu's favorite repository. The back button
 * replaces the main page with the side menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Controls;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.ServiceLayer;
using System.Net;
using System.Net.NetworkInformation;
using HRMS.MenuController;
using HRMS.Interface;

namespace HRMS
{
    public partial class TravelApplicationList : ContentPage
    {
        public string strListType;
        /// <summary>
        /// isExists receives the repository StatusMessage from CheckFavorite; only the value "1"
        /// makes the star start in its highlighted state.
        /// </summary>
        string isExists = "", favoriteStatus = "";

        /// <summary>
        /// Static and reassigned in every constructor, so all instances share whichever repository
        /// was created last.
        /// </summary>
        public static TravelAppRepository repoTravelApp { get; private set; }
        /// <summary>
        /// Backing list bound to lst; the online path replaces it with the service's list, while
        /// the offline path clears and refills it.
        /// </summary>
        public List<SbTravelApplication> tempListObj = new List<SbTravelApplication>();

        public TravelApplicationList()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Runs after InitializeComponent because the favorite lookup and toast text use the
            // page Title.
            AddFavoriteImage();

            repoTravelApp = new TravelAppRepository(App._sqlitePlatform, App._dbpath);
        }

        async void FindClicked(object sender, EventArgs e)
        {
            // Disabled while the push is awaited so a quick second tap cannot push another page.
            BtnFind.IsEnabled = false;
            // Pushes only when the top of the navigation stack is not already a
            // TravelFindApplication page.
            if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(TravelFindApplication))
                await Navigation.PushAsync(new TravelFindApplication());
            BtnFind.IsEnabled = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // CreateTable is called before any read or insert on every appearance.
            repoTravelApp.CreateTable();

            Indicatior_List.IsRunning = true;

            if (App.CheckInternetConnection())
            {
                await GetTravelApplicationList();
            }
            else
            {
                var data = repoTravelApp.GetData();
                if (data != null && data.Count != 0)
                {
                    lst.IsVisible = true;
                    NoRecordFound.IsVisible = false;

                    tempListObj.Clear();
                    // Offline rows are copied field by field into new objects; BgColor is not set
                    // here, so cached items lack the grey background the online path gives.
                    foreach (var item in data)
                    {
                        SbTravelApplication obj = new SbTravelApplication();
                        obj.ApplicationID = item.ApplicationID;
                        obj.BudgetAmount = item.BudgetAmount;
                        obj.City = item.City;
                        obj.Country = item.Country;
                        obj.State = item.State;
                        obj.EmpCd = item.EmpCd;
                        obj.EmpGrade = item.EmpGrade;
                        obj.EmpNm = item.EmpNm;
                        obj.TravelFromDate = item.TravelFromDate;
                        obj.TravelToDate = item.TravelToDate;
                        obj.TravelType = item.TravelType;
                        tempListObj.Add(obj);
                    }
                    lst.ItemsSource = tempListObj;
                }
                else
                {
                    lst.IsVisible = false;
                    NoRecordFound.IsVisible = true;
                    tempListObj.Clear();
                }
            }
            // The indicator stops after either branch; online, this happens only once the awaited
            // fetch completes.
            Indicatior_List.IsRunning = false;
        }

        async private Task GetTravelApplicationList()
        {
            try
            {
                // The employee code is appended as the Emp_Cd query parameter.
                var obj = await GetResponseFromWebService.GetResponse<RootObjectTravelAppList>(ServiceURL.GetTravelAppList + "?Emp_Cd=" + App.MyEmployeeId);
                if (obj != null)
                {
                    if (obj.Flag == true)
                    {
                        lst.IsVisible = true;
                        NoRecordFound.IsVisible = false;

                        // The list now references the service's own collection, so the loop below
                        // changes the bound items in place.
                        tempListObj = obj.SbTravelApplication;
                        foreach (var item in obj.SbTravelApplication)
                        {
                            // Grey 128,128,128 with alpha 50 on the 0–255 scale, about 20%
                            // opacity.
                            item.BgColor = Color.FromRgba(128, 128, 128, 50);
                            // Each fetched item is written to the local table, which OnAppearing
                            // and LstPulled read when there is no connection.
                            repoTravelApp.Insert(item);
                        }
                        lst.ItemsSource = tempListObj;
                    }
                    else if (obj.Flag == false)
                    {
                        lst.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                        tempListObj.Clear();
                    }
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                // The stack trace goes to Log.txt through the platform's ISaveException
                // implementation.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        async void LstPulled(object sender, EventArgs e)
        {
            try
            {
                // Further pulls are blocked until this refresh finishes and re-enables them below.
                lst.IsPullToRefreshEnabled = false;
                // Cleared first so stale items are not kept; the online path then replaces or
                // re-clears the list depending on Flag.
                tempListObj.Clear();
                if (App.CheckInternetConnection())
                {
                    await GetTravelApplicationList();
                }
                else
                {
                    // Warns that the list comes from the offline cache.
                    HelperToast.LongMessage(AppResources.OffLineModeAlert);

                    var data = repoTravelApp.GetData();
                    if (data != null && data.Count != 0)
                    {
                        lst.IsVisible = true;
                        NoRecordFound.IsVisible = false;

                        tempListObj.Clear();
                        foreach (var item in data)
                        {
                            SbTravelApplication obj = new SbTravelApplication();
                            obj.ApplicationID = item.ApplicationID;
                            obj.BudgetAmount = item.BudgetAmount;
                            obj.City = item.City;
                            obj.Country = item.Country;
                            obj.State = item.State;
                            obj.EmpCd = item.EmpCd;
                            obj.EmpGrade = item.EmpGrade;
                            obj.EmpNm = item.EmpNm;
                            obj.TravelFromDate = item.TravelFromDate;
                            obj.TravelToDate = item.TravelToDate;
                            obj.TravelType = item.TravelType;
                            tempListObj.Add(obj);
                        }
                        lst.ItemsSource = tempListObj;
                    }
                    else
                    {
                        lst.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                        tempListObj.Clear();
                    }
                }
                // Ends the refresh spinner and allows pulling again.
                lst.IsRefreshing = false;
                lst.IsPullToRefreshEnabled = true;
            }
            catch (Exception ex)
            {
                // Any exception during the refresh, including ones not caught in
                // GetTravelApplicationList, is logged to Log.txt.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        async public void Add_img_Tapped(object sender, EventArgs args)
        {
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true suppresses default back navigation; the app root becomes a new
            // SideMenu instead.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }

        #region Favorite;
        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            // Sets isExists before the icon is chosen in SetFavoriteImage.
            CheckFavorite();

            ToolbarItem tbi = null;
            // The constructor's command action is empty; toggling is handled by the Clicked
            // handler attached below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, ToolbarItemOrder.Default, 0);

            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);

            tbi.Clicked += (object sender, EventArgs e) =>
            {
                // The current icon file name decides the toggle: normal means add a favorite,
                // otherwise remove it.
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
            // The top page of the stack is stored as a favorite under its type name, together with
            // the Title and employee id.
            var currentContextType = (Page)Navigation.NavigationStack.LastOrDefault();
            // The returned task is not awaited, and StatusMessage is read as soon as the call
            // returns.
            SideMenu.repoFavorite.AddNewFavoriteAsync(Title, currentContextType.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void CheckFavorite()
        {
            // The result comes back through the repository's shared StatusMessage, so it must be
            // read right after this call and before any other favorite operation.
            SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }
        #endregion
    }
}
