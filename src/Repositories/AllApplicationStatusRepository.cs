/*
 * Keeps a local SQLite table of application status records in step with LstApplicationStatusDtl
 * objects from the service layer, and reads them back either whole or filtered. One
 * SQLiteConnection is opened in the constructor and shared by every method, so CreateTable must
 * have run on the database before Save, Update or the queries. Save tries an update on the row's
 * primary key and falls back to an insert. GetFilterData builds its WHERE clause and its
 * positional argument list side by side, so each "?" matches the value added in the same branch.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite.Net;
using SQLite.Net.Interop;
using HRMS.TableAttributes;
using System;
using HRMS.Controls;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HRMS
{
    public class AllApplicationStatusRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        /// <summary>
        /// Opens the connection that all later calls use; if opening throws, the exception is
        /// dropped and dbConn stays null.
        /// </summary>
        public AllApplicationStatusRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            try
            {
                if (dbConn == null)
                {
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// SQLite.Net creates the table from the AllApplicationStatus attributes if it is missing.
        /// </summary>
        public void CreateTable()
        {
            dbConn.CreateTable<AllApplicationStatus>();
        }

        public void DropTable()
        {
            dbConn.DropTable<AllApplicationStatus>();
        }

        // insert or update application status data
        public void Save(LstApplicationStatusDtl objLstApplicationStatusDtl)
        {
            try
            {
                if (objLstApplicationStatusDtl != null)
                {
                    // SQLite.Net's Update finds the row by the primary key declared on
                    // AllApplicationStatus and returns how many rows it changed.
                    var updatedRows = dbConn.Update(new AllApplicationStatus()
                    {
                        AppDate = objLstApplicationStatusDtl.AppDate,
                        AppNo = objLstApplicationStatusDtl.AppNo,
                        ApplicationFor = objLstApplicationStatusDtl.ApplicationFor,
                        AttnDate = objLstApplicationStatusDtl.AttnDate,
                        FromDate = objLstApplicationStatusDtl.FromDate,
                        Leave = objLstApplicationStatusDtl.Leave,
                        NoOfDays = objLstApplicationStatusDtl.NoOfDays,
                        NoofCoff = objLstApplicationStatusDtl.NoofCoff,
                        PunchTime = objLstApplicationStatusDtl.PunchTime,
                        Reason = objLstApplicationStatusDtl.Reason,
                        Status = objLstApplicationStatusDtl.Status,
                        ToDate = objLstApplicationStatusDtl.ToDate,
                        Type = objLstApplicationStatusDtl.Type,
                        TypeName = objLstApplicationStatusDtl.TypeName
                    });

                    // Zero changed rows means no row had that key yet, so the same values are
                    // inserted as a new row.
                    if (updatedRows == 0)
                    {
                        dbConn.Insert(new AllApplicationStatus()
                        {
                            AppDate = objLstApplicationStatusDtl.AppDate,
                            AppNo = objLstApplicationStatusDtl.AppNo,
                            ApplicationFor = objLstApplicationStatusDtl.ApplicationFor,
                            AttnDate = objLstApplicationStatusDtl.AttnDate,
                            FromDate = objLstApplicationStatusDtl.FromDate,
                            Leave = objLstApplicationStatusDtl.Leave,
                            NoOfDays = objLstApplicationStatusDtl.NoOfDays,
                            NoofCoff = objLstApplicationStatusDtl.NoofCoff,
                            PunchTime = objLstApplicationStatusDtl.PunchTime,
                            Reason = objLstApplicationStatusDtl.Reason,
                            Status = objLstApplicationStatusDtl.Status,
                            ToDate = objLstApplicationStatusDtl.ToDate,
                            Type = objLstApplicationStatusDtl.Type,
                            TypeName = objLstApplicationStatusDtl.TypeName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        // update application status data
        public void Update(LstApplicationStatusDtl objLstApplicationStatusDtl)
        {
            if (objLstApplicationStatusDtl != null)
            {
                dbConn.Update(new AllApplicationStatus()
                {
                    AppDate = objLstApplicationStatusDtl.AppDate,
                    AppNo = objLstApplicationStatusDtl.AppNo,
                    ApplicationFor = objLstApplicationStatusDtl.ApplicationFor,
                    AttnDate = objLstApplicationStatusDtl.AttnDate,
                    FromDate = objLstApplicationStatusDtl.FromDate,
                    Leave = objLstApplicationStatusDtl.Leave,
                    NoOfDays = objLstApplicationStatusDtl.NoOfDays,
                    NoofCoff = objLstApplicationStatusDtl.NoofCoff,
                    PunchTime = objLstApplicationStatusDtl.PunchTime,
                    Reason = objLstApplicationStatusDtl.Reason,
                    Status = objLstApplicationStatusDtl.Status,
                    ToDate = objLstApplicationStatusDtl.ToDate,
                    Type = objLstApplicationStatusDtl.Type,
                    TypeName = objLstApplicationStatusDtl.TypeName
                });
            }
        }

        public List<AllApplicationStatus> GetData()
        {
            // Reads every row in the table, with no ORDER BY.
            return dbConn.Table<AllApplicationStatus>().ToList();
        }

        public void DeleteAllData()
        {
            try
            {
                // A failure is shown to the user as a long toast instead of being thrown.
                this.dbConn.DeleteAll<AllApplicationStatus>();
            }
            catch (Exception ex)
            {
                HelperToast.LongMessage(ex.Message);
            }
        }

        public List<AllApplicationStatus> GetFilterData(string fromDate, string ToDate, string Status, string AppType)
        {
            string sql = string.Empty;
            List<object> args = new List<object>();
            sql += "Select * from AllApplicationStatus ";
            if ((!string.IsNullOrEmpty(fromDate) || !string.IsNullOrEmpty(ToDate) || !string.IsNullOrEmpty(Status) || !string.IsNullOrEmpty(AppType)))
            {
                // A condition that holds for any row with an AppDate, added so each filter below
                // can begin with "And".
                sql += " where AppDate=AppDate ";
            }
            if (!string.IsNullOrEmpty(fromDate) || !string.IsNullOrEmpty(ToDate))
            {
                // AppDate is text with day in characters 1-2, month in 4-5 and year in 7-10; it is
                // rebuilt as yyyy-mm-dd so BETWEEN compares in date order. fromDate and ToDate
                // must therefore be given as yyyy-mm-dd. If only one bound is given, the other is
                // bound as an empty string.
                sql += " And DATE(substr(AppDate, 7, 4) || '-' || substr(AppDate, 4, 2) || '-' || substr(AppDate, 1, 2)) between ? and ? ";
                args.Add(fromDate ?? string.Empty);
                args.Add(ToDate ?? string.Empty);
            }
            if (!string.IsNullOrEmpty(AppType))
            {
                sql += " And Type=? ";
                args.Add(AppType);
            }
            if (!string.IsNullOrEmpty(Status))
            {
                sql += " And Status=? ";
                args.Add(Status);
            }
            // Arguments are bound in the order added (dates, then Type, then Status), which is the
            // order of the "?" marks in sql.
            return dbConn.Query<AllApplicationStatus>(sql, args.ToArray());

        }
    }
}
