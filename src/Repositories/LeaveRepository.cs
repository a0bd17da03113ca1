/*
 * Persists LeaveApplication records in the LeaveList table of a local SQLite database. The
 * constructor opens the shared connection, and CreateTable prepares the table before Insert and
 * GetData are used. Insert reorders the slash-separated AppDate into dash form, copies the leave
 * details, and takes EmpCode from App.MyEmployeeId. GetData returns either all rows or those whose
 * stored AppDate falls in a range. DeleteAllData clears the table. Errors in the guarded calls are
 * reported by toast only.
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
    public class LeaveRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public LeaveRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // Any exception here is ignored. dbConn then stays null, and CreateTable and
                    // DropTable will throw on first use.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.LeaveList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.LeaveList>();
        }
        public void Insert(LeaveApplication Leave_List)
        {
            if (Leave_List != null)
            {
                // The date needs three slash-separated parts; otherwise dtdate[2] throws outside
                // the try. Example: p/q/r is stored as r-q-p.
                string[] dtdate = Leave_List.AppDate.Split('/');

                var conn = "INSERT or REPLACE INTO LeaveList " +
         "(AppNo,AppDate,EmpCode,FromDate,Leave,Reason,Status,ToDate,BgColour,StatusColour) VALUES " +
         "(?,?,?,?,?,?,?,?,?,?)";
                // FromDate and ToDate are concatenated with "" rather than trimmed, so a null
                // becomes empty text. The trimmed fields throw on null instead.
                var values = new object[] { Leave_List.AppNo.Trim(), dtdate[2].Trim() + "-" + dtdate[1].Trim() + "-" + dtdate[0].Trim(), App.MyEmployeeId.Trim(), "" + Leave_List.FromDate, Leave_List.Leave.Trim(), Leave_List.Reason.Trim(),
         Leave_List.Status.Trim(), "" + Leave_List.ToDate,
         "" + App.GetHexCode(Leave_List.BgColour), "" + App.GetHexCode(Leave_List.StatusColour) };
                try
                {
                    dbConn.Query<LeaveList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<LeaveList> GetData(string fromdate, string todate)
        {
            string s = "";
            object[] args = new object[0];
            // Empty fromdate lists the whole table and ignores todate. Otherwise both bounds are
            // bound as text for BETWEEN, which is inclusive at both ends.
            if (fromdate == "")
            {
                s = "SELECT * FROM LeaveList ORDER BY AppNo DESC";
            }
            else
            {
                s = "SELECT * FROM LeaveList WHERE AppDate BETWEEN ? AND ? ORDER BY AppNo DESC";
                args = new object[] { "" + fromdate, "" + todate };
            }
            try
            {
                return dbConn.Query<LeaveList>(s, args);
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
                // Removes every LeaveList row, whatever its EmpCode.
                dbConn.DeleteAll<TableAttributes.LeaveList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
