/*
 * Holds the web service addresses that the app's service layer calls, each built by joining
 * App.BaseURL with one endpoint path. Every field is a public static string set once when the type
 * initializes, so a later change to App.BaseURL does not reach these values. Because the fields
 * are not readonly, any code can also overwrite one at run time. Names ending in "?" take a query
 * string that the caller appends directly. The last field is a standalone format string for an
 * external geocoding service.
 */
namespace HRMS.ServiceLayer
{
    public class ServiceURL
    {

        /// <summary>
        /// The class has only static members, so an instance made here carries no state and gives
        /// no other access to the addresses.
        /// </summary>
        public ServiceURL()
        { }

        /// <summary>
        /// The join adds only a slash, so a base with a trailing slash gives a double slash. For
        /// example, if App.BaseURL is "X", this becomes "X/GetUserDetail?", and the caller appends
        /// pairs such as "a=1&amp;b=2" after the "?".
        /// </summary>
        public static string LoginUri_Check_Username_Password = App.BaseURL + "/GetUserDetail?";
        public static string LoginUri_Update_DeviceId = App.BaseURL + "/UpdateNewDeviceId?";
        public static string Forgot_PasswordUri = App.BaseURL + "/ForgetPassword?";
        public static string Change_PasswordUri = App.BaseURL + "/ChangePassword?";
        /// <summary>
        /// This builds the same string as UserProfile further down, so both names reach the same
        /// endpoint.
        /// </summary>
        public static string GetUserProfileData = App.BaseURL + "/GetUserProfile?";

        public static string GetMissingPunchApplicationData = App.BaseURL + "/GetMissPunchApplication?";
       
        public static string LateComing = App.BaseURL + "/GetEarlyOrLateApplicationDtl?";

        public static string GetLeaveApplicationStatus = App.BaseURL + "/GetLeaveApplication?";
        public static string GetOnDutyApplicationStatus = App.BaseURL + "/GetOnDutyApplication?";
        public static string GetCOffApplicationStatus= App.BaseURL + "/GetCOffApplicationDtl?";

        /// <summary>
        /// Unlike the status lookups above, the paths for leave, compensatory-off and on-duty
        /// submissions end without "?". Any extra data must therefore go in a request body or be
        /// added by the caller with its own separator.
        /// </summary>
        public static string LeaveApplicationForm = App.BaseURL + "/PostLeaveApplication";

        public static string COffApplicationForm = App.BaseURL + "/PostCOffApplication";
        
        public static string GetLeaveApplicationStatusIndex = App.BaseURL + "/GetLeaveApplicationIndex?";

        public static string GetAllApplicationStatus = App.BaseURL + "/GetApplicationStatusDetails?";

        public static string LeaveType = App.BaseURL + "/FillLeaveCombo";
       
        public static string LeaveCalculation = App.BaseURL + "/GetAvailableLeaveBalance";
        
        public static string OnDutyApplicationForm = App.BaseURL + "/PostOnDutyApplication";

        public static string COffAppDtlFromDateChange = App.BaseURL + "/COffAppDtlFromDateChange";

        public static string GetAttendanceData = App.BaseURL + "/GetAttendanceData";

        public static string MissingPunchForm = App.BaseURL + "/PostMissPunchApplication";

        public static string UserProfile = App.BaseURL + "/GetUserProfile?";

        /// <summary>
        /// This and GetAssets differ only by the trailing "?". Appending parameters to GetAssets
        /// without adding a "?" first would merge them into the path.
        /// </summary>
        public static string UserProfileAsset = App.BaseURL + "/GetCompanyAssetsList?";

        public static string GetAssets = App.BaseURL + "/GetCompanyAssetsList";

        public static string SuggestionBoxForm = App.BaseURL + "/PostSuggestion";

        public static string SuggestionTypeList = App.BaseURL + "/GetSuggestionType?";

        public static string GetAwardList = App.BaseURL + "/GetAwardList?";

        public static string GetMemoList= App.BaseURL + "/GetMemoList?";

        public static string GetResourcePremises = App.BaseURL + "/FillResourcePremises";
        
        public static string GetResourceReason = App.BaseURL + "/FillResourceReason";

