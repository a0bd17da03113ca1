/*
 * Keeps employee profiles in a local SQLite StorageList table and converts a profile's integer
 * photo values to bytes before storing them. Save refreshes the in-memory row cache through
 * GetAllData and counts rows for the profile's EmpCode. It then inserts a new row when there are
 * none, or updates the existing one. totalCountData and the cached list are shared state that both
 * GetAllData and Save overwrite. UpdateLeave changes only the four leave balances of an existing
 * row, while the two DeleteAllData overloads remove one employee's row or the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using SQLite.Net;
using SQLite.Net.Interop;
using SQLite.Net.Async;
using Xamarin.Forms;
using HRMS.Controls;

namespace HRMS.TableRepository
{
    public class StorageRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        /// <summary>
        /// Photo bytes built by Save and written into the inserted or updated row.
        /// </summary>
        byte[] pic;
        public string StatusMessage { get; set; }
        /// <summary>
        /// Holds the total row count after GetAllData, then the count for one EmpCode after Save.
        /// </summary>
        public int totalCountData { get; set; }
        /// <summary>
        /// Cache of all StorageList rows, refreshed by GetAllData. It starts as an empty list
        /// rather than null.
        /// </summary>
        List<StorageList> listStorageListData = new List<StorageList>();

        // Create the database connection.
        public StorageRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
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

        // Create StorageList Table
        public void CreateStorageTable()
        {
            dbConn.CreateTable<StorageList>();
        }

        // Remove database table
        public void DropTable()
        {
            dbConn.DropTable<StorageList>();
        }

        #region StorageList Data

        /// <summary>
        /// Returns the number of rows inserted or updated, normally 1, or 0 when objProfile is
        /// null.
        /// </summary>
        public int Save(Profile objProfile)
        {
            int result = 0;
            if (objProfile != null)
            {
                //calling this method to get Total how many data are available in the storage; if "0" mean no Data available
                GetAllData();

                if (listStorageListData != null)
                {
                    // Overwrites the total set by GetAllData with the number of rows for this
                    // EmpCode, so 0 means the employee is not stored yet.
                    totalCountData = listStorageListData.AsQueryable().Where(a => a.EmpCode == objProfile.EmpCode).Count();
                }
                //for Employee Photo
                if (objProfile != null && objProfile.Photo != null)
                {
                    pic = new byte[objProfile.Photo.Count];
                    for (int i = 0; i < objProfile.Photo.Count; i++)
                    {
                        // Each photo value is clamped to 0..255. For example, 300 becomes 255, -4
                        // becomes 0 and 65 stays 65.
                        byte element = StorageRepository.IntToByte(objProfile.Photo.ElementAt(i));
                        pic[i] = element;
                    }
                }

                // insert when the employee is not stored yet, otherwise update
                if (totalCountData == 0)
                {
                    result = dbConn.Insert(
                    new StorageList
                    {
                        EmpCode = objProfile.EmpCode,
                        EmpName = objProfile.EmpName,
                        SLBalance = objProfile.SLBalance,
                        COFFBalance = objProfile.COFFBalance,
                        CLBalance = objProfile.CLBalance,
                        PLBalance = objProfile.PLBalance,
                        Designation = objProfile.Designation,
                        Join_Dt = objProfile.Join_Dt,
                        RoleID = objProfile.RoleID,
                        Photo = pic,
                        Unit = objProfile.Unit,
                        ReportingTo = objProfile.ReportingTo,
                        HOD = objProfile.HOD,
                        Grade = objProfile.Grade,
                        StateCd = objProfile.StateCd,
                        StateName = objProfile.StateName,
                        CountryCd = objProfile.CountryCd,
                        CountryName = objProfile.CountryName
                        , DeviceId = objProfile.DeviceId
                       , NewDeviceId = objProfile.NewDeviceId
                    });
                }
                else
                {
                    // Update matches the existing row by StorageList's primary key and rewrites
                    // every column, the photo included.
                    result = dbConn.Update(new StorageList { EmpCode = objProfile.EmpCode, EmpName = objProfile.EmpName, SLBalance = objProfile.SLBalance, COFFBalance = objProfile.COFFBalance, CLBalance = objProfile.CLBalance, PLBalance = objProfile.PLBalance, Designation = objProfile.Designation, Join_Dt = objProfile.Join_Dt, RoleID = objProfile.RoleID, Photo = pic, Unit = objProfile.Unit, ReportingTo = objProfile.ReportingTo, HOD = objProfile.HOD, Grade = objProfile.Grade, StateCd = objProfile.StateCd, StateName = objProfile.StateName, CountryCd = objProfile.CountryCd, CountryName = objProfile.CountryName
                        , DeviceId = objProfile.DeviceId
                        , NewDeviceId = objProfile.NewDeviceId});
                }
            }
            return result;
        }
        //for Get all Profile List
        public List<StorageList> GetAllData()
        {
            try
            {
                listStorageListData = dbConn.Table<StorageList>().ToList();
                if (listStorageListData != null)
                {
                    totalCountData = listStorageListData.Count;// this Number mean,Data is avaialble in Storage So Count will be not 0.
                }
                else {
                    totalCountData = 0;//this mean No data is avaialble in Storage
                }
                return listStorageListData;
            }
            catch (Exception)
            {
                // On failure null is returned, but the cached list and totalCountData keep their
                // previous values because the assignments above never ran.
                return null;
            }
        }

        //for Delete Profile data
        public int DeleteAllData(string EmpCode)
        {
            int result = 0;
            try
            {
                if (EmpCode != null)
                {
                    var query = dbConn.Query<StorageList>("select * from StorageList Where EmpCode = ?", EmpCode);
                    // Deletes only the first matching row. When none match, query[0] throws, the
                    // catch returns 0 and nothing is deleted.
                    result = dbConn.Delete(query[0]);

                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }

        }
        public static byte IntToByte(int i)
        {
            // Clamps to the byte range so Convert.ToByte below never overflows.
            if (i < 0)
            {
                return 0;
            }
            if (i > 255)
            {
                return 255;
            }
            else
            {
                return Convert.ToByte(i);
            }
        }
        // To Delete All Data from StorageList Table
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<StorageList>();
            }
            catch (Exception ex)
            {
                // Errors are shown as a toast and not rethrown.
                HelperToast.LongMessage(ex.Message);
            }
        }


        //for update existing data
        public void UpdateLeave(Profile objProfile)
        {
            // Loads the first row for this EmpCode. A null objProfile throws here, since it is
            // read before any check.
            var existing = dbConn.Query<StorageList>("select * from StorageList Where EmpCode = ?", objProfile.EmpCode).FirstOrDefault();
            if (existing != null)
            {
                existing.SLBalance = objProfile.SLBalance;
                existing.COFFBalance = objProfile.COFFBalance;
                existing.CLBalance = objProfile.CLBalance;
                existing.PLBalance = objProfile.PLBalance;
                // Only the four leave balances change, and every other column keeps its stored
                // value. With no stored row, nothing happens.
                dbConn.Update(existing);
            }
        }

        #endregion
    }
}
