/*
 * Shows the signed-in employee's profile from the locally stored record, split into three tabs:
 * personal details, leave balances and company assets. OnAppearing hides the main grid behind a
 * spinner, attaches one shared tap recognizer to the three tab strips, fills the personal and
 * leave lists through GetUserData, then reveals the grid. Tapping a tab restyles the strips and
 * toggles which list is visible, and the asset tab alone calls the web service. The spinner's
 * running state also serves as a busy flag that makes tab taps be ignored. The back button
 * replaces the app's main page with the side menu.
 */
using System;
using Xamarin.Forms;
using HRMS.MenuController;
using HRMS.TableAttributes;
using System.Threading.Tasks;
using Plugin.Media;
using System.Collections.Generic;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.ServiceLayer;
using HRMS.Controls;
using HRMS.Interface;

namespace HRMS
{
	public partial class MyProfile : ContentPage
	{
		public MyProfile ()
		{
			InitializeComponent ();
			// Sets the back-button text of pages pushed on top of this one to empty, so only the
			// arrow shows.
			NavigationPage.SetBackButtonTitle (this, "");

			ImgPersonal.Source = "tab1_sel.png";
		}

		protected override async void OnAppearing ()
		{
			base.OnAppearing ();

			// Being offline only triggers a warning; loading continues because GetUserData reads
			// local storage, not the network.
			if (!App.CheckInternetConnection())
			{
				HelperToast.LongMessage(AppResources.OffLineModeAlert);
			}

			MainGrid.IsVisible = false;
			actIndicator2.IsRunning = true;

			// A single recognizer instance serves all three strips; the handler tells them apart
			// by the sender's ClassId.
			TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer ();
			tapGestureRecognizer.Tapped += Stacktap_Tapped;

			stckTab1.GestureRecognizers.Add (tapGestureRecognizer);
			stckTab2.GestureRecognizers.Add (tapGestureRecognizer);
			stckTab3.GestureRecognizers.Add (tapGestureRecognizer);

			await GetUserData ();

			ImgPersonal.Source = "tab1_sel.png";

			// Clearing the selection as soon as it is made keeps rows from staying highlighted.
			ListPersonal.ItemSelected += (sender, e) => {
				((ListView)sender).SelectedItem = null;
			};

			ListAsset.ItemSelected += (sender, e) => {
				((ListView)sender).SelectedItem = null;
			};

			ListLeave.ItemSelected += (sender, e) => {
				((ListView)sender).SelectedItem = null;
			};

			ListLeave.IsEnabled = false;
			ListAsset.IsEnabled = false;
			ListPersonal.IsEnabled = false;

			MainGrid.IsVisible = true;
			actIndicator2.IsRunning = false;
		}