        public static string GetResourceName = App.BaseURL + "/FillResourceName";
        
        public static string GetResourceBookedResourceList = App.BaseURL + "/OnSelectResourceName?";
        
        public static string PostBookResource = App.BaseURL + "/PostResourceBooking";
        
        public static string GetAttendanceTableList = App.BaseURL + "/GetAttendanceDtl?";

        public static string GetActivityType = App.BaseURL + "/FillActivityType";

        public static string GetSelfActivity = App.BaseURL + "/FillSelfActivity?";

        public static string PostDailyTimeSheet = App.BaseURL + "/PostDailyTimeSheet";
        
        public static string GetDailyTimeSheet = App.BaseURL + "/GetDailyTimeSheet?";

        public static string GetPayslip = App.BaseURL + "/GetPaySlip?";

        public static string GetHolidayList = App.BaseURL + "/GetHolidayInformation?";
        
        public static string GetEventList= App.BaseURL + "/GetEventList?";

        public static string GetEventListDetails = App.BaseURL + "/GetEventDetails?";

        public static string GetVacancy = App.BaseURL + "/GetVacancy";

        public static string GetNewsLetter = App.BaseURL + "/GetNewsLetter";

        public static string GetDocumentList = App.BaseURL + "/GetDocumentDetails";

        public static string GetOpinionPollOption = App.BaseURL + "/GetOpinionPollDtl";

        public static string PostOpinionpollOption = App.BaseURL + "/PostOpinionPollDtl";

        public static string GetNotification = App.BaseURL + "/GetNotificationMessage?";

        public static string GetNotificationDetails = App.BaseURL + "/GetNotificationDetails?";

        public static string GetFillApplication = App.BaseURL + "/FillApplication";

        /// <summary>
        /// The field name says leave, but the path asks for general application data. The approval
        /// post two fields below sends to a separate path.
        /// </summary>
        public static string GetLeaveApplication = App.BaseURL +"/GetApplicationData?";

        public static string PostApproveApplication = App.BaseURL +"/ApproveApplication";
        
        public static string GetTravelAppFindList = App.BaseURL + "/ListOfFindMode";
        
        public static string FillOtherTravelType = App.BaseURL + "/TravelOtherTypeDetails";
        
        public static string PostTravelLodging = App.BaseURL + "/InsertTravelLodgingExpense";
        
        public static string PostLocalConveyance = App.BaseURL + "/InsertLocalConveyanceExpense";
        
        public static string PostPersonalConvayance = App.BaseURL + "/InsertTravelPersonalConveyance";
        
        public static string PostTravelMeal = App.BaseURL + "/InsertTravelMealsExpense";
        
        public static string PostTravelOther = App.BaseURL + "/InsertTravelOtherExpense";
        
        public static string GetExpenseType = App.BaseURL + "/FillExpenseType";
        
        public static string GetPeronalConvayanceExpense = App.BaseURL + "/ListTravelOtherAttachement";
        
        /// <summary>
        /// The "LCEG" path is the submission side of the late-coming and early-going lookup held in
        /// LateComing near the top.
        /// </summary>
        public static string PostLateEarly = App.BaseURL + "/PostLCEGApplication";
      
        /// <summary>
        /// Each Delete path pairs with an Insert and a List path for the same expense kind, but the
        /// pairings do not line up by name. DeletePersonalConvayance targets the "Other" expense
        /// path, and DeleteTravelOthers targets the "Tour" path. GetPeronalConvayanceExpense
        /// likewise lists "Other" attachments. Check the path, not the field name, when choosing
        /// one.
        /// </summary>
        public static string DeleteTravelMode = App.BaseURL + "/DeleteTravelModeExpense";
        
        public static string DeleteLocalConvayance = App.BaseURL + "/DeleteTravelLocalConveyanceExpense";
        
        public static string DeleteTravelLodging = App.BaseURL + "/DeleteTravelLoadgingExpense";
        
        public static string DeleteTravelMeal = App.BaseURL + "/DeleteTravelMealExpense";
        
        public static string DeletePersonalConvayance = App.BaseURL + "/DeleteTravelOtherExpense";
        
        public static string DeleteTravelOthers = App.BaseURL + "/DeleteTravelTourExpense";
        
