/*
 * Shows the details of one event, fetched by id from the HR service. Each time the page appears
 * and the app reports a connection, the main grid is hidden and an activity indicator runs while
 * CallWebService awaits the response. That call stores the first returned event's date, name and
 * text in fields and binds a fresh list of image entries to the carousel and its indicators.
 * Afterwards OnAppearing copies the fields into labels and shows the grid again. Failed responses
 * show alerts, and a WebException also writes its stack trace to a log file.
 */
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.View.CompanyCommunication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventListDetail : ContentPage
    {
        #region Class Member Declaration

        /// <summary>
        /// Rebuilt on each successful fetch and used as the items source for both the carousel and
        /// its indicators, so both show the same entries.
        /// </summary>
        List<SbEventImageList> objLstSbEventImageList;
        SbEventImageList objSbEventImageList;
        /// <summary>
        /// Filled by CallWebService and only copied to the labels afterwards in OnAppearing; if a
        /// fetch fails, they keep their previous values, or null on the first appearance.
        /// </summary>
        private string strEventDate;
        private string strEventName;
        private string strEventDetail;
        private string _EventId;
        private int _position;

        #endregion             

        #region Constructor

        public EventListDetail(string EventId, string ImageUrl)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            _EventId = EventId;
            // The slider takes 40% of the device height, e.g. a height of 800 gives 320.
            GrdImageSlider.HeightRequest = App.DeviceHeight * 0.40;
            GrdImageSlider.WidthRequest = App.DeviceWidth;
            BindingContext = this;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on every appearance, so returning to the page fetches the event again.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (App.CheckInternetConnection())
            {
                DisableAllControls(false);

                actIndicator2.IsRunning = true;

                // Awaited so the labels below read the fields only after CallWebService has set
                // them.
                await CallWebService(_EventId);

                lblEventLabel.Text = strEventName;
                lblEventDetail.Text = strEventDetail;
                lblEventDate.Text = strEventDate;

                actIndicator2.IsRunning = false;
                DisableAllControls(true);

                BindingContext = this;
            }
            else
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
            }
        }


        /// <summary>
        /// Only the first entry of SbEventDetails is read, and only WebException is caught here.
        /// </summary>
        private async Task CallWebService(string eventId)
        {
            try
            {
                var response = await GetResponseFromWebService.GetResponse<RootObject_EventListDetail>(ServiceURL.GetEventListDetails + "EventID=" + eventId);

                if (response != null)
                {
                    if (response.Flag == true)
                    {
                        SbEventDetail objSbEventDetail = new SbEventDetail();

                        objLstSbEventImageList = new List<SbEventImageList>();

                        objSbEventDetail.EventDt = response.SbEventDetails[0].EventDt;
                        objSbEventDetail.EventDtl = response.SbEventDetails[0].EventDtl;
                        objSbEventDetail.EventName = response.SbEventDetails[0].EventName;

                        objSbEventDetail.SbEventImageList = response.SbEventDetails[0].SbEventImageList;

                        strEventDate = response.SbEventDetails[0].EventDt;
                        strEventName = response.SbEventDetails[0].EventName;
                        strEventDetail = response.SbEventDetails[0].EventDtl;

                        // Each image becomes a new entry carrying only EventImage; with zero
                        // images the list stays empty and lblForNoImages is shown instead.
                        if (response.SbEventDetails[0].SbEventImageList.Count > 0)
                        {
                            lblForNoImages.IsVisible = false;

                            for (int i = 0; i < response.SbEventDetails[0].SbEventImageList.Count; i++)
                            {
                                objSbEventImageList = new SbEventImageList();
                                objSbEventImageList.EventImage = response.SbEventDetails[0].SbEventImageList[i].EventImage;

                                objLstSbEventImageList.Add(objSbEventImageList);
                            }
                        }
                        else
                        {
                            lblForNoImages.IsVisible = true;
                        }
                        // Assigned in both branches, so an event without images binds an empty
                        // list.
                        CarouselView.ItemsSource = objLstSbEventImageList;
                        this.CarouselIndicators.ItemsSource = objLstSbEventImageList;

                    }
                    else
                    {
                        // With Flag false the server's message is shown and the fields keep their
                        // old values.
                        await DisplayAlert(AppResources.LMessage, response.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException exc)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");

                // Writes to Log.txt only after the alert above has been dismissed.
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", exc.StackTrace);
            }
        }

        /// <summary>
        /// False hides GrdMain and true shows it, so OnAppearing calls it with false before the
        /// fetch and true after.
        /// </summary>
        private void DisableAllControls(bool IsVisible)
        {
            GrdMain.IsVisible = IsVisible;
        }

        #endregion

        #region Public Property

        /// <summary>
        /// The setter raises PropertyChanged so bindings on this page, whose BindingContext is the
        /// page itself, see the new value.
        /// </summary>
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }
        #endregion
    }
}
