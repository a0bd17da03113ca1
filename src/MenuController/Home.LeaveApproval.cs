/*
 * Sends leave approval decisions from the Home page and handles leaving the app from it.
 * ApproveButton_Click and RejectButton_Click copy into tempobj the leave item whose Approve_tapid
 * or Reject_tapid equals the button's ClassId, then post status A or R while the activity
 * indicator runs. FunctionToGetLeaveStatus posts tempobj's items for application LA and reloads
 * the LA data after a Flag-true reply. OnDisappearing asks for confirmation before closing.
 */
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Xamarin.Forms;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;
using Rg.Plugins.Popup.Extensions;

namespace HRMS.MenuController
{
	public partial class Home : ContentPage
	{
		private async Task FunctionToGetLeaveStatus(string Status)
		{
			try
			{
				// Each item is cut down to SeqNo, Application, TapId and the two tap IDs. The
				// other lists are sent as null, so the post carries only leave items.
				string postData = Newtonsoft.Json.JsonConvert.SerializeObject(new ApplicationPostData
				{
					UserId = App.MyEmployeeId,
					EmpCd = App.MyEmployeeId,
					Status = Status,
					Application = "LA",
					LeaveLst = Enumerable.Select(tempobj, (LeaveLst s) => new LeaveLst
					{
						SeqNo = s.SeqNo,
						Application = s.Application,
						TapId = s.TapId,
						Approve_tapid = s.Approve_tapid,
						Reject_tapid = s.Reject_tapid
					}).ToList(),
					LCEGLst = null,
					MissPunchLst = null,
					OnDutyLst = null,
					COFFLst = null
				});
				RootObject response = await GetResponseFromWebService.GetResponsePostData<RootObject>(ServiceURL.PostApproveApplication, postData);
				if (response != null)
				{
					if (response.Flag)
					{
						HelperToast.LongMessage(response.Message);
						// The reload needs a connection. Without one, the success toast has
						// already shown and an alert takes the place of the refresh.
						if (App.CheckInternetConnection())
						{
							await CallGetServiceForGetApplicationData("LA");
						}
						else
						{
							await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
						}
					}
					else
					{
						await DisplayAlert(AppResources.LMessage, response.Message, "OK");
					}
				}
				else
				{
					await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
				await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
			}
		}

		private async void ApproveButton_Click(object sender, EventArgs e)
		{
			// sender must be a Button. Its ClassId is matched against the "A" + i ids built in
			// GetRecievedData. An empty ClassId leaves tempobj as the previous click left it.
			Button Btn = sender as Button;
			string ApprovedTapId = Btn.ClassId;
			if (!string.IsNullOrEmpty(ApprovedTapId))
			{
				tempobj = objLstLeaveLst.Where((LeaveLst s) => s.Approve_tapid == ApprovedTapId).ToList();
			}
			if (App.CheckInternetConnection())
			{
				actIndicatorForLeaveStatus.IsRunning = true;
				await FunctionForPostData("A");
				actIndicatorForLeaveStatus.IsRunning = false;
			}
			else
			{
				await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
			}
		}

		/// <summary>
		/// Same flow as ApproveButton_Click, but it matches Reject_tapid and posts status R.
		/// </summary>
		private async void RejectButton_Click(object sender, EventArgs e)
		{
			Button Btn = sender as Button;
			string RejectedTapId = Btn.ClassId;
			if (!string.IsNullOrEmpty(RejectedTapId))
			{
				tempobj = objLstLeaveLst.Where((LeaveLst s) => s.Reject_tapid == RejectedTapId).ToList();
			}
			if (App.CheckInternetConnection())
			{
				actIndicatorForLeaveStatus.IsRunning = true;
				await FunctionForPostData("R");
				actIndicatorForLeaveStatus.IsRunning = false;
			}
			else
			{
				await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
			}
		}

		/// <summary>
		/// The prompt appears only when Home is the top of its navigation stack and its Parent is
		/// the Detail of the MasterDetailPage main page. Answering No leaves everything as it is.
		/// </summary>
		protected override async void OnDisappearing()
		{
			// Asked only when the app itself is left, not when another page takes Home's place.
			if (Navigation.NavigationStack.LastOrDefault() == this && (Application.Current.MainPage as MasterDetailPage)?.Detail == Parent
				&& await DisplayAlert(AppResources.LApplicationName, AppResources.LExitApp, AppResources.LYes, AppResources.LNo))
			{
				// On Android the platform ICloseApp service closes the app. On every platform,
				// _canClose is then cleared and OnBackButtonPressed is called.
				if (Device.OS == TargetPlatform.Android)
				{
					DependencyService.Get<ICloseApp>().CloseApp();
				}
				_canClose = false;
				OnBackButtonPressed();
			}
		}
	}
}
