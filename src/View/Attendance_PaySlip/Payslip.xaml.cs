/*
 * Lets an employee pick a pay month and year and request that month's payslip from a web service,
 * and lets them mark the page as a favorite. The constructor parses the join date, shows the
 * platform's picker stack and fills the month and year pickers, then adds the favorite toolbar
 * button. Tapping search checks connectivity and calls the payslip service with the selected month
 * number, year and employee code, then reports the result in a toast. Favorite state comes from
 * the side menu's shared favorite repository, whose StatusMessage is read right after each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using HRMS.Controls;
using HRMS.MenuController;
using System.Diagnostics;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;

namespace HRMS.View.Attendance_PaySlip
{
    public partial class Payslip : ContentPage
    {
        string _empCode;


        /// <summary>
        /// Holds the repository's status after CheckFavorite; "1" means this page is already a
        /// favorite, and SetFavoriteImage turns that into the hover icon.
        /// </summary>
        string isExists = "";
        string favoriteStatus = "";

        DateTime StartDate = DateTime.Now;
        /// <summary>
        /// The January-to-December order matters: pickers lists the keys in enumeration order, and
        /// the request later turns a picker index back into a month number by adding one.
        /// </summary>
        Dictionary<string, int> Months = new Dictionary<string, int>() {
                   { "January",1 }, { "February",2 },{ "March",3 }, { "April",4 },{ "May",5 },{ "June",6 },{ "July",7 },
                   { "August",8},{ "September",9},{ "October",10},{ "November",11},{ "December",12 }
            };
        /// <summary>
        /// Filled by pickers with one entry per year from the join year to the current year; the
        /// key is the year's text and the value is the year itself.
        /// </summary>
        Dictionary<string, int> Years = new Dictionary<string, int>();
        string MonthSelectedValue;
        string YearSelectedValue;
        int flag;
		/// <summary>
		/// Join date parsed from App.Join_Dt; its year is the first year offered in the year
		/// pickers.
		/// </summary>
		DateTime d;
        string pdfurl;
        public Payslip()
        {
            this._empCode = App.MyEmployeeId;
            try
            {
                InitializeComponent();
                flag = 0;
				if (App.Join_Dt != null)
				{
					// Expects a two-digit day and month, e.g. "05/03/2019" gives 5 March 2019; any
					// other format makes ParseExact throw, and the catch below then skips the
					// picker and favorite setup.
					d = DateTime.ParseExact(App.Join_Dt, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
				}
				// Both platforms fill the same four pickers; only which stack is visible differs.
				if (Device.OS == TargetPlatform.Android)
                {
                    stkFirstStack_Android.IsVisible = true;
                    stkFirstStack_iOS.IsVisible = false;
                    pickers();
                }
                if (Device.OS == TargetPlatform.iOS)
                {
                    stkFirstStack_Android.IsVisible = false;
                    stkFirstStack_iOS.IsVisible = true;
                    pickers();
                }
                AddFavoriteImage();

            }
            catch (Exception ex)
            {
                string mes = ex.Message;
            }
        }
        private void pickers()
        {
			// With a join year of 2019 and a current year of 2024, this adds six years, 2019 to
			// 2024 inclusive.
			for (int i = d.Year; i <= StartDate.Year; i++)
			{
				Years.Add(i.ToString(), i);
			}

			foreach (KeyValuePair<string, int> item in Months)
            {
                MonthPicker.Items.Add(item.Key);
                MonthPicker1.Items.Add(item.Key);
            }
            foreach (KeyValuePair<string, int> item in Years)
            {
                YearPicker.Items.Add(item.Key);
                YearPicker1.Items.Add(item.Key);
            }
            // The month index is zero-based, so March (month 3) selects index 2; the year is found
            // by its text because the list starts at the join year, not at a fixed year.
            MonthPicker.SelectedIndex = StartDate.Month - 1;
            YearPicker.SelectedIndex = YearPicker.Items.IndexOf(StartDate.Year.ToString());
            MonthPicker1.SelectedIndex = StartDate.Month - 1;
            YearPicker1.SelectedIndex = YearPicker1.Items.IndexOf(StartDate.Year.ToString());

        }

        public async void SearchTap(object sender, System.EventArgs args)
        {
            try
            {
				if (App.CheckInternetConnection())
				{
                    actIndicator2.IsRunning = true;
					await CallWebServiceForDownLoadPaySlip();
                    actIndicator2.IsRunning = false;
				}
				else
				{
					await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
				}
            }
            catch (Exception ex)
            {
                string mes = ex.Message;
            }
        }

		async Task CallWebServiceForDownLoadPaySlip()
        {
            try
            {
                // iOS reads the first picker pair and Android the second (suffix 1); the month
                // sent is one-based, so index 2 becomes "3".
                if (Device.OS == TargetPlatform.iOS)
                {
                    MonthSelectedValue = (MonthPicker.SelectedIndex + 1).ToString();
                    YearSelectedValue = YearPicker.Items[YearPicker.SelectedIndex];
                }
                if (Device.OS == TargetPlatform.Android)
                {
                    MonthSelectedValue = (MonthPicker1.SelectedIndex + 1).ToString();
                    YearSelectedValue = YearPicker1.Items[YearPicker1.SelectedIndex];
                }
				// For example, the request ends with PayYear=2024&PayMonth=3&EmpCd= followed by
				// the employee id, appended to the service base URL.
				var url = ServiceURL.GetPayslip + "PayYear=" + YearSelectedValue + "&PayMonth=" + MonthSelectedValue + "&EmpCd=" + App.MyEmployeeId;
				RootObject_Payslip response = await GetResponseFromWebService.GetResponse<RootObject_Payslip>(url);
                if (response != null)
                {
                    // A true Flag with a non-null AttachementLink gives the emailed message; a
                    // false Flag, a null link or a null response gives the not-available message.
                    if (response.Flag)
                    {
                        pdfurl = response.AttachementLink;
                        if (!string.IsNullOrEmpty(pdfurl) || !string.IsNullOrWhiteSpace(pdfurl) || pdfurl == "")
                        {
                            HelperToast.LongMessage("Requested PaySlip has been sent to your registered email address.");
                        }
                        else
                        {
                            HelperToast.LongMessage("Payslip for selected month is not available");
                        }
                    }
                    else
                    {
                        HelperToast.LongMessage("Payslip for selected month is not available");
                    }
                }
                else
                {
                    HelperToast.LongMessage("Payslip for selected month is not available");
                }

            }
            catch (Exception ex)
            {
                // Any exception from the request shows the not-responding alert and writes the
                // stack trace to Log.txt through the platform's ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

		#region AddFavourite
		void AddFavoriteImage()
        {
            isExists = string.Empty;
            // Must run before SetFavoriteImage, since it fills isExists from the repository's
            // StatusMessage.
            CheckFavorite();
            ToolbarItem tbi = null;
            tbi = new ToolbarItem("", "favourite_normal.png", () => { }, ToolbarItemOrder.Default, 0);
            this.ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);

            // The toggle reads the icon rather than isExists, so after setup the icon is the
            // page's only live record of favorite state.
            tbi.Clicked += (object sender, EventArgs e) =>
            {
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();
                    HelperToast.ShortMessage(Title + " added to favorite.");
                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(Title + " removed from favorite.");
                }
            };
        }
        private void SetFavoriteImage(ToolbarItem tbi)
        {
            if (isExists == "1")
            {
                tbi.Icon = "favourite_hover.png";
            }
            else
            {
                tbi.Icon = "favourite_normal.png";
            }
        }
        public void SetFavorite()
        {
            var content = this.Navigation.NavigationStack.LastOrDefault();
            // Stores the page title and the ToString of the top navigation page as this employee's
            // favorite entry; StatusMessage is read straight after the call.
            SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, content.ToString(), App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        public void RemoveFavorite()
        {
            SideMenu.repoFavorite.RemoveFavoriteAsync(this.Title, App.MyEmployeeId);
            favoriteStatus = SideMenu.repoFavorite.StatusMessage;
        }
        public void CheckFavorite()
        {
            SideMenu.repoFavorite.CheckFavoriteExists(this.Title, App.MyEmployeeId);
            isExists = SideMenu.repoFavorite.StatusMessage;
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            // Replaces the whole main page with a fresh side menu instead of popping it, and
            // returning true tells the platform the back press is handled.
            Application.Current.MainPage = new SideMenu(false); return true;

        }
    }
}
