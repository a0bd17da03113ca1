/*
 * Two async loaders each fetch one expense section for the application whose id is in the static
 * strExpenseId1: other/tour expenses go into lst_F and personal conveyance into lst_E. For each
 * returned item the loader normalises its display fields, saves it through a repository keyed by
 * AppFindObj.ApplicationID, and adds its amount to a section total. Both loaders write the shared
 * GrandTotalAmount label from their own response, so when both run the one that finishes last sets
 * the text. Only WebException is caught; it produces an alert and a logged stack trace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Diagnostics;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Interface;
using HRMS.ServiceLayer;
using SQLite.Net.Async;
using OxyPlot.Xamarin.Forms;
using Newtonsoft.Json;
using System.Globalization;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using FFImageLoading.Transformations;
using FFImageLoading.Forms;
using FFImageLoading;

namespace HRMS
{
	public partial class TravelExpenseForm : ContentPage
	{
		/// <summary>
		/// Makes the list visible before the request; the Flag-false branch hides it again and
		/// shows NoRecordFoundF instead.
		/// </summary>
		private async Task LoadingContentAsyncF()
		{
			try
			{
				this.lst_F.IsEnabled = true;
				this.lst_F.IsVisible = true;
				this.NoRecordFoundF.IsVisible = false;
				// The expense id is appended to the query string exactly as stored.
				RootObjectTravelOther objRootOtherE = await GetResponseFromWebService.GetResponse<RootObjectTravelOther>(ServiceURL.GetTravelOtherExpense + "?TravelExpenseApplicationID=" + TravelExpenseForm.strExpenseId1);
				if (objRootOtherE == null)
				{
					await this.DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
				}
				else if (objRootOtherE.Flag)
				{
					if (objRootOtherE.SbTravelTourExpenseLst != null)
					{
						double sumT = 0.0;
						// GrandTotal is a string, so the 0.00 format has no effect and the server
						// text is shown unchanged, for example "1500" becomes "1500 ₹".
						string str = string.IsNullOrEmpty(objRootOtherE.GrandTotal) ? "0.00 ₹" : (string.Format("{0:0.00}", objRootOtherE.GrandTotal) + " ₹");
						this.GrandTotalAmount.Text = "Grand Total : " + str;
						foreach (SbTravelTourExpenseLst Item in objRootOtherE.SbTravelTourExpenseLst)
						{
							// The sum reads the raw ExpenseAmount before the "0.00" default
							// further down is applied.
							sumT += Convert.ToDouble(Item.ExpenseAmount);
							// Edit buttons are hidden for every row once the application status
							// contains "Already Approved".
							if (!string.IsNullOrEmpty(this.AppFindObj.ApprovalStatus) && this.AppFindObj.ApprovalStatus.Contains("Already Approved"))
							{
								Item.BtnVisibility = false;
							}
							else
							{
								Item.BtnVisibility = true;
							}
							// Replaces the type key with its display value; when no key matches,
							// FirstOrDefault returns a default pair, so OtherTypeID becomes null.
							string typeID = this.DicOtherType_F.FirstOrDefault((KeyValuePair<string, string> x) => x.Key == Item.OtherTypeID).Value;
							Item.OtherTypeID = typeID;
							if (string.IsNullOrEmpty(Item.ApprovedAmount))
							{
								Item.ApprovedAmount = "0.00";
							}
							if (string.IsNullOrEmpty(Item.ExpenseAmount))
							{
								Item.ExpenseAmount = "0.00";
							}
							if (string.IsNullOrEmpty(Item.AttachementLink))
							{
								Item.ImageVisibity = false;
								Item.NoImageVisibity = true;
							}
							else
							{
								Item.ImageVisibity = true;
								Item.NoImageVisibity = false;
							}
							// The extension is lowercased first, so ".PDF" also matches; the real
							// link moves to PdfAttachMent and AttachementLink holds the marker
							// "pdf".
							if (!string.IsNullOrEmpty(Item.AttachementLink) && Path.GetExtension(Item.AttachementLink).ToLower().Contains("pdf"))
							{
								Item.PdfAttachMent = Item.AttachementLink;
								Item.AttachementLink = "pdf";
							}
							// The "F_" prefix keeps these ids apart from the "E_" ids that the
							// personal conveyance loader produces.
							Item.TourOtherlExpenseID = "F_" + Item.TourOtherlExpenseID;
							Item.HeaderColor = Color.FromRgba(126, 126, 126, 50);
							Item.EligibleAmount = (string.IsNullOrEmpty(Item.EligibleAmount) ? "0.00" : Item.EligibleAmount);
							Item.ClaimAmount = (string.IsNullOrEmpty(Item.ClaimAmount) ? "0.00" : Item.ClaimAmount);
							if (this.AppFindObj != null)
							{
								// Each normalised item is stored locally against the current
								// application, so the stored copy carries the prefixed id and the
								// display type text.
								TravelExpenseForm.repoOtherExpense.Insert(Item, this.AppFindObj.ApplicationID);
							}
						}
						// The picker is set one day after the first item's date, which is parsed
						// strictly as dd/MM/yyyy.
						DateTime dt = DateTime.ParseExact(objRootOtherE.SbTravelTourExpenseLst[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
						this.DpckrExpense_F.Date = dt.AddDays(1.0);
						// A double's ToString is never empty, so the formatted branch always runs;
						// a sum of 1200.5 shows as "1200.50 ₹".
						string str2 = string.IsNullOrEmpty(sumT.ToString()) ? "0.00 ₹" : (string.Format("{0:0.00}", sumT) + " ₹");
						this.TotalAmount_F.Text = "Travel Other Expense Amount : " + str2;
						// The first load binds the new list; later loads clear the previous list
						// before replacing it and rebinding.
						if (((ItemsView<Cell>)this.lst_F).ItemsSource == null)
						{
							this.TravelTour = objRootOtherE.SbTravelTourExpenseLst;
							((ItemsView<Cell>)this.lst_F).ItemsSource = this.TravelTour;
						}
						else
						{
							this.TravelTour.Clear();
							this.TravelTour = objRootOtherE.SbTravelTourExpenseLst;
							((ItemsView<Cell>)this.lst_F).ItemsSource = this.TravelTour;
						}
					}
				}
				else if (!objRootOtherE.Flag)
				{
					// With no records, the section total shows zero and the picker falls back to
					// the travel start date when one is present.
					string strTG = string.IsNullOrEmpty(objRootOtherE.GrandTotal) ? "0.00 ₹" : (string.Format("{0:0.00}", objRootOtherE.GrandTotal) + " ₹");
					this.GrandTotalAmount.Text = "Grand Total : " + strTG;
					this.TotalAmount_F.Text = "Travel Other Expense Amount : 0.00 ₹";
					if (!string.IsNullOrEmpty(this.AppFindObj.TravelFromDate))
					{
						DateTime dt2 = DateTime.ParseExact(this.AppFindObj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
						this.DpckrExpense_F.Date = dt2;
					}
					// An old list is cleared and replaced only if a previous load bound one.
					if (this.TravelTour != null)
					{
						this.TravelTour.Clear();
						this.TravelTour = objRootOtherE.SbTravelTourExpenseLst;
						((ItemsView<Cell>)this.lst_F).ItemsSource = this.TravelTour;
					}
					this.lst_F.IsEnabled = false;
					this.lst_F.IsVisible = false;
					this.NoRecordFoundF.IsVisible = true;
				}
			}
			catch (WebException webEx)
			{
				// Only network failures reach this handler; the stack trace is written to Log.txt
				// through the platform ISaveException service.
				if (webEx != null)
				{
					await this.DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
					await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
				}
			}
		}

		/// <summary>
		/// Follows the same flow as LoadingContentAsyncF for personal conveyance, but it changes
		/// list visibility only after the response's Flag is known.
		/// </summary>
		private async Task LoadingContentAsyncE()
		{
			try
			{
				RootObjectPersonalConvayance objPersonalConvayanceE = await GetResponseFromWebService.GetResponse<RootObjectPersonalConvayance>(ServiceURL.GetPeronalConvayanceExpense + "?TravelExpenseApplicationID=" + TravelExpenseForm.strExpenseId1);
				if (objPersonalConvayanceE == null)
				{
					await this.DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
				}
				else if (objPersonalConvayanceE.Flag)
				{
					this.lst_E.IsEnabled = true;
					this.lst_E.IsVisible = true;
					this.NoRecordFoundE.IsVisible = false;
					double sumE = 0.0;
					string strTG = string.IsNullOrEmpty(objPersonalConvayanceE.GrandTotal) ? "0.00 ₹" : (string.Format("{0:0.00}", objPersonalConvayanceE.GrandTotal) + " ₹");
					this.GrandTotalAmount.Text = "Grand Total : " + strTG;
					foreach (SbTravelOtherExpenseList Item in objPersonalConvayanceE.SbTravelOtherExpenseList)
					{
						sumE += Convert.ToDouble(Item.ExpenseAmount);
						if (!string.IsNullOrEmpty(this.AppFindObj.ApprovalStatus) && this.AppFindObj.ApprovalStatus.Contains("Already Approved"))
						{
							Item.BtnVisibility = false;
						}
						else
						{
							Item.BtnVisibility = true;
						}
						// This is a reverse lookup, matching the dictionary value and taking its
						// key; the vehicle type is left as received when nothing matches.
						string formType1 = this.DicVehichleType.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == Item.VehicleTypeID).Key;
						if (formType1 != null)
						{
							Item.VehicleTypeID = formType1;
						}
						if (string.IsNullOrEmpty(Item.EligibleAmount))
						{
							Item.EligibleAmount = "0.00";
						}
						if (string.IsNullOrEmpty(Item.ExpenseAmount))
						{
							Item.ExpenseAmount = "0.00";
						}
						if (string.IsNullOrEmpty(Item.ApprovedAmount))
						{
							Item.ApprovedAmount = "0.00";
						}
						if (string.IsNullOrEmpty(Item.AttachementLink))
						{
							Item.ImageVisibity = false;
							Item.NoImageVisibity = true;
						}
						else
						{
							Item.ImageVisibity = true;
							Item.NoImageVisibity = false;
						}
						if (!string.IsNullOrEmpty(Item.AttachementLink) && Path.GetExtension(Item.AttachementLink).ToLower().Contains("pdf"))
						{
							Item.PdfAttachMent = Item.AttachementLink;
							Item.AttachementLink = "pdf";
						}
						// The "E_" prefix separates these ids from the "F_" ids of the
						// other-expense section.
						Item.TravelOtherlExpenseID = "E_" + Item.TravelOtherlExpenseID;
						Item.HeaderColor = Color.FromRgba(126, 126, 126, 50);
						// A non-empty Warning turns on the item's warning display.
						if (string.IsNullOrEmpty(Item.Warning))
						{
							Item.Visibility = false;
						}
						else
						{
							Item.Visibility = true;
						}
						Item.ClaimAmount = (string.IsNullOrEmpty(Item.ClaimAmount) ? "0.00" : Item.ClaimAmount);
						if (this.AppFindObj != null)
						{
							TravelExpenseForm.repoPersonalExpense.Insert(Item, this.AppFindObj.ApplicationID);
						}
					}
					// As in the other loader, the picker is set one day after the first item's
					// date.
					DateTime dt = DateTime.ParseExact(objPersonalConvayanceE.SbTravelOtherExpenseList[0].ExpenseDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
					this.DpckrExpense_E.Date = dt.AddDays(1.0);
					string strT = string.IsNullOrEmpty(sumE.ToString()) ? "0.00 ₹" : (string.Format("{0:0.00}", sumE) + " ₹");
					this.TotalAmount_E.Text = "Personal Conveyance Expense Amount : " + strT;
					if (((ItemsView<Cell>)this.lst_E).ItemsSource == null)
					{
						this.PersonalConvayance = objPersonalConvayanceE.SbTravelOtherExpenseList;
						((ItemsView<Cell>)this.lst_E).ItemsSource = this.PersonalConvayance;
					}
					else
					{
						// The previous collection is emptied only when it holds items, then the
						// new server list replaces it.
						if (this.PersonalConvayance.Count != 0)
						{
							this.PersonalConvayance.Clear();
						}
						this.PersonalConvayance = objPersonalConvayanceE.SbTravelOtherExpenseList;
						((ItemsView<Cell>)this.lst_E).ItemsSource = this.PersonalConvayance;
					}
				}
				else if (!objPersonalConvayanceE.Flag)
				{
					string strTG = string.IsNullOrEmpty(objPersonalConvayanceE.GrandTotal) ? "0.00 ₹" : (string.Format("{0:0.00}", objPersonalConvayanceE.GrandTotal) + " ₹");
					this.GrandTotalAmount.Text = "Grand Total : " + strTG;
					if (!string.IsNullOrEmpty(this.AppFindObj.TravelFromDate))
					{
						DateTime dt = DateTime.ParseExact(this.AppFindObj.TravelFromDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
						this.DpckrExpense_E.Date = dt;
					}
					this.TotalAmount_E.Text = "Personal Conveyance Expense Amount : 0.00 ₹";
					// The list is reset only if an earlier load assigned one.
					if (this.PersonalConvayance != null)
					{
						this.PersonalConvayance.Clear();
						this.PersonalConvayance = objPersonalConvayanceE.SbTravelOtherExpenseList;
						((ItemsView<Cell>)this.lst_E).ItemsSource = this.PersonalConvayance;
					}
					this.lst_E.IsEnabled = false;
					this.lst_E.IsVisible = false;
					this.NoRecordFoundE.IsVisible = true;
				}
			}
			catch (WebException webEx)
			{
				if (webEx != null)
				{
					await this.DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
					await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", webEx.StackTrace);
				}
			}
		}
	}
}
