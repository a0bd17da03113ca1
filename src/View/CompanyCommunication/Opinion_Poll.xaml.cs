/*
 * Loads one opinion poll question from a web service, shows its options as radio buttons with a
 * colored key, and posts the chosen option back. OnAppearing fetches once while online, guarded by
 * flag, then hooks the radio and submit handlers that OnDisappearing unhooks. CallGetWebService
 * fills MyList for the radio group, stores QuestionId and binds an OpinionPoolLst that carries
 * numbers parsed from the review text. The radio handler records answer, and submit posts only
 * once answer is set. The constructor also adds a favorites toolbar toggle backed by the side
 * menu's favorite repository.
 */
using HRMS.Controls;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.View.CompanyCommunication
{
	public partial class Opinion_Poll : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the checked radio button's Id as text. It stays null until a button whose Id is
        /// not -1 is checked, and BtnSubmit_Clicked won't post while it is null.
        /// </summary>
        private string answer = null;
        /// <summary>
        /// Copied from the first poll entry during loading and sent with the answer in the post
        /// body.
        /// </summary>
        private string QuestionId = null;

        /// <summary>
        /// 0 until OnAppearing has run the load, then 1, so returning to the page neither fetches
        /// again nor adds the options and key rows a second time.
        /// </summary>
        private int flag;

        string _EmpCode;

        /// <summary>
        /// Maps option position (0 to 4) to option text. Only non-null options are added, so keys
        /// can skip: with Option3 null the keys are 0, 1, 3, 4.
        /// </summary>
        Dictionary<int, string> myList;
        public Dictionary<int, string> MyList
        {
            get { return myList; }
            set
            {
                myList = value;
                NotifyPropertyChanged("MyList");
            }
        }

        int selectedIndex;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value != selectedIndex)
                {
                    selectedIndex = value;
                    NotifyPropertyChanged("SelectedIndex");
                }
            }
        }
        /// <summary>
        /// Swatch colors for the key, taken in order for each non-empty option. They are appended
        /// during loading, so a second load would add six more.
        /// </summary>
        List<Color> KeyColor = new List<Color>();

        public Opinion_Poll()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Fields are set directly, so no change notification fires during construction.
            myList = new Dictionary<int, string>();
            selectedIndex = 0;
            flag = 0;

            _EmpCode = App.MyEmployeeId;

            // Adds the favorite toolbar item once per page instance, not on every appearance.
            AddFavoriteImage();
        }

        string isExists = "";
        string favoriteStatus = "";

        protected async override void OnAppearing()
        {
            // When offline, the list view is hidden whether or not a load has already happened.
            if (App.CheckInternetConnection() == false)
            {
                AbsListView.IsVisible = false;
            }

            if ((flag == 0))
            {
                if (App.CheckInternetConnection() == true)
                {
                    // The spinner runs and the main stack is hidden while loading. flag becomes 1
                    // after the call returns, including when it reported no poll, a null response
                    // or a caught WebException.
                    actIndicator2.IsRunning = true;
                    stkMain.IsVisible = false;
                    await CallGetWebService();
                    stkMain.IsVisible = true;
                    actIndicator2.IsRunning = false;
                    flag = 1;
                }
                else
                {
                    // flag stays 0 here, so the next appearance tries to load again.
                    await DisplayAlert(AppResources.LAlert, AppResources.LInternetConnection, "OK");
                }
            }

            // Subscribing on each appearance and unsubscribing in OnDisappearing keeps exactly one
            // subscription of each handler while the page is visible.
            MyRadiouGroup.CheckedChanged += MyRadiouGroup_CheckedChanged;

            btnSubmit.Clicked += BtnSubmit_Clicked;
           
        }

        protected override void OnDisappearing()
        {
            MyRadiouGroup.CheckedChanged -= MyRadiouGroup_CheckedChanged;

            btnSubmit.Clicked -= BtnSubmit_Clicked;
        }

        private void MyRadiouGroup_CheckedChanged(object sender, int e)
        {
            var s = sender as Controls.CustomRadioButton.CustomRadioButton;
            // A sender that is not a CustomRadioButton, or one with Id -1, leaves the previous
            // answer unchanged.
            if (s == null || (s.Id == -1)) return;
            answer = Convert.ToString(s.Id);
        }
        private async Task CallGetWebService()
        {
            try
            {
                RootObject_OpinionPoll rootObj = await GetResponseFromWebService.GetResponse<RootObject_OpinionPoll>(ServiceURL.GetOpinionPollOption);

                if (rootObj != null)
                {
                    // Flag true means a poll is available. Only the first entry of OpinionPoolLst
                    // is read.
                    if (rootObj.Flag)
                    {
                        stkMain.IsVisible = true;
                        stkForNoRecordFound.IsVisible = false;

                        lblQues.IsVisible = true;
                        btnSubmit.IsVisible = true;

                        OpinionPoolLst opie = new OpinionPoolLst();
                        opie.OpiDateRange = rootObj.OpinionPoolLst[0].OpiDateRange;
                        opie.OpinionReview = rootObj.OpinionPoolLst[0].OpinionReview;
                        opie.Option1 = rootObj.OpinionPoolLst[0].Option1;
                        opie.Option2 = rootObj.OpinionPoolLst[0].Option2;
                        opie.Option3 = rootObj.OpinionPoolLst[0].Option3;
                        opie.Option4 = rootObj.OpinionPoolLst[0].Option4;
                        opie.Option5 = rootObj.OpinionPoolLst[0].Option5;
                        opie.Question = rootObj.OpinionPoolLst[0].Question;
                        opie.QuestionID = rootObj.OpinionPoolLst[0].QuestionID;

                        // Keeps all five option texts in order, including null or empty ones, so
                        // index j here lines up with segment j of OpinionReview below.
                        List<string> myListH = new List<string>();
                        myListH.Add(rootObj.OpinionPoolLst[0].Option1);
                        myListH.Add(rootObj.OpinionPoolLst[0].Option2);
                        myListH.Add(rootObj.OpinionPoolLst[0].Option3);
                        myListH.Add(rootObj.OpinionPoolLst[0].Option4);
                        myListH.Add(rootObj.OpinionPoolLst[0].Option5);

                        KeyColor.Add(Color.FromHex("#4fa411"));
                        KeyColor.Add(Color.FromHex("#ee3636"));
                        KeyColor.Add(Color.Aqua);
                        KeyColor.Add(Color.Maroon);
                        KeyColor.Add(Color.Purple);
                        KeyColor.Add(Color.Black);
                        var k = 0;
                        int value = 0;
                        // value counts every option, while k counts only the shown ones, so colors
                        // stay contiguous. With options 1, 2 and 4 present, they get green, red
                        // and aqua. When value reaches 5, a gray UNANSWERED entry is added last.
                        foreach (var item in myListH)
                        {
                            //count variable and list count is used to diplay unanswered key
                            value++;
                            var stk = new StackLayout();
                            stk.Orientation = StackOrientation.Horizontal;
                            if (!string.IsNullOrEmpty(item))
                            {
                                var img = new Image()
                                {
                                    HeightRequest = 20,
                                    WidthRequest = 20,
                                    BackgroundColor = KeyColor[k]
                                };
                                var lbl = new Label { Text = item.ToUpper(), TextColor = Color.FromHex("#7e7e7e"), Margin = new Thickness(0, 0, 7, 0) };
                                stk.Children.Add(img);
                                stk.Children.Add(lbl);
                                k++;
                                Keystck.Children.Add(stk);
                            }
                            //to dispaly unanswered key always and at last
                            if (value == myListH.Count)
                            {
                                stk = new StackLayout { Orientation = StackOrientation.Horizontal };
                                var img = new Image()
                                {
                                    HeightRequest = 20,
                                    WidthRequest = 20,
                                    BackgroundColor = Color.Gray
                                };
                                var lbl = new Label
                                {
                                    TextColor = Color.FromHex("#7e7e7e"),
                                    Margin = new Thickness(0, 0, 7, 0),
                                    Text = "UNANSWERED"
                                };
                                stk.Children.Add(img);
                                stk.Children.Add(lbl);
                                Keystck.Children.Add(stk);
                            }
                        }

                        // Each '|' segment is split on '-', and the leading digits and dots of its
                        // second part are parsed. For example, "Yes - 40.5%" gives 40.5 under the
                        // key "Yes". Segment j is paired with option j, so there can be at most
                        // five segments, and option texts must differ, since Add throws on a
                        // repeated key.
                        string[] count = rootObj.OpinionPoolLst[0].OpinionReview.Split('|');
                        Dictionary<string, double> result = new Dictionary<string, double>();
                        for (int j = 0; j < count.Count(); j++)
                        {
                            string[] splt = count[j].Split('-');
                            result.Add(myListH[j].Trim(), double.Parse(new string(splt[1].Trim().TakeWhile(c => char.IsDigit(c) || c == '.').ToArray())));

                        }
                        // The parsed values reach the view through the binding context set below.
                        opie.Value = result;

                        QuestionId = rootObj.OpinionPoolLst[0].QuestionID;
                        // Keys follow option position, not a running count, so a missing option
                        // leaves a gap.
                        if (rootObj.OpinionPoolLst[0].Option1 != (null))
                            MyList.Add(0, rootObj.OpinionPoolLst[0].Option1);
                        if (rootObj.OpinionPoolLst[0].Option2 != (null))
                            MyList.Add(1, rootObj.OpinionPoolLst[0].Option2);
                        if (rootObj.OpinionPoolLst[0].Option3 != (null))
                            MyList.Add(2, rootObj.OpinionPoolLst[0].Option3);
                        if (rootObj.OpinionPoolLst[0].Option4 != (null))
                            MyList.Add(3, rootObj.OpinionPoolLst[0].Option4);
                        if (rootObj.OpinionPoolLst[0].Option5 != (null))
                            MyList.Add(4, rootObj.OpinionPoolLst[0].Option5);

                        // opie supplies the question, date range and review values to the XAML
                        // bindings. The radio group gets only the option texts.
                        this.BindingContext = opie;
                        MyRadiouGroup.ItemsSource = MyList.Values;

                    }
                    else
                    {
                        // No poll is available, so the question, options and submit button are
                        // hidden and the no-record panel is shown.
                        stkMain.IsVisible = false;
                        stkForNoRecordFound.IsVisible = true;

                        lblQues.IsVisible = false;
                        btnSubmit.IsVisible = false;

                    }
                }
                else
                {
                    // A null response is treated as a server error.
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

            }
            catch (WebException ex)
            {
                // Only WebException is caught here. Its stack trace is written to Log.txt through
                // the platform's ISaveException service.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        private async Task CallPostWebService()
        {
            try
            {
                // The post body pairs the current employee with the question and the selected
                // option's Id text.
                string json = JsonConvert.SerializeObject(new OpinionPollFormClass()
                {
                    EmployeeCode = _EmpCode,
                    QuestionID = QuestionId,
                    SelectedOption = answer
                });
                RootObject_PostOpinionPoll rootObj = await GetResponseFromWebService.GetResponsePostData<RootObject_PostOpinionPoll>(ServiceURL.PostOpinionpollOption, json);

                if (rootObj != null)
                {
                    // Both outcomes show the server's own message, and nothing on the page changes
                    // afterwards.
                    if (rootObj.Flag)
                    {
                        await DisplayAlert(AppResources.LStatus, rootObj.Message, "OK");

                    }
                    else
                    {
                        await DisplayAlert(AppResources.LStatus, rootObj.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (WebException ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", ex.StackTrace);
            }
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // Without a selection, a validation message is shown instead of posting.
            if (answer != (null))
            {
                await CallPostWebService();
            }
            else
            {
                await DisplayAlert(AppResources.LMessage, AppResources.VOpinionPoll, "OK");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        // Add the favourite Image at the Toolbar
        private void AddFavoriteImage()
        {
            // set the favorite status empty
            isExists = string.Empty;

            // to check Favorite Exists or not
            CheckFavorite();

            // The item starts with the normal icon. SetFavoriteImage then switches it according to
            // the status that CheckFavorite just read.
            ToolbarItem tbi = null;

            // Dummy Toolbar

            tbi = new ToolbarItem("", "favourite_normal.png", () =>
            {
            }, 0, 0);

            ToolbarItems.Add(tbi);

            SetFavoriteImage(tbi);

            // if click is clicked
            tbi.Clicked += (sender, e) =>
            {
                // set the favorite status
                if ((string)tbi.Icon == "favourite_normal.png")
                {
                    // The current icon is the toggle state: normal means not a favorite yet, so
                    // clicking adds it, and any other icon removes it.
                    tbi.Icon = "favourite_hover.png";
                    SetFavorite();

                    HelperToast.ShortMessage(this.Title + " added to favorite.");

                }
                else
                {
                    tbi.Icon = "favourite_normal.png";
                    RemoveFavorite();
                    HelperToast.ShortMessage(this.Title + " removed from favorite.");
                }

            };
        }


        // set the logo of favorite as per status

        private void SetFavoriteImage(ToolbarItem tbi)
        {
            // A status message of "1" means the favorite already exists. Any other value shows the
            // normal icon.
            if (isExists == "1")
                tbi.Icon = "favourite_hover.png";
            else
                tbi.Icon = "favourite_normal.png";
        }


        // set the favorite details
        public void SetFavorite()
        {
            // The top page of the navigation stack is recorded, using its ToString text, as the
            // favorite's target.
            Page page = Navigation.NavigationStack.LastOrDefault();

            // The repository reports its outcome through StatusMessage, which is read straight
            // after the call.
            MenuController.SideMenu.repoFavorite.AddNewFavoriteAsync(this.Title, page.ToString(), App.MyEmployeeId);

            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;
        }

        // remove the favorite details
        public void RemoveFavorite()
        {
            // Removal is keyed by page title and employee, not by the page object.
            MenuController.SideMenu.repoFavorite.RemoveFavoriteAsync(Title, App.MyEmployeeId);

            favoriteStatus = MenuController.SideMenu.repoFavorite.StatusMessage;

        }

        // check favorite exists or not
        public void CheckFavorite()
        {
            // The existence result comes back through StatusMessage and becomes isExists for
            // SetFavoriteImage.
            MenuController.SideMenu.repoFavorite.CheckFavoriteExists(Title, App.MyEmployeeId);
            isExists = MenuController.SideMenu.repoFavorite.StatusMessage;
        }
        // Change Side Menu to home when Physical Back Button Press
        protected override bool OnBackButtonPressed()
        {
            // Replaces the whole main page with a new side menu rather than popping this page.
            // Returning true stops the default back navigation.
            Application.Current.MainPage = new MenuController.SideMenu(false);
            return true;
        }
    }
}
