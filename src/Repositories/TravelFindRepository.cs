/*
 * Gives access to the local TravelFindList SQLite table through a connection opened in the
 * constructor. CreateTable and DropTable manage the table, GetData lists every row by
 * ApplicationID descending, and DeleteAllData empties it. Errors in GetData and DeleteAllData are
 * shown through HelperToast.LongMessage instead of being thrown.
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
    public class TravelFindRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public string StatusMessage { get; set; }
        public int totalCountData { get; set; }
        byte[] pic;
        /// <summary>
        /// If opening the connection throws, the exception is swallowed and dbConn is left null.
        /// </summary>
        public TravelFindRepository(ISQLitePlatform sqlitePlatform, string dbPath)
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
            dbConn.CreateTable<TravelFindList>();
        }

        public void DropTable()
        {
            dbConn.DropTable<TravelFindList>();

        }

        public void Insert(SbFindMode TravelFind)
        {
        }

        public List<TravelFindList> GetData()
        {
            try
            {
                string query = "SELECT * FROM TravelFindList ORDER BY ApplicationID DESC";
                // Returns rows for all applications together, and returns null rather than a list
                // when the query throws.
                return dbConn.Query<TravelFindList>(query);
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
                dbConn.DeleteAll<TravelFindList>();
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
        }
    }
}
