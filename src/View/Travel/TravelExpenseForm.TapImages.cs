/*
 * Loads one saved expense row back into one of six entry forms, A to F, when that row's image is
 * tapped. The tapped Image's ClassId carries a section letter and a record id. The letter picks
 * both the form and the in-memory list to search, and the letter plus the id form the lookup key.
 * Each branch turns on the busy indicator and disables buttons, expands and scrolls to its form,
 * and copies dates, picker choices, amounts and details into the controls. It then relabels the
 * submit button as Update with the record id, and loads any attachment into the shared
 * EditAttachedImage, EditImageName and EditImageExt fields before releasing the indicator and
 * buttons.
 */
using HRMS.CustomControl;
using HRMS.Interface;
using static HRMS.ServiceLayer.ServiceClasses;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
       
        #region TapOnAddExpenseImage
        /// <summary>
        /// The only inputs are the sender's ClassId and the in-memory expense lists. Nothing is
        /// fetched for the row itself except its attachment bytes. The sender must be an Image
        /// whose ClassId has at least two '_'-separated parts. A first part other than A to F
        /// matches no branch, so the tap does nothing.
        /// </summary>
        async void TapImages(System.Object sender, System.EventArgs e)
        {
            // The indicator doubles as a re-entry guard. It is set before the first await in every
            // branch, so a second tap during a slow scroll or attachment download returns here
            // instead of loading two rows into the shared edit fields at once.
            if (MainIndicator.IsRunning) return;

            // The first part selects the branch. For example, a ClassId of C_7_2 runs the C
            // branch, searches for the key C_7, and gives the submit button the id 7.
            if ((sender as Image).ClassId.Split('_')[0] == "A")
            {
                var checkExpenseID = (sender as Image).ClassId;
                var classIDArr = checkExpenseID.Split('_');
                // Anything after the second part is dropped so the key has the same letter_id
                // shape as the stored TravelModeExpenseID. classIDArr[1] is kept separately for
                // the submit button.
                checkExpenseID = classIDArr[0] + "_" + classIDArr[1];

                // Buttons are disabled before any await so nothing else on the page can act while
                // the form is half-filled.
                MainIndicator.IsRunning = true;
                DisableButtons(false);
                // Expands the form only if it is collapsed. The minus icon marks the expanded
                // state, so a form that is already open is left as it is.
                if (FormA.IsVisible == false)
                {
                    FormA.IsVisible = true;
                    MaxImage_A.Source = "minus.png";
                }
                DpckrTravelDate_A.IsVisible = true;
                ImgAttachment_A.IsVisible = true;
                // The placeholder is hidden up front in this branch. It is shown again further
                // down only when the row has no attachment link.
                ImgAttachment_A_PlaceHolder.IsVisible = false;

                // Only iOS and Android scroll, and both do the same thing. On any other platform
                // the scroll position is left unchanged.
                if (Device.OS == TargetPlatform.iOS)
                {
                    await MainScroll.ScrollToAsync(AMainStack, ScrollToPosition.Start, true);
                }

                if (Device.OS == TargetPlatform.Android)
                {
                    await MainScroll.ScrollToAsync(AMainStack, ScrollToPosition.Start, true);
                }

                // First throws if no row has this key. If several rows share the key, the earliest
                // one in the list is edited.
                var ExpenseData = (from row in TravelExpensetemp where row.TravelModeExpenseID == checkExpenseID select row).First();

                // ParseExact with the invariant culture needs exactly two-digit day, two-digit
                // month and four-digit year separated by slashes. An unpadded value such as 5/3
                // throws a FormatException.
                DpckrTravelDate_A.Date = DateTime.ParseExact(ExpenseData.ExpenseDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // Matching is by substring: the stored TravelMode must contain the picker item's
                // text. The first item in picker order that matches wins, so an item whose text is
                // part of a later item's text can be chosen first.
                for (int i = 0; i < PckrTravelMode_A.Items.Count; i++)
                {
                    if (ExpenseData.TravelMode.Contains(PckrTravelMode_A.Items[i]))
                    {
                        // The change handler is detached around the programmatic selection so it
                        // does not run its own logic for this assignment. It is reattached right
                        // after.
                        PckrTravelMode_A.SelectedIndexChanged -= PckrTravelMode_A_SelectedIndexChanged;
                        PckrTravelMode_A.SelectedIndex = i;
                        PckrTravelMode_A.SelectedIndexChanged += PckrTravelMode_A_SelectedIndexChanged;
                        // The dictionary key must equal the selected item text exactly. When no
                        // key matches, the value is null and the class list is not reloaded.
                        var g = DicTravelMode.FirstOrDefault(x => x.Key == PckrTravelMode_A.Items[PckrTravelMode_A.SelectedIndex]).Value;
                        if (g != null)
                        {
                            // The class dictionary and picker are emptied before
                            // TravelModeSelection runs, so classes from a previously selected mode
                            // do not remain in the picker.
                            DicTraveClass_A.Clear();
                            pckrTravelClass_A.Items.Clear();
                            if (DicTraveClass_A.Count == 0)
                            {
                                await TravelModeSelection(g);

                            }
                        }
                        // Only the first matching travel mode is applied.
                        break;
                    }
                }
                // This loop runs after the awaited reload, so it searches the class items for the
                // newly selected mode. If none is contained in the stored TravelClass, the class
                // picker keeps its current selection.
                for (int i = 0; i < pckrTravelClass_A.Items.Count; i++)
                {
                    if (ExpenseData.TravelClass.Contains(pckrTravelClass_A.Items[i]))
                    {
                        pckrTravelClass_A.SelectedIndex = i;
                        break;
                    }
                }
                // Amount and details are copied as stored strings, with no parsing or formatting.
                TxtAmount_A.Text = ExpenseData.Amount;
                EditorDetails_A.Text = ExpenseData.Details;

                btnSubmit_A.Text = "Update";
                // The button's ClassId now holds the bare record id, 12 for A_12, instead of any
                // earlier value.
                btnSubmit_A.ClassId = classIDArr[1];

                // Whether an attachment exists is judged by the link alone. The shown name is the
                // file name and extension joined as they are stored, for example bill plus .pdf
                // gives bill.pdf.
                if (!string.IsNullOrEmpty(ExpenseData.AttachementLink))
                {
                    ImgAttachment_A_PlaceHolder.IsVisible = false;
                    ImgAttachment_A_Name.IsVisible = true;
                    ImgAttachment_A_Name.Text = ExpenseData.AttachFileName + ExpenseData.AttachFileExt;
                    // The PDF test is case-insensitive and matches anywhere in the extension. A
                    // PDF gets a fixed pdf preview image, and its bytes are read from
                    // PdfAttachMent rather than from the link.
                    if (!string.IsNullOrEmpty(ExpenseData.AttachFileExt) && ExpenseData.AttachFileExt.ToLower().Contains("pdf"))
                    {
                        ImgAttachment_A.Source = ImageSource.FromFile("pdf");
                        EditImageExt = ExpenseData.AttachFileExt;
                        EditImageName = ExpenseData.AttachFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.PdfAttachMent);
                    }
                    else
                    {
                        // For non-PDF files, the link serves both as the preview source and as the
                        // address the bytes are read from.
                        ImgAttachment_A.Source = ExpenseData.AttachementLink;
                        EditImageExt = ExpenseData.AttachFileExt;
                        EditImageName = ExpenseData.AttachFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.AttachementLink);
                    }
                }
                else
                {
                    // With no attachment, EditAttachedImage becomes an empty array rather than
                    // null, so later code sees a length of 0. The name and extension fields keep
                    // whatever a previous edit left in them.
                    ImgAttachment_A_PlaceHolder.IsVisible = true;
                    ImgAttachment_A_Name.IsVisible = false;
                    EditAttachedImage = new Byte[0];
                }

                // The indicator and buttons are released only after every await in the branch has
                // finished.
                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }
            else if ((sender as Image).ClassId.Split('_')[0] == "B")
            {
                // Same key building as branch A, matched against the local conveyance list.
                var checkExpenseID = (sender as Image).ClassId;
                var classIDArr = checkExpenseID.Split('_');
                checkExpenseID = classIDArr[0] + "_" + classIDArr[1];

                MainIndicator.IsRunning = true;
                DisableButtons(false);
                // Unlike branch A, the placeholder is not hidden here. Only the attachment check
                // below sets its visibility.
                DpckrTravelDate_B.IsVisible = true;
                ImgAttachment_B.IsVisible = true;

                // From B through F, the page scrolls before the form is expanded, the reverse of
                // the order in A.
                if (Device.OS == TargetPlatform.iOS)
                {
                    await MainScroll.ScrollToAsync(BMainStack, ScrollToPosition.Start, true);
                }
                if (Device.OS == TargetPlatform.Android)
                {
                    await MainScroll.ScrollToAsync(BMainStack, ScrollToPosition.Start, true);
                }

                if (FormB.IsVisible == false)
                {
                    FormB.IsVisible = true;
                    MaxImage_B.Source = "minus.png";
                }

                // Throws if no local conveyance row carries this key.
                var ExpenseData = (from row in LocalConvayance where row.TravelModeExpenseID == checkExpenseID select row).First();

                DpckrTravelDate_B.Date = DateTime.ParseExact(ExpenseData.ExpenseDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                // Index 0 is the fallback selection when nothing matches.
                var index = 0;
                for (int i = 0; i < pckrTravelClass_B.Items.Count; i++)
                {
                    // The direction of the match is reversed from A: the picker item must contain
                    // the stored class. A null TravelClass skips every item.
                    if (ExpenseData.TravelClass != null && pckrTravelClass_B.Items[i].Contains(ExpenseData.TravelClass))
                    {
                        index = i;
                        break;
                    }
                }

                // Always assigns an index. A stored class absent from the picker selects the first
                // item rather than keeping the previous choice.
                pckrTravelClass_B.SelectedIndex = index;
                TxtAmount_B.Text = ExpenseData.Amount;
                EditorDetails_B.Text = ExpenseData.Details;

                btnSubmit_B.Text = "Update";
                btnSubmit_B.ClassId = classIDArr[1];

                // Same attachment handling as branch A, applied to the B controls.
                if (!string.IsNullOrEmpty(ExpenseData.AttachementLink))
                {
                    ImgAttachment_B_PlaceHolder.IsVisible = false;
                    ImgAttachment_B_Name.IsVisible = true;
                    ImgAttachment_B_Name.Text = ExpenseData.AttachFileName + ExpenseData.AttachFileExt;

                    // As in A, a PDF preview uses the fixed image and PdfAttachMent for the bytes.
                    if (!string.IsNullOrEmpty(ExpenseData.AttachFileExt) && ExpenseData.AttachFileExt.ToLower().Contains("pdf"))
                    {
                        ImgAttachment_B.Source = ImageSource.FromFile("pdf");
                        EditImageExt = ExpenseData.AttachFileExt;
                        EditImageName = ExpenseData.AttachFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.PdfAttachMent);
                    }
                    else
                    {
                        ImgAttachment_B.Source = ExpenseData.AttachementLink;
                        EditImageExt = ExpenseData.AttachFileExt;
                        EditImageName = ExpenseData.AttachFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.AttachementLink);
                    }
                }
                else
                {
                    // No link means the placeholder is shown and the edit bytes are reset to
                    // empty.
                    ImgAttachment_B_PlaceHolder.IsVisible = true;
                    ImgAttachment_B_Name.IsVisible = false;
                    EditAttachedImage = new Byte[0];
                }

                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }
            else if ((sender as Image).ClassId.Split('_')[0] == "C")
            {
                // Same key building, matched against the lodging list's TravelLoadgingExpenseID.
                var checkExpenseID = (sender as Image).ClassId;
                var classIDArr = checkExpenseID.Split('_');
                checkExpenseID = classIDArr[0] + "_" + classIDArr[1];

                MainIndicator.IsRunning = true;
                DisableButtons(false);
                // Lodging has three date pickers: expense date, from date and to date. All three
                // are made visible before they are filled.
                DpckrExpense_C.IsVisible = true;
                DPckrToDate_C.IsVisible = true;
                DPckrFromDate_C.IsVisible = true;
                ImgAttachment_C.IsVisible = true;

                if (Device.OS == TargetPlatform.iOS)
                {
                    await MainScroll.ScrollToAsync(CMainStack, ScrollToPosition.Start, true);
                }

                if (Device.OS == TargetPlatform.Android)
                {
                    await MainScroll.ScrollToAsync(CMainStack, ScrollToPosition.Start, true);
                }

                if (FormC.IsVisible == false)
                {
                    FormC.IsVisible = true;
                    MaxImage_C.Source = "minus.png";
                }

                // Throws if no lodging row carries this key.
                var ExpenseData = (from row in LodgingExpense where row.TravelLoadgingExpenseID == checkExpenseID select row).First();

                DpckrExpense_C.Date = DateTime.ParseExact(ExpenseData.ExpenseDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                // The from and to dates use the same strict dd/MM/yyyy format as the expense date.
                DPckrFromDate_C.Date = DateTime.ParseExact(ExpenseData.ExpenseFromDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                DPckrToDate_C.Date = DateTime.ParseExact(ExpenseData.ExpenseToDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                // Days are computed from the pickers after both are set. Parsed dates have no time
                // part, so the value is whole days: from the 1st to the 4th gives 3, and a to date
                // earlier than the from date gives a negative number.
                TxtLodgingDays_C.Text = (DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays.ToString();

                // SelectedTravelCity is static, so it is shared across form instances and with the
                // meals branch D. The last row tapped decides its value.
                TravelExpenseForm.SelectedTravelCity.Value = ExpenseData.CityID;
                TravelExpenseForm.SelectedTravelCity.Text = ExpenseData.CityName;

                // The city name is shown only when the header reads exactly Travel Lodging
                // Expense. Otherwise the label shows Select City, even though the city value was
                // stored above.
                if (!string.IsNullOrEmpty(TravelExpenseForm.SelectedTravelCity.Text) && lblExpenseType.Text.Equals("Travel Lodging Expense"))
                {
                    lblCity.Text = TravelExpenseForm.SelectedTravelCity.Text;
                }
                else
                {
                    lblCity.Text = "Select City";
                }
                // The lodging amount comes from ExpenseAmount, not Amount as in A and B.
                TxtExpenseAmount_C.Text = ExpenseData.ExpenseAmount;
                EditorDetails_C.Text = ExpenseData.Details;

                btnSubmit_C.Text = "Update";
                btnSubmit_C.ClassId = classIDArr[1];

                // Lodging rows use the Attachment-spelled fields. The logic matches the other
                // branches.
                if (!string.IsNullOrEmpty(ExpenseData.AttachmentLink))
                {
                    ImgAttachment_C_PlaceHolder.IsVisible = false;
                    ImgAttachment_C_Name.IsVisible = true;
                    ImgAttachment_C_Name.Text = ExpenseData.AttachmentFileName + ExpenseData.AttachmentFileExt;

                    if (!string.IsNullOrEmpty(ExpenseData.AttachmentFileExt) && ExpenseData.AttachmentFileExt.ToLower().Contains("pdf"))
                    {
                        ImgAttachment_C.Source = ImageSource.FromFile("pdf");
                        EditImageExt = ExpenseData.AttachmentFileExt;
                        EditImageName = ExpenseData.AttachmentFileName;
                        // A PDF's bytes are read from PdfAttachMent, while the preview shows the
                        // fixed pdf image.
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.PdfAttachMent);
                    }
                    else
                    {
                        ImgAttachment_C.Source = ExpenseData.AttachmentLink;
                        EditImageExt = ExpenseData.AttachmentFileExt;
                        EditImageName = ExpenseData.AttachmentFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.AttachmentLink);
                    }
                }
                else
                {
                    ImgAttachment_C_PlaceHolder.IsVisible = true;
                    ImgAttachment_C_Name.IsVisible = false;
                    // No link resets the edit bytes to an empty array.
                    EditAttachedImage = new Byte[0];
                }

                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }
            else if ((sender as Image).ClassId.Split('_')[0] == "D")
            {
                var checkExpenseID = (sender as Image).ClassId;
                var classIDArr = checkExpenseID.Split('_');
                checkExpenseID = classIDArr[0] + "_" + classIDArr[1];

                MainIndicator.IsRunning = true;
                DisableButtons(false);
                DpckrExpense_D.IsVisible = true;
                ImgAttachment_D.IsVisible = true;

                if (Device.OS == TargetPlatform.iOS)
                {
                    await MainScroll.ScrollToAsync(DMainStack, ScrollToPosition.Start, true);
                }

                if (Device.OS == TargetPlatform.Android)
                {
                    await MainScroll.ScrollToAsync(DMainStack, ScrollToPosition.Start, true);
                }
                if (FormD.IsVisible == false)
                {
                    FormD.IsVisible = true;
                    MaxImage_D.Source = "minus.png";
                }

                // Throws if no meal row has a matching TravelMealExpenseID.
                var ExpenseData = (from row in TravelMeal where row.TravelMealExpenseID == checkExpenseID select row).First();

                DpckrExpense_D.Date = DateTime.ParseExact(ExpenseData.ExpenseDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // A null withBill leaves the picker as it was. The check for false is
                // case-sensitive, so false selects index 1, while False or any other text selects
                // index 0.
                if (ExpenseData.withBill != null)
                {
                    if (ExpenseData.withBill.Contains("false"))
                    {
                        PckrIsBill_D.SelectedIndex = 1;
                    }
                    else
                    {
                        PckrIsBill_D.SelectedIndex = 0;
                    }
                }
                // Overwrites the shared city set by any earlier lodging or meal tap.
                TravelExpenseForm.SelectedTravelCity.Text = ExpenseData.CityName;
                TravelExpenseForm.SelectedTravelCity.Value = ExpenseData.CityID;

                // Shows the city only when the header reads exactly Travel Meals Expense.
                if (!string.IsNullOrEmpty(TravelExpenseForm.SelectedTravelCity.Text) && lblExpenseType.Text.Equals("Travel Meals Expense"))
                {
                    lblCity_D.Text = TravelExpenseForm.SelectedTravelCity.Text;
                }
                else
                {
                    lblCity_D.Text = "Select City";
                }
                TxtExpenseAmount_D.Text = ExpenseData.ExpenseAmount;
                EditorDetails_D.Text = ExpenseData.Details;

                btnSubmit_D.Text = "Update";
                btnSubmit_D.ClassId = classIDArr[1];

                // Meal rows use the Attachement-spelled fields. The handling matches the other
                // branches.
                if (!string.IsNullOrEmpty(ExpenseData.AttachementLink))
                {
                    ImgAttachment_D_PlaceHolder.IsVisible = false;
                    ImgAttachment_D_Name.IsVisible = true;
                    ImgAttachment_D_Name.Text = ExpenseData.AttachementFileName + ExpenseData.AttachementFileExt;

                    if (!string.IsNullOrEmpty(ExpenseData.AttachementFileExt) && ExpenseData.AttachementFileExt.ToLower().Contains("pdf"))
                    {
                        ImgAttachment_D.Source = ImageSource.FromFile("pdf");
                        EditImageExt = ExpenseData.AttachementFileExt;
                        EditImageName = ExpenseData.AttachementFileName;
                        // A PDF's bytes are read from PdfAttachMent.
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.PdfAttachMent);
                    }
                    else
                    {
                        ImgAttachment_D.Source = ExpenseData.AttachementLink;
                        EditImageExt = ExpenseData.AttachementFileExt;
                        EditImageName = ExpenseData.AttachementFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.AttachementLink);
                    }
                }
                else
                {
                    ImgAttachment_D_PlaceHolder.IsVisible = true;
                    ImgAttachment_D_Name.IsVisible = false;
                    // No link resets the edit bytes to an empty array.
                    EditAttachedImage = new Byte[0];
                }

                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }
            else if ((sender as Image).ClassId.Split('_')[0] == "E")
            {
                var checkExpenseID = (sender as Image).ClassId;
                var classIDArr = checkExpenseID.Split('_');
                checkExpenseID = classIDArr[0] + "_" + classIDArr[1];

                MainIndicator.IsRunning = true;
                DisableButtons(false);
                DpckrExpense_E.IsVisible = true;
                ImgAttachment_E.IsVisible = true;

                if (Device.OS == TargetPlatform.iOS)
                {
                    await MainScroll.ScrollToAsync(EMainStack, ScrollToPosition.Start, true);
                }

                if (Device.OS == TargetPlatform.Android)
                {
                    await MainScroll.ScrollToAsync(EMainStack, ScrollToPosition.Start, true);
                }

                if (FormE.IsVisible == false)
                {
                    FormE.IsVisible = true;
                    MaxImage_E.Source = "minus.png";
                }

                // Throws if no personal conveyance row has a matching TravelOtherlExpenseID.
                var ExpenseData = (from row in PersonalConvayance where row.TravelOtherlExpenseID == checkExpenseID select row).First();

                DpckrExpense_E.Date = DateTime.ParseExact(ExpenseData.ExpenseDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                var index = 0;
                // This is a reverse lookup: it finds the vehicle name whose dictionary value
                // equals the stored VehicleTypeID, so the picker can be matched by name.
                var VehType = (from trow in DicVehichleType where trow.Value == ExpenseData.VehicleTypeID select trow).FirstOrDefault();
                var VehicalType = VehType.Key;

                // The picker item must contain the vehicle name. A null name matches nothing,
                // which leaves the fallback index 0.
                for (int i = 0; i < PckVehicalType_E.Items.Count; i++)
                {
                    if (VehicalType != null && PckVehicalType_E.Items[i].Contains(VehicalType))
                    {
                        index = i;
                        break;
                    }
                }
                PckVehicalType_E.SelectedIndex = index;
                TxtAmount_E.Text = ExpenseData.ExpenseAmount;
                EditorDetails_E.Text = ExpenseData.Details;

                // Distance is copied as stored text, alongside the amount and details.
                TxtDistance_E.Text = ExpenseData.Distance;

                btnSubmit_E.Text = "Update";
                btnSubmit_E.ClassId = classIDArr[1];

                // Same attachment handling, applied to the E controls.
                if (!string.IsNullOrEmpty(ExpenseData.AttachementLink))
                {
                    ImgAttachment_E_PlaceHolder.IsVisible = false;
                    ImgAttachment_E_Name.IsVisible = true;
                    ImgAttachment_E_Name.Text = ExpenseData.AttachementFileName + ExpenseData.AttachementFileExt;

                    if (!string.IsNullOrEmpty(ExpenseData.AttachementFileExt) && ExpenseData.AttachementFileExt.ToLower().Contains("pdf"))
                    {
                        ImgAttachment_E.Source = ImageSource.FromFile("pdf");
                        EditImageExt = ExpenseData.AttachementFileExt;
                        EditImageName = ExpenseData.AttachementFileName;
                        // A PDF's bytes are read from PdfAttachMent.
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.PdfAttachMent);
                    }
                    else
                    {
                        ImgAttachment_E.Source = ExpenseData.AttachementLink;
                        EditImageExt = ExpenseData.AttachementFileExt;
                        EditImageName = ExpenseData.AttachementFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.AttachementLink);
                    }
                }
                else
                {
                    ImgAttachment_E_PlaceHolder.IsVisible = true;
                    ImgAttachment_E_Name.IsVisible = false;
                    // No link resets the edit bytes to an empty array.
                    EditAttachedImage = new Byte[0];
                }

                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }

            else if ((sender as Image).ClassId.Split('_')[0] == "F")
            {
                var checkExpenseID = (sender as Image).ClassId;
                var classIDArr = checkExpenseID.Split('_');
                checkExpenseID = classIDArr[0] + "_" + classIDArr[1];

                MainIndicator.IsRunning = true;
                DisableButtons(false);
                DpckrExpense_F.IsVisible = true;
                // Only this branch also enables its date picker, not just shows it.
                DpckrExpense_F.IsEnabled = true;
                ImgAttachment_F.IsVisible = true;

                if (Device.OS == TargetPlatform.iOS)
                {
                    await MainScroll.ScrollToAsync(FMainStack, ScrollToPosition.Start, true);
                }

                if (Device.OS == TargetPlatform.Android)
                {
                    await MainScroll.ScrollToAsync(FMainStack, ScrollToPosition.Start, true);
                }

                if (FormF.IsVisible == false)
                {
                    FormF.IsVisible = true;
                    MaxImage_F.Source = "minus.png";
                }

                // Throws if no tour row has a matching TourOtherlExpenseID.
                var ExpenseData = (from row in TravelTour where row.TourOtherlExpenseID == checkExpenseID select row).First();

                DpckrExpense_F.Date = DateTime.ParseExact(ExpenseData.ExpenseDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                var index = 0;
                for (int i = 0; i < OtherType_F.Items.Count; i++)
                {
                    // The picker item text must contain the stored OtherTypeID. A null id, or no
                    // match, leaves index 0.
                    if (ExpenseData.OtherTypeID != null && OtherType_F.Items[i].Contains(ExpenseData.OtherTypeID))
                    {
                        index = i;
                        break;
                    }
                }
                // Always assigns an index, so an unknown type selects the first item.
                OtherType_F.SelectedIndex = index;
                TxtExpenseAmount_F.Text = ExpenseData.ExpenseAmount;
                EditorDetails_F.Text = ExpenseData.Details;

                btnSubmit_F.Text = "Update";
                btnSubmit_F.ClassId = classIDArr[1];

                // Same attachment handling, applied to the F controls.
                if (!string.IsNullOrEmpty(ExpenseData.AttachementLink))
                {
                    ImgAttachment_F_PlaceHolder.IsVisible = false;
                    ImgAttachment_F_Name.IsVisible = true;
                    ImgAttachment_F_Name.Text = ExpenseData.AttachementFileName + ExpenseData.AttachementFileExt;

                    if (!string.IsNullOrEmpty(ExpenseData.AttachementFileExt) && ExpenseData.AttachementFileExt.ToLower().Contains("pdf"))
                    {
                        ImgAttachment_F.Source = ImageSource.FromFile("pdf");
                        EditImageExt = ExpenseData.AttachementFileExt;
                        EditImageName = ExpenseData.AttachementFileName;
                        // A PDF's bytes are read from PdfAttachMent.
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.PdfAttachMent);
                    }
                    else
                    {
                        ImgAttachment_F.Source = ExpenseData.AttachementLink;
                        EditImageExt = ExpenseData.AttachementFileExt;
                        EditImageName = ExpenseData.AttachementFileName;
                        EditAttachedImage = await DependencyService.Get<IGetImageBytes>().GetImageByte(ExpenseData.AttachementLink);
                    }
                }
                else
                {
                    ImgAttachment_F_PlaceHolder.IsVisible = true;
                    ImgAttachment_F_Name.IsVisible = false;
                    EditAttachedImage = new Byte[0];
                }

                // Released only after the attachment bytes have been awaited.
                MainIndicator.IsRunning = false;
                DisableButtons(true);
            }
        }
        #endregion

    }
}
