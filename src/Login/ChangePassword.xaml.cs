/*
 * Lets the signed-in employee change their password. Each time the page appears, the three
 * password entries and the button are enabled only when the device is online. A click checks the
 * fields in order and then sends the employee id and both passwords in a query string to the
 * change-password service. Success shows a toast and replaces the main page with the side menu,
 * which is also where the back button leads.
 */
using HRMS.Controls;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;

using System;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;


namespace HRMS.Login
{
    public partial class ChangePassword : ContentPage
    {
        public ChangePassword()
        {
            InitializeComponent();
            // An empty back-button title on pages pushed from here shows just the arrow.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so the inputs are enabled again once connectivity
            // returns.
            if (!App.CheckInternetConnection())
            {
                HelperToast.LongMessage(AppResources.OffLineModeAlert);
                DisableAllControl(false);
            }
            else
            {
                DisableAllControl(true);
            }
        }

        private async void btnChangePassword_Clicked(object sender, EventArgs e)
        {
            // The first empty or mismatched field shows its alert and stops, so at most one alert
            // appears per click. Matching uses exact, case-sensitive string equality.
            if (string.IsNullOrEmpty(TxtOldPassword.Text))

                await DisplayAlert(AppResources.LMessage, AppResources.VOldPassword, "OK");

            else if (string.IsNullOrEmpty(TxtNewPassword.Text))

                await DisplayAlert(AppResources.LMessage, AppResources.VNewPassword, "OK");

            else if (string.IsNullOrEmpty(TxtConfirmPassword.Text))

                await DisplayAlert(AppResources.LMessage, AppResources.VConfirmPassword, "OK");

            else if (TxtNewPassword.Text != TxtConfirmPassword.Text)

                await DisplayAlert(AppResources.LMessage, AppResources.VComparePassword, "OK");

            else
            {
                // Connectivity is checked again here because it may have dropped since the page
                // appeared.
                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForChangePassword();
                    actIndicator2.IsRunning = false;
                }
                else
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the default back navigation. The whole main page is replaced
            // with the side menu instead of popping this page.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }

        private async Task CallWebServiceForChangePassword()
        {
            try
            {
                // Escaping keeps characters like & or = inside a password from splitting the
                // query, so "a&b" is sent as "a%26b". A null entry is sent as an empty value.
                string uri = ServiceURL.Change_PasswordUri + "UserId=" + App.MyEmployeeId + "&" + "OldPassword=" + Uri.EscapeDataString(TxtOldPassword.Text ?? "") + "&" + "NewPassword=" + Uri.EscapeDataString(TxtNewPassword.Text ?? "");
                UserLogin_check_Up result = await GetResponseFromWebService.GetResponse<UserLogin_check_Up>(uri);
                if (result != null)
                {
                    // A false Flag shows the server's own message and leaves the user on this page
                    // to try again.
                    if (result.Flag)
                    {
                        HelperToast.LongMessage(result.Message);

                        Application.Current.MainPage = new SideMenu(false);

                    }
                    else if (!result.Flag)
                        await DisplayAlert(AppResources.LMessage, result.Message, "OK");
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");

            }
            catch (WebException ex)
            {
                // After the alert, the stack trace is written to Log.txt through the platform's
                // ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");

                await DependencyService.Get<ISaveException>(DependencyFetchTarget.GlobalInstance).SaveTextAsync("Log.txt", ex.StackTrace);

            }
        }

        /// <summary>
        /// A true argument enables the entries and the button, and false disables them.
        /// </summary>
        private void DisableAllControl(bool visibilityFlag)
        {
            TxtOldPassword.IsEnabled = visibilityFlag;
            TxtNewPassword.IsEnabled = visibilityFlag;
            TxtConfirmPassword.IsEnabled = visibilityFlag;

            BtnChangePassword.IsEnabled = visibilityFlag;
        }

    }

}
