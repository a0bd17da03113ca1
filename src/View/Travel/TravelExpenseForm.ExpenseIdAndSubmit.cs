/*
 * Gets or reuses a travel expense application ID, fills the travel class and other-expense pickers
 * from web service lookups, and posts one expense entry. Each method follows the same pattern:
 * call the service, show a server error alert on a null result, then either use the data when Flag
 * is true or show the server's Message. On a WebException it shows a not-responding alert and
 * writes the stack trace to Log.txt through the ISaveException dependency service.
 * Ontapped_GetExpenseID sets strExpenseId, which Ontapped_Submit later passes to Post.SaveExpense,
 * so the ID has to be set before submitting.
 */
using System;
using System.Threading.Tasks;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using System.Linq;
using FFImageLoading.Forms;
using HRMS.ServiceLayer;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Geolocator;

namespace HRMS
{
    public partial class TravelExpenseForm
    {
        /// <summary>
        /// Leaves strExpenseId holding an expense application ID; on failure it is left unchanged
        /// and an alert is shown.
        /// </summary>
        async Task Ontapped_GetExpenseID()
        {
            try
            {
                // A new ID is requested only while none is held; otherwise the ID is taken from
                // AppFindObj.TravelExpenseApplicationID.
                if (string.IsNullOrEmpty(strExpenseId))
                {
                    // The POST body is JSON holding the current employee code and the travel
                    // application ID.
                    var ExpenseForm = JsonConvert.SerializeObject(new ExpenseId()
                    {
                        EmpCd = App.MyEmployeeId,
                        TravelApplicationID = AppFindObj.ApplicationID
                    });
                    RootObjectExpenseId Obj = await GetResponseFromWebService.GetResponsePostData<RootObjectExpenseId>(ServiceURL.PostExpenseId, ExpenseForm);
                    if (Obj != null)
                    {
                        if (Obj.Flag)
                        {
                            strExpenseId = Obj.TravelExpenseApplicationID;
                        }
                        else
                        {
                            await DisplayAlert(AppResources.LMessage, Obj.Message, "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                else
                {
                    strExpenseId = AppFindObj.TravelExpenseApplicationID;
                }
            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Queries travel classes with the mode key in the TravelBy query string, so a key of 2
        /// requests GetTravelClass + "?TravelBy=2".
        /// </summary>
        async Task TravelModeSelection(string TravelModeKey)
        {
            try
            {
                RootobjectTravelClass_A Obj = await GetResponseFromWebService.GetResponse<RootobjectTravelClass_A>(ServiceURL.GetTravelClass + "?TravelBy=" + TravelModeKey);
                if (Obj != null)
                {
                    if (Obj.Flag)
                    {
                        // Items are appended without clearing the picker, and Dictionary.Add
                        // throws ArgumentException if a Value is already a key, which the
                        // WebException handler does not catch.
                        foreach (var item in Obj.lstListComboData)
                        {
                            pckrTravelClass_A.Items.Add(item.Text);
                            DicTraveClass_A.Add(item.Value, item.Text);
                        }
                        // The class picker is enabled only after a successful load.
                        pckrTravelClass_A.IsEnabled = true;

                    }
                    else
                    {
                        if (!Obj.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, Obj.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Fills pckrTravelClass_B, not pckrTravelClass_A, from GetTravelClass_B with no query
        /// parameter, and leaves the picker's IsEnabled unchanged.
        /// </summary>
        async Task TravelClass_APopulate()
        {
            try
            {
                RootobjectTravelClass_A Obj = await GetResponseFromWebService.GetResponse<RootobjectTravelClass_A>(ServiceURL.GetTravelClass_B);
                if (Obj != null)
                {
                    if (Obj.Flag)
                    {
                        foreach (var item in Obj.lstListComboData)
                        {
                            pckrTravelClass_B.Items.Add(item.Text);
                            // Each Value is the key and its Text the stored value, matching the
                            // text shown in the picker.
                            DicTraveClass_B.Add(item.Value, item.Text);
                        }
                    }
                    else
                    {
                        if (!Obj.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, Obj.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Requests other expense types for the trip's date range, passing both date strings from
        /// AppFindObj unchanged in the query string.
        /// </summary>
        async Task OtherExpenseFill()
        {
            try
            {
                string Fromdate = AppFindObj.TravelFromDate, Todate = AppFindObj.TravelToDate;
                RootObjectTravelOtherType Obj = await GetResponseFromWebService.GetResponse<RootObjectTravelOtherType>(ServiceURL.FillOtherTravelType + "?FromDate=" + Fromdate + "&ToDate=" + Todate);
                if (Obj != null)
                {
                    if (Obj.Flag)
                    {
                        // Filling only an empty picker lets this run again without adding
                        // duplicate items or dictionary keys.
                        if (OtherType_F.Items.Count <= 0)
                        {
                            foreach (var item in Obj.lstListComboData)
                            {
                                OtherType_F.Items.Add(item.Text);
                                // Setting the index inside the loop means that once the first item
                                // is added, item 0 is selected for the rest of the fill.
                                OtherType_F.SelectedIndex = 0;
                                DicOtherType_F.Add(item.Value, item.Text);
                            }
                        }
                    }
                    else
                    {
                        if (!Obj.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, Obj.Message, "OK");
                        }
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException webEx)
            {
                if (webEx != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                }
            }
        }

        //post data to webservice
        async void Ontapped_Submit(string travelModeExpenseID, string TravelClassModeExpenseID, string travelModeName,
            string TravelClassModeName, string InsertOrUpdate)
        {
                RootObjectTravelForm Obj = null;
                try
                {
                    // The class ID comes before the mode ID in this call, and an empty string
                    // fills the seventh argument.
                    Obj = await Post.SaveExpense(strExpenseId, TravelClassModeExpenseID, travelModeExpenseID,
                        txtDestination.Text, "Employee_Form", entryAmt.Text, "", InsertOrUpdate);
                    if (Obj != null)
                    {
                        if (Obj.Flag)
                        {

                            await DisplayAlert(AppResources.LMessage, Obj.Message, "OK");
                            // The modal page is closed when no other-expense type is selected or
                            // the first one is.
                            if (OtherType_F.SelectedIndex == -1 || OtherType_F.SelectedIndex == 0)
                            {
                                await Navigation.PopModalAsync();
                            }
                            // FindView is called after every successful save, even when the page
                            // was just popped.
                            FindView(NextOtherExpense_btn.Opacity);

                        }
                        else
                        {
                            await DisplayAlert(AppResources.LError, Obj.Message, "OK");
                            // A failure message from the server is both shown and appended to the
                            // log file.
                            await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", Obj.Message);
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                catch (WebException webEx)
                {
                    if (webEx != null)
                    {
                        await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                        await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                    }
                }
                catch
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
        }
    }
}
