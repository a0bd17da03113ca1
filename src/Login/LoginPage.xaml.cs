/*
 * Signs an employee in through a web service and prepares local SQLite storage before handing over
 * to the main menu. The login button, the password entry's completion and the update-device button
 * each validate the fields, check connectivity, run the activity indicator and call one of two
 * credential endpoints, sending the username, the URL-encoded password and the device id. When the
 * response's Flag is true, the repositories held as static fields on SideMenu are built and their
 * tables created, the profile is fetched and copied into static App values, and it is saved
 * through App.repoStorage. The main page becomes a SideMenu only when that save reports more than
 * zero rows; otherwise an alert is shown and the user stays on this page.
 */
using HRMS.CustomControl;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Interface;

namespace HRMS.Login
{
    /// <summary>
    /// This Login Page is used to Sign in the user
    /// </summary>
    public partial class LoginPage : KeyboardResizingAwareContentPage
    {
        
        /// <summary>
        /// Filled by CallWebServiceForUserProfile from the first profile record, then handed to
        /// App.repoStorage.Save.
        /// </summary>
        private HRMS.ServiceLayer.ServiceClasses.Profile objProfile;
        /// <summary>
        /// Starts empty and is set to the profile's employee code after a successful profile fetch.
        /// </summary>
        public string empCode = "";
        /// <summary>
        /// Holds the value returned by App.repoStorage.Save; both credential paths read it after
        /// the profile call to decide whether to navigate. It starts at 0, so if the profile step
        /// fails before any save, the user gets the SQLite error alert instead of the menu.
        /// </summary>
        private int TotalInsertedData;
        
        /// <summary>
        /// Encoded once, when the page is constructed, from App.DeviceId as it is at that moment;
        /// it is appended as the DeviceId parameter of both credential URLs.
        /// </summary>
        string Encode_DeviceID = WebUtility.UrlEncode(App.DeviceId);

        public LoginPage()
        {
            InitializeComponent();
            // Gives an empty back-button title to pages pushed from here, such as the
            // forgot-password page.
            NavigationPage.SetBackButtonTitle(this, "");

            // A Label has no click event, so a tap recognizer routes taps on the forgot-password
            // label to ForgotPasswordClick_Tapped.
            TapGestureRecognizer TapGestureRec = new TapGestureRecognizer();
            TapGestureRec.Tapped += ForgotPasswordClick_Tapped;
            LblForgotPassword.GestureRecognizers.Add(TapGestureRec);
            
            // The version comes from the platform implementation registered with
            // DependencyService; for example, a version of 1.2 is shown as "App Version : V1.2".
            IGetAppVersion iGetVersion = DependencyService.Get<IGetAppVersion>();
            lblVersion.Text = "App Version : V" + iGetVersion.GetMyAppVersion();
        }
        
        /// <summary>
        /// This method used to create the storage table
        /// </summary>
        protected override void OnAppearing()
        {
            // Runs on every appearance so the storage table exists before Save is called later in
            // the login flow.
            App.repoStorage.CreateStorageTable();
            // Paired with the removal in OnDisappearing so the handler is attached once per
            // visible period; without the removal, each return to this page would add another
            // handler, and a single completion would start several logins.
            TxtPassword.EntryCompleted += TxtPassword_Completed;
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            TxtPassword.EntryCompleted -= TxtPassword_Completed;
        }
        /// <summary>
        /// this method handles the validations of the username and password
        /// </summary>
        private void CheckUsernamePasswordData()
        {
            // Both fields empty gives one combined message rather than two separate ones. The
            // return exits only this method and the caller carries on, but both service methods
            // skip the request when either field is empty, so empty input ends with just this
            // alert.
            if (string.IsNullOrEmpty(TxtUsername.Text) && string.IsNullOrEmpty(TxtPassword.Text))
            {
                DisplayAlert(AppResources.LMessage, AppResources.VUsernamePassword, "OK");
                return;
            }
            else if (string.IsNullOrEmpty(TxtUsername.Text))
            {
                DisplayAlert(AppResources.LMessage, AppResources.VUsername, "OK");
                return;
            }
            else if (string.IsNullOrEmpty(TxtPassword.Text))
            {
                DisplayAlert(AppResources.LMessage, AppResources.VPassword, "OK");
                return;
            }
        }

