/*
 * Lets an employee choose Award or Memo in a picker, fetches the matching list for
 * App.MyEmployeeId from the web service, shades the rows alternately and shows either the list or
 * a "No ... found" message. The constructor sets Title before building the toolbar, because the
 * favorite lookup, the stored favorite and the toast text are all keyed by Title. A single toolbar
 * item toggles the page in or out of the favorites kept by MenuController.SideMenu.repoFavorite,
 * and its current icon name serves as the on/off state. Pressing Back replaces the app's main page
 * with a fresh side menu.
 */
#region NameSpace

using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using System.Linq;

#endregion

namespace HRMS.View.Miscellaneous
{
    /// <summary>
    /// This class shows the Award and the Memo of the employee.
    /// </summary>
    /// 
    public partial class AwardMemo_old : ContentPage
    {
        /// <summary>
        /// These two strings are compared with the picker's selected item text and are also
        /// substituted into the "No {0} found." message.
        /// </summary>
        private const string _award = "Award";
        private const string _memo = "Memo";
        /// <summary>
        /// Holds the repository's StatusMessage after CheckFavorite; only the value "1" marks the
        /// page as already a favorite.
        /// </summary>
        string isExists = "";
        /// <summary>
        /// Constructor is used to initialize the screen controls.
        /// </summary>
        public AwardMemo_old()
        {
            InitializeComponent();
            BackgroundImage = "login_bg.png";
            // Must run before AddFavoriteImage, since CheckFavorite and the toast messages read
            // Title.
            ResourcesTitle();
            AddFavoriteImage();
        }
        /// <summary>
        /// This function sets the screen title and page Header.
        /// 
        /// </summary>
        private void ResourcesTitle()
        {
            Title = AppResources.TitleAwardMemo;
        }

        /// <summary>
        /// This function calls the webservice and shows the award list.
        /// </summary>
        /// <returns></returns>
        private async Task CallWebServiceForAwardData()
        {
            try
            {
                //Get Data from webservice 
                var resultAward = await GetResponseFromWebService.GetResponse<RootObject_Award>
                                (ServiceURL.GetAwardList + "EmpCd=" + App.MyEmployeeId);

                // A false Flag is treated as an empty result: the list is hidden and the no-record
                // message is shown instead.
                if (resultAward.Flag)
                {
                    for (int i = 0; i < resultAward.SbAwardList.Count; i++)
                    {
                        // Rows alternate by index, for example rows 0 and 2 get #ffe8e8 and rows 1
                        // and 3 get #dddddd; colors are set on the items before they are bound.
                        if (i % 2 == 0)
                        {
                            resultAward.SbAwardList[i].BgColor = Color.FromHex("#ffe8e8");
                        }
                        else
                        {
                            resultAward.SbAwardList[i].BgColor = Color.FromHex("#dddddd");
                        }
                    }
                    lstAwardMemo.ItemsSource = resultAward.SbAwardList;
                    lstAwardMemo.IsVisible = true;
                    NoRecordFound.IsVisible = false;
                }
                else if (!resultAward.Flag)
                {
                    lblMsg.Text = "'No {0} found.'";
                    lstAwardMemo.IsVisible = false;
                    NoRecordFound.IsVisible = true;
                    // Formats the template with "Award", so the label reads 'No Award found.' with
                    // the single quotes kept.
                    lblMsg.Text = string.Format(lblMsg.Text, _award);
                }
            }
            catch (System.Net.WebException)
            {
                // if there is any problem in webservice
                lblMsg.Text = "'No {0} found.'";
                // A WebException gets the same display as a false Flag; other exception types are
                // not caught here and reach the async void handler.
                lstAwardMemo.IsVisible = false;
                NoRecordFound.IsVisible = true;
                lblMsg.Text = string.Format(lblMsg.Text, _award);
            }
        }
        /// <summary>
        /// This function calls the webservice and shows the memo list.
        /// </summary>
        /// <returns></returns>
        private async Task CallWebServiceForMemoData()
        {
            try
            {
                //Get Data from webservice 
                var resultMemo = await GetResponseFromWebService.GetResponse<RootObject_Memo>
                                (ServiceURL.GetMemoList + "EmpCd=" + App.MyEmployeeId);

                if (resultMemo.Flag)
                {
                    // Same even/odd shading as the award list, applied to memo items.
                    for (int i = 0; i < resultMemo.SbMemoList.Count; i++)
                    {
                        if (i % 2 == 0)
                        {
                            resultMemo.SbMemoList[i].BgColor = Color.FromHex("#ffe8e8");
                        }
                        else
                        {
                            resultMemo.SbMemoList[i].BgColor = Color.FromHex("#dddddd");
                        }
                    }
                    lstAwardMemo.ItemsSource = resultMemo.SbMemoList;
                    lstAwardMemo.IsVisible = true;
                    NoRecordFound.IsVisible = false;
                }
                else if (!resultMemo.Flag)
                {
                    lblMsg.Text = "'No {0} found.'";
                    lstAwardMemo.IsVisible = false;
                    NoRecordFound.IsVisible = true;
                    lblMsg.Text = string.Format(lblMsg.Text, _memo);
                }
            }
            catch (System.Net.WebException)
            {
                // if there is any problem in webservice
                lblMsg.Text = "'No {0} found.'";
                lstAwardMemo.IsVisible = false;
                NoRecordFound.IsVisible = true;
                lblMsg.Text = string.Format(lblMsg.Text, _memo);
            }
        }

