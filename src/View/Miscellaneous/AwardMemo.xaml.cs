/*
 * Shows the current employee's awards or memos in one list, chosen with a picker. Picking "Award"
 * or "Memo" checks connectivity and runs the matching web call with a busy indicator. Each
 * returned entry's type name and date is copied into a new list, which is then bound. Any other
 * choice, or a response with a false flag, hides the list and shows the no-record panel. A toolbar
 * star marks the page as a favorite through the side menu's shared repository, reading its
 * StatusMessage after each call, and the back button replaces the main page with the side menu.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.ServiceLayer;
using HRMS.Interface;

namespace HRMS.View.Miscellaneous
{
    public partial class AwardMemo : ContentPage
    {
        //------Local Variable--------
        List<SbAwardList> lstobjSbAwardList;
        /// <summary>
        /// Both lists and the single-item fields are rebuilt on every fetch; only the list from the
        /// most recent fetch is bound to the view.
        /// </summary>
        List<SbMemoList> lstobjSbMemoList;
        SbAwardList objSbAwardList;
        SbMemoList objSbMemoList;

        //------End Region-------------
        //----Global Declaration--------
        string _empCode = App.MyEmployeeId;
        /// <summary>
        /// Filled from the repository's StatusMessage by CheckFavorite; the value "1" means the
        /// page is already a favorite and selects the highlighted icon.
        /// </summary>
        string isExists = "";
        /// <summary>
        /// Receives the repository's StatusMessage after each add or remove.
        /// </summary>
        string favoriteStatus = "";
        //---End Region------------

        public AwardMemo()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            #region Add Favorite Image Code
            AddFavoriteImage();
            #endregion
            stkForNoRecordFound.IsVisible = true;
            // The handler is detached while the index is reset to -1 because it reads
            // Items[SelectedIndex], and an index of -1 would throw there.
            PckrType.SelectedIndexChanged -= PckrType_SelectedIndexChanged;
            PckrType.SelectedIndex = -1;
            PckrType.SelectedIndexChanged += PckrType_SelectedIndexChanged;

            // Clearing the selection on every tap stops rows from staying highlighted and lets the
            // same row raise the event again.
            lstAwardMemo.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };
        }
        //################-----------------Start Region Web Service----------------#####################
        async Task CallWebServiceForAwardData()
        {
            try
            {
                // The employee code is appended directly to the service URL as "EmpCd=<code>".
                RootObject_Award objAward = await GetResponseFromWebService.GetResponse<RootObject_Award>(ServiceURL.GetAwardList + "EmpCd=" + _empCode);

                // A null response and a false Flag are handled alike here, both as no records,
                // with no alert.
                if (objAward != null && objAward.Flag)
                {
                    // Visibility is switched back only if an earlier empty result left the
                    // no-record panel showing.
                    if (lstAwardMemo.IsVisible == false || stkForNoRecordFound.IsVisible == true)
                    {
                        lstAwardMemo.IsVisible = true;
                        stkForNoRecordFound.IsVisible = false;
                    }   
                    lstobjSbAwardList = new List<SbAwardList>();
                    // Only TypeName and TranDt are copied into new objects, so the list holds just
                    // those two values per row.
                    for (int i = 0; i < objAward.SbAwardList.Count; i++)
                    {
                        objSbAwardList = new SbAwardList();
                        objSbAwardList.TypeName = objAward.SbAwardList[i].TypeName;
                        objSbAwardList.TranDt = objAward.SbAwardList[i].TranDt;
                        lstobjSbAwardList.Add(objSbAwardList);
                    }
                    lstAwardMemo.ItemsSource = lstobjSbAwardList;
                }
                else
                {
                    lstAwardMemo.IsVisible = false;
                    stkForNoRecordFound.IsVisible = true;
                }
            }
            catch (WebException webEx)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
            }
        }

        async Task CallWebServiceForMemoData()
        {
            try
            {
                RootObject_Memo objMemo = await GetResponseFromWebService.GetResponse<RootObject_Memo>(ServiceURL.GetMemoList + "EmpCd=" + _empCode);
                // Unlike the award call, a null response raises a server-error alert and leaves
                // the current list and panels as they were.
                if (objMemo != null)
                {
                    if (objMemo.Flag)
                    {
                        if (lstAwardMemo.IsVisible == false || stkForNoRecordFound.IsVisible == true)
                        {
                            lstAwardMemo.IsVisible = true;
                            stkForNoRecordFound.IsVisible = false;
                        }
                        lstobjSbMemoList = new List<SbMemoList>();
                        for (int i = 0; i < objMemo.SbMemoList.Count; i++)
                        {
                            objSbMemoList = new SbMemoList();
                            objSbMemoList.TypeName = objMemo.SbMemoList[i].TypeName;
                            objSbMemoList.TranDt = objMemo.SbMemoList[i].TranDt;
                            lstobjSbMemoList.Add(objSbMemoList);
                        }
                       lstAwardMemo.ItemsSource = lstobjSbMemoList;
                    }
                    else
                    {
                        lstAwardMemo.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException webEx)
            {
                await DisplayAlert(AppResources.LServerError, AppResources.LServerError, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
            }
        }
        //#######################----------End Region Web Service-------------#####################

        public async void PckrType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The choice is made by comparing the picker's item text with the literals "Award" and
            // "Memo", so those exact item strings must exist in the picker.
            var selectedText = PckrType.Items[PckrType.SelectedIndex];
            if (selectedText == "Award")
            {
                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForAwardData();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            else if (selectedText == "Memo")
            {
                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForMemoData();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
            else
            {
                lstAwardMemo.IsVisible = false;
                stkForNoRecordFound.IsVisible = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true cancels the default back navigation; the app's main page is replaced
            // with a new side menu built with false.
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }

        #region FAVORITE
        private void AddFavoriteImage()
        {
            // isExists is cleared first so that a value from an earlier check cannot pick the
            // icon.
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            // The icon starts in the normal state and is corrected right afterwards by
            // SetFavoriteImage from the result of the check.
            tbi = new ToolbarItem("", "favourite_normal.png", () => { }, ToolbarItemOrder.Default, 0);
            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (object sender, System.EventArgs e) =>
            {
                // The icon file name acts as the toggle state: the normal icon means "not a
                // favorite", so a click adds the page, otherwise it removes it.
                if (tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    Controls.HelperToast.ShortMessage(this.Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    Controls.HelperToast.ShortMessage(this.Title + " removed from favorite.");
                }
            };
        }

        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
                tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";
        }

        public void SetFavorite()
        {
            // The top page of the navigation stack is stored as its ToString() text, next to the
            // page title and the employee id.
            Page currentpage = this.Navigation.NavigationStack.LastOrDefault();
            // The add call is not awaited, so StatusMessage is read as soon as the call returns.
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, currentpage.ToString(), App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        public void CheckFavorite()
        {
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        #endregion
    }
}
