/*
 * Event handlers for a travel expense page with six parallel expense forms, lettered A to F and
 * matched to expense type codes 1 to 6. Each form has its own pickers, amount entries, attachment
 * preview and collapsible list of saved entries. Tapping a saved entry's edit or delete grid sends
 * its bound LocalExpensesClass either into the matching form or into a server or local-database
 * delete, and both paths need a network connection. Camera, gallery and document pickers fill
 * per-letter attachment fields (file, bytes, size text and a type marker) that the same letter's
 * clear method later resets. The shared MainIndicator also serves as a busy flag: most tap
 * handlers do nothing while it runs, and EditTapped and DeleteTapped switch it on.
 */
using FFImageLoading.Forms;
using HRMS.Controls;
using FFImageLoading.Transformations;
using Plugin.Media;
using Plugin.FilePicker;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        #region DropDown All Expenses

        //Onclik All Of Listview Labels
        public void DropDownTap(object sender, EventArgs args)
        {
            // Toggles one form's saved-entry list on or off, and its separator follows the list's
            // new state. The tapped Grid's ClassId, "A" to "F", picks which pair. Nothing happens
            // while MainIndicator is running, so a tap during a load or delete is dropped, not
            // queued.
            if (!MainIndicator.IsRunning)
            {
                // Any exception from the toggling is swallowed here without logging, unlike the
                // attachment and scroll handlers further down, which report to AppInsight.
                try
                {
                    // A sender that isn't a Grid becomes null and fails the check below, so the
                    // handler can be wired to other views without throwing.
                    var tappedgrid = sender as Grid;

                    if (tappedgrid != null && !String.IsNullOrEmpty(tappedgrid.ClassId))
                    {
                        switch (tappedgrid.ClassId)
                        {

                            case "A":
                                // A list with no ItemsSource stays as it is: tapping its header
                                // before any entries are bound changes nothing, so neither an
                                // empty list nor a lone separator appears.
                                if (GrandLstA.ItemsSource != null)
                                {
                                    // Each branch sets the separator in the same step as its list
                                    // so the two stay in step. Cases B to F repeat this pattern
                                    // with their own list and separator.
                                    if (GrandLstA.IsVisible == true)
                                    {
                                        GrandLstA.IsVisible = false;
                                        SeperatorA.IsVisible = false;
                                    }
                                    else
                                    {
                                        GrandLstA.IsVisible = true;
                                        SeperatorA.IsVisible = true;
                                    }
                                }
                                break;

                            case "B":
                                if (GrandLstB.ItemsSource != null)
                                {
                                    if (GrandLstB.IsVisible == true)
                                    {
                                        GrandLstB.IsVisible = false;
                                        SeperatorB.IsVisible = false;
                                    }
                                    else
                                    {
                                        GrandLstB.IsVisible = true;
                                        SeperatorB.IsVisible = true;
                                    }
                                }
                                break;

                            case "C":
                                if (GrandLstC.ItemsSource != null)
                                {
                                    if (GrandLstC.IsVisible == true)
                                    {
                                        GrandLstC.IsVisible = false;
                                        SeperatorC.IsVisible = false;
                                    }
                                    else
                                    {
                                        GrandLstC.IsVisible = true;
                                        SeperatorC.IsVisible = true;
                                    }
                                }
                                break;

                            case "D":
                                if (GrandLstD.ItemsSource != null)
                                {
                                    if (GrandLstD.IsVisible == true)
                                    {
                                        GrandLstD.IsVisible = false;
                                        SeperatorD.IsVisible = false;
                                    }
                                    else
                                    {
                                        GrandLstD.IsVisible = true;
                                        SeperatorD.IsVisible = true;
                                    }
                                }
                                break;

                            case "E":
                                if (GrandLstE.ItemsSource != null)
                                {
                                    if (GrandLstE.IsVisible == true)
                                    {
                                        GrandLstE.IsVisible = false;
                                        SeperatorE.IsVisible = false;
                                    }
                                    else
                                    {
                                        GrandLstE.IsVisible = true;
                                        SeperatorE.IsVisible = true;
                                    }
                                }
                                break;

                            case "F":
                                if (GrandLstF.ItemsSource != null)
                                {
                                    if (GrandLstF.IsVisible == true)
                                    {
                                        GrandLstF.IsVisible = false;
                                        SeperatorF.IsVisible = false;
                                    }
                                    else
                                    {
                                        GrandLstF.IsVisible = true;
                                        SeperatorF.IsVisible = true;
                                    }
                                }
                                break;

                            // ClassId values other than the six capital letters are ignored.
                            default:
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Scrolls whichever of the six AutoCompEdit scroll views was tapped back to its top-left
        /// corner, with animation. The sender is matched by reference against each field, not by
        /// name or ClassId.
        /// </summary>
        public async void AutoCompTap(object sender, EventArgs args)
        {
            try
            {
                // A sender of any other type becomes null, and the method returns without
                // scrolling.
                var TappedScrollView = sender as ScrollViewExdend;

                if (TappedScrollView != null)
                {
                    if (TappedScrollView == AutoCompEdit_A)
                    {
                        await AutoCompEdit_A.ScrollToAsync(0, 0, true);
                        // Returning after the first match stops the comparisons; a sender can
                        // equal only one of the six fields.
                        return;
                    }
                    else if (TappedScrollView == AutoCompEdit_B)
                    {
                        await AutoCompEdit_B.ScrollToAsync(0, 0, true);
                        return;
                    }
                    else if (TappedScrollView == AutoCompEdit_C)
                    {
                        await AutoCompEdit_C.ScrollToAsync(0, 0, true);
                        return;
                    }
                    else if (TappedScrollView == AutoCompEdit_D)
                    {
                        await AutoCompEdit_D.ScrollToAsync(0, 0, true);
                        return;
                    }
                    else if (TappedScrollView == AutoCompEdit_E)
                    {
                        await AutoCompEdit_E.ScrollToAsync(0, 0, true);
                        return;
                    }
                    else if (TappedScrollView == AutoCompEdit_F)
                    {
                        await AutoCompEdit_F.ScrollToAsync(0, 0, true);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures during the scroll animation go to AppInsight and are otherwise dropped;
                // an async void handler has no caller that could receive a rethrown exception.
                AppInsight.TrackErrorException(ex);
            }
        }

        #endregion DropDown All Expenses

        #region Browsing Image

        /// <summary>
        /// Empty handler: tapping the browsed image has no effect.
        /// </summary>
        public void BrowsedImageTapped(object sender, EventArgs args) { }

        /// <summary>
        /// Cleans the lodging-days entry as the user types, in two steps. First, if the text
        /// contains "N", "-" or ".", the last character is dropped, which removes the offending
        /// character when it was the one just typed. Second, the regex strips everything that isn't
        /// a word character, a dot or a hyphen. Examples: typing "3." gives "3", and "4#" gives
        /// "4". The sender must be an Entry whose Text is not null, because Contains is called on
        /// it directly.
        /// </summary>
        private void OnLodgingDaysChanged(object sender, System.EventArgs e)
        {
            Entry entered = sender as Entry;
            String Value = entered.Text;
            if (Value.Contains("N") || Value.Contains("-") || Value.Contains("."))
            {
                Value = Value.Remove(Value.Length - 1);
            }
            // The half-second timeout bounds the regex run. If the limit is reached, Regex.Replace
            // throws RegexMatchTimeoutException, and nothing in this handler catches it.
            Value = Regex.Replace(Value, @"[^\w\.-]", "", RegexOptions.None, TimeSpan.FromSeconds(0.5));
            // When the cleaned text differs from the entry's text, writing it back raises
            // TextChanged again, so the handler runs once more on its own output. Text holding
            // none of "N", "-" or "." and only word characters passes that second run unchanged.
            entered.Text = Value;
        }

        /// <summary>
        /// Lets the user pick one photo from the library into the "G" attachment fields. For the
        /// duration, the browse button is disabled and the editor content hidden. Both are shown
        /// again once the permission request returns, whether or not a photo was chosen.
        /// </summary>
        private async void BtnBrowseClicked(object sender, EventArgs e)
        {
            BtnBrowse.IsEnabled = false;

            ImageBrowseEditorContent.IsVisible = false;

            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                // The permission is requested on every click. Any status other than Granted skips
                // the picker but still re-enables the button and shows the content.
                var status = await MediaService.AskForPhotosLibraryPermissionAsync();

                if (status == PermissionStatus.Granted)
                {
                    // PickPhotoAsync yields null when the user backs out; the null check then
                    // keeps the previous G file, bytes and preview.
                    var file = await CrossMedia.Current.PickPhotoAsync();

                    if (file != null)
                    {
                        AttachedFile_G = file;
                        var stream = file.GetStream();
                        // The bytes are read from one stream. The preview's lambda opens a fresh
                        // stream each time the image control loads, so this read doesn't use up
                        // what the preview needs.
                        AttachedImage_G = System.IO.Stream_Extensions.GetImageStreamAsBytes(stream);
                        ImgBrowsedAttachment.Source = ImageSource.FromStream(() => file.GetStream());
                    }

                    ImageBrowseEditorContent.IsVisible = true;
                    BtnBrowse.IsEnabled = true;
                }

                else
                {
                    ImageBrowseEditorContent.IsVisible = true;
                    BtnBrowse.IsEnabled = true;
                }
            }
        }

        #endregion Browsing Image

        #region EDIT & DELETE Click

        /// <summary>
        /// Loads a saved expense into its form for editing. The tapped Grid's BindingContext
        /// carries the LocalExpensesClass, and its ExpenseType (1 to 6) picks form A to F. Each
        /// branch copies the date, amount, details and attachment into that form and relabels its
        /// submit button "Update"; ExpenseTypeSelection then receives the type. Without internet,
        /// only an alert is shown.
        /// </summary>
        public async void EditTapped(object sender, EventArgs args)
        {
            if (!MainIndicator.IsRunning)
            {
                var EditedGrid = sender as Grid;

                if (NetworkCheck.IsInternet())
                {
                    if (EditedGrid != null)
                    {
                        // A binding context of any other type becomes null, and the method ends
                        // before the busy indicator is switched on.
                        var EditedExpense = EditedGrid.BindingContext as LocalExpensesClass;

                        if (EditedExpense != null)
                        {
                            // The indicator is switched on here and nothing in this method
                            // switches it off. Handlers that check IsRunning ignore taps until it
                            // is cleared.
                            MainIndicator.IsRunning = true;
                            MainIndicator.IsVisible = true;

                            //Travel Mode Expense
                            if (EditedExpense.ExpenseType == 1)
                            {
                                // The icon colour uses the class picker's index as it stands when
                                // the tap arrives; this branch never assigns pckrTravelClass_A.
                                CreateTravelIconColor(pckrTravelClass_A.SelectedIndex, "A");
                                btnSubmit_A.Text = "Update";

                                #region Content

                                // ConvertedStringToDate turns the stored date string into the
                                // DateTime that the DatePicker needs.
                                DpckrTravelDate_A.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseDate);
                                // IndexOf returns -1 when the stored mode isn't in TravelModes_A,
                                // and a SelectedIndex of -1 leaves the picker with no selection.
                                PckrTravelMode_A.SelectedIndex = TravelModes_A.IndexOf(EditedExpense.TravelMode);
                                TxtAmount_A.Text = EditedExpense.Amount;
                                ImgAttachment_A.Source = EditedExpense.AttachedImage;
                                // The stored attachment bytes go into both AttachedImage_A and the
                                // shared EditAttachedImage. The camera, gallery and document
                                // handlers later reset EditAttachedImage to an empty array.
                                AttachedImage_A = EditedExpense.EditFileImage;
                                EditorDetails_A.Text = EditedExpense.Details;
                                // EditImageName, EditImageExt and EditAttachedImage are shared by
                                // all six forms, so they hold values from whichever expense was
                                // opened for edit most recently.
                                EditImageName = EditedExpense.ImageName;
                                EditImageExt = EditedExpense.ImageExt;
                                EditAttachedImage = EditedExpense.EditFileImage;
                                // AttachmentCall receives the form number and the stored image
                                // name; forms B to F pass their own numbers, 2 to 6.
                                AttachmentCall(1, EditedExpense.ImageName);

                                #endregion Content
                            }

                            //Local Convayance Expense
                            else if (EditedExpense.ExpenseType == 2)
                            {
                                // Form B follows form A's steps, minus the travel-mode picker,
                                // with its class picker index driving the icon colour.
                                CreateTravelIconColor(pckrTravelClass_B.SelectedIndex, "B");
                                btnSubmit_B.Text = "Update";

                                #region Content

                                DpckrTravelDate_B.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseDate);
                                TxtAmount_B.Text = EditedExpense.Amount;
                                ImgAttachment_B.Source = EditedExpense.AttachedImage;
                                AttachedImage_B = EditedExpense.EditFileImage;
                                EditorDetails_B.Text = EditedExpense.Details;
                                EditImageName = EditedExpense.ImageName;
                                EditImageExt = EditedExpense.ImageExt;
                                EditAttachedImage = EditedExpense.EditFileImage;
                                AttachmentCall(2, EditedExpense.ImageName);

                                #endregion Content
                            }

                            //Lodging Expense
                            else if (EditedExpense.ExpenseType == 3)
                            {
                                // For lodging, the city picker's current index drives the icon
                                // colour, in the same way the class picker does for forms A and B.
                                CreateTravelIconColor(pckrTravelCity_C.SelectedIndex, "C");
                                btnSubmit_C.Text = "Update";
                                #region Content
                                // The city label comes from the lodging travel settings, keyed by
                                // the entry's city limit. It is awaited before any other field is
                                // filled, so a slow lookup holds up the whole form.
                                lblCity.Text = await ServiceHelper.GetTravelSettingsValue("TRAVEL_EXPENSE_LODGING", EditedExpense.CityLimit);
                                // SelectedTravelCity is shared by forms C and D: its Text holds
                                // the city name and its Value holds the city limit.
                                SelectedTravelCity.Text = EditedExpense.Name;
                                SelectedTravelCity.Value = EditedExpense.CityLimit;
                                // Lodging restores a from-to date range and a day count in place
                                // of the single expense date the other types use.
                                DPckrFromDate_C.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseFromDate);
                                DPckrToDate_C.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseToDate);
                                TxtLodgingDays_C.Text = EditedExpense.NoOfDays;
                                TxtExpenseAmount_C.Text = EditedExpense.Amount;
                                ImgAttachment_C.Source = EditedExpense.AttachedImage;
                                AttachedImage_C = EditedExpense.EditFileImage;
                                EditorDetails_C.Text = EditedExpense.Details;
                                AttachmentCall(3, EditedExpense.ImageName);
                                #endregion Content
                            }

                            //Travel Meal Expense
                            else if (EditedExpense.ExpenseType == 4)
                            {
                                btnSubmit_D.Text = "Update";
                                CreateTravelIconColor(pckrTravelCity_D.SelectedIndex, "D");
                                #region Content
                                // Same lookup as the lodging branch, but against the meals
                                // settings key, and the result goes into form D's own city label.
                                lblCity_D.Text = await ServiceHelper.GetTravelSettingsValue("TRAVEL_EXPENSE_MEALS", EditedExpense.CityLimit);
                                SelectedTravelCity.Text = EditedExpense.Name;
                                SelectedTravelCity.Value = EditedExpense.CityLimit;
                                DpckrExpense_D.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseDate);
                                // BillTicketPresent is used directly as the picker index, so the
                                // stored number and the picker's item order must match.
                                PckrIsBill_D.SelectedIndex = EditedExpense.BillTicketPresent;
                                TxtExpenseAmount_D.Text = EditedExpense.Amount;
                                ImgAttachment_D.Source = EditedExpense.AttachedImage;
                                AttachedImage_D = EditedExpense.EditFileImage;
                                EditorDetails_D.Text = EditedExpense.Details;
                                AttachmentCall(4, EditedExpense.ImageName);
                                #endregion Content
                            }

                            //Personal Convayance Expense
                            else if (EditedExpense.ExpenseType == 5)
                            {
                                btnSubmit_E.Text = "Update";
                                #region Content
                                DpckrExpense_E.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseDate);
                                // The vehicle type is located in VehicalType_ID, so the picker's
                                // items must be in the same order as that list. A value missing
                                // from the list gives -1 and no selection.
                                PckVehicalType_E.SelectedIndex = VehicalType_ID.IndexOf(EditedExpense.VehicalType);
                                TxtAmount_E.Text = EditedExpense.Amount;
                                TxtDistance_E.Text = EditedExpense.Distance;
                                ImgAttachment_E.Source = EditedExpense.AttachedImage;
                                AttachedImage_E = EditedExpense.EditFileImage;
                                EditorDetails_E.Text = EditedExpense.Details;
                                EditImageName = EditedExpense.ImageName;
                                EditImageExt = EditedExpense.ImageExt;
                                EditAttachedImage = EditedExpense.EditFileImage;
                                AttachmentCall(5, EditedExpense.ImageName);
                                #endregion Content
                            }

                            else if (EditedExpense.ExpenseType == 6)
                            {
                                btnSubmit_F.Text = "Update";
                                #region Content
                                DpckrExpense_F.Date = CommonConfig.Instance.ConvertedStringToDate(EditedExpense.ExpenseDate);
                                // Same approach with OtherTypeID for form F's type picker.
                                OtherType_F.SelectedIndex = OtherTypeID.IndexOf(EditedExpense.OtherType);
                                TxtExpenseAmount_F.Text = EditedExpense.Amount;
                                ImgAttachment_F.Source = EditedExpense.AttachedImage;
                                AttachedImage_F = EditedExpense.EditFileImage;
                                EditorDetails_F.Text = EditedExpense.Details;
                                EditImageName = EditedExpense.ImageName;
                                EditImageExt = EditedExpense.ImageExt;
                                EditAttachedImage = EditedExpense.EditFileImage;
                                AttachmentCall(6, EditedExpense.ImageName);
                                #endregion Content
                            }

                            // Runs after the fields are filled, for every ExpenseType value,
                            // including values outside 1 to 6 where no form was filled.
                            ExpenseTypeSelection(EditedExpense.ExpenseType);
                        }
                    }
                }

                else
                {
                    // Editing needs a connection. An offline tap only shows this alert and leaves
                    // the indicator unchanged.
                    await DisplayAlert("Alert", "Internet Required to Edit", "Ok");
                }
            }
        }

        /// <summary>
        /// Deletes the tapped expense after a Yes/No confirmation. An entry with a positive
        /// LocServerId is deleted through the web service. Any other entry is removed from the
        /// local table for its ExpenseType, matched by LocExpId. Both paths then reload the list
        /// through GetAllExpenses. A No answer, a sender that isn't a Grid, or a binding context of
        /// another type ends the method with nothing changed.
        /// </summary>
        public async void DeleteTapped(object sender, EventArgs args)
        {
            if (!MainIndicator.IsRunning)
            {
                var DeleteGrid = sender as Grid;

                if (NetworkCheck.IsInternet())
                {
                    if (DeleteGrid != null)
                    {
                        var DeletedTravel = DeleteGrid.BindingContext as LocalExpensesClass;

                        if (DeletedTravel != null)
                        {
                            var DeleteResponse = await DisplayAlert("Delete?", "Are you sure want to delete this?", "Yes", "No");

                            if (DeleteResponse)
                            {
                                // The indicator is switched on only after the user confirms, so
                                // answering No leaves other handlers responsive.
                                MainIndicator.IsRunning = true;
                                MainIndicator.IsVisible = true;

                                // A positive server id means the server holds the record. Example:
                                // LocServerId 42 with ExpenseType 3 appends "42/3" to
                                // UrlHelpers.DeleteExpense, and the request is sent with the
                                // "Delete" verb and a null body.
                                if (DeletedTravel.LocServerId > 0)
                                {
                                    // The response is awaited but never inspected; the list is
                                    // reloaded whatever the server replied.
                                    await ServiceHelper.WebServices<delResponse>(null, UrlHelpers.DeleteExpense + DeletedTravel.LocServerId + "/" + DeletedTravel.ExpenseType + "", "Delete");
                                    GetAllExpenses();
                                }
                                else
                                {
                                    // Each expense type has its own local table: 1
                                    // RetLocalExpenses, 2 RetLocalExpensesLC, 3
                                    // RetLocalExpensesLodging, 4 RetLocalExpensesMeal, 5
                                    // RetLocalExpensesOther, 6 RetLocalExpensesTour.
                                    if (DeletedTravel.ExpenseType == 1)
                                    {
                                        // A LocExpId of zero or less has no local row, so only the
                                        // reload runs.
                                        if (DeletedTravel.LocExpId > 0)
                                        {
                                            LocalDB.DB.Delete<RetLocalExpenses>(x => x.LocExpId == DeletedTravel.LocExpId);
                                        }

                                        GetAllExpenses();
                                    }

                                    else if (DeletedTravel.ExpenseType == 2)
                                    {
                                        if (DeletedTravel.LocExpId > 0)
                                        {
                                            LocalDB.DB.Delete<RetLocalExpensesLC>(x => x.LocExpId == DeletedTravel.LocExpId);
                                        }

                                        GetAllExpenses();
                                    }

                                    else if (DeletedTravel.ExpenseType == 3)
                                    {
                                        if (DeletedTravel.LocExpId > 0)
                                        {
                                            LocalDB.DB.Delete<RetLocalExpensesLodging>(x => x.LocExpId == DeletedTravel.LocExpId);
                                        }

                                        GetAllExpenses();
                                    }
                                    else if (DeletedTravel.ExpenseType == 4)
                                    {
                                        if (DeletedTravel.LocExpId > 0)
                                        {
                                            LocalDB.DB.Delete<RetLocalExpensesMeal>(x => x.LocExpId == DeletedTravel.LocExpId);
                                        }

                                        GetAllExpenses();
                                    }
                                    else if (DeletedTravel.ExpenseType == 5)
                                    {
                                        if (DeletedTravel.LocExpId > 0)
                                        {
                                            LocalDB.DB.Delete<RetLocalExpensesOther>(x => x.LocExpId == DeletedTravel.LocExpId);
                                        }

                                        GetAllExpenses();
                                    }
                                    else if (DeletedTravel.ExpenseType == 6)
                                    {
                                        if (DeletedTravel.LocExpId > 0)
                                        {
                                            LocalDB.DB.Delete<RetLocalExpensesTour>(x => x.LocExpId == DeletedTravel.LocExpId);
                                        }

                                        GetAllExpenses();
                                    }

                                    // Within this method, the indicator is cleared only on the
                                    // local path.
                                    MainIndicator.IsRunning = false;
                                    MainIndicator.IsVisible = false;
                                }
                            }
                        }
                    }
                }

                else
                {
                    // Deletion is refused while offline, even for entries that exist only in the
                    // local database.
                    await DisplayAlert("Alert", "Internet Required to Delete", "Ok");
                }
            }
        }

        #endregion EDIT & DELETE Click

        #region For Amount Fields

        /// <summary>
        /// Limits the distance entry to three characters and blocks a second dot at the end.
        /// OldDistance_E holds the text from the previous change; if it already contains a dot and
        /// the new text ends with one, that last dot is removed. Example: "123" is kept and "1234"
        /// is cut back to "123". "1.5" followed by a typed "." becomes "1.5." and is trimmed back
        /// to "1.5".
        /// </summary>
        private void TxtDistance_E_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                // Only the final character is checked, so the rule acts on dots typed at the end
                // of the text.
                if (OldDistance_E.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    // Assigning Text raises TextChanged again. The nested call sees the trimmed
                    // text and updates OldDistance_E, and this call then stores the same value.
                    AmountEntry.Text = EntryText;
                }

                // Four or more characters lose the last one, so at most three are kept, including
                // any dot.
                if (EntryText.Length >= 4)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                // Stored after trimming, so the next change is compared with what the entry
                // actually shows.
                OldDistance_E = EntryText;
            }
        }

        /// <summary>
        /// Form F's amount uses the same rules as the distance entry but allows up to six
        /// characters. The dot counts toward the length: "1234.5" fits, while "1234.56" is trimmed
        /// to "1234.5".
        /// </summary>
        private void TxtExpenseAmount_F_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                if (OldAmount_F.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                // Seven or more characters lose one per pass. A pasted "123456789" is trimmed to
                // eight characters, and each TextChanged raised by the assignment trims one more,
                // until "123456" remains.
                if (EntryText.Length >= 7)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                OldAmount_F = EntryText;
            }
        }

        /// <summary>
        /// Form D's amount entry: six-character ceiling and a single trailing dot, tracked in
        /// OldAmount_D.
        /// </summary>
        private void TxtExpenseAmount_D_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                if (OldAmount_D.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                // Seven characters or more triggers the trim, the same threshold as forms A, B, C,
                // E and F.
                if (EntryText.Length >= 7)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                OldAmount_D = EntryText;
            }
        }

        /// <summary>
        /// Form C's amount entry follows the same pattern, with OldAmount_C as its previous-text
        /// record.
        /// </summary>
        private void TxtExpenseAmount_C_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                if (OldAmount_C.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                // As in the other amount handlers, the write-back re-enters this method with the
                // shorter text before OldAmount_C is assigned here.
                if (EntryText.Length >= 7)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                OldAmount_C = EntryText;
            }
        }

        /// <summary>
        /// Form E's amount entry. Its distance entry above allows only three characters, while this
        /// amount allows six.
        /// </summary>
        private void TxtAmount_E_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                if (OldAmount_E.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                if (EntryText.Length >= 7)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                OldAmount_E = EntryText;
            }
        }

        /// <summary>
        /// Form B's amount entry, with OldAmount_B holding the text from the previous change.
        /// </summary>
        private void TxtAmount_B_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                if (OldAmount_B.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                if (EntryText.Length >= 7)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                OldAmount_B = EntryText;
            }
        }

        /// <summary>
        /// Form A's amount entry. A typed "." is removed only when OldAmount_A already contains a
        /// dot.
        /// </summary>
        private void TxtAmount_A_TextChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var AmountEntry = sender as Entry;
                String EntryText = AmountEntry.Text;

                if (OldAmount_A.Contains(".") && EntryText.EndsWith("."))
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                if (EntryText.Length >= 7)
                {
                    EntryText = EntryText.Remove(EntryText.Length - 1);
                    AmountEntry.Text = EntryText;
                }

                OldAmount_A = EntryText;
            }
        }

        #endregion For Amount Fields

        #region Attachments

        /// <summary>
        /// Formats a byte count with 1024-based units and up to two decimals. Examples: 1536 gives
        /// "1.5 KB", 2621440 gives "2.5 MB", and exactly 1024 gives "1 KB". Counts below 1024, zero
        /// included, fall through to "0 Bytes". string.Format uses the current culture, so the
        /// decimal separator can be a comma.
        /// </summary>
        private String GetFileSize(Double byteCount)
        {
            string result = "0 Bytes";

            // The thresholds are 2^30, 2^20 and 2^10, checked largest first, so each value uses
            // the largest unit it reaches.
            if (byteCount >= 1073741824.0)
                result = string.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";
            else if (byteCount >= 1048576.0)
                result = string.Format("{0:##.##}", byteCount / 1048576.0) + " MB";
            else if (byteCount >= 1024.0)
                result = string.Format("{0:##.##}", byteCount / 1024.0) + " KB";

            return result;
        }

        /// <summary>
        /// Takes a photo with the device camera and stores it as the attachment of the form
        /// matching ExpenseType (1 to 6 for A to F). The camera icon first shows a highlight colour
        /// for half a second, then the camera permission is requested. The captured file, its path,
        /// its bytes, its size text and the marker 1 go into that form's fields, and the attachment
        /// frame is closed.
        /// </summary>
        public async Task CameraTapped(int ExpenseType)
        {
            // The highlight-then-restore colour change is tap feedback; the 500 ms delay runs
            // before any permission prompt appears.
            FontIconCamera.Color = Color.FromHex("#3B5998");

            await Task.Delay(500);

            FontIconCamera.Color = Color.FromHex("#373A3C");

            // Both the availability and support checks must pass; otherwise the method only shows
            // the no-camera alert.
            if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
            {
                var status = await MediaService.AskForCameraPermissionAsync();

                // Any status other than Granted ends the method without a message.
                if (status == PermissionStatus.Granted)
                {
                    // Captures are saved under an "HRMS" directory, with a name built from the
                    // employee id, and the user may crop them where the platform supports it.
                    var CameraOptions = new Plugin.Media.Abstractions.StoreCameraMediaOptions

                    {
                        Directory = "HRMS",
                        Name = App.MyEmployeeId + "_Travel_Camera",
                        CustomPhotoSize = 60,
                        AllowCropping = true,
                    };

                    try
                    {
                        // A null file, as when the user cancels the capture, goes to the alert in
                        // the else branch.
                        var file = await CrossMedia.Current.TakePhotoAsync(CameraOptions);

                        if (file != null)
                        {
                            // A new capture empties the shared EditAttachedImage, which EditTapped
                            // fills from the stored expense.
                            EditAttachedImage = new byte[0];

                            var stream = file.GetStream();

                            var comporessedBytes = System.IO.Stream_Extensions.GetImageStreamAsBytes(stream);

                            // The size text comes from the stream's length, not from the length of
                            // the converted byte array.
                            var FileSize = GetFileSize(stream.Length);

                            if (ExpenseType == 1)
                            {
                                // final_origImage_A keeps the file's path alongside the MediaFile
                                // and its bytes.
                                final_origImage_A = file.Path;

                                AttachedFile_A = file;

                                AttachedImage_A = null;

                                AttachedImage_A = comporessedBytes;

                                // The lambda reopens the captured file each time the image control
                                // asks for data, so the stream read above doesn't affect the
                                // preview.
                                ImgAttachment_A.Source = ImageSource.FromStream(() => file.GetStream());

                                FileSizeValue_A = FileSize;

                                // Marker 1 means a photo attachment; PdfTapped sets 2 for
                                // documents.
                                TxtCompressValue_A = 1;

                                // After a capture, the placeholder stays visible, the image
                                // control is hidden, the name label is hidden and emptied, and the
                                // action sheet is shown. Forms B to F repeat this with their own
                                // controls.
                                ImgAttachment_A_PlaceHolder.IsVisible = true;

                                ImgAttachment_A.IsVisible = false;

                                ImgAttachment_A_Name.IsVisible = false;

                                ImgAttachment_A_Name.Text = string.Empty;

                                attachmentActionSheet_A.IsVisible = true;
                            }

                            else if (ExpenseType == 2)
                            {
                                // Form B gets the same set of fields: path, file, bytes, preview
                                // source, size text and marker 1.
                                final_origImage_B = file.Path;

                                AttachedFile_B = file;

                                AttachedImage_B = null;

                                AttachedImage_B = comporessedBytes;

                                ImgAttachment_B.Source = ImageSource.FromStream(() => file.GetStream());

                                FileSizeValue_B = FileSize;

                                TxtCompressValue_B = 1;

                                ImgAttachment_B_PlaceHolder.IsVisible = true;

                                ImgAttachment_B.IsVisible = false;

                                ImgAttachment_B_Name.IsVisible = false;

                                ImgAttachment_B_Name.Text = string.Empty;

                                attachmentActionSheet_B.IsVisible = true;
                            }

                            else if (ExpenseType == 3)
                            {
                                final_origImage_C = file.Path;

                                AttachedFile_C = file;

                                AttachedImage_C = null;

                                AttachedImage_C = comporessedBytes;

                                ImgAttachment_C.Source = ImageSource.FromStream(() => file.GetStream());

                                FileSizeValue_C = FileSize;

                                TxtCompressValue_C = 1;

                                ImgAttachment_C_PlaceHolder.IsVisible = true;

                                ImgAttachment_C.IsVisible = false;

                                ImgAttachment_C_Name.IsVisible = false;

                                ImgAttachment_C_Name.Text = string.Empty;

                                attachmentActionSheet_C.IsVisible = true;
                            }

                            else if (ExpenseType == 4)
                            {
                                final_origImage_D = file.Path;

                                AttachedFile_D = file;

                                AttachedImage_D = null;

                                AttachedImage_D = comporessedBytes;

                                ImgAttachment_D.Source = ImageSource.FromStream(() => file.GetStream());

                                FileSizeValue_D = FileSize;

                                TxtCompressValue_D = 1;

                                ImgAttachment_D_PlaceHolder.IsVisible = true;

                                ImgAttachment_D.IsVisible = false;

                                ImgAttachment_D_Name.IsVisible = false;

                                ImgAttachment_D_Name.Text = string.Empty;

                                attachmentActionSheet_D.IsVisible = true;
                            }

                            else if (ExpenseType == 5)
                            {
                                final_origImage_E = file.Path;

                                AttachedFile_E = file;

                                AttachedImage_E = null;

                                AttachedImage_E = comporessedBytes;

                                ImgAttachment_E.Source = ImageSource.FromStream(() => file.GetStream());

                                FileSizeValue_E = FileSize;

                                TxtCompressValue_E = 1;

                                ImgAttachment_E_PlaceHolder.IsVisible = true;

                                ImgAttachment_E.IsVisible = false;

                                ImgAttachment_E_Name.IsVisible = false;

                                ImgAttachment_E_Name.Text = string.Empty;

                                attachmentActionSheet_E.IsVisible = true;
                            }

                            else if (ExpenseType == 6)
                            {
                                final_origImage_F = file.Path;

                                AttachedFile_F = file;

                                AttachedImage_F = null;

                                AttachedImage_F = comporessedBytes;

                                ImgAttachment_F.Source = ImageSource.FromStream(() => file.GetStream());

                                FileSizeValue_F = FileSize;

                                TxtCompressValue_F = 1;

                                ImgAttachment_F_PlaceHolder.IsVisible = true;

                                ImgAttachment_F.IsVisible = false;

                                ImgAttachment_F_Name.IsVisible = false;

                                ImgAttachment_F_Name.Text = String.Empty;

                                attachmentActionSheet_F.IsVisible = true;
                            }

                            // The picker frame closes only after a successful capture.
                            AttachmentsFrame.IsVisible = false;
                        }
                        else
                        {
                            await DisplayAlert("No Camera", ":( No camera available.", "OK");
                        }
                    }

                    catch (Exception ex)
                    {
                        // Errors from capture or stream reading are logged to AppInsight. Any
                        // fields assigned before the failing step keep their new values.
                        AppInsight.TrackErrorException(ex);
                    }
                }
            }
            else
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
            }
        }

        /// <summary>
        /// Picks a document as the attachment for the form matching ExpenseType. Only iOS opens the
        /// file picker; Android and other platforms show an "Available Soon" alert. A picked file
        /// replaces that form's attachment: the image preview is cleared and hidden, the file name
        /// appears in the name label, the placeholder switches to a PDF or document icon, and the
        /// marker becomes 2.
        /// </summary>
        public async Task PdfTapped(int ExpenseType)
        {
            // Same half-second icon highlight as the camera and gallery handlers.
            FontIconPdf.Color = Color.FromHex("#3B5998");

            await Task.Delay(500);

            FontIconPdf.Color = Color.FromHex("#373A3C");

            try
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    string extension = null;

                    // PickFile yields null when the user cancels; the check below then leaves the
                    // form and the frame untouched.
                    var AttachFile = await CrossFilePicker.Current.PickFile();

                    if (AttachFile != null)
                    {
                        // The extension is just the last three characters of the file name.
                        // "receipt.pdf" gives "pdf" and gets the PDF icon; "notes.docx" gives
                        // "ocx", and like any other non-"pdf" ending it gets the document icon. A
                        // name shorter than three characters throws here and is caught below.
                        extension = AttachFile.FileName.Substring(AttachFile.FileName.Length - 3);

                        var stream = AttachFile.GetStream();

                        // Document bytes go through the same conversion helper as photos.
                        var comporessedBytes = System.IO.Stream_Extensions.GetImageStreamAsBytes(stream);

                        if (ExpenseType == 1)
                        {
                            // Picking a document empties the shared edit attachment and clears its
                            // stored name and extension, so the form holds only the new file.
                            EditAttachedImage = new byte[0];

                            AttachedFile_A = AttachFile;

                            AttachedImage_A = null;

                            AttachedImage_A = comporessedBytes;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_A.Source = null;

                            ImgAttachment_A.IsVisible = false;

                            // Documents have no preview, so the file name is shown in its place.
                            ImgAttachment_A_Name.Text = AttachFile.FileName;

                            ImgAttachment_A_Name.IsVisible = true;

                            ImgAttachment_A_PlaceHolder.IsVisible = true;

                            ImgAttachment_A.IsVisible = false;

                            if (extension == "pdf")
                            {
                                ImgAttachment_A_PlaceHolder.Source = "TravelPdficon.png";
                            }
                            else
                            {
                                ImgAttachment_A_PlaceHolder.Source = "TravelDocicon.png";
                            }

                            // The size text is the stream length formatted by GetFileSize, for
                            // example "2.5 MB".
                            FileSizeValue_A = GetFileSize(stream.Length);

                            TxtCompressValue_A = 2;
                        }

                        else if (ExpenseType == 2)
                        {
                            // Form B receives the same document handling, without form A's
                            // repeated hiding of the image control.
                            EditAttachedImage = new byte[0];

                            AttachedFile_B = AttachFile;

                            AttachedImage_B = null;

                            AttachedImage_B = comporessedBytes;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_B.Source = null;

                            ImgAttachment_B.IsVisible = false;

                            ImgAttachment_B_Name.Text = AttachFile.FileName;

                            ImgAttachment_B_Name.IsVisible = true;

                            ImgAttachment_B_PlaceHolder.IsVisible = true;

                            if (extension == "pdf")
                            {
                                ImgAttachment_B_PlaceHolder.Source = "TravelPdficon.png";
                            }
                            else
                            {
                                ImgAttachment_B_PlaceHolder.Source = "TravelDocicon.png";
                            }

                            FileSizeValue_B = GetFileSize(stream.Length);

                            TxtCompressValue_B = 2;
                        }

                        else if (ExpenseType == 3)
                        {
                            EditAttachedImage = new byte[0];

                            AttachedFile_C = AttachFile;

                            AttachedImage_C = null;

                            AttachedImage_C = comporessedBytes;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_C.Source = null;

                            ImgAttachment_C.IsVisible = false;

                            ImgAttachment_C_Name.Text = AttachFile.FileName;

                            ImgAttachment_C_Name.IsVisible = true;

                            ImgAttachment_C_PlaceHolder.IsVisible = true;

                            if (extension == "pdf")
                            {
                                ImgAttachment_C_PlaceHolder.Source = "TravelPdficon.png";
                            }
                            else
                            {
                                ImgAttachment_C_PlaceHolder.Source = "TravelDocicon.png";
                            }

                            FileSizeValue_C = GetFileSize(stream.Length);

                            TxtCompressValue_C = 2;
                        }

                        else if (ExpenseType == 4)
                        {
                            EditAttachedImage = new byte[0];

                            AttachedFile_D = AttachFile;

                            AttachedImage_D = null;

                            AttachedImage_D = comporessedBytes;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_D.Source = null;

                            ImgAttachment_D.IsVisible = false;

                            ImgAttachment_D_Name.Text = AttachFile.FileName;

                            ImgAttachment_D_Name.IsVisible = true;

                            ImgAttachment_D_PlaceHolder.IsVisible = true;

                            if (extension == "pdf")
                            {
                                ImgAttachment_D_PlaceHolder.Source = "TravelPdficon.png";
                            }
                            else
                            {
                                ImgAttachment_D_PlaceHolder.Source = "TravelDocicon.png";
                            }

                            FileSizeValue_D = GetFileSize(stream.Length);

                            TxtCompressValue_D = 2;
                        }

                        else if (ExpenseType == 5)
                        {
                            EditAttachedImage = new byte[0];

                            AttachedFile_E = AttachFile;

                            AttachedImage_E = null;

                            AttachedImage_E = comporessedBytes;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_E.Source = null;

                            ImgAttachment_E.IsVisible = false;

                            ImgAttachment_E_Name.Text = AttachFile.FileName;

                            ImgAttachment_E_Name.IsVisible = true;

                            ImgAttachment_E_PlaceHolder.IsVisible = true;

                            if (extension == "pdf")
                            {
                                ImgAttachment_E_PlaceHolder.Source = "TravelPdficon.png";
                            }
                            else
                            {
                                ImgAttachment_E_PlaceHolder.Source = "TravelDocicon.png";
                            }

                            FileSizeValue_E = GetFileSize(stream.Length);

                            TxtCompressValue_E = 2;
                        }

                        else if (ExpenseType == 6)
                        {
                            EditAttachedImage = new byte[0];

                            AttachedFile_F = AttachFile;

                            AttachedImage_F = null;

                            AttachedImage_F = comporessedBytes;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_F.Source = null;

                            ImgAttachment_F.IsVisible = false;

                            ImgAttachment_F_Name.Text = AttachFile.FileName;

                            ImgAttachment_F_Name.IsVisible = true;

                            ImgAttachment_F_PlaceHolder.IsVisible = true;

                            if (extension == "pdf")
                            {
                                ImgAttachment_F_PlaceHolder.Source = "TravelPdficon.png";
                            }
                            else
                            {
                                ImgAttachment_F_PlaceHolder.Source = "TravelDocicon.png";
                            }

                            FileSizeValue_F = GetFileSize(stream.Length);

                            TxtCompressValue_F = 2;
                        }

                        // The attachment frame closes only when a file was picked; cancelling the
                        // picker leaves it open.
                        AttachmentsFrame.IsVisible = false;
                    }
                }

                else if (Device.OS == TargetPlatform.Android)
                {
                    // Android has no document path here; the alert is the only effect.
                    await DisplayAlert("Alert", "Available Soon", "Ok");
                }
                else
                {
                    await DisplayAlert("Alert", "Available Soon", "Ok");
                }
            }

            catch (Exception ex)
            {
                // Picker and stream errors, including the short-name case above, are logged. A
                // failure partway leaves the form partly updated.
                AppInsight.TrackErrorException(ex);
            }
        }

        /// <summary>
        /// Picks a photo from the library for the form matching ExpenseType. It applies the same
        /// field updates and marker 1 as CameraTapped, but it also clears EditImageName and
        /// EditImageExt and does not show the action sheet.
        /// </summary>
        public async Task GalleryTapped(int ExpenseType)
        {
            FontIconGallery.Color = Color.FromHex("#3B5998");

            await Task.Delay(500);

            FontIconGallery.Color = Color.FromHex("#373A3C");

            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                var status = await MediaService.AskForPhotosLibraryPermissionAsync();

                if (status == PermissionStatus.Granted)
                {
                    var file = await CrossMedia.Current.PickPhotoAsync();

                    // PhotoFile is overwritten even when the pick is cancelled, so after a cancel
                    // it holds null.
                    PhotoFile = file;

                    if (file != null)
                    {
                        EditAttachedImage = new byte[0];

                        var stream = file.GetStream();

                        var comporessedBytes = System.IO.Stream_Extensions.GetImageStreamAsBytes(stream);

                        String FileSize = GetFileSize(stream.Length);

                        if (ExpenseType == 1)
                        {
                            final_origImage_A = file.Path;

                            // The form's file field takes PhotoFile, which at this point is the
                            // same object as file.
                            AttachedFile_A = PhotoFile;

                            AttachedImage_A = null;

                            AttachedImage_A = comporessedBytes;

                            ImgAttachment_A.Source = ImageSource.FromStream(() => file.GetStream());

                            FileSizeValue_A = FileSize;

                            TxtCompressValue_A = 1;

                            // Clearing the shared edit name and extension means a later save sees
                            // no reference to the attachment that was being edited.
                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_A_PlaceHolder.IsVisible = true;

                            ImgAttachment_A.IsVisible = false;

                            ImgAttachment_A_Name.IsVisible = false;

                            ImgAttachment_A_Name.Text = String.Empty;
                        }

                        else if (ExpenseType == 2)
                        {
                            // Form B, and forms C to F below, repeat form A's assignments with
                            // their own fields.
                            final_origImage_B = file.Path;

                            AttachedFile_B = PhotoFile;

                            AttachedImage_B = null;

                            AttachedImage_B = comporessedBytes;

                            ImgAttachment_B.Source = ImageSource.FromStream(() => file.GetStream());

                            FileSizeValue_B = FileSize;

                            TxtCompressValue_B = 1;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_B_PlaceHolder.IsVisible = true;

                            ImgAttachment_B.IsVisible = false;

                            ImgAttachment_B_Name.IsVisible = false;

                            ImgAttachment_B_Name.Text = String.Empty;
                        }

                        else if (ExpenseType == 3)
                        {
                            final_origImage_C = file.Path;

                            AttachedFile_C = PhotoFile;

                            AttachedImage_C = null;

                            AttachedImage_C = comporessedBytes;

                            ImgAttachment_C.Source = ImageSource.FromStream(() => file.GetStream());

                            FileSizeValue_C = FileSize;

                            TxtCompressValue_C = 1;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_C_PlaceHolder.IsVisible = true;

                            ImgAttachment_C.IsVisible = false;

                            ImgAttachment_C_Name.IsVisible = false;

                            ImgAttachment_C_Name.Text = String.Empty;
                        }

                        else if (ExpenseType == 4)
                        {
                            final_origImage_D = file.Path;

                            AttachedFile_D = PhotoFile;

                            AttachedImage_D = null;

                            AttachedImage_D = comporessedBytes;

                            ImgAttachment_D.Source = ImageSource.FromStream(() => file.GetStream());

                            FileSizeValue_D = FileSize;

                            TxtCompressValue_D = 1;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_D_PlaceHolder.IsVisible = true;

                            ImgAttachment_D.IsVisible = false;

                            ImgAttachment_D_Name.IsVisible = false;

                            ImgAttachment_D_Name.Text = String.Empty;
                        }

                        else if (ExpenseType == 5)
                        {
                            final_origImage_E = file.Path;

                            AttachedFile_E = PhotoFile;

                            AttachedImage_E = null;

                            AttachedImage_E = comporessedBytes;

                            ImgAttachment_E.Source = ImageSource.FromStream(() => file.GetStream());

                            FileSizeValue_E = FileSize;

                            TxtCompressValue_E = 1;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_E_PlaceHolder.IsVisible = true;

                            ImgAttachment_E.IsVisible = false;

                            ImgAttachment_E_Name.IsVisible = false;

                            ImgAttachment_E_Name.Text = String.Empty;
                        }

                        else if (ExpenseType == 6)
                        {
                            final_origImage_F = file.Path;

                            AttachedFile_F = PhotoFile;

                            AttachedImage_F = null;

                            AttachedImage_F = comporessedBytes;

                            ImgAttachment_F.Source = ImageSource.FromStream(() => file.GetStream());

                            FileSizeValue_F = FileSize;

                            TxtCompressValue_F = 1;

                            EditImageName = "";

                            EditImageExt = "";

                            ImgAttachment_F_PlaceHolder.IsVisible = true;

                            ImgAttachment_F.IsVisible = false;

                            ImgAttachment_F_Name.IsVisible = false;

                            ImgAttachment_F_Name.Text = String.Empty;
                        }

                        // As with the camera, the frame closes only when a photo was actually
                        // picked.
                        AttachmentsFrame.IsVisible = false;
                    }
                }
            }

            else
            {
                // This alert appears only when photo picking isn't supported; a denied permission
                // returns with no message.
                await DisplayAlert("No Camera", ":( No camera available.", "OK");
            }
        }

        #endregion Attachments

        #region Expense Type Selection

        /// <summary>
        /// Prepares a form when its expense type is chosen. It requires internet, hides the other
        /// accordions through HideOtherAccordians, recolours the chosen one, loads currencies and
        /// preselects an address. Types 1, 2 and 5 always preselect the address with id "1". Types
        /// 3 and 4 use the edit record's address type when IsEditCall is set, and "2" otherwise.
        /// Type 6 uses its edit record or "1". Any other value only hides the accordions.
        /// </summary>
        public async Task ExpeseSelectionChanged(int Type)
        {
            if (NetworkCheck.IsInternet())
            {

                // Runs before the per-type setup, so the other accordions are closed while the
                // chosen one is filled.
                HideOtherAccordians(Type);

                if (Type == 1)
                {
                    ColorChnage("A");
                    LoadCurrency();

                    //Fill Office Address
                    posOffice_A = AddressType_ID_A.IndexOf("1");
                    // IndexOf gives -1 when no "1" id is loaded, which leaves the address picker
                    // with no selection.
                    AddressPicker_A.SelectedIndex = posOffice_A;
                }

                else if (Type == 2)
                {
                    ColorChnage("B");
                    LoadCurrency();

                    //Fill Office Address
                    posOffice_B = AddressType_ID_B.IndexOf("1");
                    AddressPicker_B.SelectedIndex = posOffice_B;
                }

                else if (Type == 3)
                {
                    ColorChnage("C");
                    // Lodging passes 2 and meals pass 1 to both currency helpers.
                    GetSiteLocCurrencyID(2);

                    // In edit mode, LoadLodCur(2) follows the GetSiteLocCurrencyID call above;
                    // outside edit mode, that same GetSiteLocCurrencyID(2) call runs a second
                    // time.
                    if (IsEditCall)
                    {
                        LoadLodCur(2);
                    }
                    else
                    {
                        GetSiteLocCurrencyID(2);
                    }

                    //Fill Site Address
                    if (IsEditCall)
                    {
                        // EditExpType3 must be set whenever IsEditCall is true, because its
                        // AddressType is read without a null check.
                        posOffice_C = AddressType_ID_C.IndexOf(EditExpType3.AddressType);
                        AddressPicker_C.SelectedIndex = posOffice_C;
                    }

                    else
                    {
                        // New lodging entries default to the address with id "2" rather than "1".
                        posOffice_C = AddressType_ID_C.IndexOf("2");
                        AddressPicker_C.SelectedIndex = posOffice_C;
                    }
                }

                else if (Type == 4)
                {
                    ColorChnage("D");
                    GetSiteLocCurrencyID(1);

                    if (IsEditCall)
                    {
                        LoadLodCur(1);
                    }
                    else
                    {
                        GetSiteLocCurrencyID(1);
                    }
                    //Fill Site Address
                    if (IsEditCall)
                    {
                        // As with lodging, EditExpType4 must be set whenever IsEditCall is true.
                        posOffice_D = AddressType_ID_D.IndexOf(EditExpType4.AddressType);
                        AddressPicker_D.SelectedIndex = posOffice_D;
                    }

                    else
                    {
                        posOffice_D = AddressType_ID_D.IndexOf("2");
                        AddressPicker_D.SelectedIndex = posOffice_D;
                    }
                }

                else if (Type == 5)
                {
                    ColorChnage("E");
                    LoadCurrency();

                    //Fill Office Address
                    posOffice_E = AddressType_ID_E.IndexOf("1");
                    AddressPicker_E.SelectedIndex = posOffice_E;
                }

                else if (Type == 6)
                {
                    ColorChnage("F");
                    LoadCurrency();

                    if (IsEditCall)
                    {
                        // EditExpType6 must likewise be set in edit mode. Form F reads the edit
                        // record's address type but loads currency the same way as forms A, B and
                        // E.
                        posOffice_F = AddressType_ID_F.IndexOf(EditExpType6.AddressType);
                        AddressPicker_F.SelectedIndex = posOffice_F;
                    }

                    else
                    {
                        posOffice_F = AddressType_ID_F.IndexOf("1");
                        AddressPicker_F.SelectedIndex = posOffice_F;
                    }
                }
            }

            else
            {
                // Offline, no accordion is hidden or recoloured; only the alert is shown.
                await DisplayAlert("Alert", "Internet Required", "Ok");
            }
        }

        #endregion Expense Type Selection

        #region Cancel & Clear

        /// <summary>
        /// Resets form A unless a load or delete is running. The button is disabled only while the
        /// clear runs synchronously.
        /// </summary>
        private void BtnCancel_A_Clicked(object sender, EventArgs e)
        {
            if (!MainIndicator.IsRunning)
            {
                btnCancel_A.IsEnabled = false;
                ClearAContent();
                btnCancel_A.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns form A to an empty "Save" state. When saved travel entries exist, the date
        /// becomes the day after the first entry's date, parsed as dd/MM/yyyy. For example, a first
        /// entry on the last day of a month sets the picker to the first day of the next month.
        /// </summary>
        public void ClearAContent()
        {
            if (TravelExpensetemp != null && TravelExpensetemp.Count > 0)
            {
                // ParseExact throws FormatException unless the stored date matches the
                // day/month/year pattern exactly. Index 0 is the reference entry, so the list's
                // order decides the new date.
                var LastDate = DateTime.ParseExact(TravelExpensetemp[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrTravelDate_A.Date = LastDate.AddDays(1);
            }

            btnSubmit_A.Text = "Save";
            // EditAttachedImage is shared, so clearing any form empties it for all six.
            EditAttachedImage = new byte[0];
            // The handler is detached so that resetting the travel mode to -1 doesn't run
            // PckrTravelMode_A_SelectedIndexChanged. It is reattached right after for later user
            // changes; the class picker below is reset without this guard.
            PckrTravelMode_A.SelectedIndexChanged -= PckrTravelMode_A_SelectedIndexChanged;
            PckrTravelMode_A.SelectedIndex = -1;
            PckrTravelMode_A.SelectedIndexChanged += PckrTravelMode_A_SelectedIndexChanged;
            pckrTravelClass_A.SelectedIndex = -1;
            TxtAmount_A.Text = "";
            EditorDetails_A.Text = "";
            ImgAttachment_A.Source = null;
            ImgAttachment_A_PlaceHolder.IsVisible = true;
            ImgAttachment_A.IsVisible = false;
            AttachedFile_A = null;
            AttachedImage_A = null;
            ImgAttachment_A_Name.IsVisible = false;
            ImgAttachment_A_Name.Text = "";
        }

        private void BtnCancel_B_Clicked(object sender, EventArgs e)
        {
            if (!MainIndicator.IsRunning)
            {
                btnCancel_B.IsEnabled = false;
                ClearBContent();
                btnCancel_B.IsEnabled = true;
            }
        }

        /// <summary>
        /// Form B's version of ClearAContent. It takes the reference date from LocalConvayance and
        /// also clears the shared edit image name and extension.
        /// </summary>
        public void ClearBContent()
        {
            if (LocalConvayance != null && LocalConvayance.Count > 0)
            {
                var LastDate = DateTime.ParseExact(LocalConvayance[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrTravelDate_B.Date = LastDate.AddDays(1);
            }

            btnSubmit_B.Text = "Save";
            EditAttachedImage = new byte[0];
            pckrTravelClass_B.SelectedIndex = -1;
            TxtAmount_B.Text = "";
            EditorDetails_B.Text = "";
            ImgAttachment_B_PlaceHolder.IsVisible = true;
            ImgAttachment_B.Source = null;
            ImgAttachment_B.IsVisible = false;
            AttachedFile_B = null;
            AttachedImage_B = null;
            ImgAttachment_B_Name.IsVisible = false;
            ImgAttachment_B_Name.Text = "";
            EditImageName = "";
            EditImageExt = "";
        }

        private void BtnCancel_C_Clicked(object sender, EventArgs e)
        {
            if (!MainIndicator.IsRunning)
            {
                btnCancel_C.IsEnabled = false;
                ClearCContent();
                btnCancel_C.IsEnabled = true;
            }
        }

        /// <summary>
        /// Resets form C unless FromDropdown is set. A set flag skips exactly one clear and is then
        /// turned off, so the next call clears normally.
        /// </summary>
        public void ClearCContent()
        {
            if (!FromDropdown)
            {
                if (LodgingExpense != null && LodgingExpense.Count > 0)
                {
                    var LastDate = DateTime.ParseExact(LodgingExpense[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // For lodging, the next-day rule applies to DpckrExpense_C, while the from and
                    // to pickers are set to the current date.
                    DpckrExpense_C.Date = LastDate.AddDays(1);
                }

                btnSubmit_C.Text = "Save";
                EditAttachedImage = new byte[0];
                DPckrFromDate_C.Date = DateTime.Now;
                DPckrToDate_C.Date = DateTime.Now;
                SelectedTravelCity.Text = null;
                SelectedTravelCity.Value = null;
                // The city label goes back to its prompt, and the day count is set to "0" rather
                // than left empty.
                lblCity.Text = "Select City";
                TxtLodgingDays_C.Text = "0";
                TxtExpenseAmount_C.Text = "";
                EditorDetails_C.Text = "";
                ImgAttachment_C.Source = null;
                ImgAttachment_C.IsVisible = false;
                AttachedFile_C = null;
                AttachedImage_C = null;
                ImgAttachment_C_Name.IsVisible = false;
                ImgAttachment_C_Name.Text = "";
                ImgAttachment_C_PlaceHolder.IsVisible = true;
                EditImageName = "";
                EditImageExt = "";
            }
            else
            {
                FromDropdown = false;
            }
        }

        private void BtnCancel_D_Clicked(object sender, EventArgs e)
        {
            if (!MainIndicator.IsRunning)
            {
                btnCancel_D.IsEnabled = false;
                ClearDContent();
                btnCancel_D.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same one-time FromDropdown guard as form C, with TravelMeal supplying the reference
        /// date.
        /// </summary>
        public void ClearDContent()
        {
            if (!FromDropdown)
            {
                if (TravelMeal != null && TravelMeal.Count > 0)
                {
                    var LastDate = DateTime.ParseExact(TravelMeal[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    DpckrExpense_D.Date = LastDate.AddDays(1);
                }

                btnSubmit_D.Text = "Save";
                EditAttachedImage = new byte[0];
                SelectedTravelCity.Text = null;
                SelectedTravelCity.Value = null;
                lblCity_D.Text = "Select City";
                // The bill picker returns to its first item, not to an empty selection.
                PckrIsBill_D.SelectedIndex = 0;
                TxtExpenseAmount_D.Text = "";
                EditorDetails_D.Text = "";
                ImgAttachment_D.IsVisible = false;
                ImgAttachment_D.Source = null;
                AttachedFile_D = null;
                AttachedImage_D = null;
                ImgAttachment_D_Name.IsVisible = false;
                ImgAttachment_D_Name.Text = "";
                ImgAttachment_D_PlaceHolder.IsVisible = true;
                EditImageName = "";
                EditImageExt = "";
            }
            else
            {
                FromDropdown = false;
            }
        }

        private void BtnCancel_E_Clicked(object sender, EventArgs e)
        {
            if (!MainIndicator.IsRunning)
            {
                btnCancel_E.IsEnabled = false;
                ClearEContent();
                btnCancel_E.IsEnabled = true;
            }
        }

        /// <summary>
        /// Resets form E, taking the reference date from PersonalConvayance. The vehicle picker
        /// goes to no selection and the distance entry is emptied along with the amount.
        /// </summary>
        public void ClearEContent()
        {
            if (PersonalConvayance != null && PersonalConvayance.Count > 0)
            {
                var LastDate = DateTime.ParseExact(PersonalConvayance[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_E.Date = LastDate.AddDays(1);
            }

            btnSubmit_E.Text = "Save";
            EditAttachedImage = new byte[0];
            PckVehicalType_E.SelectedIndex = -1;
            TxtAmount_E.Text = "";
            TxtDistance_E.Text = "";
            EditorDetails_E.Text = "";
            ImgAttachment_E.Source = null;
            AttachedFile_E = null;
            ImgAttachment_E.IsVisible = false;
            AttachedImage_E = null;
            ImgAttachment_E_Name.IsVisible = false;
            ImgAttachment_E_Name.Text = "";
            ImgAttachment_E_PlaceHolder.IsVisible = true;
            EditImageName = "";
            EditImageExt = "";
        }

        private void BtnCancel_F_Clicked(object sender, EventArgs e)
        {
            if (!MainIndicator.IsRunning)
            {
                btnCancel_F.IsEnabled = false;
                ClearFContent();
                btnCancel_F.IsEnabled = true;
            }
        }

        /// <summary>
        /// Resets form F, taking the reference date from TravelTour. The other-type picker returns
        /// to its first item.
        /// </summary>
        public void ClearFContent()
        {
            if (TravelTour != null && TravelTour.Count > 0)
            {
                var LastDate = DateTime.ParseExact(TravelTour[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DpckrExpense_F.Date = LastDate.AddDays(1);
            }

            btnSubmit_F.Text = "Save";
            EditAttachedImage = new byte[0];
            OtherType_F.SelectedIndex = 0;
            TxtExpenseAmount_F.Text = "";
            EditorDetails_F.Text = "";
            ImgAttachment_F.Source = null;
            AttachedFile_F = null;
            ImgAttachment_F.IsVisible = false;
            AttachedImage_F = null;
            ImgAttachment_F_Name.IsVisible = false;
            ImgAttachment_F_Name.Text = "";
            ImgAttachment_F_PlaceHolder.IsVisible = true;
            EditImageName = "";
            EditImageExt = "";
        }

        #endregion Cancel & Clear

        #region Date Validation

        /// <summary>
        /// Reports whether the chosen form's date lies within the trip's range, inclusive at both
        /// ends. The range comes from AppFindObj's TravelFromDate and TravelToDate, parsed as
        /// dd/MM/yyyy. FormType picks the form, "A" to "F"; any other value returns false.
        /// </summary>
        public bool CheckDate(string FormType, string ForC)
        {
            // Both bounds are parsed on every call, so a date string in another format throws
            // FormatException before any form is checked.
            DateTime TravelFrom = DateTime.ParseExact(AppFindObj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            DateTime TravelTo = DateTime.ParseExact(AppFindObj.TravelToDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);

            switch (FormType)
            {
                case "A":
                    // A date equal to either bound counts as inside the range.
                    return DpckrTravelDate_A.Date >= TravelFrom && DpckrTravelDate_A.Date <= TravelTo;

                case "B":
                    return DpckrTravelDate_B.Date >= TravelFrom && DpckrTravelDate_B.Date <= TravelTo;

                case "C":
                    // Form C has three dates. ForC "ExpDate" checks the expense date, "From"
                    // checks the start of the stay, and any other value, null included, checks the
                    // end date. Example: CheckDate("C", "To") checks DPckrToDate_C.
                    if (ForC == "ExpDate")
                    {
                        return DpckrExpense_C.Date >= TravelFrom && DpckrExpense_C.Date <= TravelTo;
                    }
                    else if (ForC == "From")
                    {
                        return DPckrFromDate_C.Date >= TravelFrom && DPckrFromDate_C.Date <= TravelTo;
                    }
                    else
                    {
                        return DPckrToDate_C.Date >= TravelFrom && DPckrToDate_C.Date <= TravelTo;
                    }

                case "D":
                    return DpckrExpense_D.Date >= TravelFrom && DpckrExpense_D.Date <= TravelTo;

                case "E":
                    return DpckrExpense_E.Date >= TravelFrom && DpckrExpense_E.Date <= TravelTo;

                case "F":
                    return DpckrExpense_F.Date >= TravelFrom && DpckrExpense_F.Date <= TravelTo;

                default:
                    // An unrecognised form letter is reported as out of range.
                    return false;
            }
        }

        #endregion Date Validation
    }
}
