/*
 * Posts a personal-conveyance expense or an other-expense entry for the current travel expense
 * application, as the insert or update named by InsertOrUpdate for the given row ID. Both methods
 * read their section's form controls, pick at most one attachment, serialize the object to JSON
 * and post it. On a Flag-true reply they reload that section's list and the expense summary, clear
 * the form and reset the edit-attachment fields. EditAttachedImage, EditImageName and EditImageExt
 * are shared with the other section posts in this class.
 */
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using Newtonsoft.Json;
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
		public async Task OnAppendtravelModeExpense(string InsertOrUpdate, string travelModeExpenseID)
		{
			try
			{
				// The vehicle picker's selected text is looked up by Key in DicVehichleType, and
				// the matching Value is sent. The picker needs a selection: SelectedIndex -1 makes
				// the Items indexer throw, and First throws when no key matches. Neither is a
				// WebException.
				var pConveyance = new PersonalConveyance
				{
					OperationFlag = InsertOrUpdate,
					PTravelPersonalExpenseID = travelModeExpenseID,
					TravelApplicationID = AppFindObj.ApplicationID,
					Emp_Grade = AppFindObj.EmpGrade,
					TravelExpenseApplicationID = strExpenseId1,
					ExpenseDate = App.GetDate(DpckrExpense_E.Date),

					drpVehicleType = DicVehichleType.First(X => X.Key == PckVehicalType_E.Items[PckVehicalType_E.SelectedIndex]).Value,
					VehicleDistance = TxtDistance_E.Text.Trim(),
					OwnVehicleExpense = TxtAmount_E.Text.Trim(),
					PersonalConveyanceDetails = EditorDetails_E.Text.Trim()
				};
				// Precedence: a picked file wins over a picked image. With neither, the flag is N
				// and the name, extension and bytes are empty strings.
				if (AttachedFile_E == null && AttachedImage_E == null)
				{
					pConveyance.HasAttachmentFile = "N";
					pConveyance.AttachFileName = "";
					pConveyance.AttachFileExt = "";
					pConveyance.AttachmentFileBytes = "";
				}
				else if (AttachedFile_E != null)
				{
					pConveyance.HasAttachmentFile = "Y";
					var fileName = AttachedFile_E.FileName;
					// Splits at the last dot: "bill.scan.pdf" gives name "bill.scan" and extension
					// "pdf" without the dot. A name with no dot keeps the whole name and gets an
					// empty extension.
					var dot = fileName.LastIndexOf('.');
					pConveyance.AttachFileExt = dot >= 0 ? fileName.Substring(dot + 1) : "";
					pConveyance.AttachFileName = dot >= 0 ? fileName.Substring(0, dot) : fileName;
					pConveyance.AttachmentFileBytes = Convert.ToBase64String(AttachedFile_E.DataArray, 0, AttachedFile_E.DataArray.Length);
				}
				else if (AttachedImage_E != null)
				{
					pConveyance.HasAttachmentFile = "Y";
					// Path.GetExtension keeps the leading dot, so "IMG_1.jpg" gives ".jpg", unlike
					// the file branch above.
					pConveyance.AttachFileExt = System.IO.Path.GetExtension(AttachedImage_E.Path);
					pConveyance.AttachFileName = System.IO.Path.GetFileNameWithoutExtension(AttachedImage_E.Path);
					// The image stream is copied into memory so all its bytes can be
					// Base64-encoded.
					var stream = new System.IO.MemoryStream();
					AttachedImage_E.GetStream().CopyTo(stream);
					pConveyance.AttachmentFileBytes = Convert.ToBase64String(stream.ToArray(), 0, stream.ToArray().Length);
					stream.Dispose();
				}
				// A non-empty EditAttachedImage replaces whatever attachment was chosen above,
				// using EditImageName and EditImageExt as its name and extension.
				if (EditAttachedImage != null && EditAttachedImage.Length > 0)
				{
					pConveyance.HasAttachmentFile = "Y";
					pConveyance.AttachFileName = EditImageName;
					pConveyance.AttachFileExt = EditImageExt;
					pConveyance.AttachmentFileBytes = Convert.ToBase64String(EditAttachedImage, 0, EditAttachedImage.Length);
				}

				string sendDate = JsonConvert.SerializeObject(pConveyance);

				var RstRoot = await GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostPersonalConvayance, sendDate);
				if (RstRoot != null)
				{
					if (RstRoot.Flag)
					{
						HelperToast.ShortMessage(RstRoot.Message);
						// Order after success: the E list reloads, then the summary, then the form
						// is cleared and GrandLstE and its separator are hidden.
						await LoadingContentAsyncE();
						await getExpenseSummary();
						ClearEContent();
						if (GrandLstE.IsVisible)
						{
							GrandLstE.IsVisible = false;
							SeperatorE.IsVisible = false;
						}
						// An empty array makes the Length > 0 check false on the next post.
						EditAttachedImage = new byte[0];
						EditImageName = "";
						EditImageExt = "";
					}
					else
					{
						await DisplayAlert(AppResources.LMessage, RstRoot.Message, "OK");
					}
				}
				else
				{
					await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
				}
				RstRoot = null;
			}
			catch (System.Net.WebException ex)
			{
				if (ex != null)
				{
					await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
					await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
				}
				ex = null;
			}
		}

		public async Task OnAddOtherEntry(string InsertOrUpdate, string travelOtherExpenseID)
		{
			try
			{
				// TourOtherId comes from matching the selected text against the dictionary's
				// Values and sending that entry's Key. With no match, FirstOrDefault gives a
				// default pair, and its default Key is sent.
				var TO = new TravelOther
				{
					OperationFlag = InsertOrUpdate,
					PTourOtherExpenseID = travelOtherExpenseID,
					TravelApplicationID = AppFindObj.ApplicationID,
					TravelExpenseApplicationID = strExpenseId1,
					ExpenseDate = App.GetDate(DpckrExpense_F.Date),

					TourOtherId = DicOtherType_F.FirstOrDefault(X => X.Value == OtherType_F.Items[OtherType_F.SelectedIndex]).Key,
					TourOtherExpenseAmount = TxtExpenseAmount_F.Text.Trim(),
					TourOtherDetails = EditorDetails_F.Text.Trim()
				};
				if (AttachedFile_F == null && AttachedImage_F == null)
				{
					TO.HasAttachmentFile = "N";
					TO.AttachFileName = "";
					TO.AttachFileExt = "";
					TO.AttachmentFileBytes = "";
				}
				else if (AttachedFile_F != null)
				{
					TO.HasAttachmentFile = "Y";
					var fileName = AttachedFile_F.FileName;
					var dot = fileName.LastIndexOf('.');
					TO.AttachFileExt = dot >= 0 ? fileName.Substring(dot + 1) : "";
					TO.AttachFileName = dot >= 0 ? fileName.Substring(0, dot) : fileName;
					TO.AttachmentFileBytes = Convert.ToBase64String(AttachedFile_F.DataArray, 0, AttachedFile_F.DataArray.Length);
				}
				else if (AttachedImage_F != null)
				{
					TO.HasAttachmentFile = "Y";
					TO.AttachFileExt = System.IO.Path.GetExtension(AttachedImage_F.Path);
					TO.AttachFileName = System.IO.Path.GetFileNameWithoutExtension(AttachedImage_F.Path);
					var stream = new System.IO.MemoryStream();
					AttachedImage_F.GetStream().CopyTo(stream);
					TO.AttachmentFileBytes = Convert.ToBase64String(stream.ToArray(), 0, stream.ToArray().Length);
					stream.Dispose();
				}
				// Same override as in OnAppendtravelModeExpense: a non-empty EditAttachedImage
				// replaces the file or image picked above.
				if (EditAttachedImage != null && EditAttachedImage.Length > 0)
				{
					TO.HasAttachmentFile = "Y";
					TO.AttachFileName = EditImageName;
					TO.AttachFileExt = EditImageExt;
					TO.AttachmentFileBytes = Convert.ToBase64String(EditAttachedImage, 0, EditAttachedImage.Length);
				}
				string sendDate = JsonConvert.SerializeObject(TO);

				var RstRoot = await GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostTravelOther, sendDate);
				if (RstRoot != null)
				{
					if (RstRoot.Flag)
					{
						HelperToast.ShortMessage(RstRoot.Message);
						await LoadingContentAsyncF();
						await getExpenseSummary();
						ClearFContent();

						if (GrandLstF.IsVisible)
						{
							GrandLstF.IsVisible = false;
							SeperatorF.IsVisible = false;
						}
						// Reset only after a Flag-true reply. On failure the edit attachment
						// fields stay set.
						EditAttachedImage = new byte[0];
						EditImageName = "";
						EditImageExt = "";
					}
					else
					{
						await DisplayAlert(AppResources.LMessage, RstRoot.Message, "OK");
					}
				}
				else
				{
					await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
				}
				RstRoot = null;
			}
			catch (System.Net.WebException ex)
			{
				if (ex != null)
				{
					await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
					await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
				}
				ex = null;
			}
		}
	}
}
