/*
 * Shows a list of newsletter items, loaded from the web service and cached in a local SQLite table
 * when online, or read back from that table when offline. OnAppearing picks the source:
 * CallWebService fills lstObjNewsLetterList and saves each item, while GetDataFromLocalDB fills
 * objLstNewsLetterDetail. IsComeFromLocalDB tells the two tap handlers which of those lists to
 * work on. Tapping a row expands it and collapses the others, then rebinds the list. A toolbar
 * item adds or removes this page in the shared favorites repository, keyed by page title and
 * employee id.
 */
using HRMS.TableAttributes;
using HRMS.TableRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net;
using HRMS.ServiceLayer;
using HRMS.MenuController;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Controls;
using HRMS.Interface;

namespace HRMS.View.CompanyCommunication
{
    public partial class NewsLetter : ContentPage
    {
        /// <summary>
        /// Items built from the web response; the tap handlers toggle these while IsComeFromLocalDB
        /// is false.
        /// </summary>
        List<SbNewsLtr> lstObjNewsLetterList;
        /// <summary>
        /// Reassigned to a new instance on each loop pass in CallWebService before it is filled and
        /// added.
        /// </summary>
        SbNewsLtr objLstNewsLetterDtl;
        /// <summary>
        /// Created in OnAppearing against App's SQLite platform and database path.
        /// </summary>
        NewsLettersRepository objNewsLettersRepository;
        /// <summary>
        /// Only the offline branch of OnAppearing assigns this, setting it to true; its default of
        /// false sends the tap handlers to lstObjNewsLetterList.
        /// </summary>
        bool IsComeFromLocalDB;
        /// <summary>
        /// Holds the repository StatusMessage after CheckFavorite; SetFavoriteImage treats "1" as
        /// already a favorite.
        /// </summary>
        string isExists = "";
        /// <summary>
        /// Receives the repository StatusMessage after a favorite is added or removed.
        /// </summary>
        string favoriteStatus = "";

        /// <summary>
        /// Rows read from the local table in offline mode.
        /// </summary>
        List<NewsLetterDetail> objLstNewsLetterDetail;


        public NewsLetter()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            // Hidden until a load decides whether there is anything to show.
            stkForNoRecordFound.IsVisible = false;
            // Runs once per page instance, so only one favorite toolbar item is added; OnAppearing
            // can run many times.
            AddFavoriteImage();
        }

      
        protected async override void OnAppearing()
        {
            // Clearing SelectedItem keeps rows from staying highlighted; expanding is done by the
            // tap handlers instead.
            ListNewsLetter.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            objNewsLettersRepository = new NewsLettersRepository(App._sqlitePlatform, App._dbpath);

            if (App.CheckInternetConnection())
            {
                // Emptying the table before the fetch means the saves in CallWebService leave only
                // the latest server items in the cache.
                objNewsLettersRepository.DropTable();
                objNewsLettersRepository.CreateTable();

                // The indicator stays on across the awaited web call.
                actIndicator2.IsRunning = true;
                await CallWebService();
                actIndicator2.IsRunning = false;
            }
            else
            {

                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                // The table is not dropped here; the read below relies on rows saved by an earlier
                // online load.
                objNewsLettersRepository.CreateTable();

                actIndicator2.IsRunning = true;
                GetDataFromLocalDB();
                actIndicator2.IsRunning = false;
                // From now on the tap handlers toggle objLstNewsLetterDetail instead of the web
                // list.
                IsComeFromLocalDB = true;
            }
        }

        /// <summary>
        /// A null result and an empty list both show the no-record panel; only a non-empty list is
        /// bound.
        /// </summary>
        private void GetDataFromLocalDB()
        {
            objLstNewsLetterDetail = objNewsLettersRepository.GetData();

            if (objLstNewsLetterDetail != null)
            {
                if (objLstNewsLetterDetail.Count > 0)
                {
                    ListNewsLetter.IsVisible = true;
                    stkForNoRecordFound.IsVisible = false;
                    ListNewsLetter.ItemsSource = objLstNewsLetterDetail;
                }
                else
                {
                    ListNewsLetter.IsVisible = false;
                    stkForNoRecordFound.IsVisible = true;
                }
            }
            else
            {
                ListNewsLetter.IsVisible = false;
                stkForNoRecordFound.IsVisible = true;
            }
        }



