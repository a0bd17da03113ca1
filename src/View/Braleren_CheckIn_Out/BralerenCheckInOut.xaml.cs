/*
 * Shows the employee's check-in and check-out records for today and records a new check-in or
 * check-out from the device's GPS position. OnAppearing and pull-to-refresh reset the page number
 * to 1 and call CallWebserviceForAllLeaveStatus. Online, that method loads a page from the web
 * service, sets the button text from the first record's type, and adds the items to objDtl.
 * Offline, it reads local SQLite data instead. Loadmorelist raises index when the last item
 * scrolls into view and fetches the next page. btninout_Clicked needs a site chosen in the picker,
 * then reads the position, looks up an address and starts the geofence service.
 */
using HRMS.Controls;
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using HRMS.View;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Xamarin.Forms;

namespace HRMS.View.Braleren_CheckIn_Out
{
    
    public partial class BralerenCheckInOut : ContentPage
    {
        /// <summary>
        /// 1-based page number shared by the loader, the refresh handler and the paging handler; it
        /// goes into the query string as "index".
        /// </summary>
        int index = 1;
        /// <summary>
        /// Record count from the server's TotalCount; Loadmorelist divides it by 10 to get the page
        /// count, and 0 turns paging off.
        /// </summary>
        int totalAllApplications;
        /// <summary>
        /// URL used for pages after the first; only the index value at its end is replaced.
        /// </summary>
        string GlobalUrl = string.Empty;
       
        /// <summary>
        /// The two button labels also become the Type of a new record and appear in the
        /// confirmation prompt.
        /// </summary>
        private string str_checkin = "CheckIn";
        private string str_checkout = "CheckOut";
        LocationRepository repoLocationRepository;
        /// <summary>
        /// Holds the rows of every page loaded so far; it is rebuilt when page 1 loads and added to
        /// for later pages.
        /// </summary>
        private ObservableCollection<LstODCheckIODtl> objDtl;
        public BralerenCheckInOut()
        {
			InitializeComponent();
            btninout.Text = str_checkin;
            lbl_time.Text = "";
            
        }
        #region OnAppearing

