/*
 * Loads the employee's event list from a web service and shows it as rows of two events, left and
 * right. OnAppearing loads the data once, and CallWebServiceForForms fills lstEventList. The tap
 * handlers find the tapped event in that collection and open EventListDetail for it. The
 * constructor also adds a toolbar star that adds or removes this page from the favorites
 * repository. The page title is stored as the favorite's key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using HRMS.Controls;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.View.CompanyCommunication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListOfEvent_New : ContentPage
    {
        /// <summary>
        /// Backing collection for the list; each item is one row holding a left and an optional
        /// right event.
        /// </summary>
        ObservableCollection<SbEventLst> lstEventList;
        private string _empCode = App.MyEmployeeId;
        /// <summary>
        /// Set to 1 before the first load so later appearances do not fetch again; stays 0 while
        /// offline, so the next appearance retries.
        /// </summary>
        private int flag = 0;
        /// <summary>
        /// Favorite lookup result read from the repository's StatusMessage; "1" shows the selected
        /// star icon.
        /// </summary>
        private string isExists="";
        private string favoriteStatus = "";
        public ListOfEvent_New()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Runs in the constructor, after InitializeComponent, so the favorite check and
            // toolbar use the page Title.
            AddFavoriteImage();
            // Row height is 40% of the device width, the same value later given to each left and
            // right grid height.
            lstEvents.RowHeight = Convert.ToInt32(App.DeviceWidth * 0.4);
        }
        
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (App.CheckInternetConnection())
                {

                    if (flag == 0)
                    {
                        flag = 1;
                        actIndicator2.IsRunning = true;
                        // Awaited so the activity indicator stays running until the list is built.
                        await CallWebServiceForForms();
                        actIndicator2.IsRunning = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");

                }

            }
            catch (Exception ex)
            {
                // Any failure here, including non-web errors thrown by the load, is only logged to
                // Log.txt through the platform ISaveException service.
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        #region Webservice
        public async Task CallWebServiceForForms()
        {
            try
            {
                // The request URL is the event-list endpoint with "EmpCd=" and the current
                // employee id appended.
                RootObject_EventList rootObjGetAllEvents =
              await GetResponseFromWebService.GetResponse<RootObject_EventList>(ServiceURL.GetEventList
              + "EmpCd=" + _empCode);

                // A null response shows a server error; a response whose Flag is false shows the
                // no-record view instead.
                if (rootObjGetAllEvents != null)
                {
                    if (rootObjGetAllEvents.Flag == true)
                    {
                        // Created only once; because loading runs once per page instance, items
                        // are not duplicated.
                        if (lstEventList == null)
                            lstEventList = new ObservableCollection<SbEventLst>();
                        
                        // Hide no record label and show list
                        if (stkForNoRecordFound.IsVisible || !lstEvents.IsVisible)
                        {
                            stkForNoRecordFound.IsVisible = false;
                            lstEvents.IsVisible = true;
                        }
                         List<SbEventLst> templst = new List<SbEventLst>();
                         // LINQ OrderBy is stable, so the three sorts give year descending, then
                         // month ascending, then day ascending. For example, 05/03/2023,
                         // 01/03/2023 and 10/01/2024 end up as 10/01/2024, 01/03/2023, 05/03/2023.
                         // A date not in dd/MM/yyyy form throws FormatException.
                         templst = rootObjGetAllEvents.SbEventLst.OrderBy(c => DateTime.ParseExact(c.EventDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Day).
                             ToList()
                                     .OrderBy(c => DateTime.ParseExact(c.EventDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Month).ToList()
                                     .OrderByDescending(c => DateTime.ParseExact(c.EventDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Year).ToList();
                        // The loop uses two events per row: the left at index i, and the right at
                        // i+1 after the increment inside the body. For three events, row one holds
                        // events 1 and 2, and row two holds event 3 with no right side.
                        for (int i = 0; i < templst.Count; i++)
                        {
                            var gl = new SbEventLst();

                            //  Set data for left grid
                            gl.EventID_Left = templst[i].EventID;
                            DateTime eventDate = DateTime.ParseExact(templst[i].EventDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime shortDate = eventDate.Date;

                            string date = shortDate.ToString("dd MMMM yyyy");
                            gl.EventDate_Left = date;
                            gl.EventName_Left = templst[i].EventName;
                            // leftId is the 1-based position in the sorted list; LeftPhotoTapped
                            // matches a grid's ClassId against it.
                            gl.leftId = (i + 1).ToString();

                            //to set grid height
                            gl.LeftGridHeight = App.DeviceWidth * 0.4;

                            if (!string.IsNullOrEmpty(templst[i].EventPrimaryImage))
                            {
                                gl.EventPrimaryImage_Left = templst[i].EventPrimaryImage;
                            }
                            else
                            {
                                // Events without a primary image fall back to the bundled
                                // placeholder image.
                                gl.EventPrimaryImage_Left = "no_img_ava.png";
                            }

                            //check if it is final data also for right grid
                            i += 1;
                            // Past the end means the last row has only a left event.
                            if (i < templst.Count)
                            {
                                //set data for right grid
                                gl.EventID_Right = templst[i].EventID;
                                DateTime eventDateRight = DateTime.ParseExact(templst[i].EventDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                DateTime shortDateRight = eventDateRight.Date;
                                string dateRight = shortDateRight.ToString("dd MMMM yyyy");
                                gl.EventDate_Right = dateRight;
                                gl.EventName_Right = templst[i].EventName;
                                // rightId is also 1-based, so leftId and rightId values never
                                // repeat across rows.
                                gl.rightId = (i + 1).ToString();
                                gl.rightGridHeight = App.DeviceWidth * 0.4;
                                if (!string.IsNullOrEmpty(templst[i].EventPrimaryImage))
                                {
                                    gl.EventPrimaryImage_Right = templst[i].EventPrimaryImage;
                                }
                                else
                                {
                                    gl.EventPrimaryImage_Right = "no_img_ava.png";
                                }
                            }
                            else
                            {

                                // The right side is cleared, and the row is added with a right
                                // grid height of 0 so only the left event is visible. The loop
                                // then stops, since no events remain.
                                gl.rightId = null;
                                gl.EventPrimaryImage_Right = null;
                                gl.EventID = null;
                                gl.EventDate = null;
                                gl.EventName = null;
                                lstEventList.Add(gl);
                                //set right grid height to zero so that it wont display on UI
                                gl.rightGridHeight = 0;
                                break;
                            }
                            lstEventList.Add(gl);
                        }
                        // The same collection is assigned as the source, so the tap handlers look
                        // items up in what is displayed.
                        lstEvents.ItemsSource = lstEventList;

                    }
                    else
                    {
                        // Show no record label and hide list
                        stkForNoRecordFound.IsVisible = true;
                        lstEvents.IsVisible = false;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                // Only WebException is handled here; it shows a not-responding alert and logs the
                // stack trace.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        #endregion

        #region EventHandler

        void ListOfEvents_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var navStack = Navigation.NavigationStack;
            // Nothing is pushed while EventListDetail is already on top, so a repeated tap cannot
            // open the detail page twice.
            if (navStack[navStack.Count - 1].GetType() != typeof(EventListDetail))
            {
                // A row tap always opens the row's left event; the right event is reached only
                // through RightPhotoTapped.
                var selectedEvent = (sender as ListView).SelectedItem as SbEventLst;
                if (selectedEvent != null)
                    Navigation.PushAsync(
                        new EventListDetail(selectedEvent.EventID_Left, selectedEvent.EventPrimaryImage_Left));
            }
        }

        void LeftPhotoTapped(object sender, EventArgs e)
        {

            try
            {
                // The tapped Grid's ClassId is expected to hold a leftId; a sender that is not a
                // Grid raises an exception, which is logged.
                Grid s = sender as Grid;

                //it will get from clssid of tapped grid
                var leftID = s.ClassId;

                //gettig data from grid id
                var leftData = lstEventList.Where(s1 => s1.leftId == leftID).FirstOrDefault();

                if (leftData != null)
                {
                    var navStack = Navigation.NavigationStack;
                    // Same guard as in ListOfEvents_ItemTapped against stacking detail pages.
                    if (navStack[navStack.Count - 1].GetType() != typeof(EventListDetail))
                        Navigation.PushAsync(
                            new EventListDetail(leftData.EventID_Left, leftData.EventPrimaryImage_Left));
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }

        }

        void RightPhotoTapped(object sender, EventArgs e)
        {
            try
            {
                Grid s = sender as Grid;

                //it will get from clssid of tapped grid
                var rightID = s.ClassId;
                // A null ClassId is skipped, so nothing is looked up for it.
                if (rightID != null)
                {
                    //gettig data from grid id
                    var rightData = lstEventList.Where(s1 => s1.rightId == rightID).FirstOrDefault();

                    if (rightData != null)
                    {
                        var navStack = Navigation.NavigationStack;
                        // Same top-of-stack guard before opening the right event's details.
                        if (navStack[navStack.Count - 1].GetType() != typeof(EventListDetail))
                            Navigation.PushAsync(
                                new EventListDetail(rightData.EventID_Right, rightData.EventPrimaryImage_Right));      
                    }
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }

        }
        #endregion
        #region Favorite

        private void AddFavoriteImage()
        {
            isExists=string.Empty;

            // Must run before SetFavoriteImage, because that method reads the isExists value set
            // here.
            CheckFavorite();

            ToolbarItem tbi = null;
            // The constructor callback is empty; the toggle is handled by the Clicked handler
            // added below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }) { Order = ToolbarItemOrder.Primary, Priority = 0 };

            this.ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);

            tbi.Clicked += (sender, e) =>
            {
                // The current icon name serves as the favorite state: the normal icon means not
                // yet a favorite, so a click adds it.
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(Title + " added to favorite.");
                }

                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(Title + " removed from favorite.");
                }
               

            };
        }


        private void SetFavoriteImage(ToolbarItem tbi)
        {
            // The repository reports an existing favorite as "1"; any other message shows the
            // unselected icon.
            if(isExists=="1")
              tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";

        }
        public void SetFavorite()
        {
            // The top page's ToString value is stored with the Title and employee id as the
            // favorite's target.
            var lastPage = Navigation.NavigationStack.LastOrDefault();

            SideMenu.repoFavorite.AddNewFavoriteAsync(Title, lastPage.ToString(), App.MyEmployeeId);
            // The status message is read right after the call starts, since the call is not
            // awaited.
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            // This result decides the initial star icon through SetFavoriteImage.
            isExists = SideMenu.repoFavorite.StatusMessage;
        }

        #endregion  Favorite




        protected override bool OnBackButtonPressed()
        {
            // Back replaces the whole main page with a new SideMenu. Returning true stops the
            // default back navigation.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }

        
        }
}
