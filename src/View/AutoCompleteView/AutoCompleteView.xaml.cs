/*
 * Lets the user pick a country, state or city from a list fetched from a web service and narrowed
 * by a search box. The page title picks the mode: OnAppearing loads the matching list through
 * GetCountries, GetState or GetCity and shows it, then hooks the search box so each text change
 * filters the full list by case-insensitive prefix. Picking an item writes it to a static field on
 * TravelApplicationForm or TravelExpenseForm and pops the page, so the choice is handed back only
 * through that static field. CountryID and StateID, given to the constructor, scope the state and
 * city queries.
 */
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace HRMS
{
    public partial class AutoCompleteView : ContentPage
    {
        /// <summary>
        /// The full lists hold what the service returned, and the Suggested lists hold what is on
        /// screen; after a load each Suggested list is the same list object as its full list.
        /// </summary>
        public List<LstCountryData> Countries = new List<LstCountryData>();
        public List<LstState> States = new List<LstState>();
        public List<LstCity> Cities = new List<LstCity>();
        public List<LstCity> SuggestedCities = new List<LstCity>();
        public List<LstCountryData> SuggestedCountry = new List<LstCountryData>();
        public List<LstState> SuggestedState = new List<LstState>();
        public string CountryID = "";
        public string StateID = "";
        /// <summary>
        /// Set to true each time this page appears, and nothing in this class sets it back to
        /// false.
        /// </summary>
        public static bool FromAutoComplete = false;
        /// <summary>
        /// Title must exactly match one of the strings compared in the handlers, because any other
        /// title falls through to the city branches.
        /// </summary>
        public AutoCompleteView(string Title, string SelectedCountry, string SelectedState)
        {
            InitializeComponent();
            this.Title = Title;
            this.CountryID = SelectedCountry;
            this.StateID = SelectedState;
        }

        /// <summary>
        /// The cast matches what OnAppearing loaded: "Select Travel City" and any unlisted title
        /// both show LstCity items, but only the first writes to TravelExpenseForm, while the rest
        /// write to TravelApplicationForm.SelectedCity.
        /// </summary>
        async private void SelectedSuggestion(object sender, SelectedItemChangedEventArgs e)
        {
            if (this.Title == "Select Country")
            {
                TravelApplicationForm.SelectedCountry = (LstCountryData)e.SelectedItem;
                await Navigation.PopAsync();

            }
            else if (this.Title == "Select State")
            {
                TravelApplicationForm.SelectedState = (LstState)e.SelectedItem;
                await Navigation.PopAsync();
            }
            else if (this.Title == "Select Travel City")
            {
                TravelExpenseForm.SelectedTravelCity = (LstCity)e.SelectedItem;
                await Navigation.PopAsync();
            }
            else
            {
                TravelApplicationForm.SelectedCity = (LstCity)e.SelectedItem;
                await Navigation.PopAsync();
            }

        }

        async protected override void OnAppearing()
        {
            base.OnAppearing();
            // These static flags record that the expense form was left for a dropdown page, not a
            // popup or an attachment popup.
            TravelExpenseForm.FromDropdown = true;
            TravelExpenseForm.FromPopUp = false;
            TravelExpenseForm.FromAttachmentPopup = false;
            FromAutoComplete = true;
            Indicatior.IsRunning = true;
            if (this.Title == "Select Country")
            {
                await GetCountries();
                LstSuggestions.ItemsSource = SuggestedCountry;
            }
            else if (this.Title == "Select State")
            {
                await GetState();
                LstSuggestions.ItemsSource = SuggestedState;
            }
            else
            {
                await GetCity();
                LstSuggestions.ItemsSource = SuggestedCities;
            }
            Indicatior.IsRunning = false;
            txtSearch.Focus();
            // The handler is attached only after the list has loaded, so text typed earlier does
            // not filter.
            txtSearch.TextChanged += TxtSearch_TextChanged;
        }


        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.Title == "Select Country")
            {
                // Both sides are uppercased before the prefix test, so typing "in" keeps "India"
                // and "Indonesia". Clearing the box restores the whole list, because every string
                // starts with the empty string.
                SuggestedCountry = Countries.FindAll(x => x.Text.ToUpper().StartsWith(e.NewTextValue.ToUpper())).ToList();
                LstSuggestions.ItemsSource = SuggestedCountry;
            }
            else if (this.Title == "Select State")
            {
                SuggestedState = States.FindAll(x => x.Text.ToUpper().StartsWith(e.NewTextValue.ToUpper())).ToList();
                LstSuggestions.ItemsSource = SuggestedState;
            }
            else
            {
                SuggestedCities = Cities.FindAll(x => x.Text.ToUpper().StartsWith(e.NewTextValue.ToUpper())).ToList();
                LstSuggestions.ItemsSource = SuggestedCities;
            }

        }



        public async Task GetCountries()
        {
            try
            {
                // A null result and a WebException lead to the same not-responding alert, and both
                // leave the lists as they were, which is empty on a first load.
                var result = await GetResponseFromWebService.GetResponse<RootObjectCountry>(ServiceURL.GetCountry);

                if (result != null)
                {
                    // When Flag is false, the service's own Message is shown and no list is
                    // replaced.
                    if (result.Flag)
                    {
                        Countries = result.lstListComboData;
                        SuggestedCountry = Countries;
                    }
                    else if (!result.Flag)
                    {
                        await DisplayAlert(AppResources.LMessage, result.Message, "OK");
                    }

                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }

        public async Task GetState()
        {
            try
            {
                // CountryID is appended as is, as the CountryCd query value.
                var result = await GetResponseFromWebService.GetResponse<RootObjectState>(ServiceURL.GetState + "?CountryCd=" + CountryID);

                if (result != null)
                {
                    if (result.Flag)
                    {
                        States = result.lstListComboData;
                        SuggestedState = States;
                    }
                    else if (!result.Flag)
                    {
                        await DisplayAlert(AppResources.LMessage, result.Message, "OK");
                    }

                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }

        public async Task GetCity()
        {
            try
            {
                // The city query needs both codes, so a city page opened with an empty StateID
                // sends an empty StateCd.
                var result = await GetResponseFromWebService.GetResponse<RootObjectCity>(ServiceURL.GetCity + "?CountryCd=" + CountryID + "&StateCd=" + StateID + "");

                if (result != null)
                {
                    if (result.Flag)
                    {
                        // Names are trimmed in place before they are stored, so a leading space
                        // cannot defeat the prefix filter; for example " Pune" would otherwise not
                        // match "P".
                        foreach (LstCity city in result.lstListComboData)
                        {
                            city.Text = city.Text.Trim();
                        }

                        Cities = result.lstListComboData;
                        SuggestedCities = Cities;
                    }
                    else if (!result.Flag)
                    {
                        await DisplayAlert(AppResources.LMessage, result.Message, "OK");
                    }

                }
                else
                {
                    await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                }
            }
            catch (WebException)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
            }
        }

    }
}