		private async void Stacktap_Tapped (object sender, EventArgs e)
		{
			// Taps are ignored while the spinner runs, which covers the initial load and an asset
			// fetch in progress.
			if (!actIndicator2.IsRunning) {
				// ClassId "Tab1" and "Tab2" select personal and leave; any other value is treated
				// as the asset tab.
				var data = (sender as StackLayout).ClassId; 

				if (data.Equals ("Tab1"))
				{
					// Restyling happens only when this tab is not already shown, so tapping the
					// active tab does nothing.
					if (!ListPersonal.IsVisible) {
						stckTab1.BackgroundColor = Color.White;
						ImgPersonal.Source = "tab1_sel.png";
						LblPersonal.TextColor = Color.FromHex ("f15a23");
						stckTab2.BackgroundColor = Color.FromHex ("f15a23");
						ImgLeave.Source = "tab2_nor.png";
						LblLeave.TextColor = Color.White;
						stckTab3.BackgroundColor = Color.FromHex ("f15a23");
						ImgAsset.Source = "tab3_nor.png";
						LblAsset.TextColor = Color.White;
						ListPersonal.IsVisible = true;
						ListLeave.IsVisible = false;
						GridAsset.IsVisible = false;
					}

				}
				else if (data.Equals ("Tab2")) {
					if (!ListLeave.IsVisible) {
						stckTab2.BackgroundColor = Color.White;
						ImgLeave.Source = "tab2_sel.png";
						LblLeave.TextColor = Color.FromHex ("f15a23");
						stckTab1.BackgroundColor = Color.FromHex ("f15a23");
						ImgPersonal.Source = "tab1_nor.png";
						LblPersonal.TextColor = Color.White;
						stckTab3.BackgroundColor = Color.FromHex ("f15a23");
						ImgAsset.Source = "tab3_nor.png";
						LblAsset.TextColor = Color.White;
						ListPersonal.IsVisible = false;
						ListLeave.IsVisible = true;
						GridAsset.IsVisible = false;
					}
				}
				else {
					if (!GridAsset.IsVisible) {
						stckTab3.BackgroundColor = Color.White;
						ImgAsset.Source = "tab3_sel.png";
						LblAsset.TextColor = Color.FromHex ("f15a23");
						// Assets are fetched every time the user switches to this tab; offline,
						// the grid is shown with whatever it already held.
						if (App.CheckInternetConnection ()) {
							actIndicator2.IsRunning = true;
							await CallWebServiceForUserAssets ();
							actIndicator2.IsRunning = false;
						} else {
							HelperToast.LongMessage (AppResources.OffLineModeAlert);
						}

						stckTab2.BackgroundColor = Color.FromHex ("f15a23");
						ImgLeave.Source = "tab2_nor.png";
						LblLeave.TextColor = Color.White;
						stckTab1.BackgroundColor = Color.FromHex ("f15a23");
						ImgPersonal.Source = "tab1_nor.png";
						LblPersonal.TextColor = Color.White;
						ListPersonal.IsVisible = false;
						ListLeave.IsVisible = false;
						GridAsset.IsVisible = true;
					}
				}

				
			}
		}

		async Task CallWebServiceForUserAssets ()
		{
			try
			{
				// The employee code goes in the query string and the response is deserialized into
				// RootobjectAssets.
				var result = await GetResponseFromWebService.GetResponse<RootobjectAssets>(ServiceURL.GetAssets + "?EmpCd=" + App.MyEmployeeId);
					
				if (result != null) {
					// Flag true shows the list and header, Flag false shows the no-record label
					// instead, and a null result only raises a server-error alert with visibility
					// left unchanged.
					if (result.Flag)
					{
						ListAsset.IsVisible = true;
						NoRecordFound.IsVisible = false;
						LstTitle.IsVisible = true;
						ListAsset.ItemsSource = result.SbCompanyAssets;
					}
					else
					{
						if (!result.Flag) {
							ListAsset.IsVisible = false;
							NoRecordFound.IsVisible = true;
							LstTitle.IsVisible = false;
						}
					}
				} else {
					await DisplayAlert (AppResources.LError, AppResources.LServerError, "OK");
				}
			}
			catch (System.Net.WebException ex)
			{
				// Only a WebException is caught here; it shows a not-responding alert and writes
				// the stack trace to Log.txt through the platform service.
				await
					DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
				await
					DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
			}
		}

