/*
 * Shows the signed-in employee's GPS track points for a chosen date range. When online, the points
 * come from a web service one page at a time; when offline, they come from a local location
 * repository. SearchTap and LstPulled both fill objTrackerList and bind it to LstTracker.
 * GetTrackerList sends the page number held in index. Loadmorelist advances index when the last
 * row scrolls into view, and OnDisappearing sets it back to 1. Tapping a row's location opens the
 * platform map app with a "lat,long" query.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS.View.GPSTracking
{
    [XamlFilePath("View/GPSTracking/GPSTracker.xaml")]
    public partial class GPSTracker : ContentPage
    {
        /// <summary>
        /// Backing list for LstTracker, cleared or replaced by every load path rather than appended
        /// to.
        /// </summary>
        List<ServiceLayer.ServiceClasses.LstGPSDtl> objTrackerList = new List<ServiceLayer.ServiceClasses.LstGPSDtl>();

        /// <summary>
        /// Total record count used by Loadmorelist to work out the page count at 10 items per page;
        /// while it is 0, no further pages are requested.
        /// </summary>
        public int totalItems;
        /// <summary>
        /// One-based page number sent as the Index query parameter.
        /// </summary>
        public int index = 1;
        public GPSTracker()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Capping both pickers at today keeps future dates out of the range.
            DPickerFrom.Format = "dd/MM/yyyy";
            DPickerTo.Format = "dd/MM/yyyy";
            DPickerFrom.MaximumDate = DateTime.Now;
            DPickerTo.MaximumDate = DateTime.Now;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Resetting here means the next visit starts again at the first page.
            index = 1;
        }

        async void SearchTap(object sender, EventArgs e)
        {
            ImgSearch.IsEnabled = false;
            if (!DPickerFrom.IsEnabled)
            {
                await DisplayAlert(AppResources.LMessage, "Please select from date.", "Ok");
            }
            else if (!DPickerTo.IsEnabled)
            {
                await DisplayAlert(AppResources.LMessage, "Please select to date.", "Ok");
            }
            else
            {
                // Example: From 10/03 and To 08/03 give -2 days, which triggers the alert; equal
                // dates give 0 and are accepted.
                TimeSpan Diff = DPickerTo.Date - DPickerFrom.Date;
                if (Diff.TotalDays < 0)
                {
                    await DisplayAlert(AppResources.LMessage, "From date should be greater then to date.", "Ok");
                }
                else
                {

                    Indicatior.IsRunning = true;
                    if (App.CheckInternetConnection())
                    {
                        await GetTrackerList();
                    }
                    else
                    {
                        Controls.HelperToast.LongMessage(AppResources.OffLineModeAlert);
                        // Offline, all stored locations are shown whatever dates are picked,
                        // copied into LstGPSDtl objects so the list binds the same type as online
                        // results.
                        var data = MenuController.SideMenu.repoLocation.GetAllLocationAsync();
                        if (data != null && data.Count != 0)
                        {
                            objTrackerList.Clear();
                            NoRecordFound.IsVisible = false;
                            foreach (var item in data)
                            {
                                var objLstGPS = new ServiceLayer.ServiceClasses.LstGPSDtl();
                                // Same "lat,long" text GetTrackerList builds, e.g. Latitude 12.9
                                // and Longitude 77.6 give "12.9,77.6".
                                objLstGPS.LatLong = item.Latitude + "," + item.Longitude;
                                objLstGPS.EmpCd = item.EmpCd;
                                objLstGPS.GPS_Track_DateTime = item.GPS_Track_DateTime;
                                objLstGPS.Latitude = item.Latitude;
                                objLstGPS.Longitude = item.Longitude;
                                objLstGPS.PlaceName = item.PlaceName;
                                objTrackerList.Add(objLstGPS);
                            }
                            LstTracker.ItemsSource = objTrackerList;
                        }
                        else
                        {
                            LstTracker.ItemsSource = null;
                            NoRecordFound.IsVisible = true;
                            objTrackerList.Clear();
                        }
                    }
                    Indicatior.IsRunning = false;
                }
            }
            ImgSearch.IsEnabled = true;
        }

        async void LstPulled(object sender, EventArgs e)
        {
            LstTracker.IsPullToRefreshEnabled = false;
            objTrackerList.Clear();
            if (App.CheckInternetConnection())
            {
                await GetTrackerList();
            }
            else
            {
                Controls.HelperToast.LongMessage(AppResources.OffLineModeAlert);
                var data = MenuController.SideMenu.repoLocation.GetAllLocationAsync();
                if (data != null && data.Count != 0)
                {
                    objTrackerList.Clear();
                    NoRecordFound.IsVisible = false;
                    foreach (var item in data)
                    {
                        var objLstGPS = new ServiceLayer.ServiceClasses.LstGPSDtl();
                        objLstGPS.LatLong = item.Latitude + "," + item.Longitude;
                        objLstGPS.EmpCd = item.EmpCd;
                        objLstGPS.GPS_Track_DateTime = item.GPS_Track_DateTime;
                        objLstGPS.Latitude = item.Latitude;
                        objLstGPS.Longitude = item.Longitude;
                        objLstGPS.PlaceName = item.PlaceName;
                        objTrackerList.Add(objLstGPS);
                    }
                    LstTracker.ItemsSource = objTrackerList;
                }
                else
                {
                    LstTracker.ItemsSource = null;
                    NoRecordFound.IsVisible = true;
                    objTrackerList.Clear();
                }
            }
            LstTracker.IsRefreshing = false;
            LstTracker.IsPullToRefreshEnabled = true;
        }

        public void LocationTapped(object sender, EventArgs args)
        {
            // ClassId of the tapped layout carries the location text used in the map query.
            var stackLayout = sender as StackLayout;
            if (stackLayout.ClassId != null)
            {
                string location = (String)stackLayout.ClassId;
                if (Device.OS == TargetPlatform.iOS)
                {
                    // On iOS the location is an Apple Maps search query; on other platforms
                    // besides Android nothing opens.
                    Uri uri = new Uri("http://maps.apple.com/?q=" + location);
                    Device.OpenUri(uri);
                }
                else if (Device.OS == TargetPlatform.Android)
                {
                    // Android geo URI, e.g. "geo:12.9,77.6?q=12.9,77.6", which centres on the
                    // point and also searches for it.
                    Uri uri = new Uri("geo:" + location + "?q=" + location);
                    Device.OpenUri(uri);
                }
            }
        }

        async Task GetTrackerList()
        {
            try
            {
                // Query carries employee code, both dates formatted by App.GetDate and the current
                // page index.
                var List = await ServiceLayer.GetResponseFromWebService.GetResponse<ServiceLayer.ServiceClasses.RootObjectGPSTracker>
                    (ServiceLayer.ServiceURL.GetTrackerList + "?EmpCd=" + App.MyEmployeeId + "&FromDate=" + App.GetDate(DPickerFrom.Date) + "&ToDate=" + App.GetDate(DPickerTo.Date) + "&Index=" + index);
                if (List != null)
                {
                    // A true Flag with a null list leaves the current rows and visibility
                    // unchanged.
                    if (List.Flag)
                    {
                        if (List.LstGPSDtl != null)
                        {
                            LstTracker.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            // The field is replaced by the returned page, so after a load-more
                            // only that page is bound.
                            objTrackerList = List.LstGPSDtl;
                            foreach (var data in List.LstGPSDtl)
                            {
                                data.LatLong = data.Latitude + "," + data.Longitude;
                            }
                            LstTracker.ItemsSource = objTrackerList;
                        }
                    }
                    else
                    {
                        // Flag false is treated as no records for the range.
                        LstTracker.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                        objTrackerList.Clear();
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (System.Net.WebException)
            {
                // Only WebException is handled here; other exceptions reach the caller.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }


        protected override bool OnBackButtonPressed()
        {
            // Replacing the main page with the side menu and returning true stops the default back
            // navigation.
            App.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }


        async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // Example: totalItems 25 gives 2.5, rounded up to 3 pages.
                var value = (decimal)totalItems / 10;
                decimal itemCount;
                if (totalItems != 0)
                {
                    itemCount = Math.Ceiling(value);
                    if (index <= itemCount && objTrackerList != null && e.Item != null)
                    {
                        // Only reaching the last bound row, compared by reference, triggers the
                        // next page.
                        if (e.Item == objTrackerList[objTrackerList.Count - 1])
                        {
                            // index is incremented before the check below. From index 3 with 3
                            // pages it becomes 4 and nothing is fetched, but the value stays 4
                            // until OnDisappearing.
                            index = index + 1;
                            if (index <= itemCount && App.CheckInternetConnection())
                            {
                                Indicatior.IsVisible = true;
                                Indicatior.IsRunning = true;
                                await GetTrackerList();
                                Indicatior.IsRunning = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during paging, not only network ones, shows the not-responding
                // alert.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }
    }
}
