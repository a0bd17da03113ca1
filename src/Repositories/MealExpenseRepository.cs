/*
 * Caches the meal expense lines (SbTravelMealExpenseList) of travel applications in the
 * MealExpenseList SQLite table. Insert tags each line with an ApplicationID from the caller.
 * GetData filters on that ID, DeleteData removes one line by expense ID, and DeleteAllData clears
 * everything. The constructor opens the single connection all methods use, and CreateTable must
 * have run first on a new database. Errors in guarded calls appear as a toast, and GetData returns
 * null on failure.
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
    public class MealExpenseRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public MealExpenseRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // Should this fail, the error is dropped and dbConn remains null. CreateTable
                    // and DropTable would then throw.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.MealExpenseList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.MealExpenseList>();
        }
        public void Insert(SbTravelMealExpenseList MealExpense,string AppID)
        {
            if (MealExpense != null)
            {
                // Only a value of exactly true is stored as 1, and every other value as 0, because
                // the columns hold integers.
                int Btnvisibiliity = MealExpense.BtnVisibility == true ? 1 : 0;
                int visibility = MealExpense.Visibility == true ? 1 : 0;
                // The sixteen column names and the sixteen values below match by position. OR
                // REPLACE overwrites a row that conflicts on the table's key rather than adding a
                // duplicate.
                var conn = "INSERT or REPLACE INTO MealExpenseList " +
         "(TravelMealExpenseID,ApplicationID,ApproveAmount,AttachementLink,CityID,CityName,Details,EligibleAmount,ExpenseAmount,ExpenseDate,"+
         "ExpenseType,Warning,withBill,Listtype,Visibility,BtnVisibility) VALUES" +
         "(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
                // Concatenating with "" turns nulls into empty text, so missing fields such as
                // withBill or AttachementLink are stored as empty strings.
                var values = new object[] { "" + MealExpense.TravelMealExpenseID,
         "" + AppID, "" + MealExpense.ApproveAmount,
         "" + MealExpense.AttachementLink, "" + MealExpense.CityID,
         "" + MealExpense.CityName, "" + MealExpense.Details, "" + MealExpense.EligibleAmount,
         "" + MealExpense.ExpenseAmount, "" + MealExpense.ExpenseDate, "" + MealExpense.ExpenseType,
         "" + MealExpense.Warning, "" + MealExpense.withBill, "" + MealExpense.Listtype, visibility, Btnvisibiliity };
                try
                {
                    dbConn.Query<MealExpenseList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<MealExpenseList> GetData(string AppID)
        {
            try
            {
                // AppID is compared as text, as it was stored, and the highest TravelMealExpenseID
                // comes first.
                return dbConn.Query<MealExpenseList>("SELECT * FROM MealExpenseList WHERE ApplicationID=? ORDER BY TravelMealExpenseID DESC", "" + AppID);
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
                dbConn.DeleteAll<TableAttributes.MealExpenseList>();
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
                // Removes any meal line with this TravelMealExpenseID, whichever application it
                // belongs to.
                dbConn.Query<TableAttributes.MealExpenseList>("DELETE FROM MealExpenseList WHERE TravelMealExpenseID=?", "" + expenseId);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
