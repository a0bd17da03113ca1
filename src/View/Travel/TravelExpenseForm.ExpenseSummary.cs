/*
 * Fetches the expense summary for the current travel expense application and spreads it over six
 * fixed page sections, A to F, each with a title, three amount labels and a detail list. It also
 * deletes travel-mode or local-conveyance entries through the web service and then reloads the
 * affected list and the summary. getExpenseSummary keeps the GrandTotal field and the
 * GrandTotalMaxMin control's enabled state in step: both turn on only after a successful response
 * and off on a false flag, a null response or a WebException. Network failures show a
 * not-responding alert and write the stack trace to Log.txt through the ISaveException dependency
 * service.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using HRMS.Controls;
using System.Net.NetworkInformation;
using System.Net.Http;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using FFImageLoading.Forms;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using FFImageLoading;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {        
        /// <summary>
        /// Reads strExpenseId1 as the application ID, so that field must be set before this runs;
        /// the ID is appended to the query string by plain concatenation.
        /// </summary>
        private async Task getExpenseSummary()
        {
            try
            {
                var TResource = await GetResponseFromWebService.GetResponse<RootExpenseSummary>(ServiceURL.GetExpenseSummary + "?TravelExpenseApplicationID=" + strExpenseId1);
                if (TResource != null)
                {
                    // A non-null response with Flag false is handled the same way as no response:
                    // the grand-total toggle is disabled and the section labels keep whatever they
                    // showed before.
                    if (TResource.Flag == true)
                    {
                        GrandTotal = true;
                        GrandTotalMaxMin.IsEnabled = true;

                        // Every summary item starts collapsed, before any section list is bound,
                        // so each detail list first appears without its details.
                        foreach (var item in TResource.ExpenseSummaryLst)
                        {
                            item.DetailVisibility = false;
                        }
                        // Each item is routed to a section by a substring match on its title, and
                        // the first matching else-if branch wins. An item whose title matches none
                        // of the six labels is skipped. If two items match the same label, the
                        // later one overwrites the earlier one's labels and list.
                        for (int i = 0; i < TResource.ExpenseSummaryLst.Count; i++)
                        {
                            if (TResource.ExpenseSummaryLst[i].Title.Contains("A - Travel Mode Expense"))
                            {
                                // The section's title, expense, approved and eligible totals are
                                // shown as the server sent them, with no parsing or reformatting;
                                // sections B to F repeat this pattern with their own controls.
                                ATitle.Text = TResource.ExpenseSummaryLst[i].Title;
                                ATotalExpenseAmount.Text = TResource.ExpenseSummaryLst[i].TotalExpenseAmount;
                                ATotalApproveAmount.Text = TResource.ExpenseSummaryLst[i].TotalApproveAmount;
                                ATotalEligibleAmount.Text = TResource.ExpenseSummaryLst[i].TotalEligibleAmount;
                                GrandLstA.ItemsSource = TResource.ExpenseSummaryLst[i].ExpenseLst;
                            }
                            else if (TResource.ExpenseSummaryLst[i].Title.Contains("B - Conveyance – Auto / Taxi Expense"))
                            {
                                BTitle.Text = TResource.ExpenseSummaryLst[i].Title;
                                BTotalExpenseAmount.Text = TResource.ExpenseSummaryLst[i].TotalExpenseAmount;
                                BTotalApproveAmount.Text = TResource.ExpenseSummaryLst[i].TotalApproveAmount;
                                BTotalEligibleAmount.Text = TResource.ExpenseSummaryLst[i].TotalEligibleAmount;
                                GrandLstB.ItemsSource = TResource.ExpenseSummaryLst[i].ExpenseLst;
                            }
                            else if (TResource.ExpenseSummaryLst[i].Title.Contains("C - Travel Lodging Expense"))
                            {
                                CTitle.Text = TResource.ExpenseSummaryLst[i].Title;
                                CTotalExpenseAmount.Text = TResource.ExpenseSummaryLst[i].TotalExpenseAmount;
                                CTotalApproveAmount.Text = TResource.ExpenseSummaryLst[i].TotalApproveAmount;
                                CTotalEligibleAmount.Text = TResource.ExpenseSummaryLst[i].TotalEligibleAmount;
                                GrandLstC.ItemsSource = TResource.ExpenseSummaryLst[i].ExpenseLst;
                            }
                            else if (TResource.ExpenseSummaryLst[i].Title.Contains("D - Travel Meals Expense"))
                            {
                                DTitle.Text = TResource.ExpenseSummaryLst[i].Title;
                                DTotalExpenseAmount.Text = TResource.ExpenseSummaryLst[i].TotalExpenseAmount;
                                DTotalApproveAmount.Text = TResource.ExpenseSummaryLst[i].TotalApproveAmount;
                                DTotalEligibleAmount.Text = TResource.ExpenseSummaryLst[i].TotalEligibleAmount;
                                GrandLstD.ItemsSource = TResource.ExpenseSummaryLst[i].ExpenseLst;
                            }
                            else if (TResource.ExpenseSummaryLst[i].Title.Contains("E - Travel Personal Conveyance Expense"))
                            {
                                ETitle.Text = TResource.ExpenseSummaryLst[i].Title;
                                ETotalExpenseAmount.Text = TResource.ExpenseSummaryLst[i].TotalExpenseAmount;
                                ETotalApproveAmount.Text = TResource.ExpenseSummaryLst[i].TotalApproveAmount;
                                ETotalEligibleAmount.Text = TResource.ExpenseSummaryLst[i].TotalEligibleAmount;
                                GrandLstE.ItemsSource = TResource.ExpenseSummaryLst[i].ExpenseLst;
                            }
                            else if (TResource.ExpenseSummaryLst[i].Title.Contains("F - Travel Other Expense"))
                            {
                                FTitle.Text = TResource.ExpenseSummaryLst[i].Title;
                                FTotalExpenseAmount.Text = TResource.ExpenseSummaryLst[i].TotalExpenseAmount;
                                FTotalApproveAmount.Text = TResource.ExpenseSummaryLst[i].TotalApproveAmount;
                                FTotalEligibleAmount.Text = TResource.ExpenseSummaryLst[i].TotalEligibleAmount;
                                GrandLstF.ItemsSource = TResource.ExpenseSummaryLst[i].ExpenseLst;
                            }
                        }
                    }
                    else
                    {
                        GrandTotal = false;
                        GrandTotalMaxMin.IsEnabled = false;
                    }

                }
                else
                {
                    GrandTotal = false;
                    GrandTotalMaxMin.IsEnabled = false;
                }
            }
            catch (System.Net.WebException wex)
            {
                // Only WebException is caught here; any other exception thrown by the call or the
                // binding passes up to the caller. The alert is awaited before the toggle is
                // disabled and the stack trace is saved.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                GrandTotal = false;
                GrandTotalMaxMin.IsEnabled = false;
                await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", wex.StackTrace);
            }
        }

        /// <summary>
        /// Deletes one travel-mode entry by its ID. On success it shows the server's message as a
        /// short toast and reloads the travel-mode list before the summary, so the totals match the
        /// entries that remain.
        /// </summary>
        private async Task onDeleteTravelModeClicked(string travelExpenseID)
        {
            try
            {
                var TResource = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeleteTravelMode + "?TravelExpenseAppId=" + travelExpenseID);
                if (TResource != null)
                {


                    // When the server refuses the delete (Flag false), its message is shown in a
                    // dialog and nothing is reloaded.
                    if (TResource.Flag == true)
                    {
                        HelperToast.ShortMessage(TResource.Message);                      
                        await GetTravelModeExpense();
                        await getExpenseSummary();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, TResource.Message, "Ok");
                    }
                }
                else
                {
                    // A null response is reported as a generic server error rather than as a
                    // failed delete.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (System.Net.WebException wex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                // Only the stack trace is written to Log.txt; the exception message is not saved.
                await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", wex.StackTrace);
            }
        }
        /// <summary>
        /// Follows the same pattern as the travel-mode delete, but calls the local-conveyance
        /// endpoint and reloads the local-conveyance list before the summary.
        /// </summary>
        private async Task onDeleteLocalConvayanceClicked(string travelExpenseID)
        {
            try
            {
                var TResource = await GetResponseFromWebService.GetResponse<RootObjectDeleteMsg>(ServiceURL.DeleteLocalConvayance + "?TravelExpenseAppId=" + travelExpenseID);
                if (TResource != null)
                {
                    if (TResource.Flag == true)
                    {
                        HelperToast.ShortMessage(TResource.Message);
                        // Awaiting the list reload before getExpenseSummary means the two requests
                        // run one after the other, never at the same time.
                        await GetLocalConvayanceExpense();
                        await getExpenseSummary();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LMessage, TResource.Message, "Ok");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (System.Net.WebException wex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await Xamarin.Forms.DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", wex.StackTrace);
            }
        }
    }
}
