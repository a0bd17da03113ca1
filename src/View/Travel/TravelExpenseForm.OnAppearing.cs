using HRMS.CustomControl;
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using System.Net.Http;
using System.Net.Http.Headers;

namespace HRMS
{
    public partial class TravelExpenseForm : ContentPage
    {
        public static LstCity SelectedTravelCity = new LstCity();
        public static bool FromDropdown = false;
        public static bool FromPopUp = false;
        public static bool FromAttachmentPopup = false;
        public static string AttachmentType = "";
        private bool handlersAttached = false;

        /// <summary>
        /// OnAppearing runs on every return to this page, and ExpensePicker_Focused also calls it
        /// by hand when its popup closes, so everything below must tolerate running many times on
        /// one instance.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The flag and AttachmentType are statics set from outside the page. Only the exact,
            // case-sensitive values "Camera", "PDF" and "Gallery" start a capture; any other value
            // does nothing.
            if (FromAttachmentPopup)
            {
                if (AttachmentType.Equals("Camera"))
                {
                    await TakeExpensePhoto(App.ExpenseType);
                }
                else if (AttachmentType.Equals("PDF"))
                {
                    await UploadFile(App.ExpenseType);
                }
                else if (AttachmentType.Equals("Gallery"))
                {
                    await UploadFileProof(App.ExpenseType);
                }

            }

