/*
 * Lets the user pick a "from" and "to" application number, asks a web service to build a travel
 * expense statement PDF for them, and opens the returned link in the device browser. The chosen
 * numbers travel through the static SelectedAppNo holder: the constructor clears it, the
 * ApplicationDetail page is pushed to pick a value, and OnAppearing copies whatever is stored into
 * the two labels. SearchClicked validates the labels, locks the inputs and awaits
 * CallServiceToGeneratePdf, which stores the link in pdflink and reveals the download button. A
 * toolbar star toggles the page in the shared favorites repository, with its icon doubling as the
 * current state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Newtonsoft.Json;

using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Controls;
using System.Net;
using HRMS.Interface;

namespace HRMS
{
    public partial class TravelExpenseStatementPdf : ContentPage
    {
        /// <summary>
        /// Filled only after a successful generation. Read by the download button, which stays
        /// hidden until then.
        /// </summary>
        string pdflink = string.Empty;
        /// <summary>
        /// Holds the favorites repository's StatusMessage after a check; "1" makes the star show as
        /// selected.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";

        public TravelExpenseStatementPdf()
        {
            InitializeComponent();
            AddFavoriteImage();
            // Clears numbers left over from an earlier visit, so both labels start at the "Select
            // Application" placeholder.
            SelectedAppNo.FromAppNo = null;
            SelectedAppNo.ToAppNo = null;

            btnDownloadpdf.IsVisible = false;

            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs again each time the page comes back from the picker, so the labels reflect
            // values stored in SelectedAppNo while this page was hidden.
            if (!string.IsNullOrEmpty(SelectedAppNo.FromAppNo))
            {
                this.lblFromAppNo.Text = SelectedAppNo.FromAppNo;
            }
            else
                this.lblFromAppNo.Text = "Select Application";

            if (!string.IsNullOrEmpty(SelectedAppNo.ToAppNo))
            {
                this.lblToAppNo.Text = SelectedAppNo.ToAppNo;
            }
            else
                this.lblToAppNo.Text = "Select Application";
        }

        async Task CallServiceToGeneratePdf()

        {
            try
            {
                // The label texts are appended as they are, so for From "A1" and To "A1" the query
                // ends "&FromApplication=A1&ToApplication=A1".
                string reqUrl = ServiceURL.GetExpenseStatement
                    + "?EmpCd=" + App.MyEmployeeId
                    + "&FromApplication=" + this.lblFromAppNo.Text
                    + "&ToApplication=" + this.lblToAppNo.Text;

                var Data = await GetResponseFromWebService.GetResponse<RootObject_ExpenseStatementpdf>(reqUrl);

                if (Data != null)
                {
                    // A false Flag and a null response get different alerts: "not responding"
                    // versus "server error".
                    if (Data.Flag == true)
                    {
                        if (!string.IsNullOrEmpty(Data.AttachementLink))
                        {
                            await DisplayAlert(AppResources.LNotification, "Travel expense pdf generated successfully", "OK");
                            this.btnDownloadpdf.IsVisible = true; //for download.
                            pdflink = Data.AttachementLink;
                        }
                        else
                            HelperToast.LongMessage("Travel expense pdf not generated");
                    }
                    else
                        await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");

                Data = null;
            }

            catch (WebException ex)
            {
                // Only WebException is caught here; the alert is shown first, then the stack trace
                // goes to Log.txt through the platform's ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync(@"Log.txt", ex.StackTrace);
            }
        }

        async void btnDownloadpdf_Clicked(object sender, EventArgs e)
        {
            if (App.CheckInternetConnection())
            {
                // pdflink starts as an empty string, not null, but the button is only visible once
                // a link has been stored.
                if (pdflink != null)
                    Device.OpenUri(new Uri(pdflink));
            }
            else
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
        }

        async void SearchClicked(object sender, EventArgs e)

        {
            if (App.CheckInternetConnection())
            {
                // The placeholder text counts as unselected, so the label text itself serves as
                // the selection state.
                if (string.IsNullOrEmpty(this.lblFromAppNo.Text) || this.lblFromAppNo.Text == "Select Application")
                { 
                    await DisplayAlert(AppResources.LMessage, "Please Select From Application Number", "OK");
                }
                else if (string.IsNullOrEmpty(this.lblToAppNo.Text) || this.lblToAppNo.Text == "Select Application")
                {
                    await DisplayAlert(AppResources.LMessage, "Please Select To Application Number", "OK");
                }
                else if (this.lblFromAppNo.Text.CompareTo(this.lblToAppNo.Text) != 0)
                {
                    await DisplayAlert(AppResources.LMessage, "Please Enter Same From Application No and To Application No.", "OK");
                }
                else
                {
                    this.actIndicator2.IsRunning = true;
                    // Passing false disables the search image and both picker frames until the
                    // service call finishes, then true re-enables them.
                    this.DisableAllControl(false);
                    await CallServiceToGeneratePdf();
                    this.DisableAllControl(true);
                    this.actIndicator2.IsRunning = false;
                }
            }
            else
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
        }

        public async void MoveToAppDeatil(object sender, EventArgs args)
        {
            try
            {
                Frame frm = sender as Frame;
                // The tapped frame's ClassId, "FromApp" or "ToApp", decides which value the picker
                // fills.
                var getId = frm.ClassId;

                if (getId != null)
                {
                    if (getId == "FromApp")
                    {

                        // Pushes only when ApplicationDetail is not already on top, so a second
                        // quick tap does not open a second picker.
                        if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(ApplicationDetail))
                            await Navigation.PushAsync(new ApplicationDetail(frm.ClassId, null));
                    }
                    if (getId == "ToApp")
                    {
                        if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].GetType() != typeof(ApplicationDetail))
                            await Navigation.PushAsync(new ApplicationDetail(frm.ClassId, lblFromAppNo.Text));
                    }
                }

                // Any tap on a frame hides the download button, since the existing link may no
                // longer match the selection.
                this.btnDownloadpdf.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DependencyService.Get<ISaveException>().SaveTextAsync(@"Log.txt", ex.StackTrace);
            }
        }

        private void DisableAllControl(bool flag)
        {
            ImgSearch.IsEnabled = flag;
            this.frmFromApp.IsEnabled = flag;
            this.frmToApp.IsEnabled = flag;
        }

        protected override bool OnBackButtonPressed()
        {
            // Replaces the whole main page with a fresh SideMenu, and returning true stops the
            // default pop.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
        private void AddFavoriteImage()
        {
            isExists = string.Empty;

            // Must run before SetFavoriteImage, which reads the isExists value this sets.
            CheckFavorite();

            ToolbarItem tbi = null;
            // The constructor's action is empty; the behaviour comes from the Clicked handler
            // attached below.
            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, ToolbarItemOrder.Default, 0);

            this.ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);

            tbi.Clicked += (sender, e) =>
            {
                // The icon name is the toggle state: normal means not yet a favorite, so a tap
                // adds it and switches to hover.
                if ((string)tbi.Icon == "favourite_normal.png")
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

        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
                tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";
        }

        public void SetFavorite()
        {
            // The topmost page's ToString() is stored with the title as the favorite's target.
            var obj = this.Navigation.NavigationStack.LastOrDefault();

            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, obj.ToString(), App.MyEmployeeId);
            // Reads the repository's StatusMessage straight after starting the add, without
            // awaiting it.
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }

        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }

    }


}