        /// <summary>
        /// This functions Calls the webservice for loading Award
        /// and Memo list on change of the selected index in the Picker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void pickerAwardMemo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the text of the selected item; any value other than "Award" falls to the Memo
            // branch.
            string selectedAwardMemoType = pickerAwardMemo.Items[pickerAwardMemo.SelectedIndex];
            // The grid is made visible before the fetch, so its header and the previous list
            // contents show while the call is pending.
            grdAwardMemo.IsVisible = true;
            if (selectedAwardMemoType == _award)
            {
                lblAwardMemoGridHeader.Text = AppResources.Award;
                // With no connection only an alert is shown, and the list keeps whatever it
                // displayed before.
                if (App.CheckInternetConnection())
                {
                    await CallWebServiceForAwardData();
                }
                else
                {
                    await DisplayAlert(AppResources.LWarning, AppResources.LInternetConnection, "OK");
                }
            }
            else
            {
                lblAwardMemoGridHeader.Text = AppResources.Memo;
                if (App.CheckInternetConnection())
                {
                    await CallWebServiceForMemoData();
                }
                else
                {
                    await DisplayAlert(AppResources.LWarning, AppResources.LInternetConnection, "OK");
                }
            }
        }



        /// <summary>
        /// Call list of function to Add Favorite image on Toolbar
        /// </summary>
        private void AddFavoriteImage()
        {
            // Cleared so that a missing status from CheckFavorite leaves the icon in the normal
            // state.
            isExists = string.Empty;
            CheckFavorite();
            ToolbarItem tbi = null;
            // The constructor's callback is empty; the toggle logic is attached through Clicked
            // below so that the handler can refer to tbi itself.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, ToolbarItemOrder.Default, 0);
            this.ToolbarItems.Add(tbi);
            SetFavoriteImage(tbi);
            tbi.Clicked += (sender, e) =>
            {

                // The icon file name is the only record of the toggle state: the handler switches
                // the icon first, then adds or removes the stored favorite.
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(Title + " removed from favorite.");
                }
            };
        }
        /// <summary>
        /// Sets the starting icon from isExists, which CheckFavorite has already filled.
        /// </summary>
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
        public void SetFavorite()
        {
            // The page on top of the navigation stack is stored by its ToString() value as the
            // favorite's page identifier.
            Page PageName = Navigation.NavigationStack.LastOrDefault();
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(Title, PageName.ToString(), App.MyEmployeeId);
        }
        //  Method to Remove Favorite
        public void RemoveFavorite()
        {
            // Removal is matched only by Title and employee id, not by page type.
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);
            string message = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        public void CheckFavorite()
        {
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            // The repository reports the check through its StatusMessage property, which is copied
            // here for SetFavoriteImage.
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        /// <summary>
        /// Called when the device's Back button is pressed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Instead of popping the stack, the whole main page is replaced with a new SideMenu;
            // returning true suppresses the default back navigation.
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }
    }
}
