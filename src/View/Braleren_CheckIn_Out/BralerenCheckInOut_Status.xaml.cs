/*
 * Shows the current employee's check-in and check-out records for a chosen date range. Rows come
 * page by page from a web service, or from the local SQLite table when there is no connection.
 * Handle_Tapped and LstPulled restart at page 1, and Loadmorelist moves to the next page when the
 * last row scrolls into view. All three go through CallWebserviceForAllLeaveStatus and share
 * index, GlobalUrl, objDtl and totalAllApplications. OnAppearing must run first, because it
 * creates the repository that the offline branch reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using System.Threading.Tasks;
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.View.Braleren_CheckIn_Out
{
    public partial class BralerenCheckInOut_Status : ContentPage
    {
        /// <summary>
        /// Total record count reported by the server; Loadmorelist divides it by a page size of 10
        /// to get the page count.
        /// </summary>
        int totalAllApplications;
        /// <summary>
        /// Page number, starting at 1, sent as the index query parameter.
        /// </summary>
        private int index = 1;
        LocationRepository repoLocationRepository;
        /// <summary>
        /// Holds the URL of the first page; later pages reuse it with only the index value
        /// replaced.
        /// </summary>
        private string GlobalUrl = string.Empty;

        private string str_checkin = "CheckIn";
        private string str_checkout = "CheckOut";
        private string googleAPI = ServiceURL.GeocodeURL;

        /// <summary>
        /// Collects server rows across pages; it is recreated whenever page 1 is loaded.
        /// </summary>
        ObservableCollection<LstODCheckIODtl> objDtl;

        public BralerenCheckInOut_Status()
        {
            InitializeComponent();

            DPickerFrom.Format = "dd/MM/yyyy";
            DPickerTo.Format = "dd/MM/yyyy";

            DPickerFrom.MaximumDate = System.DateTime.Now;
            DPickerTo.MaximumDate = System.DateTime.Now;

            // A visible hint means the user has not picked that date yet; Handle_Tapped relies on
            // this.
            DPickerFrom.Focused += (object sender, FocusEventArgs e) =>
            {
                DPickerFromHint.IsVisible = false;
            };

            DPickerTo.Focused += (object sender, FocusEventArgs e) =>
            {
                DPickerToHint.IsVisible = false;
            };
        }
        protected async override void OnAppearing()
        {
            // Runs on every appearance; the offline branch of CallWebserviceForAllLeaveStatus
            // needs this repository to exist.
            repoLocationRepository = new LocationRepository(App._sqlitePlatform, App._dbpath);
        }

        private async Task CallWebserviceForAllLeaveStatus()
        {
            try
            {
                Indicatior.IsRunning = true;

                if (App.CheckInternetConnection())
                {
                    string url = string.Empty;
                    string fromDate = App.GetDate(DPickerFrom.Date);
                    string toDate = App.GetDate(DPickerTo.Date);
                    url = ServiceURL.GetCheckiodata + "EmpCd=" + App.MyEmployeeId + "&FromDate=" + fromDate + "&ToDate=" + toDate + "&index=" + index;

                    // Later pages cut GlobalUrl at the first "index" and append the new value, so
                    // "...&index=1" becomes "...&index=3" for page 3. Dates picked after page 1
                    // therefore do not affect later pages.
                    if (this.index == 1 || GlobalUrl == string.Empty)
                        GlobalUrl = url;
                    else
                    {
                        int MyIndex = GlobalUrl.IndexOf("index");
                        GlobalUrl = GlobalUrl.Substring(0, MyIndex) + "index=" + this.index;
                    }

                    RootObjectLstODCheckIODtl objRoot = null;

                    // Page 1 uses the URL just built from the current pickers.
                    if (this.index == 1)
                    {
                        objRoot = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(url);
                    }
                    else
                    {
                        objRoot = await GetResponseFromWebService.GetResponse<RootObjectLstODCheckIODtl>(GlobalUrl);
                    }

                    if (objRoot != null)
                    {
                        if (objRoot.Flag == true)
                        {
                            AbsMain.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;

                            // Loadmorelist uses this value to decide whether more pages exist.
                            totalAllApplications = Convert.ToInt32(objRoot.TotalCount);

                            // Replacing the collection on page 1 stops a refresh or new search
                            // from appending to old rows.
                            if (objDtl == null || index == 1)
                            {
                                objDtl = new ObservableCollection<LstODCheckIODtl>();
                            }

                            foreach (var item in objRoot.LstODCheckIODtl)
                            {
                                objDtl.Add(item);
                            }
                            lstApplication.ItemsSource = objDtl;

                        }
                        else if (!objRoot.Flag)
                        {
                            AbsMain.IsVisible = false;
                            NoRecordFound.IsVisible = true;
                        }
                    }
                    else
                    {
                        // A null response is treated as a server failure and reported to the user.
                        AbsMain.IsVisible = false;
                        NoRecordFound.IsVisible = true;
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                else
                {
                    // Offline, all locally stored rows are shown at once without paging. objDtl is
                    // left unchanged, so Loadmorelist will not match these rows.
                    List<tbl_CheckInOut> lstlocdtl = repoLocationRepository.GetData_CheckInout();
                    if (lstlocdtl != null)
                    {
                        if (lstlocdtl.Count > 0)
                        {
                            AbsMain.IsVisible = true;
                            NoRecordFound.IsVisible = false;
                            lstApplication.IsVisible = true;
                            lstApplication.ItemsSource = lstlocdtl;
                        }
                        else
                        {
                            // With empty or null local data, the list is shown empty rather than
                            // showing the no-record message.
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
                // Only the stack trace is written to the log; the finally block always stops the
                // indicator.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
            finally
            {
                Indicatior.IsRunning = false;
            }

        }
        async void LstPulled(object sender, EventArgs e)
        {
            // Pull-to-refresh is disabled until this load finishes, so a second pull cannot start
            // another load meanwhile.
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
                // Offline pulls only show a toast; no local data is loaded here.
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
                    // For example, 25 records give ceil(2.5) = 3 pages.
                    decimal totalPages = Math.Ceiling(Convert.ToDecimal(totalAllApplications) / 10);

                    // Runs only when the item that appeared is the last one in objDtl. With 3
                    // pages, index goes from 3 to 4 here, and the check below then skips the call.
                    if ((index <= totalPages && objDtl != null) && e.Item != null && (e.Item == objDtl[objDtl.Count - 1]))
                    {
                        index++;

                        if (index <= totalPages)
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
                    // The user sees a generic alert, and the stack trace is then logged.
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }

        }
        private async void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only one date picked triggers a prompt. If neither is picked, both hints stay
                // visible and the load runs with the pickers' default dates.
                if (DPickerFromHint.IsVisible && !DPickerToHint.IsVisible)
                {
                    await DisplayAlert(AppResources.LMessage, "Please select From Date", "OK");
                }
                else if (!DPickerFromHint.IsVisible && DPickerToHint.IsVisible)
                {
                    await DisplayAlert(AppResources.LMessage, "Please select To Date", "OK");
                }
                else if (!DPickerFromHint.IsVisible && !DPickerToHint.IsVisible && DPickerFrom.Date > DPickerTo.Date)
                {
                    await DisplayAlert(AppResources.LMessage, "To Date should be grater than the From Date", "OK");
                }
                else
                {
                    // A new search restarts at page 1, so the results replace the earlier list.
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
