/*
 * A Xamarin.Forms page that lets the user pick a travel application number. Each time it appears,
 * it fetches the current user's applications from a web service, optionally keeps only numbers at
 * or above a "from" number, and binds them to a list. Tapping an entry writes its ClassId into the
 * static SelectedAppNo holder and pops the page, so the calling page reads the choice once it
 * reappears.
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

namespace HRMS
{
    public partial class ApplicationDetail : ContentPage
    {
        string G_strselection;
        string G_FromAppNo;
        public ApplicationDetail()
        {
            InitializeComponent();
            // Clears the selection as soon as it is made, so rows never stay highlighted and taps
            // are handled only by stkAppDetail_Tapped.
            ListApplicationDetail.ItemSelected += (sender, e) => { ((ListView)sender).SelectedItem = null; };
        }

        /// <summary>
        /// strselection says which bound the tap sets ("FromApp" or "ToApp"). strFromAppNo is the
        /// lower limit for the list, or null or "Select Application" for no limit. Exceptions
        /// during setup are caught and discarded.
        /// </summary>
        public ApplicationDetail(string strselection, string strFromAppNo)
        {
            try
            {
                InitializeComponent();
                G_strselection = strselection;
                G_FromAppNo = strFromAppNo;
                ListApplicationDetail.ItemSelected += (sender, e) => { ((ListView)sender).SelectedItem = null; };
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }

        private List<LstListAppData> objLstListAppData;
        /// <summary>
        /// Runs on every appearance, so the list is fetched again each time the page comes back
        /// into view. With no connection, only an alert is shown and the list keeps its earlier
        /// state.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (App.CheckInternetConnection())
            {
                actIndicator2.IsRunning = true;
                await CallWebServiceForFillTravelApplicationId();
                actIndicator2.IsRunning = false;
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async Task CallWebServiceForFillTravelApplicationId()
        {
            try
            {
                // The user's employee ID is sent as the UserId query parameter.
                var objRootObject_LstListAppData = await GetResponseFromWebService.GetResponse<RootObject_LstListAppData>(ServiceURL.FillTravelApplicationId + "?UserId="+App.MyEmployeeId);
                
                if (objRootObject_LstListAppData != null)
                {                    
                    if (objRootObject_LstListAppData.Flag)
                    {
                        stkForNoRecordFound.IsVisible = false;
                        ListApplicationDetail.IsVisible = true;
                        objLstListAppData = new List<LstListAppData>();
                        if (G_FromAppNo != null && G_FromAppNo != "Select Application")
                        {
                            objLstListAppData = objRootObject_LstListAppData.lstListAppData;
                            // Compares numerically, so with a from number of "105", "103" is
                            // dropped while "105" and "120" are kept. An AppNo that is not an
                            // integer throws a FormatException, which the WebException handler
                            // below does not catch.
                            objLstListAppData = objLstListAppData.Where(s => Convert.ToInt32(s.AppNo) >= Convert.ToInt32(G_FromAppNo)).ToList();
                            ListApplicationDetail.ItemsSource = objLstListAppData;
                        }
                        else
                        {
                            objLstListAppData = objRootObject_LstListAppData.lstListAppData;
                            ListApplicationDetail.ItemsSource = objRootObject_LstListAppData.lstListAppData;
                        }
                    }
                    else
                    {
                        // A false Flag from the service is treated like an empty result.
                        stkForNoRecordFound.IsVisible = true;
                        ListApplicationDetail.IsVisible = false;
                    }
                }
                else
                {
                    stkForNoRecordFound.IsVisible = true;
                    ListApplicationDetail.IsVisible = false;
                    return;
                }
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                return;
            }
        }
        public async void stkAppDetail_Tapped(object sender, EventArgs args)
        {
            string result = (sender as StackLayout).ClassId;
            // Choosing a "from" number also sets the "to" number to the same value, while choosing
            // a "to" number leaves the "from" number unchanged.
            if (G_strselection == "FromApp")
            {
                SelectedAppNo.FromAppNo = result;
                SelectedAppNo.ToAppNo = result;
            }
            if (G_strselection == "ToApp")
            {
                SelectedAppNo.ToAppNo = result;
            }
            await Navigation.PopAsync();
        }
    }
}