        public static string GetCountry = App.BaseURL + "/FillCountry";
        
        public static string GetState = App.BaseURL + "/FillState";
        
        public static string GetCity = App.BaseURL + "/FillCity";
        
        public static string GetTravelType = App.BaseURL + "/FillTravelType";
        
        public static string GetTravelPurpose = App.BaseURL + "/FillTravelPurpose";
        
        public static string GetCurrency = App.BaseURL + "/FillCurrency";
        
        public static string GetTravelAppList = App.BaseURL + "/ListTravelApplication";
        
        public static string GetAllTravelDetailsList = App.BaseURL + "/GetAllTravelDetailsList?";
        /// <summary>
        /// This and GetAllTravelDetailsList are the only adjacent fields with no blank line between
        /// them. The blank lines carry no meaning.
        /// </summary>
        public static string PostTravelForm = App.BaseURL + "/PostTravelApplication";

        public static string PostExpenseId = App.BaseURL + "/InsertTravelExpenseApplication";

        public static string GetTravelClass = App.BaseURL + "/OnTravelModeFillTravelClass";

        public static string PostTravelMode = App.BaseURL + "/InsertATravelModeExpense";


        /// <summary>
        /// The "_B" variant fills travel classes for local conveyance, while GetTravelClass above
        /// fills them for travel mode.
        /// </summary>
        public static string GetTravelClass_B = App.BaseURL + "/LocalConveyanceFillTravelClass";


        /// <summary>
        /// This builds the same string as PostLocalConveyance, so both names post to the same
        /// endpoint.
        /// </summary>
        public static string PostConveyance = App.BaseURL + "/InsertLocalConveyanceExpense";

        public static string TravelCities = App.BaseURL + "/TravelCityDetails";

        public static string GetTravelModeExpense = App.BaseURL + "/ListTravelModeAttachement";

        public static string GetLocalConvayanceExpense = App.BaseURL + "/ListLocalConveyanceExpenseAttachement";

        public static string  GetTravelLodgingExpense= App.BaseURL + "/ListTravelLodgingExpenseExpenseAttachement";

        public static string GetTravelMealExpense = App.BaseURL + "/ListTravelMealAttachement";

        public static string GetTravelOtherExpense = App.BaseURL + "/ListTravelTourAttachement";
        
        public static string FillTravelApplicationId = App.BaseURL + "/FillTravelApplicationId";
        
        public static string GetExpenseStatement = App.BaseURL + "/GetExpenseStatement";
        
        public static string GetExpenseSummary = App.BaseURL + "/GetExpenseSummary";
        
        /// <summary>
        /// The GPS post sends location data, and GetTrackerList reads the stored GPS information
        /// back from a separate path.
        /// </summary>
        public static string PostGPSLocation = App.BaseURL + "/PostGPS";
        
        public static string GetTrackerList = App.BaseURL + "/GetGPSInformation";
        
        /// <summary>
        /// The device update and the two push-notification paths take query strings. Android and
        /// iOS each use their own endpoint, so the caller must pick the one that matches the
        /// platform.
        /// </summary>
        public static string UpdateDevice = App.BaseURL + "/UpdateDeviceURL?";
        
        public static string SendPNAndroid = App.BaseURL + "/PushNotificationAndroid?";
        
        public static string SendPNIOS = App.BaseURL + "/PushNotificationIOS?";
        
        /// <summary>
        /// The check-in/out lookup takes a query string, while its matching post below has none.
        /// </summary>
        public static string GetCheckiodata = App.BaseURL + "/GetODCheckIO?";
        
        public static string PostCheckiodata = App.BaseURL + "/PostODCheckIO";

        /// <summary>
        /// This string does not use App.BaseURL. It is a composite format string for the Google
        /// Maps Geocoding API that returns XML. The caller must fill {0} with latitude and {1} with
        /// longitude, for example through string.Format, giving "latlng=12.5,77.25". A culture that
        /// writes a comma as the decimal mark would produce "12,5,77,25", and then the comma can no
        /// longer separate the two values.
        /// </summary>
        public static string GeocodeURL = "http://maps.googleapis.com/maps/api/geocode/xml?latlng={0},{1}&sensor=false";
    }
  
}
