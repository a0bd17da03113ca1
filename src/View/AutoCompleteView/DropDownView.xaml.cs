/*
 * Shows a picker page whose content depends on its title; only the "Select Purpose" title does
 * anything. On appearing, it runs the spinner while travel purposes are fetched from the web
 * service and bound to the list. Picking an item stores it on TravelApplicationForm and returns to
 * the previous page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.ServiceLayer;
using System.Threading.Tasks;

namespace HRMS
{
public partial class DropDownView : ContentPage
{
	/// <summary>
	/// The choice goes into a static field before popping, so the previous page can read it once it
	/// reappears.
	/// </summary>
	private async void SelectedSuggestion(object sender,SelectedItemChangedEventArgs e){
		if(Title == "Select Purpose"){
			TravelApplicationForm.SelectedTravelPurpose = (ServiceClasses.LstTravelPurpose)e.SelectedItem;
			await Navigation.PopAsync();
		}
	}
	public List<ServiceClasses.LstTravelPurpose> SuggestedTravelCities = new List<ServiceClasses.LstTravelPurpose>();
	public DropDownView (string title)
	{
		InitializeComponent ();
		Title = title;
	}

	protected async override void OnAppearing (){
		base.OnAppearing ();
		Indicatior.IsRunning = true;
		if(Title == "Select Purpose"){
			await GetTravelPurpose ();
			LstSuggestions.ItemsSource = SuggestedTravelCities;
		}
		Indicatior.IsRunning = false;
	}
	/// <summary>
	/// On a null response or a false Flag, an alert is shown and the list stays empty; only
	/// WebException is caught.
	/// </summary>
	public async Task GetTravelPurpose(){
		try{
			var travelPurposes = await GetResponseFromWebService.GetResponse<ServiceClasses.RootObjectTravelPurpose> (ServiceURL.GetTravelPurpose);
			if(travelPurposes != null){
				if(travelPurposes.Flag){
					foreach (var item in travelPurposes.lstListComboData) {
						item.Text = item.Text.Trim ();
					}
					SuggestedTravelCities = travelPurposes.lstListComboData;
				}else if(!travelPurposes.Flag){
					await DisplayAlert (AppResources.LMessage, travelPurposes.Message, "OK");
				}
			}else{
				await DisplayAlert (AppResources.LAlert, AppResources.LNotResponding, "OK");
			}
		}catch(System.Net.WebException){
			await DisplayAlert(AppResources.LAlert,AppResources.LNotResponding,"OK");
		}
	}
}
}
