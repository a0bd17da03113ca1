/*
 * Takes a camera photo and attaches it to one of six expense attachment slots, A to F, picked by
 * an integer from 0 to 5. Each case runs the same steps on its own fields. It checks the camera,
 * takes a full-size photo, turns away images over 5 MB using the text from GetFileSize, and then
 * stores the MediaFile and updates that slot's name label, placeholder and preview. The
 * EditImageName, EditImageExt and EditAttachedImage fields are shared by all slots, and every case
 * resets them. Any exception is caught inside the case and nothing is shown to the user.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Path = System.IO.Path;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// takes a photo with the camera and attaches it to the chosen attachment slot
        /// </summary>
        /// <param name="ExpenseType"></param>
        private async Task TakeExpensePhoto(int ExpenseType)
        {
            // ExpenseType picks the slot: 0 for A, 1 for B, up to 5 for F. Any other value matches
            // no case, so the method ends without checking the camera or changing the page.
            switch (ExpenseType)
            {
                // Slot A. The later cases repeat these steps on their own fields, so a change to
                // the flow has to be made in all six.
                case 0:
                    // The try covers the availability check, the awaited camera call and the
                    // alerts, so a failure at any of these ends in the catch below.
                    try
                    {
                        // Both conditions must hold: the device has a camera and the plugin can
                        // take photos on this platform. Otherwise an alert is shown and the camera
                        // screen never opens.
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await this.DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        // PhotoSize.Full with CompressionQuality 100 asks for no resizing and the
                        // highest quality, and the 5 MB check below is applied to that image.
                        // Every slot passes the same Directory and Name.
                        MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "SilverHRMS",
                            Name = "Expense.jpg",
                            CompressionQuality = 100
                        });

                        // A null result means no photo came back, for example when the user
                        // cancels the camera. The slot and the page are left untouched.
                        if (file == null)
                            return;

                        // Clears slot A's separate attached-file field so the new photo is the
                        // slot's attachment. This runs before the size checks, so a photo that is
                        // then rejected still leaves AttachedFile_A null.
                        if (this.AttachedFile_A != null)
                            this.AttachedFile_A = null;

                        // GetFileSize turns the byte length into text. The checks below rely only
                        // on that text holding a unit of "GB" or "MB" and starting with a number
                        // followed by a space.
                        string fileSize = this.GetFileSize(file.GetStream().Length);
                        // Any gigabyte value is over the limit, so it is rejected without parsing
                        // the number.
                        if (fileSize.Contains("GB"))
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // For megabytes, the text before the first space is parsed and compared
                        // with 5. For example, "6.2 MB" gives 6.2 > 5 and is rejected, while "5
                        // MB" passes because the test is strict. Text with neither unit skips both
                        // checks and is accepted. A number that fails to parse throws into the
                        // catch.
                        if (fileSize.Contains("MB") && float.Parse(fileSize.Split(' ')[0]) > 5f)
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // These fields are not tied to slot A. Every case clears them in the same
                        // way, so a new photo in any slot empties them, and the byte field gets an
                        // empty array rather than null.
                        this.EditImageName = "";
                        this.EditImageExt = "";
                        this.EditAttachedImage = new byte[0];
                        // The MediaFile is kept on the page. The label shows only the file name
                        // taken from its path, and the preview replaces the placeholder.
                        this.AttachedImage_A = file;
                        this.ImgAttachment_A_Name.IsVisible = true;
                        this.ImgAttachment_A_Name.Text = Path.GetFileName(file.Path);
                        this.ImgAttachment_A_PlaceHolder.IsVisible = false;
                        this.ImgAttachment_A.IsVisible = true;
                        // The lambda lets the image open its own stream when it loads, separate
                        // from the stream that was read for the size check.
                        this.ImgAttachment_A.Source = ImageSource.FromStream(() => file.GetStream());
                    }
                    catch (Exception ex)
                    {
                        // The message goes only into a local. No alert appears, and any steps done
                        // before the throw, such as clearing AttachedFile_A, stay done.
                        string message = ex.Message;
                    }
                    break;

                // Slot B runs the same steps as slot A, using the _B fields and the local fileB.
                case 1:
                    try
                    {
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await this.DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        MediaFile fileB = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "SilverHRMS",
                            Name = "Expense.jpg",
                            CompressionQuality = 100
                        });

                        // The user cancelled or no photo came back, so the B preview and label
                        // keep their previous content.
                        if (fileB == null)
                            return;

                        // As in slot A, AttachedFile_B is cleared before the size is known, so an
                        // oversized photo still leaves it null.
                        if (this.AttachedFile_B != null)
                            this.AttachedFile_B = null;

                        string fileSizeB = this.GetFileSize(fileB.GetStream().Length);
                        if (fileSizeB.Contains("GB"))
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Same strict limit: "4.99 MB" is accepted, and "5.01 MB" is rejected with
                        // the alert.
                        if (fileSizeB.Contains("MB") && float.Parse(fileSizeB.Split(' ')[0]) > 5f)
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Shared edit fields are reset here as well, which affects every slot and
                        // not only B.
                        this.EditImageName = "";
                        this.EditImageExt = "";
                        this.EditAttachedImage = new byte[0];
                        this.AttachedImage_B = fileB;
                        this.ImgAttachment_B_Name.IsVisible = true;
                        this.ImgAttachment_B_Name.Text = Path.GetFileName(fileB.Path);
                        this.ImgAttachment_B_PlaceHolder.IsVisible = false;
                        this.ImgAttachment_B.IsVisible = true;
                        this.ImgAttachment_B.Source = ImageSource.FromStream(() => fileB.GetStream());
                    }
                    catch (Exception ex)
                    {
                        // Caught and dropped, like slot A, so the user sees nothing when slot B
                        // fails.
                        string message = ex.Message;
                    }
                    break;

                // Slot C follows the same sequence, writing to the _C controls and fields.
                case 2:
                    try
                    {
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await this.DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        MediaFile fileC = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "SilverHRMS",
                            Name = "Expense.jpg",
                            CompressionQuality = 100
                        });

                        if (fileC == null)
                            return;

                        // Clearing AttachedFile_C also happens before validation, the same
                        // ordering as in slots A and B.
                        if (this.AttachedFile_C != null)
                            this.AttachedFile_C = null;

                        string fileSizeC = this.GetFileSize(fileC.GetStream().Length);
                        if (fileSizeC.Contains("GB"))
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Only a number before the first space is read, so the text must start
                        // with the value for the comparison to work.
                        if (fileSizeC.Contains("MB") && float.Parse(fileSizeC.Split(' ')[0]) > 5f)
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        this.EditImageName = "";
                        this.EditImageExt = "";
                        this.EditAttachedImage = new byte[0];
                        // AttachedImage_C holds the accepted photo. The label, placeholder and
                        // preview for C are then switched to show it.
                        this.AttachedImage_C = fileC;
                        this.ImgAttachment_C_Name.IsVisible = true;
                        this.ImgAttachment_C_Name.Text = Path.GetFileName(fileC.Path);
                        this.ImgAttachment_C_PlaceHolder.IsVisible = false;
                        this.ImgAttachment_C.IsVisible = true;
                        this.ImgAttachment_C.Source = ImageSource.FromStream(() => fileC.GetStream());
                    }
                    catch (Exception ex)
                    {
                        // Camera, parsing or UI errors in slot C end here without feedback to the
                        // user.
                        string message = ex.Message;
                    }
                    break;

                // Slot D, with the same checks and updates on the _D fields.
                case 3:
                    try
                    {
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await this.DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        MediaFile fileD = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "SilverHRMS",
                            Name = "Expense.jpg",
                            CompressionQuality = 100
                        });

                        if (fileD == null)
                            return;

                        // AttachedFile_D is dropped as soon as a photo is returned, before its
                        // size is checked.
                        if (this.AttachedFile_D != null)
                            this.AttachedFile_D = null;

                        string fileSizeD = this.GetFileSize(fileD.GetStream().Length);
                        if (fileSizeD.Contains("GB"))
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Gigabyte text was already rejected above, so this branch only handles
                        // megabyte values above 5.
                        if (fileSizeD.Contains("MB") && float.Parse(fileSizeD.Split(' ')[0]) > 5f)
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Resetting the shared edit fields means slot D's photo also clears any
                        // image data other slots had left there.
                        this.EditImageName = "";
                        this.EditImageExt = "";
                        this.EditAttachedImage = new byte[0];
                        this.AttachedImage_D = fileD;
                        this.ImgAttachment_D_Name.IsVisible = true;
                        this.ImgAttachment_D_Name.Text = Path.GetFileName(fileD.Path);
                        this.ImgAttachment_D_PlaceHolder.IsVisible = false;
                        this.ImgAttachment_D.IsVisible = true;
                        // The preview opens the file through its own stream factory, like the
                        // other slots.
                        this.ImgAttachment_D.Source = ImageSource.FromStream(() => fileD.GetStream());
                    }
                    catch (Exception ex)
                    {
                        string message = ex.Message;
                    }
                    break;

                // Slot E, with the same steps on the _E fields.
                case 4:
                    try
                    {
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await this.DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        MediaFile fileE = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "SilverHRMS",
                            Name = "Expense.jpg",
                            CompressionQuality = 100
                        });

                        if (fileE == null)
                            return;

                        // The previous attached file for E is cleared before the limit check, so a
                        // rejected photo still leaves slot E without it.
                        if (this.AttachedFile_E != null)
                            this.AttachedFile_E = null;

                        string fileSizeE = this.GetFileSize(fileE.GetStream().Length);
                        if (fileSizeE.Contains("GB"))
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Comparison is against 5f after float.Parse. A value of exactly 5 passes,
                        // and anything larger is rejected.
                        if (fileSizeE.Contains("MB") && float.Parse(fileSizeE.Split(' ')[0]) > 5f)
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Same reset of the shared edit fields as every other case.
                        this.EditImageName = "";
                        this.EditImageExt = "";
                        this.EditAttachedImage = new byte[0];
                        this.AttachedImage_E = fileE;
                        this.ImgAttachment_E_Name.IsVisible = true;
                        this.ImgAttachment_E_Name.Text = Path.GetFileName(fileE.Path);
                        this.ImgAttachment_E_PlaceHolder.IsVisible = false;
                        this.ImgAttachment_E.IsVisible = true;
                        this.ImgAttachment_E.Source = ImageSource.FromStream(() => fileE.GetStream());
                    }
                    catch (Exception ex)
                    {
                        // Failures in slot E are swallowed here. The method then ends, because
                        // nothing follows the switch.
                        string message = ex.Message;
                    }
                    break;

                // Slot F is the last case and the highest accepted ExpenseType, with the same
                // steps on the _F fields.
                case 5:
                    try
                    {
                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await this.DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        MediaFile fileF = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Full,
                            Directory = "SilverHRMS",
                            Name = "Expense.jpg",
                            CompressionQuality = 100
                        });

                        if (fileF == null)
                            return;

                        // AttachedFile_F is cleared before validation, matching the ordering in
                        // the other slots.
                        if (this.AttachedFile_F != null)
                            this.AttachedFile_F = null;

                        string fileSizeF = this.GetFileSize(fileF.GetStream().Length);
                        if (fileSizeF.Contains("GB"))
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Same 5 MB rule: megabyte text above 5 shows the alert and returns before
                        // anything is stored for F.
                        if (fileSizeF.Contains("MB") && float.Parse(fileSizeF.Split(' ')[0]) > 5f)
                        {
                            await this.DisplayAlert(AppResources.LAlert, "Please upload image with size less than 5MB", "OK");
                            return;
                        }

                        // Clearing the shared edit fields happens only after both size checks
                        // pass, so a rejected photo leaves them as they were.
                        this.EditImageName = "";
                        this.EditImageExt = "";
                        this.EditAttachedImage = new byte[0];
                        this.AttachedImage_F = fileF;
                        this.ImgAttachment_F_Name.IsVisible = true;
                        this.ImgAttachment_F_Name.Text = Path.GetFileName(fileF.Path);
                        this.ImgAttachment_F_PlaceHolder.IsVisible = false;
                        this.ImgAttachment_F.IsVisible = true;
                        // Once this runs, slot F shows the new photo's name and preview in place
                        // of the placeholder.
                        this.ImgAttachment_F.Source = ImageSource.FromStream(() => fileF.GetStream());
                    }
                    catch (Exception ex)
                    {
                        // As in every case, the exception is caught and only kept in a local
                        // variable.
                        string message = ex.Message;
                    }
                    break;
            }
        }
    }
}
