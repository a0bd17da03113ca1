/*
 * Saves the other tour expense lines (SbTravelTourExpenseLst) of travel applications in the
 * OtherExpenseList SQLite table. Insert stores each line against an ApplicationID given by the
 * caller. GetData returns one application's lines, DeleteData removes one line by its expense ID,
 * and DeleteAllData clears the table. Every method relies on the connection opened in the
 * constructor, and CreateTable must have created the table first. Exceptions in guarded calls show
 * as a toast, and GetData returns null when it fails.
 */
using System;
using System.Collections.Generic;
using SQLite.Net;
using SQLite.Net.Interop;
using HRMS.TableAttributes;
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;
using SQLite.Net.Async;
namespace HRMS
{
    public class OtherExpenseRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public OtherExpenseRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // Failure is silently ignored here, so dbConn can remain null and CreateTable
                    // would then throw.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.OtherExpenseList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.OtherExpenseList>();
        }
        public void Insert(SbTravelTourExpenseLst OtherExpense,string AppID)
        {
            if (OtherExpense != null)
            {
                // The columns hold integers: true is stored as 1, and any other value as 0.
                int Btnvisibiliity = OtherExpense.BtnVisibility == true ? 1 : 0;
                int visibility = OtherExpense.Visibility == true ? 1 : 0;
                // The eleven columns line up by position with the eleven values below. OR REPLACE
                // updates a row whose key already exists instead of raising a constraint error.
                var conn = "INSERT or REPLACE INTO OtherExpenseList " +
         "(TourOtherlExpenseID,ApplicationID,ApprovedAmount,AttachementLink,Details,ExpenseAmount,ExpenseDate,OtherTypeID,Listtype,Visibility,BtnVisibility) VALUES" +
         "(?,?,?,?,?,?,?,?,?,?,?)";
                // Concatenating each field with "" stores nulls as empty text and numbers as
                // strings, so building this array cannot throw on a null field.
                var values = new object[] { "" + OtherExpense.TourOtherlExpenseID,
         "" + AppID, "" + OtherExpense.ApprovedAmount, "" + OtherExpense.AttachementLink, "" + OtherExpense.Details,
         "" + OtherExpense.ExpenseAmount, "" + OtherExpense.ExpenseDate, "" + OtherExpense.OtherTypeID,
         "" + OtherExpense.Listtype, visibility, Btnvisibiliity };
                try
                {
                    dbConn.Query<OtherExpenseList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<OtherExpenseList> GetData(string AppID)
        {
            try
            {
                // Filters on the text form of AppID, matching how Insert stored it, with the
                // highest TourOtherlExpenseID listed first.
                return dbConn.Query<OtherExpenseList>("SELECT * FROM OtherExpenseList WHERE ApplicationID=? ORDER BY TourOtherlExpenseID DESC", "" + AppID);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
                return null;
            }
        }
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<TableAttributes.OtherExpenseList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
        public void DeleteData(string expenseId)
        {
            try
            {
                // The delete keys on TourOtherlExpenseID only, so a matching row under any
                // ApplicationID is removed. No match is not an error.
                dbConn.Query<TableAttributes.OtherExpenseList>("DELETE FROM OtherExpenseList WHERE TourOtherlExpenseID=?", "" + expenseId);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
