using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using HRMS.ServiceLayer;
using HRMS.ServiceLayer.ServiceClasses;
using HRMS.Model;
using HRMS.Controls;
using HRMS.DBHelper;
using HRMS.TranslateExtension;
using HRMS.Services;
using System.Net.NetworkInformation;
using HRMS.ViewModel.Travel;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using HRMS.Model.Travel;
using HRMS.ViewModel;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        private async Task DeleteLodgingExpense(string travelExpenseID)
        {
            try
            {
                RootObjectDeleteMsg rootObjDelMessage = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeleteTravelLodging + "?TravelLoadgingExpenseID=" + travelExpenseID);
                if (rootObjDelMessage!= null)
                {
                    if (rootObjDelMessage.Flag)
                    {
                        HelperToast.ShortMessage(rootObjDelMessage.Message);
                        await GetTravelLodgingExpense();
                        await GetTravelSummary();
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
                        await GetTravelMealsExpense();
                        await GetTravelSummary();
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
                        await GetTravelOtherExpense();
                        await GetTravelSummary();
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
                        await GetPersonalConvayanceExpense();
                        await GetTravelSummary();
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
