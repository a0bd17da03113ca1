using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HRMS.Interface;
using static HRMS.ServiceLayer.ServiceClasses;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace HRMS
{
    // Fields and methods of TravelExpenseForm that its parts use and none of them declares.
    public partial class TravelExpenseForm : ContentPage
    {
        #region Fields

        // the travel application whose expenses are entered
        SbFindMode AppFindObj;
        // id of its expense application (empty until the first line is saved)
        string strExpenseId;
        public static string strExpenseId1 = string.Empty;

        // name -> code of the pickers
        Dictionary<string, string> DicTravelMode;
        Dictionary<string, string> DicVehichleType;
        // id -> text, filled from the server
        Dictionary<string, string> DicTraveClass_A;
        Dictionary<string, string> DicTraveClass_B;
        Dictionary<string, string> DicOtherType_F;
        Dictionary<string, string> DicTravelGradeCode = new Dictionary<string, string>();
        List<KeyValuePair<string, string>> OtherTypeLst = new List<KeyValuePair<string, string>>();

        // last accepted text of the amount and distance entries
        string OldAmount_A, OldAmount_B, OldAmount_C, OldAmount_D, OldAmount_E, OldAmount_F;
        string OldDistance_E;
        string OldImagePath_A, OldImagePath_B, OldImagePath_C, OldImagePath_D, OldImagePath_E, OldImagePath_F;

        // attachment of each category: a picked file (FileName, DataArray) and a photo (Path, GetStream())
        dynamic AttachedFile_A, AttachedFile_B, AttachedFile_C, AttachedFile_D, AttachedFile_E, AttachedFile_F;
        dynamic AttachedImage_A, AttachedImage_B, AttachedImage_C, AttachedImage_D, AttachedImage_E, AttachedImage_F;
        MediaFile AttachedFile_G;
        byte[] AttachedImage_G;
        PickedFile AttachedFileBoarding;
        MediaFile AttachedImageBoarding;
        MediaFile PhotoFile;
        bool FromGallery;
        string final_origImage_A, final_origImage_B, final_origImage_C, final_origImage_D, final_origImage_E, final_origImage_F;
        string FileSizeValue_A, FileSizeValue_B, FileSizeValue_C, FileSizeValue_D, FileSizeValue_E, FileSizeValue_F;
        int TxtCompressValue_A, TxtCompressValue_B, TxtCompressValue_C, TxtCompressValue_D, TxtCompressValue_E, TxtCompressValue_F;
        List<byte> ConveyanceByteArray, LodgingByteArray, FoodByteArray, OtherByteArray;
        string ConveyanceImageFileName, LodgingImageFileName, FoodImageFileName, OtherImageFileName;

        // the attachment of the line being edited
        byte[] EditAttachedImage = new byte[0];
        string EditImageName = "";
        string EditImageExt = "";

        // the lines of each category as listed by the server
        List<SbTravelExpenseList> TravelExpensetemp;
        List<SbTravelExpenseList> LocalConvayance;
        List<SbTravelLoadgingExpenseList> LodgingExpense;
        List<SbTravelMealExpenseList> TravelMeal;
        List<SbTravelOtherExpenseList> PersonalConvayance;
        List<SbTravelTourExpenseLst> TravelTour;
        List<SbTravelTourExpenseLst> TraveTourOtherExpense;
        // the expense summary has been loaded
        bool GrandTotal;

        // choices of the OData variant
        LstCity SelectedTravelModeA = new LstCity();
        LstCity SelectedTravelClass = new LstCity();
        LstCity SelectedTravelDestinationCity = new LstCity();
        LstCity SelectedVehicleType = new LstCity();
        LstCity FDropdown = new LstCity();
        bool IsEditCall;
        LocalExpensesClass EditExpType3, EditExpType4, EditExpType6;
        List<string> AddressType_ID_A = new List<string>(), AddressType_ID_B = new List<string>(), AddressType_ID_C = new List<string>();
        List<string> AddressType_ID_D = new List<string>(), AddressType_ID_E = new List<string>(), AddressType_ID_F = new List<string>();
        int posOffice_A, posOffice_B, posOffice_C, posOffice_D, posOffice_E, posOffice_F;
        // currency the amounts are in
        string CurrencyID;

        ExpensePickerPopup _ExpensePickerPopup;
        AttachementPopup _AttachmentPopup;

        // the items of the pickers in their order: travel mode names, vehicle type codes, other type ids
        List<string> TravelModes_A
        {
            get { return DicTravelMode.Keys.ToList(); }
        }
        List<string> VehicalType_ID
        {
            get { return DicVehichleType.Values.ToList(); }
        }
        List<string> OtherTypeID
        {
            get { return DicOtherType_F.Keys.ToList(); }
        }

        #endregion

        // Enables or disables the buttons of all six forms while a call runs.
        void DisableButtons(bool enable)
        {
            btnSubmit_A.IsEnabled = enable;
            btnSubmit_B.IsEnabled = enable;
            btnSubmit_C.IsEnabled = enable;
            btnSubmit_D.IsEnabled = enable;
            btnSubmit_E.IsEnabled = enable;
            btnSubmit_F.IsEnabled = enable;
            btnCancel_A.IsEnabled = enable;
            btnCancel_B.IsEnabled = enable;
            btnCancel_C.IsEnabled = enable;
            btnCancel_D.IsEnabled = enable;
            btnCancel_E.IsEnabled = enable;
            btnCancel_F.IsEnabled = enable;
            BtnBrowse_A.IsEnabled = enable;
            BtnBrowse_B.IsEnabled = enable;
            BtnBrowse_C.IsEnabled = enable;
            BtnBrowse_D.IsEnabled = enable;
            BtnBrowse_E.IsEnabled = enable;
            BtnBrowse_F.IsEnabled = enable;
        }

        // Reloads the lines of every category and the summary.
        async void GetAllExpenses()
        {
            MainIndicator.IsRunning = true;
            DisableButtons(false);
            await GetTravelModeExpense();
            await GetLocalConvayanceExpense();
            await GetTravelLodgingExpense();
            await GetTravelMealExpense();
            await LoadingContentAsyncE();
            await LoadingContentAsyncF();
            await getExpenseSummary();
            MainIndicator.IsRunning = false;
            MainIndicator.IsVisible = false;
            DisableButtons(true);
        }

        // Shows the section of an expense type (1 = A ... 6 = F): the expense-type picker shows it and hides the others.
        void HideOtherAccordians(int Type)
        {
            if (Type >= 1 && Type <= 6)
            {
                pickerTravelExpense.SelectedIndex = Type - 1;
            }
        }

        // Selects an expense type (1 = A ... 6 = F) for the line being edited.
        void ExpenseTypeSelection(int Type)
        {
            App.ExpenseType = Type - 1;
            HideOtherAccordians(Type);
        }

        // Marks the header of the selected section ("A" ... "F").
        void ColorChnage(string Type)
        {
            MaxMin_A.BackgroundColor = Type == "A" ? Color.Silver : Color.Transparent;
            MaxMin_B.BackgroundColor = Type == "B" ? Color.Silver : Color.Transparent;
            MaxMin_C.BackgroundColor = Type == "C" ? Color.Silver : Color.Transparent;
            MaxMin_D.BackgroundColor = Type == "D" ? Color.Silver : Color.Transparent;
            MaxMin_E.BackgroundColor = Type == "E" ? Color.Silver : Color.Transparent;
            MaxMin_F.BackgroundColor = Type == "F" ? Color.Silver : Color.Transparent;
        }

        // Marks the section of the line being edited when its class or city is chosen.
        void CreateTravelIconColor(int SelectedIndex, string Type)
        {
            if (SelectedIndex >= 0)
            {
                ColorChnage(Type);
            }
        }

        // Shows the name of the attachment of the line being edited (1 = A ... 6 = F).
        void AttachmentCall(int Type, string ImageName)
        {
            bool hasName = !string.IsNullOrEmpty(ImageName);
            Label name = Type == 1 ? ImgAttachment_A_Name : Type == 2 ? ImgAttachment_B_Name : Type == 3 ? ImgAttachment_C_Name
                : Type == 4 ? ImgAttachment_D_Name : Type == 5 ? ImgAttachment_E_Name : ImgAttachment_F_Name;
            Image placeHolder = Type == 1 ? ImgAttachment_A_PlaceHolder : Type == 2 ? ImgAttachment_B_PlaceHolder : Type == 3 ? ImgAttachment_C_PlaceHolder
                : Type == 4 ? ImgAttachment_D_PlaceHolder : Type == 5 ? ImgAttachment_E_PlaceHolder : ImgAttachment_F_PlaceHolder;
            name.Text = ImageName;
            name.IsVisible = hasName;
            placeHolder.IsVisible = !hasName;
        }

        // The amounts are in the currency of the travel application.
        void LoadCurrency()
        {
            CurrencyID = AppFindObj.CurrencyCode;
        }

        // Currency of the place of a lodging (2) or meal (1) expense: that of the travel application.
        void GetSiteLocCurrencyID(int AddressType)
        {
            LoadCurrency();
        }

        // Currency of the lodging or meal line being edited.
        void LoadLodCur(int AddressType)
        {
            LoadCurrency();
        }

        // After a saved photo line (Employee_Form variant): opens the next other expense when its button is shown.
        void FindView(double Opacity)
        {
            if (Opacity > 0)
            {
                FormF.IsVisible = true;
                MaxImage_F.Source = "minus.png";
            }
        }

        // After a boarding line is posted: empties the boarding form for the next one.
        Task postBoardingLoop()
        {
            DtFromDateL.Date = DateTime.Today;
            DtTodateL.Date = DateTime.Today;
            TxtGradeA.Text = "";
            EditorDetailsBoarding.Text = "";
            AttachedFileBoarding = null;
            AttachedImageBoarding = null;
            return Task.CompletedTask;
        }

        #region Rows of the OData summary (GetTravelSummary)

        Xamarin.Forms.View TmplatechildViewA(IDictionary dynJson, int i)
        {
            return TmplatechildView(dynJson, i, "TravelDate", "TravelModeCode", "Amount");
        }

        Xamarin.Forms.View TmplatechildViewB(IDictionary dynJson, int i)
        {
            return TmplatechildView(dynJson, i, "TravelDate", "Amount");
        }

        Xamarin.Forms.View TmplatechildViewC(IDictionary dynJson, int i)
        {
            return TmplatechildView(dynJson, i, "FromDate", "ToDate", "Amount");
        }

        Xamarin.Forms.View TmplatechildViewD(IDictionary dynJson, int i)
        {
            return TmplatechildView(dynJson, i, "TravelDate", "Amount");
        }

        Xamarin.Forms.View TmplatechildViewE(IDictionary dynJson, int i)
        {
            return TmplatechildView(dynJson, i, "TravelDate", "Distance", "Amount");
        }

        Xamarin.Forms.View TmplatechildViewF(IDictionary dynJson, int i)
        {
            return TmplatechildView(dynJson, i, "TravelDate", "OtherType", "Amount");
        }

        // One line of the i-th result of an OData reply: the values of the keys side by side.
        Xamarin.Forms.View TmplatechildView(IDictionary dynJson, int i, params string[] keys)
        {
            var results = (dynJson["d"] as IDictionary)["results"] as IEnumerable;
            var row = results.Cast<object>().ElementAt(i) as IDictionary;
            var line = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var key in keys)
            {
                line.Children.Add(new Label { Text = row[key] == null ? "" : row[key].ToString() });
            }
            return line;
        }

        #endregion
    }
}
