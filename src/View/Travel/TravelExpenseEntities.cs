/*
 * Describes the travel expense application and its six kinds of lines as OData entity shapes, and
 * supplies the small services the expense form calls. Requests go one of two ways. WebUrls sends
 * its own GET and POST through one shared HttpClient and turns a JSON reply into nested
 * dictionaries and lists. ServiceHelper and Post hand the request to GetResponseFromWebService and
 * get back a Task<T>. LocalExpenseDatabase opens a new SQLite connection for each delete and
 * creates the table first if it is missing. The other helpers wrap App members, Plugin.Media and
 * DependencyService; FontIcon and the stream helper live in their own namespaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using HRMS.Interface;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Permissions.Abstractions;
using SQLite.Net;
using SQLite.Net.Attributes;
using Xamarin.Forms;

// Types called by the parts of TravelExpenseForm that talk to the OData back end (WebUrls, ServiceHelper)
// and keep their lines in local tables (LocalDB). The expense job itself runs through ServiceURL.
namespace HRMS
{
    // The signed-in user as the OData parts of the expense form name it.
    public class LoginInfo
    {
        /// <summary>
        /// Read-only and not stored: every read returns App.MyEmployeeId as it is at that moment,
        /// so the value can't be set on this object and always follows the current user.
        /// </summary>
        public string StaffCode
        {
            get { return App.MyEmployeeId; }
        }
        public string CustomerCode { get; set; }
        public string City { get; set; }
    }

    #region OData entities of the expense application and its lines

    /// <summary>
    /// Each line entity below has the same TravelExpenseApplicationID string, and that string is
    /// how a line points to its application.
    /// </summary>
    public class StaffTravelExpenseApplicationEntity
    {
        public string Activity { get; set; }
        public string AppICode { get; set; }
        public DateTime ApplicationDate { get; set; }
        public string CustomerCode { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public string Status { get; set; }
        public string StatusName { get; set; }
        public string TravelExpenseApplicationID { get; set; }
    }

    /// <summary>
    /// Amount, Distance and NoOfJourneys are int, so only whole numbers fit. TravelFromDate and
    /// TravelToDate are nullable and may be absent, but TravelDate always holds a value,
    /// DateTime.MinValue if none is set.
    /// </summary>
    public class StaffTrvlExpTravelModeEntity
    {
        public int Amount { get; set; }
        public string BookedThrough { get; set; }
        public string CategoryCode { get; set; }
        public string CustomerCode { get; set; }
        public int Distance { get; set; }
        public string ExpenseCategoryCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FromPlace { get; set; }
        public string InsertOrUpdate { get; set; }
        public int NoOfJourneys { get; set; }
        public string Remarks { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public string ToPlace { get; set; }
        public DateTime TravelDate { get; set; }
        public string TravelExpenseApplicationID { get; set; }
        public DateTime? TravelFromDate { get; set; }
        public string TravelGradeCode { get; set; }
        public string TravelModeCode { get; set; }
        public string TravelModeExpenseID { get; set; }
        public DateTime? TravelToDate { get; set; }
        public string VehicleRegistrationNo { get; set; }
        public string VehicleType { get; set; }
    }

    public class StaffTrvlExpLocalConvEntity
    {
        public int Amount { get; set; }
        public string BillTypeCode { get; set; }
        public string CustomerCode { get; set; }
        public string ExpenseCategoryCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string InsertOrUpdate { get; set; }
        public string LocalConvenceExpenseID { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public DateTime TravelDate { get; set; }
        public string TravelExpenseApplicationID { get; set; }
    }

    public class StaffTrvlExpLodgingEntity
    {
        public int Amount { get; set; }
        public string BillTypeCode { get; set; }
        public string CustomerCode { get; set; }
        public string ExpenseCategoryCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public DateTime FromDate { get; set; }
        public string InsertOrUpdate { get; set; }
        public string LodgingExpenseID { get; set; }
        public string Remarks { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public DateTime ToDate { get; set; }
        public string TravelExpenseApplicationID { get; set; }
    }

    public class StaffTrvlExpDailyAllowanceEntity
    {
        public int Amount { get; set; }
        public string BillTypeCode { get; set; }
        public string CustomerCode { get; set; }
        public string ExpenseCategoryCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string InsertOrUpdate { get; set; }
        public bool IsBreakfast { get; set; }
        public bool IsDinner { get; set; }
        public bool IsLunch { get; set; }
        public string Remarks { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public DateTime TravelDate { get; set; }
        public string TravelDailyAllowanceExpenseID { get; set; }
        public string TravelExpenseApplicationID { get; set; }
    }

    public class StaffTrvlExpPersonalConvEntity
    {
        public int Amount { get; set; }
        public string CustomerCode { get; set; }
        public int Distance { get; set; }
        public string ExpenseCategoryCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string InsertOrUpdate { get; set; }
        public string PersonalConvenceExpenseID { get; set; }
        public int RatePerKm { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public DateTime TravelDate { get; set; }
        public string TravelExpenseApplicationID { get; set; }
        public string VehicleRegistrationNo { get; set; }
        public string VehicleType { get; set; }
    }

    public class StaffTrvlExpOtherEntity
    {
        public int Amount { get; set; }
        public string BillTypeCode { get; set; }
        public string CustomerCode { get; set; }
        public string ExpenseCategoryCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string InsertOrUpdate { get; set; }
        public string OtherExpenseID { get; set; }
        public string OtherType { get; set; }
        public string Remarks { get; set; }
        public string StaffCode { get; set; }
        public DateTime Stamp { get; set; }
        public DateTime TravelDate { get; set; }
        public string TravelExpenseApplicationID { get; set; }
    }

    // Marks a JSON date of the OData service ("/Date(ms)/") for conversion.
    public class JSonDateToDateTime
    {
    }

    #endregion

    #region OData service calls

    // Paths of the OData service, relative to App.BaseURL.
    public static class WebUrls
    {
        public static string GetGradeCodeForTravelClass = "/GetGradeCodeForTravelClass";
        public static string TextByID = "/TextByID";
        public static string updateMasterOffline = "/updateMasterOffline";
        public static string GetStaffTrvlExpTravelMode = "/GetStaffTrvlExpTravelMode";
        public static string GetStaffTrvlExpLocalConv = "/GetStaffTrvlExpLocalConv";
        public static string GetStaffTrvlExpLodging = "/GetStaffTrvlExpLodging";
        public static string GetStaffTrvlExpDailyAllowence = "/GetStaffTrvlExpDailyAllowence";
        public static string GetStaffTrvlExpPersonalConv = "/GetStaffTrvlExpPersonalConv";
        public static string GetStaffTrvlExpOthers = "/GetStaffTrvlExpOthers";

        /// <summary>
        /// Get and Post share this one client for the life of the app. No headers or timeout are
        /// set on it, so HttpClient's defaults apply, including the 100-second timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        // The JSON reply as dictionaries (objects) and lists (arrays), read as ["d"]["results"].
        public static async Task<object> Get(string url)
        {
            // GetStringAsync throws HttpRequestException on a non-success status, so an error
            // reply never reaches the parser. A body that is not JSON makes JToken.Parse throw
            // instead.
            string body = await client.GetStringAsync(url);
            // For example, {"d":{"results":[{"Amount":5,"Remarks":null}]}} becomes a Dictionary
            // with key "d", holding a Dictionary with "results", holding a List<object> of one
            // Dictionary where "Amount" is the long 5 and "Remarks" is null.
            return ToPlain(JToken.Parse(body));
        }

        // The reply body of a POST of a JSON string.
        public static async Task<string> Post(string url, string json)
        {
            // The content goes out as application/json with charset utf-8. Both the content and
            // the response are disposed once the body has been read.
            using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
            using (var response = await client.PostAsync(url, content))
            {
                // The status code is not checked here, so the body of an error reply is returned
                // as text just like a success.
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Works recursively. An object's properties become dictionary entries, an array's items
        /// become list entries in order, and anything else must be a JValue, whose raw value is
        /// returned.
        /// </summary>
        static object ToPlain(JToken token)
        {
            if (token is JObject)
            {
                var dictionary = new Dictionary<string, object>();
                foreach (var property in ((JObject)token).Properties())
                    dictionary[property.Name] = ToPlain(property.Value);
                return dictionary;
            }
            if (token is JArray)
                return token.Select(ToPlain).ToList();
            // A JSON null gives a null entry, so callers that read row[key] must allow for null,
            // as TmplatechildView does.
            return ((JValue)token).Value;
        }
    }

    public static class UrlHelpers
    {
        public static string DeleteExpense = "/DeleteExpense/";
        public static string TravelSettingsValue = "/GetTravelSettingsValue";
    }

    public static class ServiceHelper
    {
        // Calls App.BaseURL + url; a body is posted as JSON.
        public static Task<T> WebServices<T>(object body, string url, string method)
        {
            // Without a body, the call is a request to App.BaseURL + url using method in upper
            // case. So "get" and "GET" are the same.
            if (body == null)
                return GetResponseFromWebService.GetResponse<T>(App.BaseURL + url, method.ToUpperInvariant());
            // With a body, the method argument is ignored: the body is serialized with JsonConvert
            // and always goes through GetResponsePostData.
            return GetResponseFromWebService.GetResponsePostData<T>(App.BaseURL + url, JsonConvert.SerializeObject(body));
        }

        // The text of a travel setting (e.g. the city limit of a lodging or meal expense).
        public static Task<string> GetTravelSettingsValue(string key, string code)
        {
            // key and code are appended without escaping. For key "K1" and code "C1", the request
            // goes to App.BaseURL + "/GetTravelSettingsValue?Key=K1&Code=C1", so a value
            // containing '&', '=' or a space would change the query.
            return WebServices<string>(null, UrlHelpers.TravelSettingsValue + "?Key=" + key + "&Code=" + code, "GET");
        }
    }

    // Reply of a delete through ServiceHelper.
    public class delResponse
    {
    }

    // Posts a travel mode line (the Employee_Form variant of the expense form).
    public static class Post
    {
        public static Task<RootObjectTravelForm> SaveExpense(string expenseId, string classId, string modeId, string destination,
            string form, string amount, string remarks, string insertOrUpdate)
        {
            // Every line posted here has PTravelModeExpenseID "0" and no attachment:
            // HasAttachmentFile is "N" and the file name, extension and bytes are empty.
            // ExpenseDate and AppDt both take today's date through App.GetDate. A null or empty
            // remarks is replaced by destination.
            var line = new PostTravelMode
            {
                OperationFlag = insertOrUpdate,
                PTravelModeExpenseID = "0",
                TravelExpenseApplicationID = expenseId,
                ExpenseDate = App.GetDate(DateTime.Now),
                AppDt = App.GetDate(DateTime.Now),
                TravelTypeId = modeId,
                TravelClassID = classId,
                TicketAmount = amount,
                Remarks = string.IsNullOrEmpty(remarks) ? destination : remarks,
                HasAttachmentFile = "N",
                AttachFileName = "",
                AttachFileExt = "",
                AttachmentFileBytes = ""
            };
            // ServiceURL.PostTravelMode is used as it stands, without the App.BaseURL prefix that
            // ServiceHelper.WebServices adds.
            return GetResponseFromWebService.GetResponsePostData<RootObjectTravelForm>(ServiceURL.PostTravelMode, JsonConvert.SerializeObject(line));
        }
    }

    #endregion

    #region Helpers

    public class CommonConfig
    {
        /// <summary>
        /// Callers use this one shared instance. The class holds no state, so the instance never
        /// changes what it returns.
        /// </summary>
        public static CommonConfig Instance = new CommonConfig();

        // "dd/MM/yyyy" as the server writes dates
        public DateTime ConvertedStringToDate(string date)
        {
            // Only a two-digit day, a two-digit month and a four-digit year separated by slashes
            // are accepted. Anything else, such as a single-digit day, throws FormatException, and
            // null throws ArgumentNullException.
            return DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
    }

    public static class NetworkCheck
    {
        public static bool IsInternet()
        {
            return App.CheckInternetConnection();
        }
    }

    // Access to the camera and the photo library, granted when the device has them.
    public static class MediaService
    {
        /// <summary>
        /// No permission prompt is shown. The already completed task holds Granted when
        /// Plugin.Media reports a camera and Denied when it does not.
        /// </summary>
        public static Task<PermissionStatus> AskForCameraPermissionAsync()
        {
            return Task.FromResult(CrossMedia.Current.IsCameraAvailable ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public static Task<PermissionStatus> AskForPhotosLibraryPermissionAsync()
        {
            // Likewise, this is Granted only when picking a photo is supported on the device,
            // whatever the user has allowed.
            return Task.FromResult(CrossMedia.Current.IsPickPhotoSupported ? PermissionStatus.Granted : PermissionStatus.Denied);
        }
    }

    // Errors caught on the expense form go to the device log.
    public static class AppInsight
    {
        public static void TrackErrorException(Exception ex)
        {
            // When no ISaveException implementation is registered, DependencyService.Get returns
            // null and the ?. skips the call, so the exception is dropped without a trace.
            DependencyService.Get<ISaveException>()?.SaveTextAsync(App.FileName, ex.ToString());
        }
    }

    #endregion

    #region Lines kept on the device (OData variant)

    // A line of any category as the OData variant lists it (ExpenseType 1 = A ... 6 = F).
    public class LocalExpensesClass
    {
        public int LocExpId { get; set; }
        public int LocServerId { get; set; }
        public int ExpenseType { get; set; }
        public string Name { get; set; }
        public string ExpenseDate { get; set; }
        public string ExpenseFromDate { get; set; }
        public string ExpenseToDate { get; set; }
        public string NoOfDays { get; set; }
        public string CityLimit { get; set; }
        public string TravelMode { get; set; }
        public string VehicalType { get; set; }
        public string OtherType { get; set; }
        public string Distance { get; set; }
        public string Amount { get; set; }
        public string Details { get; set; }
        public int BillTicketPresent { get; set; }
        public string AddressType { get; set; }
        public ImageSource AttachedImage { get; set; }
        public byte[] EditFileImage { get; set; }
        public string ImageName { get; set; }
        public string ImageExt { get; set; }
    }

    /// <summary>
    /// Each of these six tables has only the auto-incremented key LocExpId, which SQLite.Net fills
    /// in on insert. The key is also what LocalExpenseDatabase.Delete uses to remove a row.
    /// </summary>
    [Table("RetLocalExpenses")]
    public class RetLocalExpenses
    {
        [PrimaryKey, AutoIncrement]
        public int LocExpId { get; set; }
    }

    [Table("RetLocalExpensesLC")]
    public class RetLocalExpensesLC
    {
        [PrimaryKey, AutoIncrement]
        public int LocExpId { get; set; }
    }

    [Table("RetLocalExpensesLodging")]
    public class RetLocalExpensesLodging
    {
        [PrimaryKey, AutoIncrement]
        public int LocExpId { get; set; }
    }

    [Table("RetLocalExpensesMeal")]
    public class RetLocalExpensesMeal
    {
        [PrimaryKey, AutoIncrement]
        public int LocExpId { get; set; }
    }

    [Table("RetLocalExpensesOther")]
    public class RetLocalExpensesOther
    {
        [PrimaryKey, AutoIncrement]
        public int LocExpId { get; set; }
    }

    [Table("RetLocalExpensesTour")]
    public class RetLocalExpensesTour
    {
        [PrimaryKey, AutoIncrement]
        public int LocExpId { get; set; }
    }

    // The app database, for the local expense tables.
    public static class LocalDB
    {
        /// <summary>
        /// One shared instance with no state. Each call opens and closes its own connection, so
        /// calls don't share a transaction.
        /// </summary>
        public static LocalExpenseDatabase DB = new LocalExpenseDatabase();
    }

    public class LocalExpenseDatabase
    {
        /// <summary>
        /// Deletes every row of T's table that matches predicate and returns how many were removed.
        /// For example, x =&gt; x.LocExpId &gt; 0 on a table of three rows returns 3, and an empty
        /// or new table returns 0. The connection is disposed on return, even when a delete throws.
        /// </summary>
        public int Delete<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            using (var connection = new SQLiteConnection(App._sqlitePlatform, App._dbpath))
            {
                // CreateTable creates the table only if it does not exist. Without it, the query
                // below fails on a database where nothing of type T has been stored yet.
                connection.CreateTable<T>();
                // The matches are copied into a list before any delete, so removing rows doesn't
                // disturb the query being read.
                var rows = connection.Table<T>().Where(predicate).ToList();
                foreach (var row in rows)
                    connection.Delete(row);
                return rows.Count;
            }
        }
    }

    #endregion
}

namespace HRMS.Controls
{
    // A font glyph used as an icon; Color is the colour of the glyph.
    public class FontIcon : Label
    {
        /// <summary>
        /// Reading Color returns TextColor and setting it sets TextColor. It is a plain property,
        /// not a BindableProperty, so a data binding must target TextColor instead.
        /// </summary>
        public Color Color
        {
            get { return TextColor; }
            set { TextColor = value; }
        }
    }
}

namespace System.IO
{
    /// <summary>
    /// The method lacks 'this', so it is called as Stream_Extensions.GetImageStreamAsBytes(stream),
    /// not on the stream. Because it sits in System.IO, any file that imports System.IO can use it.
    /// </summary>
    public static class Stream_Extensions
    {
        // The bytes of an image stream, read from its start.
        public static byte[] GetImageStreamAsBytes(Stream stream)
        {
            // A seekable stream is rewound first. So a 100-byte stream already read to its end
            // still yields all 100 bytes, while a non-seekable one at that point yields an empty
            // array. A null stream throws NullReferenceException here.
            if (stream.CanSeek)
                stream.Position = 0;
            // Only the MemoryStream is disposed; the stream passed in stays open and belongs to
            // the caller.
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
