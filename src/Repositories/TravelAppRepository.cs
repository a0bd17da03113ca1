/*
 * Caches travel application headers from the service layer's SbTravelApplication in the local
 * TravelAppList SQLite table. The constructor opens the connection, and CreateTable must run
 * before the other calls. Insert writes or replaces one application, GetData returns every stored
 * application, and DeleteAllData clears them all. Failures in Insert, GetData and DeleteAllData
 * are shown through HelperToast.LongMessage instead of being thrown.
 */
using System;
using System.Collections.Generic;
using SQLite.Net;
using SQLite.Net.Interop;
using Xamarin.Forms;
using HRMS.TableAttributes;
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;
namespace HRMS
{
    public class TravelAppRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public string StatusMessage { get; set; }
        public int totalCountData { get; set; }
        byte[] pic;
        /// <summary>
        /// If the connection cannot be opened, the exception is discarded and dbConn stays null for
        /// all later calls.
        /// </summary>
        public TravelAppRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            try
            {
                if (dbConn == null)
                {
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }

            }
            catch (Exception)
            {
            }
        }
        public void CreateTable()
        {
            dbConn.CreateTable<TravelAppList>();
        }

        public void DropTable()
        {
            dbConn.DropTable<TravelAppList>();

        }

        public void Insert(SbTravelApplication TravelApplication)
        {
            if (TravelApplication != null)
            {
                // Eleven columns and eleven placeholders, bound in the order of the arguments
                // below. With OR REPLACE, a row that collides with an existing unique or primary
                // key overwrites it.
                string strInsert = "INSERT or REPLACE INTO TravelAppList (ApplicationID,BudgetAmount,City,Country,State,EmpCd,EmpNm,EmpGrade,TravelFromDate,TravelToDate,TravelType) VALUES(?,?,?,?,?,?,?,?,?,?,?)";

                try
                {
                    dbConn.Query<TravelAppList>(strInsert,
                        Text(TravelApplication.ApplicationID), Text(TravelApplication.BudgetAmount), Text(TravelApplication.City),
                        Text(TravelApplication.Country), Text(TravelApplication.State), Text(TravelApplication.EmpCd),
                        Text(TravelApplication.EmpNm), Text(TravelApplication.EmpGrade), Text(TravelApplication.TravelFromDate),
                        Text(TravelApplication.TravelToDate), Text(TravelApplication.TravelType));
                }
                catch (Exception ex)
                {
                    HelperToast.LongMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Unfiltered: returns every cached application sorted by ApplicationID descending, or null
        /// if the query throws.
        /// </summary>
        public List<TravelAppList> GetData()
        {
            try
            {
                string query = "SELECT * FROM TravelAppList ORDER BY ApplicationID DESC";
                return dbConn.Query<TravelAppList>(query);
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
                return null;
            }
        }

        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<TravelAppList>();
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
        }

        /// <summary>
        /// Turns each value into a string, and null values are bound as an empty string.
        /// </summary>
        static string Text(object value)
        {
            return value == null ? "" : value.ToString();
        }
    }
}
