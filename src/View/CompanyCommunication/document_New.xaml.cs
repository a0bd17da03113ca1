/*
 * Shows a list of company documents loaded from a web service and lets the user open one by
 * tapping it, with a toolbar star that adds or removes the page as a favorite. On its first
 * appearance with a connection, OnAppearing calls CallWebService, which copies each returned
 * entry, picks an icon from its extension and binds the list. The constructor builds the favorite
 * toolbar item, whose starting icon comes from CheckFavorite through isExists. Each click flips
 * the icon between the normal and hover images. The Android back button swaps the root page for
 * the side menu instead of popping this page.
 */
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.View.CompanyCommunication
{
    public partial class document_New : ContentPage
    {
        #region ConstantDeclarations

        /// <summary>
        /// Icon file names for each extension group; an extension matching no group leaves
        /// ImageSourceURL unset.
        /// </summary>
        private const string PDFImageSourceURL = "pdf.png";
        private const string ExcelImageSourceURL = "excelsheet_icon.png";
        private const string WordImageSourceURL = "wordfile_icon.png";
        private const string PPTImageSourceURL = "ppt_icon.png";

        #endregion

        #region PrivateDeclarations

        private List<SbDocumentLst> lstObjDocumentList;
        /// <summary>
        /// Stays 0 until a load has run with a connection, so later appearances don't load or
        /// append the list again.
        /// </summary>
        private int flag;

        #endregion
        /// <summary>
        /// Holds the repository StatusMessage after CheckFavorite; the value "1" selects the hover
        /// icon.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";
        public document_New()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Uses base.Title as the favorite key for both the lookup and the toggle.
            AddFavoriteImage();
        }

        #region Events

        protected async override void OnAppearing()
        {
            // When offline, flag stays 0, so the next appearance tries the load again.
            if (flag == 0)
            {
                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebService();
                    actIndicator2.IsRunning = false;
                    flag = 1;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
        }

        #endregion

        #region CallingWebService

        /// <summary>
        /// Calling web service method
        /// </summary>
        private async Task CallWebService()
        {
            try
            {
                var objData = await GetResponseFromWebService.GetResponse<RootObject_DocumentList>(ServiceURL.GetDocumentList);
                if (objData != null)
                {
                    if (objData.Flag)
                    {
                        // The list is created only once and items are appended to it.
                        if (lstObjDocumentList == null)
                        {
                            lstObjDocumentList = new List<SbDocumentLst>();
                        }
                        // Undoes an earlier no-records state, so the list shows again after a
                        // successful response.
                        if (!lstDocumentList.IsVisible || stkForNoRecordFound.IsVisible)
                        {
                            lstDocumentList.IsVisible = true;
                            stkForNoRecordFound.IsVisible = false;
                        }
                        // Each entry is copied field by field. For example, DocumentExt "xlsx"
                        // gets the Excel icon, while "DOCX" or "txt" gets none because the
                        // comparisons are exact and case-sensitive.
                        for (int i = 0; i < objData.SbDocumentLst.Count; i++)
                        {
                            SbDocumentLst objNew = new SbDocumentLst();
                            objNew.DocumentSubject = objData.SbDocumentLst[i].DocumentSubject;
                            objNew.DocumentLink = objData.SbDocumentLst[i].DocumentLink;
                            objNew.DocumentType = objData.SbDocumentLst[i].DocumentType;
                            objNew.DocumentExt = objData.SbDocumentLst[i].DocumentExt;
                            if (objNew.DocumentExt == "doc" || objNew.DocumentExt == "docx")
                            {
                                objNew.ImageSourceURL = WordImageSourceURL;
                            }
                            else if (objNew.DocumentExt == "xls" || objNew.DocumentExt == "xlsx")
                            {
                                objNew.ImageSourceURL = ExcelImageSourceURL;
                            }
                            else if (objNew.DocumentExt == "pdf")
                            {
                                objNew.ImageSourceURL = PDFImageSourceURL;
                            }
                            else if (objNew.DocumentExt == "ppt" || objNew.DocumentExt == "pptx")
                            {
                                objNew.ImageSourceURL = PPTImageSourceURL;
                            }
                            lstObjDocumentList.Add(objNew);
                        }
                        // ItemsSource is assigned after every item is added, since a plain List
                        // does not notify the ListView of additions.
                        lstDocumentList.ItemsSource = lstObjDocumentList;
                    }
                    else
                    {
                        // A response whose Flag is false is shown as "no records" rather than as
                        // an error.
                        lstDocumentList.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    // A null response is treated as a server error.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException WbEx)
            {
                // Only WebException is caught here; the stack trace goes to Log.txt through the
                // platform ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", WbEx.StackTrace);
            }
        }

        #endregion

        #region ItemTapped

        async void ListOfEvents_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                ListView lstObj = sender as ListView;
                SbDocumentLst lstObjSubmitted = null;
                // The item comes from the ListView's SelectedItem rather than from e.Item.
                lstObjSubmitted = lstObj.SelectedItem as SbDocumentLst;
                if (lstObjSubmitted != null && !string.IsNullOrEmpty(lstObjSubmitted.DocumentLink))
                {
                    // The link is opened only after the user confirms; Device.OpenUri hands it to
                    // the platform.
                    if (await DisplayAlert(AppResources.LNotification, AppResources.LDownloadFile, AppResources.LYes, AppResources.LNo))
                    {
                        Device.OpenUri(new Uri(lstObjSubmitted.DocumentLink));
                    }
                }
                lstObjSubmitted = null;
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed link in new Uri, is written to Log.txt without
                // being shown to the user.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        #endregion

        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            // Must run before SetFavoriteImage, because it fills isExists.
            CheckFavorite();
            ToolbarItem tbi = null;
            // The command action is empty; the toggle is wired through Clicked below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {

            });
            base.ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (object sender, EventArgs e) =>
            {
                // The current icon file name is the only record of favorite state for later
                // clicks.
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    Controls.HelperToast.ShortMessage(base.Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png"; 
                    RemoveFavorite();
                    Controls.HelperToast.ShortMessage(base.Title + " removed from favorite.");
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
        public  void SetFavorite()
        {
            // The top page of the navigation stack is recorded through its ToString() result,
            // together with the title and employee id.
            var currentPage = Navigation.NavigationStack.LastOrDefault();
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(base.Title, currentPage.ToString(), App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        public void RemoveFavorite()
        {
            // The entry is matched by title and employee id only.
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(base.Title, App.MyEmployeeId);
            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        public void CheckFavorite()
        {
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(base.Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the default pop does not happen
            // after the root is replaced.
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }
    }
}