        protected async override void OnAppearing()
        {
            // Recreated on each appearance from the app's SQLite platform and database path; the
            // offline branch of the loader reads from it.
            repoLocationRepository = new LocationRepository(App._sqlitePlatform, App._dbpath);
            index = 1;
            
            Indicatior.IsRunning = true;
            // OnAppearing runs each time the page comes back into view, so the guard stops the
            // site list being added again; entry 0 is a placeholder that the button handler
            // rejects.
            if (pickSiteName.Items.Count == 0)
            {
                pickSiteName.Items.Add("Select Site Name");
                pickSiteName.Items.Add("Northfield Energies");
                pickSiteName.Items.Add("Riverbend Renewables");
                pickSiteName.Items.Add("Lakeside Terminal");
                pickSiteName.Items.Add("Hilltop Wind Works");
            }
            await CallWebserviceForAllLeaveStatus();
            Indicatior.IsRunning = false;
        }
        #endregion
        #region get response web service and after getting response bind that data
        private async System.Threading.Tasks.Task CallWebserviceForAllLeaveStatus()
        {
            try
            {
                Indicatior.IsRunning = true;

                if (App.CheckInternetConnection())
                {
                    string url = string.Empty;
                    string today1 = App.GetDate(DateTime.Now);
                    // From and to are both today, so only today's records come back, for example
                    // EmpCd=E1&FromDate=d&ToDate=d&index=1.
                    url = ServiceURL.GetCheckiodata + "EmpCd=" + App.MyEmployeeId + "&FromDate=" + today1 + "&ToDate=" + today1 + "&index=" + index;
                    // For page 1 the full URL is stored. For later pages the text from "index" on
                    // is cut off and rebuilt, so "...&index=2" becomes "...&index=3".
                    if (index == 1 ||GlobalUrl == string.Empty)
                        GlobalUrl = url;
                    else
                    {
                        int location = GlobalUrl.IndexOf("index");
                        GlobalUrl = GlobalUrl.Substring(0, location) +"index="+ index;
                    }
                       

                    RootObjectLstODCheckIODtl RootObject;
                    if (index == 1)
                         RootObject = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(url);
                    else
                        RootObject =    await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(GlobalUrl);



                    if (RootObject != null)
                    {
                        if (RootObject.Flag)
                        {
                            AbsMain.IsVisible = true;
                            this.NoRecordFound.IsVisible = false;
                            this.lstApplication.IsVisible = true;
                            // TotalCount drives the page count in Loadmorelist.
                            totalAllApplications = Convert.ToInt32(RootObject.TotalCount);
                            // The button state is taken only from page 1, whose first record is
                            // treated as the latest action. A type containing "Out" means the user
                            // is checked out, so the next action offered is CheckIn.
                            if (index == 1)
                            {
                                //CHECK IN MEANS START
                                if (Convert.ToString(RootObject.LstODCheckIODtl.ElementAt(0).Type).Contains("Out"))
                                {
                                    btninout.Text = str_checkin;
                                    lbl_time.Text = "";
                                    App.GeoStart = 0;
                                }
                                else
                                {
                                    btninout.Text = str_checkout;
                                    lbl_time.Text = "Checked-In @" + Convert.ToString(RootObject.LstODCheckIODtl.ElementAt(0).Track_DateTime); 
                                    App.GeoStart = 1;

                                }

                            }
                            // Starting a new collection on page 1 stops a refresh from adding the
                            // same rows again; later pages are appended to the existing
                            // collection.
                            if (objDtl == null || index == 1)
                            {
                                objDtl = new ObservableCollection<LstODCheckIODtl>();
                            }
                            
                            foreach (var var in RootObject.LstODCheckIODtl)
                            {
                                objDtl.Add(var);
                            }
                            // Setting ItemsSource to the same collection again keeps every page
                            // loaded so far in the list.
                            lstApplication.ItemsSource = objDtl;
                        }
                        
                        else
                        {
                            // A false Flag from the server means there are no records, so the
                            // no-record view replaces the list.
                            if (RootObject.Flag == false)
                            {
                                AbsMain.IsVisible = false;
                                this.NoRecordFound.IsVisible = true;
                            }
                        }
                    }
                    else
                    {
                        // A null result is treated as a server failure: the list is hidden and an
                        // alert is shown.
                        AbsMain.IsVisible = false;
                        this.NoRecordFound.IsVisible = true;
                        await this.DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                else
                {
                    // Without internet the list shows locally stored rows, and there is no paging.
                    // The status and time of the first row set the button text and label in the
                    // same way as online.
                    var query = repoLocationRepository.GetData_CheckInout();
                    if (query != null)
                    {
                        if (query.Count > 0)
                        {
                            AbsMain.IsVisible = true;
                            this.NoRecordFound.IsVisible = false;
                            this.lstApplication.IsVisible = true;
                            lstApplication.ItemsSource = query;

                            if (Convert.ToString(query.ElementAt(0).CheckInOut_status).Contains("Out"))
                            {
                                btninout.Text = str_checkin;
                                lbl_time.Text = "";
                            }
                            else
                            {
                                btninout.Text = str_checkout;
                                lbl_time.Text = "Checked-In @" + Convert.ToString(query.ElementAt(0).Datetime);
                            }
                        }
                        else
                        {
                            // An empty or null local result still shows the empty list and offers
                            // CheckIn.
                            this.NoRecordFound.IsVisible = false;
                            this.lstApplication.IsVisible = true;
                            btninout.Text = str_checkin;
                        }
                    }
                    else
                    {
                        this.NoRecordFound.IsVisible = false;
                        this.lstApplication.IsVisible = true;
                        btninout.Text = str_checkin;
                    }
                }

            }
            catch (Exception e)
            {
                // Errors are only logged: the stack trace is written to Log.txt through the
                // platform service, and the finally block stops the spinner.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", e.StackTrace);
            }
            finally
            {
                Indicatior.IsRunning = false;
            }
        }
        #endregion
        #region List refresh     
        /// <summary>
        /// Pull-to-refresh handler. Pulling is turned off while loading so a second pull cannot
        /// start a second load. Setting index to 1 makes the loader rebuild the collection.
        /// </summary>
        async void LstPulled(object sender, EventArgs e)
        {
            lstApplication.IsPullToRefreshEnabled = false;
            index = 1;
            if (App.CheckInternetConnection())
            {
                Indicatior.IsRunning = true;
                await CallWebserviceForAllLeaveStatus();
                Indicatior.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.LInternetConnection);
            }
            // Clearing IsRefreshing ends the list's refresh animation, which would otherwise keep
            // spinning.
            lstApplication.IsRefreshing = false;
            lstApplication.IsPullToRefreshEnabled = true;
        }
        #endregion

        #region Load more page

        /// <summary>
        /// Runs as each list item appears and loads the next page only when the last item loaded so
        /// far appears. With 10 rows a page and TotalCount 25, pages = 2.5, which rounds up to 3.
        /// index goes 1 to 2 to 3, with a fetch each time, and at 4 nothing more is fetched.
        /// </summary>
        async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {

                if (totalAllApplications != 0)
                {
                    var pages = (decimal)totalAllApplications / 10;
                    var TotalPages = Math.Ceiling(pages);
                    if (index <= TotalPages)
                    {
                        if (objDtl != null)
                        {
                            if (e.Item != null)
                            {
                                    // Every row other than the last one appearing returns here, so
                                    // each scroll to the bottom raises index by one.
                                    if (e.Item != objDtl[objDtl.Count - 1])
                                    return;


                                index++;
                                if (index <= TotalPages )
                                {
                                    if (App.CheckInternetConnection())
                                    {
                                        Indicatior.IsRunning = true;
                                        await CallWebserviceForAllLeaveStatus();
                                        Indicatior.IsRunning = false;
                                    }
                                    else
                                        await this.DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                                }
                            }

                        }
                    }
                }
            }

            catch (Exception exc)
            { 
                // A load failure while paging both alerts the user and writes the stack trace to
                // Log.txt.
                if (exc != null)
                {
                    
                    await this.DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
                }
            }
        }
        #endregion
       
