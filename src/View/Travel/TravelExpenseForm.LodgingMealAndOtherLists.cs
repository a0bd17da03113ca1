/*
 * Loads the lodging, meal and other travel-expense rows of one expense application from the web
 * service, prepares each row for display, saves it through a repository and binds the rows to that
 * section's list view. All three loaders follow the same flow: fetch by strExpenseId1, branch on
 * the response Flag, sum the rows' ExpenseAmount into a section total, fill empty amount fields
 * with "0.00", mark each attachment as an image or a PDF, prefix row IDs with the section letter
 * C, D or E, and swap the bound collection. Each loader writes the shared GrandTotalAmount label
 * from its own response, so the label shows the value from whichever call finishes last. All three
 * read AppFindObj for the approval status, application ID and travel start date, so AppFindObj
 * must be set before any of them runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.NetworkInformation;
namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// Fetches the lodging rows for strExpenseId1. When Flag is true, it shows list lst_C with
        /// the prepared rows. When Flag is false, it hides the list and shows NoRecordFoundC. A
        /// null response brings up a server-error alert. Only WebException is caught here, so other
        /// exceptions, such as a date text that fails to parse, reach the caller.
        /// </summary>
        async Task GetTravelLodgingExpense()
        {
            try
            {
                string _strUri = ServiceURL.GetTravelLodgingExpense + "?TravelExpenseApplicationID=" + AppFindObj.TravelExpenseApplicationID;


                // The query string uses strExpenseId1, the same ID the meal and other-expense
                // requests use, and the shared helper returns the result typed as
                // RootObjectTravelLoadging.
                RootObjectTravelLoadging response = await GetResponseFromWebService.GetResponse<RootObjectTravelLoadging>(ServiceURL.GetTravelLodgingExpense + "?TravelExpenseApplicationID=" + strExpenseId1);

             
                if (response != null)
                {
                    // Flag true means rows came back, so the list is made visible and enabled and
                    // the empty-state label is hidden.
                    if (response.Flag)
                    {
                        lst_C.IsEnabled = true;
                        lst_C.IsVisible = true;
                        NoRecordFoundC.IsVisible = false;

                        Double TotalAmount = 0.0;
                        // GrandTotal is a string, so the {0:0.00} pattern does not reformat it. A
                        // value of "1234.5" shows as "Grand Total : 1234.5 ₹", and a null or empty
                        // value shows "0.00 ₹".
                        string _str1 = String.IsNullOrEmpty(response.GrandTotal) ?"0.00 ₹": string.Format("{0:0.00}", response.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + _str1;

                        foreach (SbTravelLoadgingExpenseList item in response.SbTravelLoadgingExpenseList)
                        {
                            TotalAmount = TotalAmount + Convert.ToDouble(item.ExpenseAmount);

                            // The edit buttons on every row are hidden once the application status
                            // text contains "Already Approved". Any other status, or no status at
                            // all, shows them.
                            if (!string.IsNullOrEmpty(AppFindObj.ApprovalStatus) && AppFindObj.ApprovalStatus.Contains("Already Approved"))
                                item.BtnVisibility = false;
                            else
                                item.BtnVisibility = true;

                            // Empty amounts become "0.00" so the row template always has a number
                            // to display.
                            if (String.IsNullOrEmpty(item.ApproveAmount))
                            {
                                item.ApproveAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.EligibleAmount))
                            {
                                item.EligibleAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.ExpenseAmount))
                            {
                                item.ExpenseAmount = "0.00";
                            }

                            // Exactly one of the two flags is true: a row with an attachment shows
                            // the image view, and a row without one shows the no-image
                            // placeholder.
                            if (String.IsNullOrEmpty(item.AttachmentLink))
                            {
                                item.ImageVisibity = false;
                                item.NoImageVisibity = true;
                            }
                            else
                            {
                                item.ImageVisibity = true;
                                item.NoImageVisibity = false;
                            }


                            // A link whose extension contains "pdf" in any case (for example
                            // "bill.PDF", which gives ".pdf") keeps its real address in
                            // PdfAttachMent. AttachmentLink is then replaced by the marker text
                            // "pdf", and ImageVisibity stays true from the step above.
                            if(!string.IsNullOrEmpty(item.AttachmentLink))
                            if (Path.GetExtension(item.AttachmentLink).ToLower().Contains("pdf"))
                            {
                                item.PdfAttachMent = item.AttachmentLink;
                                item.AttachmentLink = "pdf";
                            }


                            // The prefix is added before the row is stored, so both the list and
                            // the repository hold "C_17" for an ID of 17. Rows come fresh from
                            // each response, so every row gets the prefix exactly once.
                            item.TravelLoadgingExpenseID = "C_" + item.TravelLoadgingExpenseID;
                            // Grey 126,126,126 with an alpha of 50 out of 255 gives a faint,
                            // translucent header band.
                            item.HeaderColor = Color.FromRgba(126, 126, 126, 50);
                            // The warning banner is shown only when the row carries warning text.
                            item.Visibility = String.IsNullOrEmpty(item.Warning)? false:true;
                            item.ClaimAmount = String.IsNullOrEmpty(item.ClaimAmount) ? "0.00" : item.ClaimAmount;
                            
                            // Each prepared row, with its prefixed ID and zero defaults, is saved
                            // under the application ID through repoLodgingExpense.
                            if (AppFindObj != null)
                            {
                                repoLodgingExpense.Insert(item, AppFindObj.ApplicationID);

                            }
                        }
                        // The date picker is set to the day after the first row's ExpenseDate,
                        // which is read strictly as day/month/year. Text in any other form throws
                        // FormatException, which propagates out of this method.
                        DateTime FromDate = DateTime.ParseExact(response.SbTravelLoadgingExpenseList[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        DpckrExpense_C.Date = FromDate.AddDays(1);
                        // TotalAmount is a double, so the pattern gives two decimal places: 350.5
                        // shows as "350.50 ₹".
                        string _str = String.IsNullOrEmpty(TotalAmount.ToString()) ? "0.00 ₹" : string.Format("{0:0.00}", TotalAmount) + " ₹";
                        TotalAmount_C.Text = "Travel Lodging Expense Amount : " + _str;

                        // On the first load, the response list is bound directly. On later loads,
                        // the previously bound collection is cleared first and then replaced by
                        // the new response list.
                        if (lst_C.ItemsSource == null)
                        {
                            LodgingExpense = response.SbTravelLoadgingExpenseList;
                            lst_C.ItemsSource = LodgingExpense;
                        }
                        else
                        {
                            LodgingExpense.Clear();
                            LodgingExpense = response.SbTravelLoadgingExpenseList;
                            lst_C.ItemsSource = LodgingExpense;
                        }
                    }
                    else if (!response.Flag)
                    {
                        string _str = String.IsNullOrEmpty(response.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", response.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + _str;

                        if (!String.IsNullOrEmpty(AppFindObj.TravelFromDate))
                        {
                            DateTime FromDate = DateTime.ParseExact(AppFindObj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            DpckrExpense_C.Date = FromDate;
                        }

                        TotalAmount_C.Text = "Travel Lodging Expense Amount : 0.00 ₹";

                        // The old rows are cleared and the response list is bound only when a
                        // previous load left a collection behind.
                        if (LodgingExpense != null)
                        {
                            LodgingExpense.Clear();
                            LodgingExpense = response.SbTravelLoadgingExpenseList;
                            lst_C.ItemsSource = LodgingExpense;
                        }

                        lst_C.IsEnabled = false;
                        lst_C.IsVisible = false;
                        NoRecordFoundC.IsVisible = true;
                    }
                }
                else
                {
                    // A null response gets the server-error alert, while network failures are
                    // handled by the catch below.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch(WebException webEx)
            {
                // On a WebException, the code shows a not-responding alert and then writes the
                // stack trace to Log.txt through the platform ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                webEx = null;
            }
        }

        /// <summary>
        /// Loads meal rows with the same flow as the lodging loader, using lst_D, NoRecordFoundD,
        /// TotalAmount_D, DpckrExpense_D, repoMealExpense and the "D_" prefix. Here the attachment
        /// field is spelled AttachementLink.
        /// </summary>
        async Task GetTravelMealExpense()
        {
            try
            {
                RootObjectTravelMeal response = await GetResponseFromWebService.GetResponse<RootObjectTravelMeal>(ServiceURL.GetTravelMealExpense + "?TravelExpenseApplicationID=" + strExpenseId1);

                if (response != null)
                {
                    if (response.Flag)
                    {
                        lst_D.IsEnabled = true;
                        lst_D.IsVisible = true;
                        NoRecordFoundD.IsVisible = false;

                        Double TotalAmount = 0.0;

                        string _str1 = String.IsNullOrEmpty(response.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", response.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + _str1;

                        foreach (SbTravelMealExpenseList item in response.SbTravelMealExpenseList)
                        {
                            TotalAmount = TotalAmount + Convert.ToDouble(item.ExpenseAmount);

                            if (!string.IsNullOrEmpty(AppFindObj.ApprovalStatus) && AppFindObj.ApprovalStatus.Contains("Already Approved"))
                                item.BtnVisibility = false;
                            else
                                item.BtnVisibility = true;

                            if (String.IsNullOrEmpty(item.EligibleAmount))
                            {
                                item.EligibleAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.ApproveAmount))
                            {
                                item.ApproveAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.ExpenseAmount))
                            {
                                item.ExpenseAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.AttachementLink))
                            {
                                item.ImageVisibity = false;
                                item.NoImageVisibity = true;
                            }
                            else
                            {
                                item.ImageVisibity = true;
                                item.NoImageVisibity = false;
                            }
                            // The extension test runs only on a non-null, non-empty link, so
                            // Path.GetExtension always receives a real path whose result can be
                            // lowercased.
                            if(item.AttachementLink!=null && item.AttachementLink!="")
                            {
                           
                            if (Path.GetExtension(item.AttachementLink).ToLower().Contains("pdf"))
                            {
                                item.PdfAttachMent = item.AttachementLink;
                                item.AttachementLink = "pdf";
                            }
                            }

                            // For example, a meal ID of 8 becomes "D_8" in both the bound list and
                            // the repository copy.
                            item.TravelMealExpenseID = "D_" + item.TravelMealExpenseID;
                            item.HeaderColor = Color.FromRgba(126, 126, 126, 50);
                            item.Visibility = String.IsNullOrEmpty(item.Warning) ? false : true;
                            item.ClaimAmount = String.IsNullOrEmpty(item.ClaimAmount) ? "0.00" : item.ClaimAmount;
                            if (AppFindObj != null)
                            {
                                repoMealExpense.Insert(item, AppFindObj.ApplicationID);
                            }
                        }

                        DateTime FromDate = DateTime.ParseExact(response.SbTravelMealExpenseList[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        DpckrExpense_D.Date = FromDate.AddDays(1);

                        string _str = String.IsNullOrEmpty(TotalAmount.ToString()) ? "0.00 ₹" : string.Format("{0:0.00}", TotalAmount) + " ₹";
                        TotalAmount_D.Text = "Travel Meals Expense Amount : " + _str;

                        if (lst_D.ItemsSource == null)
                        {
                            TravelMeal = response.SbTravelMealExpenseList;
                            lst_D.ItemsSource = TravelMeal;
                        }
                        else
                        {
                            TravelMeal.Clear();
                            TravelMeal = response.SbTravelMealExpenseList;
                            lst_D.ItemsSource = TravelMeal;
                        }
                    }
                    else if (!response.Flag)
                    {
                        string _str1 = String.IsNullOrEmpty(response.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", response.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + _str1;

                        TotalAmount_D.Text = "Travel Meals Expense Amount : 0.00 ₹";

                        if (!String.IsNullOrEmpty(AppFindObj.TravelFromDate))
                        {
                            DateTime FromDate = DateTime.ParseExact(AppFindObj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            DpckrExpense_D.Date = FromDate;
                        }

                        if (TravelMeal != null)
                        {
                            TravelMeal.Clear();
                            TravelMeal = response.SbTravelMealExpenseList;
                            lst_D.ItemsSource = TravelMeal;
                        }

                        lst_D.IsEnabled = false;
                        lst_D.IsVisible = false;
                        NoRecordFoundD.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException webEx)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                webEx = null;
            }
        }
        /// <summary>
        /// Loads other-expense rows with the same flow, using lstOtherExpense,
        /// lblNoOtherExpenseFound, TotalAmount_E, repoOtherExpense and the "E_" prefix. It also
        /// looks up a type name for each row and has no date-picker step.
        /// </summary>
        async Task GetTravelOtherExpense()
        {
            try
            {
                string _strUri = ServiceURL.GetTravelOtherExpense + "?TravelExpenseApplicationID=" + strExpenseId1;

                RootObjectTravelOther response = await GetResponseFromWebService.GetResponse<RootObjectTravelOther>(_strUri);

        
                if (response != null)
                {
                    if (response.Flag)
                    {
                        lstOtherExpense.IsEnabled = true;
                        lstOtherExpense.IsVisible = true;
                        lblNoOtherExpenseFound.IsVisible = false;

                        Double TotalAmount = 0.0;

                        string _str1 = String.IsNullOrEmpty(response.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", response.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + _str1;

                        foreach (SbTravelTourExpenseLst item in response.SbTravelTourExpenseLst)
                        {
                            TotalAmount = TotalAmount + Convert.ToDouble(item.ExpenseAmount);
                            // BtnVisibility is set only when a status text exists. With an empty
                            // status, the row keeps the value it arrived with from the response.
                            if (!string.IsNullOrEmpty(AppFindObj.ApprovalStatus))
                            {
                                if (AppFindObj.ApprovalStatus.Contains("Already Approved"))
                                    item.BtnVisibility = false;
                                else
                                    item.BtnVisibility = true;
                            }

                            if (String.IsNullOrEmpty(item.EligibleAmount))
                            {
                                item.EligibleAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.ApprovedAmount))
                            {
                                item.ApprovedAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.ExpenseAmount))
                            {
                                item.ExpenseAmount = "0.00";
                            }

                            if (String.IsNullOrEmpty(item.AttachementLink))
                            {
                                item.ImageVisibity = false;
                                item.NoImageVisibity = true;
                            }
                            else
                            {
                                item.ImageVisibity = true;
                                item.NoImageVisibity = false;
                            }

                            if (!string.IsNullOrEmpty(item.AttachementLink) && Path.GetExtension(item.AttachementLink).ToLower().Contains("pdf"))
                            {
                                item.PdfAttachMent = item.AttachementLink;
                                item.AttachementLink = "pdf";
                            }


                            // OtherTypeLst pairs type IDs with display text. A matching key
                            // replaces the row's OtherTypeID with its Value, while an unknown ID
                            // is left as sent. Because this happens before Insert, the stored row
                            // also holds the display text.
                            if (OtherTypeLst.Exists(x=>x.Key== item.OtherTypeID))
                            {
                                item.OtherTypeID = OtherTypeLst.FirstOrDefault(x => x.Key == item.OtherTypeID).Value;
                            }
                                      
                            item.TourOtherlExpenseID = "E_" + item.TourOtherlExpenseID;
                            item.HeaderColor = Color.FromRgba(126, 126, 126, 50);
                            item.Visibility = String.IsNullOrEmpty(item.Warning) ? false : true;
                            item.ClaimAmount = String.IsNullOrEmpty(item.ClaimAmount) ? "0.00" : item.ClaimAmount;
                            if (AppFindObj != null)
                            {
                                repoOtherExpense.Insert(item, AppFindObj.ApplicationID);
                            }
                        }

                        string _str = String.IsNullOrEmpty(TotalAmount.ToString()) ? "0.00 ₹" : string.Format("{0:0.00}", TotalAmount) + " ₹";
                        TotalAmount_E.Text = "Travel Tour Other Expense Amount : " + _str;

                        if (lstOtherExpense.ItemsSource == null)
                        {
                            TraveTourOtherExpense = response.SbTravelTourExpenseLst;
                            lstOtherExpense.ItemsSource = TraveTourOtherExpense;
                        }
                        else
                        {
                            TraveTourOtherExpense.Clear();
                            TraveTourOtherExpense = response.SbTravelTourExpenseLst;
                            lstOtherExpense.ItemsSource = TraveTourOtherExpense;
                        }
                    }
                    else if (!response.Flag)
                    {
                        string _str1 = String.IsNullOrEmpty(response.GrandTotal) ? "0.00 ₹" : string.Format("{0:0.00}", response.GrandTotal) + " ₹";
                        GrandTotalAmount.Text = "Grand Total : " + _str1;

                        TotalAmount_E.Text = "Travel Tour Other Expense Amount : 0.00 ₹";

                        // Unlike the other two loaders, this reset also requires lstOtherExpense
                        // to already have a bound source.
                        if (TraveTourOtherExpense != null &&
                            lstOtherExpense.ItemsSource != null)
                        {
                            TraveTourOtherExpense.Clear();
                            TraveTourOtherExpense = response.SbTravelTourExpenseLst;
                            lstOtherExpense.ItemsSource = TraveTourOtherExpense;
                        }

                        lstOtherExpense.IsEnabled = false;
                        lstOtherExpense.IsVisible = false;
                        lblNoOtherExpenseFound.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException webEx)
            {
                // The inner try swallows any failure of the alert or the log write itself, so no
                // exception leaves this catch block.
                try
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                    await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
                    webEx = null;
                }
                catch (System.Exception es)
                {

                }

            }
        }
    }
}