            if (!FromPopUp)   //Here we check whether the application is being opened fresh or not
            {
                // Both branches end up passing App.ExpenseType + 1, because 0 + 1 = 1. For
                // example, an ExpenseType of 2 selects 3.
                if (App.ExpenseType != 0)  //1st condition gets satisied if the expense form was opened from tths particular expense after exiting it previously    
                {
                    await ExpeseSelectionChanged(App.ExpenseType + 1);       // This is the particular expense(A to F) that was opened.
                }
                else     //2nd condition gets satisfied if the app is being opened from the page before Main_ExpenseApplication meaning a fresh start and not after exiting some expense form
                {
                    await ExpeseSelectionChanged(1);   // so we call the selction changed here itself, because the expense type selection picker default value index is 0 ie, after taking the dafult value. this will give the SelectedIndex as 0.
                }


                // This must come after the awaited ExpeseSelectionChanged call, because the check
                // reads lblExpenseType.Text, which that call sets. The title must match exactly,
                // or the label falls back to "Select City".
                if (!string.IsNullOrEmpty(SelectedTravelCity.Text) && lblExpenseType.Text == "Travel Lodging Expense")    //This function gets the city of the TravelCities page selcted and assigns it to the other pages when BtnAddExpense is clicked.    
                {
                    lblCity.Text = SelectedTravelCity.Text;
                }
                else
                {
                    this.lblCity.Text = "Select City";
                }

                if (!string.IsNullOrEmpty(SelectedTravelCity.Text) && lblExpenseType.Text == "Travel Meals Expense")    //This function gets the city of the TravelCities page selcted and assigns it to the other pages when BtnAddExpense is clicked.    
                {
                    lblCity_D.Text = SelectedTravelCity.Text;
                }
                else
                {
                    this.lblCity_D.Text = "Select City";
                }







                //LODGING EXPENSE B
                this.DPckrFromDate_C.Focused += delegate (object sender, FocusEventArgs e)
                {
                    // Days are counted inclusively and recalculated only when either picker gains
                    // focus, not when a date changes. From the 10th to the 12th gives 2 + 1 = 3;
                    // the same day gives 1.
                    if ((DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays == 0)
                    {
                        this.TxtLodgingDays_C.Text = 1.ToString();   //if the from date and to date are same then no of days of travel are 1.
                    }
                    else
                    {
                        if ((DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays != 0)
                        {
                            this.TxtLodgingDays_C.Text = ((DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays + 1.0).ToString();  // These stmts find the no. of days b/w from date and to date
                        }
                    }
                };
                this.DPckrToDate_C.Focused += delegate (object sender, FocusEventArgs e)
                {
                    if ((DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays == 0)
                    {
                        this.TxtLodgingDays_C.Text = 1.ToString();   //if the from date and to date are same then no of days of travel are 1.
                    }
                    else
                    {
                        if ((DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays != 0)
                        {
                            this.TxtLodgingDays_C.Text = ((DPckrToDate_C.Date - DPckrFromDate_C.Date).TotalDays + 1.0).ToString();  // These stmts find the no. of days b/w from date and to date
                        }
                    }
                };
                // All date pickers show day/month/year, for example 05/03/2024.
                DpckrExpense_C.Format = "dd/MM/yyyy";
                DpckrExpense_D.Format = "dd/MM/yyyy";
                DpckrExpense_E.Format = "dd/MM/yyyy";
                DpckrExpense_F.Format = "dd/MM/yyyy";
                DPckrFromDate_C.Format = "dd/MM/yyyy";
                DPckrToDate_C.Format = "dd/MM/yyyy";

                DpckrTravelDate_A.Format = "dd/MM/yyyy";
                DpckrTravelDate_B.Format = "dd/MM/yyyy";

                TravelExpenseForm.repoTravelMode.CreateTable();
                TravelExpenseForm.repoLocalConvayance.CreateTable();
                TravelExpenseForm.repoLodgingExpense.CreateTable();
                TravelExpenseForm.repoMealExpense.CreateTable();
                TravelExpenseForm.repoPersonalExpense.CreateTable();
                TravelExpenseForm.repoOtherExpense.CreateTable();

                //IF ModelExpenseList is not null i.e. if the ExpenseList is taken from the Appraisal Review screen then it will have a TravelExpenseApplicationID
                if (AppFindObj != null)
                {
                    strExpenseId = AppFindObj.TravelExpenseApplicationID;



                    // The form becomes read-only when the status text contains "Already Approved"
                    // anywhere, or when there is no connection at all.
                    if ((!string.IsNullOrEmpty(AppFindObj.ApprovalStatus)
                        && AppFindObj.ApprovalStatus.Contains("Already Approved"))
                        || !App.CheckInternetConnection())
                    {

                        MaxMin_A.IsVisible = false;         //This disables the "+" sign on all of the expense forms, so that the form cannot be edited when shown as a popup when 
                        MaxMin_B.IsVisible = false;         //already some form have been saved into the FormDetails page 
                        MaxMin_C.IsVisible = false;
                        MaxMin_D.IsVisible = false;
                        MaxMin_E.IsVisible = false;
                        MaxMin_F.IsVisible = false;

                        this.FormA.IsVisible = false;
                        this.FormB.IsVisible = false;
                        this.FormC.IsVisible = false;
                        this.FormD.IsVisible = false;
                        this.FormE.IsVisible = false;
                        this.FormF.IsVisible = false;
                    }


                }

                // When AppFindObj is null, the label text becomes null rather than throwing.
                AppID.Text = AppFindObj?.ApplicationID;
                // Items are added only to an empty picker, so reappearing does not list each mode
                // twice.
                if (this.PckrTravelMode_A.Items.Count <= 0)
                    foreach (var i in DicTravelMode.Keys)
                    {
                        this.PckrTravelMode_A.Items.Add(i);
                    }
                if (this.PckVehicalType_E.Items.Count <= 0)
                    foreach (var i in DicVehichleType.Keys)
                    {
                        this.PckVehicalType_E.Items.Add(i);
                    }

                // These lookups load only when online and only while still empty. Offline, their
                // pickers stay empty until a later online appearance.
                if (App.CheckInternetConnection())
                {
                    if (this.DicTraveClass_B.Count <= 0)
                        await this.TravelClass_APopulate();
                    if (this.DicOtherType_F.Count <= 0)
                        await this.OtherExpenseFill();
                }

                if (this.PckrIsBill_D.Items.Count == 0)
                {
                    this.PckrIsBill_D.Items.Add("Yes");
                    this.PckrIsBill_D.Items.Add("No");
                }
                // Clearing the selection removes the row highlight and lets the same row be tapped
                // again. The reset raises ItemSelected once more with a null item, which this
                // handler simply clears again.
                this.lst_A.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.lst_B.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.lst_C.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.lst_D.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.lst_E.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.lst_F.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };


                this.GrandLstA.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.GrandLstB.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.GrandLstC.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.GrandLstD.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.GrandLstE.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };
                this.GrandLstF.ItemSelected += delegate (object sender, SelectedItemChangedEventArgs e)
                {
                    ((ListView)sender).SelectedItem = null;
                };


            }


            //Enabling the buttons that are used for actually submitting the expense form and cancelling any kind of expense form forms FormA through FormF

            if (!this.handlersAttached)
            {
            // This flag keeps these subscriptions to one per page instance. Without it, each
            // reappearance would add another handler, and one tap would submit or browse several
            // times.
            this.handlersAttached = true;
            this.btnSubmit_A.Clicked += BtnSubmit_A_Clicked;
            this.btnCancel_A.Clicked += BtnCancel_A_Clicked;


            this.btnSubmit_B.Clicked += BtnSubmit_B_Clicked;
            this.btnCancel_B.Clicked += BtnCancel_B_Clicked;


            this.btnSubmit_C.Clicked += BtnSubmit_C_Clicked;
            this.btnCancel_C.Clicked += BtnCancel_C_Clicked;

            this.btnSubmit_D.Clicked += BtnSubmit_D_Clicked;
            this.btnCancel_D.Clicked += BtnCancel_D_Clicked;

            this.btnSubmit_E.Clicked += BtnSubmit_E_Clicked;
            this.btnCancel_E.Clicked += BtnCancel_E_Clicked;

            this.btnSubmit_F.Clicked += BtnSubmit_F_Clicked;
            this.btnCancel_F.Clicked += BtnCancel_F_Clicked;



            //Enabling the buttons that for the actual submission of any kind of attachment

            this.BtnBrowse_A.Clicked += OnBrowse_A_B_C_D_E_F;
            // All six browse buttons share a single handler.
            this.BtnBrowse_B.Clicked += OnBrowse_A_B_C_D_E_F;
            this.BtnBrowse_E.Clicked += OnBrowse_A_B_C_D_E_F;
            this.BtnBrowse_C.Clicked += OnBrowse_A_B_C_D_E_F;
            this.BtnBrowse_D.Clicked += OnBrowse_A_B_C_D_E_F;
            this.BtnBrowse_F.Clicked += OnBrowse_A_B_C_D_E_F;

            this.TxtAmount_A.EntryTextChanged += TxtAmount_A_TextChanged;
            this.TxtAmount_B.EntryTextChanged += TxtAmount_B_TextChanged;
            this.TxtAmount_E.EntryTextChanged += TxtAmount_E_TextChanged;

            this.TxtExpenseAmount_C.EntryTextChanged += TxtExpenseAmount_C_TextChanged;
            this.TxtExpenseAmount_D.EntryTextChanged += TxtExpenseAmount_D_TextChanged;
            this.TxtExpenseAmount_F.EntryTextChanged += TxtExpenseAmount_F_TextChanged;

            this.TxtDistance_E.EntryTextChanged += TxtDistance_E_TextChanged;
            }





        }

        #region----------------Travel Expense Page----------------

        /// <summary>
        /// A new popup instance is created each time, so its Disappearing and Appearing handlers
        /// never pile up on one object. The popup is pushed without animation.
        /// </summary>
        public async void ExpensePicker_Focused(object sender, System.EventArgs e)
        {

            // The popup opens only when nothing is loading and no amount, details, days or
            // distance field has focus. This keeps it from interrupting typing.
            if (!(this.MainIndicator.IsRunning || EditorDetails_A.IsFocused || EditorDetails_B.IsFocused || EditorDetails_C.IsFocused || EditorDetails_D.IsFocused || EditorDetails_E.IsFocused || EditorDetails_F.IsFocused || TxtAmount_A.IsFocused || TxtAmount_B.IsFocused || TxtExpenseAmount_C.IsFocused || TxtExpenseAmount_D.IsFocused || TxtAmount_E.IsFocused || TxtExpenseAmount_F.IsFocused || TxtLodgingDays_C.IsFocused || TxtDistance_E.IsFocused))

            //Focused hanlder is added here so that whenever this page is popped from above a foreground the ExpenseType Popup comes so that the expense type change can be made 
            {
                this._ExpensePickerPopup = new ExpensePickerPopup();
                //This Popup opening becomes a function because when there is a TexyEntry and the modal is there it will flash, so it should be added across all crucial functions of the textentry autcomplete searches. 
                //Here some event handler is added instead of using a Disapper function because appaer of popups is also added with the same kind of Appear event here

                this._ExpensePickerPopup.Disappearing += (object temp, EventArgs args) =>
                {
                    this.OnAppearing();
                };
                this._ExpensePickerPopup.Appearing += (object temp, EventArgs args) =>
                {
                    this.OnDisappearing();
                };


                await Navigation.PushPopupAsync(this._ExpensePickerPopup, false);
            }
            return;
        }

        #endregion
    }
}
