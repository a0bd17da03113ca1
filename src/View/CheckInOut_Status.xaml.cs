/*
 * Shows the signed-in employee's check-in and check-out records for a chosen date range in a list
 * that loads in pages. A search tap, a pull-to-refresh and the list's item-appearing event each
 * reset or advance the shared page index, then call one loader. The loader builds the request URL
 * from the date pickers, fetches a page and appends it to a collection kept across calls. With no
 * connection, the loader binds rows from the local repository instead, and that repository only
 * exists once OnAppearing has run. The date hint labels double as the flag that a date has not yet
 * been picked.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableRepository;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.TableAttributes;
using SQLite.Net;
using HRMS.ServiceLayer;
using System.Collections.Generic;
using HRMS.Interface;

namespace HRMS.View
{
    public partial class CheckInOut_Status : ContentPage
    {
        /// <summary>
        /// Page number, starting at 1, sent as the index query value. A new search or a pull resets
        /// it to 1, and Loadmorelist increments it.
        /// </summary>
        int index = 1;
        /// <summary>
        /// Record count reported by the server for the current search. Loadmorelist divides it by
        /// 10 to get the page count, and zero stops further paging.
        /// </summary>
        int totalAllApplications;
        LocationRepository repoLocationRepository;
        /// <summary>
        /// URL of the current search's first request. Later pages reuse it with only the index part
        /// replaced, so scrolling keeps the date range that was searched even if the pickers change
        /// afterwards.
        /// </summary>
        string GlobalUrl=string.Empty;
        public CheckInOut_Status()
        {
            InitializeComponent();
            // Pickers show day/month/year and cannot go past the current date.
            DPickerFrom.Format = "dd/MM/yyyy";
            DPickerTo.Format = "dd/MM/yyyy";
            DPickerFrom.MaximumDate = DateTime.Now;
            DPickerTo.MaximumDate = DateTime.Now;
            // The hint labels sit over the pickers. Hiding a hint on focus marks that date as
            // chosen, and Handle_Tapped validates by reading the hints' visibility.
            DPickerFrom.Focused += (sender, e) =>
            {
                DPickerFromHint.IsVisible = false;
            };
            DPickerTo.Focused += (sender, e) =>
            {
                DPickerToHint.IsVisible = false;
            };
        }

        string str_checkin = "CheckIn";
        string str_checkout = "CheckOut";

        /// <summary>
        /// Rows gathered across pages. The same instance is rebound as ItemsSource, so each new
        /// page appears below the earlier ones.
        /// </summary>
        ObservableCollection<LstODCheckIODtl> objDtl;

        string googleAPI = ServiceURL.GeocodeURL;

        protected async override void OnAppearing()
        {
            // Repository used by the loader's offline branch. It is created on every appearance,
            // so that branch fails if a load runs before the page appears.
            repoLocationRepository = new LocationRepository(App._sqlitePlatform, App._dbpath);
        }

        private async Task CallWebserviceForAllLeaveStatus()
        {
            try
            {
                Indicatior.IsRunning = true;
                if (App.CheckInternetConnection())
                {
                    var ApiURL = string.Empty;
                    string fDate = string.Empty; string tDate = string.Empty;
                    fDate = App.GetDate(DPickerFrom.Date);
                    tDate = App.GetDate(DPickerTo.Date);
                    ApiURL = ServiceURL.GetCheckiodata + "EmpCd=" + App.MyEmployeeId +"&FromDate="+fDate+"&ToDate="+tDate+ "&index="
                            + index;
                    // On the first page, or when no base URL is saved yet, the freshly built URL
                    // becomes the base for later pages.
                    if (index == 1 || GlobalUrl == string.Empty)
                    {
                        GlobalUrl = ApiURL;
                    }
                    else
                    {
                        // Cuts the saved URL at the first "index" and appends the new page number,
                        // so "...&ToDate=x&index=1" becomes "...&ToDate=x&index=2".
                        int i = GlobalUrl.IndexOf("index");
                        GlobalUrl = GlobalUrl.Substring(0, i) + "index=" + index;
                    }

                    // Page 1 uses the URL just built from the pickers; later pages use the saved
                    // base URL.
                    RootObjectLstODCheckIODtl objAllStatus = index == 1 ? objAllStatus = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(ApiURL) :objAllStatus = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(GlobalUrl);

                    if (objAllStatus != null)
                    {

                        if (objAllStatus.Flag)
                        {
                            AbsMain.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;
                            totalAllApplications = Convert.ToInt32(objAllStatus.TotalCount);

                            // A new search (index 1) starts a fresh collection, discarding earlier
                            // results; other pages append to the existing one.
                            if (objDtl == null || index == 1)
                            {
                                objDtl = new ObservableCollection<LstODCheckIODtl>();
                            }
                            foreach (var item in objAllStatus.LstODCheckIODtl)
                            {
                                objDtl.Add(item);
                            }

                            lstApplication.ItemsSource = objDtl;
                        }
                        else
                        {
                            if (!objAllStatus.Flag)
                            {
                                // A false Flag means the server returned no records for the range.
                                AbsMain.IsVisible = false;
                                NoRecordFound.IsVisible = true;
                            }
                        }
                    }
                    else
                    {
                        // A null response is treated as a server failure, so the list hides and an
                        // alert is shown.
                        AbsMain.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                else
                {
                    // Offline path: the repository call receives no dates, so the stored rows are
                    // shown unfiltered and without paging.
                    List<tbl_CheckInOut> Local_LeaveStatus_List = repoLocationRepository.GetData_CheckInout();
                    if (Local_LeaveStatus_List != null)
                    {
                        if (Local_LeaveStatus_List.Count > 0)
                        {
                            AbsMain.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;
                            lstApplication.ItemsSource = Local_LeaveStatus_List;
                        }
                        else
                        {
                            // An empty local list still leaves the list visible and the no-record
                            // label hidden.
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;
                        }
                    }
                    else
                    {
                        NoRecordFound.IsVisible = false;
                        lstApplication.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged by stack trace to Log.txt through the platform service and are
                // not shown to the user.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
            finally
            {
                // Runs on every path, including after an exception, so the spinner always stops.
                Indicatior.IsRunning = false;
            }
        }

        private async void LstPulled(object sender, EventArgs e)
        {
            // Pulling is disabled while the reload runs, so pulls cannot overlap; it is re-enabled
            // at the end.
            lstApplication.IsPullToRefreshEnabled = false;
            // Restarting at page 1 makes the loader rebuild the collection from scratch.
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

        private async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (totalAllApplications != 0)
                {
                    // Pages hold 10 records, so 23 records give Math.Ceiling(2.3) = 3 pages.
                    decimal totalCount = Math.Ceiling((decimal)totalAllApplications / 10);
                    // Paging only triggers when the item that appeared is the collection's last
                    // row, meaning the user reached the bottom.
                    if (index <= totalCount && objDtl != null
                        && e.Item != null && e.Item == objDtl[objDtl.Count - 1])
                    {
                        // Advanced before the call because the loader reads index. For example,
                        // with index 3 of 3 pages it becomes 4, and no request is made.
                        index = index + 1;
                        if (index <= totalCount)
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
            catch (Exception ex)
            {
                if (ex != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }

        private async void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Both hints showing means neither date was picked; the search still runs, using
                // whatever dates the pickers hold.
                if (DPickerFromHint.IsVisible && DPickerToHint.IsVisible)
                {  // Both dates are blank
                    index = 1;
                    await CallWebserviceForAllLeaveStatus();
                }
                else if (DPickerFromHint.IsVisible && !DPickerToHint.IsVisible) // From date is blank
                {
                    await DisplayAlert(AppResources.LMessage, "Please select From Date", "OK");
                }
                else if (!DPickerFromHint.IsVisible && DPickerToHint.IsVisible) // To date is blank
                {
                    await DisplayAlert(AppResources.LMessage, "Please select To Date", "OK");
                }
                else if (!DPickerFromHint.IsVisible && !DPickerToHint.IsVisible && DPickerFrom.Date > DPickerTo.Date) // from date is grater than end date
                {
                    await DisplayAlert(AppResources.LMessage, "To Date should be grater than the From Date", "OK");
                }
                else if (!DPickerFromHint.IsVisible && !DPickerToHint.IsVisible) // Both dates are not blank
                {
                    index = 1;
                    await CallWebserviceForAllLeaveStatus();
                }
               
            }
            catch (Exception)
            {
                
            }
        }
    }
}
