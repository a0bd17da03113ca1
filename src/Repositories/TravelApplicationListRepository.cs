/*
 * Keeps travel-application rows in a local SQLite table through SQLite.Net, copying each
 * SbFindMode into a TravelFindModeForApplicationList row. The constructor opens one connection,
 * and every method shares it. The table must exist, via CreateTable, before Save, Update or the
 * reads run. Save and Update map the same fields, GetData returns every row, and GetFilterData
 * builds a parameterised query that narrows rows by application date range and application number.
 */
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using SQLite.Net;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace HRMS
{
    public class TravelApplicationListRepository
    {
        /// <summary>
        /// Single connection opened in the constructor and used by every method below.
        /// </summary>
        SQLite.Net.SQLiteConnection dbConn;
        ISQLitePlatform pf;

        string dbpath;
        public TravelApplicationListRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            try
            {
                if (dbConn == null)
                {
                    dbConn = new SQLite.Net.SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// SQLite.Net creates the table from the attributes on TravelFindModeForApplicationList,
        /// and an existing table is kept.
        /// </summary>
        public void CreateTable()
        {
            dbConn.CreateTable<TravelFindModeForApplicationList>();
        }
        /// <summary>
        /// After the drop, every read or write fails until CreateTable runs again.
        /// </summary>
        public void DropTable()
        {
            dbConn.DropTable<TravelFindModeForApplicationList>();
        }
        /// <summary>
        /// A null argument is ignored. Each call inserts a new row, so saving the same object twice
        /// gives two rows unless a key constraint on the table rejects the second.
        /// </summary>
        public void Save(SbFindMode objSbFindMode)
        {
            try
            {
                if (objSbFindMode != null)
                {
                    dbConn.Insert(new TravelFindModeForApplicationList()
                    {
                        Address = objSbFindMode.Address,
                        ApplicationID = objSbFindMode.ApplicationID,
                        ApprovalStatus = objSbFindMode.ApprovalStatus,
                        BudgetAmount = objSbFindMode.BudgetAmount,
                        City = objSbFindMode.City,
                        CityId = objSbFindMode.CityId,
                        Country = objSbFindMode.Country,
                        CountryID = objSbFindMode.CountryID,
                        CurrencyCode = objSbFindMode.CurrencyCode,
                        EmpGrade = objSbFindMode.EmpGrade,
                        Emp_Cd = objSbFindMode.Emp_Cd,
                        Emp_Nm = objSbFindMode.Emp_Nm,
                        GrandTotal = objSbFindMode.GrandTotal,
                        Last_Update = objSbFindMode.Last_Update,
                        Remarks = objSbFindMode.Remarks,
                        State = objSbFindMode.State,
                        StateId = objSbFindMode.StateId,
                        TravelAppDate = objSbFindMode.TravelAppDate,
                        TravelAppId = objSbFindMode.TravelAppId,
                        TravelExpenseApplicationID = objSbFindMode.TravelExpenseApplicationID,
                        TravelFromDate = objSbFindMode.TravelFromDate,
                        TravelPurpose = objSbFindMode.TravelPurpose,
                        TravelPurposeId = objSbFindMode.TravelPurposeId,
                        TravelToDate = objSbFindMode.TravelToDate,
                        TravelTypeId = objSbFindMode.TravelTypeId,
                        TravelTypeNm = objSbFindMode.TravelTypeNm

                    });
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// SQLite.Net matches the row by the primary key copied into the new object, so that key
        /// must already be set on objSbFindMode. Unlike Save, an exception here reaches the caller.
        /// </summary>
        public void Update(SbFindMode objSbFindMode)
        {
            if (objSbFindMode != null)
            {
                dbConn.Update(new TravelFindModeForApplicationList()
                {
                    Address = objSbFindMode.Address,
                    ApplicationID = objSbFindMode.ApplicationID,
                    ApprovalStatus = objSbFindMode.ApprovalStatus,
                    BudgetAmount = objSbFindMode.BudgetAmount,
                    City = objSbFindMode.City,
                    CityId = objSbFindMode.CityId,
                    Country = objSbFindMode.Country,
                    CountryID = objSbFindMode.CountryID,
                    CurrencyCode = objSbFindMode.CurrencyCode,
                    EmpGrade = objSbFindMode.EmpGrade,
                    Emp_Cd = objSbFindMode.Emp_Cd,
                    Emp_Nm = objSbFindMode.Emp_Nm,
                    GrandTotal = objSbFindMode.GrandTotal,
                    Last_Update = objSbFindMode.Last_Update,
                    Remarks = objSbFindMode.Remarks,
                    State = objSbFindMode.State,
                    StateId = objSbFindMode.StateId,
                    TravelAppDate = objSbFindMode.TravelAppDate,
                    TravelAppId = objSbFindMode.TravelAppId,
                    TravelToDate = objSbFindMode.TravelToDate,
                    TravelTypeId = objSbFindMode.TravelTypeId,
                    TravelTypeNm = objSbFindMode.TravelTypeNm,
                    TravelPurpose = objSbFindMode.TravelPurpose,
                    TravelFromDate = objSbFindMode.TravelFromDate,
                    TravelPurposeId = objSbFindMode.TravelPurposeId,
                    TravelExpenseApplicationID = objSbFindMode.TravelExpenseApplicationID

                }
           );
            }

        }

        /// <summary>
        /// Reads the whole table into a list with no filtering or ordering.
        /// </summary>
        public List<TravelFindModeForApplicationList> GetData()
        {

            return dbConn.Table<TravelFindModeForApplicationList>().ToList();

        }
        /// <summary>
        /// Removes every row but keeps the table. A failure is shown to the user as a long toast
        /// instead of being thrown.
        /// </summary>
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<TravelFindModeForApplicationList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }

        public List<TravelFindModeForApplicationList> GetFilterData(string dt_from, string dt_to, string Appno)
        {
            string query = string.Empty;
            List<object> args = new List<object>();
            // The date and application-number filters are appended below only when at least one of
            // the three inputs is non-empty.
            query += "Select * from TravelFindModeForApplicationList ";
            if (!string.IsNullOrEmpty(dt_from) || !string.IsNullOrEmpty(dt_to) || !string.IsNullOrEmpty(Appno))
            {
                // This always-true clause lets each later filter begin with "And" whatever the
                // combination. Rows whose TravelAppDate is NULL still drop out, because NULL=NULL
                // is not true in SQL.
                query += " where TravelAppDate=TravelAppDate ";
            }
            if (!string.IsNullOrEmpty(dt_from) || !string.IsNullOrEmpty(dt_to))
            {
                // Rebuilds the stored text from day-first form into year-month-day, using 1-based
                // substr. For a value shaped dd/MM/yyyy, characters 7–10 give the year, 4–5 the
                // month and 1–2 the day. DATE then yields yyyy-MM-dd, which is compared as text
                // with the two bounds, so callers must pass the bounds in that same form.
                query = query + " And DATE(substr(TravelAppDate, 7, 4) || '-' || substr(TravelAppDate, 4, 2) || '-' || substr(TravelAppDate, 1, 2)) between ? and ? ";
                // A missing bound is sent as an empty string so that both placeholders always have
                // an argument.
                args.Add(dt_from ?? string.Empty);
                args.Add(dt_to ?? string.Empty);
            }
            if (!string.IsNullOrEmpty(Appno))
            {
                // This placeholder comes after the two date placeholders, matching the order in
                // which args is filled.
                query = query + " And ApplicationID=? ";
                args.Add(Appno);
            }

            return dbConn.Query<TravelFindModeForApplicationList>(query, args.ToArray()).ToList();
        }
    }
}
