/*
 * Shows the signed-in employee's travel applications in a paged list. It loads them from the web
 * service when a connection is available and from a local SQLite cache otherwise. Each page
 * received online is written into the cache through the repository, so later offline loads can
 * rebuild the list from stored rows. The shared index field names the page to fetch next: it is
 * reset to 1 on disappearing and on refresh, advanced by the scroll handler, and read by the fetch
 * method. Tapping an item's image opens its summary page.
 */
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
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelFindApplication : ContentPage
    {
        /// <summary>
        /// Recreated by every constructor call against the app's SQLite path; because it is static,
        /// the most recently constructed page's repository is the one other code sees.
        /// </summary>
        public static TravelFindRepository repoTravelFind { get; private set; }
        /// <summary>
        /// One-based page number sent to the service; while it is 1, the next successful fetch
        /// replaces the list instead of appending to it.
        /// </summary>
        public int index = 1;
        /// <summary>
        /// Total record count reported by the service, used with a page size of 10 to work out the
        /// last page.
        /// </summary>
        public int totalItems;
        /// <summary>
        /// Collection bound to lst_find; page 1 from the service replaces this reference with the
        /// response's own collection, so readers should always go through the field.
        /// </summary>
        public ObservableCollection<SbFindMode> tempFindObj = new ObservableCollection<SbFindMode>();
        public TravelFindApplication()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            repoTravelFind = new TravelFindRepository(App._sqlitePlatform, App._dbpath);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Makes sure the cache table exists before either branch reads or inserts rows.
            repoTravelFind.CreateTable();
            if (App.CheckInternetConnection())
            {
                Indicatior_Find.IsRunning = true;
                await GetTravelApplicationFindList();
                Indicatior_Find.IsRunning = false;
            }

            else
            {

                // Offline: rebuild the list from cached rows, copying each stored field onto a new
                // SbFindMode so the same item template can bind to it.
                List<TravelFindList> DAtaFromDb = repoTravelFind.GetData();
                if (DAtaFromDb != null && DAtaFromDb.Count > 0)
                {
                    lst_find.IsVisible = true;
                    tempFindObj.Clear();
                    foreach (var item in DAtaFromDb)
                    {
                        SbFindMode objSbFindMode = new SbFindMode();
                        objSbFindMode.ApplicationID = item.ApplicationID;
                        objSbFindMode.ApprovalStatus = item.ApprovalStatus;
                        objSbFindMode.EmpGrade = item.EmpGrade;
                        objSbFindMode.Emp_Cd = item.EmpCd;
                        objSbFindMode.Emp_Nm = item.EmpNm;
                        objSbFindMode.TravelExpenseApplicationID = item.TravelExpenseApplicationID;
                        objSbFindMode.TravelFromDate = item.TravelFromDate;
                        objSbFindMode.TravelToDate = item.TravelToDate;
                        objSbFindMode.TravelTypeNm = item.TravelTypeNm;
                        tempFindObj.Add(objSbFindMode);
                    }
                    lst_find.ItemsSource = tempFindObj;
                }
                else
                {
                    // With no cached rows, the collection is emptied and the list hidden.
                    tempFindObj.Clear();
                    lst_find.IsVisible = false;
                }
            }

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Resetting here makes the next OnAppearing fetch page 1 and replace the list rather
            // than append the same rows again.
            index = 1;
        }
        public async void Add_img_Tapped(object sender, EventArgs args)
        {
            Image img = sender as Image;
            // The image's ClassId carries its row's TravelExpenseApplicationID, which is how the
            // tapped row is found in tempFindObj.
            string objClassId = img.ClassId;


            // Pushes only when the top page is not already a TravelApplicationSummary, so quick
            // repeated taps do not stack several summary pages.
            if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(TravelApplicationSummary))
            {
                var temp = tempFindObj.First(x => x.TravelExpenseApplicationID == objClassId);
                if (temp != null)
                    await Navigation.PushAsync(new TravelApplicationSummary(temp.TravelExpenseApplicationID));

            }

        }
        private async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // Number of pages at 10 items each, rounded up: 23 items gives 2.3, so 3 pages.
                decimal pagePos = Math.Ceiling(totalItems / Decimal.Parse("10"));
                if (totalItems != 0)
                {
                    if (index <= pagePos)
                    {
                        if (tempFindObj != null && e.Item != null)
                        {
                            // The next page is fetched only when the item coming into view is, by
                            // reference, the last one in the collection.
                            if (e.Item == tempFindObj[tempFindObj.Count - 1])
                            {
                                // With 23 items and index 1, reaching the end sets index to 2 and
                                // loads page 2; at index 3 the increment gives 4, which exceeds 3,
                                // so nothing is fetched.
                                index = index + 1;
                                if (index <= pagePos)
                                {
                                    if (App.CheckInternetConnection())
                                    {
                                        Indicatior_Find.IsVisible = true;
                                        Indicatior_Find.IsVisible = true;
                                        Indicatior_Find.IsRunning = true;
                                        await GetTravelApplicationFindList();
                                        Indicatior_Find.IsRunning = false;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure is reported with a generic alert, and its stack trace is written to
                // Log.txt through the platform's ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);

            }

        }
        private async Task GetTravelApplicationFindList()
        {
            try
            {
                // The query string carries the signed-in employee code and the current page index.
                var ObjRootObjectTravelFind = await GetResponseFromWebService.GetResponse<RootObjectTravelFindAppList>(ServiceURL.GetTravelAppFindList + "?Emp_Cd=" + App.MyEmployeeId + "&index=" + index);
                if (ObjRootObjectTravelFind != null)
                {
                    if (ObjRootObjectTravelFind.Flag)
                    {
                        totalItems = Convert.ToInt32(ObjRootObjectTravelFind.TotalCount);
                        foreach (var item in ObjRootObjectTravelFind.SbFindMode)
                        {
                            // Each received item is stored in the cache so the offline branches
                            // can show it later.
                            repoTravelFind.Insert(item);
                        }
                        // Page 1, or a missing collection, replaces the bound collection with the
                        // response's; later pages are appended to it.
                        if (tempFindObj == null || index == 1)
                        {
                            tempFindObj = new ObservableCollection<SbFindMode>();
                            tempFindObj = ObjRootObjectTravelFind.SbFindMode;
                        }
                        else
                        {
                            foreach (var item in ObjRootObjectTravelFind.SbFindMode)
                            {
                                tempFindObj.Add(item);
                            }
                        }
                        lst_find.ItemsSource = tempFindObj;
                        NoRecordFound.IsVisible = false;
                        lst_find.IsVisible = true;
                    }
                    else
                    {
                        // An unsuccessful flag on page 1 means there is nothing to show, so the
                        // no-record label replaces the list; on later pages the existing list is
                        // left as it is.
                        if (ObjRootObjectTravelFind.Flag == false && index == 1)
                        {
                            tempFindObj.Clear();
                            NoRecordFound.IsVisible = true;
                            lst_find.IsVisible = false;
                        }
                    }
                }
                else
                {
                    // A null response is treated as the service not responding.
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }

            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);

            }
        }
        /// <summary>
        /// Pull-to-refresh: starts again from page 1, loading from the service or from the cache
        /// the same way OnAppearing does.
        /// </summary>
        private async void LstFindPulled(object sender, EventArgs e)
        {
            tempFindObj.Clear();
            index = 1;
            if (App.CheckInternetConnection())
            {
                await GetTravelApplicationFindList();
            }

            else
            {
                List<TravelFindList> DAtaFromDb = repoTravelFind.GetData();
                if (DAtaFromDb != null && DAtaFromDb.Count > 0)
                {
                    lst_find.IsVisible = true;
                    tempFindObj.Clear();
                    foreach (var item in DAtaFromDb)
                    {
                        SbFindMode objSbFindMode = new SbFindMode();
                        objSbFindMode.ApplicationID = item.ApplicationID;
                        objSbFindMode.ApprovalStatus = item.ApprovalStatus;
                        objSbFindMode.EmpGrade = item.EmpGrade;
                        objSbFindMode.Emp_Cd = item.EmpCd;
                        objSbFindMode.Emp_Nm = item.EmpNm;
                        objSbFindMode.TravelExpenseApplicationID = item.TravelExpenseApplicationID;
                        objSbFindMode.TravelFromDate = item.TravelFromDate;
                        objSbFindMode.TravelToDate = item.TravelToDate;
                        objSbFindMode.TravelTypeNm = item.TravelTypeNm;
                        tempFindObj.Add(objSbFindMode);
                    }
                    lst_find.ItemsSource = tempFindObj;
                }
                else
                {
                    tempFindObj.Clear();
                    lst_find.IsVisible = false;
                }
            }
            // Stops the refresh spinner after either branch has finished.
            lst_find.IsRefreshing = false;
        }
    }
}
