/*
 * Loads the summary of one travel expense application and shows it. When the page appears and a
 * connection exists, it asks a web service for the summary by application ID. It then fills six
 * fixed sections, A to F, each with a title, three amount labels and a list of expense rows. Each
 * section is matched to the response by a substring of its title, so a section the response
 * doesn't contain stays empty. Tapping a section header shows or hides that section's list and
 * separator, but only once the list has rows bound.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
	public partial class TravelApplicationSummary : ContentPage
	{
		/// <summary>
		/// Set only by the one-argument constructor. With the parameterless constructor it stays
		/// empty, and the request is sent with an empty ID.
		/// </summary>
		string TravelExpenseApplicationID="";
		public TravelApplicationSummary ()
		{
			InitializeComponent ();
		}

		public TravelApplicationSummary (string expenseId)
		{
			InitializeComponent ();
			// Gives pages pushed on top of this one an empty back-button title.
			NavigationPage.SetBackButtonTitle (this, "");
			TravelExpenseApplicationID = expenseId;
		}
		protected override async void OnAppearing()
		{
			try {
				base.OnAppearing ();
				if (App.CheckInternetConnection()) {

					// The grid stays hidden while loading. GetTravelSummary shows it again only
					// when the response has Flag set.
					MainGrid.IsVisible = false;
					Indicatior.IsRunning = true;
					await GetTravelSummary();
					// GetTravelSummary catches its own errors, so the indicator stops even when
					// the load fails.
					Indicatior.IsRunning = false;
				} else {
					// Without a connection, no data is loaded and the grid stays hidden.
					await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
				}
				// Clears each selection at once, so the lists act as display only and no row stays
				// highlighted.
				LstA.ItemSelected += (sender, e) =>
				{
					((ListView)sender).SelectedItem = null;
				};
				LstB.ItemSelected += (sender, e) =>
				{
					((ListView)sender).SelectedItem = null;
				};
				LstC.ItemSelected += (sender, e) =>
				{
					((ListView)sender).SelectedItem = null;
				};
				LstD.ItemSelected += (sender, e) =>
				{
					((ListView)sender).SelectedItem = null;
				};
				LstE.ItemSelected += (sender, e) =>
				{
					((ListView)sender).SelectedItem = null;
				};
				LstF.ItemSelected += (sender, e) =>
				{
					((ListView)sender).SelectedItem = null;
				};
			} catch (Exception ex) {

			}

		}
		/// <summary>
		/// The tapped Grid's ClassId letter picks the section. A sender that is not a Grid, or a
		/// ClassId other than A to F, does nothing. A null ItemsSource means the section was not in
		/// the response, so taps on it are ignored. For example, ClassId "C" with LstC visible
		/// hides both LstC and SeperatorC, and the next tap shows them again.
		/// </summary>
		public void DropDownTap(object sender, EventArgs args)
		{
			try
			{
				Grid box = sender as Grid;
				if (box != null)
				{
					if (!string.IsNullOrEmpty(box.ClassId))
					{
						switch (box.ClassId)
						{
						case "A":
							if (LstA.ItemsSource != null)
							{
								if (LstA.IsVisible)
								{
									LstA.IsVisible = false;
									SeperatorA.IsVisible = false;
								}
								else
								{
									LstA.IsVisible = true;
									SeperatorA.IsVisible = true;
								}
							}
							break;
						case "B":
							if (LstB.ItemsSource != null)
							{
								if (LstB.IsVisible)
								{
									LstB.IsVisible = false;
									SeperatorB.IsVisible = false;
								}
								else
								{
									LstB.IsVisible = true;
									SeperatorB.IsVisible = true;
								}
							}
							break;
						case "C":
							if (LstC.ItemsSource != null)
							{
								if (LstC.IsVisible)
								{
									LstC.IsVisible = false;
									SeperatorC.IsVisible = false;
								}
								else
								{
									LstC.IsVisible = true;
									SeperatorC.IsVisible = true;
								}
							}
							break;
						case "D":
							if (LstD.ItemsSource != null)
							{
								if (LstD.IsVisible)
								{
									LstD.IsVisible = false;
									SeperatorD.IsVisible = false;
								}
								else
								{
									LstD.IsVisible = true;
									SeperatorD.IsVisible = true;
								}
							}
							break;
						case "E":
							if (LstE.ItemsSource != null)
							{
								if (LstE.IsVisible)
								{
									LstE.IsVisible = false;
									SeperatorE.IsVisible = false;
								}
								else
								{
									LstE.IsVisible = true;
									SeperatorE.IsVisible = true;
								}
							}
							break;
						case "F":
							if (LstF.ItemsSource != null)
							{
								if (LstF.IsVisible)
								{
									LstF.IsVisible = false;
									SeperatorF.IsVisible = false;
								}
								else
								{
									LstF.IsVisible = true;
									SeperatorF.IsVisible = true;
								}
							}
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				var errormsg=  ex.Message;
			}
		}


		/// <summary>
		/// Appends the ID as a TravelExpenseApplicationID query parameter to the summary URL. A
		/// null result and a WebException both show the "not responding" alert. Any other exception
		/// is swallowed by the outer catch, which leaves the page as far as it was filled.
		/// </summary>
		public async Task GetTravelSummary()
		{
			try
			{
				RootExpenseSummary result;
				try
				{
					result = await ServiceLayer.GetResponseFromWebService.GetResponse<RootExpenseSummary>(ServiceURL.GetExpenseSummary + "?TravelExpenseApplicationID=" + TravelExpenseApplicationID, Method: "GET");
					if (result != null)
					{
						if (result.Flag)
						{
							MainGrid.IsVisible = true;
							NoRecordFoundA.IsVisible = false;
							// The total is shown as given, with the rupee sign after it. For
							// example, GrandTotal "1500" shows "Grand Total : 1500 ₹".
							lblGrandTotal.Text = "Grand Total : " + result.GrandTotal + " ₹" ;
							foreach (var item in result.ExpenseSummaryLst)
							{
								// Every section starts with its details collapsed before anything
								// is bound.
								item.DetailVisibility = false;
							}
							lblAppNumber.Text =result.AppNo;
							LblToDate.Text=result.ToDate;
							LblFromDate.Text=result.FromDate;
							// Each entry is tested against the six titles in order, and only the
							// first match is used. If two entries match the same title, the later
							// one overwrites the earlier. A null Title throws, and the outer catch
							// then stops the loop with the earlier sections already filled.
							for (int i = 0; i < result.ExpenseSummaryLst.Count; i++)
							{
								if (result.ExpenseSummaryLst[i].Title.Contains("A - Travel Mode Expense"))
								{
									ATitle.Text=result.ExpenseSummaryLst[i].Title;
									ATotalExpenseAmount.Text = result.ExpenseSummaryLst[i].TotalExpenseAmount;
									ATotalApproveAmount.Text=result.ExpenseSummaryLst[i].TotalApproveAmount;
									ATotalEligibleAmount.Text=result.ExpenseSummaryLst[i].TotalEligibleAmount;
									// Binding ItemsSource is what lets DropDownTap expand this
									// section.
									LstA.ItemsSource = result.ExpenseSummaryLst[i].ExpenseLst;
								}
								else if (result.ExpenseSummaryLst[i].Title.Contains("B - Conveyance – Auto / Taxi Expense"))
								{
									BTitle.Text=result.ExpenseSummaryLst[i].Title;
									BTotalExpenseAmount.Text = result.ExpenseSummaryLst[i].TotalExpenseAmount;
									BTotalApproveAmount.Text=result.ExpenseSummaryLst[i].TotalApproveAmount;
									BTotalEligibleAmount.Text=result.ExpenseSummaryLst[i].TotalEligibleAmount;
									LstB.ItemsSource = result.ExpenseSummaryLst[i].ExpenseLst;

								}
								else if (result.ExpenseSummaryLst[i].Title.Contains("C - Travel Lodging Expense"))
								{
									CTitle.Text=result.ExpenseSummaryLst[i].Title;
									CTotalExpenseAmount.Text = result.ExpenseSummaryLst[i].TotalExpenseAmount;
									CTotalApproveAmount.Text=result.ExpenseSummaryLst[i].TotalApproveAmount;
									CTotalEligibleAmount.Text=result.ExpenseSummaryLst[i].TotalEligibleAmount;
									LstC.ItemsSource = result.ExpenseSummaryLst[i].ExpenseLst;

								}
								else if (result.ExpenseSummaryLst[i].Title.Contains("D - Travel Meals Expense"))
								{
									DTitle.Text=result.ExpenseSummaryLst[i].Title;
									DTotalExpenseAmount.Text = result.ExpenseSummaryLst[i].TotalExpenseAmount;
									DTotalApproveAmount.Text=result.ExpenseSummaryLst[i].TotalApproveAmount;
									DTotalEligibleAmount.Text=result.ExpenseSummaryLst[i].TotalEligibleAmount;
									LstD.ItemsSource = result.ExpenseSummaryLst[i].ExpenseLst;

								}
								else if (result.ExpenseSummaryLst[i].Title.Contains("E - Travel Personal Conveyance Expense"))
								{
									ETitle.Text=result.ExpenseSummaryLst[i].Title;
									ETotalExpenseAmount.Text = result.ExpenseSummaryLst[i].TotalExpenseAmount;
									ETotalApproveAmount.Text=result.ExpenseSummaryLst[i].TotalApproveAmount;
									ETotalEligibleAmount.Text=result.ExpenseSummaryLst[i].TotalEligibleAmount;
									LstE.ItemsSource = result.ExpenseSummaryLst[i].ExpenseLst;

								}
								else if (result.ExpenseSummaryLst[i].Title.Contains("F - Travel Other Expense"))
								{
									FTitle.Text=result.ExpenseSummaryLst[i].Title;
									FTotalExpenseAmount.Text = result.ExpenseSummaryLst[i].TotalExpenseAmount;
									FTotalApproveAmount.Text=result.ExpenseSummaryLst[i].TotalApproveAmount;
									FTotalEligibleAmount.Text=result.ExpenseSummaryLst[i].TotalEligibleAmount;
									LstF.ItemsSource = result.ExpenseSummaryLst[i].ExpenseLst;

								}
							}

						}
						else
						{
							// Flag is always false in this branch. A false Flag shows the "no
							// record" view instead of the grid.
							if (!result.Flag)
							{
								MainGrid.IsVisible = false;
								NoRecordFoundA.IsVisible = true;
							}
						}
					}
					else
					{
						// A null response is treated the same as an unreachable service.
						await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
					}
				}
				catch (WebException ex)
				{
					await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
				}
			}
			catch (Exception ex)
			{
			}
		}
	}
}
