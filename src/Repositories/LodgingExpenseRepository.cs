/*
 * Keeps lodging expense lines (SbTravelLoadgingExpenseList) of a travel application in the
 * LodgingExpenseList table of a local SQLite database. Insert stores each line with the
 * ApplicationID supplied by the caller. GetData returns one application's lines, and DeleteData or
 * DeleteAllData remove one line or all of them. All methods share the connection opened in the
 * constructor, and the table must first be created with CreateTable. Exceptions inside guarded
 * calls become toasts, and GetData then returns null.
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
    public class LodgingExpenseRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public LodgingExpenseRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // A failure to open is discarded and leaves dbConn null. Unguarded calls such
                    // as CreateTable then throw.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.LodgingExpenseList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.LodgingExpenseList>();
        }
        public void Insert(SbTravelLoadgingExpenseList LodgingExpense,string AppID)
        {
            if (LodgingExpense != null)
            {
                // Both flags are saved as integers: 1 only when the value is true, otherwise 0.
                int Btnvisibiliity = LodgingExpense.BtnVisibility == true ? 1 : 0;
                int visibility = LodgingExpense.Visibility == true ? 1 : 0;
                // Sixteen columns are paired by position with the sixteen values below, so adding
                // or reordering a column means changing both lists the same way. OR REPLACE
                // updates a row that conflicts on the key.
                var conn = "INSERT or REPLACE INTO LodgingExpenseList " +
         "(TravelLoadgingExpenseID,ApplicationID,ApproveAmount,AttachmentLink,CityID,CityName,Details,EligibleAmount,ExpenseAmount,ExpenseDate,"+
         "ExpenseFromDate,ExpenseToDate,Warning,Listtype,Visibility,BtnVisibility) VALUES" +
         "(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
                // Each property is concatenated with "", which turns null into empty text and
                // numbers into strings, so no value here throws before the try.
                var values = new object[] { "" + LodgingExpense.TravelLoadgingExpenseID,
         "" + AppID, "" + LodgingExpense.ApproveAmount,
         "" + LodgingExpense.AttachmentLink, "" + LodgingExpense.CityID,
         "" + LodgingExpense.CityName,
         "" + LodgingExpense.Details, "" + LodgingExpense.EligibleAmount,
         "" + LodgingExpense.ExpenseAmount, "" + LodgingExpense.ExpenseDate,
         "" + LodgingExpense.ExpenseFromDate, "" + LodgingExpense.ExpenseToDate,
         "" + LodgingExpense.Warning, "" + LodgingExpense.Listtype, visibility, Btnvisibiliity };
                try
                {
                    dbConn.Query<LodgingExpenseList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<LodgingExpenseList> GetData(string AppID)
        {
            try
            {
                // Only lines whose stored ApplicationID equals the string form of AppID are
                // returned, highest TravelLoadgingExpenseID first.
                return dbConn.Query<LodgingExpenseList>("SELECT * FROM LodgingExpenseList WHERE ApplicationID=? ORDER BY TravelLoadgingExpenseID DESC", "" + AppID);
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
                dbConn.DeleteAll<TableAttributes.LodgingExpenseList>();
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
                // Deletes by TravelLoadgingExpenseID regardless of ApplicationID. An ID with no
                // match deletes nothing and raises no error.
                dbConn.Query< TableAttributes.LodgingExpenseList>("DELETE FROM LodgingExpenseList WHERE TravelLoadgingExpenseID=?", "" + expenseId);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
