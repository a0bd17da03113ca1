/*
 * Deletes one expense entry when its delete icon is tapped. The tapped Image's ClassId gives a
 * section letter (A to F) and an id. After the user confirms, the matching section's inputs are
 * cleared and its delete routine is awaited with the id. The entry is then removed from that
 * section's repository, and the section's grand list and separator are hidden.
 * MainIndicator.IsRunning serves as a shared busy flag that stops a second delete from starting
 * while one is in progress.
 */
using System;
using System.Net.NetworkInformation;

using Plugin.Media.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Geolocator;
using Plugin.Media;

using Newtonsoft.Json;

using Rg.Plugins.Popup.Extensions;

using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        #region DELETE TRAVEL EXPENSE
        /// <summary>
        /// Expects sender to be an Image whose ClassId is "&lt;letter&gt;_&lt;id&gt;". For example,
        /// "D_7" selects the meals section and passes "7" to DeleteMealsExpense.
        /// </summary>
        private async void DeleteExpenseTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The indicator runs while a delete is being awaited, so a tap during that time is
            // ignored.
            if (MainIndicator.IsRunning == true)
            {
                return;
            }
            var DelBut = sender as Image;
            
            // Index 0 picks the switch case and index 1 is the id sent to the delete routine.
            string[] code = DelBut.ClassId.Split('_');

            // Nothing changes unless the user answers "Yes".
            var conf = await DisplayAlert("Delete?", "Are you sure you want delete.", "Yes", "No");

            if (conf)
            {
                // There is no default case, so a letter outside A to F is silently ignored.
                switch (code[0])
                {
                    case "A":
                        #region Header A
                        // The section's entry fields are cleared before the busy state begins.
                        ClearAContent();

                        // IsRunning is set before the await so the guard at the top rejects taps
                        // that arrive while the delete is pending. DisableButtons(false) and
                        // DisableButtons(true) bracket the same await.
                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // Only the id part of ClassId is passed here.
                        await onDeleteTravelModeClicked(code[1]);

                        MainIndicator.IsRunning = false;
                        DisableButtons(true);

                        // The repository is keyed by the full ClassId, prefix included, not just
                        // the id.
                        repoTravelMode.DeleteData(DelBut.ClassId);
                        // The section's grand list and separator are hidden together once its
                        // entry is gone.
                        if (GrandLstA.IsVisible)
                        {
                            GrandLstA.IsVisible = false;
                            SeperatorA.IsVisible = false;
                        }
                        #endregion
                        break;
                    case "B":
                        #region Header B
                        ClearBContent();

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);

                        // Section B follows the same sequence: clear the fields, set the busy
                        // state, await the delete by id, then remove the entry from the repository
                        // by full ClassId.
                        await onDeleteLocalConvayanceClicked(code[1]);

                        MainIndicator.IsRunning = false;
                        DisableButtons(true);

                        repoLocalConvayance.DeleteData(DelBut.ClassId);
                        if (GrandLstB.IsVisible)
                        {
                            GrandLstB.IsVisible = false;
                            SeperatorB.IsVisible = false;
                        }
                        #endregion
                        break;
                    case "C":
                        #region Header C
                        ClearCContent();                        

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);

                        // Lodging uses the same sequence as the sections above.
                        await DeleteLodgingExpense(code[1]);

                        MainIndicator.IsRunning = false;
                        DisableButtons(true);

                        repoLodgingExpense.DeleteData(DelBut.ClassId);
                        if (GrandLstC.IsVisible)
                        {
                            GrandLstC.IsVisible = false;
                            SeperatorC.IsVisible = false;
                        }
                        #endregion
                        break;
                    case "D":
                        #region Header D                       
                        ClearDContent();

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // Meals uses the same sequence.
                        await DeleteMealsExpense(code[1]);

                        MainIndicator.IsRunning = false;
                        DisableButtons(true);

                        repoMealExpense.DeleteData(DelBut.ClassId);
                        if (GrandLstD.IsVisible)
                        {
                            GrandLstD.IsVisible = false;
                            SeperatorD.IsVisible = false;
                        }
                        #endregion
                        break;
                    case "E":
                        #region Header E                        
                        ClearEContent();


                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // Personal conveyance uses the same sequence.
                        await DeletePersonalConvayanceExpense(code[1]);

                        MainIndicator.IsRunning = false;
                        DisableButtons(true);

                        repoPersonalExpense.DeleteData(DelBut.ClassId);
                        if (GrandLstE.IsVisible)
                        {
                            GrandLstE.IsVisible = false;
                            SeperatorE.IsVisible = false;
                        }
                        #endregion
                        break;
                    case "F":
                        #region Header F
                        ClearFContent();

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // Other expenses use the same sequence, and the busy state is restored
                        // before the repository delete.
                        await DeleteOtherExpense(code[1]);

                        MainIndicator.IsRunning = false;
                        DisableButtons(true);

                        // As in every case, the full ClassId is the repository key.
                        repoOtherExpense.DeleteData(DelBut.ClassId);
                        if (GrandLstF.IsVisible)
                        {
                            GrandLstF.IsVisible = false;
                            SeperatorF.IsVisible = false;
                        }
                        #endregion
                        break;
                }
            }
        }
        #endregion DELETE TRAVEL EXPENSE
    }
}
