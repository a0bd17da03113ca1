/*
 * Switches the travel expense page between six expense sections when the expense-type picker
 * changes, and fills the chosen section's list. Picker indices 0 to 5 each make one stack (StackA
 * to StackF) visible and enabled, hide and disable the other five, and reset that section's entry
 * fields. When a connection is available, the handler shows the grand-total panel and runs the
 * category's server loaders between the busy indicator and the DisableButtons calls. When offline,
 * it shows a toast and, if AppFindObj holds an application ID, builds the section's list from the
 * local repository, sums the amounts into the section total label and refreshes the grand-total
 * label from AppFindObj.GrandTotal. Each offline load replaces a list field shared with the rest
 * of the class (TravelExpensetemp, LocalConvayance, LodgingExpense, TravelMeal,
 * PersonalConvayance, TravelTour), and any index outside 0 to 5 changes nothing.
 */
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        private async void TravelExpense_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A picker with no selection reports -1, which falls through to the default case and
            // leaves every section as it was. Indices follow the picker's item order, as the label
            // texts below show: 0 travel mode, 1 auto or taxi conveyance, 2 lodging, 3 meals, 4
            // personal conveyance, 5 other.
            int Type = pickerTravelExpense.SelectedIndex;
            switch (Type)
            {
                // For travel mode, the section's fields are reset and its stack enabled before any
                // data is fetched, so the online loaders and the offline rebuild both work on a
                // cleared section.
                case 0:
                    lblExpenseType.Text = "Travel Mode Expense";
                    // Every case sets all six stacks, not just the new one, so switching from any
                    // earlier choice leaves exactly one section on screen.
                    StackA.IsVisible = true;
                    StackB.IsVisible = false;
                    StackC.IsVisible = false;
                    StackD.IsVisible = false;
                    StackE.IsVisible = false;
                    StackF.IsVisible = false;

                    // IsEnabled follows IsVisible for all six stacks, so only the shown section's
                    // controls take input.
                    StackA.IsEnabled = true;
                    StackB.IsEnabled = false;
                    StackC.IsEnabled = false;
                    StackD.IsEnabled = false;
                    StackE.IsEnabled = false;
                    StackF.IsEnabled = false;
                    ClearAContent();

                    // From here the online path hands loading to the server methods, while the
                    // offline path rebuilds the list itself from local storage.
                    if (App.CheckInternetConnection())
                    {
                        // The grand-total panel is shown only on the online path; the offline path
                        // hides it, although it may still update the label inside it.
                        GrandTotalMaxMin.IsVisible = true;

                        // The running indicator and DisableButtons(false) are set before the
                        // awaits, and the matching reset with DisableButtons(true) comes after
                        // both loaders complete.
                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // The two loads are awaited one after the other, so the summary request
                        // starts only after the travel mode entries have finished loading. No
                        // other case loads the expense summary.
                        await GetTravelModeExpense();
                        await getExpenseSummary();
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    else
                    {
                        GrandTotalMaxMin.IsVisible = false;
                        // The offline toast is shown whether or not an application ID is
                        // available.
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        // With no application ID there is nothing to look up, so after the toast
                        // the section keeps whatever list, totals and placeholder it showed
                        // before.
                        if (AppFindObj.ApplicationID != null)
                        {
                            // Reads the travel mode rows stored on the device for the current
                            // application ID.
                            List<TravelModeList> list = repoTravelMode.GetData(AppFindObj.ApplicationID);
                            // A fresh list instance replaces the field on each offline load, so
                            // the list previously bound to lst_A is left untouched and the new one
                            // is bound below.
                            TravelExpensetemp = new List<SbTravelExpenseList>();
                            if (list != null && list.Count != 0)
                            {
                                TravelExpensetemp.Clear();

                                // When rows exist, the list is enabled and shown and the "no
                                // record" placeholder is hidden, which is the reverse of the empty
                                // branch further down.
                                lst_A.IsEnabled = true;
                                lst_A.IsVisible = true;
                                NoRecordFoundA.IsVisible = false;

                                // Running total of this section's amounts as a double. It starts
                                // at zero on each load, so totals from an earlier selection never
                                // carry over.
                                double totalexpense = 0;
                                foreach (var item in list)
                                {
                                    SbTravelExpenseList obj = new SbTravelExpenseList();
                                    if (!string.IsNullOrEmpty(item.Amount))
                                        totalexpense = totalexpense + Convert.ToDouble(item.Amount);
                                    obj.Amount = item.Amount;
                                    obj.ApproveAmount = item.ApproveAmount;
                                    // ImageVisibity and NoImageVisibity are always opposite: an
                                    // attachment link shows the image, and a missing one shows the
                                    // no-image state.
                                    if (string.IsNullOrEmpty(item.AttachementLink))
                                    {
                                        obj.ImageVisibity = false;
                                        obj.NoImageVisibity = true;
                                    }
                                    else
                                    {
                                        obj.ImageVisibity = true;
                                        obj.NoImageVisibity = false;
                                    }
                                    obj.AttachementLink = item.AttachementLink;
                                    obj.Details = item.Details;
                                    obj.ExpenseDate = item.ExpenseDate;
                                    obj.Listtype = item.Listtype;
                                    obj.TicketNo = item.TicketNo;
                                    obj.TravelClass = item.TravelClass;
                                    obj.TravelModeExpenseID = item.TravelModeExpenseID;
                                    obj.TravelMode = item.TravelMode;
                                    obj.Visibility = item.Visibility;
                                    obj.Warning = item.Warning;
                                    // Every row built offline gets BtnVisibility false.
                                    obj.BtnVisibility = false;
                                    TravelExpensetemp.Add(obj);
                                }
                                // The list view is bound only after the list is fully built,
                                // because a plain List raises no change notifications. Binding it
                                // earlier would leave later rows off screen.
                                lst_A.ItemsSource = TravelExpensetemp;

                                // A null GrandTotal leaves the grand-total label as it was. An
                                // empty one shows "0.00 ₹". Any other value is passed through the
                                // 0.00 format and followed by " ₹".
                                if (AppFindObj.GrandTotal != null)
                                {
                                    string AmntForGrandTotal = string.IsNullOrEmpty(AppFindObj.GrandTotal) ? "0.00 ₹" : (String.Format("{0:0.00}", AppFindObj.GrandTotal) + " ₹");
                                    GrandTotalAmount.Text = "Grand Total : " + AmntForGrandTotal;
                                }
                                // Example: stored amounts "120.5", "" and "79.5" sum to 200, which
                                // formats as "200.00", so the label reads "Travel Mode Expense
                                // Amount : 200.00 ₹". With no rows this line is not reached,
                                // because the empty branch below runs instead.
                                string AmntForExpenseTotal = string.IsNullOrEmpty(totalexpense.ToString()) ? "0.00 ₹" : (String.Format("{0:0.00}", totalexpense) + " ₹");
                                TotalAmount_A.Text = "Travel Mode Expense Amount : " + AmntForExpenseTotal;
                            }
                            else
                            {
                                // A null or empty result unbinds the list, hides it and shows the
                                // placeholder, so rows from an earlier load are not left on
                                // screen.
                                lst_A.ItemsSource = null;
                                TravelExpensetemp.Clear();
                                lst_A.IsEnabled = false;
                                lst_A.IsVisible = false;
                                NoRecordFoundA.IsVisible = true;
                            }
                        }
                    }
                    break;

                // For auto or taxi conveyance, unlike most cases, ClearBContent and the enable
                // flags run at the end, after the online load or the offline rebuild has filled
                // lst_B.
                case 1:
                    lblExpenseType.Text = "Conveyance – Auto / Taxi Expense";
                    StackA.IsVisible = false;
                    StackB.IsVisible = true;
                    StackC.IsVisible = false;
                    StackD.IsVisible = false;
                    StackE.IsVisible = false;
                    StackF.IsVisible = false;

                    if (App.CheckInternetConnection())
                    {
                        GrandTotalMaxMin.IsVisible = true;

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // The travel class lookup is fetched only while DicTraveClass_B is empty.
                        // When it already holds entries, only the conveyance entries are reloaded,
                        // and the lookup is always ready before those entries load.
                        if (DicTraveClass_B.Count <= 0)
                            await TravelClass_APopulate();
                        // Awaited after the lookup, so the conveyance entries load only once the
                        // lookup step has completed or been skipped.
                        await GetLocalConvayanceExpense();
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    else
                    {
                        GrandTotalMaxMin.IsVisible = false;
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        // Same guard as the other sections: without an application ID, only the
                        // toast is shown.
                        if (AppFindObj.ApplicationID != null)
                        {
                            // Reads this application's locally stored conveyance rows.
                            List<LocalConvayanceList> LocalConvayanceData = repoLocalConvayance.GetData(AppFindObj.ApplicationID);
                            // Replaces the shared LocalConvayance field with a new list on each
                            // offline load, as the other sections do with their own fields.
                            LocalConvayance = new List<SbTravelExpenseList>();
                            if (LocalConvayanceData != null && LocalConvayanceData.Count != 0)
                            {
                                LocalConvayance.Clear();

                                lst_B.IsEnabled = true;
                                lst_B.IsVisible = true;
                                NoRecordFoundB.IsVisible = false;

                                double totalexpense = 0;
                                foreach (var item in LocalConvayanceData)
                                {
                                    SbTravelExpenseList obj = new SbTravelExpenseList();
                                    // Amounts are added in stored order. Blank ones are skipped,
                                    // and a non-numeric one throws during parsing.
                                    if (!string.IsNullOrEmpty(item.Amount))
                                        totalexpense = totalexpense + Convert.ToDouble(item.Amount);
                                    obj.Amount = item.Amount;
                                    obj.ApproveAmount = item.ApproveAmount;
                                    obj.AttachementLink = item.AttachementLink;
                                    if (string.IsNullOrEmpty(item.AttachementLink))
                                    {
                                        obj.ImageVisibity = false;
                                        obj.NoImageVisibity = true;
                                    }
                                    else
                                    {
                                        obj.ImageVisibity = true;
                                        obj.NoImageVisibity = false;
                                    }
                                    obj.Details = item.Details;
                                    obj.ExpenseDate = item.ExpenseDate;
                                    obj.Listtype = item.Listtype;
                                    obj.TicketNo = item.TicketNo;
                                    obj.TravelClass = item.TravelClass;
                                    obj.TravelModeExpenseID = item.TravelModeExpenseID;
                                    obj.TravelMode = item.TravelMode;
                                    obj.Visibility = item.Visibility;
                                    obj.Warning = item.Warning;
                                    obj.BtnVisibility = false;
                                    LocalConvayance.Add(obj);
                                }
                                // Bound after the loop for the same reason as in section A: the
                                // plain list does not report rows added later.
                                lst_B.ItemsSource = LocalConvayance;

                                if (AppFindObj.GrandTotal != null)
                                {
                                    string AmntForGrandTotal = string.IsNullOrEmpty(AppFindObj.GrandTotal) ? "0.00 ₹" : (String.Format("{0:0.00}", AppFindObj.GrandTotal) + " ₹");
                                    GrandTotalAmount.Text = "Grand Total : " + AmntForGrandTotal;
                                }
                                // Example: amounts "50" and "75.25" give 125.25, so the label
                                // reads "Travel Mode Expense Amount : 125.25 ₹".
                                string AmntForExpenseTotal = string.IsNullOrEmpty(totalexpense.ToString()) ? "0.00 ₹" : (String.Format("{0:0.00}", totalexpense) + " ₹");
                                TotalAmount_B.Text = "Travel Mode Expense Amount : " + AmntForExpenseTotal;
                            }
                            else
                            {
                                // The empty result resets section B to its placeholder state.
                                lst_B.ItemsSource = null;
                                LocalConvayance.Clear();
                                lst_B.IsEnabled = false;
                                lst_B.IsVisible = false;
                                NoRecordFoundB.IsVisible = true;
                            }
                        }
                    }
                    // Reached on both paths and with or without an application ID, so section B's
                    // fields are reset after the list has been filled.
                    ClearBContent();
                    // Enabling is applied last in this case, so StackB is enabled only after the
                    // awaited loads have finished.
                    StackA.IsEnabled = false;
                    StackB.IsEnabled = true;
                    StackC.IsEnabled = false;
                    StackD.IsEnabled = false;
                    StackE.IsEnabled = false;
                    StackF.IsEnabled = false;
                    break;

                // Lodging follows the travel mode order: reset the fields and enable the stack
                // first, then load.
                case 2:
                    lblExpenseType.Text = "Travel Lodging Expense";
                    StackA.IsVisible = false;
                    StackB.IsVisible = false;
                    StackC.IsVisible = true;
                    StackD.IsVisible = false;
                    StackE.IsVisible = false;
                    StackF.IsVisible = false;
                    ClearCContent();

                    StackA.IsEnabled = false;
                    StackB.IsEnabled = false;
                    StackC.IsEnabled = true;
                    StackD.IsEnabled = false;
                    StackE.IsEnabled = false;
                    StackF.IsEnabled = false;

                    if (App.CheckInternetConnection())
                    {
                        GrandTotalMaxMin.IsVisible = true;

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // A single awaited loader fills section C online. No lookup or summary is
                        // fetched in this case.
                        await GetTravelLodgingExpense();
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    else
                    {
                        GrandTotalMaxMin.IsVisible = false;
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        if (AppFindObj.ApplicationID != null)
                        {
                            // Reads this application's locally stored lodging rows.
                            List<LodgingExpenseList> list = repoLodgingExpense.GetData(AppFindObj.ApplicationID);
                            // Lodging rows use their own list item type, which carries city,
                            // eligible amount and date-range fields that the travel mode items
                            // lack.
                            LodgingExpense = new List<SbTravelLoadgingExpenseList>();
                            if (list != null && list.Count != 0)
                            {
                                LodgingExpense.Clear();

                                lst_C.IsEnabled = true;
                                lst_C.IsVisible = true;
                                NoRecordFoundC.IsVisible = false;

                                double totalexpense = 0;
                                foreach (var item in list)
                                {
                                    SbTravelLoadgingExpenseList obj = new SbTravelLoadgingExpenseList();
                                    // The lodging total is summed from ExpenseAmount rather than
                                    // Amount, with the same skip on blank values and the same
                                    // exception on non-numeric text.
                                    if (!string.IsNullOrEmpty(item.ExpenseAmount))
                                        totalexpense = totalexpense + Convert.ToDouble(item.ExpenseAmount);
                                    obj.ApproveAmount = item.ApproveAmount;
                                    obj.AttachmentLink = item.AttachmentLink;
                                    if (string.IsNullOrEmpty(item.AttachmentLink))
                                    {
                                        obj.ImageVisibity = false;
                                        obj.NoImageVisibity = true;
                                    }
                                    else
                                    {
                                        obj.ImageVisibity = true;
                                        obj.NoImageVisibity = false;
                                    }
                                    obj.BtnVisibility = false;
                                    // The city ID and name are copied together, so each row keeps
                                    // both the identifier and its display name.
                                    obj.CityID = item.CityID;
                                    obj.CityName = item.CityName;
                                    obj.Details = item.Details;
                                    obj.EligibleAmount = item.EligibleAmount;
                                    obj.ExpenseAmount = item.ExpenseAmount;
                                    obj.ExpenseDate = item.ExpenseDate;
                                    obj.ExpenseFromDate = item.ExpenseFromDate;
                                    obj.ExpenseToDate = item.ExpenseToDate;
                                    obj.Listtype = item.Listtype;
                                    obj.TravelLoadgingExpenseID = item.TravelLoadgingExpenseID;
                                    obj.Visibility = item.Visibility;
                                    obj.Warning = item.Warning;
                                    LodgingExpense.Add(obj);
                                }
                                // Section C's list is bound after the loop, once all rows have
                                // been added.
                                lst_C.ItemsSource = LodgingExpense;

                                if (AppFindObj.GrandTotal != null)
                                {
                                    // The grand total comes from the shared AppFindObj rather than
                                    // from these rows, so it can differ from the section total
                                    // below.
                                    string AmntForGrandTotal = string.IsNullOrEmpty(AppFindObj.GrandTotal) ? "0.00 ₹" : (String.Format("{0:0.00}", AppFindObj.GrandTotal) + " ₹");
                                    GrandTotalAmount.Text = "Grand Total : " + AmntForGrandTotal;
                                }
                                string AmntForExpenseTotal = string.IsNullOrEmpty(totalexpense.ToString()) ? "0.00 ₹" : (String.Format("{0:0.00}", totalexpense) + " ₹");
                                // Example: two lodging rows of "1000" and "1500.5" give 2500.5, so
                                // the label reads "Travel Mode Expense Amount : 2500.50 ₹".
                                TotalAmount_C.Text = "Travel Mode Expense Amount : " + AmntForExpenseTotal;
                            }
                            else
                            {
                                // With no lodging rows, section C shows only its placeholder.
                                lst_C.ItemsSource = null;
                                LodgingExpense.Clear();
                                lst_C.IsEnabled = false;
                                lst_C.IsVisible = false;
                                NoRecordFoundC.IsVisible = true;
                            }
                        }
                    }
                    break;

                // Meals use the same reset, enable, then load order as lodging.
                case 3:
                    lblExpenseType.Text = "Travel Meals Expense";
                    StackA.IsVisible = false;
                    StackB.IsVisible = false;
                    StackC.IsVisible = false;
                    StackD.IsVisible = true;
                    StackE.IsVisible = false;
                    StackF.IsVisible = false;
                    ClearDContent();

                    StackA.IsEnabled = false;
                    StackB.IsEnabled = false;
                    StackC.IsEnabled = false;
                    StackD.IsEnabled = true;
                    StackE.IsEnabled = false;
                    StackF.IsEnabled = false;

                    if (App.CheckInternetConnection())
                    {
                        GrandTotalMaxMin.IsVisible = true;

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // Online, meals are filled by one awaited loader.
                        await GetTravelMealExpense();
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    else
                    {
                        GrandTotalMaxMin.IsVisible = false;
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        if (AppFindObj.ApplicationID != null)
                        {
                            // Reads this application's locally stored meal rows.
                            List<MealExpenseList> list = repoMealExpense.GetData(AppFindObj.ApplicationID);
                            TravelMeal = new List<SbTravelMealExpenseList>();
                            if (list != null && list.Count != 0)
                            {
                                TravelMeal.Clear();

                                lst_D.IsEnabled = true;
                                lst_D.IsVisible = true;
                                NoRecordFoundD.IsVisible = false;

                                double totalexpense = 0;
                                foreach (var item in list)
                                {
                                    SbTravelMealExpenseList obj = new SbTravelMealExpenseList();
                                    // The meal total is also summed from ExpenseAmount, with blank
                                    // values skipped.
                                    if (!string.IsNullOrEmpty(item.ExpenseAmount))
                                        totalexpense = totalexpense + Convert.ToDouble(item.ExpenseAmount);
                                    obj.ApproveAmount = item.ApproveAmount;
                                    obj.AttachementLink = item.AttachementLink;
                                    if (string.IsNullOrEmpty(item.AttachementLink))
                                    {
                                        obj.ImageVisibity = false;
                                        obj.NoImageVisibity = true;
                                    }
                                    else
                                    {
                                        obj.ImageVisibity = true;
                                        obj.NoImageVisibity = false;
                                    }
                                    obj.BtnVisibility = false;
                                    obj.CityID = item.CityID;
                                    obj.CityName = item.CityName;
                                    obj.Details = item.Details;
                                    obj.EligibleAmount = item.EligibleAmount;
                                    obj.ExpenseAmount = item.ExpenseAmount;
                                    obj.ExpenseDate = item.ExpenseDate;
                                    // ExpenseType and withBill are copied only for meal rows; no
                                    // other section's item carries them.
                                    obj.ExpenseType = item.ExpenseType;
                                    obj.Listtype = item.Listtype;
                                    obj.TravelMealExpenseID = item.TravelMealExpenseID;
                                    obj.Visibility = item.Visibility;
                                    obj.Warning = item.Warning;
                                    obj.withBill = item.withBill;
                                    TravelMeal.Add(obj);
                                }
                                // Bound after the loop so that every meal row appears.
                                lst_D.ItemsSource = TravelMeal;

                                if (AppFindObj.GrandTotal != null)
                                {
                                    string AmntForGrandTotal = string.IsNullOrEmpty(AppFindObj.GrandTotal) ? "0.00 ₹" : (String.Format("{0:0.00}", AppFindObj.GrandTotal) + " ₹");
                                    GrandTotalAmount.Text = "Grand Total : " + AmntForGrandTotal;
                                }
                                string AmntForExpenseTotal = string.IsNullOrEmpty(totalexpense.ToString()) ? "0.00 ₹" : (String.Format("{0:0.00}", totalexpense) + " ₹");
                                // Example: meal amounts "200" and "" give 200, so the label reads
                                // "Travel Mode Expense Amount : 200.00 ₹".
                                TotalAmount_D.Text = "Travel Mode Expense Amount : " + AmntForExpenseTotal;
                            }
                            else
                            {
                                // An empty or null meal result unbinds lst_D and shows
                                // NoRecordFoundD.
                                lst_D.ItemsSource = null;
                                TravelMeal.Clear();
                                lst_D.IsEnabled = false;
                                lst_D.IsVisible = false;
                                NoRecordFoundD.IsVisible = true;
                            }
                        }
                    }
                    break;

                // Personal conveyance, like case 1, loads first and only resets its fields and
                // enables StackE at the end of the case.
                case 4:
                    lblExpenseType.Text = "Travel Personal Conveyance Expense";
                    StackA.IsVisible = false;
                    StackB.IsVisible = false;
                    StackC.IsVisible = false;
                    StackD.IsVisible = false;
                    StackE.IsVisible = true;
                    StackF.IsVisible = false;

                    if (App.CheckInternetConnection())
                    {
                        GrandTotalMaxMin.IsVisible = true;

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // Online, section E is filled by LoadingContentAsyncE, awaited between the
                        // indicator start and the DisableButtons(true) reset.
                        await LoadingContentAsyncE();
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    else
                    {
                        GrandTotalMaxMin.IsVisible = false;
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        if (AppFindObj.ApplicationID != null)
                        {
                            // Reads this application's locally stored personal conveyance rows.
                            List<PersonalExpenseList> list = repoPersonalExpense.GetData(AppFindObj.ApplicationID);
                            // Personal conveyance rows are built as SbTravelOtherExpenseList
                            // items, which carry distance and vehicle type.
                            PersonalConvayance = new List<SbTravelOtherExpenseList>();
                            if (list != null && list.Count != 0)
                            {
                                PersonalConvayance.Clear();

                                lst_E.IsEnabled = true;
                                lst_E.IsVisible = true;
                                NoRecordFoundE.IsVisible = false;

                                double totalexpense = 0;
                                foreach (var item in list)
                                {
                                    SbTravelOtherExpenseList obj = new SbTravelOtherExpenseList();
                                    // Summed from ExpenseAmount, with the same blank-skip and
                                    // parse rules as the other sections.
                                    if (!string.IsNullOrEmpty(item.ExpenseAmount))
                                        totalexpense = totalexpense + Convert.ToDouble(item.ExpenseAmount);
                                    // This item type uses ApprovedAmount, where the earlier
                                    // sections use ApproveAmount.
                                    obj.ApprovedAmount = item.ApprovedAmount;
                                    obj.AttachementLink = item.AttachementLink;
                                    if (string.IsNullOrEmpty(item.AttachementLink))
                                    {
                                        obj.ImageVisibity = false;
                                        obj.NoImageVisibity = true;
                                    }
                                    else
                                    {
                                        obj.ImageVisibity = true;
                                        obj.NoImageVisibity = false;
                                    }
                                    obj.BtnVisibility = false;
                                    obj.Details = item.Details;
                                    // Distance and VehicleTypeID are carried over so each row
                                    // keeps the values its eligible amount was recorded against.
                                    obj.Distance = item.Distance;
                                    obj.EligibleAmount = item.EligibleAmount;
                                    obj.ExpenseAmount = item.ExpenseAmount;
                                    obj.ExpenseDate = item.ExpenseDate;
                                    obj.Listtype = item.Listtype;
                                    obj.TravelOtherlExpenseID = item.TravelOtherlExpenseID;
                                    obj.VehicleTypeID = item.VehicleTypeID;
                                    obj.Visibility = item.Visibility;
                                    obj.Warning = item.Warning;
                                    PersonalConvayance.Add(obj);
                                }
                                // Bound after the loop so that every personal conveyance row
                                // appears.
                                lst_E.ItemsSource = PersonalConvayance;

                                if (AppFindObj.GrandTotal != null)
                                {
                                    string AmntForGrandTotal = string.IsNullOrEmpty(AppFindObj.GrandTotal) ? "0.00 ₹" : (String.Format("{0:0.00}", AppFindObj.GrandTotal) + " ₹");
                                    GrandTotalAmount.Text = "Grand Total : " + AmntForGrandTotal;
                                }
                                string AmntForExpenseTotal = string.IsNullOrEmpty(totalexpense.ToString()) ? "0.00 ₹" : (String.Format("{0:0.00}", totalexpense) + " ₹");
                                // Example: amounts "30.5" and "19.5" give 50, so the label reads
                                // "Travel Mode Expense Amount : 50.00 ₹".
                                TotalAmount_E.Text = "Travel Mode Expense Amount : " + AmntForExpenseTotal;
                            }
                            else
                            {
                                // With no personal conveyance rows, section E falls back to its
                                // placeholder.
                                lst_E.ItemsSource = null;
                                PersonalConvayance.Clear();
                                lst_E.IsEnabled = false;
                                lst_E.IsVisible = false;
                                NoRecordFoundE.IsVisible = true;
                            }
                        }
                    }
                    // Reached on both paths, so section E's fields are cleared after its list has
                    // been loaded or rebuilt.
                    ClearEContent();

                    StackA.IsEnabled = false;
                    StackB.IsEnabled = false;
                    StackC.IsEnabled = false;
                    StackD.IsEnabled = false;
                    StackE.IsEnabled = true;
                    StackF.IsEnabled = false;
                    break;

                // The other-expenses section resets its fields and enables StackF before loading,
                // like cases 0, 2 and 3.
                case 5:
                    lblExpenseType.Text = "Travel Other Expense";
                    StackA.IsVisible = false;
                    StackB.IsVisible = false;
                    StackC.IsVisible = false;
                    StackD.IsVisible = false;
                    StackE.IsVisible = false;
                    StackF.IsVisible = true;
                    ClearFContent();

                    StackA.IsEnabled = false;
                    StackB.IsEnabled = false;
                    StackC.IsEnabled = false;
                    StackD.IsEnabled = false;
                    StackE.IsEnabled = false;
                    StackF.IsEnabled = true;

                    if (App.CheckInternetConnection())
                    {
                        GrandTotalMaxMin.IsVisible = true;

                        MainIndicator.IsRunning = true;
                        DisableButtons(false);
                        // The other-expense type lookup is fetched only while DicOtherType_F is
                        // empty, and it is awaited before the entries load.
                        if (DicOtherType_F.Count <= 0)
                            await OtherExpenseFill();
                        // Awaited after the lookup, so section F's entries load only once the
                        // lookup step is complete or skipped.
                        await LoadingContentAsyncF();
                        MainIndicator.IsRunning = false;
                        DisableButtons(true);
                    }
                    else
                    {
                        GrandTotalMaxMin.IsVisible = false;
                        HelperToast.ShortMessage(AppResources.OffLineModeAlert);
                        if (AppFindObj.ApplicationID != null)
                        {
                            // Reads this application's locally stored other-expense rows.
                            List<OtherExpenseList> list = repoOtherExpense.GetData(AppFindObj.ApplicationID);
                            // Other-expense rows are built as SbTravelTourExpenseLst items, which
                            // keep OtherTypeID alongside the amounts.
                            TravelTour = new List<SbTravelTourExpenseLst>();
                            if (list != null && list.Count != 0)
                            {
                                TravelTour.Clear();

                                lst_F.IsEnabled = true;
                                lst_F.IsVisible = true;
                                NoRecordFoundF.IsVisible = false;

                                double totalexpense = 0;
                                foreach (var item in list)
                                {
                                    SbTravelTourExpenseLst obj = new SbTravelTourExpenseLst();
                                    // Summed from ExpenseAmount, so a blank entry adds nothing and
                                    // non-numeric text throws during parsing.
                                    if (!string.IsNullOrEmpty(item.ExpenseAmount))
                                        totalexpense = totalexpense + Convert.ToDouble(item.ExpenseAmount);
                                    obj.ApprovedAmount = item.ApprovedAmount;
                                    obj.AttachementLink = item.AttachementLink;
                                    if (string.IsNullOrEmpty(item.AttachementLink))
                                    {
                                        obj.ImageVisibity = false;
                                        obj.NoImageVisibity = true;
                                    }
                                    else
                                    {
                                        obj.ImageVisibity = true;
                                        obj.NoImageVisibity = false;
                                    }
                                    obj.BtnVisibility = false;
                                    obj.Details = item.Details;
                                    obj.ExpenseAmount = item.ExpenseAmount;
                                    obj.ExpenseDate = item.ExpenseDate;
                                    obj.Listtype = item.Listtype;
                                    // OtherTypeID is copied as the stored ID.
                                    obj.OtherTypeID = item.OtherTypeID;
                                    obj.TourOtherlExpenseID = item.TourOtherlExpenseID;
                                    obj.Visibility = item.Visibility;
                                    TravelTour.Add(obj);
                                }
                                // Bound after the loop so that every other-expense row appears.
                                lst_F.ItemsSource = TravelTour;

                                if (AppFindObj.GrandTotal != null)
                                {
                                    string AmntForGrandTotal = string.IsNullOrEmpty(AppFindObj.GrandTotal) ? "0.00 ₹" : (String.Format("{0:0.00}", AppFindObj.GrandTotal) + " ₹");
                                    GrandTotalAmount.Text = "Grand Total : " + AmntForGrandTotal;
                                }

                                // Example: amounts "10" and "15.75" give 25.75, so the label reads
                                // "Travel Mode Expense Amount : 25.75 ₹".
                                string AmntForExpenseTotal = string.IsNullOrEmpty(totalexpense.ToString()) ? "0.00 ₹" : (String.Format("{0:0.00}", totalexpense) + " ₹");
                                TotalAmount_F.Text = "Travel Mode Expense Amount : " + AmntForExpenseTotal;
                            }
                            else
                            {
                                // An empty or null other-expense result unbinds lst_F and shows
                                // NoRecordFoundF.
                                lst_F.ItemsSource = null;
                                TravelTour.Clear();
                                lst_F.IsEnabled = false;
                                lst_F.IsVisible = false;
                                NoRecordFoundF.IsVisible = true;
                            }
                        }
                    }
                    break;

                // Any other index, including -1 for no selection, leaves every stack, list and
                // label unchanged.
                default:
                    break;
            }
        }
    }
}
