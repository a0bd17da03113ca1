/*
 * Caches resource names and resource bookings in two local SQLite tables. Both Save overloads work
 * as an upsert: they try Update first and fall back to Insert when no row was changed.
 * GetAllResourceName returns every stored resource. GetDataBookedResource builds a parameterized
 * query whose FromDate and ResourceId filters are each optional. CreateTable creates both tables,
 * DropTable drops both, and errors in the save and query methods are rethrown unchanged.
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
    public class ResourceManagementRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public ResourceManagementRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // Connection failures are swallowed here, leaving dbConn null so the first call on it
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
            { 

            }
        }

        // Create Database table
        public void CreateTable()
        {
            dbConn.CreateTable<ResourceName>();
            dbConn.CreateTable<BookedResource>();
        }

        // Remove database tables
        public void DropTable()
        {
            dbConn.DropTable<ResourceName>();
            dbConn.DropTable<BookedResource>();
        }

        //for data save
        public void Save(SbResourceName objSbResourceName)
        {
            try
            {
                if (objSbResourceName != null)
                {

                    // Update matches the row by the primary key Id and returns the number of rows
                    // changed. For example, saving Id "R1" the first time changes 0 rows and
                    // triggers the insert below, while saving it again changes 1 row and skips the
                    // insert.
                    int Save = dbConn.Update(new ResourceName()
                    {
                        Id = objSbResourceName.ResourceID,
                        Name = objSbResourceName.ResourceNm

                    });
                    if (Save == 0)
                    {
                        dbConn.Insert(new ResourceName()
                        {
                            Id = objSbResourceName.ResourceID,
                            Name = objSbResourceName.ResourceNm

                        });
                    }

                }
            }
            catch (Exception )
            {
                throw;
            }
        }
        //for data save
        public void Save(SbOnSelectResourceName objSbOnSelectResourceName)
        {
            try
            {
                if (objSbOnSelectResourceName != null)
                {
                    // Same upsert as the overload above, matched by BookedResource's primary key.
                    // A result of 0 means no booking had that key, so the full object is inserted
                    // instead.
                    int Save = dbConn.Update(new BookedResource()
                    {
                        RequestAppNo = objSbOnSelectResourceName.RequestAppNo,
                        ResourceId = objSbOnSelectResourceName.ResourceId,
                        FromDate = objSbOnSelectResourceName.FromDate,
                        RequestBy = objSbOnSelectResourceName.RequestBy,
                        ResourceName = objSbOnSelectResourceName.ResourceName,
                        SelfApprove = objSbOnSelectResourceName.SelfApprove,
                        ToDate = objSbOnSelectResourceName.ToDate
                    });
                    if (Save == 0)
                    {
                        dbConn.Insert(new BookedResource()
                        {
                            RequestAppNo = objSbOnSelectResourceName.RequestAppNo,
                            ResourceId = objSbOnSelectResourceName.ResourceId,
                            FromDate = objSbOnSelectResourceName.FromDate,
                            RequestBy = objSbOnSelectResourceName.RequestBy,
                            ResourceName = objSbOnSelectResourceName.ResourceName,
                            SelfApprove = objSbOnSelectResourceName.SelfApprove,
                            ToDate = objSbOnSelectResourceName.ToDate
                        });
                    }
                }
            }
            catch (Exception )
            {
                throw;
            }
        }

        // Get all data from ResourceManagement
        public List<ResourceName> GetAllResourceName()
        {
            return dbConn.Table<ResourceName>().ToList();
        }
        /// <summary>
        /// Empty strings count as absent filters, the same as null.
        /// </summary>
        public List<BookedResource> GetDataBookedResource(string ResourceId=null,string FromDate=null)
        {
            try
            {
                string query = string.Empty;
                List<object> args = new List<object>();
                 // The always-true "1=1" lets every optional filter be appended with a leading "
                 // and".
                 query += "Select * from BookedResource where 1=1";
                if (!string.IsNullOrEmpty(FromDate))
                {
                    query = query + " and FromDate=? ";
                    // args must stay in the same order as the ? placeholders: FromDate first, then
                    // ResourceId.
                    args.Add(FromDate);
                }
                if (!string.IsNullOrEmpty(ResourceId))
                {
                    query = query + " and ResourceId=? ";
                    args.Add(ResourceId);
                }
                // For example, ResourceId "R1" alone gives "Select * from BookedResource where 1=1
                // and ResourceId=? " with args ["R1"]. With neither filter, every booking is
                // returned.
                return dbConn.Query<BookedResource>(query, args.ToArray()).ToList();
            }
            catch (Exception )
            {
                throw;
            }
        }
    }
}
