/*
 * Handles the travel-mode picker and the two submit buttons, for sections A and B, on the travel
 * expense page. Changing the mode in section A clears the class picker and reloads it through
 * TravelModeSelection. Each submit handler validates its fields in a fixed order and shows only
 * the first failure. It then calls OnSubmit or OnSubmitB with "I" and "0" when the button text
 * contains "Save", or with "U" and the button's ClassId otherwise. MainIndicator.IsRunning marks
 * work in progress, and all three handlers return at once while it is set.
 */
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using System;
using System.Linq;
using Xamarin.Forms;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Plugin.Media.Abstractions;
using SQLite.Net;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        private async void PckrTravelMode_A_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection change made while other work is running is dropped, so the class list is
            // not reloaded for it.
            if (this.MainIndicator.IsRunning) return;

            // The picker's display text is used as the key into DicTravelMode. FirstOrDefault on a
            // dictionary yields a default pair when no key matches, so strKey is then null.
            var strKey = DicTravelMode.FirstOrDefault(x => x.Key == ((Picker)sender).Items[((Picker)sender).SelectedIndex]).Value;

            // The picker items and DicTraveClass_A are cleared together, so the classes of two
            // modes never mix and the dictionary stays in step with the picker.
            if (this.pckrTravelClass_A.Items.Count > 0)
            {
                this.pckrTravelClass_A.Items.Clear();
                DicTraveClass_A.Clear();
            }

            // Classes load only with a connection; offline, the class picker stays empty after the
            // clear above.
            if (App.CheckInternetConnection())
            {
                // The indicator is set before the await so that re-entrant taps in any of these
                // handlers see IsRunning and return.
                MainIndicator.IsRunning = true;
                DisableButtons(false);
                await TravelModeSelection(strKey);
                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }
            else
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");

        }

        private async void BtnSubmit_A_Clicked(object sender, EventArgs e)
        {
            if (this.MainIndicator.IsRunning) return;

            // The button is disabled for the whole handler, so a second tap during an awaited
            // alert or submit does nothing. It is re-enabled at the end of every path.
            this.btnSubmit_A.IsEnabled = false;

            // Checks run in order. An amount of "." passes the empty check and fails at the "."
            // check. An amount of "0.00" parses to 0 and fails at the zero check.
            if (this.PckrTravelMode_A.SelectedIndex == -1)
                await DisplayAlert(AppResources.LMessage, "Please select travel mode.", "OK");
            else if (this.pckrTravelClass_A.SelectedIndex == -1)
                await DisplayAlert(AppResources.LMessage, "Please select travel class.", "OK");
            else if (string.IsNullOrEmpty(this.TxtAmount_A.Text?.Trim()))
                await DisplayAlert(AppResources.LMessage, "Please add valid Ticket Amount.", "OK");
            else if (!CheckDate("A", ""))
                await DisplayAlert(AppResources.LMessage, "Travel date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate, "OK");
            else if (string.IsNullOrEmpty(this.EditorDetails_A.Text?.Trim()))
                await DisplayAlert(AppResources.LMessage, "Please add valid details.", "OK");
            else if (this.TxtAmount_A.Text == ".")
                await DisplayAlert(AppResources.LMessage, "Amount is not valid", "OK");
            else if (!string.IsNullOrEmpty(this.TxtAmount_A.Text) && float.Parse(this.TxtAmount_A.Text) == 0)
                await DisplayAlert(AppResources.LMessage, "Amount should be greater than zero.", "OK");
            else
            {
                // Button text containing "Save" means a new row. Any other text means an existing
                // row is being edited, and its id is held in ClassId.
                if (this.btnSubmit_A.Text.Contains("Save"))
                {
                    if (string.IsNullOrEmpty(strExpenseId1))
                    {
                        if (App.CheckInternetConnection())
                        {
                            // The expense id is fetched first and copied into strExpenseId1. While
                            // that value is non-empty, later saves take the else branch and skip
                            // both the fetch and the connection check.
                            await Ontapped_GetExpenseID();
                        
                            strExpenseId1 = strExpenseId;
                            MainIndicator.IsRunning = true;
                            DisableButtons(false);
                            await OnSubmit(sender, e, "I", "0");
                            MainIndicator.IsRunning = false;
                            DisableButtons(true);
                        }
                        else
                            await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                    }
                    else
                    {
                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        await OnSubmit(sender, e, "I", "0");
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }

                }
                else
                {
                    MainIndicator.IsRunning = true;
                    DisableButtons(false);
                    // After the update, the text is reset to "Save" so that the next submit
                    // inserts a new row instead of updating this one.
                    await OnSubmit(sender, e, "U", this.btnSubmit_A.ClassId);
                    MainIndicator.IsRunning = false;
                    DisableButtons(true);
                    this.btnSubmit_A.Text = "Save";
                }
            }

            this.btnSubmit_A.IsEnabled = true;
        }

        /// <summary>
        /// Mirrors section A without the travel mode check and submits through OnSubmitB. It shares
        /// strExpenseId1, so an id fetched by either section is reused by the other.
        /// </summary>
        private async void BtnSubmit_B_Clicked(object sender, EventArgs e)
        {
            if (this.MainIndicator.IsRunning) return;

            this.btnSubmit_B.IsEnabled = false;

            if (this.pckrTravelClass_B.SelectedIndex == -1)
                await DisplayAlert(AppResources.LMessage, "Please select travel class.", "OK");
            else if (string.IsNullOrEmpty(this.TxtAmount_B.Text?.Trim()))
                await DisplayAlert(AppResources.LMessage, "Please add valid amount.", "OK");
            else if (!CheckDate("B", ""))
                await DisplayAlert(AppResources.LMessage, "Travel date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate, "OK");
            else if (string.IsNullOrEmpty(this.EditorDetails_B.Text?.Trim()))
                await DisplayAlert(AppResources.LMessage, "Please enter valid details.", "OK");
            else if (this.TxtAmount_B.Text == ".")
                await DisplayAlert(AppResources.LMessage, "Amount is not valid", "OK");
            else if (!string.IsNullOrEmpty(this.TxtAmount_B.Text)&& float.Parse(this.TxtAmount_B.Text)==0)
                await DisplayAlert(AppResources.LMessage, "Amount should be greater than zero.", "OK");
            else
            {
                if (this.btnSubmit_B.Text.Contains("Save"))
                {
                    if (string.IsNullOrEmpty(strExpenseId1))
                    {
                        if (App.CheckInternetConnection())
                        {
                            // Same fetch-then-copy step as section A: the id obtained here also
                            // serves later saves from section A.
                            await Ontapped_GetExpenseID();
                         
                            strExpenseId1 = strExpenseId;
                                MainIndicator.IsRunning = true;
                                DisableButtons(false);
                                await OnSubmitB(sender, e, "I", "0");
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
                        await OnSubmitB(sender, e, "I", "0");
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }

                }
                else
                {
                    MainIndicator.IsRunning = true;
                    DisableButtons(false);
                    // Updates the row whose id is in ClassId, then returns the button to insert
                    // mode.
                    await OnSubmitB(sender, e, "U", this.btnSubmit_B.ClassId);
                    MainIndicator.IsRunning = false;
                    DisableButtons(true);
                    this.btnSubmit_B.Text = "Save";
                }
            }

            this.btnSubmit_B.IsEnabled = true;
        }
    }
}