		async Task GetUserData ()
		{
			try
			{
				List<StorageList> listOfStorageData = App.repoStorage.GetAllData();

				// The page is filled only when storage holds exactly one row; with zero or several
				// rows every label and list keeps its previous content.
				if (listOfStorageData.Count == 1) {
					//Employee Profile Image
					if(listOfStorageData [0].Photo != null)
						ImgUserProfile.Source = ImageSource.FromStream (( ) => new System.IO.MemoryStream (listOfStorageData [0].Photo));
					else
						ImgUserProfile.Source = "user_profile.png";

					//Employee Name
					if(!string.IsNullOrEmpty(listOfStorageData[0].EmpName))
						LblEmployeeName.Text = listOfStorageData [0].EmpName;
					else
						LblEmployeeName.Text = "No Name";

					//Employee Code
					if(!string.IsNullOrEmpty(listOfStorageData[0].EmpCode))
						LblEmployeeCode.Text = "EMPLOYEE CODE : " + listOfStorageData [0].EmpCode;
					else
						LblEmployeeCode.Text = "00000 - ";

					//Employee Designation
					if(!string.IsNullOrEmpty(listOfStorageData[0].Designation))
						LblEmployeeDesignation.Text = listOfStorageData [0].Designation;
					else
						LblEmployeeDesignation.Text = "Not Available";

					// Five empty rows are created first and then filled by index, so the list
					// reads Unit, Reporting To, HOD, Joining Date, Grade in index order.
					List<PersonalTabData> ptdlist = new List<PersonalTabData>();

					for (int i = 0; i < 5; i++)
					{
						var ptd = new PersonalTabData();
						ptdlist.Add(ptd);
					}

					ptdlist[0].Title = AppResources.LUnit;
					ptdlist[1].Title = AppResources.LReportingTo;
					ptdlist[2].Title = AppResources.LHOD;
					ptdlist[4].Title = AppResources.LGrade;
					ptdlist[3].Title = "JOINING DATE";

					ptdlist [3].Value = listOfStorageData [0].Join_Dt;
					ptdlist[0].Value = listOfStorageData[0].Unit;
					ptdlist[1].Value = listOfStorageData[0].ReportingTo;
					ptdlist[2].Value = listOfStorageData[0].HOD;
					ptdlist[4].Value = listOfStorageData[0].Grade;

					List<LeaveTabData> ltdlist = new List<LeaveTabData>();

					for (int i = 0; i < 4; i++)
					{
						var ltd = new LeaveTabData();
						ltdlist.Add(ltd);
					}

					// The grade is stored in app-wide state as a side effect of loading the
					// profile.
					App.EmployeeGrade = listOfStorageData[0].Grade;

					ltdlist[0].Title = AppResources.LCOFFBalance;
					ltdlist[1].Title = AppResources.LELBalance;
					ltdlist[2].Title = AppResources.LCLBalance;
					ltdlist[3].Title = "PL BALANCE";

					// A null or empty balance is shown as "0.00"; for example CLBalance "" becomes
					// "0.00" while "4.5" stays "4.5".
					if (string.IsNullOrEmpty(listOfStorageData[0].COFFBalance))
						ltdlist[0].Value = "0.00";
					else
						ltdlist[0].Value = listOfStorageData[0].COFFBalance;

					if (string.IsNullOrEmpty(listOfStorageData[0].SLBalance))
						ltdlist[1].Value = "0.00";
					else
						ltdlist[1].Value = listOfStorageData[0].SLBalance;

					if (string.IsNullOrEmpty(listOfStorageData[0].CLBalance))
						ltdlist[2].Value = "0.00";
					else
						ltdlist[2].Value = listOfStorageData[0].CLBalance;

					if (string.IsNullOrEmpty(listOfStorageData[0].PLBalance))
						ltdlist[3].Value = "0.00";
					else
						ltdlist[3].Value = listOfStorageData[0].PLBalance;
					

					ListPersonal.ItemsSource = ptdlist;
					ListLeave.ItemsSource = ltdlist;
				}
			}
			catch (System.Net.WebException ex)
			{
				await
					DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
				await
					DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
			}
		
		}

		/// <summary>
		/// Returning true consumes the back press, and instead of popping a page the app root
		/// becomes a new SideMenu.
		/// </summary>
		protected override bool OnBackButtonPressed(){
			Application.Current.MainPage = new SideMenu(false);
			return true;
		}

		/// <summary>
		/// Clamps an int into byte range before converting, so -5 gives 0, 300 gives 255 and 128
		/// gives 128, and Convert.ToByte never receives an out-of-range value.
		/// </summary>
		public static byte IntToByte(int i)
		{
			if (i < 0) return 0;
			if (i > 255) return 255;
			return System.Convert.ToByte(i);
		}
	}
}
