/*
 * Caches COOFApplication records in the CoffList table of a local SQLite database and reads them
 * back. The constructor opens the one connection that every other method uses. CreateTable has to
 * run before Insert or GetData on a new database. Insert rewrites the slash-separated AppDate into
 * reversed dash-separated order and stamps the signed-in employee's code. GetData either lists all
 * rows or filters on that rewritten date. Errors caught in the try blocks appear only as a toast,
 * and a failed read returns null.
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
    public class CoffRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        byte[] pic;

        public string StatusMessage { get; set; }
        public int totalCountData{ get; set; }
        public CoffRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;

            try
            {
                if (dbConn == null)
                {
                    // If opening fails, the exception is discarded and dbConn stays null.
                    // CreateTable and DropTable then throw, while the other methods catch the
                    // error and show it as a toast.
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }
        
        public void CreateTable()
        {

            dbConn.CreateTable<TableAttributes.CoffList>() ;
        }
        public void DropTable()
        {
            dbConn.DropTable<TableAttributes.CoffList>();
        }
        public void Insert(COOFApplication Coff)
        {
            if (Coff != null)
            {
                // AppDate must split into at least three parts, or dtdate[2] throws here, outside
                // the try, and the exception reaches the caller. Example: parts a/b/c are stored
                // as c-b-a.
                string[] dtdate = Coff.AppDate.Split('/');

                // OR REPLACE overwrites a row that collides on the table's primary or unique key
                // instead of failing, so inserting the same application again refreshes it.
                var conn = "INSERT or REPLACE INTO CoffList " +
         "(AppNo,AppDate,EmpCode,AppFromDt,NoofCoff,AppStatus,BgColour,StatusColour) VALUES " +
         "(?,?,?,?,?,?,?,?)";
                var values = new object[] { Coff.AppNo.Trim(), dtdate[2].Trim() + "-" + dtdate[1].Trim() + "-" + dtdate[0].Trim(), App.MyEmployeeId.Trim(), Coff.AppFromDt.Trim(),
         Coff.NoofCoff.Trim(), Coff.AppStatus.Trim(), "" + App.GetHexCode(Coff.BgColour), "" + App.GetHexCode(Coff.StatusColour) };

                 try
                {
                    dbConn.Query<CoffList>(conn, values);
                }
                catch (Exception e)
                {
                    HelperToast.LongMessage(e.Message);
                }
            }
        }

        public List<CoffList> GetData(string fromdate,string todate)
        {
            string s = "";
            object[] args = new object[0];
            // An empty fromdate returns every row and ignores todate. Any other value, null
            // included, filters with BETWEEN on the stored AppDate, so the bounds must use the
            // same reversed dash form.
            if (fromdate == "")
            {
                s = "SELECT * FROM CoffList ORDER BY AppNo DESC";
            }
            else
            {
                s = "SELECT * FROM CoffList WHERE AppDate BETWEEN ? AND ? ORDER BY AppNo DESC";
                args = new object[] { "" + fromdate, "" + todate };
            }
            try
            {
                return dbConn.Query<CoffList>(s, args);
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
                dbConn.DeleteAll<TableAttributes.CoffList>();
            }
            catch (Exception e)
            {
                HelperToast.LongMessage(e.Message);
            }
        }
    }
}
