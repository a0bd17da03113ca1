/*
 * Lets the user pick a photo from the device gallery as proof for one of six expense attachment
 * slots, A to F, and shows it on the form. UploadFileProof chooses the slot from an index, checks
 * that photo picking is supported, and opens the picker at full size. It rejects images whose size
 * text from GetFileSize is in gigabytes or above 5 megabytes. Otherwise it stores the picked file
 * in that slot's AttachedImage field and swaps the slot's placeholder for a preview and file name.
 * Every slot also clears its own AttachedFile field and the shared EditImageName, EditImageExt and
 * EditAttachedImage values. UploadType runs the same support check, pick and size check for index
 * 0 only, asking for a medium-size photo.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace HRMS
{
public partial class TravelExpenseForm : ContentPage
{
            /// <summary>
            /// Index 0 to 5 selects slots A to F; any other value matches no case, and the method
            /// completes without doing anything. The six cases repeat the same steps against their
            /// own fields and controls, so a change to one case usually needs the same change in
            /// the other five. Each return inside a case ends the whole method, not just the case.
            /// </summary>
            async Task UploadFileProof(int ExpenseType)
            {
                // Each case holds its own try, so an exception in one slot's flow never moves
                // control into another case.
                switch (ExpenseType)
                {
                    // Slot A. The try covers the whole flow, so a failure from the picker, the
                    // stream or the size parse does not escape to the caller.
                    case 0:
                        try
                        {
                            MediaFile file;

                            // When the platform reports that picking is unavailable, the user gets
                            // an alert and nothing on the form changes.
                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                // Full size with quality 100 asks the picker not to shrink or
                                // recompress the photo, so the size check below sees it at its
                                // largest. UploadType asks for medium size instead.
                                file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Full,
                                    CompressionQuality = 100
                                });

                                // A null result means the user closed the picker without choosing,
                                // and the slot keeps whatever it showed before.
                                if (file == null)
                                    return;

                                // The slot's AttachedFile value is cleared as soon as a photo is
                                // chosen, before the size check. A photo later rejected for size
                                // therefore still leaves AttachedFile_A null, while
                                // AttachedImage_A keeps its old value.
                                if (AttachedFile_A != null)
                                {
                                    AttachedFile_A = null;
                                }

                                // The stream is opened here only to read its byte length, which
                                // GetFileSize turns into text. The checks below read that text as
                                // a number, a space and a unit.
                                var filesize = GetFileSize(file.GetStream().Length);

                                // Any size reported in gigabytes is over the limit, so the number
                                // does not need to be parsed.
                                if (filesize.Contains("GB"))
                                {
                                    await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                    return;
                                }
                                else
                                {
                                    // Only megabyte values are parsed, and a size in any other
                                    // unit, such as kilobytes, passes straight through. Example:
                                    // "7.2 MB" splits to "7.2", and 7.2 > 5, so the alert shows
                                    // and the method returns. "4.8 MB" or "900 KB" continues to
                                    // the steps below. Exactly 5 passes because the test is
                                    // strictly greater.
                                    if (filesize.Contains("MB"))
                                    {
                                        // If the number part cannot be parsed, float.Parse throws
                                        // and the catch below ends the case. The slot is then left
                                        // unchanged, apart from the earlier clear of
                                        // AttachedFile_A.
                                        if (float.Parse(filesize.Split(' ')[0]) > 5)
                                        {
                                            await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                            return;
                                        }
                                    }
                                }
                                // All six slots share these three fields, so picking a new photo
                                // into any slot empties them, whichever slot they were set for.
                                EditImageName = "";
                                EditImageExt = "";
                                EditAttachedImage = new byte[0];

                                // The picked MediaFile object itself is stored as slot A's
                                // attachment, and the preview below reads from that same object.
                                AttachedImage_A = file;

                                // The label shows only the file-name part of the picked path,
                                // without its folders.
                                ImgAttachment_A_Name.IsVisible = true;
                                ImgAttachment_A_Name.Text = System.IO.Path.GetFileName(file.Path);

                                // The placeholder and the preview are switched together, so only
                                // one of them is visible for the slot at a time.
                                ImgAttachment_A_PlaceHolder.IsVisible = false;

                                ImgAttachment_A.IsVisible = true;
                                // FromStream takes a factory rather than an open stream. The
                                // lambda calls GetStream whenever the image control loads its
                                // source, so the preview reads from the picked file each time.
                                ImgAttachment_A.Source = ImageSource.FromStream(() =>
                                {
                                    return file.GetStream();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception message is only stored in a local. No alert is shown,
                            // and the method finishes normally.
                            var msg = ex.Message;
                        }
                        break;
                    // Slot B runs the same steps as slot A, using AttachedFile_B, AttachedImage_B
                    // and the ImgAttachment_B controls, with the same 5 MB rule and the same reset
                    // of the shared Edit fields.
                    case 1:
                        try
                        {
                            MediaFile fileB;

                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                // This is the same full-size, quality-100 request used for every
                                // slot in this method.
                                fileB = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Full,
                                    CompressionQuality = 100
                                });

                                if (fileB == null)
                                    return;

                                if (AttachedFile_B != null)
                                {
                                    AttachedFile_B = null;
                                }

                                // The size text is checked with the same GB and MB rules as slot
                                // A. For example, "5 MB" is accepted and "5.1 MB" is rejected.
                                var filesizeB = GetFileSize(fileB.GetStream().Length);

                                if (filesizeB.Contains("GB"))
                                {
                                    await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                    return;
                                }
                                else
                                {
                                    if (filesizeB.Contains("MB"))
                                    {
                                        if (float.Parse(filesizeB.Split(' ')[0]) > 5)
                                        {
                                            await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                            return;
                                        }
                                    }
                                }

                                EditImageName = "";
                                EditImageExt = "";
                                EditAttachedImage = new byte[0];

                                // Only slot B's image field is replaced here, and the other slots
                                // keep their pictures.
                                AttachedImage_B = fileB;

                                ImgAttachment_B_Name.IsVisible = true;
                                ImgAttachment_B_Name.Text = System.IO.Path.GetFileName(fileB.Path);

                                ImgAttachment_B_PlaceHolder.IsVisible = false;

                                ImgAttachment_B.IsVisible = true;
                                // The lambda captures fileB, so the preview keeps reading from
                                // this picked file even after the method returns.
                                ImgAttachment_B.Source = ImageSource.FromStream(() =>
                                {
                                    return fileB.GetStream();
                                });
                            }
           
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message;
                        }
                        break;
                    // Slot C runs the same flow as slot A against the C fields and controls.
                    case 2:
                        try
                        {
                            MediaFile fileC;

                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                fileC = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Full,
                                    CompressionQuality = 100
                                });

                                if (fileC == null)
                                    return;

                                // As in the other slots, AttachedFile_C is cleared before the size
                                // is checked.
                                if (AttachedFile_C != null)
                                {
                                    AttachedFile_C = null;
                                }

                                // A size text that contains neither GB nor MB skips both checks
                                // and is accepted.
                                var filesizeC = GetFileSize(fileC.GetStream().Length);

                                if (filesizeC.Contains("GB"))
                                {
                                    await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                    return;
                                }
                                else
                                {
                                    if (filesizeC.Contains("MB"))
                                    {
                                        if (float.Parse(filesizeC.Split(' ')[0]) > 5)
                                        {
                                            await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                            return;
                                        }
                                    }
                                }

                                EditImageName = "";
                                EditImageExt = "";
                                EditAttachedImage = new byte[0];

                                AttachedImage_C = fileC;

                                ImgAttachment_C_Name.IsVisible = true;
                                ImgAttachment_C_Name.Text = System.IO.Path.GetFileName(fileC.Path);

                                ImgAttachment_C_PlaceHolder.IsVisible = false;

                                ImgAttachment_C.IsVisible = true;
                                // The preview source is set last, after the name label and the
                                // placeholder have been switched.
                                ImgAttachment_C.Source = ImageSource.FromStream(() =>
                                {
                                    return fileC.GetStream();
                                });
                            }
                           
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message;
                        }
                        break;
                    // Slot D runs the same flow as slot A against the D fields and controls.
                    case 3:
                        try
                        {
                            MediaFile fileD;

                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                fileD = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Full,
                                    CompressionQuality = 100
                                });

                                if (fileD == null)
                                    return;

                                if (AttachedFile_D != null)
                                {
                                    AttachedFile_D = null;
                                }

                                // The stream is opened again here, only to measure the length of
                                // fileD.
                                var filesizeD = GetFileSize(fileD.GetStream().Length);

                                if (filesizeD.Contains("GB"))
                                {
                                    await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                    return;
                                }
                                else
                                {
                                    if (filesizeD.Contains("MB"))
                                    {
                                        if (float.Parse(filesizeD.Split(' ')[0]) > 5)
                                        {
                                            await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                            return;
                                        }
                                    }
                                }
                                EditImageName = "";
                                EditImageExt = "";
                                EditAttachedImage = new byte[0];

                                AttachedImage_D = fileD;

                                ImgAttachment_D_Name.IsVisible = true;
                                ImgAttachment_D_Name.Text = System.IO.Path.GetFileName(fileD.Path);

                                ImgAttachment_D_PlaceHolder.IsVisible = false;

                                ImgAttachment_D.IsVisible = true;
                                ImgAttachment_D.Source = ImageSource.FromStream(() =>
                                {
                                    return fileD.GetStream();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message;
                        }
                        break;
                    // Slot E runs the same flow as slot A against the E fields and controls.
                    case 4:
                        try
                        {
                            MediaFile fileE;

                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                fileE = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Full,
                                    CompressionQuality = 100
                                });

                                if (fileE == null)
                                    return;

                                if (AttachedFile_E != null)
                                {
                                    AttachedFile_E = null;
                                }

                                // The 5 MB rule here matches every other slot, so changing the
                                // limit means editing all six cases and UploadType.
                                var filesizeE = GetFileSize(fileE.GetStream().Length);

                                if (filesizeE.Contains("GB"))
                                {
                                    await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                    return;
                                }
                                else
                                {
                                    if (filesizeE.Contains("MB"))
                                    {
                                        if (float.Parse(filesizeE.Split(' ')[0]) > 5)
                                        {
                                            await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                            return;
                                        }
                                    }
                                }
                                EditImageName = "";
                                EditImageExt = "";
                                EditAttachedImage = new byte[0];

                                AttachedImage_E = fileE;

                                ImgAttachment_E_Name.IsVisible = true;
                                ImgAttachment_E_Name.Text = System.IO.Path.GetFileName(fileE.Path);

                                ImgAttachment_E_PlaceHolder.IsVisible = false;

                                ImgAttachment_E.IsVisible = true;
                                ImgAttachment_E.Source = ImageSource.FromStream(() =>
                                {
                                    return fileE.GetStream();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message;
                        }
                        break;
                    // Slot F is the last index handled, and values above 5 reach no case.
                    case 5:
                        try
                        {
                            MediaFile fileF;

                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                fileF = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Full,
                                    CompressionQuality = 100
                                });

                                if (fileF == null)
                                    return;

                                if (AttachedFile_F != null)
                                {
                                    AttachedFile_F = null;
                                }

                                // For example, if GetFileSize yields "1.2 GB", the check below
                                // rejects it before any parse.
                                var filesizeF = GetFileSize(fileF.GetStream().Length);

                                if (filesizeF.Contains("GB"))
                                {
                                    await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                    return;
                                }
                                else
                                {
                                    if (filesizeF.Contains("MB"))
                                    {
                                        if (float.Parse(filesizeF.Split(' ')[0]) > 5)
                                        {
                                            await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                            return;
                                        }
                                    }
                                }
                                EditImageName = "";
                                EditImageExt = "";
                                EditAttachedImage = new byte[0];

                                AttachedImage_F = fileF;

                                ImgAttachment_F_Name.IsVisible = true;
                                ImgAttachment_F_Name.Text = System.IO.Path.GetFileName(fileF.Path);

                                ImgAttachment_F_PlaceHolder.IsVisible = false;

                                ImgAttachment_F.IsVisible = true;
                                // As in every slot, the preview factory opens a fresh stream from
                                // the picked file.
                                ImgAttachment_F.Source = ImageSource.FromStream(() =>
                                {
                                    return fileF.GetStream();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message;
                        }
                        break;

                }
            }

            /// <summary>
            /// Runs the support check, pick and size check for index 0 only, and any other index
            /// matches no case. It has no try, so an exception from the picker or float.Parse
            /// reaches the caller as a faulted task. It sets no slot fields or controls.
            /// </summary>
            async Task UploadType(int Type)
            {
                switch (Type)
                {
                    case 0:
                        {

                            MediaFile file;

                            if (!CrossMedia.Current.IsPickPhotoSupported)
                            {
                                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                                return;
                            }
                            else
                            {
                                // Medium size asks the picker for a reduced image, so the length
                                // measured below is that of the smaller copy, not the original.
                                file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                                {
                                    PhotoSize = PhotoSize.Medium,
                                    CompressionQuality = 100
                                });
                            }

                            // Cancelling the picker gives null, and the method ends without an
                            // alert.
                            if (file == null)
                                return;

                            // The same limit rule as the slots applies: a GB size, or an MB number
                            // above 5, is rejected with an alert, and smaller units pass.
                            var filesize = GetFileSize(file.GetStream().Length);
                            if (filesize.Contains("GB"))
                            {
                                await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                return;
                            }
                            else
                            {
                                // For example, "6 MB" parses to 6, which is above 5, so the alert
                                // is shown and the method returns.
                                if (filesize.Contains("MB"))
                                {
                                    if (float.Parse(filesize.Split(' ')[0]) > 5)
                                    {
                                        await DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                                        return;
                                    }

                                }

                            }
                        }
                        // When the photo passes the size check, the case ends here without storing
                        // the file or updating the form.
                        break;

    
                }
            }

}
}
