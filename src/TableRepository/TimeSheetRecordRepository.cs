/*
 * Stores timesheet activity entries in a local SQLite TimeSheetDetail table. Save inserts an entry
 * and Update rewrites one, each built from a service-layer LstTimeSheetDtl. Both return the
 * affected row count and also keep it in a field. IsUniqueDailyIdExist tells whether an entry with
 * a given dailyId is already stored, and GetData returns the entries for one activity date. The
 * constructor opens the connection and swallows any failure, and CreateTable must run before the
 * table is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using SQLite.Net;
using SQLite.Net.Interop;
using SQLite.Net.Async;
using HRMS.Controls;

namespace HRMS.TableRepository
{
    public class TimeSheetRecordRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        /// <summary>
        /// Row counts from the most recent Save and Update. They persist between calls and start at
        /// 0.
        /// </summary>
        int totalInsertedData;
        int totalupdatedData;
        public TimeSheetRecordRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // Connection failures are swallowed, leaving dbConn null so the first call on it
            // throws.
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

        //// Create TimeSheet Table
        public void CreateTable()
        {
            dbConn.CreateTable<TimeSheetDetail>();
        }

        ////// Remove Table
        public void DropTable()
        {
            dbConn.DropTable<TimeSheetDetail>();
        }

        #region TimeSheet Data
        public int Save(LstTimeSheetDtl objLstTimeSheetDtl)
        {
            // With a null argument nothing is inserted, and the count stored by the previous call
            // is returned (0 on a new instance).
            if (objLstTimeSheetDtl != null)
            {
                // Insert returns the number of rows added, normally 1.
                totalInsertedData = dbConn.Insert(
             new TimeSheetDetail
             {
                 dailyId = objLstTimeSheetDtl.dailyId,
                 ActivityDate = objLstTimeSheetDtl.ActivityDate,
                 ActivityTypeCd = objLstTimeSheetDtl.ActivityTypeCd,
                 ActivityTypeNm = objLstTimeSheetDtl.ActivityTypeNm,
                 Flag = objLstTimeSheetDtl.Flag,
                 FromTime = objLstTimeSheetDtl.FromTime,
                 SelfActivityCd = objLstTimeSheetDtl.SelfActivityCd,
                 SelfActivityNm = objLstTimeSheetDtl.SelfActivityNm,
                 ToTime = objLstTimeSheetDtl.ToTime,
                 WorkDetail = objLstTimeSheetDtl.WorkDetail,
                 WorkHr = objLstTimeSheetDtl.WorkHr,
             });
            }
            return totalInsertedData;
        }


        public int Update(LstTimeSheetDtl objLstTimeSheetDtl)
        {
            if (objLstTimeSheetDtl != null)
            {
                // Update matches the row by TimeSheetDetail's primary key and returns how many
                // rows changed, which is 0 when no row has that key.
                totalupdatedData = dbConn.Update(
             new TimeSheetDetail
             {
                 dailyId = objLstTimeSheetDtl.dailyId,
                 ActivityDate = objLstTimeSheetDtl.ActivityDate,
                 ActivityTypeCd = objLstTimeSheetDtl.ActivityTypeCd,
                 ActivityTypeNm = objLstTimeSheetDtl.ActivityTypeNm,
                 Flag = objLstTimeSheetDtl.Flag,
                 FromTime = objLstTimeSheetDtl.FromTime,
                 SelfActivityCd = objLstTimeSheetDtl.SelfActivityCd,
                 SelfActivityNm = objLstTimeSheetDtl.SelfActivityNm,
                 ToTime = objLstTimeSheetDtl.ToTime,
                 WorkDetail = objLstTimeSheetDtl.WorkDetail,
                 WorkHr = objLstTimeSheetDtl.WorkHr
             });
            }
            return totalupdatedData;
        }

        //Check if DailyId is Alredy exist
        public bool IsUniqueDailyIdExist(string dailyId)
        {
            // Loads every row into memory before searching. Returns true only when some row's
            // dailyId equals the argument exactly.
            var list = dbConn.Table<TimeSheetDetail>().ToList();
            if (list != null && list.Count > 0
                && list.Any(s => s.dailyId == dailyId))
                return true;
            else
                return false;
        }
        // Get all data from Database
        public List<TimeSheetDetail> GetData(string activityDate)
        {          
            // SQLite.Net turns this predicate into a WHERE clause. ActivityDate is compared as an
            // exact string, so the argument must use the same format as the stored values.
            return dbConn.Table<TimeSheetDetail>().Where(s => s.ActivityDate == activityDate).ToList();
        }

        // Remove All Records from TimeSheetDetail table
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<TimeSheetDetail>();
            }
            catch (Exception ex)
            {
                // A failure only raises a toast, and nothing is rethrown.
                HelperToast.LongMessage(ex.Message);
            }
        }

        #endregion
    }
}
