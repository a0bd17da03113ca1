/*
 * Xamarin.Forms page where the signed-in employee submits a suggestion. On appearing it fetches
 * suggestion types from a web service into a picker, and a name-to-code dictionary that turns the
 * picked name into the code that is posted. Save validates the inputs, posts code, subject and
 * description as JSON, and clears the form on success. A toolbar star toggles the page in the side
 * menu's favorite repository. While a web call runs, DisableAllControl locks the inputs and
 * detaches the picker handler, so refilling the picker runs no code lookup.
 */
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Interface;

namespace HRMS.View.Miscellaneous
{
    public partial class SuggestionBox : ContentPage
    {
        public string _empCode = App.MyEmployeeId;
        /// <summary>
        /// Maps each suggestion type name shown in the picker to its code; Add throws
        /// ArgumentException if the service returns the same name twice.
        /// </summary>
        Dictionary<string, string> myDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Set only by the picker handler from myDictionary.
        /// </summary>
        string suggestionCode = string.Empty;

        /// <summary>
        /// Holds the repository StatusMessage after CheckFavorite; "1" means the page is already a
        /// favorite.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";


        public SuggestionBox()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Reads Title, so it must run after InitializeComponent has set it.
            AddFavoriteImage();
        }

        protected async override void OnAppearing()
        {
            if (App.CheckInternetConnection())
            {
                // On resume the list is not reloaded; OnDisappearing resets the flag so the next
                // real appearance reloads it.
                if (!App.IsAppResumeFlag)
                {
                    // Passing false also unhooks the picker handler while the items are cleared
                    // and refilled.
                    DisableAllControl(false);
                    actIndicator2.IsRunning = true;
                    await GetDataFromDictionary();
                    actIndicator2.IsRunning = false;
                    DisableAllControl(true);
                }
            }
            else
            {
                DisableAllControl(false);
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }

            // Attached on every appearance and removed in OnDisappearing, so each button keeps
            // exactly one handler.
            btnsave.Clicked += Btnsave_Clicked;
            btncancel.Clicked += Btncancel_Clicked;
        }


        protected override void OnDisappearing()
        {
            btnsave.Clicked -= Btnsave_Clicked;
            btncancel.Clicked -= Btncancel_Clicked;
            // Reset here so a later appearance fetches the type list again.
            App.IsAppResumeFlag = false;
        }


        private void AddFavoriteImage()
        {
            isExists = string.Empty;
            // Must run before SetFavoriteImage, which reads the isExists it fills.
            CheckFavorite();
            ToolbarItem tbi = null;

            // iOS and Android get the same item; iOS also adds 20 units of top padding.
            if (Device.OS == TargetPlatform.iOS)
            {
                Padding = new Thickness(0, 20, 0, 0);
                tbi = new ToolbarItem("", "favourite_normal.png", () =>
                {
                });
            }
            if (Device.OS == TargetPlatform.Android)
            {
                tbi = new ToolbarItem("", "favourite_normal.png", () =>
                {
                });
            }


            ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);

            tbi.Clicked += (sender, e) =>
            {
                // The current icon file name doubles as the toggle state: normal adds the
                // favorite, hover removes it.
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
            // The page on top of the navigation stack is saved, with its ToString used as its
            // identifier.
            var page = Navigation.NavigationStack.LastOrDefault();
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);
            // The repository reports its outcome through StatusMessage, copied here.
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


        private async Task GetDataFromDictionary()
        {
            // A null result means no usable reply and shows the server error; a false Flag shows
            // the service's own message.
            Sugg_RootObject obj = await GetResponseFromWebService.GetResponse<Sugg_RootObject>(ServiceURL.SuggestionTypeList);

            if (obj != null)
            {
                if (obj.Flag)
                {
                    // Both are emptied before refilling so repeated loads do not duplicate
                    // entries; index i keeps each picker item matched to its dictionary key.
                    myDictionary.Clear();
                    pickerSuggestionBox.Items.Clear();
                    for (int i = 0; i < obj.SuggTP.Count; i++)
                    {
                        myDictionary.Add(obj.SuggTP[i].SuggestionTypeNm, obj.SuggTP[i].SuggestionTypeCd);
                        pickerSuggestionBox.Items.Add(obj.SuggTP[i].SuggestionTypeNm);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LMessage, obj.Message, "OK");
                }
            }
            else
            {
                await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
            }
        }

