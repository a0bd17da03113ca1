/*
 * Declares the SQLite.Net row classes that map locally cached HR records onto SQLite tables. Each
 * class is bound by [Table] to a table name, and each public property becomes a column of that
 * table. The attributes decide the constraints: [PrimaryKey] and [Unique] decide which inserts
 * conflict, [NotNull] makes SQLite reject a null value, and [AutoIncrement] lets SQLite choose the
 * integer key. The classes hold no logic and share no state, so a SQLite.Net connection can create
 * and query the tables from these definitions alone. Nearly every value, including dates, times,
 * amounts and balances, is stored as text, so any arithmetic or date ordering needs parsing by the
 * caller.
 */
using System;
using SQLite.Net;
using SQLite.Net.Attributes;

namespace HRMS.TableAttributes
{
    /// <summary>
    /// Keyed by RequestAppNo, so the table holds at most one row per request number. Inserting a
    /// second object with the same RequestAppNo fails with a constraint error, while
    /// InsertOrReplace overwrites the stored row. FromDate and ToDate are plain text, so a range
    /// check on them needs parsing first.
    /// </summary>
    [Table("BookedResource")]
    public class BookedResource
    {
        [SQLite.Net.Attributes.PrimaryKey]
        public string RequestAppNo { get; set; }
        public string ResourceId { get; set; }
        public string FromDate { get; set; }
        public string RequestBy { get; set; }
        public string ResourceName { get; set; }
        public string SelfApprove { get; set; }
        public string ToDate { get; set; }
    }
    /// <summary>
    /// AppNo is an int primary key without [AutoIncrement], so SQLite.Net writes whatever value the
    /// object holds. An object left at the default 0 is stored under key 0, and a second such
    /// object collides with it. NoOfleave is the only numeric field and maps to a REAL column,
    /// while TotalTime stays text.
    /// </summary>
    [Table("CommanApproval")]
    public class CommanApproval
    {
        [SQLite.Net.Attributes.PrimaryKey]
        public int AppNo { get; set; }
        public string EmpNm { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public double NoOfleave { get; set; }
        public string Reason { get; set; }
        public string AppFor { get; set; }
        public string TotalTime { get; set; }
        public string AppType { get; set; }
    }
    /// <summary>
    /// The whole key is the AttendanceDt string, so the table holds at most one row per distinct
    /// date text. The month and year columns play no part in uniqueness, which means two records
    /// whose AttendanceDt text matches collide even if their month or year values differ.
    /// </summary>
    [Table("AttendanceDtl")]
    public class AttendanceDtl
    {
        [PrimaryKey]
        public string AttendanceDt { get; set; }
        public string EarlyDeparture { get; set; }
        public string InTime { get; set; }
        public string LateArrival { get; set; }
        public string OutTime { get; set; }
        public string OverTime { get; set; }
        public string Reason { get; set; }
        public string Remark { get; set; }
        public string Shift { get; set; }
        public string WorkingHrs { get; set; }
        public string month { get; set; }
        public string year { get; set; }
    }
    /// <summary>
    /// LocationTrackingId is an AutoIncrement key. On Insert, SQLite.Net leaves the column out,
    /// SQLite assigns the next id, and SQLite.Net writes that id back into the object, so any value
    /// set beforehand is ignored. Latitude and Longitude are REAL columns, and the
    /// GPS_Track_DateTime timestamp is text.
    /// </summary>
    [Table("LocationTracking")]
    public class LocationTracking
    {
        [PrimaryKey, AutoIncrement]
        public int LocationTrackingId { get; set; }
        public string EmpCd { get; set; }
        public string GPS_Track_DateTime { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string PlaceName { get; set; }
        public string DeviceID { get; set; }
    }

