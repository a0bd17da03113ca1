/*
 * Caches newsletter items in a local SQLite table. Save copies each SbNewsLtr into a
 * NewsLetterDetail row, including ObjIsVisible and plus_minus_image. GetData returns every row and
 * DeleteAllData empties the table. The constructor opens the connection and swallows any failure,
 * leaving it null so later calls throw. CreateTable must have run before rows are saved or read.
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
    public class NewsLettersRepository
    {
        SQLiteConnection dbConn;
        ISQLitePlatform pf;
        string dbpath;
        public NewsLettersRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            pf = sqlitePlatform;
            dbpath = dbPath;
            // Connection failures end here silently, so dbConn stays null.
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
            dbConn.CreateTable<NewsLetterDetail>();
        }

        // Remove database table
        public void DropTable()
        {
            dbConn.DropTable<NewsLetterDetail>();
        }

        //for data save
        public void Save(SbNewsLtr objSbNewsLtr)
        {
            if (objSbNewsLtr != null)
            {
                // A null item is skipped. Otherwise every call inserts a new row with all six
                // fields copied across, without checking for an existing one.
                NewsLetterDetail objNewsLetterDetail = new NewsLetterDetail()
                { 
                  TapId=objSbNewsLtr.TapId,
                  ObjIsVisible=objSbNewsLtr.ObjIsVisible,
                  plus_minus_image=objSbNewsLtr.plus_minus_image,
                  NewsDate=objSbNewsLtr.NewsDate,
                  NewsDetails=objSbNewsLtr.NewsDetails,
                  NewsHeadline=objSbNewsLtr.NewsHeadline
                };
                dbConn.Insert(objNewsLetterDetail);
            }
        }

        // Get all data from NewLetterDetails
        public List<NewsLetterDetail> GetData()
        {
            // Returns all rows, with no filter or ordering applied here.
            return dbConn.Table<NewsLetterDetail>().ToList();
        }

        //Delete all data from Newsletter table
        public void DeleteAllData()
        {
            try
            {
                dbConn.DeleteAll<NewsLetterDetail>();
            }
            catch (Exception ex)
            {
                // The error is only shown as a long toast, and the caller continues as if the
                // delete succeeded.
                HelperToast.LongMessage(ex.Message);
            }
        }

    }
}
