/*
 * Caches job vacancy details in a local SQLite VacancyDetail table. Save inserts a row copied from
 * a service-layer LstVacancyDtl and Update rewrites one. IsUniqueVacancyNoExist reports whether a
 * vacancy number is already stored. GetData returns every row and DeleteAllData empties the table.
 * The constructor swallows connection failures, leaving the connection null.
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
    public class VacancyRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public VacancyRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // A failed connection leaves dbConn null, and the error is not reported anywhere.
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
            dbConn.CreateTable<VacancyDetail>();
        }

        // Remove database table
        public void DropTable()
        {
            dbConn.DropTable<VacancyDetail>();
        }

        //for data save
        public void Save(LstVacancyDtl objLstVacancyDtl)
        {
            // A null argument is ignored. Otherwise a new row is inserted with all seven fields
            // copied, whether or not that VcnNo is already stored.
            if (objLstVacancyDtl != null)
            {
                VacancyDetail objVacancyDetail = new VacancyDetail()
                {
                    VcnNo = objLstVacancyDtl.VcnNo,
                    DeptNm=objLstVacancyDtl.DeptNm,
                    DesgNm=objLstVacancyDtl.DesgNm,
                    EduNm=objLstVacancyDtl.EduNm,
                    VcnEdu=objLstVacancyDtl.VcnEdu,
                    VcnExpReq=objLstVacancyDtl.VcnExpReq,
                    VcnPosts=objLstVacancyDtl.VcnPosts
                };
                dbConn.Insert(objVacancyDetail);
            }
        }


        //Update existing data
        public void Update(LstVacancyDtl objLstVacancyDtl)
        {
            if (objLstVacancyDtl != null)
            {
                VacancyDetail objVacancyDetail = new VacancyDetail()
                {
                    VcnNo = objLstVacancyDtl.VcnNo,
                    DeptNm = objLstVacancyDtl.DeptNm,
                    DesgNm = objLstVacancyDtl.DesgNm,
                    EduNm = objLstVacancyDtl.EduNm,
                    VcnEdu = objLstVacancyDtl.VcnEdu,
                    VcnExpReq = objLstVacancyDtl.VcnExpReq,
                    VcnPosts = objLstVacancyDtl.VcnPosts
                };
                // Update matches the row by VacancyDetail's primary key. Its result is discarded,
                // so the caller cannot tell whether any row changed.
                dbConn.Update(objVacancyDetail);
            }
        }

        //Check if VacancyNo is Alredy exist
        public bool IsUniqueVacancyNoExist(string VacancyNo)
        {
            // Scans every row in memory. For example, with stored numbers "V1" and "V2", the
            // argument "V2" gives true and "V3" gives false.
            var list = dbConn.Table<VacancyDetail>().ToList();
            if (list != null && list.Count > 0
                && list.Any(s => s.VcnNo == VacancyNo))
                return true;
            else
                return false;
        }
        // Get all data from Database
        public List<VacancyDetail> GetData()
        {
            // Returns all rows, with no filter applied.
            return dbConn.Table<VacancyDetail>().ToList();
        }

        //Delete all data from VacancyDetail table
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<VacancyDetail>();
            }
            catch (Exception ex)
            {
                // Errors are shown as a toast and not rethrown, so the caller continues as if the
                // table were emptied.
                HelperToast.LongMessage(ex.Message);
            }
        }

    }
}
