/*
 * Declares the data shapes the HR app exchanges and binds: request bodies filled in and sent out,
 * reply envelopes read back, and row objects shown in lists. Most reply types pair a bool Flag and
 * a string Message with the payload beside them. The rows are plain property bags; the one piece
 * of behaviour is the SpecialDate constructor. Many rows also carry Xamarin.Forms display values
 * (Color, GridLength, ImageSource, visibility bools) next to the data fields, so one object serves
 * as both payload and view row. Dates, counts and amounts are mostly strings, so callers parse
 * them before doing arithmetic or comparisons. Every type except ServiceClasses itself and
 * ActionType is nested, so outside code names them as ServiceClasses.Name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace HRMS.ServiceLayer
{
    /// <summary>
    /// Declares no members of its own and holds no state; it only groups the nested types below.
    /// Nesting changes no behaviour, but it does mean each type's full name carries the
    /// ServiceClasses prefix.
    /// </summary>
    public class ServiceClasses
    {
        #region LoginPage and ForgotpasswordCheck

        /// <summary>
        /// Has the same three members as Userlogin_Updatedevice and ForgotPasswordCheck, in a
        /// different order. Member order has no effect on name-based binding, so the shapes match
        /// field for field. They are still distinct types, so a value of one must be copied member
        /// by member into another.
        /// </summary>
        public class UserLogin_check_Up
        {
            /// <summary>
            /// An auto-property with no initializer, so it stays null, not empty, until assigned;
            /// test with string.IsNullOrEmpty before using it as a key.
            /// </summary>
            public string Emp_Cd
            {
                set;
                get;
            }
            /// <summary>
            /// Defaults to false, so an object whose Flag was never assigned reads exactly like an
            /// explicit false.
            /// </summary>
            public bool Flag
            {
                set;
                get;
            }
            public string Message
            {
                set;
                get;
            }
        }
        /// <summary>
        /// Same three members as UserLogin_check_Up, in compact auto-property form; nothing but the
        /// type name tells the two apart.
        /// </summary>
        public class Userlogin_Updatedevice
        {
            public string Message { get; set; }
            public bool Flag { get; set; }
            public string Emp_Cd { get; set; }
        }
        /// <summary>
        /// A third copy of the Emp_Cd, Flag and Message shape; it declares nothing extra.
        /// </summary>
        public class ForgotPasswordCheck
        {
            public string Emp_Cd { get; set; }
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        #endregion

        #region Profile
        /// <summary>
        /// Profile row with no validation: any member may be null. The leave balances are strings,
        /// so a total must parse each one first. For example, double.Parse("7.5") gives 7.5, while
        /// double.Parse("") throws FormatException, so test for empty values first.
        /// </summary>
        public class Profile
        {
            public string CLBalance
            {
                set;
                get;
            }
            public string COFFBalance
            {
                set;
                get;
            }
            public string Designation
            {
                set;
                get;
            }
            public string SLBalance
            {
                set;
                get;
            }
            public string EmpCode
            {
                set;
                get;
            }
            public string EmpName
            {
                set;
                get;
            }
            public string Grade
            {
                set;
                get;
            }
            public string HOD
            {
                set;
                get;
            }
            public string PLBalance
            {
                set;
                get;
            }
            /// <summary>
            /// Holds ints, not bytes, so an element may lie outside 0–255. Copying it into a byte[]
            /// needs a per-element cast; in an unchecked context (byte)300 yields 44, so
            /// out-of-range values change silently.
            /// </summary>
            public List<int> Photo
            {
                set;
                get;
            }

            public string ReportingTo
            {
                set;
                get;
            }
            public string Unit
            {
                set;
                get;
            }
            /// <summary>
            /// A second image member, separate from Photo; nothing in this class copies or converts
            /// between the two, so each is filled on its own.
            /// </summary>
            public byte[] picture { get; set; }
            public string BranchCd { get; set; }
            public string LocCd { get; set; }
            /// <summary>
            /// Date kept as text; to compare or sort by it, parse it with DateTime.Parse or a
            /// matching exact format first.
            /// </summary>
            public string Join_Dt { get; set; }
            public string RoleID { get; set; }
            public string StateCd { get; set; }
            public string StateName { get; set; }
            public string CountryCd { get; set; }
            public string CountryName { get; set; }
            /// <summary>
            /// DeviceId and NewDeviceId are independent strings; nothing here compares them or
            /// copies one into the other.
            /// </summary>
            public string DeviceId { get; set; }
            public string NewDeviceId { get; set; }
        }

        /// <summary>
        /// The profile arrives inside a list. A caller wanting a single profile reads the first
        /// element, and must first handle a null or empty list.
        /// </summary>
        public class Profile_RootObject
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<Profile> PrInfoList { get; set; }
        }

        #endregion

        #region Assets
        /// <summary>
        /// All asset members are strings, including AssetQty and IssueDate, so sorting on them is
        /// textual: "10" sorts before "9", and "01/02" before "12/01" whatever the years.
        /// </summary>
        public class SbCompanyAsset
        {
            public string Asset
            {
                get;
                set;
            }
            public string AssetCode
            {
                get;
                set;
            }
            public string AssetQty
            {
                get;
                set;
            }
            public string IssueDate
            {
                get;
                set;
            }
            public string IssuedBy
            {
                get;
                set;
            }
            /// <summary>
            /// A string rather than a bool, and no accepted values are fixed here, so any test must
            /// match the exact text the data carries.
            /// </summary>
            public string ReceivedFlag
            {
                get;
                set;
            }
            public string Remarks
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Declared as IList rather than List, so it takes any list implementation. Callers needing
        /// List-only methods such as Sort or ForEach must copy it into a List first.
        /// </summary>
        public class RootobjectAssets
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public IList<SbCompanyAsset> SbCompanyAssets { get; set; }
        }
        #endregion

        #region  TabbedPage

        /// <summary>
        /// PersonalTabData and LeaveTabData have identical Title/Value string pairs but are
        /// separate types, so a collection of one cannot hold the other.
        /// </summary>
        public class PersonalTabData
        {
            public string Title { get; set; }
            public string Value { get; set; }
        }

        public class LeaveTabData
        {
            public string Title { get; set; }
            public string Value { get; set; }
        }

        #endregion

        #region Start of ApplicationStatus

        #region MissPunch
        /// <summary>
        /// Row holding a status string and two Colors. Color is a Xamarin.Forms struct and cannot
        /// be null; an unset value is default(Color), so a null check cannot tell "no colour
        /// chosen" from a chosen one.
        /// </summary>
        public class Missing_Punch
        {

            public string AppDate
            {
                get;
                set;
            }
            public string AppNo
            {
                get;
                set;
            }
            public string ApplicationFor
            {
                get;
                set;
            }
            public string AttnDate
            {
                get;
                set;
            }

            public string PunchTime
            {
                get;
                set;
            }

            public string Status
            {
                get;
                set;
            }
            /// <summary>
            /// A string kept beside BgColour; nothing in this class maps one to the other, so
            /// whoever sets one must set the other too.
            /// </summary>
            public string bg_Status
            {
                get;
                set;
            }
            public Color BgColour { get; set; }
            public Color StatusColour { get; set; }
        }

        /// <summary>
        /// TotalCount is a string sitting next to the list. Nothing ties it to
        /// lstMissPunchApplicationDtl.Count, so the two can disagree, for example "40" against 10
        /// loaded items; treat them as separate values.
        /// </summary>
        public class Missing_Punch_RootObject
        {
            public bool Flag
            {
                get;
                set;
            }
            public string Message
            {
                get;
                set;
            }
            /// <summary>
            /// ObservableCollection raises CollectionChanged on add, remove, replace and clear, so
            /// a bound list updates for those. Missing_Punch implements no change notification, so
            /// editing a property of an item already in the list raises nothing; replace the item
            /// to refresh its row.
            /// </summary>
            public ObservableCollection<Missing_Punch> lstMissPunchApplicationDtl
            {
                get;
                set;
            }
            public string TotalCount
            {
                get;
                set;
            }
        }

        #endregion

        #region EarlyOrLate
        /// <summary>
        /// Same members as Missing_Punch minus PunchTime and bg_Status, so a Missing_Punch cannot
        /// be reused for it without copying.
        /// </summary>
        public class EarlyOrLateApplicationDtl
        {
            public string AppDate
            {
                get;
                set;
            }
            public string AppNo
            {
                get;
                set;
            }
            public string ApplicationFor
            {
                get;
                set;
            }
            public string AttnDate
            {
                get;
                set;
            }
            public string Status
            {
                get;
                set;
            }

            public Color BgColour { get; set; }
            public Color StatusColour { get; set; }
        }

        /// <summary>
        /// Same envelope as Missing_Punch_RootObject, with TotalCount again a string kept apart
        /// from the list's Count.
        /// </summary>
        public class RootObjectEarlyOrLate
        {
            public bool Flag
            {
                get;
                set;
            }
            public string Message
            {
                get;
                set;
            }
            /// <summary>
            /// ObservableCollection again: inserts and removals reach bound views, property edits
            /// on an existing row do not.
            /// </summary>
            public ObservableCollection<EarlyOrLateApplicationDtl> lstEarlyOrLateApplicationDtl
            {
                get;
                set;
            }
            public string TotalCount
            {
                get;
                set;
            }
        }
        #endregion

        #region Leave

        /// <summary>
        /// FromDate and ToDate are strings. Checking a range means parsing both, since comparing
        /// the raw text puts "10/01" before "9/01".
        /// </summary>
        public class LeaveApplication
        {
            public string AppNo
            {
                get;
                set;
            }
            public string AppDate
            {
                get;
                set;
            }
            public string FromDate
            {
                get;
                set;
            }
            public string ToDate
            {
                get;
                set;
            }
            public string Leave
            {
                get;
                set;
            }
            public string Status
            {
                get;
                set;
            }
            public string Reason
            {
                get;
                set;
            }

            /// <summary>
            /// DateLabel and MonthLabel are extra display strings; nothing in this class derives
            /// them from AppDate or FromDate, so they stay null unless set separately.
            /// </summary>
            public string DateLabel { get; set; }

            public string MonthLabel { get; set; }
            public Color BgColour { get; set; }
            public Color StatusColour { get; set; }
        }

        /// <summary>
        /// Leave status envelope; the same pattern of Flag, Message, ObservableCollection and a
        /// string TotalCount.
        /// </summary>
        public class LeaveApplication_RootObject
        {
            public bool Flag
            {
                get;
                set;
            }
            public string Message
            {
                get;
                set;
            }
            public ObservableCollection<LeaveApplication> LstLvAppDtl
            {
                get;
                set;
            }
            public string TotalCount
            {
                get;
                set;
            }
        }
        #endregion

        #region OD

        /// <summary>
        /// NoOfDays is a string, so parse it before summing. double.Parse of "0.5" and "1" gives
        /// 1.5, while string + gives "0.51".
        /// </summary>
        public class OnDutyApplication
        {
            public string AppFromDt
            {
                get;
                set;
            }
            public string AppNo
            {
                get;
                set;
            }
            public string AppStatus
            {
                get;
                set;
            }
            public string AppToDt
            {
                get;
                set;
            }
            public string NoOfDays
            {
                get;
                set;
            }


            public Color BgColour { get; set; }
            public Color StatusColour { get; set; }
            /// <summary>
            /// Declared after the colours, but member order has no effect on binding; AppDate is
            /// independent of AppFromDt and AppToDt.
            /// </summary>
            public string AppDate { get; set; }
        }

        /// <summary>
        /// Members are listed in a different order from the other status envelopes; name-based
        /// binding is unaffected.
        /// </summary>
        public class OnDutyApplicationRootObject
        {
            public bool Flag
            {
                get;
                set;
            }
            public ObservableCollection<OnDutyApplication> LstODAppDtl
            {
                get;
                set;
            }
            public string Message
            {
                get;
                set;
            }
            public string TotalCount
            {
                get;
                set;
            }
        }
        #endregion

        #region COOF
        //SbCOffApplicationList COOF ApplicationDetails  start of COOF
        public class COOFApplication
        {
            /// <summary>
            /// Unlike OnDutyApplication this row has only a start date, AppFromDt, and no end date;
            /// the count is the string NoofCoff.
            /// </summary>
            public string AppDate
            {
                get;
                set;
            }
            public string AppFromDt
            {
                get;
                set;
            }
            public string AppNo
            {
                get;
                set;
            }
            public string AppStatus
            {
                get;
                set;
            }
            /// <summary>
            /// A string count; double.Parse("1.5") gives 1.5 for arithmetic, and an empty or null
            /// value fails, so guard it first.
            /// </summary>
            public string NoofCoff
            {
                get;
                set;
            }

            public Color BgColour { get; set; }
            public Color StatusColour { get; set; }
        }

        /// <summary>
        /// The envelope for COOFApplication rows, with the same ObservableCollection and
        /// string-TotalCount behaviour as the other status envelopes.
        /// </summary>
        public class COOFApplication_RootObject
        {
            public bool Flag
            {
                get;
                set;
            }
            public ObservableCollection<COOFApplication> LstCOffAppDtl
            {
                get;
                set;
            }
            public string Message
            {
                get;
                set;
            }
            public string TotalCount
            {
                get;
                set;
            }
        }
        #endregion
        /// <summary>
        /// A single row type carrying the fields of the per-kind status rows together: leave dates
        /// and reason, on-duty days, COOF count, and punch time. Type and TypeName appear in none
        /// of the per-kind rows. There are no Color members, so any colouring must live elsewhere.
        /// </summary>
        public class LstApplicationStatusDtl
        {
            public string AppDate { get; set; }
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
            /// <summary>
            /// A string property named Type. Inside this class the simple name Type means this
            /// property, so a System.Type here would need its full name.
            /// </summary>
            public string Type { get; set; }
            public string TypeName { get; set; }
        }

        /// <summary>
        /// Uses List, not ObservableCollection, so changes made after binding raise no
        /// CollectionChanged.
        /// </summary>
        public class RootObject_LstApplicationStatusDtl
        {
            public bool Flag { get; set; }
            public List<LstApplicationStatusDtl> LstApplicationStatusDtl { get; set; }
            public string Message { get; set; }
            public string TotalCount { get; set; }
        }
        #endregion

        #region LeaveApplication

        /// <summary>
        /// A Flag-and-Message-only result. Several types below share exactly this shape, such as
        /// the COOF, OD, miss-punch, opinion-poll, approval, delete, travel and timesheet results.
        /// </summary>
        public class RootObjectLeaveApplicationForm
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// AvailableBalance is the only float in this file. Halves and quarters such as 2.5 or 0.25
        /// are exact in float, but 0.1 is not, so format it with fixed decimals before display.
        /// </summary>
        public class RootObjectLeaveBalance
        {
            public float AvailableBalance { get; set; }
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// A Text/Value string pair. It is reused as the item type of RootObjectLeaveType,
        /// RootObject_LstListComboData and RootObjectTravelCity, so items from those lists are
        /// interchangeable.
        /// </summary>
        public class LstListComboData
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Its list member name, lstListComboData, recurs in many envelopes below, but with
        /// different item types in several of them.
        /// </summary>
        public class RootObjectLeaveType
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<LstListComboData> lstListComboData { get; set; }
        }



        #endregion

        #region COOffApplication

        /// <summary>
        /// A Flag-and-Message-only result, the same shape as RootObjectLeaveApplicationForm.
        /// </summary>
        public class RootObjectCoffApplicationForm
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }
        #endregion

        #region ApplicationsForm
        /// <summary>
        /// A row pairing an int ID and a title with a page Type.
        /// </summary>
        public class ApplicationList
        {
            public int ID
            {
                get;
                set;
            }
            public string Title
            {
                get;
                set;
            }

            /// <summary>
            /// Holds a Type, not a URL string; the plain name Type resolves to System.Type through
            /// the using directive. Activator.CreateInstance(PageURL) builds an instance, and it
            /// throws if the type has no public parameterless constructor.
            /// </summary>
            public Type PageURL { get; set; }
        }
        #endregion

        #region ODApplication

        /// <summary>
        /// Another Flag-and-Message-only result.
        /// </summary>
        public class RootObjectODApplicationForm
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }
        /// <summary>
        /// NoofLeave and TotalOTHours are strings beside the envelope members, so both need parsing
        /// before any calculation, e.g. double.Parse("8.5") gives 8.5.
        /// </summary>
        public class Get_C_Off_ByDate
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public string NoofLeave { get; set; }
            public string TotalOTHours { get; set; }
        }
        #endregion

        #region Misspunch
        //(SbMissPunchApplication)
        public class LstAttendanceDataDtl
        {
            /// <summary>
            /// The attendance times are strings, so minute arithmetic needs parsing first:
            /// TimeSpan.Parse("09:45") minus TimeSpan.Parse("09:30") gives 15 minutes, while the
            /// raw strings cannot be subtracted.
            /// </summary>
            public string AppFor { get; set; }
            public string Early_Dept { get; set; }
            public string EmpCd { get; set; }
            public string InTime { get; set; }
            public string Late_Arr { get; set; }
            public string MoveDt { get; set; }
            public string Out_Time { get; set; }
            public string Reason { get; set; }
            public string Shift_Nm { get; set; }
            /// <summary>
            /// Lower-case s, unlike Shift_Nm. Keep the casing as written, since a case-sensitive
            /// name match treats shift_Cd and Shift_Cd as different.
            /// </summary>
            public string shift_Cd { get; set; }
        }

        /// <summary>
        /// The list member carries the same name as its item type, which C# allows; in type
        /// positions the name still means the class.
        /// </summary>
        public class LateEarlyRootObject
        {
            public bool Flag { get; set; }
            public List<LstAttendanceDataDtl> LstAttendanceDataDtl { get; set; }
            public string Message { get; set; }
        }
        /// <summary>
        /// Shares AppFor, EmpCd, MoveDt and Reason with LstAttendanceDataDtl by name and type, so
        /// those copy across one to one. AppDt and Visibility are its own, and Visibility is a
        /// string here, not a bool.
        /// </summary>
        public class LateEarlyPost
        {
            public string AppFor { get; set; }
            public string EmpCd { get; set; }
            public string AppDt { get; set; }
            public string MoveDt { get; set; }
            public string Reason { get; set; }
            public string Visibility { get; set; }
        }
        #endregion

        #region UserOperation
        /// <summary>
        /// A Flag-and-Message-only result.
        /// </summary>
        public class MissPunchFormRootObject
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Carries a string Success beside the bool Flag. Nothing here keeps the two consistent, so
        /// decide which one a caller reads and read that one alone.
        /// </summary>
        public class RootObject
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public string Success { get; set; }
        }
        #endregion

        #region Suggestion
        /// <summary>
        /// A request body made up of four strings; none has a default, so unset members stay null.
        /// </summary>
        public class SuggestionBoxClass
        {
            public string EmployeeCode { get; set; }
            public string SuggestionCode { get; set; }
            public string Subject { get; set; }
            public string Description { get; set; }
        }
        /// <summary>
        /// A code/name string pair; its members are named differently from the Text/Value combo
        /// items, so it cannot take their place without mapping.
        /// </summary>
        public class SuggType
        {
            public string SuggestionTypeCd { get; set; }
            public string SuggestionTypeNm { get; set; }
        }
        /// <summary>
        /// The envelope for SuggType items; SuggTP stays null until assigned, so check it before
        /// enumerating.
        /// </summary>
        public class Sugg_RootObject
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SuggType> SuggTP { get; set; }
        }
        #endregion

        #region AwardList
        //------SbAwardList
        public class SbAwardList
        {
            /// <summary>
            /// Same member list as SbMemoList, but a separate type, so a List of one cannot be
            /// assigned to a List of the other. BgColor is the only member that is not a string.
            /// </summary>
            public string Award_Puni { get; set; }
            public string TranDt { get; set; }
            public string TypeName { get; set; }
            public string TypeShortCode { get; set; }
            public Color BgColor { get; set; }
        }

        /// <summary>
        /// The property is named exactly like its item type SbAwardList. C# resolves the name as
        /// the type in type positions and as the property in member access.
        /// </summary>
        public class RootObject_Award
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbAwardList> SbAwardList { get; set; }
        }
        #endregion

        #region MemoList
        /// <summary>
        /// A twin of SbAwardList; any change to one shape has to be repeated in the other if they
        /// are to stay alike.
        /// </summary>
        public class SbMemoList
        {
            public string Award_Puni { get; set; }
            public string TranDt { get; set; }
            public string TypeName { get; set; }
            public string TypeShortCode { get; set; }
            public Color BgColor { get; set; }
        }
        /// <summary>
        /// The envelope for memo rows, again naming the property after its item type.
        /// </summary>
        public class RootObject_Memo
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbMemoList> SbMemoList { get; set; }
        }

        #endregion

        #region FetchAndBookResource

        /// <summary>
        /// A Text/Value pair identical in shape to LstListComboData and ReasonList, but a distinct
        /// type.
        /// </summary>
        public class PremisesList
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Uses the same member name lstListComboData as RootObjectLeaveType, with PremisesList
        /// items; because the item shapes match, the same data binds to either.
        /// </summary>
        public class RootObjectPremises
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<PremisesList> lstListComboData { get; set; }
        }





        /// <summary>
        /// Another Text/Value pair, identical to PremisesList.
        /// </summary>
        public class ReasonList
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// The envelope for ReasonList items, shaped like RootObjectPremises.
        /// </summary>
        public class RootObjectReason
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<ReasonList> lstListComboData { get; set; }
        }



        /// <summary>
        /// All members are strings, including EffectDt, ExpireDt and SelfApproval. Date checks need
        /// parsing, and SelfApproval must be compared as text.
        /// </summary>
        public class SbResourceName
        {
            public string Description { get; set; }
            public string EffectDt { get; set; }
            public string ExpireDt { get; set; }
            public string ResourceCode { get; set; }
            public string ResourceID { get; set; }
            public string ResourceNm { get; set; }
            public string ResourcePreID { get; set; }
            public string SelfApproval { get; set; }
        }

        /// <summary>
        /// The list member is named after its item type SbResourceName.
        /// </summary>
        public class RootObjectName
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbResourceName> SbResourceName { get; set; }
        }

        /// <summary>
        /// A booking row; dates and times are separate strings, so combining a FromDate and a
        /// FromTime into one DateTime means parsing and adding them.
        /// </summary>
        public class SbOnSelectResourceName
        {
            public string CurrentDate { get; set; }
            public string FromDate { get; set; }
            public string FromTime { get; set; }
            public string RequestBy { get; set; }
            public string ResourceAvailability { get; set; }
            public string ResourceDescription { get; set; }
            public string ResourceName { get; set; }
            public string ResourcePremisesID { get; set; }
            /// <summary>
            /// Typed object, so its runtime type depends on whatever filled it. Check for null and
            /// test its type, or call ToString, before using it as text or a number.
            /// </summary>
            public object ResourceReasonID { get; set; }
            public string SelfApprove { get; set; }
            public string ToDate { get; set; }
            public string ToTime { get; set; }
            /// <summary>
            /// TotalHours and TotalStayHours are strings, separate from the time fields; nothing
            /// here computes them from FromTime and ToTime.
            /// </summary>
            public string TotalHours { get; set; }
            public string TotalStayHours { get; set; }

            public Color BgColor { get; set; }
            /// <summary>
            /// RequestAppNo and ResourceId are declared after BgColor; ResourceId matches
            /// BookResource.ResourceId by name and type.
            /// </summary>
            public string RequestAppNo { get; set; }
            public string ResourceId { get; set; }
        }

        /// <summary>
        /// ObservableCollection of bookings, with a string TotalCount that is not tied to the
        /// list's Count.
        /// </summary>
        public class RootObjectBookedResourceList
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public ObservableCollection<SbOnSelectResourceName> SbOnSelectResourceName { get; set; }
            public string TotalCount { get; set; }
        }




        #endregion

        #region Event

        /// <summary>
        /// One object holds three event slots: an unsuffixed one, _Left and _Right, each with a
        /// date, ID, name and primary image, plus layout values. Nothing in this class fills the
        /// side slots from the unsuffixed ones, so each slot is set on its own.
        /// </summary>
        public class SbEventLst
        {
            public string EventDate { get; set; }
            public string EventID { get; set; }
            public string EventName { get; set; }


            public string EventDate_Left { get; set; }
            public string EventID_Left { get; set; }
            public string EventName_Left { get; set; }

            public string EventDate_Right { get; set; }
            public string EventID_Right { get; set; }
            public string EventName_Right { get; set; }

            public string EventPrimaryImage { get; set; }
            public string EventPrimaryImage_Left { get; set; }
            public string EventPrimaryImage_Right { get; set; }


            /// <summary>
            /// leftId and rightId are separate from EventID_Left and EventID_Right; nothing here
            /// keeps each pair equal.
            /// </summary>
            public string leftId { get; set; }
            public string rightId { get; set; }

            /// <summary>
            /// LeftGridHeight and rightGridHeight are doubles defaulting to 0; an unset height is a
            /// zero height, not an automatic one.
            /// </summary>
            public double LeftGridHeight { get; set; }

            public double rightGridHeight { get; set; }


            public string DateLabel { get; set; }

            public string MonthLabel { get; set; }

            /// <summary>
            /// GridLength is a struct. default(GridLength) has Value 0 with the Absolute unit, so
            /// an unset width is a fixed zero width rather than Star or Auto.
            /// </summary>
            public GridLength ImageWidth { get; set; }

            public GridLength TitleWidth { get; set; }
            /// <summary>
            /// A double defaulting to 0 when unset; MenuItem.TitleFontSize below is an int.
            /// </summary>
            public double TitleFontSize { get; set; }

            public Color bgColor { get; set; }


            /// <summary>
            /// Defaults to false, so the right image stays hidden unless this is set to true.
            /// </summary>
            public bool RightImageVisible { get; set; }

        }

        /// <summary>
        /// The envelope for SbEventLst rows; the list member is named after its item type.
        /// </summary>
        public class RootObject_EventList
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbEventLst> SbEventLst { get; set; }
        }

        /// <summary>
        /// A wrapper holding a single string, used as the item type of
        /// SbEventDetail.SbEventImageList.
        /// </summary>
        public class SbEventImageList
        {
            public string EventImage { get; set; }
        }

        /// <summary>
        /// Nests its own image list, so a detail reply has three levels: envelope, details, images.
        /// Each list may be null independently, so check every level before enumerating.
        /// </summary>
        public class SbEventDetail
        {
            public string EventDt { get; set; }
            public string EventDtl { get; set; }
            public string EventName { get; set; }
            public List<SbEventImageList> SbEventImageList { get; set; }
        }

        /// <summary>
        /// The list member is named SbEventDetails, plural, unlike the singular type name
        /// SbEventDetail.
        /// </summary>
        public class RootObject_EventListDetail
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbEventDetail> SbEventDetails { get; set; }
        }

        #endregion

        #region Vacancy

        /// <summary>
        /// All data members are strings, including VcnPosts and VcnExpReq; stkHeight is the only
        /// numeric member, a double defaulting to 0.
        /// </summary>
        public class LstVacancyDtl
        {
            public string DeptNm { get; set; }
            public string DesgNm { get; set; }
            public string EduNm { get; set; }
            public string VcnEdu { get; set; }
            public string VcnExpReq { get; set; }
            public string VcnNo { get; set; }
            public string VcnPosts { get; set; }
            public double stkHeight { get; set; }
        }

        /// <summary>
        /// The envelope for vacancy rows; the list member is named after its item type.
        /// </summary>
        public class RootObject_VacancyDetail
        {
            public bool Flag { get; set; }
            public List<LstVacancyDtl> LstVacancyDtl { get; set; }
            public string Message { get; set; }
        }

        #endregion

        #region NewsLetter

        /// <summary>
        /// Adds display state to the news data: TapId (int), ObjIsVisible (defaults to false,
        /// hidden) and plus_minus_image (a string).
        /// </summary>
        public class SbNewsLtr
        {
            public string NewsDate { get; set; }
            public string NewsDetails { get; set; }
            public string NewsHeadline { get; set; }
            public int TapId { get; set; }
            public bool ObjIsVisible { get; set; }
            public string plus_minus_image { get; set; }
        }

        /// <summary>
        /// The envelope for news rows.
        /// </summary>
        public class RootObject_NewsLetter
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbNewsLtr> SbNewsLtr { get; set; }
        }

        #endregion

        #region Document

        /// <summary>
        /// DocumentLink and ImageSourceURL are plain strings, not Uri values, so they are not
        /// checked as addresses; Uri.TryCreate can test one before use.
        /// </summary>
        public class SbDocumentLst
        {
            public string DocumentLink { get; set; }
            public string DocumentSubject { get; set; }
            public string DocumentType { get; set; }
            public string DocumentExt { get; set; }
            public string ImageSourceURL { get; set; }
        }

        /// <summary>
        /// The envelope for document rows.
        /// </summary>
        public class RootObject_DocumentList
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<SbDocumentLst> SbDocumentLst { get; set; }
        }


        #endregion

        #region OpinionPool
        /// <summary>
        /// Exactly five option slots, Option1 to Option5, rather than a list, so a question with
        /// fewer options leaves the rest null and one with more cannot be held.
        /// </summary>
        public class OpinionPoolLst
        {
            public string OpiDateRange { get; set; }
            public string OpinionReview { get; set; }
            public string Option1 { get; set; }
            public string Option2 { get; set; }
            public string Option3 { get; set; }
            public string Option4 { get; set; }
            public string Option5 { get; set; }
            public string Question { get; set; }
            public string QuestionID { get; set; }
            /// <summary>
            /// Dictionary keys are unique. Add throws ArgumentException on a duplicate, while
            /// indexer assignment overwrites the old value. Reading a missing key through the
            /// indexer throws KeyNotFoundException, so use TryGetValue. Keys compare
            /// case-sensitively by default.
            /// </summary>
            public Dictionary<string, double> Value { get; set; }
        }

        /// <summary>
        /// The envelope for poll questions; the list member is named after its item type.
        /// </summary>
        public class RootObject_OpinionPoll
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<OpinionPoolLst> OpinionPoolLst { get; set; }
        }

        /// <summary>
        /// A Flag-and-Message-only result.
        /// </summary>
        public class RootObject_PostOpinionPoll
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }


        #endregion

        #region TimeSheet

        /// <summary>
        /// An attendance row. Time and duration members are strings, while ImageHeight and
        /// ImageWidth are doubles defaulting to 0.
        /// </summary>
        public class LstAttendanceDtl
        {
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
            public double ImageHeight { get; set; }
            public double ImageWidth { get; set; }
            /// <summary>
            /// RemarkColor and bgColorForStack are non-nullable Colors, so "not set" reads as
            /// default(Color) rather than null.
            /// </summary>
            public Color RemarkColor { get; set; }
            public Color bgColorForStack { get; set; }
            /// <summary>
            /// month and year are lower-case strings; an int comparison needs parsing first, e.g.
            /// int.Parse("09") gives 9.
            /// </summary>
            public string month { get; set; }
            public string year { get; set; }
        }

        /// <summary>
        /// The envelope for attendance rows, using a List.
        /// </summary>
        public class RootObject_AttendanceTable
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<LstAttendanceDtl> lstAttendanceDtl { get; set; }
        }

        /// <summary>
        /// The same members as RootObjectLeaveType, name for name and type for type, but a separate
        /// class.
        /// </summary>
        public class RootObject_LstListComboData
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<LstListComboData> lstListComboData { get; set; }
        }


        /// <summary>
        /// A Flag-and-Message-only result.
        /// </summary>
        public class RootObject_PostTimeSheetEntry
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }


        public class LstTimeSheetDtl
        {
            public string ActivityDate { get; set; }
            public string ActivityTypeCd { get; set; }
            public string ActivityTypeNm { get; set; }
            /// <summary>
            /// A string Flag on a row, unrelated to the bool Flag on the envelopes; compare it as
            /// text.
            /// </summary>
            public string Flag { get; set; }
            public string FromTime { get; set; }
            public string SelfActivityCd { get; set; }
            public string SelfActivityNm { get; set; }
            public string ToTime { get; set; }
            public string WorkDetail { get; set; }
            public string WorkHr { get; set; }
            /// <summary>
            /// A lower-case string identifier; TimeSheetEntryFormClass has its own pdailyId member,
            /// and nothing here copies between the two.
            /// </summary>
            public string dailyId { get; set; }
            /// <summary>
            /// Defaults to false when unset.
            /// </summary>
            public bool BtnVisibility { get; set; }
        }

        /// <summary>
        /// The envelope for timesheet rows.
        /// </summary>
        public class RootObject_LstTimeSheetDtl
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<LstTimeSheetDtl> lstTimeSheetDtl { get; set; }
        }


        #endregion

        #region PaySlip

        /// <summary>
        /// AttachementLink keeps that spelling. RootObject_ExpenseStatementpdf has the same three
        /// members under the same names.
        /// </summary>
        public class RootObject_Payslip
        {
            public string AttachementLink { get; set; }
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// ActivityDate, ActivityTypeCd, SelfActivityCd, Flag, FromTime, ToTime, WorkHr and
        /// WorkDetail match LstTimeSheetDtl by name and type, so a row copies across directly. The
        /// display names ActivityTypeNm and SelfActivityNm have no slot here.
        /// </summary>
        public class TimeSheetEntryFormClass
        {
            /// <summary>
            /// OpFlag and pdailyId exist only on this form, not on LstTimeSheetDtl, so they must be
            /// set separately.
            /// </summary>
            public string OpFlag { get; set; }
            public string pdailyId { get; set; }
            public string EmpCd { get; set; }
            public string ActivityDate { get; set; }
            public string ActivityTypeCd { get; set; }
            public string SelfActivityCd { get; set; }
            public string Flag { get; set; }
            public string FromTime { get; set; }
            public string ToTime { get; set; }
            public string WorkHr { get; set; }
            public string WorkDetail { get; set; }
        }

        #endregion

        #region HolidayList

        /// <summary>
        /// Three strings; HolidayDate needs parsing before any date comparison or sort.
        /// </summary>
        public class LstHolidayDtl
        {
            public string EmpCd { get; set; }
            public string Holiday { get; set; }
            public string HolidayDate { get; set; }
        }

        /// <summary>
        /// The envelope for holiday rows; the list member is named after its item type.
        /// </summary>
        public class RootObject_LstHolidayDtl
        {
            public bool Flag { get; set; }
            public List<LstHolidayDtl> LstHolidayDtl { get; set; }
            public string Message { get; set; }
        }
        #endregion



        #region CalendarList

        /// <summary>
        /// Derives from EventArgs, so it can serve as the argument type of
        /// EventHandler&lt;DateTimeEventArgs&gt;.
        /// </summary>
        public class DateTimeEventArgs : EventArgs
        {
            /// <summary>
            /// A property named DateTime of type DateTime; if never set it holds DateTime.MinValue.
            /// </summary>
            public DateTime DateTime { get; set; }
            /// <summary>
            /// Fully qualified because this file's using directives do not import HRMS.Enum. Its
            /// default is Command, the enum's only member, whose value is 0.
            /// </summary>
            public HRMS.Enum.ActionType ActionType { get; set; }
        }

        /// <summary>
        /// The only type in this document with an explicit constructor. Because that constructor
        /// takes a date, the class has no parameterless constructor and new SpecialDate() does not
        /// compile.
        /// </summary>
        public class SpecialDate
        {
            /// <summary>
            /// Sets only Date. The nullable styling members start as null and Selectable starts as
            /// false, so a new instance is not selectable until Selectable is set to true.
            /// </summary>
            public SpecialDate(DateTime date)
            {
                Date = date;
            }

            /// <summary>
            /// Has a public setter, so Date can change after construction; whatever keys or looks
            /// up instances by date must account for that.
            /// </summary>
            public DateTime Date { get; set; }
            /// <summary>
            /// Nullable, so null can mean "no override", apart from any real Color; the
            /// non-nullable Color members elsewhere in this file cannot express that.
            /// </summary>
            public Color? TextColor { get; set; }
            public Color? BackgroundColor { get; set; }
            public Color? BorderColor { get; set; }
            /// <summary>
            /// BorderWidth and FontSize are nullable too, so 0 is a real value distinct from
            /// "unset".
            /// </summary>
            public int? BorderWidth { get; set; }
            public double? FontSize { get; set; }
            public bool Selectable { get; set; }
        }
        #endregion
        #region GPSTrackingLocation
        /// <summary>
        /// Latitude and Longitude default to 0, so an unset position reads as (0, 0), a valid
        /// coordinate. Presence cannot be detected from these two fields alone.
        /// </summary>
        public class GPSTrackingLocationClass
        {
            public string EmpCd { get; set; }
            /// <summary>
            /// A timestamp stored as text; sorting by it is textual unless it is parsed to DateTime
            /// first.
            /// </summary>
            public string GPS_Track_DateTime { get; set; }
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public string PlaceName { get; set; }
            public string DeviceId { get; set; }
        }

        /// <summary>
        /// The property is named LstGPSDtl but holds GPSTrackingLocationClass items, not the
        /// LstGPSDtl class. This envelope and RootObjectGPSTracker are therefore not
        /// interchangeable despite the same member name.
        /// </summary>
        public class RootObjectGPSTracking
        {
            public bool Flag { get; set; }
            public List<GPSTrackingLocationClass> LstGPSDtl { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Has every member of GPSTrackingLocationClass, plus CompCd, LocCd and LatLong.
        /// </summary>
        public class LstGPSDtl
        {
            public string CompCd { get; set; }
            public string DeviceId { get; set; }
            public string EmpCd { get; set; }
            public string GPS_Track_DateTime { get; set; }
            public double Latitude { get; set; }
            public string LocCd { get; set; }
            public double Longitude { get; set; }
            public string PlaceName { get; set; }

            /// <summary>
            /// A string kept beside the Latitude and Longitude doubles; nothing in this class
            /// derives it from them or keeps them in step.
            /// </summary>
            public string LatLong { get; set; }
        }

        /// <summary>
        /// Here the list member named LstGPSDtl does hold LstGPSDtl items, which C# allows.
        /// </summary>
        public class RootObjectGPSTracker
        {
            public bool Flag { get; set; }
            public List<LstGPSDtl> LstGPSDtl { get; set; }
            public string Message { get; set; }
        }

        #endregion

        #region Notification

        /// <summary>
        /// A notification row mixing string and object members.
        /// </summary>
        public class NotcDtl
        {
            public string AppNo { get; set; }
            /// <summary>
            /// AppType, AttnDt, InOutTime and the loan, advance and travel members are typed
            /// object, so each may hold any runtime type or null; test it with is, or call ToString
            /// after a null check.
            /// </summary>
            public object AppType { get; set; }
            public object AttnDt { get; set; }
            public string EmpCd { get; set; }
            public string Emp_Nm { get; set; }
            public string Reason { get; set; }
            public string NoofDays { get; set; }
            public string FromDt { get; set; }
            public string ToDt { get; set; }
            public string NoOfLeave { get; set; }
            public string TotalOTHrs { get; set; }
            public string NoOfCOff { get; set; }
            public object InOutTime { get; set; }
            public string LeaveCd { get; set; }
            public object LoanAppAmt { get; set; }
            public object LoanAppDate { get; set; }
            public object LoanAppId { get; set; }
            public object ReqAdAmt { get; set; }
            public object RequestDate { get; set; }
            public object TravelAppId { get; set; }
            public Color BgColor { get; set; }
            public Color BgMainStackColor { get; set; }
            /// <summary>
            /// TapId is an int defaulting to 0, and CheckSelect is a string rather than a bool.
            /// </summary>
            public int TapId { get; set; }
            public string CheckSelect { get; set; }
        }

        /// <summary>
        /// The envelope for notification rows.
        /// </summary>
        public class RootObject_NotificationDetail
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public List<NotcDtl> NotcDtl { get; set; }
        }

        /// <summary>
        /// AppCount is a string, so int.Parse("3") gives 3 for badge arithmetic, and an empty value
        /// throws.
        /// </summary>
        public class AppMsgDtl
        {
            public string AppCount { get; set; }
            public string AppType { get; set; }
            public string ApprovalMessage { get; set; }

            /// <summary>
            /// A display title held apart from AppType; nothing in this class derives one from the
            /// other.
            /// </summary>
            public string AppTypeTitle { get; set; }
        }

        /// <summary>
        /// Lists AppMsgDtl before Flag; member order has no effect on binding.
        /// </summary>
        public class RootObject_NotificationMain
        {
            public List<AppMsgDtl> AppMsgDtl { get; set; }
            public bool Flag { get; set; }
            public string Message { get; set; }
        }


        #endregion

        #region Approval



        /// <summary>
        /// An approval row with editable UI state beside the data, such as the checkbox and
        /// dropdown members, tap ids and colours.
        /// </summary>
        public class LeaveLst
        {
            public bool Enable { get; set; }
            /// <summary>
            /// An int here but a string in LeaveApplication, so moving a number between them needs
            /// int.Parse. For example, "1023" gives 1023, while "" or anything above 2147483647
            /// throws.
            /// </summary>
            public int AppNo { get; set; }
            public string AprvDt { get; set; }
            public string AprvRemark { get; set; }
            public string AprvStatus { get; set; }
            public string Aprvby { get; set; }
            public bool ChkBoxChecked { get; set; }
            public bool ChkBoxEnable { get; set; }
            public int ChkEmp { get; set; }
            public string CompCd { get; set; }
            public bool DDlEnable { get; set; }
            /// <summary>
            /// DDlSelecetedValue keeps that spelling in all five approval row types; changing it in
            /// one breaks the name match with the others.
            /// </summary>
            public string DDlSelecetedValue { get; set; }
            public string EmpCd { get; set; }
            public string EmpNm { get; set; }
            public string FromDate { get; set; }
            public string IpAddress { get; set; }
            public string LastUpdate { get; set; }
            public string LeaveCd { get; set; }
            public string LocCd { get; set; }
            /// <summary>
            /// A double, so half days such as 0.5 are exact.
            /// </summary>
            public double NoOfLeave { get; set; }
            public string ToDate { get; set; }
            public string UserId { get; set; }
            public string Reason { get; set; }
            public string CheckSelect { get; set; }
            public int TapId { get; set; }
            public Color BgMainStackColor { get; set; }
            public Color BgColor { get; set; }
            /// <summary>
            /// Approve_tapid and Reject_tapid are strings, while TapId is an int.
            /// </summary>
            public string Approve_tapid { get; set; }
            public string Reject_tapid { get; set; }
            public int SeqNo { get; set; }
            public string Application { get; set; }
        }

        /// <summary>
        /// Approval row for LCEG entries; AutoID and AppNo are ints.
        /// </summary>
        public class LCEGLst
        {
            public bool Enable { get; set; }

            public string AppDt { get; set; }
            public string AppFor { get; set; }
            public int AppNo { get; set; }
            public string AprvBy { get; set; }
            public string AprvDt { get; set; }
            public string AprvStatus { get; set; }
            public string AttnDt { get; set; }
            public int AutoID { get; set; }
            public string Branch_Cd { get; set; }
            public bool ChkBoxChecked { get; set; }
            public bool ChkBoxEnable { get; set; }
            public int ChkEmp { get; set; }
            public bool DDlEnable { get; set; }
            public string DDlSelecetedValue { get; set; }
            public string Emp_Cd { get; set; }
            public string Emp_Nm { get; set; }
            public string IP_Address { get; set; }
            public string Last_Update { get; set; }
            public string Loc_Cd { get; set; }
            public string Reason { get; set; }
            public string User_Id { get; set; }
            public string CheckSelect { get; set; }
            public int TapId { get; set; }
            public Color BgMainStackColor { get; set; }
            public Color BgColor { get; set; }
        }
        /// <summary>
        /// NoOfDays is a double here but a string in OnDutyApplication, so copying it across needs
        /// double.Parse one way and ToString the other.
        /// </summary>
        public class OnDutyLst
        {
            public bool Enable { get; set; }

            public string AppDt { get; set; }
            public string AppEmpCd { get; set; }
            public string AppFromDt { get; set; }
            public int AppNo { get; set; }
            public string AppStatus { get; set; }
            public string AppTodt { get; set; }
            public string AprvDt { get; set; }
            public string AprvRemark { get; set; }
            public string Aprvby { get; set; }
            public string Branch_Cd { get; set; }
            public bool ChkBoxChecked { get; set; }
            public bool ChkBoxEnable { get; set; }
            public int ChkEmp { get; set; }
            public bool DDlEnable { get; set; }
            public string DDlSelecetedValue { get; set; }
            public string EmpNm { get; set; }
            public string Ip_Address { get; set; }
            public string Loc_Cd { get; set; }
            public double NoOfDays { get; set; }
            public string PlaceNm { get; set; }
            public string Reason { get; set; }
            public string User_Id { get; set; }
            public string LeaveCd { get; set; }
            public string CheckSelect { get; set; }
            public int TapId { get; set; }
            public Color BgMainStackColor { get; set; }
            public Color BgColor { get; set; }
        }

        /// <summary>
        /// NoofCoff is a double and TakenCoff is an int. Mixing them promotes to double, e.g. 1.5
        /// minus 1 gives 0.5.
        /// </summary>
        public class COFFLst
        {
            public bool Enable { get; set; }

            public string AppDt { get; set; }
            public string AppEmpCd { get; set; }
            public string AppFromDt { get; set; }
            public int AppNo { get; set; }
            public string AppRemarks { get; set; }
            public string AppStatus { get; set; }
            public string AprvDt { get; set; }
            public string AprvEmpCd { get; set; }
            public string Branch_Cd { get; set; }
            public bool ChkBoxChecked { get; set; }
            public bool ChkBoxEnable { get; set; }
            public int ChkEmp { get; set; }
            public string CreditDt { get; set; }
            public bool DDlEnable { get; set; }
            public string DDlSelecetedValue { get; set; }
            public string Emp_Nm { get; set; }
            public string ExpireDt { get; set; }
            public string Ip_Address { get; set; }
            public string Loc_Cd { get; set; }
            public double NoofCoff { get; set; }
            /// <summary>
            /// ODAppNo is an int, like AppNo; it matches OnDutyLst.AppNo by type.
            /// </summary>
            public int ODAppNo { get; set; }
            public string Reason { get; set; }
            public int TakenCoff { get; set; }
            public string TotlOTHrs { get; set; }
            public string User_Id { get; set; }

            public string AppToDate { get; set; }
            public string CheckSelect { get; set; }
            public int TapId { get; set; }
            public Color BgMainStackColor { get; set; }
            public Color BgColor { get; set; }
        }
        /// <summary>
        /// IsCOFFCancelled and IsOTCancelled are ints rather than bools, so test them against a
        /// number, not true or false.
        /// </summary>
        public class MissPunchLst
        {
            public bool Enable { get; set; }

            public string AppDt { get; set; }
            public string AppFor { get; set; }
            public int AppNo { get; set; }
            public string AprvBy { get; set; }
            public string AprvDt { get; set; }

            public string AprvRemark { get; set; }
            public string AprvStatus { get; set; }
            public string AttnDt { get; set; }
            public bool ChkBoxChecked { get; set; }
            public bool ChkBoxEnable { get; set; }
            public int ChkEmp { get; set; }
            public string CompCd { get; set; }
            public bool DDlEnable { get; set; }
            public string DDlSelecetedValue { get; set; }
            public string Emp_Cd { get; set; }
            public string Emp_Nm { get; set; }
            public string IP_Address { get; set; }
            public string InOutTime { get; set; }
            public int IsCOFFCancelled { get; set; }
            public int IsOTCancelled { get; set; }
            public string Last_Update { get; set; }
            public string LocCd { get; set; }
            public string Reason { get; set; }
            public string SwapEndDate { get; set; }
            public string SwapFromDate { get; set; }
            public string User_Id { get; set; }

            public string PunchTime { get; set; }
            public string CheckSelect { get; set; }
            public int TapId { get; set; }
            public Color BgMainStackColor { get; set; }
            public Color BgColor { get; set; }
        }

        /// <summary>
        /// Five independent lists in one reply, each of which may be null; check every list before
        /// use instead of assuming one emptiness rule for all.
        /// </summary>
        public class RootObject_ApprovalList
        {
            public List<COFFLst> COFFLst { get; set; }
            public bool Flag { get; set; }
            public List<LCEGLst> LCEGLst { get; set; }
            public List<LeaveLst> LeaveLst { get; set; }
            public string Message { get; set; }
            public List<MissPunchLst> MissPunchLst { get; set; }
            public List<OnDutyLst> OnDutyLst { get; set; }

        }

        #endregion

        #region ApproveReject

        /// <summary>
        /// A Flag-and-Message-only result.
        /// </summary>
        public class ApproveApplicationResult
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        #endregion

        #region travelform for shortened
        //Country
        public class LstCountryData
        {
            /// <summary>
            /// The six travel combo item types (country, state, city, travel type, purpose,
            /// currency) share this Text/Value shape but are distinct classes.
            /// </summary>
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectCountry
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for country items.
            /// </summary>
            public List<LstCountryData> lstListComboData { get; set; }
        }

        //State
        public class LstState
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectState
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for state items, shaped like RootObjectCountry.
            /// </summary>
            public List<LstState> lstListComboData { get; set; }
        }

        //City
        public class LstCity
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectCity
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for city items, shaped like RootObjectCountry.
            /// </summary>
            public List<LstCity> lstListComboData { get; set; }
        }

        //TRAVEL TYPE
        public class LstTravelType
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectCityTravelType
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// IList rather than List, so List-only methods need a copy first.
            /// </summary>
            public IList<LstTravelType> lstListComboData { get; set; }
        }

        //Travel Purpose
        public class LstTravelPurpose
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectTravelPurpose
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for travel purpose items.
            /// </summary>
            public List<LstTravelPurpose> lstListComboData { get; set; }
        }

        //Currency
        public class LstCurrency
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectCurrency
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// IList again, like the travel type envelope.
            /// </summary>
            public IList<LstCurrency> lstListComboData { get; set; }
        }

        //end travelform for short 
        #endregion

        #region TravelApplicationForm

        public class RootObjectTravelForm
        {
            /// <summary>
            /// A Flag-and-Message-only result.
            /// </summary>
            public bool Flag { get; set; }
            public string Message { get; set; }
        }

        #endregion

        #region Travel List
        //LoadSbTravelApplication 
        public class SbTravelApplication
        {
            /// <summary>
            /// Several names come as a display/id pair, such as City with CityId and Country with
            /// CountryID. Both members of a pair are strings and nothing keeps them consistent.
            /// </summary>
            public string ApplicationID { get; set; }
            public string BudgetAmount { get; set; }
            public string City { get; set; }
            public string Country { get; set; }
            public string State { get; set; }
            public string EmpCd { get; set; }
            public string EmpNm { get; set; }
            public string EmpGrade { get; set; }
            public string TravelFromDate { get; set; }
            public string TravelToDate { get; set; }
            public string TravelType { get; set; }
            /// <summary>
            /// BgColor sits among the data members; member order has no effect on binding.
            /// </summary>
            public Color BgColor { get; set; }

            public string Address { get; set; }
            public string CityId { get; set; }
            public string CountryID { get; set; }
            public string CurrencyCode { get; set; }
            public string Remarks { get; set; }
            public string StateId { get; set; }
            public string TravelPurpose { get; set; }
            public string TravelPurposeId { get; set; }
            public string TravelTypeId { get; set; }
        }

        public class RootObjectTravelAppList
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The list member is named after its item type.
            /// </summary>
            public List<SbTravelApplication> SbTravelApplication { get; set; }
        }
        public class SbFindMode
        {
            /// <summary>
            /// Shares most members with SbTravelApplication, but names some differently: Emp_Cd and
            /// Emp_Nm instead of EmpCd and EmpNm, and TravelTypeNm instead of TravelType. Copying
            /// between the two therefore needs explicit mapping.
            /// </summary>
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
            /// <summary>
            /// GrandTotal is text; nothing in this class computes it from expense rows.
            /// </summary>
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

            /// <summary>
            /// Two bools defaulting to false, so both images stay hidden unless set.
            /// </summary>
            public bool EditImgVisibility { get; set; }
            public bool SummaryImgVisibility { get; set; }
        }
        public class RootObjectTravelFindAppList
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// An ObservableCollection with a string TotalCount, like the status envelopes.
            /// </summary>
            public ObservableCollection<SbFindMode> SbFindMode { get; set; }
            public string TotalCount { get; set; }
        }
        #endregion

        #region ExpenseId
        public class RootObjectExpenseId
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// TravelExpenseApplicationID matches the member of the same name in SbFindMode and in
            /// the expense post bodies, so it can be copied across directly.
            /// </summary>
            public string TravelExpenseApplicationID { get; set; }
        }
        #endregion
        //Travel Class A

        #region TravelClass
        public class TravelClass_A
        {
            /// <summary>
            /// A Text/Value pair with the same shape as the other combo items.
            /// </summary>
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootobjectTravelClass_A
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// IList rather than List.
            /// </summary>
            public IList<TravelClass_A> lstListComboData { get; set; }
        }
        #endregion

        #region ExpenseType
        public class LstListExpenseType
        {
            /// <summary>
            /// A Text/Value pair for expense types.
            /// </summary>
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectExpenseType
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for expense types.
            /// </summary>
            public List<LstListExpenseType> lstListComboData { get; set; }
        }

        #endregion

        #region others
        public class LstListTravelOtherType
        {
            /// <summary>
            /// A Text/Value pair for other travel types.
            /// </summary>
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectTravelOtherType
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for other travel types.
            /// </summary>
            public List<LstListTravelOtherType> lstListComboData { get; set; }
        }
        #endregion

        #region SbTravelExpenseList

        public class SbTravelExpenseList
        {
            /// <summary>
            /// Amount, ApproveAmount, EligibleAmount and ClaimAmount are all strings. Parse them
            /// with decimal.Parse before comparing: as text, "900" sorts after "1200".
            /// </summary>
            public string Amount { get; set; }
            public string ApproveAmount { get; set; }
            public string AttachFileName { get; set; }
            public string AttachementLink { get; set; }
            /// <summary>
            /// Delete is a string, not a bool, so any test has to compare text.
            /// </summary>
            public string Delete { get; set; }
            public string Details { get; set; }
            public string ExpenseDate { get; set; }
            public string TicketNo { get; set; }
            public string TravelClass { get; set; }
            public string TravelMode { get; set; }
            public string TravelModeExpenseID { get; set; }
            public string Warning { get; set; }
            /// <summary>
            /// Listtype, HeaderColor and the visibility bools recur in each travel expense list
            /// type, with the same names.
            /// </summary>
            public string Listtype { get; set; }
            public Color HeaderColor { get; set; }
            public bool Visibility { get; set; }
            public bool BtnVisibility { get; set; }
            /// <summary>
            /// NoImageVisibity and ImageVisibity are independent bools defaulting to false, so both
            /// are hidden until one is set; nothing here makes them exclusive.
            /// </summary>
            public bool NoImageVisibity { get; set; }
            public bool ImageVisibity { get; set; }
            public string EligibleAmount { get; set; }
            public string ClaimAmount { get; set; }
            public string AttachFileExt { get; set; }
            public string PdfAttachMent { get; set; }
        }

        public class RootObjectTravelExpense
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public string GrandTotal { get; set; }
            /// <summary>
            /// Accessors written set-then-get; the order has no effect.
            /// </summary>
            public List<SbTravelExpenseList> SbTravelExpenseList { set; get; }
        }

        #endregion

        #region LoadgingExpenseList
        // TravelLodgingExpense
        public class SbTravelLoadgingExpenseList
        {
            /// <summary>
            /// Uses AttachmentLink and AttachmentFileName, spelled differently from the
            /// AttachementLink members of the other expense rows, so shared code cannot read one
            /// name across all of them.
            /// </summary>
            public string ApproveAmount { get; set; }
            public string AttachmentLink { get; set; }
            public string AttachmentFileName { get; set; }
            public string CityID { get; set; }
            public string CityName { get; set; }
            public string Delete { get; set; }
            public string Details { get; set; }
            public string EligibleAmount { get; set; }
            public string ExpenseAmount { get; set; }
            public string ExpenseDate { get; set; }
            public string ExpenseFromDate { get; set; }
            public string ExpenseToDate { get; set; }
            /// <summary>
            /// The row id is named TravelLoadgingExpenseID, while the post body TravelLodging uses
            /// PTravelLoadgingExpenseID.
            /// </summary>
            public string TravelLoadgingExpenseID { get; set; }
            public string Warning { get; set; }
            public string Listtype { get; set; }
            public bool Visibility { get; set; }
            public Color HeaderColor { get; set; }
            public bool BtnVisibility { get; set; }
            public bool NoImageVisibity { get; set; }
            public bool ImageVisibity { get; set; }
            public string ClaimAmount { get; set; }
            public string AttachmentFileExt { get; set; }
            public string PdfAttachMent { get; set; }
        }

        public class RootObjectTravelLoadging
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// GrandTotal is a string beside the list; nothing here sums the rows into it.
            /// </summary>
            public string GrandTotal { get; set; }
            public List<SbTravelLoadgingExpenseList> SbTravelLoadgingExpenseList { get; set; }
        }
        #endregion

        #region SbTravelMealExpenseList
        //LoadTravelMealsExpense
        public class SbTravelMealExpenseList
        {
            /// <summary>
            /// Meal rows use AttachementFileName and AttachementLink, like the mode rows.
            /// </summary>
            public string ApproveAmount { get; set; }
            public string AttachementFileName { get; set; }
            public string AttachementLink { get; set; }
            public string CityID { get; set; }
            public string CityName { get; set; }
            public string EligibleAmount { get; set; }
            public string ExpenseAmount { get; set; }
            public string ExpenseDate { get; set; }
            public string ExpenseType { get; set; }
            public string TravelMealExpenseID { get; set; }
            public string Warning { get; set; }
            public string Details { get; set; }
            /// <summary>
            /// withBill is lower-case and a string, not a bool.
            /// </summary>
            public string withBill { get; set; }
            public string Listtype { get; set; }
            public bool Visibility { get; set; }
            public Color HeaderColor { get; set; }
            public bool BtnVisibility { get; set; }
            public bool NoImageVisibity { get; set; }
            public bool ImageVisibity { get; set; }
            public string ClaimAmount { get; set; }
            public string AttachementFileExt { get; set; }
            public string PdfAttachMent { get; set; }
        }

        public class RootObjectTravelMeal
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for meal rows, with a string GrandTotal.
            /// </summary>
            public string GrandTotal { get; set; }
            public List<SbTravelMealExpenseList> SbTravelMealExpenseList { get; set; }
        }

        #endregion

        #region SbTravelOtherExpenseList
        //LoadTravelOtherExpense
        public class SbTravelOtherExpenseList
        {
            /// <summary>
            /// ApprovedAmount here, versus ApproveAmount on the mode, lodging and meal rows.
            /// </summary>
            public string ApprovedAmount { get; set; }
            public string AttachementFileName { get; set; }
            public string AttachementLink { get; set; }
            public string Details { get; set; }
            /// <summary>
            /// Distance is a string; parse it before multiplying by any rate, e.g.
            /// double.Parse("12.5") * 8 gives 100.
            /// </summary>
            public string Distance { get; set; }
            public string EligibleAmount { get; set; }
            public string ExpenseAmount { get; set; }
            public string ExpenseDate { get; set; }
            public string VehicleTypeID { get; set; }
            public string TravelOtherlExpenseID { get; set; }
            public string Warning { get; set; }
            public string Listtype { get; set; }
            public bool Visibility { get; set; }
            public Color HeaderColor { get; set; }
            public bool BtnVisibility { get; set; }
            public string ClaimAmount { get; set; }
            public bool NoImageVisibity { get; set; }
            public bool ImageVisibity { get; set; }
            public string AttachementFileExt { get; set; }
            public string PdfAttachMent { get; set; }
        }
        /// <summary>
        /// The envelope for SbTravelOtherExpenseList rows.
        /// </summary>
        public class RootObjectPersonalConvayance
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public string GrandTotal { get; set; }
            public List<SbTravelOtherExpenseList> SbTravelOtherExpenseList { get; set; }
        }
        #endregion

        #region TravelOther
        //LoadTravelTourExpense
        public class SbTravelTourExpenseLst
        {
            /// <summary>
            /// Another travel expense row that uses ApprovedAmount; it has a Warning member,
            /// declared last.
            /// </summary>
            public string ApprovedAmount { get; set; }
            public string AttachementFileName { get; set; }
            public string AttachementLink { get; set; }
            public string Details { get; set; }
            public string ExpenseAmount { get; set; }
            public string ExpenseDate { get; set; }
            public string OtherTypeID { get; set; }
            public string Listtype { get; set; }
            public bool Visibility { get; set; }
            public string TourOtherlExpenseID { get; set; }
            public Color HeaderColor { get; set; }
            public string EligibleAmount { get; set; }
            public string ClaimAmount { get; set; }
            public bool BtnVisibility { get; set; }
            public bool NoImageVisibity { get; set; }
            public bool ImageVisibity { get; set; }
            public string AttachementFileExt { get; set; }
            public string PdfAttachMent { get; set; }
            public string Warning { get; set; }
        }

        /// <summary>
        /// The envelope for SbTravelTourExpenseLst rows, with a string GrandTotal.
        /// </summary>
        public class RootObjectTravelOther
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public string GrandTotal { get; set; }
            public List<SbTravelTourExpenseLst> SbTravelTourExpenseLst { get; set; }
        }




        #endregion

        #region Delete Message

        /// <summary>
        /// A Flag-and-Message-only result.
        /// </summary>
        public class RootObjectDeleteMsg
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
        }
        #endregion

        #region City 
        /// <summary>
        /// A Text/Value pair for cities.
        /// </summary>
        public class ListTravelCity
        {
            public string Text { get; set; }
            public string Value { get; set; }
        }

        public class RootObjectTravelCity
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// Holds LstListComboData items, not ListTravelCity, so its rows are interchangeable
            /// with those of RootObjectLeaveType.
            /// </summary>
            public List<LstListComboData> lstListComboData { get; set; }
        }
        #endregion
        #region LoadApp
        /// <summary>
        /// All members are strings; FromDate and ToDate need parsing for range checks.
        /// </summary>
        public class LstListAppData
        {
            public string AppNo { get; set; }
            public string CityName { get; set; }
            public string FromDate { get; set; }
            public string ToDate { get; set; }
            public string TravelType { get; set; }
        }

        public class RootObject_LstListAppData
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The envelope for LstListAppData rows.
            /// </summary>
            public List<LstListAppData> lstListAppData { get; set; }
        }
        #endregion

        #region ExpenseStatement_Pdf

        /// <summary>
        /// The same three members as RootObject_Payslip.
        /// </summary>
        public class RootObject_ExpenseStatementpdf
        {
            public string AttachementLink { get; set; }
            public bool Flag { get; set; }
            public string Message { get; set; }
        }
        #endregion

        //Expense Summary
        #region Expense Summary
        public class ExpenseLst
        {
            /// <summary>
            /// Amounts and date are strings; nothing here totals them.
            /// </summary>
            public string ApproveAmount { get; set; }
            public string EligibleAmount { get; set; }
            public string ExpenseAmount { get; set; }
            public string ExpenseDate { get; set; }
        }

        /// <summary>
        /// The Total* members are strings held beside the ExpenseLst rows; nothing in this class
        /// sums the rows, so the totals and rows can disagree. DetailVisibility defaults to false.
        /// </summary>
        public class ExpenseSummaryLst
        {
            public List<ExpenseLst> ExpenseLst { get; set; }
            public string Title { get; set; }
            public string TotalApproveAmount { get; set; }
            public string TotalEligibleAmount { get; set; }
            public string TotalExpenseAmount { get; set; }
            public bool DetailVisibility { get; set; }
        }

        /// <summary>
        /// Three levels: envelope, summary groups, expense rows. Each list may be null on its own,
        /// so check each level before enumerating.
        /// </summary>
        public class RootExpenseSummary
        {
            public List<ExpenseSummaryLst> ExpenseSummaryLst { get; set; }
            public bool Flag { get; set; }
            public string GrandTotal { get; set; }
            public string Message { get; set; }

            public string AppNo { get; set; }
            public string FromDate { get; set; }
            public string ToDate { get; set; }
        }
        #endregion

        //post travel
        #region Post TravelForm
        public class TravelPostClass
        {
            /// <summary>
            /// A request body made only of strings, including IsAutoApproved and AppStatus, so
            /// those values must be sent as text.
            /// </summary>
            public string TravelAppDate { get; set; }
            public string EmpCd { get; set; }
            public string TravelTypeId { get; set; }
            public string TravelPurposeId { get; set; }
            public string FromDate { get; set; }
            public string ToDate { get; set; }
            public string CountryId { get; set; }

            public string StateId { get; set; }
            public string CityId { get; set; }
            public string Address { get; set; }
            public string IsAutoApproved { get; set; }
            public string CurrencyCode { get; set; }
            public string Remarks { get; set; }
            public string TravelAppID { get; set; }
            public string AppStatus { get; set; }
        }

        /// <summary>
        /// Both members are static, so there is a single shared pair for the whole process and
        /// instances of this class carry nothing. The last assignment wins for every reader, and
        /// nothing here orders concurrent writes.
        /// </summary>
        public class SelectedAppNo
        {
            public static string FromAppNo { get; set; }
            public static string ToAppNo { get; set; }
        }
        /// <summary>
        /// A two-string request body; TravelApplicationID matches the same-named member of the
        /// expense post bodies.
        /// </summary>
        public class ExpenseId
        {
            public string EmpCd { get; set; }
            public string TravelApplicationID { get; set; }
        }
        #endregion

        #region Post Mode/Travel 
        public class PostTravelMode
        {
            /// <summary>
            /// OperationFlag and PTravelModeExpenseID sit beside the expense data; the mode row's
            /// matching id is TravelModeExpenseID.
            /// </summary>
            public string OperationFlag { get; set; }
            public string PTravelModeExpenseID { get; set; }
            public string TravelApplicationID { get; set; }
            public string TravelExpenseApplicationID { get; set; }
            public string ExpenseDate { get; set; }
            public string Emp_Grade { get; set; }
            public string AppDt { get; set; }
            public string AppFromDate { get; set; }
            public string AppToDate { get; set; }
            public string TravelTypeId { get; set; }
            public string TravelClassID { get; set; }
            public string TicketAmount { get; set; }
            public string Remarks { get; set; }
            public string AttachFileName { get; set; }
            /// <summary>
            /// File content carried as a string, so the bytes must be turned into text before
            /// assignment. HasAttachmentFile is likewise a string, not a bool.
            /// </summary>
            public string AttachmentFileBytes { get; set; }
            public string HasAttachmentFile { get; set; }
            public string AttachFileExt { get; set; }
            /// <summary>
            /// NoOfDays is an int and GradeAmount a decimal, the only non-string members. A decimal
            /// adds base-10 amounts exactly: 0.1m + 0.2m equals 0.3m.
            /// </summary>
            public int NoOfDays { get; set; }
            public decimal GradeAmount { get; set; }
        }
        #endregion

        #region post Travel Lodging
        public class TravelLodging
        {
            /// <summary>
            /// The lodging post body; LodgingDays is a string, unlike the int NoOfDays on
            /// PostTravelMode.
            /// </summary>
            public string OperationFlag { get; set; }
            public string PTravelLoadgingExpenseID { get; set; }
            public string TravelApplicationID { get; set; }
            public string TravelExpenseApplicationID { get; set; }
            public string ExpenseDate { get; set; }
            public string Emp_Grade { get; set; }
            public string AppDt { get; set; }
            public string AppFromDate { get; set; }
            public string AppToDate { get; set; }
            /// <summary>
            /// The lodging date range is two strings separate from AppFromDate and AppToDate;
            /// nothing here checks that one lies within the other.
            /// </summary>
            public string LodgingExpenseFromDate { get; set; }
            public string LodgingExpenseToDate { get; set; }
            public string LodgingDays { get; set; }
            public string AttachFileExt { get; set; }
            public string LodgingCityID { get; set; }
            public string LodgingAmount { get; set; }
            public string LodgingDetails { get; set; }
            public string AttachFileName { get; set; }
            public string AttachmentFileBytes { get; set; }
            public string HasAttachmentFile { get; set; }
        }
        #endregion

        #region Post Travel Meal
        public class TravelMeals
        {
            /// <summary>
            /// Uses AppFromDt, where PostTravelMode and TravelLodging use AppFromDate, so shared
            /// code cannot assume a single name.
            /// </summary>
            public string OperationFlag { get; set; }
            public string PTravelMealExpenseID { get; set; }
            public string TravelApplicationID { get; set; }
            public string TravelExpenseApplicationID { get; set; }
            public string ExpenseDate { get; set; }
            public string Emp_Grade { get; set; }
            public string AppDt { get; set; }
            public string AppFromDt { get; set; }
            public string AppToDate { get; set; }
            public string MealCityID { get; set; }
            /// <summary>
            /// drpMealsWithBill and drpMealsExpenseType are strings, matching the string withBill
            /// and ExpenseType on SbTravelMealExpenseList.
            /// </summary>
            public string drpMealsWithBill { get; set; }
            public string drpMealsExpenseType { get; set; }
            public string MealsAmount { get; set; }
            public string MealDetails { get; set; }
            public string AttachFileName { get; set; }
            public string AttachFileExt { get; set; }
            public string AttachmentFileBytes { get; set; }
            public string HasAttachmentFile { get; set; }
        }
        #endregion

        #region Post Travel Other

        public class TravelOther
        {
            /// <summary>
            /// Has no Emp_Grade, AppDt or application date range, unlike the mode, lodging and meal
            /// bodies.
            /// </summary>
            public string OperationFlag { get; set; }
            public string PTourOtherExpenseID { get; set; }
            public string TravelApplicationID { get; set; }
            public string TravelExpenseApplicationID { get; set; }
            public string ExpenseDate { get; set; }
            public string TourOtherId { get; set; }
            public string TourOtherExpenseAmount { get; set; }
            public string TourOtherDetails { get; set; }
            public string AttachFileName { get; set; }
            public string AttachFileExt { get; set; }
            public string AttachmentFileBytes { get; set; }
            public string HasAttachmentFile { get; set; }
        }
        #endregion

        #region Post Personal Conveyance

        public class PersonalConveyance
        {
            /// <summary>
            /// The personal conveyance body; drpVehicleType and VehicleDistance are strings, like
            /// VehicleTypeID and Distance on SbTravelOtherExpenseList.
            /// </summary>
            public string OperationFlag { get; set; }
            public string PTravelPersonalExpenseID { get; set; }
            public string TravelApplicationID { get; set; }
            public string TravelExpenseApplicationID { get; set; }
            public string ExpenseDate { get; set; }
            public string Emp_Grade { get; set; }
            public string drpVehicleType { get; set; }
            public string VehicleDistance { get; set; }
            public string OwnVehicleExpense { get; set; }
            public string PersonalConveyanceDetails { get; set; }
            public string AttachFileName { get; set; }
            public string AttachFileExt { get; set; }
            public string AttachmentFileBytes { get; set; }
            public string HasAttachmentFile { get; set; }
        }

        #endregion

        #region ForGeo
        /// <summary>
        /// A check-in/out row; Type is a string compared as text, and Latitude and Longitude
        /// default to (0, 0).
        /// </summary>
        public class LstODCheckIODtl
        {
            public string Branch_Cd { get; set; }
            public string DeviceId { get; set; }
            public string Emp_Cd { get; set; }
            public double Latitude { get; set; }
            public string Loc_Cd { get; set; }
            public double Longitude { get; set; }
            public string PlaceName { get; set; }
            public string Track_DateTime { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// The envelope for check rows, again with a string TotalCount kept apart from the list's
        /// Count.
        /// </summary>
        public class RootObjectLstODCheckIODtl
        {
            public bool Flag { get; set; }
            public List<LstODCheckIODtl> LstODCheckIODtl { get; set; }
            public string Message { get; set; }
            public string TotalCount { get; set; }
        }
        /// <summary>
        /// Has the same members as LstODCheckIODtl minus Branch_Cd, Loc_Cd and Track_DateTime, so a
        /// row copies into it directly.
        /// </summary>
        public class Post_checkiodata
        {
            public string Emp_Cd { get; set; }
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public string PlaceName { get; set; }
            public string DeviceId { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// PostedDateTime is text; parse it before comparing with Track_DateTime values.
        /// </summary>
        public class Postcheckioresponse
        {
            public bool Flag { get; set; }
            public string Message { get; set; }
            public string PostedDateTime { get; set; }
        }

        #endregion

        #region POST

        /// <summary>
        /// A request body of strings; NoofCOff and TotalOTHrs must be formatted as text before
        /// assignment.
        /// </summary>
        public class COffApplicationFormClass
        {
            public string AppDt { get; set; }

            public string EmpCd { get; set; }
            public string FromDt { get; set; }
            public string NoofCOff { get; set; }
            public string Reason { get; set; }
            public string TotalOTHrs { get; set; }
        }

        /// <summary>
        /// FromSession and ToSession are strings, and NoOfLeave is text, e.g. "1.5"; nothing here
        /// checks it against FromDt and ToDt.
        /// </summary>
        public class LeaveApplicationFormClass
        {
            public string EmpCd { get; set; }
            public string LeaveCd { get; set; }
            public string AppDt { get; set; }
            public string FromDt { get; set; }
            public string ToDt { get; set; }
            public string FromSession { get; set; }
            public string ToSession { get; set; }
            public string NoOfLeave { get; set; }
            public string Reason { get; set; }
            public string ContactDtl { get; set; }
        }

        /// <summary>
        /// The reason member is ReasonTxt here, unlike Reason on the other forms.
        /// </summary>
        public class ODApplicationFormClass
        {
            public string AppDt { get; set; }
            public string EmpCd { get; set; }
            public string AppFromDt { get; set; }
            public string AppToDt { get; set; }
            public string PlaceNm { get; set; }
            public string NoOfDays { get; set; }
            public string ReasonTxt { get; set; }
            public string FromSession { get; set; }
            public string ToSession { get; set; }
        }

        /// <summary>
        /// InOutTime is a string here but object on NotcDtl, so copying it there stores a string.
        /// </summary>
        public class MissPunchApplicationFormClass
        {
            public string AppDt { get; set; }
            public string EmpCd { get; set; }
            public string AttnDt { get; set; }
            public string AppFor { get; set; }
            public string InOutTime { get; set; }
            public string Reason { get; set; }
        }



        /// <summary>
        /// A menu entry. Icon is an ImageSource, which is abstract and is usually created through
        /// its static factories, e.g. ImageSource.FromFile.
        /// </summary>
        public class MenuItem
        {
            public ImageSource Icon { get; set; }
            public string Title { get; set; }

            public string Tap { get; set; }

            /// <summary>
            /// A double, not a bool, so any value can be stored. Equality on doubles is exact, so
            /// compare it against the same literal that was assigned.
            /// </summary>
            public double IsSelected { get; set; }

            /// <summary>
            /// Written as System.Type; it names the same type as ApplicationList.PageURL.
            /// </summary>
            public System.Type TargetType { get; set; }

            /// <summary>
            /// An int here, but a double in SbEventLst, so fractional sizes are truncated when
            /// copied in with a cast.
            /// </summary>
            public int TitleFontSize { get; set; }
        }

        /// <summary>
        /// Holds only MenuItem's Title and TargetType, so a MenuItem copies into it directly.
        /// </summary>
        public class BindTitleType
        {
            public string Title { get; set; }
            public System.Type TargetType { get; set; }
        }

        /// <summary>
        /// Three fixed image/title slots rather than a list, so groups of more than three need more
        /// objects.
        /// </summary>
        public class ApplicationData
        {
            public string FirstImageName { get; set; }
            public string SecondImageName { get; set; }
            public string ThirdImageName { get; set; }

            public string FirstTitle { get; set; }
            public string SecondTitle { get; set; }
            public string ThirdTitle { get; set; }
        }

        #endregion

        #region OpinionPollPost

        /// <summary>
        /// QuestionID matches OpinionPoolLst.QuestionID by name and type; SelectedOption is free
        /// text, not checked against Option1 to Option5.
        /// </summary>
        public class OpinionPollFormClass
        {
            public string EmployeeCode { get; set; }
            public string QuestionID { get; set; }
            public string SelectedOption { get; set; }
        }

        #endregion

        #region BookResource

        /// <summary>
        /// A booking request of strings only. ResourceReasonId is a string here, while
        /// SbOnSelectResourceName.ResourceReasonID is an object, so a value copied across may need
        /// ToString.
        /// </summary>
        public class BookResource
        {
            public string EmpCd { get; set; }
            public string ResourceId { get; set; }
            public string ApplicationDt { get; set; }
            public string RequestDate { get; set; }
            public string InFromTime { get; set; }
            public string InToDate { get; set; }
            public string InToTime { get; set; }
            public string Remarks { get; set; }
            public string Purpose { get; set; }

            /// <summary>
            /// The visitor members beside the booking members are separate strings; nothing here
            /// requires them to be filled for any particular reason.
            /// </summary>
            public string ResourceReasonId { get; set; }
            public string EstimatedCost { get; set; }
            public string OtherInformation { get; set; }
            public string VisitorName { get; set; }
            public string Address { get; set; }
            public string ArrivedDate { get; set; }
            public string ArrivedTime { get; set; }
            public string LeavedDate { get; set; }
            public string LeaveTime { get; set; }
            public string ContactNo { get; set; }
            public string Reason { get; set; }
        }

        #endregion




    }
}

namespace HRMS.Enum
{
    // How a calendar change was asked for (DateTimeEventArgs.ActionType).
    public enum ActionType
    {
        /// <summary>
        /// The only member, so its value is 0 and a freshly constructed DateTimeEventArgs already
        /// reports Command.
        /// </summary>
        Command
    }
}
