/*
 * Validates and submits two expense-entry forms on the travel expense page: a vehicle entry with
 * vehicle type and distance (suffix E) and a plain amount-and-details entry (suffix F). Each click
 * handler checks its fields in a fixed order and stops at the first failure with an alert. It then
 * inserts or updates the entry through OnAppendtravelModeExpense or OnAddOtherEntry. Both handlers
 * share strExpenseId1: whichever saves first fetches an expense id online, and later saves reuse
 * it without fetching again. MainIndicator and DisableButtons block other actions while a save
 * runs.
 */
using System;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using SQLite.Net.Async;
using Xamarin.Forms;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// Sends "I" with id "0" for a new entry, or "U" with the id kept in the button's ClassId
        /// when the button is in edit mode.
        /// </summary>
        private async void BtnSubmit_E_Clicked(object sender, EventArgs args)
        {
            // A click while the indicator is running is ignored, so a save in progress cannot be
            // started twice.
            if (!MainIndicator.IsRunning)
            {
                // The button stays disabled during validation, and every early return turns it
                // back on so the user can fix the field and retry.
                btnSubmit_E.IsEnabled = false;
                if (PckVehicalType_E.SelectedIndex == -1)
                {
                    await DisplayAlert(AppResources.LMessage, "Please select vehichle type.", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }
                if (string.IsNullOrEmpty(TxtDistance_E.Text?.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid distance.", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }

                // A lone decimal point is not empty, so it passes the check above, but it is still
                // not a distance.
                if (TxtDistance_E.Text.Trim() == ".")
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid distance.", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }

                // CheckDate("E", "") decides whether the entry date lies within the trip dates
                // shown in the message.
                if (CheckDate("E", "") == false)
                {
                    await DisplayAlert(AppResources.LMessage, "Expense date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate + "", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }

                if (string.IsNullOrEmpty(TxtAmount_E.Text?.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please enter amount.", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }
                if (string.IsNullOrEmpty(EditorDetails_E.Text?.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid details.", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }
                // "." is rejected here before float.Parse below, because it cannot be parsed as a
                // number.
                if (TxtAmount_E.Text == ".")
                {
                    await DisplayAlert(AppResources.LMessage, "Amount is not valid", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }

                // Zero in any form is refused. For example, "0.00" parses to 0 and shows this
                // alert, while "0.5" continues.
                if (!string.IsNullOrEmpty(TxtAmount_E.Text) && float.Parse(TxtAmount_E.Text) == 0)
                {
                    await DisplayAlert(AppResources.LMessage,
                        "Amount should be greater than zero.", "OK");
                    btnSubmit_E.IsEnabled = true;
                    return;
                }

                // The button text selects the mode: text containing "Save" means a new entry, and
                // any other text means an edit.
                if (btnSubmit_E.Text.Contains("Save"))
                {
                    // An empty strExpenseId1 means no entry has been saved yet. The first save
                    // needs a network connection to get an id.
                    if (string.IsNullOrEmpty(strExpenseId1))
                    {
                        if (App.CheckInternetConnection())
                        {
                            await Ontapped_GetExpenseID();
                            // The copy must happen after the fetch completes, so the insert below
                            // uses the new id. It also makes later saves from either form take the
                            // else branch.
                            strExpenseId1 = strExpenseId;

                            // The indicator is set only around the save call, so the guard at the
                            // top blocks clicks for exactly that time.
                            MainIndicator.IsRunning = true;
                            DisableButtons(false);
                            await OnAppendtravelModeExpense("I", "0");
                            MainIndicator.IsRunning = false;
                            DisableButtons(true);
                        }
                        else
                        {
                            // Without a connection nothing is saved. The button is still
                            // re-enabled at the end of the handler.
                            await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                        }
                    }
                    else
                    {
                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        await OnAppendtravelModeExpense("I", "0");
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                }
                else
                {
                    MainIndicator.IsRunning = true;
                    DisableButtons(false);
                    await OnAppendtravelModeExpense("U", btnSubmit_E.ClassId);
                    MainIndicator.IsRunning = false;
                    DisableButtons(true);
                    // After an update the button returns to "Save", so the next submit inserts a
                    // new entry.
                    btnSubmit_E.Text = "Save";
                }
                // This is reached on every path that passes validation, including the
                // no-connection alert.
                btnSubmit_E.IsEnabled = true;
            }
        }

        /// <summary>
        /// Follows the same flow as BtnSubmit_E_Clicked, but this form has no vehicle or distance
        /// fields, so the date check comes first.
        /// </summary>
        private async void BtnSubmit_F_Clicked(object sender, EventArgs args)
        {
            if (!MainIndicator.IsRunning)
            {
                btnSubmit_F.IsEnabled = false;
                if (CheckDate("F", "") == false)
                {
                    await DisplayAlert(AppResources.LMessage, "Expense date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate + "", "OK");
                    btnSubmit_F.IsEnabled = true;
                    return;
                }
                if (string.IsNullOrEmpty(TxtExpenseAmount_F.Text?.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid amount.", "OK");
                    btnSubmit_F.IsEnabled = true;
                    return;
                }
                if (string.IsNullOrEmpty(EditorDetails_F.Text?.Trim()))
                {
                    await DisplayAlert(AppResources.LMessage, "Please add valid Details.", "OK");
                    btnSubmit_F.IsEnabled = true;
                    return;
                }
                if (TxtExpenseAmount_F.Text == ".")
                {
                    await DisplayAlert(AppResources.LMessage, "Amount is not valid", "OK");
                    btnSubmit_F.IsEnabled = true;
                    return;
                }

                // Here too, a value such as "0" or "0.0" parses to 0 and is refused.
                if (!string.IsNullOrEmpty(TxtExpenseAmount_F.Text) && float.Parse(TxtExpenseAmount_F.Text) == 0)
                {
                    await DisplayAlert(AppResources.LMessage,
                        "Amount should be greater than zero.", "OK");
                    btnSubmit_F.IsEnabled = true;
                    return;
                }

                if (btnSubmit_F.Text.Contains("Save"))
                {
                    if (string.IsNullOrEmpty(strExpenseId1))
                    {
                        if (App.CheckInternetConnection())
                        {
                            await Ontapped_GetExpenseID();
                            strExpenseId1 = strExpenseId;

                            MainIndicator.IsRunning = true;
                            DisableButtons(false);
                            await OnAddOtherEntry("I", "0");
                            MainIndicator.IsRunning = false;
                            DisableButtons(true);
                        }
                        else
                        {
                            await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                        }
                    }
                    else
                    {
                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        await OnAddOtherEntry("I", "0");
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    
                }
                else
                {
                    MainIndicator.IsRunning = true;
                    DisableButtons(false);
                    // Edit mode takes the entry id from the button's ClassId.
                    await OnAddOtherEntry("U", btnSubmit_F.ClassId);
                    MainIndicator.IsRunning = false;
                    DisableButtons(true);
                    btnSubmit_F.Text = "Save";
                }
                btnSubmit_F.IsEnabled = true;
            }
        }
    }
}