        /// <summary>
        /// Sets the site coordinates held on App for picker entries 1 to 4. The placeholder at 0
        /// leaves the previous values unchanged.
        /// </summary>
        private void pickSiteName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickSiteName.SelectedIndex == 1)
            {
                App.User_lat =30.437089;
                App.User_long =74.332747;
            }
            else if(pickSiteName.SelectedIndex==2)
            {
                App.User_lat = 30.513997;
                App.User_long = 76.241981;
            }
            else if (pickSiteName.SelectedIndex == 3)
            {
                App.User_lat = 17.229783;
                App.User_long = 78.432247;
            }
            else if(pickSiteName.SelectedIndex == 4)
            {
                App.User_lat = 29.729992;
                App.User_long = 75.31;
            }

        }
        /// <summary>
        /// An address longer than this is cut, so a 300-character address keeps its first 250
        /// characters.
        /// </summary>
        private int maxLength = 250;

        #region button Click
        /// <summary>
        /// Format string with {0} for latitude and {1} for longitude, used to look up the place
        /// name.
        /// </summary>
        string googleAPI = ServiceURL.GeocodeURL;
        /// <summary>
        /// The button is disabled during the whole flow so repeated taps cannot start a second
        /// record; the finally block turns it back on on every path, returns included.
        /// </summary>
        async void btninout_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (pickSiteName.SelectedItem != null && pickSiteName.SelectedIndex != 0)
                {
                    btninout.IsEnabled = false;
                    if (App.CheckInternetConnection())
                    {
                        // With GPS off, the user may open the location settings, and the tap ends
                        // there without a record.
                        if (!App.CheckGPSConnection())
                        {
                            if (await this.DisplayAlert(AppResources.NewHomeTitleLocationIOS, AppResources.NewHomeLocationIOS, AppResources.LYes, AppResources.LNo))
                            {
                                DependencyService.Get<IMoveToLocationSetting>().MoveToLocationSetting();
                            }
                            return;
                        }
                        // The prompt names the current action, such as "CheckIn" or "CheckOut";
                        // answering No ends the flow.
                        if (!await this.DisplayAlert("", "Are you sure you want " + this.btninout.Text + "?", "Yes", "No"))
                        {
                            return;
                        }
                        Indicatior.IsRunning = true;
                        bool flag = App.CheckGPSConnection();
                        Position position = null;
                        if (flag == true)
                        {

                            #region Collect Geolocater 
                            try
                            {
                                // iOS gets the position from a platform service. Other platforms
                                // ask the geolocator for 50-metre accuracy and wait up to 20000
                                // ms.
                                if (Device.OS == TargetPlatform.iOS)
                                {
                                    position = DependencyService.Get<IGPSConnectivity>().GetCurrentPossition();
                                }
                                else
                                {
                                    var locator = CrossGeolocator.Current;
                                    locator.DesiredAccuracy = 50;
                                    locator.AllowsBackgroundUpdates = true;
                                    position = await locator.GetPositionAsync(20000, new System.Threading.CancellationToken?(), false);
                                }
                                

                                if (position == null)
                                {
                                    await this.DisplayAlert(AppResources.LMessage, "Location is disabled or not detected !", "OK");
                                    return;
                                }

                            }
                            catch (Exception ex)
                            {
                                // A failure to read the position ends the tap silently; the
                                // finally block resets the button and spinner.
                                var xs = ex.Message;
                                position = null;

                                return;

                            }
                            #endregion
                            #region current place name find
                            // Each coordinate is rounded to five decimals by formatting and
                            // parsing, so 30.4370891 becomes 30.43709, and put into the lookup
                            // URL.
                            string url = string.Format(googleAPI, Convert.ToDouble(String.Format("{0:0.00000}", position.Latitude)), Convert.ToDouble(String.Format("{0:0.00000}", position.Longitude)));
                            string CurrentAddress = "";
                            try
                            {
                                // XElement.Load fetches and parses the XML reply. Status "OK"
                                // takes the first result's formatted_address, and any other status
                                // gives a fixed text. If the request fails, the address stays
                                // empty.
                                XElement x = XElement.Load(url);
                                if (x.Element("status").Value == "OK")
                                {
                                    CurrentAddress = x.Element("result").Element("formatted_address").Value;

                                }
                                else
                                {
                                    CurrentAddress = "Place Name Not Found.";
                                }




                            }
                            catch (Exception ex)
                            {

                            }
                            if (CurrentAddress.ToCharArray().Count() > maxLength)
                            {
                                CurrentAddress = CurrentAddress.Substring(0, maxLength);
                            }




                            #endregion
                            // Builds a one-item list of the new record with the same rounded
                            // coordinates and this device's id, and serializes it to JSON.
                            var Posting = new List<Post_checkiodata>();
                            var NewPoints = new Post_checkiodata();
                            NewPoints.Emp_Cd = App.MyEmployeeId;
                            NewPoints.Latitude = Convert.ToDouble(String.Format("{0:0.00000}", position.Latitude));
                            NewPoints.Longitude = Convert.ToDouble(String.Format("{0:0.00000}", position.Longitude));
                            NewPoints.PlaceName = CurrentAddress;
                            NewPoints.DeviceId = App.DeviceId;

                            // Type is "CheckIn" or "CheckOut", taken from the button text.
                            NewPoints.Type = this.btninout.Text;


                            Posting.Add(NewPoints);

                            var json = JsonConvert.SerializeObject(Posting);

                            // The label shows the position just read next to the coordinates of
                            // the chosen site.
                            lbl_time.Text = "Checked-In @"+ Convert.ToString(NewPoints.Latitude) + " - " + Convert.ToString(NewPoints.Longitude) + " & is Site @" + Convert.ToString(App.User_lat) + " - "+ Convert.ToString(App.User_long);
                            DependencyService.Get<IGeoFencingService>().StartGeoFenceService();



                        }


                    }
                    else
                    {
                        // Without internet nothing is recorded; the user only gets a short toast.
                        HelperToast.ShortMessage(AppResources.LInternetConnection);

                    }
                }
                else
                {
                    // Shown when the picker still holds the placeholder or nothing is selected.
                    await this.DisplayAlert("Message", "Please Select Site Name for Check In !", "Ok");
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                Indicatior.IsRunning = false;
                btninout.IsEnabled = true;
            }

        }
        #endregion
    }
}
