/*
 * Mirrors OnDutyApplication records into the OdList table of a local SQLite database. The
 * constructor opens the connection that all methods share, and CreateTable must run first on a new
 * database. Insert reorders AppDate from slash form to reversed dash form and adds the signed-in
 * employee's code. GetData returns all rows or only those whose stored date falls in a range.
 * Guarded failures are reported by toast, with null returned from reads.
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
    public class OdRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public OdRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // On failure the error is ignored and dbConn stays null. Unguarded methods
                    // then throw.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.OdList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.OdList>();
        }
        public void Insert(OnDutyApplication ODs)
        {
            if (ODs != null)
            {

                // Three slash-separated parts are required; fewer make dtdate[2] throw before the
                // try. Example: i/j/k is saved as k-j-i.
                string[] dtdate = ODs.AppDate.Split('/');

                var conn = "INSERT or REPLACE INTO OdList " +
         "(AppNo,AppDate,EmpCode,AppFromDt,AppToDt,NoOfDays,AppStatus,BgColour,StatusColour) VALUES " +
         "(?,?,?,?,?,?,?,?,?)";
                // Every field here is trimmed, so a null property throws and the exception reaches
                // the caller.
                var values = new object[] { ODs.AppNo.Trim(), dtdate[2].Trim() + "-" + dtdate[1].Trim() + "-" + dtdate[0].Trim(), App.MyEmployeeId.Trim(), ODs.AppFromDt.Trim(), ODs.AppToDt.Trim(),
         ODs.NoOfDays.Trim(), ODs.AppStatus.Trim(),
         "" + App.GetHexCode(ODs.BgColour), "" + App.GetHexCode(ODs.StatusColour) };
                try
                {
                    dbConn.Query<OdList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<OdList> GetData(string fromdate, string todate)
        {
            string s = "";
            object[] args = new object[0];
            // Empty fromdate returns every row and ignores todate. Otherwise BETWEEN compares the
            // stored AppDate text, so the bounds must use the same reversed dash form.
            if (fromdate == "")
            {
                s = "SELECT * FROM OdList ORDER BY AppNo DESC";
            }
            else
            {
                s = "SELECT * FROM OdList WHERE AppDate BETWEEN ? AND ? ORDER BY AppNo DESC";
                args = new object[] { "" + fromdate, "" + todate };
            }
            try
            {
                return dbConn.Query<OdList>(s, args);
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
                // A null result means the query failed, not that no rows matched.
                return null;
            }
        }
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<TableAttributes.OdList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
