/*
 * Stores Missing_Punch applications as MissPunchList rows in a local SQLite database and reads
 * them back. The constructor opens the connection shared by every method, and CreateTable must run
 * before inserts or queries on a new database. Insert turns the slash-separated AppDate into
 * reversed dash form and records App.MyEmployeeId as EmpCode. GetData either returns all rows or
 * filters them on that stored date. Errors in guarded calls are shown by toast, and a failed read
 * returns null.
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
    public class MisspunchRespository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public MisspunchRespository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // An exception here is swallowed, leaving dbConn null for every later call.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.MissPunchList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.MissPunchList>();
        }
        public void Insert(Missing_Punch MissPunchList)
        {
            if (MissPunchList != null)
            {
                // At least three slash-separated parts are needed, or dtdate[2] throws outside the
                // try. Example: u/v/w becomes w-v-u.
                string[] dtdate = MissPunchList.AppDate.Split('/');
                // OR REPLACE lets a repeated application replace its earlier row when the key
                // matches.
                var conn = "INSERT or REPLACE INTO MissPunchList " +
                "(AppNo,AppDate,EmpCode,ApplicationFor,PunchTime,AttnDate,Status,BgColour,StatusColour) VALUES " +
                "(?,?,?,?,?,?,?,?,?)";
                // AttnDate is concatenated with "" and so tolerates null. AppNo, ApplicationFor,
                // PunchTime and Status are trimmed and throw on null before the try.
                var values = new object[] { MissPunchList.AppNo.Trim(), dtdate[2].Trim() + "-" + dtdate[1].Trim() + "-" + dtdate[0].Trim(), App.MyEmployeeId.Trim(), MissPunchList.ApplicationFor.Trim(), MissPunchList.PunchTime.Trim(), "" + MissPunchList.AttnDate,
                MissPunchList.Status.Trim(),
                "" + App.GetHexCode(MissPunchList.BgColour), "" + App.GetHexCode(MissPunchList.StatusColour) };
                try
                {
                    dbConn.Query<MissPunchList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<MissPunchList> GetData(string fromdate, string todate)
        {
            string s = "";
            object[] args = new object[0];
            // The exact empty string selects the unfiltered query. Any other fromdate uses an
            // inclusive BETWEEN on the stored AppDate text.
            if (fromdate == "")
            {
                s = "SELECT * FROM MissPunchList ORDER BY AppNo DESC";
            }
            else
            {
                s = "SELECT * FROM MissPunchList WHERE AppDate BETWEEN ? AND ? ORDER BY AppNo DESC";
                args = new object[] { "" + fromdate, "" + todate };
            }
                try
            {
                return dbConn.Query<MissPunchList>(s, args);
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
                // Clears all MissPunchList rows for every EmpCode.
                dbConn.DeleteAll<TableAttributes.MissPunchList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
