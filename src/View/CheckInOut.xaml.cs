/*
 * Shows today's check-in and check-out entries for the signed-in employee and lets them post a new
 * check-in or check-out with their GPS position and a looked-up place name. Appearing,
 * pull-to-refresh and a successful post all set index to 1 and call
 * CallWebserviceForAllLeaveStatus. That call fetches one page from the service, or reads locally
 * stored rows when there is no connection. Loadmorelist raises index when the last shown item
 * scrolls into view, so pages build up in objDtl. The button label doubles as state: it is set
 * from whether the first entry's type contains "Out", and its text is posted as the record type.
 */
using System;
using HRMS.Controls;
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Xml.Linq;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace HRMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInOut : ContentPage
    {
        /// <summary>
        /// Page number, starting at 1, sent as the index query value; Loadmorelist raises it and
        /// every full reload puts it back to 1.
        /// </summary>
        private int index = 1;
        /// <summary>
        /// Total record count reported by the service; Loadmorelist turns it into a page count at
        /// 10 per page, and zero stops further loading.
        /// </summary>
        private int totalAllApplications;
        /// <summary>
        /// URL of the first page, reused for later pages by swapping only its index part.
        /// </summary>
        private string GlobalUrl = string.Empty;
        /// <summary>
        /// Button labels; whichever is showing is also posted as the record Type, so the button
        /// text must stay exactly one of these two strings.
        /// </summary>
        private string str_checkin = "CheckIn";
        private string str_checkout = "CheckOut";
        /// <summary>
        /// Place names longer than this many characters are cut before posting.
        /// </summary>
        private int maxLength = 250;
        /// <summary>
        /// Used as a composite format string, with latitude as argument 0 and longitude as argument
        /// 1.
        /// </summary>
        string googleAPI = ServiceURL.GeocodeURL;
        /// <summary>
        /// Created in OnAppearing; it supplies rows when offline and stores a local copy of each
        /// accepted post.
        /// </summary>
        LocationRepository repoLocationRepository;
        /// <summary>
        /// Server rows from every page loaded so far; Loadmorelist checks its last element to
        /// detect the end of the list.
        /// </summary>
        ObservableCollection<LstODCheckIODtl> objDtl;
        /// <summary>
        /// Until data arrives, the page offers a check-in with no time shown.
        /// </summary>
        public CheckInOut()
        {
            InitializeComponent();
            btninout.Text = str_checkin;
            lbl_time.Text = "";
        }
        /// <summary>
        /// The repository is recreated and paging restarts every time the page is shown, so
        /// returning to the page always reloads from page 1.
        /// </summary>
        protected async override void OnAppearing()
        {
            repoLocationRepository = new LocationRepository(App._sqlitePlatform, App._dbpath);

            index = 1;
            await CallWebserviceForAllLeaveStatus();
        }

        /// <summary>
        /// Loads the check-in and check-out records for today's date and sets the list and the
        /// button state; page 1 replaces the shown rows and later pages append to them.
        /// </summary>
        async Task CallWebserviceForAllLeaveStatus()
        {
            try
            {
                Indicatior.IsRunning = true;
                if (App.CheckInternetConnection())
                {
                    string url = string.Empty;

                    // From and to are both today, so only today's entries are requested.
                    string fromdt = App.GetDate(DateTime.Now);
                    string todt = App.GetDate(DateTime.Now);

                    url = ServiceURL.GetCheckiodata + "EmpCd=" + App.MyEmployeeId + "&" + "FromDate=" + fromdt + "&" + "ToDate=" + todt + "&" + "index=" + index;
                    // For later pages the saved URL is cut at the first "index" and the new number
                    // appended, e.g. "...&ToDate=d&index=1" becomes "...&ToDate=d&index=3".
                    if (index == 1 || GlobalUrl == string.Empty)
                        GlobalUrl = url;
                    else
                    {
                        var idx = GlobalUrl.IndexOf("index");
                        GlobalUrl = GlobalUrl.Substring(0, idx) + "index=" + index;
                    }
                    RootObjectLstODCheckIODtl data;
                    if (index == 1)
                    {
                        data = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(url);
                    }
                    else
                    {
                        data = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(GlobalUrl);
                    }

                        if (data != null)
                    {
                        if (data.Flag)
                        {
                            AbsMain.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;

                            // Stored for Loadmorelist's page count.
                            totalAllApplications = Convert.ToInt32(data.TotalCount);
                            // Only the first page decides the button state, from its first
                            // element: a type containing "Out" means the next action is a
                            // check-in; otherwise a check-out is offered and the check-in time
                            // shown.
                            if (index == 1)
                            {
                                if (Convert.ToString(data.LstODCheckIODtl.ElementAt<LstODCheckIODtl>(0).Type).Contains("Out"))
                                {
                                    btninout.Text = str_checkin;
                                    lbl_time.Text = "";
                                }
                                else
                                {
                                    btninout.Text = str_checkout;
                                    lbl_time.Text = "Checked-In @" + Convert.ToString(data.LstODCheckIODtl.ElementAt<LstODCheckIODtl>(0).Track_DateTime);
                                }
                            }
                            // A fresh collection on page 1 keeps a refresh from duplicating rows;
                            // later pages add to the existing one.
                            if(objDtl == null || index == 1)
                            {
                                objDtl = new ObservableCollection<LstODCheckIODtl>();
                            }
                           
                            foreach (LstODCheckIODtl item in data.LstODCheckIODtl)
                            { 
                                objDtl.Add(item);
                            }
                            // Reassigned after each page so the list shows the combined rows.
                            lstApplication.ItemsSource = objDtl;

                        }
                        else
                        {
                            // A false flag means no records, so the empty-state view replaces the
                            // list.
                            if (!data.Flag)
                            {
                                AbsMain.IsVisible = false;
                                NoRecordFound.IsVisible = true;
                            }
                        }
                    }
                    else
                    {
                        // A null response is treated as a server failure.
                        AbsMain.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                else
                {
                    // Offline, locally saved rows are shown and their first row sets the button
                    // the same way the server data does.
                    List<tbl_CheckInOut> checkInOuts = repoLocationRepository.GetData_CheckInout();
                    if(checkInOuts != null)
                    {
                        if (checkInOuts.Count > 0)
                        {
                            AbsMain.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;
                            lstApplication.ItemsSource = checkInOuts;
                            if (Convert.ToString(checkInOuts.ElementAt<tbl_CheckInOut>(0).CheckInOut_status).Contains("Out"))
                            {
                                btninout.Text = str_checkin;
                                lbl_time.Text = "";
                            }
                            else
                            {
                                btninout.Text = str_checkout;
                                lbl_time.Text = "Checked-In @" + Convert.ToString(checkInOuts.ElementAt<tbl_CheckInOut>(0).Datetime);
                            }
                        }
                        else
                        {
                            // With no local rows, the list stays visible but empty and a check-in
                            // is offered.
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;
                            btninout.Text = str_checkin;
                        }
                    }
                    else
                    {
                        NoRecordFound.IsVisible = false;
                        lstApplication.IsVisible = true;
                        btninout.Text = str_checkin;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged to Log.txt through the platform service; the user sees no
                // message.
                await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", e.StackTrace);
            }
            finally
            {
                // Runs on every path, including after an exception.
                Indicatior.IsRunning = false;
            }
        }

        /// <summary>
        /// Pull-to-refresh is switched off while reloading so a second pull cannot start an
        /// overlapping load, and it is switched back on at the end whether or not the reload ran.
        /// </summary>
        private async void LstPulled(object sender, EventArgs e)
        {
            lstApplication.IsPullToRefreshEnabled = false;

            // Reset even when offline, so the next load starts from page 1.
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
            lstApplication.IsRefreshing = false;
            lstApplication.IsPullToRefreshEnabled = true;
        }


        /// <summary>
        /// Raised for each item that scrolls into view, but acts only when that item is the last
        /// one in objDtl. Pages are ceil(total / 10); decimal division keeps the fraction, so 23
        /// records give 2.3, rounded up to 3. With 23 records, index goes 1→2 and 2→3 with a load
        /// each time; at 3 it becomes 4, which exceeds 3, so nothing loads and the outer check then
        /// stops further increments.
        /// </summary>
        private async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (totalAllApplications != 0)
                {
                    decimal roundupVal = Math.Ceiling((totalAllApplications) / 10m);

                    if (index <= roundupVal)
                    {
                        if (objDtl != null)
                        {
                            if (e.Item != null)
                            {
                                if (e.Item == objDtl[objDtl.Count - 1])
                                {
                                    index = index + 1;
                                    if (index <= roundupVal)
                                    {
                                        if (App.CheckInternetConnection())
                                        {
                                            Indicatior.IsRunning = true;

                                            await CallWebserviceForAllLeaveStatus();
                                            Indicatior.IsRunning = false;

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
                }
            }
            catch (Exception ex)
            {
                // Failures during load-more both alert the user and log the stack trace.
                if (ex != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Posts a check-in or check-out after confirmation. The button stays disabled for the
        /// whole run and is re-enabled in finally, which also covers the early returns.
        /// </summary>
        private async void btninout_Clicked(object sender, EventArgs e)
        {
            try
            {
                btninout.IsEnabled = false;
                if (App.CheckInternetConnection())
                {
                    if (App.CheckGPSConnection())
                    {
                        // The prompt quotes the current button text, which is the action about to
                        // be posted.
                        bool answer = await DisplayAlert("", "Are you sure you want " + btninout.Text + "?", "Yes", "No");
                        if (!answer)
                            return;

                        Indicatior.IsRunning = true;
                    }
                    else
                    {
                        // With GPS off, the user may be sent to the device location settings, and
                        // nothing is posted.
                        var answer = await DisplayAlert(AppResources.NewHomeTitleLocationIOS, AppResources.NewHomeLocationIOS, AppResources.LYes, AppResources.LNo);
                        if (answer)
                            DependencyService.Get<IMoveToLocationSetting>().MoveToLocationSetting();

                        return;
                    }
                    if (App.CheckGPSConnection())
                    {
                        Position position = null;

                        try
                        {
                            // iOS gets its position from a platform service; other platforms ask
                            // Geolocator for 50 m accuracy and wait up to 20000 ms.
                            if (Device.OS == TargetPlatform.iOS)
                            {
                                position = DependencyService.Get<HRMS.Interface.IGPSConnectivity>().GetCurrentPossition();
                            }
                            else
                            {
                                var locator = CrossGeolocator.Current;
                                locator.DesiredAccuracy = 50;
                                locator.AllowsBackgroundUpdates = true;

                                position = await locator.GetPositionAsync(20000);
                            }
                            if (position != null)
                            {
                                // Coordinates are rounded to five decimals by formatting and
                                // parsing back, e.g. 12.3456789 becomes 12.34568; the same
                                // rounding is used for the posted values.
                                string url = string.Format(googleAPI, Convert.ToDouble(string.Format("{0:0.00000}", position.Latitude)), Convert.ToDouble(string.Format("{0:0.00000}", position.Longitude)));
                                string currentaddress = "";
                                try
                                {
                                    // Loads the reverse-geocoding result as XML; a status other
                                    // than "OK" gives a fixed message, and any exception leaves
                                    // the address empty and the post continues.
                                    XElement xmlles = XElement.Load(url);
                                    if (xmlles.Element("status").Value != "OK")
                                        currentaddress = "Place Name Not Found.";
                                    else
                                    {
                                        currentaddress = xmlles.Element("result").Element("formatted_address").Value;
                                    }
                                }
                                catch (Exception e2)
                                {
                                }
                                // Example: a 300-character address is cut to its first 250
                                // characters.
                                if (currentaddress.ToCharArray().Count() > maxLength)
                                {
                                    currentaddress = currentaddress.Substring(0, maxLength);
                                }

                                // The service receives a JSON array, here holding one record.
                                List<Post_checkiodata> data = new List<Post_checkiodata>();

                                Post_checkiodata post_Checkiodata = new Post_checkiodata();
                                post_Checkiodata.Emp_Cd = App.MyEmployeeId;
                                post_Checkiodata.Latitude = Convert.ToDouble(string.Format("{0:0.00000}", position.Latitude));
                                post_Checkiodata.Longitude = Convert.ToDouble(string.Format("{0:0.00000}", position.Longitude));
                                post_Checkiodata.PlaceName = currentaddress;
                                post_Checkiodata.DeviceId = App.DeviceId;
                                post_Checkiodata.Type = btninout.Text;

                                data.Add(post_Checkiodata);

                                var jsonstring = JsonConvert.SerializeObject(data);
                                var data2 = await GetResponseFromWebService.GetResponsePostData<Postcheckioresponse>(ServiceURL.PostCheckiodata, jsonstring);

                                if (data2 != null)
                                {
                                    if (data2.Flag)
                                    {
                                        // On acceptance, a local copy is saved with the server's
                                        // posted time, so offline viewing shows it, and page 1 is
                                        // reloaded so the button flips to the other action.
                                        repoLocationRepository.AddCheckInOut(new tbl_CheckInOut { EmpCd = post_Checkiodata.Emp_Cd, CheckInOut_status = post_Checkiodata.Type, Datetime = data2.PostedDateTime, Lat = post_Checkiodata.Latitude, Long = post_Checkiodata.Longitude, Place = post_Checkiodata.PlaceName });
                                        HelperToast.ShortMessage("Check-In/Out Successfully.");
                                        index = 1;
                                        await CallWebserviceForAllLeaveStatus();
                                    }
                                    else
                                    {
                                        // A rejected post shows the service's own message.
                                        await DisplayAlert(AppResources.LMessage, data2.Message, "OK");
                                    }
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                                }
                            }
                            else
                            {
                                await DisplayAlert(AppResources.LMessage, "Location is disabled or not detected !", "OK");
                            }
                        }
                        catch (Exception localEx)
                        {
                            // Location and posting errors are swallowed here; finally still stops
                            // the indicator and re-enables the button.
                            string msg = localEx.Message;
                            position = null;
                        }
                    }
                }
                else
                {
                    // Without a connection, nothing is attempted beyond this toast.
                    HelperToast.ShortMessage(AppResources.LInternetConnection);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after every path, including the early returns after the confirmation or GPS
                // prompts.
                Indicatior.IsRunning = false;
                btninout.IsEnabled = true;             
            }
        }
    }
}
