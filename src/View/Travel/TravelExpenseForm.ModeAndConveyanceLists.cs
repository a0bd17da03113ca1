/*
 * Loads two sections of a travel expense claim from the web service for the application in
 * strExpenseId1: travel-mode rows into lst_A and local conveyance rows into lst_B. Each method
 * prepares every returned row for display (default amounts, visibility flags, prefixed IDs, PDF
 * handling), saves it to a local repository under AppFindObj.ApplicationID, sums the row amounts
 * into its section total and sets that section's date picker. Both methods write the shared
 * GrandTotalAmount label, so whichever finishes last decides its text. When the response Flag is
 * false, the list is hidden and the "no record" label is shown instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
	public partial class TravelExpenseForm : ContentPage
	{
		/// <summary>
		/// Fills section A. It needs strExpenseId1 and AppFindObj set before it is called. Only
		/// WebException is caught, so a parse failure on an amount or date reaches the caller.
		/// </summary>
		private async Task GetTravelModeExpense()
		{
			try
			{
				var response = await GetResponseFromWebService.GetResponse<RootObjectTravelExpense>(ServiceURL.GetTravelModeExpense + "?TravelExpenseApplicationID=" + strExpenseId1);
				RootObjectTravelExpense obj = response;

			    if (obj != null)
			    {
			        // A true Flag is treated as "rows exist"; the false branch below is the
			        // empty-section case.
			        if (obj.Flag)
			        {
			            lst_A.IsEnabled = true;
			            lst_A.IsVisible = true;
			            NoRecordFoundA.IsVisible = false;
			            double totalAmount = 0;
			            string grandTotal = string.IsNullOrEmpty(obj.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", obj.GrandTotal) + " ₹";
			            GrandTotalAmount.Text = "Grand Total : " + grandTotal;
			            foreach (var v in obj.SbTravelExpenseList)
			            {
			                // Only section A rows get a Listtype, which marks them as travel-mode
			                // items.
			                v.Listtype = "A";
			                totalAmount += string.IsNullOrEmpty(v.Amount) ? 0 : Convert.ToDouble(v.Amount);
			                // The "A_" prefix (for example "12" becomes "A_12") keeps these IDs
			                // distinct from the conveyance rows, which get "B_".
			                v.TravelModeExpenseID = "A_" + v.TravelModeExpenseID;
			                v.HeaderColor = Color.FromRgba(126, 126, 126,50);

                            // Row action buttons are hidden only when the application status
                            // contains "Already Approved". A null or empty status leaves them
                            // visible.
                            if (!string.IsNullOrEmpty(AppFindObj.ApprovalStatus) && AppFindObj.ApprovalStatus.Contains("Already Approved"))
                            {
                                v.BtnVisibility = false;
                            }
                            else
                            {
                                v.BtnVisibility = true;
                            }

				            if (string.IsNullOrEmpty(v.ApproveAmount))
				            {
				                v.ApproveAmount = "0.00";
				            }

				            // Exactly one of ImageVisibity and NoImageVisibity is true, depending
				            // on whether the row has any attachment link.
				            if (string.IsNullOrEmpty(v.AttachementLink))
				            {
				                v.ImageVisibity = false;
				                v.NoImageVisibity = true;
				            }
				            else
				            {
				                v.ImageVisibity = true;
				                v.NoImageVisibity = false;
				            }
                            
				            // The extension is lowercased, so ".PDF" also matches. The real link
				            // moves to PdfAttachMent and AttachementLink becomes the marker "pdf".
				            // Because this runs after the check above, a PDF row still has
				            // ImageVisibity true.
				            if (!string.IsNullOrEmpty(v.AttachementLink) && System.IO.Path.GetExtension(v.AttachementLink).ToLower().Contains("pdf"))
				            {
				                v.PdfAttachMent = v.AttachementLink;
				                v.AttachementLink = "pdf";
				            }

				            if (string.IsNullOrEmpty(v.Warning))
				            {
				                v.Visibility = false;
				            }
				            else
				            {
				                v.Visibility = true;
				            }

				            // Eligible and claim amounts default to "0.00". Amount itself is not
				            // defaulted in this section, unlike section B.
				            v.EligibleAmount = string.IsNullOrEmpty(v.EligibleAmount) ? "0.00" : v.EligibleAmount;
				            v.ClaimAmount = string.IsNullOrEmpty(v.ClaimAmount) ? "0.00" : v.ClaimAmount;
				            // The row is stored only after it has been normalised, so the saved
				            // copy already carries the "A_" ID and the default amounts.
				            repoTravelMode.Insert(v, AppFindObj.ApplicationID);
				        }

				        // This needs at least one row when Flag is true, and ExpenseDate must be
				        // exactly dd/MM/yyyy or ParseExact throws. The picker is set to the day
				        // after the first row's date.
				        DateTime dtTravelDate = DateTime.ParseExact(obj.SbTravelExpenseList[0].ExpenseDate,
			                "dd/MM/yyyy", CultureInfo.InvariantCulture);
			            DpckrTravelDate_A.Date = dtTravelDate.AddDays(1);

			            // totalAmount is a double, so it is formatted to two decimals. For
			            // example, 350.5 is shown as "350.50 ₹".
			            string strTotalAmount = string.IsNullOrEmpty(totalAmount.ToString()) ? "0.00 ₹" : string.Format("{0:0.00}", totalAmount) + " ₹";
			            TotalAmount_A.Text = "Travel Mode Expense Amount : " + strTotalAmount;

                        // On the first load the list is bound directly. On later loads the
                        // previous collection is emptied before the field and ItemsSource are
                        // pointed at the new response list.
                        if (lst_A.ItemsSource == null)
			            {
			                TravelExpensetemp = obj.SbTravelExpenseList;
			                lst_A.ItemsSource = TravelExpensetemp;
			            }
			            else
			            {
			                TravelExpensetemp.Clear();
			                TravelExpensetemp = obj.SbTravelExpenseList;
			                lst_A.ItemsSource = TravelExpensetemp;
			            }
			        }
			        else if (!obj.Flag)
			        {
			            // The grand total is still refreshed when this section has no rows.
			            string grandTotal = string.IsNullOrEmpty(obj.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", obj.GrandTotal) + " ₹";
			            GrandTotalAmount.Text = "Grand Total : " + grandTotal;
			            // With no rows, the picker falls back to the application's travel start
			            // date itself, with no extra day. If that date is empty, the picker is
			            // left unchanged.
			            if (!string.IsNullOrEmpty(AppFindObj.TravelFromDate))
			            {
			                DateTime dtTravelDate = DateTime.ParseExact(AppFindObj.TravelFromDate, "dd/MM/yyyy",
			                    CultureInfo.InvariantCulture);
			                DpckrTravelDate_A.Date = dtTravelDate;
			            }

			            TotalAmount_A.Text = "Travel Mode Expense Amount : 0.00 ₹";

			            // A list from an earlier load is replaced and then hidden. If nothing was
			            // loaded before, the binding is left untouched.
			            if (TravelExpensetemp != null)
			            {
			                TravelExpensetemp.Clear();
			                TravelExpensetemp = obj.SbTravelExpenseList;
			                lst_A.ItemsSource = TravelExpensetemp;
			            }
			            lst_A.IsEnabled = false;
			            lst_A.IsVisible = false;
			            NoRecordFoundA.IsVisible = true;
			        }
			    }
			    else
			    {
			        // A null response is reported as a server error. No labels or lists are
			        // changed.
			        await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
			    }
            }
			catch (WebException wex)
			{
				// A network failure shows a "not responding" alert, then hands the stack trace to
				// the platform ISaveException service under "Log.txt".
				await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
				await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", wex.StackTrace);
			}
		}

        /// <summary>
        /// Fills section B, following the same steps as section A with these differences: rows get
        /// the "B_" prefix and no Listtype, Amount is defaulted, and the date picker is set after
        /// the total is shown.
        /// </summary>
        private async Task GetLocalConvayanceExpense()
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<RootObjectTravelExpense>(ServiceURL.GetLocalConvayanceExpense + "?TravelExpenseApplicationID=" + strExpenseId1);
                RootObjectTravelExpense obj = response;
                if (obj != null)
                {
                    if (obj.Flag)
                    {
                        lst_B.IsEnabled = true;
                        lst_B.IsVisible = true;
                        NoRecordFoundB.IsVisible = false;

                        double totalAmount = 0;

                        string grandTotal = string.IsNullOrEmpty(obj.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", obj.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + grandTotal;


                        foreach (var v in obj.SbTravelExpenseList)
                        {
                            // The sum is taken before Amount is defaulted below, so empty amounts
                            // count as zero here as well.
                            totalAmount += string.IsNullOrEmpty(v.Amount) ? 0 : Convert.ToDouble(v.Amount);

                            if (!string.IsNullOrEmpty(AppFindObj.ApprovalStatus) && AppFindObj.ApprovalStatus.Contains("Already Approved"))
                            {
                                v.BtnVisibility = false;
                            }
                            else
                            {
                                v.BtnVisibility = true;
                            }

                            if (string.IsNullOrEmpty(v.ApproveAmount))
                            {
                                v.ApproveAmount = "0.00";
                            }

                            if (string.IsNullOrEmpty(v.AttachementLink))
                            {
                                v.ImageVisibity = false;
                                v.NoImageVisibity = true;
                            }
                            else
                            {
                                v.ImageVisibity = true;
                                v.NoImageVisibity = false;
                            }

                            // Same PDF rule as section A: the link moves to PdfAttachMent and the
                            // "pdf" marker replaces it.
                            if (!string.IsNullOrEmpty(v.AttachementLink) && System.IO.Path.GetExtension(v.AttachementLink).ToLower().Contains("pdf"))
                            {
                                v.PdfAttachMent = v.AttachementLink;
                                v.AttachementLink = "pdf";
                            }
                            // The "B_" prefix separates conveyance IDs from the "A_" travel-mode
                            // IDs, for example "7" becomes "B_7".
                            v.TravelModeExpenseID = "B_" + v.TravelModeExpenseID;
                            v.HeaderColor = Color.FromRgba(126, 126, 126,50);

                            if (string.IsNullOrEmpty(v.Warning))
                            {
                                v.Visibility = false;
                            }
                            else
                            {
                                v.Visibility = true;
                            }

                            // Unlike section A, Amount is also defaulted to "0.00", so both the
                            // stored and the displayed row show a value.
                            v.Amount = string.IsNullOrEmpty(v.Amount) ? "0.00" : v.Amount;
                            v.EligibleAmount = string.IsNullOrEmpty(v.EligibleAmount) ? "0.00" : v.EligibleAmount;
                            v.ClaimAmount = string.IsNullOrEmpty(v.ClaimAmount) ? "0.00" : v.ClaimAmount;
                            
                            if (AppFindObj != null)
                            {
                                // Rows are saved under the application's ID, just as in section A.
                                repoLocalConvayance.Insert(v, AppFindObj.ApplicationID);
                            }
                        }
                        string strTotalAmount = string.IsNullOrEmpty(totalAmount.ToString()) ? "0.00 ₹" : string.Format("{0:0.00}", totalAmount) + " ₹";
                        TotalAmount_B.Text = "Conveyance Auto/Taxi Expense Amount : " + strTotalAmount;

                        // This relies on the same conditions as section A: at least one row and
                        // dd/MM/yyyy dates. The picker becomes the first row's date plus one day.
                        DateTime dtClaimFromDate = DateTime.ParseExact(obj.SbTravelExpenseList[0].ExpenseDate,
                                "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        DpckrTravelDate_B.Date = dtClaimFromDate.AddDays(1);

                        // Uses the same first-load versus reload rule as section A, this time with
                        // LocalConvayance.
                        if (lst_B.ItemsSource == null)
                        {
                            LocalConvayance = obj.SbTravelExpenseList;
                            lst_B.ItemsSource = LocalConvayance;
                        }
                        else
                        {
                            LocalConvayance.Clear();
                            LocalConvayance = obj.SbTravelExpenseList;
                            lst_B.ItemsSource = LocalConvayance;
                        }
                    }
                    else if (!obj.Flag)
                    {
                        string grandTotal = string.IsNullOrEmpty(obj.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", obj.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + grandTotal;
                        // With no rows, the picker uses the travel start date directly, when one
                        // is present.
                        if (!string.IsNullOrEmpty(AppFindObj.TravelFromDate))
                        {
                            DateTime dtTravelDate = DateTime.ParseExact(AppFindObj.TravelFromDate, "dd/MM/yyyy",
                            CultureInfo.InvariantCulture);
                            DpckrTravelDate_B.Date = dtTravelDate;
                        }

                        TotalAmount_B.Text = "Conveyance Auto/Taxi Expense Amount : 0.00 ₹";

                        // Rebinds only when conveyance rows were loaded before, then hides the
                        // list behind NoRecordFoundB.
                        if (LocalConvayance != null)
                        {
                            LocalConvayance.Clear();
                            LocalConvayance = obj.SbTravelExpenseList;
                            lst_B.ItemsSource = LocalConvayance;
                        }
                        lst_B.IsEnabled = false;
                        lst_B.IsVisible = false;
                        NoRecordFoundB.IsVisible = true;
                    }
                }
                else
                {
                    // A null response leaves section B as it was and only shows the server error.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException wex)
            {
                // Network failures are handled the same way as in section A: an alert, then the
                // stack trace sent to "Log.txt".
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", wex.StackTrace);
            }
        }
	}
}
