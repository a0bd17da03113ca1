/*
 * Stores EarlyOrLateApplicationDtl records as LateEarlyList rows in a local SQLite database and
 * queries them back. All methods share the connection the constructor opens, and the table must
 * exist (CreateTable) before inserts or reads. Insert converts AppDate from slash-separated to
 * reversed dash-separated form so that GetData's date range can compare against it. The record's
 * own fields are trimmed, while EmpCode always comes from App.MyEmployeeId. Failures inside try
 * blocks become toasts, with null returned from reads.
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
    public class LateEarlyRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public LateEarlyRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // A failure here is swallowed and leaves dbConn null. Later calls then fail
                    // with a null reference: it propagates from CreateTable and DropTable and is
                    // shown as a toast elsewhere.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.LateEarlyList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.LateEarlyList>();
        }
        public void Insert(EarlyOrLateApplicationDtl LateEarly_list)
        {
            if (LateEarly_list != null)
            {

                // With fewer than three slash-separated parts, the indexing below throws before
                // the try is reached. A value x/y/z becomes z-y-x.
                string[] dtdate = LateEarly_list.AppDate.Split('/');

                var conn = "INSERT or REPLACE INTO LateEarlyList " +
         "(AppNo,AppDate,EmpCode,ApplicationFor,AttnDate,Status,BgColour,StatusColour) VALUES " +
         "(?,?,?,?,?,?,?,?)";
                // Each Trim call throws on a null property, and because this array is built
                // outside the try, that exception goes to the caller rather than to the toast.
                var values = new object[] { LateEarly_list.AppNo.Trim(), dtdate[2].Trim() + "-" + dtdate[1].Trim() + "-" + dtdate[0].Trim(), App.MyEmployeeId.Trim(), LateEarly_list.ApplicationFor.Trim(), LateEarly_list.AttnDate.Trim(), LateEarly_list.Status.Trim(),
         "" + App.GetHexCode(LateEarly_list.BgColour), "" + App.GetHexCode(LateEarly_list.StatusColour) };
                try
                {
                    dbConn.Query<LateEarlyList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<LateEarlyList> GetData(string fromdate, string todate)
        {
            string s = "";
            object[] args = new object[0];
            // Only the exact empty string selects the unfiltered query. A null fromdate takes the
            // BETWEEN branch and binds an empty string.
            if (fromdate == "")
            {
                s = "SELECT * FROM LateEarlyList ORDER BY AppNo DESC";
            }
            else
            {
                s = "SELECT * FROM LateEarlyList WHERE AppDate BETWEEN ? AND ? ORDER BY AppNo DESC";
                args = new object[] { "" + fromdate, "" + todate };
            }
            try
            {
                return dbConn.Query<LateEarlyList>(s, args);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
                // Callers must handle null here as well as an empty list.
                return null;
            }
        }
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<TableAttributes.LateEarlyList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
