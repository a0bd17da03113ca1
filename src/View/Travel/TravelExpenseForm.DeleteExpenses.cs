/*
 * Deletes single travel expense entries of four kinds (lodging, meals, other and personal
 * conveyance) through a web service, then refreshes the form. Each method appends the expense ID
 * as a query parameter to a service address, awaits a RootObjectDeleteMsg and branches on it. If
 * Flag is true, the server's message appears as a toast, and the affected list and then the
 * expense summary are reloaded. If Flag is false, the message appears in an alert, and a null
 * response gets a generic server-error alert. A WebException shows a not-responding alert and
 * passes its stack trace, with the file name Log.txt, to the platform ISaveException service;
 * other exceptions propagate to the caller.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using HRMS.Controls;
using System.Net.NetworkInformation;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// Lodging is the only kind whose query parameter is TravelLoadgingExpenseID; the other
        /// three send TravelExpenseAppId. For example, an ID of 42 produces the DeleteTravelLodging
        /// address followed by ?TravelLoadgingExpenseID=42.
        /// </summary>
        private async Task DeleteLodgingExpense(string travelExpenseID)
        {
            try
            {
                RootObjectDeleteMsg rootObjDelMessage = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeleteTravelLodging + "?TravelLoadgingExpenseID=" + travelExpenseID);
                // A null result counts as a server failure rather than a refusal, so it falls to
                // the generic error alert instead of showing a server message.
                if (rootObjDelMessage!= null)
                {
                    if (rootObjDelMessage.Flag)
                    {
                        HelperToast.ShortMessage(rootObjDelMessage.Message);
                        // Both reloads are awaited in turn, so the summary request starts only
                        // after the lodging list has finished loading.
                        await GetTravelLodgingExpense();
                        await getExpenseSummary();
                    }
                    else
                    {
                        // On a refusal nothing is reloaded, so the list on screen stays as it was.
                        await DisplayAlert(AppResources.LMessage, rootObjDelMessage.Message, "Ok");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException we)
            {
                // The reload calls sit inside the same try, so a WebException from them also lands
                // here; a delete that succeeded can still end with the not-responding alert.
                if (we != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    // The alert is awaited first, so the stack trace is passed on only after the
                    // user dismisses it.
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", we.StackTrace);
                }
            }
        }

        /// <summary>
        /// Follows the lodging flow but sends TravelExpenseAppId to DeleteTravelMeal and refreshes
        /// with GetTravelMealExpense before the summary.
        /// </summary>
        private async Task DeleteMealsExpense(string travelExpenseID)
        {
            try
            {
                RootObjectDeleteMsg rootObjDelMessage = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeleteTravelMeal + "?TravelExpenseAppId=" + travelExpenseID);
                if (rootObjDelMessage != null)
                {
                    if (rootObjDelMessage.Flag)
                    {
                        HelperToast.ShortMessage(rootObjDelMessage.Message);
                        await GetTravelMealExpense();
                        await getExpenseSummary();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, rootObjDelMessage.Message, "Ok");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException we)
            {
                if (we != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", we.StackTrace);
                }
            }
        }

        /// <summary>
        /// Follows the same flow, sending TravelExpenseAppId to DeleteTravelOthers, and after
        /// success refreshes through LoadingContentAsyncF before the summary.
        /// </summary>
        private async Task DeleteOtherExpense(string travelExpenseID)
        {
            try
            {
                RootObjectDeleteMsg rootObjDelMessage = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeleteTravelOthers + "?TravelExpenseAppId=" + travelExpenseID);
                if (rootObjDelMessage != null)
                {
                    if (rootObjDelMessage.Flag)
                    {
                        HelperToast.ShortMessage(rootObjDelMessage.Message);
                        await LoadingContentAsyncF();
                        await getExpenseSummary();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, rootObjDelMessage.Message, "Ok");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException we)
            {
                if (we != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", we.StackTrace);
                }
            }
        }

        /// <summary>
        /// Follows the same flow against DeletePersonalConvayance, and after success refreshes
        /// through LoadingContentAsyncE before the summary.
        /// </summary>
        private async Task DeletePersonalConvayanceExpense(string travelExpenseID)
        {
            try
            {
                RootObjectDeleteMsg rootObjDelMessage = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeletePersonalConvayance + "?TravelExpenseAppId=" + travelExpenseID);
                if (rootObjDelMessage != null)
                {
                    if (rootObjDelMessage.Flag)
                    {
                        HelperToast.ShortMessage(rootObjDelMessage.Message);
                        await LoadingContentAsyncE();
                        await getExpenseSummary();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, rootObjDelMessage.Message, "Ok");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException we)
            {
                if (we != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", we.StackTrace);
                }
            }
        }
    }
}
