/*
 * Stores the travel-mode expense lines (SbTravelExpenseList) of each travel application in the
 * local TravelModeList SQLite table. After CreateTable, Insert writes one line under a given
 * application ID and GetData reads one application's lines. DeleteData or DeleteAllData remove one
 * line or all of them. Every argument is bound as a string through Text, and errors outside
 * CreateTable and DropTable are shown through HelperToast.LongMessage instead of being thrown.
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
    public class TravelModeRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public string StatusMessage { get; set; }
        public int totalCountData { get; set; }
        byte[] pic;
        /// <summary>
        /// The null check always passes on a new instance; if opening the connection throws, the
        /// exception is dropped and dbConn stays null.
        /// </summary>
        public TravelModeRepository(ISQLitePlatform sqlitePlatform, string dbPath)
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
            dbConn.CreateTable<TravelModeList>();
        }

        public void DropTable()
        {
            dbConn.DropTable<TravelModeList>();

        }

        public void Insert(SbTravelExpenseList TravelMode, string AppID)
        {
            if (TravelMode != null)
            {
                int btnStatus=0, status=0;
                // Both flags are stored as 1 or 0, and anything but true maps to 0. For example,
                // Visibility true and BtnVisibility false bind "1" and then "0" as the final two
                // values.
                if (TravelMode.BtnVisibility == true)
                {
                    btnStatus = 1;
                }
                else
                {
                    btnStatus = 0;
                }

                if (TravelMode.Visibility == true)
                {
                    status = 1;
                }
                else
                {
                    status = 0;
                }

                // The thirteen columns and thirteen placeholders must match the argument order
                // below. OR REPLACE overwrites an existing row that collides with a unique or
                // primary key.
                string strInsert = "INSERT or REPLACE INTO TravelModeList (TravelModeExpenseID,ApplicationID,Amount,ApproveAmount,Details,ExpenseDate,TicketNo,TravelClass,TravelMode,Warning,Listtype,Visibility,BtnVisibility) VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?)";

                try
                {
                    // Query executes this non-select statement, and its returned list is ignored.
                    dbConn.Query<TravelModeList>(strInsert,
                        Text(TravelMode.TravelModeExpenseID), Text(AppID), Text(TravelMode.Amount),
                        Text(TravelMode.ApproveAmount), Text(TravelMode.Details), Text(TravelMode.ExpenseDate),
                        Text(TravelMode.TicketNo), Text(TravelMode.TravelClass), Text(TravelMode.TravelMode),
                        Text(TravelMode.Warning), Text(TravelMode.Listtype), Text(status), Text(btnStatus));
                }
                catch (Exception ex)
                {
                    HelperToast.LongMessage(ex.Message);
                }
            }
        }

        public List<TravelModeList> GetData(string AppID)
        {
            try
            {
                string query = "SELECT * FROM TravelModeList WHERE ApplicationID=? ORDER BY TravelModeExpenseID DESC";
                // Returns only this application's lines, highest TravelModeExpenseID first; if the
                // query throws, it returns null instead of an empty list.
                return dbConn.Query<TravelModeList>(query, Text(AppID));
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
                dbConn.DeleteAll<TravelModeList>();
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
        }

        public void DeleteData(string expenseId)
        {
            try
            {
                
                // Deletes by expense ID only, so it matches across all applications.
                dbConn.Query<TravelModeList>("DELETE FROM TravelModeList WHERE TravelModeExpenseID=?", Text(expenseId));
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }

        }

        /// <summary>
        /// Null becomes an empty string when bound.
        /// </summary>
        static string Text(object value)
        {
            return value == null ? "" : value.ToString();
        }
    }
}
