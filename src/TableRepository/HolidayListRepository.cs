/*
 * Keeps a local SQLite copy of holiday entries. Save maps each service-layer LstHolidayDtl to a
 * HolidaysDetail row, GetData reads every row back, and DeleteAllData empties the table. The
 * constructor opens the connection, swallows any failure and leaves the connection null in that
 * case. CreateTable must run before Save or GetData can use the table.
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
    public class HolidayListRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public HolidayListRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // Connection failures are swallowed, so dbConn stays null and the first call on it
            // throws a NullReferenceException.
            try
            {
                // Create the connection
                if (dbConn == null)
                {
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception)
            { 

            }
        }

        // Create Database table
        public void CreateTable()
        {
            dbConn.CreateTable<HolidaysDetail>();
        }

        // Remove database table
        public void DropTable()
        {
            dbConn.DropTable<HolidaysDetail>();
        }

        //for data save
        public void Save(LstHolidayDtl objLstHolidayDtl)
        {
            // A null item is ignored silently. Each non-null call inserts a fresh row with EmpCd,
            // Holiday and HolidayDate copied across, without looking for an existing one.
            if (objLstHolidayDtl != null)
            {
                HolidaysDetail objHolidaysDetail = new HolidaysDetail()
                { 
                  EmpCd=objLstHolidayDtl.EmpCd,
                  Holiday=objLstHolidayDtl.Holiday,
                  HolidayDate=objLstHolidayDtl.HolidayDate
                };
                dbConn.Insert(objHolidaysDetail);
            }
        }

        // Get all data from HolidaysDetail
        public List<HolidaysDetail> GetData()
        {
            // Returns every row with no filter on EmpCd.
            return dbConn.Table<HolidaysDetail>().ToList();
        }

        //Delete all data from holiday table
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<HolidaysDetail>();
            }
            catch (Exception ex)
            {
                // The failure is shown to the user as a toast and not rethrown, so the caller
                // cannot tell the delete failed.
                HelperToast.LongMessage(ex.Message);
            }
        }

    }
}
