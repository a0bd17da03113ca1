/*
 * Stores the employee's daily attendance in the AttendanceDtl table and cached web-service results
 * in LstEntityData, through one SQLite connection reached via the Connection property. Save turns
 * one day of the attendance list into a row keyed by AttendanceDt. GetData returns one month's
 * rows, which the dashboard's GetDataFromLocalDB turns back into list items, recoloured by
 * RemarkColor. SaveObject replaces earlier rows of the same Key and EmpCode with the new one, and
 * ReplaceData reads every stored day back. Dispose closes the connection; the next member that
 * uses Connection opens a new one on the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using SQLite.Net;
using SQLite.Net.Interop;
using HRMS.Controls;
using HRMS.MenuController;

namespace HRMS.TableRepository
{
    public class AttendanceDtlRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;

        // Create the database connection.
        public AttendanceDtlRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // If this first open fails, the error is dropped and dbConn stays null; the Connection
            // getter then tries again on first use.
            try
            {
                // Create the connection
                if (dbConn == null)
                {
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception)
            { }
        }

        // the connection, opened again after Dispose
        SQLiteConnection Connection
        {
            get
            {
                // Null after a failed constructor open or after Dispose; either way it reopens
                // with the stored platform and path.
                if (dbConn == null)
                {
                    dbConn = new SQLiteConnection(pf, dbpath);
                }
                return dbConn;
            }
        }

        // Create AttendanceDtl Table (and the table of the cached web-service results)
        public void CreateTable()
        {
            // Both tables are created together, so one call prepares the attendance rows and the
            // result cache.
            Connection.CreateTable<AttendanceDtl>();
            Connection.CreateTable<LstEntityData>();
        }

        // Drop both tables
        public void DropTable()
        {
            Connection.DropTable<AttendanceDtl>();
            Connection.DropTable<LstEntityData>();
        }

        // Close the database connection; the next call opens it again
        public void Dispose()
        {
            // The connection is disposed only when its type implements IDisposable; dbConn is
            // cleared either way, so Connection opens a new one.
            IDisposable disposable = (object)dbConn as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            dbConn = null;
        }

        #region AttendanceDtl Data

        // Save one day of the attendance table (insert, or update the day if it is stored already)
        public int Save(LstAttendanceDtl objLstAttendanceDtl)
        {
            int result = 0;
            try
            {
                if (objLstAttendanceDtl != null)
                {
                    // RemarkColor is not copied, since colours are not stored; the dashboard
                    // recomputes them from Remark when it reads a month back.
                    AttendanceDtl objAttendanceDtl = new AttendanceDtl
                    {
                        AttendanceDt = objLstAttendanceDtl.AttendanceDt,
                        EarlyDeparture = objLstAttendanceDtl.EarlyDeparture,
                        InTime = objLstAttendanceDtl.InTime,
                        LateArrival = objLstAttendanceDtl.LateArrival,
                        OutTime = objLstAttendanceDtl.OutTime,
                        OverTime = objLstAttendanceDtl.OverTime,
                        Reason = objLstAttendanceDtl.Reason,
                        Remark = objLstAttendanceDtl.Remark,
                        Shift = objLstAttendanceDtl.Shift,
                        WorkingHrs = objLstAttendanceDtl.WorkingHrs,
                        month = objLstAttendanceDtl.month,
                        year = objLstAttendanceDtl.year
                    };
                    // The match is on the AttendanceDt string alone, so saving a day again, as
                    // when a month is reloaded, updates that day instead of adding a second row.
                    var query = Connection.Query<AttendanceDtl>("select * from AttendanceDtl Where AttendanceDt = ?", objAttendanceDtl.AttendanceDt);
                    if (query.Count > 0)
                    {
                        result = Connection.Update(objAttendanceDtl);
                    }
                    else
                    {
                        result = Connection.Insert(objAttendanceDtl);
                    }
                }
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
            return result;
        }

        // Get the stored attendance of one month
        public List<AttendanceDtl> GetData(string month, string year)
        {
            try
            {
                // Month and year are compared as the strings passed; the dashboard passes
                // Convert.ToString of the numbers, so month 3 is asked for as "3".
                return Connection.Query<AttendanceDtl>("select * from AttendanceDtl Where month = ? and year = ?", month, year);
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
                // Null on error, unlike an empty list when no rows match; the dashboard then
                // leaves its attendance list empty.
                return null;
            }
        }

        // Keep the result of a web-service call for offline use (one row per key and employee)
        public int SaveObject(LstEntityData objLstEntityData)
        {
            int result = 0;
            try
            {
                if (objLstEntityData != null)
                {
                    // The whole table is read and filtered in memory, and each earlier row for
                    // this Key and EmpCode is deleted before the insert. After success one row
                    // remains for the pair; a failed insert after the deletes leaves none.
                    var stored = Connection.Table<LstEntityData>().ToList()
                        .Where(s => s.Key == objLstEntityData.Key && s.EmpCode == objLstEntityData.EmpCode).ToList();
                    foreach (var record in stored)
                    {
                        Connection.Delete(record);
                    }
                    // The result counts only the inserted row, not the deleted ones.
                    result = Connection.Insert(objLstEntityData);
                }
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
            return result;
        }

        // The dashboard refreshed its data: give back the attendance days now stored
        public Task<List<LstAttendanceDtl>> ReplaceData(SqlLiteAttendanceDtlViewModel objViewModel)
        {
            List<LstAttendanceDtl> lstAttendance = new List<LstAttendanceDtl>();
            try
            {
                // objViewModel is only checked for null and none of its lists is written; a null
                // model gives an empty list.
                if (objViewModel != null)
                {
                    // Every stored day of every month is returned, without RemarkColor.
                    foreach (AttendanceDtl obj in Connection.Table<AttendanceDtl>().ToList())
                    {
                        lstAttendance.Add(new LstAttendanceDtl
                        {
                            AttendanceDt = obj.AttendanceDt,
                            EarlyDeparture = obj.EarlyDeparture,
                            InTime = obj.InTime,
                            LateArrival = obj.LateArrival,
                            OutTime = obj.OutTime,
                            OverTime = obj.OverTime,
                            Reason = obj.Reason,
                            Remark = obj.Remark,
                            Shift = obj.Shift,
                            WorkingHrs = obj.WorkingHrs,
                            month = obj.month,
                            year = obj.year
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
            // The work runs synchronously and comes back as a completed task; on error the days
            // read so far are returned.
            return Task.FromResult(lstAttendance);
        }

        #endregion
    }
}