        /// <summary>
        /// A null response shows a server error alert; Flag false shows the no-record panel; Flag
        /// true rebuilds the list from SbNewsLtr. A WebException shows a not-responding alert and
        /// logs its stack trace.
        /// </summary>
        private async Task CallWebService()
        {
            try
            {
                var myResponse = await GetResponseFromWebService
                            .GetResponse<RootObject_NewsLetter>(ServiceURL.GetNewsLetter);

                if (myResponse != null)
                {
                    // If Result is bool type true 
                    if (myResponse.Flag)
                    {
                        // A new list on each call, so repeated appearances do not accumulate
                        // items.
                        lstObjNewsLetterList = new List<SbNewsLtr>();

                        for (int i = 0; i < myResponse.SbNewsLtr.Count; i++)
                        {
                            objLstNewsLetterDtl = new SbNewsLtr();

                            // TapId is the item's position, e.g. the fourth item gets 3; the tap
                            // handlers match a control's ClassId string against TapId.ToString().
                            objLstNewsLetterDtl.TapId = i;
                            // Every item starts collapsed with the plus icon.
                            objLstNewsLetterDtl.ObjIsVisible = false;
                            objLstNewsLetterDtl.plus_minus_image = "plus_white.png";

                            objLstNewsLetterDtl.NewsDate        = myResponse.SbNewsLtr[i].NewsDate;
                            objLstNewsLetterDtl.NewsDetails     = myResponse.SbNewsLtr[i].NewsDetails;
                            objLstNewsLetterDtl.NewsHeadline    = myResponse.SbNewsLtr[i].NewsHeadline;
                            lstObjNewsLetterList.Add(objLstNewsLetterDtl);
                            // Each item is saved as it is built, into the table emptied in
                            // OnAppearing.
                            objNewsLettersRepository.Save(objLstNewsLetterDtl);
                        }

                        ListNewsLetter.ItemsSource = lstObjNewsLetterList;
                    }
                    else
                    {
                        // If Result is bool type false
                        stkForNoRecordFound.IsVisible = true;
                        ListNewsLetter.IsVisible = false;
                    }
                }
                else
                {
                    // Server Error
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException exc)
            {
                // No Internet Access
                await DisplayAlert(    AppResources.LAlert,
                                        AppResources.LNotResponding,
                                        "OK");

                // The stack trace goes to Log.txt through the platform ISaveException service.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }


        /// <summary>
        /// Accordion toggle for the row image. Example with three items where item 1 is open and
        /// item 2 is tapped: CurIndex is 2, item 2 flips to visible with minus.png, and items 0 and
        /// 1 are set to collapsed with plus_white.png. Tapping item 2 again closes it, leaving all
        /// collapsed.
        /// </summary>
        public void img_Tapped(object sender, EventArgs args)
        {
            try
            {
                Image image = sender as Image;
                // The image's ClassId must carry the item's TapId for the lookup below to find it.
                String objClassId = image.ClassId;
                if (!IsComeFromLocalDB)
                {
                    var curObj = lstObjNewsLetterList.Find(s => s.TapId.ToString() == objClassId);

                    // If no item matched, Find gives null and IndexOf gives -1, so the loop
                    // collapses every item.
                    int CurIndex = lstObjNewsLetterList.IndexOf(curObj);

                    for (int i = 0; i < lstObjNewsLetterList.Count; i++)
                    {
                        if (i == CurIndex)
                        {

                            if (lstObjNewsLetterList[CurIndex].ObjIsVisible)
                            {
                                lstObjNewsLetterList[CurIndex].plus_minus_image = "plus_white.png";
                                lstObjNewsLetterList[CurIndex].ObjIsVisible = false;
                            }
                            else
                            {
                                lstObjNewsLetterList[CurIndex].plus_minus_image = "minus.png";
                                lstObjNewsLetterList[CurIndex].ObjIsVisible = true;
                            }
                        }
                        else
                        {
                            lstObjNewsLetterList[i].plus_minus_image = "plus_white.png";
                            lstObjNewsLetterList[i].ObjIsVisible = false;
                        }
                    }

                    // Clearing ItemsSource before assigning the same list again makes the ListView
                    // rebuild its rows, so the changed icons and visibility show.
                    ListNewsLetter.ItemsSource = null;
                    ListNewsLetter.ItemsSource = lstObjNewsLetterList;
                }
                else
                {
                    // Same toggle on the rows read from the local table, using their stored TapId
                    // values.
                    var curObj = objLstNewsLetterDetail.Find(s => s.TapId.ToString() == objClassId);

                    int CurIndex = objLstNewsLetterDetail.IndexOf(curObj);

                    for (int i = 0; i < objLstNewsLetterDetail.Count; i++)
                    {
                        if (i == CurIndex)
                        {

                            if (objLstNewsLetterDetail[CurIndex].ObjIsVisible)
                            {
                                objLstNewsLetterDetail[CurIndex].plus_minus_image = "plus_white.png";
                                objLstNewsLetterDetail[CurIndex].ObjIsVisible = false;
                            }
                            else
                            {
                                objLstNewsLetterDetail[CurIndex].plus_minus_image = "minus.png";
                                objLstNewsLetterDetail[CurIndex].ObjIsVisible = true;
                            }
                        }
                        else
                        {
                            objLstNewsLetterDetail[i].plus_minus_image = "plus_white.png";
                            objLstNewsLetterDetail[i].ObjIsVisible = false;
                        }
                    }

                    ListNewsLetter.ItemsSource = null;
                    ListNewsLetter.ItemsSource = objLstNewsLetterDetail;
                }
            }
            catch (Exception exc)
            {
                // SaveTextAsync is not awaited because this handler is synchronous.
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        /// <summary>
        /// Same accordion toggle as img_Tapped, for taps on the row's StackLayout, whose ClassId
        /// must hold the item's TapId.
        /// </summary>
        public void stck_Tapped(object sender, EventArgs args)
        {
            try
            {
                StackLayout image = sender as StackLayout;
                String objClassId = image.ClassId;
                if (!IsComeFromLocalDB)
                {
                    var curObj = lstObjNewsLetterList.Find(s => s.TapId.ToString() == objClassId);

                    int CurIndex = lstObjNewsLetterList.IndexOf(curObj);

                    for (int i = 0; i < lstObjNewsLetterList.Count; i++)
                    {
                        if (i == CurIndex)
                        {

                            if (lstObjNewsLetterList[CurIndex].ObjIsVisible)
                            {
                                lstObjNewsLetterList[CurIndex].plus_minus_image = "plus_white.png";
                                lstObjNewsLetterList[CurIndex].ObjIsVisible = false;
                            }
                            else
                            {
                                lstObjNewsLetterList[CurIndex].plus_minus_image = "minus.png";
                                lstObjNewsLetterList[CurIndex].ObjIsVisible = true;
                            }
                        }
                        else
                        {
                            lstObjNewsLetterList[i].plus_minus_image = "plus_white.png";
                            lstObjNewsLetterList[i].ObjIsVisible = false;
                        }
                    }

                    ListNewsLetter.ItemsSource = null;
                    ListNewsLetter.ItemsSource = lstObjNewsLetterList;
                }
                else
                {
                    var curObj = objLstNewsLetterDetail.Find(s => s.TapId.ToString() == objClassId);

                    int CurIndex = objLstNewsLetterDetail.IndexOf(curObj);

                    for (int i = 0; i < objLstNewsLetterDetail.Count; i++)
                    {
                        if (i == CurIndex)
                        {

                            if (objLstNewsLetterDetail[CurIndex].ObjIsVisible)
                            {
                                objLstNewsLetterDetail[CurIndex].plus_minus_image = "plus_white.png";
                                objLstNewsLetterDetail[CurIndex].ObjIsVisible = false;
                            }
                            else
                            {
                                objLstNewsLetterDetail[CurIndex].plus_minus_image = "minus.png";
                                objLstNewsLetterDetail[CurIndex].ObjIsVisible = true;
                            }
                        }
                        else
                        {
                            objLstNewsLetterDetail[i].plus_minus_image = "plus_white.png";
                            objLstNewsLetterDetail[i].ObjIsVisible = false;
                        }
                    }

                    ListNewsLetter.ItemsSource = null;
                    ListNewsLetter.ItemsSource = objLstNewsLetterDetail;
                }
            }
            catch (Exception exc)
            {
                // Logged without awaiting, as in img_Tapped.
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        void ListNewsLetter_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }

        /// <summary>
        /// CheckFavorite must run first because SetFavoriteImage reads the isExists value it fills.
        /// After that, the toolbar icon name itself is the favorite state: the Clicked handler
        /// compares it to decide between adding and removing.
        /// </summary>
        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            // The command passed here is empty; the Clicked handler below does the work.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {

            });

            ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);


            tbi.Clicked += (sender, e) =>
            {

                // The normal icon means the page is not a favorite yet, so this click adds it.
                if (tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    // The toast text is built from the page Title, the same key stored in the
                    // repository.
                    HelperToast.ShortMessage(this.Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " removed from favorite.");
                }



            };

        }

        private void SetFavoriteImage(ToolbarItem tbi)
        {
            // Any value other than "1", including the empty string set before CheckFavorite, shows
            // the normal icon.
            if (isExists == "1")
            {
                tbi.Icon = "favourite_hover.png";
            }
            else
            {
                tbi.Icon = "favourite_normal.png";
            }
        }

        /// <summary>
        /// Stores the title, the top page's ToString() text as the page identifier, and the
        /// employee id. The repository StatusMessage is read straight after the call.
        /// </summary>
        public void SetFavorite()
        {
            Page page = Navigation.NavigationStack.LastOrDefault();
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// The repository reports the result through StatusMessage, not a return value, so isExists
        /// is copied from it.
        /// </summary>
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;

        }

        protected override bool OnBackButtonPressed()
        {
            // Replaces the whole main page with a new SideMenu instead of popping this page;
            // returning true marks the back press as handled, so the default navigation does not
            // also run.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
