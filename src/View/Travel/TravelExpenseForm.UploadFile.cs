/*
 * Lets the user pick a PDF for one of six attachment slots on the travel expense page and shows
 * the chosen file in that slot. Each case of the switch does the same steps. It calls the platform
 * file picker through DependencyService, rejects files whose GetFileSize text reads as gigabytes
 * or more than 5 megabytes, and checks the name for "pdf". On success it stores the picked file in
 * that slot's AttachedFile field and switches the slot's placeholder for a PDF icon and name
 * label. Every accepted pick also clears the EditImage fields, which all six slots share.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HRMS.CustomControl;
using HRMS.Interface;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// ExpenseType selects the slot, 0 to 5. Any other value matches no case, so nothing
        /// happens. Each case only replaces its own slot's field and controls, so picking into one
        /// slot leaves the others as they are.
        /// </summary>
        async Task UploadFile(int ExpenseType)
        {
            //0-->Attachment A pdf
            //1-->Attachment B pdf
            //2-->Attachment C pdf
            //3-->Attachment D pdf
            //4-->Attachment E pdf
            //5-->Attachment F pdf
            switch (ExpenseType)
            {
                case 0:
                    // The picker task starts here, outside the try block. Only awaiting it is
                    // guarded, so an exception thrown by the call itself reaches the caller.
                    var PickResultA = DependencyService.Get<IFilePicker>().PickFile();
                    // Set as soon as picking starts, whether or not the user then chooses a file.
                    FromGallery = true;
                    try
                    {
                        // Any exception from here to the end of the block is caught below and only
                        // kept in a local. The user sees no alert, and any slot state not yet
                        // assigned stays as it was.
                        var fileA = await PickResultA;
                        // A null result is treated as a cancelled pick, and the method ends with
                        // no message.
                        if (fileA != null)
                        {
                            // The size check works on the text GetFileSize builds from the byte
                            // count, not on the count itself.
                            string FileSize = GetFileSize(fileA.DataArray.Length);
                            // Any size given in gigabytes is refused outright, without reading the
                            // number.
                            if (FileSize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload pdf with size less than 5MB", "OK");

                            }
                            else if (FileSize.Contains("MB") && float.Parse(FileSize.Split(' ')[0]) > 5)
                            {
                                // Reached when the text has "MB" and its first space-separated
                                // part parses above 5. For example, "7.2 MB" gives 7.2 and is
                                // refused, while "5 MB" gives 5 and passes. Sizes in any other
                                // unit skip both checks.
                                await DisplayAlert(AppResources.LAlert, "Please pdf image with size less than 5MB", "OK");

                            }
                            else
                            {
                                // This slot tests only the extension, lower-cased. For example,
                                // "Trip.PDF" gives ".pdf", which contains "pdf", and a null
                                // FileName is refused before Path is called.
                                if (fileA.FileName != null && Path.GetExtension(fileA.FileName).ToLower().Contains("pdf"))
                                {
                                    // These edit-image fields are shared by every slot, so an
                                    // accepted pick into any slot empties them.
                                    EditImageName = ""; EditImageExt = ""; EditAttachedImage = new byte[0];
                                    ImgAttachment_A_Name.IsVisible = true;
                                    // Only the name part is shown, with the directory stripped by
                                    // Path.GetFileName.
                                    ImgAttachment_A_Name.Text = Path.GetFileName(fileA.FileName);
                                    ImgAttachment_A_PlaceHolder.IsVisible = false;
                                    ImgAttachment_A.IsVisible = true;
                                    // The string converts implicitly to a file-based ImageSource,
                                    // so "pdf" names an image resource, not the picked document.
                                    ImgAttachment_A.Source = "pdf";
                                    // The whole picked object, including its DataArray bytes,
                                    // replaces whatever this slot held before.
                                    AttachedFile_A = fileA;

                                }
                                else
                                {
                                    // Shown when the name test fails, after the size checks have
                                    // already passed.
                                    await DisplayAlert(AppResources.LMessage, "Please attach pdf file.", "Ok");

                                }

                            }
                        }

                    }
                    catch (Exception exp) { string str = exp.Message; }

                    break;

                // Slot 1 repeats slot 0, using the B controls and field.
                case 1:
                    var PickResultB = DependencyService.Get<IFilePicker>().PickFile();
                    FromGallery = true;
                    try
                    {
                        var fileB = await PickResultB;
                        if (fileB != null)
                        {
                            string FileSize = GetFileSize(fileB.DataArray.Length);
                            if (FileSize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload pdf with size less than 5MB", "OK");

                            }
                            else if (FileSize.Contains("MB") && float.Parse(FileSize.Split(' ')[0]) > 5)
                            {
                                await DisplayAlert(AppResources.LAlert, "Please pdf image with size less than 5MB", "OK");

                            }
                            else
                            {
                                // Unlike slot 0, this slot tests the whole file name, lower-cased,
                                // for the substring "pdf", not just its extension.
                                if (fileB.FileName != null && Path.GetFileName(fileB.FileName).ToLower().Contains("pdf"))
                                {
                                    EditImageName = ""; EditImageExt = ""; EditAttachedImage = new byte[0];
                                    ImgAttachment_B_Name.IsVisible = true;
                                    ImgAttachment_B_Name.Text = Path.GetFileName(fileB.FileName);
                                    ImgAttachment_B_PlaceHolder.IsVisible = false;
                                    ImgAttachment_B.IsVisible = true;
                                    ImgAttachment_B.Source = "pdf";
                                    // Kept in AttachedFile_B, replacing any earlier pick for this
                                    // slot.
                                    AttachedFile_B = fileB;

                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LMessage, "Please attach pdf file.", "Ok");

                                }
                            }
                        }

                    }
                    catch (Exception exp) { string str = exp.Message; }
                    break;

                // Slot 2 repeats slot 1, using the C controls and field.
                case 2:
                    var PickResultC = DependencyService.Get<IFilePicker>().PickFile();
                    FromGallery = true;
                    try
                    {
                        var fileC = await PickResultC;
                        if (fileC != null)
                        {
                            string FileSize = GetFileSize(fileC.DataArray.Length);
                            if (FileSize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload pdf with size less than 5MB", "OK");

                            }
                            else if (FileSize.Contains("MB") && float.Parse(FileSize.Split(' ')[0]) > 5)
                            {
                                await DisplayAlert(AppResources.LAlert, "Please pdf image with size less than 5MB", "OK");

                            }
                            else
                            {
                                // Same whole-name test as slot 1: lower-cased name must contain
                                // "pdf".
                                if (fileC.FileName != null && Path.GetFileName(fileC.FileName).ToLower().Contains("pdf"))
                                {
                                    EditImageName = ""; EditImageExt = ""; EditAttachedImage = new byte[0];
                                    ImgAttachment_C_Name.IsVisible = true;
                                    ImgAttachment_C_Name.Text = Path.GetFileName(fileC.FileName);
                                    ImgAttachment_C_PlaceHolder.IsVisible = false;
                                    ImgAttachment_C.IsVisible = true;
                                    ImgAttachment_C.Source = "pdf";
                                    // Kept in AttachedFile_C, replacing any earlier pick for this
                                    // slot.
                                    AttachedFile_C = fileC;

                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LMessage, "Please attach pdf file.", "Ok");

                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        string str = exp.Message;
                    }

                    break;

                // Slot 3 repeats slot 2, using the D controls and field.
                case 3:
                    var PickResultD = DependencyService.Get<IFilePicker>().PickFile();
                    FromGallery = true;
                    try
                    {
                        var fileD = await PickResultD;
                        if (fileD != null)
                        {
                            string FileSize = GetFileSize(fileD.DataArray.Length);
                            if (FileSize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload pdf with size less than 5MB", "OK");

                            }
                            else if (FileSize.Contains("MB") && float.Parse(FileSize.Split(' ')[0]) > 5)
                            {
                                await DisplayAlert(AppResources.LAlert, "Please pdf image with size less than 5MB", "OK");

                            }
                            else
                            {
                                // No separate null test on FileName comes before this check. The
                                // whole lower-cased name must contain "pdf".
                                if (Path.GetFileName(fileD.FileName).ToLower().Contains("pdf"))
                                {
                                    EditImageName = ""; EditImageExt = ""; EditAttachedImage = new byte[0];
                                    ImgAttachment_D_Name.IsVisible = true;
                                    ImgAttachment_D_Name.Text = Path.GetFileName(fileD.FileName);
                                    ImgAttachment_D_PlaceHolder.IsVisible = false;
                                    ImgAttachment_D.IsVisible = true;
                                    ImgAttachment_D.Source = "pdf";
                                    // Kept in AttachedFile_D, replacing any earlier pick for this
                                    // slot.
                                    AttachedFile_D = fileD;

                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LMessage, "Please attach pdf file.", "Ok");

                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        string str = exp.Message;
                    }

                    break;

                // Slot 4 repeats slot 3, using the E controls and field.
                case 4:
                    var PickResultE = DependencyService.Get<IFilePicker>().PickFile();
                    FromGallery = true;
                    try
                    {
                        var fileE = await PickResultE;
                        if (fileE != null)
                        {
                            string FileSize = GetFileSize(fileE.DataArray.Length);
                            if (FileSize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload pdf with size less than 5MB", "OK");

                            }
                            else if (FileSize.Contains("MB") && float.Parse(FileSize.Split(' ')[0]) > 5)
                            {
                                await DisplayAlert(AppResources.LAlert, "Please pdf image with size less than 5MB", "OK");

                            }
                            else
                            {
                                // As in slot 3, the whole lower-cased name is tested for "pdf",
                                // with no separate null test first.
                                if (Path.GetFileName(fileE.FileName).ToLower().Contains("pdf"))
                                {
                                    EditImageName = ""; EditImageExt = ""; EditAttachedImage = new byte[0];
                                    ImgAttachment_E_Name.IsVisible = true;
                                    ImgAttachment_E_Name.Text = Path.GetFileName(fileE.FileName);
                                    ImgAttachment_E_PlaceHolder.IsVisible = false;
                                    ImgAttachment_E.IsVisible = true;
                                    ImgAttachment_E.Source = "pdf";
                                    // Kept in AttachedFile_E, replacing any earlier pick for this
                                    // slot.
                                    AttachedFile_E = fileE;

                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LMessage, "Please attach pdf file.", "Ok");

                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        string str = exp.Message;
                    }

                    break;


                // Slot 5 repeats the others, using the F controls and field.
                case 5:
                    var PickResultF = DependencyService.Get<IFilePicker>().PickFile();
                    FromGallery = true;
                    try
                    {
                        var fileF = await PickResultF;
                        if (fileF != null)
                        {
                            string FileSize = GetFileSize(fileF.DataArray.Length);
                            if (FileSize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload pdf with size less than 5MB", "OK");

                            }
                            else if (FileSize.Contains("MB") && float.Parse(FileSize.Split(' ')[0]) > 5)
                            {
                                await DisplayAlert(AppResources.LAlert, "Please pdf image with size less than 5MB", "OK");

                            }
                            else
                            {
                                // This slot needs the dot as well: "scan.pdf" passes, but a name
                                // with "pdf" and no dot before it does not.
                                if (Path.GetFileName(fileF.FileName).ToLower().Contains(".pdf"))
                                {
                                    EditImageName = ""; EditImageExt = ""; EditAttachedImage = new byte[0];
                                    ImgAttachment_F_Name.IsVisible = true;
                                    ImgAttachment_F_Name.Text = Path.GetFileName(fileF.FileName);
                                    ImgAttachment_F_PlaceHolder.IsVisible = false;
                                    ImgAttachment_F.IsVisible = true;
                                    ImgAttachment_F.Source = "pdf";
                                    // Kept in AttachedFile_F, replacing any earlier pick for this
                                    // slot.
                                    AttachedFile_F = fileF;

                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LMessage, "Please attach pdf file.", "Ok");

                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        string str = exp.Message;
                    }

                    // After any case, the method ends without returning a result. Callers learn
                    // the outcome only from the slot's AttachedFile field and controls.
                    break;
            }

        }
    }
}
