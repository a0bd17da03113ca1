/*
 * Loads the home page's leave applications and the employee's profile from the web service. Each
 * method awaits GetResponseFromWebService.GetResponse and treats a null response as a server
 * error, a Flag of false as the server's own outcome, and a Flag of true as success. The methods
 * share the page fields objProfile, lstObjLeaveApplication and objLeaveApplication, and read App
 * static values such as MyEmployeeId and DeviceId. FunctionToDisplayProfileDetailsAfterLogin sets
 * App.MyEmployeeId, which the other two methods put in their requests. Caught failures show an
 * alert and then write the stack trace to Log.txt through the ISaveException dependency service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Net;
using Rg.Plugins.Popup.Extensions;
using HRMS.ServiceLayer;
using HRMS.Interface;
using static HRMS.ServiceLayer.ServiceClasses;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using Plugin.Media;
using FFImageLoading.Forms;
using HRMS.Login;
using Plugin.Geolocator;

namespace HRMS.MenuController
{
    public partial class Home : ContentPage
    {
        
        /// <summary>
        /// Fetches up to listRecordsCount leave applications from the last five years and rebuilds
        /// the list's rows. A Flag of true replaces the list contents, and a Flag of false switches
        /// to the no-record panel. Any exception, including a bad date, is caught, so callers never
        /// see a failure.
        /// </summary>
        private async Task FunctionToGetLeaveApplicationList()

        {
            try
            {
                // FromDate is CurrentDate minus five years and ToDate is CurrentDate, both
                // formatted by App.GetDate. For example, a CurrentDate in 2024 asks for records
                // from the same day in 2019.
                LeaveApplication_RootObject lstLeaveApplication_Back = await GetResponseFromWebService.GetResponse<LeaveApplication_RootObject>(ServiceURL.GetLeaveApplicationStatus + "EmpCd=" + App.MyEmployeeId + "&FromDate=" + App.GetDate(CurrentDate.AddYears(-5)) + "&ToDate=" + App.GetDate(CurrentDate) + "&Count=" + listRecordsCount);
                if (lstLeaveApplication_Back != null)
                {
                    if (lstLeaveApplication_Back.Flag == true)
                    {
                        // Restores the list only when it is hidden or the no-record panel is
                        // showing, which clears an earlier empty state left by the Flag false
                        // branch.
                        if (!lstLeaveApplication.IsVisible || stkForNoRecordFound.IsVisible == true)
                        {
                            btnViewAllApplications.IsVisible = true;
                            lstLeaveApplication.IsVisible = true;
                            stkForNoRecordFound.IsVisible = false;
                        }
                        // A new list on each call means rows replace those from an earlier call
                        // instead of being appended.
                        lstObjLeaveApplication = new List<LeaveApplication>();
                        for (int index = 0; index <
                            lstLeaveApplication_Back.LstLvAppDtl.Count; index++)
                        {
                            objLeaveApplication = new LeaveApplication();
                            var fromdate = lstLeaveApplication_Back.LstLvAppDtl[index].FromDate;
                            // FromDate must be exactly dd/MM/yyyy. Any other form throws
                            // FormatException, which the catch below handles, so no rows are shown
                            // for that call.
                            DateTime date = DateTime.ParseExact(fromdate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            var number = date.Day;
                            // Pads single-digit days to two characters: day 5 gives "05" and day
                            // 17 stays "17".
                            if (number.ToString().Length == 1)
                            {
                                objLeaveApplication.DateLabel = "0" + number.ToString();
                            }
                            else
                            {
                                objLeaveApplication.DateLabel = number.ToString();
                            }
                            // "MMM" with no culture argument uses the current culture's
                            // abbreviated month name, for example "Mar" in English.
                            objLeaveApplication.MonthLabel = date.ToString("MMM");
                            objLeaveApplication.FromDate = lstLeaveApplication_Back.LstLvAppDtl[index].FromDate;
                            objLeaveApplication.ToDate = lstLeaveApplication_Back.LstLvAppDtl[index].ToDate;
                            objLeaveApplication.Reason = lstLeaveApplication_Back.LstLvAppDtl[index].Reason;
                            objLeaveApplication.Status = lstLeaveApplication_Back.LstLvAppDtl[index].Status;
                            // The comparison is exact and case-sensitive. "Approved" gets green
                            // and "Pending" gets blue. Any other value, including null or
                            // "approved", gets red.
                            if (lstLeaveApplication_Back.LstLvAppDtl[index].Status == "Approved")
                            {
                                objLeaveApplication.BgColour = Color.FromHex("#19be5b");
                            }
                            else if (lstLeaveApplication_Back.LstLvAppDtl[index].Status == "Pending")
                            {
                                objLeaveApplication.BgColour = Color.FromHex("#195fbe");
                            }
                            else
                            {
                                objLeaveApplication.BgColour = Color.FromHex("#e51c1c");
                            }              
                            lstObjLeaveApplication.Add(objLeaveApplication);
                        }
                        // Setting ItemsSource to the new list replaces whatever rows the view
                        // showed before.
                        lstLeaveApplication.ItemsSource = lstObjLeaveApplication;
                    }
                    else if (lstLeaveApplication_Back.Flag == false)
                    {
                        // The grid row is centred so the no-record panel sits in the middle. The
                        // view-all button stays visible, so older applications can still be
                        // opened.
                        GrdThirdGridRow.HorizontalOptions = LayoutOptions.Center;
                        GrdThirdGridRow.VerticalOptions = LayoutOptions.Center;
                        btnViewAllApplications.IsVisible = true;
                        lstLeaveApplication.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                {
                    // A null result is treated as a server failure and leaves the current list
                    // unchanged.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (Exception ex)
            {
                // The log is written only after the alert is dismissed, because DisplayAlert's
                // task completes on dismissal.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }


       
        /// <summary>
        /// Refreshes the current employee's profile and checks that the server's DeviceId matches
        /// this device. objProfile is reset whenever a response arrives, even when Flag is false.
        /// It is filled only when the DeviceId matches and is left blank when the server's DeviceId
        /// is null. A different DeviceId logs the user out. Only WebException is caught here, so
        /// other exceptions reach the caller.
        /// </summary>
        private async Task FunctionToDisplayProfileDetails()
        {
            try
            {
                Profile_RootObject objProfile_back = await GetResponseFromWebService.GetResponse<Profile_RootObject>(ServiceURL.UserProfile + "UserId=" + App.MyEmployeeId);
                if (objProfile_back != null)
                {
                    objProfile = new Profile();
                    if (objProfile_back.Flag == true)
                    {
                        // Reads PrInfoList[0], so a successful response must carry at least one
                        // entry.
                        if (objProfile_back.PrInfoList[0].DeviceId != null)
                        {
                            // string.Equals is an ordinal, case-sensitive comparison against
                            // App.DeviceId.
                            if (objProfile_back.PrInfoList[0].DeviceId.Equals(App.DeviceId))
                            {
                                // Empty or null balances become "0.00": "" gives "0.00" and "2.50"
                                // stays "2.50". An empty Join_Dt becomes null instead.
                                objProfile.CLBalance = string.IsNullOrEmpty(objProfile_back.PrInfoList[0].CLBalance) ? "0.00" : objProfile_back.PrInfoList[0].CLBalance;
                                objProfile.COFFBalance = string.IsNullOrEmpty(objProfile_back.PrInfoList[0].COFFBalance) ? "0.00" : objProfile_back.PrInfoList[0].COFFBalance;
                                objProfile.SLBalance = string.IsNullOrEmpty(objProfile_back.PrInfoList[0].SLBalance) ? "0.00" : objProfile_back.PrInfoList[0].SLBalance;
                                objProfile.PLBalance = string.IsNullOrEmpty(objProfile_back.PrInfoList[0].PLBalance) ? "0.00" : objProfile_back.PrInfoList[0].PLBalance;
                                objProfile.Join_Dt = string.IsNullOrEmpty(objProfile_back.PrInfoList[0].Join_Dt) ? null : objProfile_back.PrInfoList[0].Join_Dt;
                                objProfile.RoleID = objProfile_back.PrInfoList[0].RoleID;
                                objProfile.DeviceId = objProfile_back.PrInfoList[0].DeviceId;
                            }
                            else
                            {
                                // The order matters. The login flag is cleared first, the profile
                                // check call is awaited next, and only then is the main page
                                // replaced with the login page wrapped in a new NavigationPage.
                                App.IsLoginSuccessfull = false;
                                await CallWebServiceForUserProfileCheck(App.MyEmployeeId);
                                App.Current.MainPage = new NavigationPage(new HRMS.Login.LoginPage());
                            }
                        }

                    }
                    else if (objProfile_back.Flag == false)
                    {
                        // Flag false shows the server's own message text.
                        await DisplayAlert(AppResources.LMessage, objProfile_back.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
                objProfile_back =null; 
            }
            catch (WebException ex)
            {
                // The log is written after the alert is dismissed.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads the profile for the code just used to log in. It copies every field into a new
        /// Profile, copies key values into App statics and saves the profile to App.repoStorage.
        /// Unlike FunctionToDisplayProfileDetails, objProfile is replaced only when Flag is true,
        /// and no device comparison is made. Only WebException is caught.
        /// </summary>
        private async Task FunctionToDisplayProfileDetailsAfterLogin(string EmpCode)
        {
            try
            {
                Profile_RootObject objProfile_back = await GetResponseFromWebService.GetResponse<Profile_RootObject>(ServiceURL.UserProfile + "UserId=" + EmpCode);
                if (objProfile_back != null)
                {
                    if (objProfile_back.Flag == true)
                    {
                        objProfile = new Profile();
                        // Null strings become string.Empty here. Balances therefore stay empty in
                        // the stored profile and become "0.00" only in the App values set below.
                        objProfile.BranchCd = objProfile_back.PrInfoList[0].BranchCd != null ? objProfile_back.PrInfoList[0].BranchCd : string.Empty;
                        objProfile.CLBalance = objProfile_back.PrInfoList[0].CLBalance != null ? objProfile_back.PrInfoList[0].CLBalance : string.Empty;
                        objProfile.COFFBalance = objProfile_back.PrInfoList[0].COFFBalance != null ? objProfile_back.PrInfoList[0].COFFBalance : string.Empty;
                        objProfile.Designation = objProfile_back.PrInfoList[0].Designation != null ? objProfile_back.PrInfoList[0].Designation : string.Empty; ;
                        objProfile.SLBalance = objProfile_back.PrInfoList[0].SLBalance != null ? objProfile_back.PrInfoList[0].SLBalance : string.Empty;
                        objProfile.EmpCode = objProfile_back.PrInfoList[0].EmpCode != null ? objProfile_back.PrInfoList[0].EmpCode : string.Empty;
                        objProfile.EmpName = objProfile_back.PrInfoList[0].EmpName != null ? objProfile_back.PrInfoList[0].EmpName : string.Empty;
                        objProfile.Grade = objProfile_back.PrInfoList[0].Grade != null ? objProfile_back.PrInfoList[0].Grade : string.Empty;
                        objProfile.HOD = objProfile_back.PrInfoList[0].HOD != null ? objProfile_back.PrInfoList[0].HOD : string.Empty;
                        objProfile.PLBalance = objProfile_back.PrInfoList[0].PLBalance != null ? objProfile_back.PrInfoList[0].PLBalance : string.Empty;
                        objProfile.LocCd = objProfile_back.PrInfoList[0].LocCd != null ? objProfile_back.PrInfoList[0].LocCd : string.Empty;
                        objProfile.ReportingTo= objProfile_back.PrInfoList[0].ReportingTo != null ? objProfile_back.PrInfoList[0].ReportingTo : string.Empty;
                        objProfile.Unit = objProfile_back.PrInfoList[0].Unit != null ? objProfile_back.PrInfoList[0].Unit : string.Empty;
                        // Photo and the state and country fields stay null when the server sends
                        // null, unlike the text fields above.
                        objProfile.Photo = objProfile_back.PrInfoList[0].Photo != null ? objProfile_back.PrInfoList[0].Photo : null;
                        objProfile.Join_Dt = objProfile_back.PrInfoList[0].Join_Dt != null ? objProfile_back.PrInfoList[0].Join_Dt : string.Empty;
                        objProfile.RoleID = objProfile_back.PrInfoList[0].RoleID;
                        objProfile.StateCd = objProfile_back.PrInfoList[0].StateCd != null ? objProfile_back.PrInfoList[0].StateCd : null;
                        objProfile.StateName = objProfile_back.PrInfoList[0].StateName != null ? objProfile_back.PrInfoList[0].StateName : null;
                        objProfile.CountryCd = objProfile_back.PrInfoList[0].CountryCd != null ? objProfile_back.PrInfoList[0].CountryCd : null;
                        objProfile.CountryName = objProfile_back.PrInfoList[0].CountryName != null ? objProfile_back.PrInfoList[0].CountryName : null;
                        // Records this device's id rather than the server's, and marks it with
                        // NewDeviceId "Y".
                        objProfile.DeviceId = App.DeviceId;
                        objProfile.NewDeviceId = "Y";
                        
                        // App.MyEmployeeId becomes the EmpCode returned by the server, or an empty
                        // string if it was null. The other two methods send this value in later
                        // requests.
                        App.MyEmployeeId = objProfile.EmpCode;
                        // For example, an empty CLBalance is stored on the profile as "" but
                        // exposed as App.CLBalance "0.00".
                        App.CLBalance = string.IsNullOrEmpty(objProfile.CLBalance) ? "0.00" : objProfile.CLBalance;
                        App.PLBalance = string.IsNullOrEmpty(objProfile.PLBalance) ? "0.00" : objProfile.PLBalance;
                        App.COFFBalance = string.IsNullOrEmpty(objProfile.COFFBalance) ? "0.00" : objProfile.COFFBalance;
                        App.SLBalance = string.IsNullOrEmpty(objProfile.SLBalance) ? "0.00" : objProfile.SLBalance;
                        App.Designation = objProfile.Designation;
                        App.Join_Dt = objProfile.Join_Dt;
                        // Taken straight from the response, so it equals objProfile.RoleID.
                        App.Role_Id = objProfile_back.PrInfoList[0].RoleID;

                        // Saved only on the success path, after all App values are set.
                        App.repoStorage.Save(objProfile);
                    }
                    else if (objProfile_back.Flag == false)
                    {
                        // Flag false shows the server's message, and nothing is saved or changed.
                        await DisplayAlert(AppResources.LMessage, objProfile_back.Message, "OK");
                    }
                }
                else
                {
                    // A null response leaves objProfile and the App values as they were.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                // The stack trace is logged after the not-responding alert is dismissed.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }

        }

      

    }
}
