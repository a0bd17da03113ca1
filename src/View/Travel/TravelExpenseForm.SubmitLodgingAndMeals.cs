/*
 * Builds a lodging or meals expense row from the page's lodging (suffix C) and meals (suffix D)
 * controls, posts it as JSON, and handles the reply. The travel application in AppFindObj and the
 * expense id in strExpenseId1 supply the header fields, so callers must set strExpenseId1 first.
 * An optional attachment is added as base64 text. On success the page shows a toast, reloads the
 * matching list and the expense summary, clears the form and resets the shared EditAttachedImage,
 * EditImageName and EditImageExt. A server refusal, an empty reply or a WebException each produce
 * an alert, and a WebException also has its stack trace saved to Log.txt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using Plugin.Media;
using Plugin.Media.Abstractions;
using HRMS.Controls;
using FFImageLoading;
using FFImageLoading.Transformations;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// Sends one lodging row; the click handlers pass "I" with id "0" for a new row and "U"
        /// with the row's id for an edit.
        /// </summary>
        private async Task SubmitLodging(string InsertOrUpdate, string TravelLodgingExpenseId)
        {
                TravelLodging entObj = new TravelLodging();
                entObj.OperationFlag = InsertOrUpdate;
                entObj.PTravelLoadgingExpenseID = TravelLodgingExpenseId;
                // Header fields copied from the travel application (its id, date range and grade)
                // let the service relate this row to that application.
                entObj.TravelApplicationID = AppFindObj.ApplicationID;
                entObj.AppFromDate = AppFindObj.TravelFromDate;
                entObj.AppToDate = AppFindObj.TravelToDate;
                entObj.Emp_Grade = AppFindObj.EmpGrade;
                // Links the row to its expense application; the click handlers fetch this id
                // before the first insert when it is still empty.
                entObj.TravelExpenseApplicationID = strExpenseId1;
                
                // Dates go through App.GetDate so they reach the service in the app's string
                // format, and AppDt is the moment of submission.
                entObj.ExpenseDate = App.GetDate(DpckrExpense_C.Date);
                entObj.AppDt = App.GetDate(DateTime.Now);
                entObj.LodgingExpenseFromDate = App.GetDate(DPckrFromDate_C.Date);
                entObj.LodgingExpenseToDate = App.GetDate(DPckrToDate_C.Date);
                entObj.LodgingDays = TxtLodgingDays_C.Text;
                entObj.LodgingCityID = SelectedTravelCity.Value;
                // Trim assumes non-null text; the click handler refuses blank amount and details
                // before calling here.
                entObj.LodgingAmount = TxtExpenseAmount_C.Text.Trim();
                entObj.LodgingDetails = EditorDetails_C.Text.Trim();
                // Attachment precedence: a picked file wins over a captured image when both are
                // set, and with neither the row is sent with "N" and empty strings.
                if (AttachedFile_C == null && AttachedImage_C == null)
                {
                    entObj.HasAttachmentFile = "N";
                    entObj.AttachFileName = "";
                    entObj.AttachFileExt = "";
                    entObj.AttachmentFileBytes = "";
                }
                else if (AttachedFile_C != null)
                {
                    entObj.HasAttachmentFile = "Y";
                    // The file extension is sent without its leading dot, the name without its
                    // extension, and the whole DataArray is encoded as base64.
                    entObj.AttachFileExt = System.IO.Path.GetExtension(AttachedFile_C.FileName).TrimStart('.');
                    entObj.AttachFileName = System.IO.Path.GetFileNameWithoutExtension(AttachedFile_C.FileName);
                    entObj.AttachmentFileBytes = Convert.ToBase64String(AttachedFile_C.DataArray, 0, AttachedFile_C.DataArray.Length);                    
                }
                else if (AttachedImage_C != null)
                {
                    entObj.HasAttachmentFile = "Y";
                    entObj.AttachFileExt = System.IO.Path.GetExtension(AttachedImage_C.Path);
                    entObj.AttachFileName = System.IO.Path.GetFileNameWithoutExtension(AttachedImage_C.Path);

                    // The captured image is copied from its media stream into memory so that all
                    // of its bytes can be encoded in one call.
                    using (var memoryStream = new MemoryStream())
                    {
                        AttachedImage_C.GetStream().CopyTo(memoryStream);                        
                        entObj.AttachmentFileBytes = Convert.ToBase64String(memoryStream.ToArray(), 0, memoryStream.ToArray().Length);                        
                        memoryStream.Dispose();
                    }
                    
                }
                // A non-empty EditAttachedImage replaces whatever the chain above chose,
                // overwriting all four attachment fields.
                if (EditAttachedImage != null && EditAttachedImage.Length != 0)
                {
                    entObj.HasAttachmentFile = "Y";
                    entObj.AttachFileName = EditImageName;
                    entObj.AttachFileExt = EditImageExt;
                    entObj.AttachmentFileBytes = Convert.ToBase64String(EditAttachedImage, 0, EditAttachedImage.Length);
                }
                    string ent = JsonConvert.SerializeObject(entObj);

                    
                    //post url
                    RootObjectExpenseId myDeserializedClass = null;
                    
                    try
                    {
                        // Posts to PostTravelLodging and reads the reply as RootObjectExpenseId; a
                        // null reply counts as a server error.
                        myDeserializedClass = await GetResponseFromWebService.GetResponsePostData<RootObjectExpenseId>(ServiceURL.PostTravelLodging, ent);

                        if (myDeserializedClass != null)
                        {
                            if (myDeserializedClass.Flag)
                            {
                                HelperToast.ShortMessage(myDeserializedClass.Message);
                                // The lodging list and the summary are reloaded before the form is
                                // cleared, so both show the saved row.
                                await GetTravelLodgingExpense();
                                await getExpenseSummary();
                                ClearCContent();
                                // Hides the grand-total list and its separator after a change.
                                if (GrandLstC.IsVisible)
                                {
                                    GrandLstC.IsVisible = false;
                                    SeperatorC.IsVisible = false;
                                }
                                // Resets the edit attachment because SubmitMeals reads the same
                                // fields, and a later submission of either kind would otherwise
                                // resend it.
                                EditAttachedImage = new Byte[0];
                                EditImageName = "";
                                EditImageExt = "";
                            }
                            else
                            {
                                // With Flag false the server's message is shown and the form keeps
                                // its values for correction.
                                await DisplayAlert(AppResources.LMessage, myDeserializedClass.Message, "OK");
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                        }
                        myDeserializedClass = null;
                    }
                    catch (WebException ee)
                    {
                        if (ee != null)
                        {
                            await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                            await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ee.StackTrace);
                        }
                        ee = null;
                    }
        }

        /// <summary>
        /// Meals counterpart of SubmitLodging: same attachment and reply handling, but it posts to
        /// PostTravelMeal and reads RootObjectTravelForm.
        /// </summary>
        private async Task SubmitMeals(string InsertOrUpdate, string travelModeExpenseID)
        {
                TravelMeals entObj = new TravelMeals();
                entObj.OperationFlag = InsertOrUpdate;
                entObj.PTravelMealExpenseID = travelModeExpenseID;
                entObj.TravelExpenseApplicationID = strExpenseId1;
                entObj.TravelApplicationID = AppFindObj.ApplicationID;
                entObj.AppFromDt = AppFindObj.TravelFromDate;
                entObj.AppToDate = AppFindObj.TravelToDate;
                entObj.Emp_Grade = AppFindObj.EmpGrade;

                entObj.ExpenseDate = App.GetDate(DpckrExpense_D.Date);
                entObj.AppDt = App.GetDate(DateTime.Now);
                entObj.MealCityID = SelectedTravelCity.Value;
                // Any bill picker item containing "Yes" sends "1"; every other choice sends "0".
                if (PckrIsBill_D.Items[PckrIsBill_D.SelectedIndex].Contains("Yes"))
                {
                    entObj.drpMealsWithBill = "1";
                }
                else
                {
                    entObj.drpMealsWithBill = "0";
                }
                // The meals expense type is always sent empty.
                entObj.drpMealsExpenseType = "";
                entObj.MealsAmount = TxtExpenseAmount_D.Text.Trim();
                entObj.MealDetails = EditorDetails_D.Text.Trim();
                // Same precedence as for lodging: picked file, then captured image, else no
                // attachment.
                if (AttachedFile_D == null && AttachedImage_D == null)
                {
                    entObj.HasAttachmentFile = "N";
                    entObj.AttachFileName = "";
                    entObj.AttachFileExt = "";
                    entObj.AttachmentFileBytes = "";
                }
                else if (AttachedFile_D != null)
                {
                    entObj.HasAttachmentFile = "Y";
                    entObj.AttachFileExt = System.IO.Path.GetExtension(AttachedFile_D.FileName).TrimStart('.');
                    entObj.AttachFileName = System.IO.Path.GetFileNameWithoutExtension(AttachedFile_D.FileName);
                    entObj.AttachmentFileBytes = Convert.ToBase64String(AttachedFile_D.DataArray, 0, AttachedFile_D.DataArray.Length);
                }
                else if (AttachedImage_D != null)
                {
                    entObj.HasAttachmentFile = "Y";
                    entObj.AttachFileExt = System.IO.Path.GetExtension(AttachedImage_D.Path);
                    entObj.AttachFileName = System.IO.Path.GetFileNameWithoutExtension(AttachedImage_D.Path);

                    using (var memoryStream = new MemoryStream())
                    {
                        AttachedImage_D.GetStream().CopyTo(memoryStream);                        
                        entObj.AttachmentFileBytes = Convert.ToBase64String(memoryStream.ToArray(), 0, memoryStream.ToArray().Length);                        
                        memoryStream.Dispose();
                    }
                }
                // As in SubmitLodging, a non-empty edit attachment overrides the choice above.
                if (EditAttachedImage != null && EditAttachedImage.Length != 0)
                {
                    entObj.HasAttachmentFile = "Y";
                    entObj.AttachFileName = EditImageName;
                    entObj.AttachFileExt = EditImageExt;
                    entObj.AttachmentFileBytes = Convert.ToBase64String(EditAttachedImage, 0, EditAttachedImage.Length);
                }

                    string ent = JsonConvert.SerializeObject(entObj);

                    try
                    {
                        //post url
                        RootObjectTravelForm myDeserializedClass = await GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostTravelMeal, ent);
                        
                        // A null reply means no usable response and gets the generic server-error
                        // alert.
                        if (myDeserializedClass != null)
                        {
                            if (myDeserializedClass.Flag)
                            {
                                HelperToast.ShortMessage(myDeserializedClass.Message);
                                // Reloads the meals list and then the summary before the form is
                                // cleared.
                                await GetTravelMealExpense();
                                await getExpenseSummary();
                                ClearDContent();
                                if (GrandLstD.IsVisible)
                                {
                                    GrandLstD.IsVisible = false;
                                    SeperatorD.IsVisible = false;
                                }
                                // Clears the edit attachment shared with SubmitLodging.
                                EditAttachedImage = new Byte[0];
                                EditImageName = "";
                                EditImageExt = "";
                            }
                            else
                            {
                                await DisplayAlert(AppResources.LMessage, myDeserializedClass.Message, "OK");
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                        }
                        myDeserializedClass = null;
                    }
                    catch (WebException ee)
                    {
                        if (ee != null)
                        {
                            await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                            await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ee.StackTrace);
                        }
                        ee = null;
                    }
        }
    }
}
