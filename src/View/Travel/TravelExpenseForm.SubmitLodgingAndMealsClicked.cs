/*
 * Click handlers for the lodging and meals save buttons: each validates its form in a fixed order,
 * shows the first failing rule as an alert, and only then calls SubmitLodging or SubmitMeals.
 * Button text containing "Save" means a new row ("I", id "0"); any other text means an edit of the
 * row whose id is held in the button's ClassId, and the text is set back to "Save" afterwards.
 * Before the first insert, when strExpenseId1 is empty, an internet check and
 * Ontapped_GetExpenseID supply the expense id. MainIndicator and DisableButtons block further
 * input while a post runs.
 */
using System.Linq;
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
	public partial class TravelExpenseForm : ContentPage
	{		
		/// <summary>
		/// Lodging save: checks city, the three dates, date order, lodging days, amount and
		/// details, then inserts or updates.
		/// </summary>
		private async void BtnSubmit_C_Clicked(object sender, EventArgs e)
		{
			// Taps are ignored while a submission is running.
			if (!MainIndicator.IsRunning)
			{
				// The button stays disabled during validation and is re-enabled at the end
				// whichever branch ran.
				btnSubmit_C.IsEnabled = false;
				// City is required only when the expense type label reads lodging.
				if (string.IsNullOrEmpty(SelectedTravelCity.Text) && lblExpenseType.Text.Equals("Travel Lodging Expense"))
				{
					await DisplayAlert(AppResources.LMessage, "Please select city.", "OK");
				}
				else if (!CheckDate("C", "ExpDate")) //Expense Date has to be inbetween travel From and to Date
				{
					await DisplayAlert(AppResources.LMessage, "Expense date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate, "OK");
				}
				else if (!CheckDate("C", "From")) //Lodging From Date has to be inbetween travel From and to Date
				{
					await DisplayAlert(AppResources.LMessage, "From date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate, "OK");
				}
				else if (!CheckDate("C", "To")) //Lodging To Date has to be inbetween travel From and to Date
				{
					await DisplayAlert(AppResources.LMessage, "To date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate, "OK");
				}
				else if ((DPckrToDate_C.Date - DPckrFromDate_C.Date).Days < 0)
				{
					await DisplayAlert(AppResources.LMessage, "Travel lodging from date should be greater than to date.", "OK");					
				}
				else if (String.IsNullOrEmpty(TxtLodgingDays_C.Text)) // Lodging days cannot be null
				{
					await DisplayAlert(AppResources.LMessage, "Lodgging days cannot be null.", "OK");					
				}		
				else if (!int.TryParse(TxtLodgingDays_C.Text, out _) || !((Convert.ToInt32(TxtLodgingDays_C.Text) >= (DPckrToDate_C.Date - DPckrFromDate_C.Date).Days - 3) 
				   && (Convert.ToInt32(TxtLodgingDays_C.Text) <= (DPckrToDate_C.Date - DPckrFromDate_C.Date).Days + 3)) || (Convert.ToInt32(TxtLodgingDays_C.Text) < 0))
				{
					if ((DPckrToDate_C.Date - DPckrFromDate_C.Date).Days - 3 <= 0)
						await DisplayAlert(AppResources.LMessage, "Lodgging days has to be in the range 1 - " + ((DPckrToDate_C.Date - DPckrFromDate_C.Date).Days + 3), "OK");
					else
						await DisplayAlert(AppResources.LMessage, "Lodgging days has to be in the range " + ((DPckrToDate_C.Date - DPckrFromDate_C.Date).Days - 3) + " - " + ((DPckrToDate_C.Date - DPckrFromDate_C.Date).Days + 3), "OK");					
				}								
				else if (String.IsNullOrWhiteSpace(TxtExpenseAmount_C.Text)) // Amount cannot be null
				{
					await DisplayAlert(AppResources.LMessage, "Please add valid Amount.", "OK");
				}
				else if (String.IsNullOrWhiteSpace(EditorDetails_C.Text)) // Details cannot be null
				{
					await DisplayAlert(AppResources.LMessage, "Please add valid details.", "OK");
				}
				else if (TxtExpenseAmount_C.Text == ".")
				{
					await DisplayAlert(AppResources.LMessage, "Amount is not valid", "OK");
				}
				else if (!(String.IsNullOrEmpty(TxtExpenseAmount_C.Text)) && float.Parse(TxtExpenseAmount_C.Text) == 0)
				{
					await DisplayAlert(AppResources.LMessage, "Amount should be greater than zero.", "OK");
				}	
				else if (btnSubmit_C.Text.Contains("Save"))
				{
					// No expense application id yet: one is fetched over the network and copied
					// into strExpenseId1 for this and later rows.
					if (string.IsNullOrEmpty(strExpenseId1))
					{
						if (App.CheckInternetConnection())
						{
							await Ontapped_GetExpenseID();
							strExpenseId1 = strExpenseId;
							// The indicator and disabled buttons stay on for the whole post and
							// are turned off after it.
							MainIndicator.IsRunning = true;
							DisableButtons(false);
							await SubmitLodging("I", "0");
							MainIndicator.IsRunning = false;
							DisableButtons(true);
						}
						else
						{
							await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
						}
					}
					else
					{
						MainIndicator.IsRunning = true;
						DisableButtons(false);
						await SubmitLodging("I", "0");
						MainIndicator.IsRunning = false;
						DisableButtons(true);
					}
				}
				else
				{
					MainIndicator.IsRunning = true;
					DisableButtons(false);
					// Update path: the row id comes from the button's ClassId, and the text goes
					// back to "Save" so the next tap inserts.
					await SubmitLodging("U", btnSubmit_C.ClassId);
					MainIndicator.IsRunning = false;
					DisableButtons(true);
					btnSubmit_C.Text = "Save";
				}
				btnSubmit_C.IsEnabled = true;
			}	
				
		}
		/// <summary>
		/// Meals save: same sequence as lodging, but it checks only the expense date and has no
		/// lodging days rule.
		/// </summary>
		private async void BtnSubmit_D_Clicked(object sender, EventArgs e)
		{
			if (!MainIndicator.IsRunning)
			{
				btnSubmit_D.IsEnabled = false;
				// City is required only when the expense type label reads meals.
				if (string.IsNullOrEmpty(SelectedTravelCity.Text) && lblExpenseType.Text.Equals("Travel Meals Expense"))
				{
					await DisplayAlert(AppResources.LMessage, "Please select city.", "OK");
				}
				else if (!CheckDate("D", "")) //Expense Date has to be inbetween travel From and to Date
				{
					await DisplayAlert(AppResources.LMessage, "Expense date should be between " + AppFindObj.TravelFromDate + " to " + AppFindObj.TravelToDate, "OK");
				}
				else if (String.IsNullOrWhiteSpace(TxtExpenseAmount_D.Text)) // Amount cannot be null
				{
					await DisplayAlert(AppResources.LMessage, "Please add valid expense amount.", "OK");
				}
				else if (String.IsNullOrWhiteSpace(EditorDetails_D.Text)) // Details cannot be null
				{
					await DisplayAlert(AppResources.LMessage, "Please add valid details.", "OK");
				}
				else if (TxtExpenseAmount_D.Text == ".")
				{
					await DisplayAlert(AppResources.LMessage, "Amount is not valid", "OK");
				}
				else if (!(String.IsNullOrEmpty(TxtExpenseAmount_D.Text)) && float.Parse(TxtExpenseAmount_D.Text) == 0)
				{
					await DisplayAlert(AppResources.LMessage, "Amount should be greater than zero.", "OK");
				}
				else if (btnSubmit_D.Text.Contains("Save"))
				{
					if (string.IsNullOrEmpty(strExpenseId1))
					{
						if (App.CheckInternetConnection())
						{
							await Ontapped_GetExpenseID();
							strExpenseId1 = strExpenseId;
							MainIndicator.IsRunning = true;
							DisableButtons(false);
							await SubmitMeals("I", "0");
							MainIndicator.IsRunning = false;
							DisableButtons(true);
						}
						else
						{
							await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
						}
					}
					else
					{
						MainIndicator.IsRunning = true;
						DisableButtons(false);
						await SubmitMeals("I", "0");
						MainIndicator.IsRunning = false;
						DisableButtons(true);
					}
				}
				else
				{
					MainIndicator.IsRunning = true;
					DisableButtons(false);
					await SubmitMeals("U", btnSubmit_D.ClassId);
					MainIndicator.IsRunning = false;
					btnSubmit_D.Text = "Save";
					DisableButtons(true);
				}
				btnSubmit_D.IsEnabled = true;
			}
			
		}
	}
}