    /// <summary>
    /// Maps to the FavoriteList table rather than a table named after the class, and SQLite assigns
    /// FavoriteId on insert. FavoriteName and FavoritePagePath each carry their own [Unique] index,
    /// so a duplicate in either column alone is rejected, even under a different EmpCode: a path
    /// saved by one employee code blocks the same path for another. MaxLength(250) only sets the
    /// declared column type, since SQLite does not enforce declared text lengths.
    /// </summary>
    [Table("FavoriteList")]
    public class Favorite
    {
        [PrimaryKey, AutoIncrement]
        public int FavoriteId { get; set; }
        [Unique, MaxLength(250)]
        public string FavoriteName { get; set; }
        [Unique, MaxLength(250)]
        public string FavoritePagePath { get; set; }
        public string EmpCode { get; set; }
    }
    /// <summary>
    /// Keyed by EmpCode, so the table holds one row per employee code. The balances and Join_Dt are
    /// kept as text. Photo maps to a BLOB column that holds raw bytes. DeviceId and NewDeviceId are
    /// separate columns, so both values can be stored side by side.
    /// </summary>
    [Table("StorageList")]
    public class StorageList
    {
        [MaxLength(250), PrimaryKey]
        public string EmpCode { get; set; }
        [MaxLength(250)]
        public string EmpName { get; set; }
        public string SLBalance { get; set; }
        public string COFFBalance { get; set; }
        public string CLBalance { get; set; }
        public string PLBalance { get; set; }
        public string Designation { get; set; }
        public string Join_Dt { get; set; }
        public byte[] Photo { get; set; }
        public string RoleID { get; set; }
        public string Unit { get; set; }
        public string ReportingTo { get; set; }
        public string HOD { get; set; }
        public string Grade { get; set; }
        public string StateCd { get; set; }
        public string StateName { get; set; }
        public string CountryCd { get; set; }
        public string CountryName { get; set; }
        public string DeviceId { get; set; }
        public string NewDeviceId { get; set; }
    }
    #region "LeaveApproval"
    /// <summary>
    /// Has no [PrimaryKey], so each row has only SQLite's hidden rowid, and SQLite.Net cannot
    /// update or delete a single row by passing the object. The [Unique] index on AppNo still keeps
    /// one row per application number, and InsertOrReplace replaces the old row when AppNo clashes.
    /// Every [NotNull] string must be set or the insert is rejected, while BgColour and
    /// StatusColour may be null.
    /// </summary>
    [Table("LeaveList")]
    public class LeaveList
    {
        [NotNull, Unique]
        public string AppNo { get; set; }
        [NotNull]
        public string AppDate { get; set; }
        [NotNull]
        public string EmpCode { get; set; }
        [NotNull]
        public string FromDate { get; set; }
        [NotNull]
        public string Leave { get; set; }
        [NotNull]
        public string Reason { get; set; }
        [NotNull]
        public string Status { get; set; }
        [NotNull]
        public string ToDate { get; set; }
        public string BgColour { get; set; }
        public string StatusColour { get; set; }
    }
    #endregion

    #region "MisPunchApproval"
    /// <summary>
    /// Has the same unique-AppNo, no-primary-key layout as LeaveList. Here every column is
    /// [NotNull], including BgColour and StatusColour, so an object with any null string fails to
    /// insert.
    /// </summary>
    [Table("MissPunchList")]
    public class MissPunchList
    {
        [NotNull, Unique]
        public string AppNo { get; set; }
        [NotNull]
        public string AppDate { get; set; }
        [NotNull]
        public string EmpCode { get; set; }
        [NotNull]
        public string ApplicationFor { get; set; }
        [NotNull]
        public string PunchTime { get; set; }
        [NotNull]
        public string AttnDate { get; set; }
        [NotNull]
        public string Status { get; set; }
        [NotNull]
        public string BgColour { get; set; }
        [NotNull]
        public string StatusColour { get; set; }
    }
    #endregion

    #region "LateEarlyApproval"
    /// <summary>
    /// Has the same shape as MissPunchList minus the PunchTime column. AppNo is unique, every
    /// column is required, and with no primary key a row is identified only through that unique
    /// index.
    /// </summary>
    [Table("LateEarlyList")]
    public class LateEarlyList
    {
        [NotNull, Unique]
        public string AppNo { get; set; }
        [NotNull]
        public string AppDate { get; set; }
        [NotNull]
        public string EmpCode { get; set; }
        [NotNull]
        public string ApplicationFor { get; set; }
        [NotNull]
        public string AttnDate { get; set; }
        [NotNull]
        public string Status { get; set; }
        [NotNull]
        public string BgColour { get; set; }
        [NotNull]
        public string StatusColour { get; set; }
    }
    #endregion

