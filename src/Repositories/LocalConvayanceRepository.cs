/*
 * Holds the local-conveyance expense lines (SbTravelExpenseList) of travel applications in a local
 * SQLite table. Each row is tagged with the ApplicationID the caller passes to Insert, and GetData
 * reads back only the lines for one application. DeleteData removes a single line by its expense
 * ID, and DeleteAllData empties the table. The constructor opens the connection, and CreateTable
 * must run before the other methods on a new database. Errors in guarded calls are shown as
 * toasts, and a failed read returns null.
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
    public class LocalConvayanceRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public LocalConvayanceRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // If this throws, dbConn stays null with no report. The first CreateTable or
                    // DropTable then throws, while the guarded methods show a toast.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.LocalConvayanceList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.LocalConvayanceList>();
        }
        public void Insert(SbTravelExpenseList LocalConvayance,string AppID)
        {
            if (LocalConvayance != null)
            {
                // SQLite has no boolean type here, so both flags are stored as integers. Exactly
                // true gives 1, and anything else gives 0.
                int Btnvisibiliity = LocalConvayance.BtnVisibility == true ? 1 : 0;
                int visibility = LocalConvayance.Visibility == true ? 1 : 0;
                // OR REPLACE swaps in the new values when a row collides on the table's key, so
                // reinserting a line updates it.
                var conn = "INSERT or REPLACE INTO LocalConvayanceList " +
         "(TravelModeExpenseID,ApplicationID,Amount,ApproveAmount,Details,ExpenseDate,TicketNo,TravelClass,TravelMode,Warning,Listtype,Visibility,BtnVisibility) VALUES" +
         "(?,?,?,?,?,?,?,?,?,?,?,?,?)";
                // Every property is concatenated with "", so a null becomes empty text instead of
                // throwing. Numbers are stored as their string form.
                var values = new object[] { "" + LocalConvayance.TravelModeExpenseID,
         "" + AppID, "" + LocalConvayance.Amount,
         "" + LocalConvayance.ApproveAmount, "" + LocalConvayance.Details,
         "" + LocalConvayance.ExpenseDate, "" + LocalConvayance.TicketNo,
         "" + LocalConvayance.TravelClass, "" + LocalConvayance.TravelMode,
         "" + LocalConvayance.Warning, "" + LocalConvayance.Listtype, visibility, Btnvisibiliity };
                try
                {
                    dbConn.Query<LocalConvayanceList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<LocalConvayanceList> GetData(string AppID)
        {
            try
            {
                // Rows are matched on the string form of AppID, the same form Insert stored, and
                // newest expense IDs come first.
                return dbConn.Query<LocalConvayanceList>("SELECT * FROM LocalConvayanceList WHERE ApplicationID=? ORDER BY TravelModeExpenseID DESC", "" + AppID);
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
                dbConn.DeleteAll<TableAttributes.LocalConvayanceList>();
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
                // The match is on TravelModeExpenseID alone, so a matching line under any
                // ApplicationID is removed.
                dbConn.Query<TableAttributes.LocalConvayanceList>("DELETE FROM LocalConvayanceList WHERE TravelModeExpenseID=?", "" + expenseId);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
