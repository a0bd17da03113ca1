/*
 * Lets the user attach an image to one of four expense categories on the travel expense form,
 * either by taking a new photo or by picking one from the gallery. The method asks for a mode with
 * an action sheet, gets a MediaFile through the CrossMedia plugin, and then, for the category
 * given by ExpenseType, sets that category's preview image, copies the file's bytes into its byte
 * list, records its file name and shows its frame. Camera and gallery paths run the same four
 * category blocks and differ only in how the file is obtained. Cancelling, an unsupported device,
 * a null file or an ExpenseType outside 1 to 4 leave every field unchanged.
 */
using FFImageLoading.Transformations;
using HRMS.Controls;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// ExpenseType selects the target fields: 1 is conveyance, 2 lodging, 3 food and 4 other.
        /// Any other value still runs the camera or picker, but the resulting file is ignored.
        /// There is no try/catch, so exceptions from the plugin or from reading the file reach the
        /// awaiting caller.
        /// </summary>
        private async Task ab(int ExpenseType)
        {
            {
                // The result is the text of the tapped button, "Cancel" for the cancel button, or
                // null when the sheet is dismissed without a choice.
                var action = await DisplayActionSheet("Choose Mode", "Cancel", null, "Take photo", "From gallery");
                // Both checks are needed because a dismissed sheet gives null rather than
                // "Cancel".
                if (action != null && action != "Cancel")
                {
                    // This is a negative test, so "Take photo" and any other non-gallery text take
                    // the camera path.
                    if (action != "From gallery")
                    {
                        // When the device has no usable camera, the method simply ends and shows
                        // no message.
                        if (CrossMedia.Current.IsCameraAvailable &&
                            CrossMedia.Current.IsTakePhotoSupported)
                        {
                            // The plugin is initialized before every capture, so the capture call
                            // does not depend on any earlier setup.
                            await CrossMedia.Current.Initialize();
                            // The photo is also saved to the device album under this directory.
                            // The GUID gives each capture a distinct name, such as
                            // "File_<guid>.jpg", so repeated captures do not overwrite one
                            // another. The nested string.Format calls produce just that one
                            // string.
                            var options = new StoreCameraMediaOptions
                            {
                                SaveToAlbum = true,
                                Directory = "HRMSPhotoes",
                                Name = string.Format("{0}", String.Format("File_{0}.jpg", Guid.NewGuid().ToString())),
                                CompressionQuality = 50,
                                AllowCropping = true,
                                PhotoSize = PhotoSize.Medium
                            };
                            // The same value of 500 is requested for both height and width.
                            var size = 500;
                            options.DesiredHeight = size;
                            options.DesiredWidth = size;
                            // The result is null when the user backs out of the camera, and the
                            // null check below covers that case.
                            MediaFile file = await CrossMedia.Current.TakePhotoAsync(options);
                            if (file != null)
                            {
                                if (ExpenseType == 1)
                                {
                                    // Keeps only the part after the last '/'.
                                    // "/a/HRMSPhotoes/File_x.jpg" becomes "File_x.jpg". If the
                                    // path has no '/', LastIndexOf returns -1, so the substring
                                    // starts at 0 and the whole path is kept.
                                    string FileNameWithExtension = file.Path.Substring(file.Path.LastIndexOf("/") + 1);
                                    // The lambda opens a new stream each time the image source
                                    // loads. The preview therefore does not share the stream that
                                    // is read and disposed just below.
                                    ExpenseImageConveyanceView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = file.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    // The inner using closes the file stream once the copy is
                                    // done. ToArray and then ToList make a separate List<byte>
                                    // copy that stays valid after the MemoryStream is disposed.
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = file.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    // Assigning here replaces any image previously attached to
                                    // conveyance, so each category holds only the latest choice.
                                    ConveyanceByteArray = bytes;
                                    ConveyanceImageFileName = FileNameWithExtension;
                                    // The frame is made visible only after its source, bytes and
                                    // name are all set.
                                    ExpenseImagesConveyanceImageFrame.IsVisible = true;

                                }
                                else if (ExpenseType == 2)
                                {
                                    // Same steps as the conveyance block, but writing to the
                                    // lodging view, bytes, name and frame.
                                    string FileNameWithExtension = file.Path.Substring(file.Path.LastIndexOf("/") + 1);
                                    ExpenseImageLodgingView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = file.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = file.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    LodgingByteArray = bytes;
                                    LodgingImageFileName = FileNameWithExtension;
                                    ExpenseImagesLodgingImageFrame.IsVisible = true;
                                }
                                else if (ExpenseType == 3)
                                {
                                    // Same steps again, targeting the food fields.
                                    string FileNameWithExtension = file.Path.Substring(file.Path.LastIndexOf("/") + 1);
                                    ExpenseImageFoodView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = file.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = file.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    FoodByteArray = bytes;
                                    FoodImageFileName = FileNameWithExtension;
                                    ExpenseImagesFoodImageFrame.IsVisible = true;
                                }
                                else if (ExpenseType == 4)
                                {
                                    // Same steps again, targeting the "other" fields.
                                    string FileNameWithExtension = file.Path.Substring(file.Path.LastIndexOf("/") + 1);
                                    ExpenseImageOtherView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = file.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = file.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    OtherByteArray = bytes;
                                    OtherImageFileName = FileNameWithExtension;
                                    ExpenseImagesOtherImageFrame.IsVisible = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The gallery path checks only for pick support, not camera availability.
                        // If picking is unsupported, the method ends silently.
                        if (CrossMedia.Current.IsPickPhotoSupported)
                        {
                            await CrossMedia.Current.Initialize();
                            // No options are passed, so the compression, cropping, size and album
                            // settings used for camera captures do not apply to picked images.
                            MediaFile pickedFile = await CrossMedia.Current.PickPhotoAsync();

                            // A null result means the user left the picker without choosing an
                            // image.
                            if (pickedFile != null)
                            {
                                // From here on, the gallery path repeats the camera path's four
                                // category blocks unchanged, using pickedFile.
                                if (ExpenseType == 1)
                                {
                                    // The file name comes from the picked file's path with the
                                    // same last-'/' rule, so it reflects that path rather than a
                                    // generated GUID name.
                                    string FileNameWithExtension = pickedFile.Path.Substring(pickedFile.Path.LastIndexOf("/") + 1);
                                    ExpenseImageConveyanceView.Source = ImageSource.FromStream(() =>
                                   {
                                       // As in the camera path, each load of the preview reopens
                                       // pickedFile.
                                       var imageStream = pickedFile.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        // The whole picked file is read into memory. Because no
                                        // compression is applied, this list can be larger than a
                                        // camera capture's.
                                        using (var stream = pickedFile.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    // Overwrites any earlier conveyance attachment, whichever path
                                    // produced it.
                                    ConveyanceByteArray = bytes;
                                    ConveyanceImageFileName = FileNameWithExtension;
                                    ExpenseImagesConveyanceImageFrame.IsVisible = true;

                                }
                                else if (ExpenseType == 2)
                                {
                                    // Lodging block, identical to the conveyance block apart from
                                    // its target fields.
                                    string FileNameWithExtension = pickedFile.Path.Substring(pickedFile.Path.LastIndexOf("/") + 1);
                                    ExpenseImageLodgingView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = pickedFile.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = pickedFile.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    // Replaces the previous lodging bytes and name together, so
                                    // the two stay paired.
                                    LodgingByteArray = bytes;
                                    LodgingImageFileName = FileNameWithExtension;
                                    ExpenseImagesLodgingImageFrame.IsVisible = true;
                                }
                                else if (ExpenseType == 3)
                                {
                                    // Food block, identical apart from its target fields.
                                    string FileNameWithExtension = pickedFile.Path.Substring(pickedFile.Path.LastIndexOf("/") + 1);
                                    ExpenseImageFoodView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = pickedFile.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = pickedFile.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    // Replaces the previous food bytes and name together.
                                    FoodByteArray = bytes;
                                    FoodImageFileName = FileNameWithExtension;
                                    ExpenseImagesFoodImageFrame.IsVisible = true;
                                }
                                else if (ExpenseType == 4)
                                {
                                    // "Other" block, identical apart from its target fields.
                                    string FileNameWithExtension = pickedFile.Path.Substring(pickedFile.Path.LastIndexOf("/") + 1);
                                    ExpenseImageOtherView.Source = ImageSource.FromStream(() =>
                                   {
                                       var imageStream = pickedFile.GetStream();
                                       return imageStream;
                                   });
                                    List<byte> bytes;
                                    using (var memoryStream = new System.IO.MemoryStream())
                                    {
                                        using (var stream = pickedFile.GetStream())
                                        {
                                            stream.CopyTo(memoryStream);
                                        }
                                        bytes = memoryStream.ToArray().ToList();
                                    }
                                    // Replaces the previous "other" bytes and name together. For
                                    // ExpenseType values outside 1 to 4, none of these blocks run.
                                    OtherByteArray = bytes;
                                    OtherImageFileName = FileNameWithExtension;
                                    ExpenseImagesOtherImageFrame.IsVisible = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