    #region "CoffApproval"
    /// <summary>
    /// NoofCoff is text, so any arithmetic on it needs parsing. The status column here is
    /// AppStatus, not Status as in LeaveList, so code handling several of these lists cannot rely
    /// on one column name.
    /// </summary>
    [Table("CoffList")]
    public class CoffList
    {
        [NotNull, Unique]
        public string AppNo { get; set; }
        [NotNull]
        public string AppDate { get; set; }
        [NotNull]
        public string EmpCode { get; set; }
        [NotNull]
        public string AppFromDt { get; set; }
        [NotNull]
        public string NoofCoff { get; set; }
        [NotNull]
        public string AppStatus { get; set; }
        [NotNull]
        public string BgColour { get; set; }
        [NotNull]
        public string StatusColour { get; set; }
    }
    #endregion

    #region "OdApproval"
    /// <summary>
    /// Adds AppToDt and NoOfDays to the CoffList shape. NoOfDays is text, so a value like "1.5" is
    /// stored exactly as written and sorts as a string: "10" comes before "9".
    /// </summary>
    [Table("OdList")]
    public class OdList
    {
        [NotNull, Unique]
        public string AppNo { get; set; }
        [NotNull]
        public string AppDate { get; set; }
        [NotNull]
        public string EmpCode { get; set; }
        [NotNull]
        public string AppFromDt { get; set; }
        [NotNull]
        public string AppToDt { get; set; }
        [NotNull]
        public string NoOfDays { get; set; }
        [NotNull]
        public string AppStatus { get; set; }
        [NotNull]
        public string BgColour { get; set; }
        [NotNull]
        public string StatusColour { get; set; }
    }
    #endregion

    #region "Application Status"
        /// <summary>
        /// Combines the columns of the separate approval lists into one table keyed by AppNo, with
        /// Type and TypeName as extra columns. No column is [NotNull], so fields that do not apply
        /// to a row can stay null. Because AppNo alone is the key, two rows with the same number
        /// but a different Type collide.
        /// </summary>
        [Table("AllApplicationStatus")]
    public class AllApplicationStatus
    {
        public string AppDate { get; set; }
        [PrimaryKey]
        public string AppNo { get; set; }
        public string ApplicationFor { get; set; }
        public string AttnDate { get; set; }
        public string FromDate { get; set; }
        public string Leave { get; set; }
        public string NoOfDays { get; set; }
        public string NoofCoff { get; set; }
        public string PunchTime { get; set; }
        public string Reason { get; set; }
        public string Status { get; set; }
        public string ToDate { get; set; }
        public string Type { get; set; }
        public string TypeName { get; set; }
    }
    #endregion

    #region "Travel Griseivance"
    /// <summary>
    /// ApplicationID is unique and required. BudgetAmount is the only optional column, so it may be
    /// null while every other string must be set before insert.
    /// </summary>
    [Table("TravelAppList")]
    public class TravelAppList
    {
        [NotNull, Unique]
        public string ApplicationID { get; set; }
        public string BudgetAmount { get; set; }

