/*
 * Shows the list of job vacancies and lets the user mark this page as a favorite. When the page
 * first appears and the device is online, it fetches vacancies from the web service, replaces the
 * local SQLite table with the new rows and binds them to the list. When offline, on a null
 * response or on a WebException, it shows the cached rows instead. The flag field stops further
 * fetches once a non-null response has been stored. A toolbar icon toggles the favorite state
 * through the side menu's favorite repository, whose StatusMessage carries each call's result.
 */
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.View.CompanyCommunication
{
    public partial class Career_New : ContentPage
    {
        VacancyRepository objVacancyRepository;

        List<LstVacancyDtl> lstObjVacancyList;
        /// <summary>
        /// Stays 0 until a non-null web response has been stored, and OnAppearing only loads data
        /// while it is 0, so an offline load is retried on the next appearance.
        /// </summary>
        int flag;

        /// <summary>
        /// Receives the favorite repository's StatusMessage from CheckFavorite; the value "1" means
        /// this page is already a favorite.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";

        public Career_New()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            stkForNoRecordFound.IsVisible = false;
            flag = 0;

            // Runs in the constructor, so the toolbar item is created once per page instance
            // rather than on each appearance.
            AddFavoriteImage();
        }

        protected  async override void OnAppearing()
        {
            objVacancyRepository = new VacancyRepository(App._sqlitePlatform, App._dbpath);

                if (flag == 0)
                {
                    if (App.CheckInternetConnection())
                    {
                        objVacancyRepository.CreateTable();
                            
                        actIndicator2.IsRunning = true;

                        await CallWebService();

                        actIndicator2.IsRunning = false;
                    }
                    else
                    {
                        Controls.HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        objVacancyRepository.CreateTable();

                        actIndicator2.IsRunning = true;
                        GetDataFromLocalDB();
                        actIndicator2.IsRunning = false;
                    }
             }

            // Clearing the selection after each tap keeps tapped rows from staying highlighted.
            lstVacancyList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }

        /// <summary>
        /// Binds the cached VacancyDetail rows, or shows the no-record panel when the repository
        /// returns null or an empty list.
        /// </summary>
        private void GetDataFromLocalDB()
        {
            List<VacancyDetail> familyTable = objVacancyRepository.GetData();

            if (familyTable != null)
            {
                if (familyTable.Count > 0)
                {
                    lstVacancyList.IsVisible = true;
                    stkForNoRecordFound.IsVisible = false;

                    lstVacancyList.ItemsSource = familyTable;
                }
                else
                {
                    lstVacancyList.IsVisible = false;
                    stkForNoRecordFound.IsVisible = true;
                }
            }
            else
            {
                lstVacancyList.IsVisible = false;
                stkForNoRecordFound.IsVisible = true;
            }
        }

        /// <summary>
        /// Fetches vacancies, refreshes the local cache and binds the result, falling back to
        /// cached rows when the call yields nothing.
        /// </summary>
        private async Task CallWebService()
        {
            try
            {
                HRMS.ServiceLayer.ServiceClasses.RootObject_VacancyDetail objRootObject
                    = await HRMS.ServiceLayer.GetResponseFromWebService.GetResponse<HRMS.ServiceLayer.ServiceClasses.RootObject_VacancyDetail>
                        (ServiceURL.GetVacancy);

                // A null response is treated as a server error: the cached rows are shown and an
                // alert follows.
                if (objRootObject != null)
                {
                    // Dropping and recreating the table removes previous rows, so the cache holds
                    // only this response. This happens before Flag is checked, so a false Flag
                    // also leaves the cache empty.
                    objVacancyRepository.DropTable();
                    objVacancyRepository.CreateTable();
                    flag = 1;

                    if (objRootObject.Flag == true)
                    {
                        lstObjVacancyList = new List<LstVacancyDtl>();

                        // Undoes the no-record state that an earlier empty or offline load may
                        // have set.
                        if (!lstVacancyList.IsVisible || stkForNoRecordFound.IsVisible)
                        {
                            lstVacancyList.IsVisible = true;
                            stkForNoRecordFound.IsVisible = false;
                        }

                        // Each server item is copied field by field into a new LstVacancyDtl,
                        // which is both added to the bound list and saved to the table. For
                        // example, three items give three rows on screen and three in the cache.
                        for (int count = 0; count < objRootObject.LstVacancyDtl.Count; count++)
                        {
                            LstVacancyDtl objVacancyDetail = new LstVacancyDtl();

                            objVacancyDetail.DesgNm     = objRootObject.LstVacancyDtl[count].DesgNm;
                            objVacancyDetail.DeptNm     = objRootObject.LstVacancyDtl[count].DeptNm;
                            objVacancyDetail.EduNm      = objRootObject.LstVacancyDtl[count].EduNm;
                            objVacancyDetail.VcnPosts   = objRootObject.LstVacancyDtl[count].VcnPosts;
                            objVacancyDetail.VcnExpReq  = objRootObject.LstVacancyDtl[count].VcnExpReq;
                            objVacancyDetail.VcnNo      = objRootObject.LstVacancyDtl[count].VcnNo;  
                            objVacancyDetail.VcnEdu     = objRootObject.LstVacancyDtl[count].VcnEdu;


                            lstObjVacancyList.Add(objVacancyDetail);
                            objVacancyRepository.Save(objVacancyDetail);
                        }

                        lstVacancyList.ItemsSource = lstObjVacancyList;
                    }
                    else
                    {
                        lstVacancyList.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    GetDataFromLocalDB();
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException webEx)
            {
                // Only WebException is caught here. The cached rows are shown, the user is
                // alerted, and the stack trace is written to Log.txt through the platform's
                // ISaveException service.
                GetDataFromLocalDB();
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
            }
        }



        #region AddFavoriteImage Button Event
        private void AddFavoriteImage()
        {
            isExists = string.Empty;

            CheckFavorite();

            ToolbarItem tbi = null;
            // The constructor's action is empty; clicks are handled by the Clicked handler
            // attached below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, ToolbarItemOrder.Primary);
            this.ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);

            tbi.Clicked += (sender, e) =>
            {
                // The icon file name doubles as the toggle state: the normal icon means not a
                // favorite, so a click adds the page and switches to the hover icon.
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    Controls.HelperToast.ShortMessage(Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    Controls.HelperToast.ShortMessage(Title + " removed from favorite.");
                }
            };
        }

        private void SetFavoriteImage(ToolbarItem tbi)
        {
            // Picks the starting icon from the CheckFavorite result.
            if (isExists == "1")
                tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";
        }
        public void SetFavorite()
        {
           // The page on top of the navigation stack is stored with the favorite through its
           // ToString value.
           Page objCurrentPage = Navigation.NavigationStack.LastOrDefault();

            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(Title, objCurrentPage.ToString(), App.MyEmployeeId);
            // status block
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);
            // status block
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        public void CheckFavorite()
        {
            // The lookup is keyed by the page Title and the current employee id, and its answer is
            // read back from StatusMessage.
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            // Replaces the main page with a new side menu instead of popping; returning true stops
            // the default back navigation.
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }
    }
}
