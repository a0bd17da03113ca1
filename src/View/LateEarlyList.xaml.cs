/*
 * Shows a caller-supplied list of attendance records and, when btnReset is pressed, posts them in
 * one batch as late/early applications. Each record is copied into a LateEarlyPost. The batch is
 * sent only if every record has a non-blank reason. On success the page shows the server message
 * and pops itself.
 */
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS.View
{
    public partial class LateEarlyList : ContentPage
    {
        List<LstAttendanceDataDtl> TempObj = new List<LstAttendanceDataDtl>();
        public LateEarlyList(List<LstAttendanceDataDtl> obj)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Kept as given, so SubmitLateEarly reads this same list object.
            TempObj = obj;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            lst.ItemsSource = TempObj;
            // Subscribing here and unsubscribing in OnDisappearing keeps a single handler attached
            // per appearance, so coming back to the page does not submit twice per tap.
            btnReset.Clicked += BtnReset_Clicked;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            btnReset.Clicked -= BtnReset_Clicked;
        }
        async void BtnReset_Clicked(object sender, EventArgs e)
        {
            // Disabling the button for the whole await stops a second tap from posting the batch
            // again while the first request is still running.
            btnReset.IsEnabled = false;
            await SubmitLateEarly();
            btnReset.IsEnabled = true;
        }
        /// <summary>
        /// Late and Early Comming
        /// </summary>
        public async System.Threading.Tasks.Task SubmitLateEarly()
        {
            try
            {
                List<LateEarlyPost> lst = new List<LateEarlyPost>();
                foreach (var item in TempObj)
                {
                    LateEarlyPost obj = new LateEarlyPost();
                    // The application date is taken from the movement date, so AppDt and MoveDt
                    // carry the same value.
                    obj.AppDt = item.MoveDt;
                    obj.AppFor = item.AppFor;
                    obj.EmpCd = item.EmpCd;
                    obj.MoveDt = item.MoveDt;
                    obj.Reason = item.Reason;
                    lst.Add(obj);
                    // A null, empty or whitespace-only reason stops the whole submit before
                    // anything is posted. For example, with three records where the second has "
                    // ", the alert shows and no request is made.
                    if (string.IsNullOrEmpty(obj.Reason?.Trim()))
                    {
                        await DisplayAlert(AppResources.LMessage, "Please add valid reason", "OK");
                        return;
                    }

                }
                string postmessage = JsonConvert.SerializeObject(lst);
                var responseObj = await GetResponseFromWebService.GetResponsePostData<MissPunchFormRootObject>(ServiceURL.PostLateEarly, postmessage);
                // A null response is reported the same way as a network failure.
                if (responseObj != null)
                {
                    if (responseObj.Flag)
                    {
                        Controls.HelperToast.LongMessage(responseObj.Message);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, responseObj.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
                lst = null;
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }
    }
}
