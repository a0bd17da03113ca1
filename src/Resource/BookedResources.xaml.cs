/*
 * A page that lists bookings for one chosen resource on one chosen date. It reads them from a web
 * service when the device is online and from the local repository when it is not. On appearing it
 * fills the resource picker, through GetName online or GetResourceFromLocalDB offline. Picking a
 * name stores its ResourceID, and the search button passes that ID to the matching loader. Online
 * results come one page at a time: Loadmorelist asks for the next page when the last row scrolls
 * into view, and every fetched row is also saved locally. A toolbar star toggles the page in the
 * favorites kept by SideMenu.repoFavorite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HRMS.ServiceLayer;
using HRMS.TableAttributes;
using Xamarin.Forms;
using HRMS.TableRepository;
using static HRMS.ServiceLayer.ServiceClasses;
using System.Collections.ObjectModel;
using Xamarin.Forms.Xaml;
using HRMS.Controls;
using HRMS.MenuController;
using System.Runtime.CompilerServices;

namespace HRMS
{
    public partial class BookedResources : ContentPage
    {
        /// <summary>
        /// Total booking count reported by the service for the current search. Loadmorelist uses it
        /// to work out the page count, and zero stops any further paging.
        /// </summary>
        public int totalItems;
        /// <summary>
        /// Rows gathered across all loaded pages. A first-page response replaces it, later pages
        /// append to it, and a Flag false response sets it back to null.
        /// </summary>
        public ObservableCollection<HRMS.ServiceLayer.ServiceClasses.SbOnSelectResourceName> tempBookedResources = null;
        /// <summary>
        /// Created in OnAppearing, so every method that reads or saves data depends on the page
        /// having appeared first.
        /// </summary>
        ResourceManagementRepository objResourceManagementRepository;
        /// <summary>
        /// Resource names as stored table rows. Both GetName and GetResourceFromLocalDB fill this
        /// list alongside objLstSbResourceName, so the picker handler finds the same ID in either
        /// list.
        /// </summary>
        private List<HRMS.TableAttributes.ResourceName> objLstResourceName;
        private List<HRMS.ServiceLayer.ServiceClasses.SbResourceName> objLstSbResourceName;
        private HRMS.TableAttributes.ResourceName objResourceName;
        private SbResourceName objSbResourceName;

        /// <summary>
        /// Receives the favorites repository StatusMessage. SetFavoriteImage treats the value "1"
        /// as meaning this page is already a favorite.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";
        /// <summary>
        /// One-based page number sent to the service. Each search resets it to 1, and Loadmorelist
        /// advances it.
        /// </summary>
        public int index = 1;
        /// <summary>
        /// Empty until a resource is picked. A search made before any pick sends the empty value.
        /// </summary>
        public string ResourceID = string.Empty;

        public BookedResources()
        {
            try
            {
                // Any exception from loading the XAML is caught here and only its message is read,
                // so construction still goes on to set up the toolbar.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }

            NavigationPage.SetBackButtonTitle(this, "");
            // Done once in the constructor rather than in OnAppearing, so each instance of the
            // page gets exactly one star item.
            AddFavoriteImage();
        }
        
        protected async override void OnAppearing()
        {
            try
            {
                // The repository is rebuilt and its table ensured every time the page appears.
                objResourceManagementRepository = new ResourceManagementRepository(App._sqlitePlatform, App._dbpath);
                objResourceManagementRepository.CreateTable();
                 base.OnAppearing();

                LstBookedResources.SeparatorColor = Color.Transparent;
                DatePickerRequestDate.Format = "dd/MM/yyyy";

                // The main grid stays hidden while names load. GetName shows it again only when
                // the service answers with Flag true.
                if (App.CheckInternetConnection())
                {
                    ActIndicator2.IsRunning = true;
                    Maingrid.IsVisible = false;
                    await GetName();
                    ActIndicator2.IsRunning = false;
                }
                else
                {
                    // Offline, the picker is filled from names cached by an earlier online GetName
                    // call.
                    GetResourceFromLocalDB();
                }

                // Clearing the selection as soon as it is set means a tapped row is left without a
                // highlight.
                LstBookedResources.ItemSelected += (sender, e) =>
                {
                    ((ListView)sender).SelectedItem = null;
                };

                PckrResourceName.SelectedIndexChanged += PckrResourceName_SelectedIndexChanged;
            }
            catch { throw; }
        }

        void PckrResourceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker p3 = sender as Picker;

            // Connectivity here only decides which of the two filled lists is searched for the
            // picked name.
            if (App.CheckInternetConnection())
            {
                if (objLstSbResourceName != null && objLstSbResourceName.Count > 0)
                {
                    // Matches on display text, so if two resources share a name, the first one in
                    // the list wins.
                    var selectedItemIndex = objLstSbResourceName.Find((x) => x.ResourceNm == p3.Items[p3.SelectedIndex]);
                    this.ResourceID = selectedItemIndex.ResourceID;
                }
            }
            else
            {
                if (objLstResourceName != null && objLstResourceName.Count > 0)
                {
                    var selectedItemIndex = objLstResourceName.Find((x) => x.Name == p3.Items[p3.SelectedIndex]);
                    this.ResourceID = selectedItemIndex.Id;
                }
            }
        }

        async void BtnSearch_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The button stays disabled until the load finishes, which blocks repeated taps
                // from starting overlapping searches.
                BtnSearch.IsEnabled = false;
                if (App.CheckInternetConnection())
                {
                    Indicatior.IsRunning = true;
                    // Starting again from page 1 makes the new search replace earlier results
                    // instead of appending to them.
                    index = 1;
                    await GetBookedResources(ResourceID);
                    Indicatior.IsRunning = false;
                }
                else
                {
                    // Offline, the whole cached result for the resource and date is shown at once,
                    // with no paging.
                    GetBookedResourceFromLocalDB(ResourceID);
                }

                BtnSearch.IsEnabled = true;
            }
            catch { throw; }
        }

        private void GetBookedResourceFromLocalDB(string resourceID)
        {
            try
            {
                List<BookedResource> bookedResourcesList = new List<BookedResource>();
                // The date goes through App.GetDate, the same formatting the online request uses.
                bookedResourcesList = objResourceManagementRepository.GetDataBookedResource(resourceID, App.GetDate(DatePickerRequestDate.Date));

                if (bookedResourcesList != null && bookedResourcesList.Count > 0)
                {
                    LstBookedResources.IsVisible = true;
                    NoRecordFound.IsVisible = false;
                    LstBookedResources.ItemsSource = bookedResourcesList;
                }
                else
                {
                    LstBookedResources.IsVisible = false;
                    NoRecordFound.IsVisible = true;
                }
            }
            catch (Exception) { throw; }
        }

        async Task GetBookedResources(string ResourceID)
        {
            try
            {
                // The request query carries ResourceID, FromDate and Index. For example, index 2
                // asks the service for the second page of the same search.
                HRMS.ServiceLayer.ServiceClasses.RootObjectBookedResourceList objBookedResourceList = await GetResponseFromWebService.GetResponse<HRMS.ServiceLayer.ServiceClasses.RootObjectBookedResourceList>(ServiceURL.GetResourceBookedResourceList + "ResourceID=" + ResourceID + "&FromDate=" + App.GetDate(DatePickerRequestDate.Date) + "&Index=" + index);

                if (objBookedResourceList != null)
                {
                    if (objBookedResourceList.Flag == true)
                    {
                        totalItems = Convert.ToInt32(objBookedResourceList.TotalCount);

                        LstBookedResources.IsVisible = true;
                        NoRecordFound.IsVisible = false;
                        // When the page has rows, each one gets the same highlight background and
                        // the list separator is brought back.
                        if (objBookedResourceList.SbOnSelectResourceName != null && objBookedResourceList.SbOnSelectResourceName.Count > 0)
                        {
                            foreach (var item in objBookedResourceList.SbOnSelectResourceName)
                            {
                                item.BgColor = Color.FromHex("#ffe8e8");
                            }

                            LstBookedResources.SeparatorColor = Color.Default;
                        }

                        // On the first page, or when nothing is held yet, this page becomes the
                        // whole list, or an empty collection if the service sent none. Later pages
                        // are added to the existing ObservableCollection, which lets the ListView
                        // show them in place.
                        if (tempBookedResources == null || index == 1)
                        {
                            tempBookedResources = new ObservableCollection<HRMS.ServiceLayer.ServiceClasses.SbOnSelectResourceName>();
                            tempBookedResources = objBookedResourceList.SbOnSelectResourceName ?? new ObservableCollection<HRMS.ServiceLayer.ServiceClasses.SbOnSelectResourceName>();

                            foreach (var item in tempBookedResources)
                            {
                                objResourceManagementRepository.Save(item);
                            }
                        }
                        else
                        {
                            foreach (var item in objBookedResourceList.SbOnSelectResourceName)
                            {
                                objResourceManagementRepository.Save(item);
                                tempBookedResources.Add(item);
                            }
                        }
                        // Reassigned on every page so the list is bound to the current collection
                        // even after it has been replaced.
                        LstBookedResources.ItemsSource = tempBookedResources;
                    }
                    else if (objBookedResourceList.Flag == false)
                    {
                        LstBookedResources.IsVisible = false;
                        tempBookedResources = null;
                        NoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    // A null response is shown to the user as a service that is not responding.
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                // Network failures raise the same alert, while any other exception is rethrown to
                // the caller.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK"); ;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Builds both name lists from the cached table and adds each name to the picker. When
        /// nothing is cached, the picker is disabled and the no-record label is shown.
        /// </summary>
        void GetResourceFromLocalDB()
        {
            objLstSbResourceName = null;
            objLstSbResourceName = null;
            objLstResourceName = new List<HRMS.TableAttributes.ResourceName>();
            objLstSbResourceName = new List<HRMS.ServiceLayer.ServiceClasses.SbResourceName>();
            objLstResourceName = objResourceManagementRepository.GetAllResourceName();

            if (objLstResourceName != null && objLstResourceName.Count > 0)
            {
                foreach (var item in objLstResourceName)
                {
                    objSbResourceName = new SbResourceName();
                    objSbResourceName.ResourceID = item.Id;
                    objSbResourceName.ResourceNm = item.Name;
                    objLstSbResourceName.Add(objSbResourceName);

                    PckrResourceName.Items.Add(item.Name);
                }
            }
            else
            {
                PckrResourceName.IsEnabled = false;
                LstBookedResources.IsVisible = false;
                NoRecordFound.IsVisible = true;
            }
        }

        /// <summary>
        /// Loads resource names from the service. When the result has Flag true and a non-empty
        /// list, the local table is rebuilt and the picker is filled. When Flag is false, the
        /// service message is shown and the main grid stays hidden.
        /// </summary>
        async Task GetName()
        {
            try
            {
                HRMS.ServiceLayer.ServiceClasses.RootObjectName objRootObjectResourceName = await GetResponseFromWebService.GetResponse<HRMS.ServiceLayer.ServiceClasses.RootObjectName>(ServiceURL.GetResourceName);
                if (objRootObjectResourceName != null)
                {
                    if (objRootObjectResourceName.Flag == true)
                    {
                        Maingrid.IsVisible = true;

                        if (objRootObjectResourceName.SbResourceName != null && objRootObjectResourceName.SbResourceName.Count > 0)
                        {
                            objLstSbResourceName = null;
                            objLstSbResourceName = null;
                            objLstSbResourceName = new List<HRMS.ServiceLayer.ServiceClasses.SbResourceName>();
                            objLstResourceName = new List<HRMS.TableAttributes.ResourceName>();

                            objLstSbResourceName = objRootObjectResourceName.SbResourceName;

                            //Table Creation and Data Insert
                            objResourceManagementRepository.DropTable();
                            // Because the table is dropped first, names from earlier syncs are
                            // removed and offline lookups see only this latest list.
                            objResourceManagementRepository.CreateTable();
                            foreach (var item in objLstSbResourceName)
                            {
                                objResourceName = new HRMS.TableAttributes.ResourceName();
                                objResourceName.Id = item.ResourceID;
                                objResourceName.Name = item.ResourceNm;
                                objLstResourceName.Add(objResourceName);
                                objResourceManagementRepository.Save(item);
                                PckrResourceName.Items.Add(item.ResourceNm);
                            }
                        }
                    }
                    else if (objRootObjectResourceName.Flag == false)
                    {
                        await DisplayAlert(AppResources.LMessage, objRootObjectResourceName.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Runs as rows become visible. It loads the next page only when the row that appears is
        /// the last one in the accumulated list.
        /// </summary>
        async void Loadmorelist(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (totalItems != 0)
                {

                    // A page size of ten is assumed. For example, totalItems 25 gives 25/10 = 2.5,
                    // which rounds up to a maxPage of 3.
                    decimal maxPage = Math.Ceiling(Convert.ToDecimal(totalItems) / 10);
                    if (index <= maxPage)
                    {
                        if (tempBookedResources != null && e.Item != null)
                            if (e.Item == tempBookedResources[tempBookedResources.Count - 1])
                            {
                                // The index is increased before it is checked. With maxPage 3,
                                // reaching the end after page 3 moves index to 4, which fails both
                                // this check and the outer one, so no further request is made.
                                index = index + 1;

                                if (index <= maxPage)
                                {
                                    if (App.CheckInternetConnection())
                                    {
                                        Indicatior.IsVisible = true;
                                        Indicatior.IsRunning = true;
                                        await GetBookedResources(ResourceID);
                                        Indicatior.IsRunning = false;
                                    }
                                    else
                                    {
                                        // Offline, an alert is shown instead of a request being
                                        // sent.
                                        await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                                    }
                                }
                            }
                    }
                }
            }
            catch (Exception)
            {
                // Unlike the other handlers, this one turns every exception into an alert instead
                // of rethrowing it.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }

        /// <summary>
        /// Reads the saved favorite state before creating the star item, so its first icon already
        /// matches. After that, the icon file name itself serves as the on/off state the click
        /// handler checks.
        /// </summary>
        void AddFavoriteImage()
        {
            isExists = String.Empty;
            CheckFavorite();

            ToolbarItem tbi = null;
            // The constructor callback does nothing; the toggle is done in the Clicked handler
            // below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, priority: 0);

            ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);

            tbi.Clicked += delegate
            {
                if (tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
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

        /// <summary>
        /// Only a status of "1" shows the filled star; every other value shows the empty one.
        /// </summary>
        void SetFavoriteImage(ToolbarItem tbi)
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

        /// <summary>
        /// Saves the page title and the string form of the topmost page on the navigation stack for
        /// the current employee, then copies the repository status message.
        /// </summary>
        public void SetFavorite()
        {
            var Page1 = Navigation.NavigationStack.LastOrDefault();
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, Page1.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            // Favorites are removed by title and employee ID, the same key that CheckFavorite
            // looks up.
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void CheckFavorite()
        {
            // The result comes back through the repository StatusMessage rather than as a return
            // value, so it is read right after the call.
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }

        protected override bool OnBackButtonPressed()
        {
            // Swaps the whole main page for a new side menu. Returning true stops the default back
            // navigation from also running.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }

    }
}
