/*
 * Lets a user request a password reset by entering an employee code. When the page appears, the
 * code box and submit button are enabled only if the device is online. Submit checks connectivity
 * again, shows a busy indicator and validates that a code was entered. It then sends the code and
 * device identifier to the reset web service. A flagged success is shown as a toast, any other
 * reply as an alert, and a WebException shows an alert and saves its stack trace to a log.
 */
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace HRMS.Login
{
    public partial class ForgotPasswordPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor from the platform IDevice service and sent with each reset
        /// request.
        /// </summary>
        public string DeviceID = string.Empty;
        /// <summary>
        /// Written only by CheckValidation and holds the result of the last check.
        /// </summary>
        bool IsValid = true;
        public ForgotPasswordPage()
        {
            InitializeComponent();

            // An empty title means pages pushed from here show a back button with no text.
            NavigationPage.SetBackButtonTitle(this, "");

            IDevice device= DependencyService.Get<IDevice>();
            DeviceID = device.GetIdentifier();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (App.CheckInternetConnection())
            {
                // The flag enables the controls when true, whatever the method name suggests.
                DisableAllControl(true);
            }
            else
            {
                Controls.HelperToast.LongMessage(AppResources.OffLineModeAlert);

                DisableAllControl(false);
            }
        }

        private bool CheckValidation()
        {
            // Only null or empty input fails, so whitespace passes; the alert is not awaited.
            if (string.IsNullOrEmpty(TxtEmployeeCode.Text))
            {
                IsValid = false;
                DisplayAlert(AppResources.LError, AppResources.VEmployeeCode, "OK");
                return IsValid;
            }
            else
            {
                IsValid = true;
            }
            return IsValid;
        }

        private void DisableAllControl(bool visibilityFlag)
        {
            TxtEmployeeCode.IsEnabled = visibilityFlag;
            BtnSubmit.IsEnabled = visibilityFlag;
        }

        async Task CallWebServiceForForgotPassword()
        {
            if (!CheckValidation())
                return;

            try
            {
                // Adds UserName and DeviceId query parameters to the base reset URI.
                string _uri = ServiceURL.Forgot_PasswordUri + "UserName=" + TxtEmployeeCode.Text +"&DeviceId="+DeviceID;
                ForgotPasswordCheck forgotPassword = await GetResponseFromWebService.GetResponse<ForgotPasswordCheck>(_uri);
                if (forgotPassword != null)
                {
                    if (forgotPassword.Flag == true)
                    {
                        Controls.HelperToast.LongMessage(forgotPassword.Message);
                      
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, forgotPassword.Message, "OK");
                    }
                }
                else
                {
                    // A null response is reported as a server error.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException w)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                // Only WebException is caught here.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", w.StackTrace);
            }
        }

        async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            if (App.CheckInternetConnection())
            {
                // The indicator runs only around the online call.
                actIndicator2.IsRunning = true;

                await CallWebServiceForForgotPassword();

                actIndicator2.IsRunning = false;
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }
       

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            // Returning true stops the default back handling from also popping the page.
            return true;
        }

    }
}
