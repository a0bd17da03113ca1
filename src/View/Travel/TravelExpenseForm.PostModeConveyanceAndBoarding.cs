/*
 * Posts travel-mode, local-conveyance and lodging expense rows for the current travel expense
 * application. OnSubmit, OnSubmitB and OnSubmitBoarding each fill a PostTravelMode from their own
 * section's controls plus the shared AppFindObj and strExpenseId1. Each attaches at most one file
 * or image, posts the JSON to its section's service URL, and on a Flag-true reply reloads that
 * section's list and the expense summary. The first two let a non-empty EditAttachedImage override
 * the picked attachment; the lodging post does not read EditAttachedImage when building its
 * request. Only WebException is caught, so errors from reading controls or parsing numbers reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using HRMS.ServiceLayer;
using HRMS.Controls;
using Newtonsoft.Json;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugin.Media.Abstractions;
using Plugin.Media;
using FFImageLoading;
using Plugin.Geolocator;
using System.Net.Http;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        async Task OnSubmit(object sender, EventArgs e, string InsertOrUpdate, string travelModeExpenseID)
        {
            try
            {
                // InsertOrUpdate goes out as OperationFlag, and travelModeExpenseID identifies the
                // row. The expense date and the current time both pass through App.GetDate.
                var postClaim = new PostTravelMode();
                postClaim.OperationFlag = InsertOrUpdate;
                postClaim.PTravelModeExpenseID = travelModeExpenseID;
                postClaim.TravelApplicationID = AppFindObj.ApplicationID;
                postClaim.Emp_Grade = AppFindObj.EmpGrade;
                postClaim.TravelExpenseApplicationID = strExpenseId1;
                postClaim.ExpenseDate = App.GetDate(DpckrTravelDate_A.Date);
                postClaim.AppDt = App.GetDate(DateTime.Now);
                postClaim.AppFromDate = AppFindObj.TravelFromDate;
                postClaim.AppToDate = AppFindObj.TravelToDate;
                // The two pickers are resolved in opposite directions. The travel-mode text is
                // matched to a Key of DicTravelMode and its Value is sent; the class text is
                // matched to a Value of DicTraveClass_A and its Key is sent. First throws when
                // nothing matches.
                postClaim.TravelTypeId = (DicTravelMode.First(X => X.Key == PckrTravelMode_A.Items[PckrTravelMode_A.SelectedIndex])).Value;
                postClaim.TravelClassID = (DicTraveClass_A.First(X => X.Value == pckrTravelClass_A.Items[pckrTravelClass_A.SelectedIndex])).Key;
                postClaim.TicketAmount = TxtAmount_A.Text.Trim();
                postClaim.Remarks = EditorDetails_A.Text.Trim();
                // With no file and no image, the flag is N and the strings are empty. Otherwise
                // the file is preferred over the image.
                if (AttachedFile_A == null && AttachedImage_A == null)
                {
                    postClaim.HasAttachmentFile = "N";
                    postClaim.AttachFileName = "";
                    postClaim.AttachFileExt = "";
                    postClaim.AttachmentFileBytes = "";
                }
                else if (AttachedFile_A != null)
                {
                    postClaim.HasAttachmentFile = "Y";
                    // TrimStart drops the dot, so "ticket.pdf" gives "pdf". The image branch below
                    // keeps the dot and gives ".jpg" for "IMG_1.jpg".
                    postClaim.AttachFileExt = Path.GetExtension(AttachedFile_A.FileName).TrimStart('.');
                    postClaim.AttachFileName = Path.GetFileNameWithoutExtension(AttachedFile_A.FileName);
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(AttachedFile_A.DataArray, 0, AttachedFile_A.DataArray.Length);
                }
                else if (AttachedImage_A != null)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileExt = Path.GetExtension(AttachedImage_A.Path);
                    postClaim.AttachFileName = Path.GetFileNameWithoutExtension(AttachedImage_A.Path);
                    // The picked image's stream is copied into a MemoryStream so the whole image
                    // can be Base64-encoded.
                    var stream = new MemoryStream();
                    AttachedImage_A.GetStream().CopyTo(stream);
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(stream.ToArray(), 0, stream.ToArray().Length);
                    stream.Dispose();
                }
                // A non-empty EditAttachedImage overrides either branch above, sending
                // EditImageName and EditImageExt as stored.
                if (EditAttachedImage != null && EditAttachedImage.Length != 0)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileName = EditImageName;
                    postClaim.AttachFileExt = EditImageExt;
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(EditAttachedImage, 0, EditAttachedImage.Length);
                }
                var json = JsonConvert.SerializeObject(postClaim);
                RootObjectTravelForm Result = await GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostTravelMode, json);
                if (Result != null)
                {
                    if (Result.Flag)
                    {
                        HelperToast.ShortMessage(Result.Message);
                        // After success, the travel-mode list and the summary reload before the
                        // form is cleared. The edit attachment fields are then emptied, so the
                        // check above is false on the next post.
                        await GetTravelModeExpense();
                        await getExpenseSummary();
                        ClearAContent();
                        if (GrandLstA.IsVisible)
                        {
                            GrandLstA.IsVisible = false;
                            SeperatorA.IsVisible = false;
                        }
                        EditAttachedImage = new byte[] { };
                        EditImageName = "";
                        EditImageExt = "";
                    }
                    else
                        await DisplayAlert(AppResources.LMessage, Result.Message, "OK");
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
            }
            catch (WebException ex)
            {
                if (ex != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Same flow as OnSubmit for the local-conveyance section, except the travel type is fixed
        /// to "LC" and the post goes to PostLocalConveyance.
        /// </summary>
        async Task OnSubmitB(object sender, EventArgs e, string InsertOrUpdate, string travelModeExpenseID)
        {
            try
            {
                var postClaim = new PostTravelMode();
                postClaim.OperationFlag = InsertOrUpdate;
                postClaim.PTravelModeExpenseID = travelModeExpenseID;
                postClaim.TravelApplicationID = AppFindObj.ApplicationID;
                postClaim.Emp_Grade = AppFindObj.EmpGrade;
                postClaim.TravelExpenseApplicationID = strExpenseId1;
                postClaim.ExpenseDate = App.GetDate(DpckrTravelDate_B.Date);
                postClaim.AppDt = App.GetDate(DateTime.Now);
                postClaim.AppFromDate = AppFindObj.TravelFromDate;
                postClaim.AppToDate = AppFindObj.TravelToDate;
                postClaim.TravelTypeId = "LC";
                // FirstOrDefault means a class text with no matching Value sends the default
                // pair's Key instead of throwing. The picker still needs a selection, since
                // SelectedIndex -1 makes the Items indexer throw.
                postClaim.TravelClassID = (DicTraveClass_B.FirstOrDefault(X => X.Value == pckrTravelClass_B.Items[pckrTravelClass_B.SelectedIndex])).Key;
                postClaim.TicketAmount = TxtAmount_B.Text.Trim();
                postClaim.Remarks = EditorDetails_B.Text.Trim();
                if (AttachedFile_B == null && AttachedImage_B == null)
                {
                    postClaim.HasAttachmentFile = "N";
                    postClaim.AttachFileName = "";
                    postClaim.AttachFileExt = "";
                    postClaim.AttachmentFileBytes = "";
                }
                else if (AttachedFile_B != null)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileExt = Path.GetExtension(AttachedFile_B.FileName).TrimStart('.');
                    postClaim.AttachFileName = Path.GetFileNameWithoutExtension(AttachedFile_B.FileName);
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(AttachedFile_B.DataArray, 0, AttachedFile_B.DataArray.Length);
                }
                else if (AttachedImage_B != null)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileExt = Path.GetExtension(AttachedImage_B.Path);
                    postClaim.AttachFileName = Path.GetFileNameWithoutExtension(AttachedImage_B.Path);
                    var stream = new MemoryStream();
                    AttachedImage_B.GetStream().CopyTo(stream);
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(stream.ToArray(), 0, stream.ToArray().Length);
                    stream.Dispose();
                }
                if (EditAttachedImage != null && EditAttachedImage.Length != 0)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileName = EditImageName;
                    postClaim.AttachFileExt = EditImageExt;
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(EditAttachedImage, 0, EditAttachedImage.Length);
                }
                var json = JsonConvert.SerializeObject(postClaim);
                RootObjectTravelForm Result = await GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostLocalConveyance, json);
                if (Result != null)
                {
                    if (Result.Flag)
                    {
                        HelperToast.ShortMessage(Result.Message);
                        // On success this section's list reloads through
                        // GetLocalConvayanceExpense, followed by the shared summary.
                        await GetLocalConvayanceExpense();
                        await getExpenseSummary();
                        ClearBContent();
                        if (GrandLstB.IsVisible)
                        {
                            GrandLstB.IsVisible = false;
                            SeperatorB.IsVisible = false;
                        }
                        EditAttachedImage = new byte[] { };
                        EditImageName = "";
                        EditImageExt = "";
                    }
                    else
                        await DisplayAlert(AppResources.LMessage, Result.Message, "OK");
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
            }
            catch (WebException ex)
            {
                if (ex != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Posts a lodging row in the same PostTravelMode type, with TravelLodgingExpenseId in the
        /// PTravelModeExpenseID field. It sets no ticket, class or type fields and sends a day
        /// count and GradeAmount instead.
        /// </summary>
        async Task OnSubmitBoarding(object sender, EventArgs e, string InsertOrUpdate, string TravelLodgingExpenseId)
        {
            try
            {

                var postClaim = new PostTravelMode();
                postClaim.OperationFlag = InsertOrUpdate;
                postClaim.PTravelModeExpenseID = TravelLodgingExpenseId;
                postClaim.TravelApplicationID = AppFindObj.ApplicationID;
                postClaim.Emp_Grade = AppFindObj.EmpGrade;
                postClaim.TravelExpenseApplicationID = strExpenseId1;
                postClaim.AppDt = App.GetDate(DateTime.Now);
                // The day count includes both ends: from day 10 to day 12 of the same month gives
                // 2 + 1 = 3, and equal dates give 1. The int cast drops any fractional day.
                int days = (int)(DtTodateL.Date - DtFromDateL.Date).TotalDays + 1;
                // The custom format "yyy" prints at least three year digits, so a four-digit year
                // comes out in full, as it would with yyyy.
                postClaim.ExpenseDate = DtFromDateL.Date.ToString("dd/MM/yyy");
                postClaim.AppFromDate = AppFindObj.TravelFromDate;
                postClaim.AppToDate = AppFindObj.TravelToDate;
                postClaim.NoOfDays = days;
                // Convert.ToDecimal parses with the current culture. Text it cannot parse throws
                // FormatException, which the WebException handler does not catch.
                postClaim.GradeAmount = Convert.ToDecimal(TxtGradeA.Text.Trim());
                postClaim.Remarks = EditorDetailsBoarding.Text.Trim();
                // Same file-over-image precedence as OnSubmit, but no EditAttachedImage override
                // follows.
                if (AttachedFileBoarding == null && AttachedImageBoarding == null)
                {
                    postClaim.HasAttachmentFile = "N";
                    postClaim.AttachFileName = "";
                    postClaim.AttachFileExt = "";
                    postClaim.AttachmentFileBytes = "";
                }
                else if (AttachedFileBoarding != null)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileExt = Path.GetExtension(AttachedFileBoarding.FileName).TrimStart('.');
                    postClaim.AttachFileName = Path.GetFileNameWithoutExtension(AttachedFileBoarding.FileName);
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(AttachedFileBoarding.DataArray, 0, AttachedFileBoarding.DataArray.Length);
                }
                else if (AttachedImageBoarding != null)
                {
                    postClaim.HasAttachmentFile = "Y";
                    postClaim.AttachFileExt = Path.GetExtension(AttachedImageBoarding.Path);
                    postClaim.AttachFileName = Path.GetFileNameWithoutExtension(AttachedImageBoarding.Path);
                    var stream = new MemoryStream();
                    AttachedImageBoarding.GetStream().CopyTo(stream);
                    postClaim.AttachmentFileBytes = Convert.ToBase64String(stream.ToArray(), 0, stream.ToArray().Length);
                    stream.Dispose();
                }
                var json = JsonConvert.SerializeObject(postClaim);
                // The edit name and extension are cleared before the post, whatever its result.
                // EditAttachedImage is reset only after a Flag-true reply.
                EditImageName = "";
                EditImageExt = "";
                // The reply is read as RootObjectExpenseId rather than RootObjectTravelForm; only
                // its Flag and Message are used here.
                RootObjectExpenseId Result = await GetResponseFromWebService.GetResponsePostData<RootObjectExpenseId>(ServiceURL.PostTravelLodging, json);
                if (Result != null)
                {
                    if (Result.Flag)
                    {
                        HelperToast.ShortMessage(Result.Message);
                        await GetTravelLodgingExpense();
                        await getExpenseSummary();
                        // postBoardingLoop runs only after the lodging list and the summary have
                        // reloaded.
                        await postBoardingLoop();
                        if (Grandlodging.IsVisible)
                        {
                            Grandlodging.IsVisible = false;
                            Seperatorlodging.IsVisible = false;
                        }
                        EditAttachedImage = new byte[] { };
                    }
                    else
                        await DisplayAlert(AppResources.LMessage, Result.Message, "OK");
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
            }
            catch (WebException ex)
            {
                if (ex != null)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }
    }
}
