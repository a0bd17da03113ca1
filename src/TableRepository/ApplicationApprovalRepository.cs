/*
 * Keeps the team's pending applications on the device in the CommanApproval table. Each public
 * Save overload maps one list type onto a CommanApproval row, sets AppType to its code and passes
 * it to the private Save, which updates the row when its AppNo is stored already and inserts it
 * otherwise. GetData reads back the rows of one AppType, optionally cut to a count, and DeleteData
 * removes rows by application number. In GetData, Save and DeleteData, database errors become a
 * toast and a result of 0 or an empty list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HRMS.TableAttributes;
using static HRMS.ServiceLayer.ServiceClasses;
using SQLite.Net;
using SQLite.Net.Interop;
using HRMS.Controls;

namespace HRMS.TableRepository
{
    /// <summary>
    /// Pending applications of the team waiting for the reporting officer's approval,
    /// kept for offline use. AppType is the application code: LA, OD, COFF, MP or LCEG.
    /// </summary>
    public class ApplicationApprovalRepository
    {
        /// <summary>
        /// Opened only in the constructor; nothing in this class opens it again, so if that open
        /// failed it stays null.
        /// </summary>
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;

        // Create the database connection.
        public ApplicationApprovalRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // An exception while opening is dropped, so constructing the repository never fails on
            // a bad path or platform.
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

        // Create CommanApproval Table
        public void CreateTable()
        {
            dbConn.CreateTable<CommanApproval>();
        }

        // Drop CommanApproval Table
        public void DropTable()
        {
            dbConn.DropTable<CommanApproval>();
        }

        #region CommanApproval Data

        // Get the stored applications of one type
        public List<CommanApproval> GetData(string key)
        {
            try
            {
                // Rows of every application type share one table, and this keeps only those whose
                // AppType equals key, e.g. "OD". On failure the caller gets an empty list, never
                // null.
                return dbConn.Query<CommanApproval>("select * from CommanApproval Where AppType = ?", key);
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
                return new List<CommanApproval>();
            }
        }

        // Get at most count stored applications of one type
        public List<CommanApproval> GetData(string key, string count)
        {
            List<CommanApproval> lstCommanApproval = GetData(key);
            int maxCount;
            // A count that is not a whole number leaves the list uncut. For 5 stored LA rows, "3"
            // gives the first 3 in query order, "all" gives all 5 and "-1" gives none.
            if (int.TryParse(count, out maxCount))
            {
                lstCommanApproval = lstCommanApproval.Take(maxCount).ToList();
            }
            return lstCommanApproval;
        }

        /// <summary>
        /// Null input saves nothing and returns 0, here and in each overload below; NoOfLeave goes
        /// to NoOfleave.
        /// </summary>
        public int Save(LeaveLst objLeaveLst)
        {
            if (objLeaveLst == null)
                return 0;
            return Save(new CommanApproval
            {
                AppNo = objLeaveLst.AppNo,
                EmpNm = objLeaveLst.EmpNm,
                FromDate = objLeaveLst.FromDate,
                ToDate = objLeaveLst.ToDate,
                NoOfleave = objLeaveLst.NoOfLeave,
                Reason = objLeaveLst.Reason,
                AppType = "LA"
            });
        }

        /// <summary>
        /// OD rows keep AppFromDt and AppTodt as the date range and NoOfDays in NoOfleave.
        /// </summary>
        public int Save(OnDutyLst objOnDutyLst)
        {
            if (objOnDutyLst == null)
                return 0;
            return Save(new CommanApproval
            {
                AppNo = objOnDutyLst.AppNo,
                EmpNm = objOnDutyLst.EmpNm,
                FromDate = objOnDutyLst.AppFromDt,
                ToDate = objOnDutyLst.AppTodt,
                NoOfleave = objOnDutyLst.NoOfDays,
                Reason = objOnDutyLst.Reason,
                AppType = "OD"
            });
        }

        /// <summary>
        /// COFF rows have no ToDate: AppFromDt is the only date, TotlOTHrs goes to TotalTime and
        /// NoofCoff to NoOfleave.
        /// </summary>
        public int Save(COFFLst objCOFFLst)
        {
            if (objCOFFLst == null)
                return 0;
            return Save(new CommanApproval
            {
                AppNo = objCOFFLst.AppNo,
                EmpNm = objCOFFLst.Emp_Nm,
                FromDate = objCOFFLst.AppFromDt,
                TotalTime = objCOFFLst.TotlOTHrs,
                NoOfleave = objCOFFLst.NoofCoff,
                Reason = objCOFFLst.Reason,
                AppType = "COFF"
            });
        }

        /// <summary>
        /// MP rows store AttnDt as FromDate and InOutTime as TotalTime, with AppFor kept beside
        /// them.
        /// </summary>
        public int Save(MissPunchLst objMissPunchLst)
        {
            if (objMissPunchLst == null)
                return 0;
            return Save(new CommanApproval
            {
                AppNo = objMissPunchLst.AppNo,
                EmpNm = objMissPunchLst.Emp_Nm,
                FromDate = objMissPunchLst.AttnDt,
                AppFor = objMissPunchLst.AppFor,
                TotalTime = objMissPunchLst.InOutTime,
                Reason = objMissPunchLst.Reason,
                AppType = "MP"
            });
        }

        /// <summary>
        /// LCEG rows put AppDt in FromDate and AttnDt in ToDate.
        /// </summary>
        public int Save(LCEGLst objLCEGLst)
        {
            if (objLCEGLst == null)
                return 0;
            return Save(new CommanApproval
            {
                AppNo = objLCEGLst.AppNo,
                EmpNm = objLCEGLst.Emp_Nm,
                FromDate = objLCEGLst.AppDt,
                ToDate = objLCEGLst.AttnDt,
                AppFor = objLCEGLst.AppFor,
                Reason = objLCEGLst.Reason,
                AppType = "LCEG"
            });
        }

        // insert the application, or update it if it is stored already
        int Save(CommanApproval objCommanApproval)
        {
            int result = 0;
            try
            {
                // The match is on AppNo alone, whatever the AppType, so any stored application
                // with the same number sends this row down the Update path.
                var query = dbConn.Query<CommanApproval>("select * from CommanApproval Where AppNo = ?", objCommanApproval.AppNo);
                if (query.Count > 0)
                {
                    result = dbConn.Update(objCommanApproval);
                }
                else
                {
                    result = dbConn.Insert(objCommanApproval);
                }
            }
            catch (Exception ex)
            {
                // Errors are toasted and reported as 0, so callers see a failure only through the
                // return value.
                HelperToast.LongMessage(ex.Message);
            }
            return result;
        }

        // Remove an application (approved or rejected) by its number
        public int DeleteData(CommanApproval objCommanApproval)
        {
            int result = 0;
            try
            {
                if (objCommanApproval != null)
                {
                    // Every row with this AppNo is removed, of any AppType, and the deleted rows
                    // are summed: 0 when none matched or the input was null.
                    var query = dbConn.Query<CommanApproval>("select * from CommanApproval Where AppNo = ?", objCommanApproval.AppNo);
                    foreach (var record in query)
                    {
                        result += dbConn.Delete(record);
                    }
                }
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
            return result;
        }

        public int DeleteData(LeaveLst objLeaveLst)
        {
            if (objLeaveLst == null)
                return 0;
            // Only AppNo is set, because the delete matches rows by number alone.
            return DeleteData(new CommanApproval { AppNo = objLeaveLst.AppNo });
        }

        #endregion
    }
}
