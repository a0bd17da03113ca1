/*
 * Shows the employee's holiday list once per page instance. Online, it replaces the stored
 * holidays with the fetched ones and shows them. Offline, it maps the stored rows back to the
 * service type and shows those. ShowList is the one place that switches between the list and the
 * no-record label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using HRMS.Controls;
using HRMS.Interface;
using HRMS.MenuController;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using HRMS.TableRepository;

namespace HRMS.View.Attendance_PaySlip
{
    /// <summary>
    /// The holidays of the employee (date and name). The list is kept on the device for offline use.
    /// </summary>
    public partial class HolidayList : ContentPage
    {
        string _empCode = App.MyEmployeeId;
        HolidayListRepository objHolidayListRepository;
        /// <summary>
        /// Set on the first appearance, so returning to the page shows the list as it was without a
        /// new request.
        /// </summary>
        bool loaded;

        public HolidayList()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            objHolidayListRepository = new HolidayListRepository(App._sqlitePlatform, App._dbpath);
            objHolidayListRepository.CreateTable();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (loaded)
                return;
            loaded = true;
            if (App.CheckInternetConnection())
            {
                actIndicator.IsRunning = true;
                await CallWebService();
                actIndicator.IsRunning = false;
            }
            else
            {
                HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                GetDataFromLocalDB();
            }
        }

        async Task CallWebService()
        {
            try
            {
                RootObject_LstHolidayDtl objHolidays = await GetResponseFromWebService.GetResponse<RootObject_LstHolidayDtl>(ServiceURL.GetHolidayList + "EmpCd=" + _empCode);
                if (objHolidays != null)
                {
                    // Any non-null answer clears the stored holidays first, so an answer with Flag
                    // false also empties the offline copy and shows the no-record label.
                    objHolidayListRepository.DeleteAllData();
                    if (objHolidays.Flag && objHolidays.LstHolidayDtl != null)
                    {
                        foreach (LstHolidayDtl objHoliday in objHolidays.LstHolidayDtl)
                        {
                            // Rows are saved one at a time into the now empty table, so the
                            // offline copy matches the latest answer.
                            objHolidayListRepository.Save(objHoliday);
                        }
                        ShowList(objHolidays.LstHolidayDtl);
                    }
                    else
                    {
                        ShowList(new List<LstHolidayDtl>());
                    }
                }
                else
                {
                    // A null answer alerts and leaves both the stored holidays and the current
                    // list untouched.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                // Only WebException is handled; its stack trace is written to Log.txt after the
                // alert.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        void GetDataFromLocalDB()
        {
            List<HolidaysDetail> lstStored = objHolidayListRepository.GetData();
            List<LstHolidayDtl> lstHolidays = new List<LstHolidayDtl>();
            if (lstStored != null)
            {
                // Stored HolidaysDetail rows are turned back into LstHolidayDtl so that both paths
                // feed ShowList the same type; a null result counts as no holidays.
                lstHolidays = lstStored.Select(s => new LstHolidayDtl { EmpCd = s.EmpCd, Holiday = s.Holiday, HolidayDate = s.HolidayDate }).ToList();
            }
            ShowList(lstHolidays);
        }

        void ShowList(List<LstHolidayDtl> lstHolidays)
        {
            // Exactly one of the label and the list is visible.
            lblNoRecordFound.IsVisible = lstHolidays.Count == 0;
            lstHoliday.IsVisible = lstHolidays.Count > 0;
            lstHoliday.ItemsSource = lstHolidays;
        }

        // Change Side Menu to home when Physical Back Button Press
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage = new SideMenu(false);
            return true;
        }
    }
}