        [NotNull]
        public string City { get; set; }
        [NotNull]
        public string Country { get; set; }
        [NotNull]
        public string State { get; set; }
        [NotNull]
        public string EmpCd { get; set; }
        [NotNull]
        public string EmpNm { get; set; }
        [NotNull]
        public string EmpGrade { get; set; }
        [NotNull]
        public string TravelFromDate { get; set; }
        [NotNull]
        public string TravelToDate { get; set; }
        [NotNull]
        public string TravelType { get; set; }
    }
    /// <summary>
    /// TravelType is the one column without [NotNull]. Every other string, including
    /// TravelExpenseApplicationID and ApprovalStatus, must be non-null for the insert to succeed.
    /// </summary>
    [Table("TravelFindList")]
    public class TravelFindList
    {
        [NotNull, Unique]
        public string ApplicationID { get; set; }
        [NotNull]
        public string Name { get; set; }
        [NotNull]
        public string EmpCd { get; set; }
        [NotNull]
        public string EmpNm { get; set; }
        [NotNull]
        public string EmpGrade { get; set; }
        [NotNull]
        public string TravelFromDate { get; set; }
        [NotNull]
        public string TravelToDate { get; set; }
        public string TravelType { get; set; }
        [NotNull]
        public string TravelExpenseApplicationID { get; set; }
        [NotNull]
        public string ApprovalStatus { get; set; }
        [NotNull]
        public string TravelTypeNm { get; set; }
    }
    /// <summary>
    /// Each row is unique by TravelModeExpenseID. ApplicationID is a plain required column, so many
    /// rows can share one application. Amount and ApproveAmount are text. SQLite.Net stores the two
    /// bool properties as integer columns holding 0 or 1.
    /// </summary>
    [Table("TravelModeList")]
    public class TravelModeList
    {
        [NotNull, Unique]
        public string TravelModeExpenseID { get; set; }
        [NotNull]
        public string ApplicationID { get; set; }
        [NotNull]
        public string Amount { get; set; }
        public string ApproveAmount { get; set; }
        public string AttachementLink { get; set; }
        [NotNull]
        public string Details { get; set; }
        [NotNull]
        public string ExpenseDate { get; set; }
        public string TicketNo { get; set; }
        [NotNull]
        public string TravelClass { get; set; }
        [NotNull]
        public string TravelMode { get; set; }
        public string Warning { get; set; }
        public string Listtype { get; set; }
        public bool Visibility { get; set; }
        public bool BtnVisibility { get; set; }
    }
        /// <summary>
        /// Has no key and no constraints, so every column is optional and duplicate rows are
        /// allowed. Rows can be found only by query, not updated or deleted by object. The two bool
        /// properties are persisted as integer columns like any other field.
        /// </summary>
        [Table("TravelFindMode")]
    public class TravelFindMode
    {
        public string Address { get; set; }
        public string ApplicationID { get; set; }
        public string ApprovalStatus { get; set; }
        public string BudgetAmount { get; set; }
        public string City { get; set; }
        public string CityId { get; set; }
        public string Country { get; set; }
        public string CountryID { get; set; }
        public string CurrencyCode { get; set; }
        public string EmpGrade { get; set; }
        public string Emp_Cd { get; set; }
        public string Emp_Nm { get; set; }
        public string GrandTotal { get; set; }
        public string Last_Update { get; set; }
        public string Remarks { get; set; }
        public string State { get; set; }
        public string StateId { get; set; }
        public string TravelAppDate { get; set; }
        public string TravelAppId { get; set; }
        public string TravelExpenseApplicationID { get; set; }
        public string TravelFromDate { get; set; }
        public string TravelPurpose { get; set; }
        public string TravelPurposeId { get; set; }
        public string TravelToDate { get; set; }
        public string TravelTypeId { get; set; }
        public string TravelTypeNm { get; set; }
        public bool EditImgVisibility { get; set; }
        public bool SummaryImgVisibility { get; set; }
    }
        /// <summary>
        /// Has the same string columns as TravelFindMode without the two bool columns. It maps to
        /// its own table, so the two tables are filled and cleared independently.
        /// </summary>
        [Table("TravelFindModeForApplicationList")]
    public class TravelFindModeForApplicationList
    {
        public string Address { get; set; }
        public string ApplicationID { get; set; }
        public string ApprovalStatus { get; set; }
        public string BudgetAmount { get; set; }
        public string City { get; set; }
        public string CityId { get; set; }
        public string Country { get; set; }
        public string CountryID { get; set; }
        public string CurrencyCode { get; set; }
        public string EmpGrade { get; set; }
        public string Emp_Cd { get; set; }
        public string Emp_Nm { get; set; }
        public string GrandTotal { get; set; }
        public string Last_Update { get; set; }
        public string Remarks { get; set; }
        public string State { get; set; }
        public string StateId { get; set; }
        public string TravelAppDate { get; set; }
        public string TravelAppId { get; set; }
        public string TravelExpenseApplicationID { get; set; }
        public string TravelFromDate { get; set; }
        public string TravelPurpose { get; set; }
        public string TravelPurposeId { get; set; }
        public string TravelToDate { get; set; }
        public string TravelTypeId { get; set; }
        public string TravelTypeNm { get; set; }
    }
    /// <summary>
    /// Matches TravelModeList column for column but maps to its own table. A TravelModeExpenseID is
    /// therefore unique only within each table, and the same id may appear in both.
    /// </summary>
    [Table("LocalConvayanceList")]
    public class LocalConvayanceList
    {
        [NotNull, Unique]
        public string TravelModeExpenseID { get; set; }
        [NotNull]
        public string ApplicationID { get; set; }
        [NotNull]
        public string Amount { get; set; }
        public string ApproveAmount { get; set; }
        public string AttachementLink { get; set; }
        [NotNull]
        public string Details { get; set; }
        [NotNull]
        public string ExpenseDate { get; set; }
        public string TicketNo { get; set; }
        [NotNull]
        public string TravelClass { get; set; }
        [NotNull]
        public string TravelMode { get; set; }
        public string Warning { get; set; }
        public string Listtype { get; set; }
        public bool Visibility { get; set; }
        public bool BtnVisibility { get; set; }
    }
    /// <summary>
    /// Rows are kept unique by TravelLoadgingExpenseID. The stay range in ExpenseFromDate and
    /// ExpenseToDate is required, while ExpenseAmount, EligibleAmount and ApproveAmount are
    /// optional text.
    /// </summary>
    [Table("LodgingExpenseList")]
    public class LodgingExpenseList
    {
        [NotNull, Unique]
        public string  TravelLoadgingExpenseID { get; set; }
        [NotNull]
        public string ApplicationID { get; set; }
        public string ApproveAmount { get; set; }
        public string AttachmentLink { get; set; }
        public string CityID { get; set; }
        public string CityName { get; set; }
        [NotNull]
        public string Details { get; set; }
        public string EligibleAmount { get; set; }
        public string ExpenseAmount { get; set; }
        [NotNull]
        public string ExpenseDate { get; set; }
        [NotNull]
        public string ExpenseFromDate { get; set; }
        [NotNull]
        public string ExpenseToDate { get; set; }
        public string Warning { get; set; }
        public string Listtype { get; set; }
        public bool Visibility { get; set; }
        public bool BtnVisibility { get; set; }
    }
    /// <summary>
    /// Unlike in the lodging table, ExpenseAmount is required here. withBill and ExpenseType are
    /// optional text columns.
    /// </summary>
    [Table("MealExpenseList")]
    public class MealExpenseList
    {
        [NotNull, Unique]
        public string TravelMealExpenseID { get; set; }
        [NotNull]
        public string ApplicationID { get; set; }
        public string ApproveAmount { get; set; }
        public string AttachementLink { get; set; }
        public string CityID { get; set; }
        public string CityName { get; set; }
        [NotNull]
        public string Details { get; set; }
        public string EligibleAmount { get; set; }
        [NotNull]
        public string ExpenseAmount { get; set; }
        [NotNull]
        public string ExpenseDate { get; set; }
        public string ExpenseType { get; set; }
        public string Warning { get; set; }
        public string withBill { get; set; }
        public string Listtype { get; set; }
        public bool Visibility { get; set; }
        public bool BtnVisibility { get; set; }
    }
    /// <summary>
    /// Distance and VehicleTypeID are required. The approved figure goes in ApprovedAmount, not
    /// ApproveAmount as in the mode, lodging and meal tables.
    /// </summary>
    [Table("PersonalExpenseList")]
    public class PersonalExpenseList
    {
        [NotNull, Unique]
        public string TravelOtherlExpenseID { get; set; }
        [NotNull]
        public string ApplicationID { get; set; }
        public string ApprovedAmount { get; set; }
        public string AttachementLink { get; set; }
        [NotNull]
        public string Details { get; set; }
        [NotNull]
        public string Distance { get; set; }
        public string EligibleAmount { get; set; }
        [NotNull]
        public string ExpenseAmount { get; set; }
        [NotNull]
        public string ExpenseDate { get; set; }
        [NotNull]
        public string VehicleTypeID { get; set; }
        public string Warning { get; set; }
        public string Listtype { get; set; }
        public bool Visibility { get; set; }
        public bool BtnVisibility { get; set; }
    }
    /// <summary>
    /// Rows are kept unique by TourOtherlExpenseID, and OtherTypeID is required. Unlike the other
    /// expense tables, this one has no Warning column.
    /// </summary>
    [Table("OtherExpenseList")]
    public class OtherExpenseList
    {
        [NotNull, Unique]
        public string TourOtherlExpenseID { get; set; }
        [NotNull]
        public string ApplicationID { get; set; }
        public string ApprovedAmount { get; set; }
        public string AttachementLink { get; set; }
        [NotNull]
        public string Details { get; set; }
        [NotNull]
        public string ExpenseAmount { get; set; }
        [NotNull]
        public string ExpenseDate { get; set; }
        [NotNull]
        public string OtherTypeID { get; set; }
        public string Listtype { get; set; }
        public bool Visibility { get; set; }
        public bool BtnVisibility { get; set; }
    }
    #endregion