        private async Task CallWebServiceForLogin()
         {
            // The same guard as in the validation: if either field is empty, the method does
            // nothing.
            if (!string.IsNullOrEmpty(TxtUsername.Text) && !string.IsNullOrEmpty(TxtPassword.Text))
            {
                try
                {
                    // The password is URL-encoded so that characters such as & or = cannot split
                    // the query string; for example, "a&b" is sent as "a%26b".
                    string EncodedPassword = System.Net.WebUtility.UrlEncode(TxtPassword.Text);
                    // The response is deserialized into UserLogin_check_Up; a null result is
                    // treated as a server error below.
                    var userData = await GetResponseFromWebService.GetResponse<UserLogin_check_Up>(ServiceURL.LoginUri_Check_Username_Password + "UserName=" + TxtUsername.Text + "&Password=" + EncodedPassword + "&DeviceId=" + Encode_DeviceID);
                    if (userData != null)
                {
                    // A true Flag means the credentials were accepted; a false Flag carries the
                    // server's message, which is shown as it is.
                    if (userData.Flag)
                    {
                        // Connectivity is checked again before the profile request; if the device
                        // is offline by now, the internet alert is shown and nothing is created or
                        // saved.
                        if (App.CheckInternetConnection())
                        {
                                // Repositories and tables are set up before the profile is saved
                                // and before SideMenu replaces the main page.
                                InitalizeCreateTable();
                                List<StorageList> storageData = App.repoStorage.GetAllData();
                            // Sets TotalInsertedData as a side effect when the profile is saved;
                            // it does not return a value.
                            await CallWebServiceForUserProfile(userData.Emp_Cd);
                            // For example, Save returning 1 leads to the menu, while 0 leads to
                            // the SQLite error alert below.
                            if (TotalInsertedData > 0)
                            {
                                App.IsLoginSuccessfull = true;
                                // Replacing MainPage, rather than pushing a page, takes the login
                                // page out of navigation, so Back cannot return here.
                                Application.Current.MainPage = new SideMenu(false);
                            }
                            else
                            {
                                await DisplayAlert(AppResources.LMessage, AppResources.LSqliteConnectionError, "OK");
                            }
                        }
                        else
                        {
                            await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                        }
                    }
                        else if (!userData.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, userData.Message, "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                catch (WebException ex)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
		}
            }
        }

        /// <summary>
        /// Follows the same steps as CallWebServiceForLogin but calls the device-update endpoint
        /// and reads a Userlogin_Updatedevice response; on success, the same table setup, profile
        /// fetch, save check and navigation follow.
        /// </summary>
        private async Task CallWebServiceForUpdateDeviceID()
        {
            if (!string.IsNullOrEmpty(TxtUsername.Text) && !string.IsNullOrEmpty(TxtPassword.Text))
            {
                try
                {
                    
                    string EncodedPassword = System.Net.WebUtility.UrlEncode(TxtPassword.Text);
                    var userData = await GetResponseFromWebService.GetResponse<Userlogin_Updatedevice>(ServiceURL.LoginUri_Update_DeviceId + "UserName=" + TxtUsername.Text + "&Password=" + EncodedPassword + "&DeviceId=" + Encode_DeviceID);
                    if (userData != null)
                    {
                        if (userData.Flag)
                        {
                            if (App.CheckInternetConnection())
                            {
                                InitalizeCreateTable();
                                List<StorageList> storageData = App.repoStorage.GetAllData();
                                await CallWebServiceForUserProfile(userData.Emp_Cd);
                                if (TotalInsertedData > 0)
                                {
                                    App.IsLoginSuccessfull = true;
                                    Application.Current.MainPage = new SideMenu(false);
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.LMessage, AppResources.LSqliteConnectionError, "OK");
                                }
                            }
                            else
                            {
                                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                            }
                        }
                        else if (!userData.Flag)
                        {
                            await DisplayAlert(AppResources.LMessage, userData.Message, "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                    }
                }
                catch (WebException ex)
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// this method used to parse json and sent data to web services
        /// </summary>
        /// <param name="EmpCode"></param>
        private async Task CallWebServiceForUserProfile(string EmpCode)
         {
            try
            {
          // The profile is requested by the Emp_Cd value from the credential response, passed as
          // UserId.
          var profileData = await GetResponseFromWebService.GetResponse<Profile_RootObject>(ServiceURL.UserProfile + "UserId="+ EmpCode);
                if (profileData != null)
                {
                    if (profileData.Flag)
                    {
                        #region Save values to local variables
                        objProfile = new HRMS.ServiceLayer.ServiceClasses.Profile();
                        // Only the first record of PrInfoList is used. A null text field becomes
                        // an empty string; for example, a null BranchCd is stored as "".
                        objProfile.BranchCd = profileData.PrInfoList[0].BranchCd != null ? profileData.PrInfoList[0].BranchCd : string.Empty;
                        objProfile.CLBalance = profileData.PrInfoList[0].CLBalance != null ? profileData.PrInfoList[0].CLBalance : string.Empty;
                        objProfile.COFFBalance = profileData.PrInfoList[0].COFFBalance != null ? profileData.PrInfoList[0].COFFBalance : string.Empty;
                        objProfile.Designation = profileData.PrInfoList[0].Designation != null ? profileData.PrInfoList[0].Designation : string.Empty;
                        objProfile.SLBalance = profileData.PrInfoList[0].SLBalance != null ? profileData.PrInfoList[0].SLBalance : string.Empty;
                        objProfile.EmpCode = profileData.PrInfoList[0].EmpCode != null ? profileData.PrInfoList[0].EmpCode : string.Empty;
                        // Copies the code into the public empCode field as well.
                        empCode = objProfile.EmpCode;
                        objProfile.EmpName = profileData.PrInfoList[0].EmpName != null ? profileData.PrInfoList[0].EmpName : string.Empty;
                        objProfile.Grade = profileData.PrInfoList[0].Grade != null ? profileData.PrInfoList[0].Grade : string.Empty;
                        objProfile.HOD = profileData.PrInfoList[0].HOD != null ? profileData.PrInfoList[0].HOD : string.Empty;
                        objProfile.PLBalance = profileData.PrInfoList[0].PLBalance != null ? profileData.PrInfoList[0].PLBalance : string.Empty;
                        objProfile.LocCd = profileData.PrInfoList[0].LocCd != null ? profileData.PrInfoList[0].LocCd : string.Empty;
                        objProfile.ReportingTo = profileData.PrInfoList[0].ReportingTo != null ? profileData.PrInfoList[0].ReportingTo : string.Empty;
                        objProfile.Unit = profileData.PrInfoList[0].Unit != null ? profileData.PrInfoList[0].Unit : string.Empty;
                        // Photo and the state and country fields stay null when missing, because
                        // both branches of these ternaries yield null, unlike the text fields
                        // above.
                        objProfile.Photo = profileData.PrInfoList[0].Photo != null ? profileData.PrInfoList[0].Photo : null;
                        objProfile.Join_Dt = profileData.PrInfoList[0].Join_Dt != null ? profileData.PrInfoList[0].Join_Dt : string.Empty;
                        // RoleID is copied directly, with no null handling.
                        objProfile.RoleID = profileData.PrInfoList[0].RoleID;
                        objProfile.StateCd = profileData.PrInfoList[0].StateCd != null ? profileData.PrInfoList[0].StateCd : null;
                        objProfile.StateName = profileData.PrInfoList[0].StateName != null ? profileData.PrInfoList[0].StateName : null;
                        objProfile.CountryCd = profileData.PrInfoList[0].CountryCd != null ? profileData.PrInfoList[0].CountryCd : null;
                        objProfile.CountryName = profileData.PrInfoList[0].CountryName != null ? profileData.PrInfoList[0].CountryName : null;
                        // Stores the raw App.DeviceId, not the URL-encoded form used in the
                        // request URLs; NewDeviceId is always set to "N" here.
                        objProfile.DeviceId = App.DeviceId;
                        objProfile.NewDeviceId = "N";
                        #endregion

                        #region static variables
                        // These static App values are what the rest of the app reads after login.
                        App.MyEmployeeId     = objProfile.EmpCode;
                        // An empty balance becomes "0.00"; for example, a CLBalance of "" becomes
                        // "0.00", while "3.5" stays "3.5". The null case was already turned into
                        // an empty string above.
                        App.CLBalance        = string.IsNullOrEmpty(objProfile.CLBalance) ? "0.00" : objProfile.CLBalance;
                        App.PLBalance        = string.IsNullOrEmpty(objProfile.PLBalance) ? "0.00" : objProfile.PLBalance;
                        App.COFFBalance      = string.IsNullOrEmpty(objProfile.COFFBalance) ? "0.00" : objProfile.COFFBalance;
                        App.SLBalance        = string.IsNullOrEmpty(objProfile.SLBalance) ? "0.00" : objProfile.SLBalance;
                        App.Designation      = objProfile.Designation;
                        App.Join_Dt          = objProfile.Join_Dt;
                        // Takes the role directly from the response record, the same value as
                        // objProfile.RoleID.
                        App.Role_Id          = profileData.PrInfoList[0].RoleID;
                        #endregion

                        // Saved after the static values are set; the returned count is what the
                        // caller checks before navigating.
                        TotalInsertedData = App.repoStorage.Save(objProfile);

                    }
                    else if (!profileData.Flag)
                    {
                        // With a false Flag, the server's message is shown and TotalInsertedData
                        // is not changed.
                        await DisplayAlert(AppResources.LMessage, profileData.Message, "OK");
                    }
                }
                else
                {
                    // A null profile response is treated as a server error.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }


                }
                catch (WebException ex)
            {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
                }
        }

        #region Tables
        /// <summary>
        /// This method is used to delete the table
        /// </summary>

        private void DeleteTables()
        {
            // Drops the table of each repository held on SideMenu, so InitalizeCreateTable must
            // have assigned them first. The storage table is dropped and recreated at once so
            // App.repoStorage still has a table. The last four repositories are given CreateTable
            // instead of being dropped.
            SideMenu.repoCoff.DropTable();
            SideMenu.repoOd.DropTable();
            SideMenu.repoLeave.DropTable();
            SideMenu.repoMissPunch.DropTable();
            SideMenu.repoLateEarly.DropTable();
            SideMenu.repoTravelApp.DropTable();
            SideMenu.repoTravelFind.DropTable();
            SideMenu.repoTravelMode.DropTable();
            SideMenu.repoLocalConvayance.DropTable();
            SideMenu.repoLodgingExpense.DropTable();
            SideMenu.repoMealExpense.DropTable();
            SideMenu.repoPersonalExpense.DropTable();
            SideMenu.repoOtherExpense.DropTable();
            SideMenu.repoTimeSheetRecord.DropTable();
            SideMenu.repoVacancy.DropTable();
            SideMenu.repoNewsLetter.DropTable();
            SideMenu.repoHolidays.DropTable();
            SideMenu.repoTravelExpenseListRepository.DropTable();
            SideMenu.repoTravelApplicationListRepository.DropTable();
            App.repoStorage.DropTable();
            App.repoStorage.CreateStorageTable();
            SideMenu.repoFavorite.DropTable();
            SideMenu.repoLocation.DropTable();
            SideMenu.repoAttendanceDtlRepository.CreateTable();
            SideMenu.repoApplicationApprovalRepository.CreateTable();
            SideMenu.repoAllApplicationStatusRepository.CreateTable();
            SideMenu.repoResourceManagementRepository.CreateTable();
        }
        #endregion

        #region Actions

        /// <summary>
        /// Builds a new instance of every repository held as a static field on SideMenu, all on
        /// App._sqlitePlatform and App._dbpath, replacing any earlier instances. It then creates
        /// their tables, so it runs on each successful login before the profile is saved.
        /// </summary>
        private void InitalizeCreateTable()
        {
            SideMenu.repoLocation = new LocationRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoFavorite = new FavoriteRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoTravelMode = new TravelModeRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoLocalConvayance = new LocalConvayanceRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoLodgingExpense = new LodgingExpenseRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoMealExpense = new MealExpenseRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoPersonalExpense = new PersonalConvayanceExpenseRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoOtherExpense = new OtherExpenseRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoLeave = new LeaveRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoMissPunch = new MisspunchRespository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoLateEarly = new LateEarlyRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoCoff = new CoffRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoOd = new OdRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoTravelApp = new TravelAppRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoTravelFind = new TravelFindRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoTravelExpenseListRepository = new TravelExpenseListRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoTravelApplicationListRepository = new TravelApplicationListRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoTimeSheetRecord = new TimeSheetRecordRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoNewsLetter = new NewsLettersRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoVacancy = new VacancyRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoHolidays = new HolidayListRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoAttendanceDtlRepository = new AttendanceDtlRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoApplicationApprovalRepository = new ApplicationApprovalRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoAllApplicationStatusRepository = new AllApplicationStatusRepository(App._sqlitePlatform, App._dbpath);
            SideMenu.repoResourceManagementRepository = new ResourceManagementRepository(App._sqlitePlatform, App._dbpath);

            // The location and favourite repositories use their own creation methods; the others
            // use CreateTable.
            SideMenu.repoLocation.CreateLocationTrackTable();
            SideMenu.repoFavorite.CreateFavoriteTable();
            SideMenu.repoTravelMode.CreateTable();
            SideMenu.repoLocalConvayance.CreateTable();
            SideMenu.repoLodgingExpense.CreateTable();
            SideMenu.repoMealExpense.CreateTable();
            SideMenu.repoPersonalExpense.CreateTable();
            SideMenu.repoOtherExpense.CreateTable();
            SideMenu.repoTravelExpenseListRepository.CreateTable();
            SideMenu.repoLeave.CreateTable();
            SideMenu.repoMissPunch.CreateTable();
            SideMenu.repoLateEarly.CreateTable();
            SideMenu.repoCoff.CreateTable();
            SideMenu.repoOd.CreateTable();
            SideMenu.repoTravelApp.CreateTable();
            SideMenu.repoTravelFind.CreateTable();
            SideMenu.repoAttendanceDtlRepository.CreateTable();
            SideMenu.repoApplicationApprovalRepository.CreateTable();
            SideMenu.repoAllApplicationStatusRepository.CreateTable();
            SideMenu.repoResourceManagementRepository.CreateTable();
        }
        #endregion
        #region Click Events

        void ForgotPasswordClick_Tapped(object sender, EventArgs e)
        {
            // Pushes the page onto the navigation stack so Back returns to the login page; the
            // push is not awaited.
            Navigation.PushAsync(new ForgotPasswordPage());
        }

        async void UpdateDeviceWithLoginButton_Clicked(object sender, EventArgs e)
        {
                // The validation alert does not stop this handler; CallWebServiceForUpdateDeviceID
                // skips its request when either field is empty.
                CheckUsernamePasswordData();

                if (App.CheckInternetConnection())
                {
                    // The indicator runs through the whole awaited chain, including table creation
                    // and the profile save, and is turned off once the call returns.
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForUpdateDeviceID();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
        }

        /// <summary>
        /// This method is used to validate the login details
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void LoginButton_Clicked(object sender, EventArgs e)
        {
                // The same steps as TxtPassword_Completed, both leading to CallWebServiceForLogin.
                CheckUsernamePasswordData();

                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForLogin();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
        }

        #endregion

        /// <summary>
        /// Raised when the password entry completes, only while the page is visible because of the
        /// subscribe and unsubscribe in OnAppearing and OnDisappearing; it follows the same steps
        /// as the login button.
        /// </summary>
        async void TxtPassword_Completed(object sender, EventArgs e)
        {
                CheckUsernamePasswordData();

                if (App.CheckInternetConnection())
                {
                    actIndicator2.IsRunning = true;
                    await CallWebServiceForLogin();
                    actIndicator2.IsRunning = false;
                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
        }

    }
}
