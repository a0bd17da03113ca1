/*
 * Keeps a local SQLite copy of each travel application's personal conveyance expense lines in the
 * PersonalExpenseList table, using a connection opened in the constructor. CreateTable has to run
 * before Insert, GetData or the deletes have a table to work on. Insert turns a service-layer
 * SbTravelOtherExpenseList into a row filed under an application ID. GetData reads one
 * application's rows back, and DeleteData or DeleteAllData remove one row or all of them. Every
 * bound value goes through Text, and errors outside CreateTable and DropTable are shown through
 * HelperToast.LongMessage instead of being thrown.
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
    public class PersonalConvayanceExpenseRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public string StatusMessage { get; set; }
        public int totalCountData { get; set; }
        byte[] pic;
        /// <summary>
        /// The null check always passes on a new instance; if opening the connection throws, the
        /// exception is dropped and dbConn stays null for every later method.
        /// </summary>
        public PersonalConvayanceExpenseRepository(ISQLitePlatform sqlitePlatform, string dbPath)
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
            dbConn.CreateTable<PersonalExpenseList>();
        }

        public void DropTable()
        {
            dbConn.DropTable<PersonalExpenseList>();

        }

        public void Insert(SbTravelOtherExpenseList PersonalExpense, string AppID)
        {
            if (PersonalExpense != null)
            {
                int btnStatus = 0, status = 0;
                // The two flags are stored as 1 or 0, and anything but true gives 0. For example,
                // Visibility true with BtnVisibility false binds "1" and then "0" as the last two
                // values.
                if (PersonalExpense.BtnVisibility == true)
                {
                    btnStatus = 1;
                }
                else
                {
                    btnStatus = 0;
                }

                if (PersonalExpense.Visibility == true)
                {
                    status = 1;
                }
                else
                {
                    status = 0;
                }

                // The fourteen columns and fourteen placeholders must stay in the same order as
                // the arguments below. With OR REPLACE, a row that collides with an existing
                // unique or primary key replaces that row instead of failing.
                string strInsert = "INSERT or REPLACE INTO PersonalExpenseList (TravelOtherlExpenseID,ApplicationID,ApprovedAmount,AttachementLink,Details,Distance,EligibleAmount,ExpenseAmount,ExpenseDate,VehicleTypeID,Warning,Listtype,Visibility,BtnVisibility) VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

                try
                {
                    // Query runs this non-select statement here, and the list it returns is
                    // discarded.
                    dbConn.Query<PersonalExpenseList>(strInsert,
                        Text(PersonalExpense.TravelOtherlExpenseID), Text(AppID), Text(PersonalExpense.ApprovedAmount),
                        Text(PersonalExpense.AttachementLink), Text(PersonalExpense.Details), Text(PersonalExpense.Distance),
                        Text(PersonalExpense.EligibleAmount), Text(PersonalExpense.ExpenseAmount), Text(PersonalExpense.ExpenseDate),
                        Text(PersonalExpense.VehicleTypeID), Text(PersonalExpense.Warning), Text(PersonalExpense.Listtype),
                        Text(status), Text(btnStatus));
                }
                catch (Exception ex)
                {
                    HelperToast.LongMessage(ex.Message);
                }
            }
        }

        public List<PersonalExpenseList> GetData(string AppID)
        {
            try
            {
                string query = "SELECT * FROM PersonalExpenseList WHERE ApplicationID=? ORDER BY TravelOtherlExpenseID DESC";
                // Returns only the rows stored under this application ID, highest expense ID
                // first; if the query throws, the caller gets null rather than an empty list.
                return dbConn.Query<PersonalExpenseList>(query, Text(AppID));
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
                dbConn.DeleteAll<PersonalExpenseList>();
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

                // Matches on the expense ID alone, so the row is removed whatever application it
                // was stored under.
                dbConn.Query<PersonalExpenseList>("DELETE FROM PersonalExpenseList WHERE TravelOtherlExpenseID=?", Text(expenseId));
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }

        }

        /// <summary>
        /// Converts each bound value to a string, and null becomes an empty string.
        /// </summary>
        static string Text(object value)
        {
            return value == null ? "" : value.ToString();
        }
    }
}
