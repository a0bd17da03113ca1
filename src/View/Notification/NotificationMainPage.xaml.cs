/*
 * Lists the pending-application messages of the logged-in employee and opens the details page for
 * a tapped one. It reloads from the web service on every appearance and keeps no offline copy;
 * without a connection it only alerts. The tap handler is attached on appearing and detached on
 * disappearing, so repeated appearances do not stack handlers.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Interface;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HRMS.View.Notification
{
    /// <summary>
    /// The notifications of the reporting officer: one row per application type with pending applications
    /// (e.g. "3 Leave applications are waiting for your approval"). A tap opens the list of that type.
    /// </summary>
    public partial class NotificationMainPage : ContentPage
    {
        public NotificationMainPage()
        {
            InitializeComponent();
            Title = AppResources.TitleNotification;
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Attached here rather than in the constructor, and paired with the removal in
            // OnDisappearing.
            lstNotification.ItemTapped += LstNotification_ItemTapped;
            if (App.CheckInternetConnection())
            {
                actIndicator.IsRunning = true;
                await CallWebService();
                actIndicator.IsRunning = false;
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            lstNotification.ItemTapped -= LstNotification_ItemTapped;
        }

        async Task CallWebService()
        {
            try
            {
                RootObject_NotificationMain objNotifications = await GetResponseFromWebService.GetResponse<RootObject_NotificationMain>(ServiceURL.GetNotification + "EmpCd=" + App.MyEmployeeId);
                if (objNotifications != null)
                {
                    // A false Flag or a missing list is treated as no messages, which shows the
                    // no-record label instead of an error.
                    List<AppMsgDtl> lstMessages = objNotifications.Flag && objNotifications.AppMsgDtl != null ? objNotifications.AppMsgDtl : new List<AppMsgDtl>();
                    lblNoRecordFound.IsVisible = lstMessages.Count == 0;
                    lstNotification.IsVisible = lstMessages.Count > 0;
                    lstNotification.ItemsSource = lstMessages;
                }
                else
                {
                    // A null answer alerts and leaves the previous list on screen.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                // Only WebException is handled; its stack trace is written to Log.txt after the
                // alert.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        async void LstNotification_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the highlight, so the row does not stay marked when
            // the user comes back.
            lstNotification.SelectedItem = null;
            AppMsgDtl objNotification = e.Item as AppMsgDtl;
            // Taps on items of any other type are ignored.
            if (objNotification != null)
            {
                await Navigation.PushAsync(new NotificationDetailsPage(objNotification));
            }
        }

        // Change Side Menu to home when Physical Back Button Press
        protected override bool OnBackButtonPressed()
        {
            // Replaces the navigation stack with the home side menu; returning true suppresses the
            // default back navigation.
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
