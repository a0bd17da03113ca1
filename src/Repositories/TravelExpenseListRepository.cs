/*
 * Keeps a local SQLite table of TravelFindMode rows that mirrors SbFindMode records, so travel
 * applications can be listed and filtered offline. The constructor opens one connection that every
 * other method shares, so CreateTable must run before Save, Update or the queries touch the table.
 * Save and Update copy each field of an SbFindMode into a new TravelFindMode row. GetData returns
 * every row, DeleteAllData clears the table, and GetFilterData builds a parameterised SELECT from
 * whichever filters are non-empty.
 */
using System;
using System.Collections.Generic;
using SQLite.Net;
using SQLite.Net.Interop;
using Xamarin.Forms;
using HRMS.TableAttributes;
using HRMS.Controls;
using SQLite.Net.Attributes;
using System.Linq;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HRMS
{
    public class TravelExpenseListRepository
    {
        private SQLite.Net.SQLiteConnection dbConn;
        private ISQLitePlatform pf;
        private string dbpath;
        private byte[] pic;

        public string StatusMessage { get; set; }

        public int totalCountData { get; set; }

        /// <summary>
        /// Keeps the platform and path, then opens the connection. If opening throws, the exception
        /// is swallowed and dbConn stays null, so every later call on this instance fails with a
        /// NullReferenceException.
        /// </summary>
        public TravelExpenseListRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
			pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                // Get a connection to the SQLite database
                if (dbConn == null)
                {
                    // dbPath: is the complete path to your database file (where you want to store it). See the platform-specific project for information on how to create it.
                    dbConn = new SQLite.Net.SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception)
            {
            }
		}

        public void CreateTable()
        {
			dbConn.CreateTable<TravelFindMode>();
        }

        public void DropTable()
        {
			dbConn.DropTable<TravelFindMode>();
        }
        /// <summary>
        /// Inserts a new row built from the given record. A null record is skipped, and any insert
        /// error, such as a duplicate key, is swallowed without a message.
        /// </summary>
        public void Save(SbFindMode objSbFindMode)
        {
			try
			{
                if (objSbFindMode != null)
                {
					int saveResult = dbConn.Insert(new TravelFindMode()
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
						TravelTypeNm = objSbFindMode.TravelTypeNm,
						EditImgVisibility = objSbFindMode.EditImgVisibility,
						SummaryImgVisibility = objSbFindMode.SummaryImgVisibility
					});
                }
            }
			catch (Exception)
			{
				;
			}
        }
        /// <summary>
        /// Copies the same fields as Save into a new object and passes it to SQLite.Net's Update,
        /// which finds the row to change by the object's primary key. Unlike Save, errors here are
        /// not caught and reach the caller.
        /// </summary>
        public void Update(SbFindMode objSbFindMode)
        {
            if (objSbFindMode != null)
            {
                dbConn.Update(new TravelFindMode()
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
					TravelToDate= objSbFindMode.TravelToDate,
                    TravelTypeId= objSbFindMode.TravelTypeId,
                    TravelTypeNm= objSbFindMode.TravelTypeNm,
                    TravelPurpose = objSbFindMode.TravelPurpose,
					TravelFromDate = objSbFindMode.TravelFromDate,
					TravelPurposeId = objSbFindMode.TravelPurposeId,
					TravelExpenseApplicationID = objSbFindMode.TravelExpenseApplicationID,
					TravelAppId = objSbFindMode.TravelAppId,
					EditImgVisibility = objSbFindMode.EditImgVisibility,
					SummaryImgVisibility = objSbFindMode.SummaryImgVisibility
                });
            }
        }

		public List<TravelFindMode> GetData()
		{
			
			return dbConn.Table<TravelFindMode>().ToList();
		}
		/// <summary>
		/// Removes every row but keeps the table. A failure is shown to the user as a long toast
		/// and is not rethrown.
		/// </summary>
		public void DeleteAllData()
		{
			try
			{
				dbConn.DeleteAll<TravelFindMode>();
			}
			catch (Exception ex)
			{
				HelperToast.LongMessage(ex.Message);
			}
		}
		/// <summary>
		/// Empty or null arguments impose no condition, so with every argument empty the plain
		/// SELECT returns all rows. Values go in as ? parameters in the same order as their
		/// placeholders.
		/// </summary>
		public List<TravelFindMode> GetFilterData(string dt_from, string dt_to, string appno, string type, string status)
		{
			string query = string.Empty;
			List<object> args = new List<object>();
			query = "Select * from TravelFindMode ";
            // The always-true condition lets each later filter start with "And". It also drops
            // rows whose TravelAppDate is NULL whenever any filter is given.
            if (!string.IsNullOrEmpty(dt_from) || !string.IsNullOrEmpty(dt_to) || !string.IsNullOrEmpty(appno) || !string.IsNullOrEmpty(type) || !string.IsNullOrEmpty(status))
			{
				query += " where TravelAppDate=TravelAppDate ";
			}
            // An application number overrides everything else: the query returns at once, matching
            // ApplicationID only and ignoring the date, type and status filters.
            if (!string.IsNullOrEmpty(appno))
			{
				query += "And ApplicationID= ?";
				args.Add(appno);
				return dbConn.Query<TravelFindMode>(query, args.ToArray());
			}

			if(!string.IsNullOrEmpty(dt_from))
			{
				// Characters 7-10, 4-5 and 1-2 of TravelAppDate are read as year, month and day,
				// so the stored text is expected as dd?mm?yyyy. DATE turns that into yyyy-mm-dd,
				// and because SQLite compares it as text, dt_from and dt_to must also be
				// yyyy-mm-dd to compare correctly.
				query += " And DATE(substr(TravelAppDate, 7, 4) || '-' || substr(TravelAppDate, 4, 2) || '-' || substr(TravelAppDate, 1, 2)) >= ? ";
				args.Add(dt_from);
			}
			if(!string.IsNullOrEmpty(dt_to))
			{
				query += " And DATE(substr(TravelAppDate, 7, 4) || '-' || substr(TravelAppDate, 4, 2) || '-' || substr(TravelAppDate, 1, 2)) <= ? ";
				args.Add(dt_to);
			}
			if (!string.IsNullOrEmpty(type))
			{
				// "Y" keeps rows that have an expense application ID and "N" keeps rows with an
				// empty one. Any other value adds no condition, and rows with a NULL ID match
				// neither case.
				if (type == "Y")
				{
					query += " And TravelExpenseApplicationID <>''";
				}
				else if (type == "N")
				{
					query += " And TravelExpenseApplicationID=''";
				}
			}
			if (!string.IsNullOrEmpty(status))
			{
				query+=" And ApprovalStatus=? ";
				args.Add(status);
			}

			return dbConn.Query<TravelFindMode>(query, args.ToArray());
		}
    }
}