    #region "Timesheet"
    /// <summary>
    /// dailyId is the primary key, so the table holds one row per id, and InsertOrReplace
    /// overwrites an entry with the same id. FromTime, ToTime and WorkHr are text, so any total of
    /// hours has to parse them. SelfActivityCd and SelfActivityNm are the only optional strings.
    /// </summary>
    [Table("TimeSheetDetail")]
    public class TimeSheetDetail
    {
        [SQLite.Net.Attributes.PrimaryKey, Unique,NotNull]
        public string dailyId { get; set; }
        [NotNull]
        public string ActivityDate { get; set; }
        [NotNull]
        public string ActivityTypeCd { get; set; }
        [NotNull]
        public string ActivityTypeNm { get; set; }
        [NotNull]
        public string Flag { get; set; }
        [NotNull]
        public string FromTime { get; set; }
        public string SelfActivityCd { get; set; }
        public string SelfActivityNm { get; set; }
        [NotNull]
        public string ToTime { get; set; }
        [NotNull]
        public string WorkDetail { get; set; }
        [NotNull]
        public string WorkHr { get; set; }
        public bool BtnVisibility { get; set; }
    }
    #endregion

    /// <summary>
    /// Keyed by VcnNo, so the table holds one row per vacancy number. VcnPosts and VcnExpReq are
    /// stored as text.
    /// </summary>
    [Table("VacancyDetail")]
    public class VacancyDetail
    {
        [PrimaryKey]
        public string VcnNo { get; set; }
        public string DeptNm { get; set; }
        public string DesgNm { get; set; }
        public string EduNm { get; set; }
        public string VcnEdu { get; set; }
        public string VcnExpReq { get; set; }
        public string VcnPosts { get; set; }
    }
    /// <summary>
    /// Has no key or constraints, so inserting the same item again produces a duplicate row. TapId
    /// is an ordinary int column, not a key, and ObjIsVisible is stored as 0 or 1.
    /// </summary>
    [Table("NewsLetterDetail")]
    public class NewsLetterDetail
    {
        public string NewsDate { get; set; }
        public string NewsDetails { get; set; }
        public string NewsHeadline { get; set; }
        public int TapId { get; set; }
        public bool ObjIsVisible { get; set; }
        public string plus_minus_image { get; set; }
    }
    #region "HolidayList"
    /// <summary>
    /// Has no key, so the same holiday can be stored more than once. Holiday and HolidayDate must
    /// be set, while EmpCd may be null.
    /// </summary>
    [Table("HolidaysDetail")]
    public class HolidaysDetail
    {
        public string EmpCd { get; set; }
        [NotNull]
        public string Holiday { get; set; }
        [NotNull]
        public string HolidayDate { get; set; }
    }
    #endregion
    /// <summary>
    /// The class name differs from the table name, so SQLite.Net reads and writes the CheckInOut
    /// table for tbl_CheckInOut objects. Lat and Long are doubles and always carry a value, so
    /// their [NotNull] constraint can never fail from this class, and a default object stores 0 for
    /// both. With no key, each check-in or check-out is inserted as a new row.
    /// </summary>
    [Table("CheckInOut")]
    public class tbl_CheckInOut
    {
        public string EmpCd { get; set; }
        [NotNull]
        public string CheckInOut_status { get; set; }
        [NotNull]
        public string Datetime { get; set; }
        [NotNull]
        public double Lat { get; set; }
        [NotNull]
        public double Long { get; set; }
        public string Place { get; set; }
    }
}