        public async Task CallWebServiceForForms()
        {
            try
            {
                SuggestionBoxClass model = new SuggestionBoxClass();
                model.EmployeeCode = this._empCode;
                model.SuggestionCode = suggestionCode;
                // Safe to Trim here because Btnsave_Clicked has already rejected null and blank
                // text.
                model.Subject = txtSubject.Text.Trim();
                model.Description = txtDescription.Text.Trim();
                string postData = JsonConvert.SerializeObject(model);

                // The model is posted as JSON; a true Flag shows the service message as a toast
                // and clears the form.
                RootObject obj = await GetResponseFromWebService.GetResponsePostData<RootObject>(ServiceURL.SuggestionBoxForm, postData);
                if (obj != null)
                {
                    if (obj.Flag)
                    {
                        HelperToast.LongMessage(obj.Message);
                        ClearForm();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, obj.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException exception)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exception.StackTrace);
            }
        }

        private async void Btnsave_Clicked(object sender, EventArgs e)
        {
            // Checks run in order type, subject, description, and only the first failure is shown;
            // a subject of "   " trims to "" and is rejected.
            if (pickerSuggestionBox.SelectedIndex < 0)
            {
                await DisplayAlert(AppResources.LMessage, "Please select suggestion type", "OK");
            }
            else if (string.IsNullOrEmpty(txtSubject.Text) || string.IsNullOrEmpty(txtSubject.Text.Trim()))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid subject.", "OK");
            }
            else if (string.IsNullOrEmpty(txtDescription.Text) || string.IsNullOrEmpty(txtDescription.Text.Trim()))
            {
                await DisplayAlert(AppResources.LMessage, "Please add valid description.", "OK");
            }
            else
            {
                // Internet is checked only after the fields pass, and the call runs with the
                // controls locked.
                if (App.CheckInternetConnection())
                {
                    DisableAllControl(false);
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForForms();
                    actIndicator2.IsRunning = false;
                    DisableAllControl(true);
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }
        }

        private void Btncancel_Clicked(object sender, EventArgs e)
        {
            ClearForm();
        }

        private void pickerSuggestionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes raised while a web call is running are ignored.
            if (!actIndicator2.IsRunning)
            {
                int selectedIndex = pickerSuggestionBox.SelectedIndex;
                if (selectedIndex >= 0)
                {
                    var item = pickerSuggestionBox.Items[selectedIndex];
                    if (item != null)
                    {
                        // The displayed name is the key; choosing the item at index 2 looks up the
                        // name taken from SuggTP[2] and gets that entry's code.
                        suggestionCode = myDictionary[item];
                    }
                }
            }
        }

        private void ClearForm()
        {
            txtSubject.Text = string.Empty;
            txtDescription.Text = string.Empty;
            // -1 clears the selection; the picker handler skips negative indexes, so no lookup
            // runs.
            pickerSuggestionBox.SelectedIndex = -1;
        }

        /// <summary>
        /// false locks the inputs and detaches the picker handler; true unlocks them and attaches
        /// it again, so calls must come in false/true pairs or the handler is added twice.
        /// </summary>
        private void DisableAllControl(bool visibilityFlag)
        {
            txtSubject.IsEnabled = visibilityFlag;
            txtDescription.IsEnabled = visibilityFlag;
            pickerSuggestionBox.IsEnabled = visibilityFlag;
            btnsave.IsEnabled = visibilityFlag;
            btncancel.IsEnabled = visibilityFlag;

            if (visibilityFlag == false)
            {
                pickerSuggestionBox.SelectedIndexChanged -= pickerSuggestionBox_SelectedIndexChanged;
            }
            else
            {
                pickerSuggestionBox.SelectedIndexChanged += pickerSuggestionBox_SelectedIndexChanged;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Replaces the app's main page with a new side menu; returning true stops the default
            // back navigation.
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }

    }
}
