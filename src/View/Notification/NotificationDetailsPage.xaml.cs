/*
 * Fetches the signed-in employee's pending applications of one type and shows them in one of four
 * list views. The constructor that takes an AppMsgDtl stores its count and its type title with
 * spaces removed. When the page appears and the device is online, it sends those values to the web
 * service, builds NotcDtl rows with the fields for that type, and binds them. SetVisibility then
 * calls Clear and, only if isListShown was set by a successful load, swaps the no-record panel for
 * the list matching the type.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Xamarin.Forms;
using HRMS.Interface;

namespace HRMS.View.Notification
{
    /// <summary>
    /// This page is used to show pending applications of one type.
    /// </summary>
    public partial class NotificationDetailsPage : ContentPage
    {
        #region variable declaration
        /// <summary>
        /// Becomes true only after a response with Flag set has been bound; while false,
        /// SetVisibility leaves the no-record panel showing.
        /// </summary>
        bool isListShown = false;
        /// <summary>
        /// These are compared with the upper-cased type, so a title "Miss Punch" becomes
        /// "MissPunch" in the constructor and "MISSPUNCH" at the switch, matching TypeMissPunch.
        /// </summary>
        private const string TypeLeave = "LEAVE";
        private const string TypeCOFF = "COFF";
        private const string TypeOnDuty = "ONDUTY";
        private const string TypeMissPunch = "MISSPUNCH";
        /// <summary>
        /// These defaults are sent as the LeaveCount and AprvType query values when the
        /// parameterless constructor is used.
        /// </summary>
        private string leaveCount = "13";
        private string leaveType = "Leave";

        List<NotcDtl> lstObjNotificationList = null;
        NotcDtl objNotificationDtl = null;
        #endregion

        public NotificationDetailsPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// The count and type are stored here and used later by OnAppearing.
        /// </summary>
        public NotificationDetailsPage(AppMsgDtl objNotification)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            actIndicator2.IsRunning = true;
            leaveCount = objNotification.AppCount;
            // Removing spaces lets the title match the type constants after ToUpper, e.g. "On
            // Duty" gives "OnDuty" and then "ONDUTY".
            leaveType = objNotification.AppTypeTitle.ToString().Replace(" ","");
            Title = objNotification.AppTypeTitle + " Application";
        }
        #region public

        /// <summary>
        /// To get notification details from the service and show the matching list
        /// </summary>
        protected override async void OnAppearing()
        {
            // When offline, only an alert is shown and the lists keep whatever visibility the XAML
            // gave them.
            if (App.CheckInternetConnection())
            {
                actIndicator2.IsRunning = true;
                await CallWebServiceForNotificationDetails();
                // This runs after the awaited load, so isListShown already reflects this response.
                SetVisibility(leaveType);
                actIndicator2.IsRunning = false;
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }

            // Clearing the selection right away keeps rows from staying highlighted and lets the
            // same row be tapped again.
            lstLeaveNotificationDetails.ItemSelected += (sender, e) =>
            {
                var item = (ListView)sender;
                item.SelectedItem = null;
            };
        }

        /// <summary>
        /// This method is used to get Notification details from the service and fill the lists
        /// </summary>
        private async Task CallWebServiceForNotificationDetails()
        {
            try
            {

                // The query string is appended directly to the service URL with the employee code,
                // the count and the type.
                var data = await GetResponseFromWebService.GetResponse<RootObject_NotificationDetail>(ServiceURL.GetNotificationDetails
                                        + "EmpCd=" + App.MyEmployeeId + "&LeaveCount=" + leaveCount + "&AprvType=" + leaveType);

                if (data != null)
                {
                    if (data.Flag)
                    {
                        lstObjNotificationList = new List<NotcDtl>();
                        // TapId takes the loop index, so rows are numbered from 0 in response
                        // order.
                        for (int i = 0; i < data.NotcDtl.Count; i++)
                        {
                            objNotificationDtl = new NotcDtl()
                            {
                                TapId = i,
                                AppNo = data.NotcDtl[i].AppNo,
                                AppType = data.NotcDtl[i].AppType,
                                EmpCd = data.NotcDtl[i].EmpCd,
                                Emp_Nm = data.NotcDtl[i].Emp_Nm,
                                FromDt = data.NotcDtl[i].FromDt,
                                ToDt = data.NotcDtl[i].ToDt,
                                Reason = data.NotcDtl[i].Reason,
                                AttnDt = data.NotcDtl[i].AttnDt
                            };
                            // Only the fields for the current type are copied; for any other type
                            // none of these extra fields are set.
                            switch (leaveType.ToUpper())
                            {
                                case TypeLeave:
                                    objNotificationDtl.NoOfLeave = data.NotcDtl[i].NoOfLeave;
                                    break;
                                case TypeCOFF:
                                    objNotificationDtl.TotalOTHrs = data.NotcDtl[i].TotalOTHrs;
                                    objNotificationDtl.NoOfCOff = data.NotcDtl[i].NoOfCOff;
                                    break;
                                case TypeOnDuty:
                                    objNotificationDtl.NoofDays = data.NotcDtl[i].NoofDays;
                                    break;
                                case TypeMissPunch:
                                    objNotificationDtl.InOutTime = data.NotcDtl[i].InOutTime;
                                    break;
                            }
                            // Each row starts with the unselected image, a grey outer background
                            // and a white inner background.
                            objNotificationDtl.CheckSelect = AppResources.ImgNotificationSelectionFalse;
                            objNotificationDtl.BgMainStackColor = Color.FromHex("#DDDDDD");
                            objNotificationDtl.BgColor = Color.FromHex("#FFFFFF");
                            lstObjNotificationList.Add(objNotificationDtl);
                        }

                        // One list instance is bound to all four views; only their visibility
                        // decides which is seen.
                        lstLeaveNotificationDetails.ItemsSource = lstObjNotificationList;
                        lstMissPunchNotificationDetails.ItemsSource = lstObjNotificationList;
                        lstODNotificationDetails.ItemsSource = lstObjNotificationList;
                        lstCOFFNotificationDetails.ItemsSource = lstObjNotificationList;

                        isListShown = true;

                    }
                    else if (!data.Flag)
                    {
                        // isListShown stays false here, so SetVisibility keeps the no-record panel
                        // showing.
                        lstLeaveNotificationDetails.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;
                    }
                }
                else
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");

            }
            catch (WebException ex)
            {
                // Only WebException is caught here; the stack trace is written to Log.txt through
                // the platform's ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        /// <summary>
        /// For a type that matches no constant, every list stays hidden after Clear and the
        /// no-record panel is hidden.
        /// </summary>
        public void SetVisibility(string type)
        {
            Clear();
            if (isListShown)
            {
                stkForNoRecordFound.IsVisible = false;

                switch (type.ToUpper())
                {
                    case TypeLeave:
                        lstLeaveNotificationDetails.IsVisible = true;
                        break;
                    case TypeCOFF:
                        lstCOFFNotificationDetails.IsVisible = true;
                        break;
                    case TypeOnDuty:
                        lstODNotificationDetails.IsVisible = true;
                        break;
                    case TypeMissPunch:
                        lstMissPunchNotificationDetails.IsVisible = true;
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Shows the no-record panel so that it stays visible unless SetVisibility finds a loaded
        /// list.
        /// </summary>
        public void Clear()
        {
            lstLeaveNotificationDetails.IsVisible = false;
            lstMissPunchNotificationDetails.IsVisible = false;
            lstCOFFNotificationDetails.IsVisible = false;
            lstODNotificationDetails.IsVisible = false;
            stkForNoRecordFound.IsVisible = true;
        }
        #endregion
    }
}
