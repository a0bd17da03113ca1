/*
 * Stores and looks up an employee's favorite pages in a local SQLite database through one
 * connection opened in the constructor. The add, remove and check methods validate the name and
 * employee code, then run their SQL. They report the outcome only through StatusMessage, turning
 * any exception into a message there, including their own validation failures. CheckFavoriteExists
 * signals a match by setting StatusMessage to "1", so callers read that property after the call.
 * GetAllFavAsync is the one lookup that returns data, and it lets exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using SQLite.Net;
using SQLite.Net.Interop;
using HRMS.TableAttributes;
namespace HRMS.TableRepository
{
    public class FavoriteRepository
    {
        /// <summary>
        /// Opened once in the constructor. If opening throws, it stays null, and every later call
        /// through it throws a NullReferenceException, which the catching methods turn into a
        /// StatusMessage.
        /// </summary>
        SQLiteConnection dbConn;
        public string StatusMessage { get; set; }

        // Create the database connection.
        public FavoriteRepository(ISQLitePlatform sqlitePlatform, string dbPath)
        {
            try
            {
                // Create the connection
                if (dbConn == null)
                {
                    dbConn = new SQLiteConnection(sqlitePlatform, dbPath);
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so construction still succeeds and this message
                // is the only trace of the failure.
                StatusMessage = string.Format("Error : {0}", ex.Message);
            }
        }

        // Create Database table
        public void CreateFavoriteTable()
        {
            dbConn.CreateTable<Favorite>();
        }

        // Remove database table
        public void DropTable()
        {
            dbConn.DropTable<Favorite>();
        }

        // Insert the new Favorite item in the favorite table.
        public void AddNewFavoriteAsync(string favname,string pagePath,string empCode)
        {
            int result = 0;
            try
            {
                // basic validation to ensure a name was entered
                if (string.IsNullOrEmpty(favname))
                    throw new Exception("Valid name required");
                if (string.IsNullOrEmpty(empCode))
                    throw new Exception("Valid Employee Code required");
                // Insert a new Favorite record into the favorite table.
                Favorite objFavorite = new Favorite { FavoriteName = favname, FavoritePagePath=pagePath,EmpCode = empCode};
                // Insert returns the number of rows added, normally 1, which is echoed into the
                // message. pagePath is stored without any check.
                result = dbConn.Insert(objFavorite);
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, favname);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", favname, ex.Message);
            }
        }

        // Remove the selected item from FavoriteList table.
        public void RemoveFavoriteAsync(string favname, string empCode)
        {
            try
            {
                // basic validation to ensure a name was entered
                if (string.IsNullOrEmpty(favname))
                    throw new Exception("Valid name required");
                if (string.IsNullOrEmpty(empCode))
                    throw new Exception("Valid Employee Code required");
                // The ? placeholders bind favname and empCode as parameters, in that order.
                var query = dbConn.Query<Favorite>("select * from FavoriteList Where FavoriteName = ? and  EmpCode = ?", favname, empCode);
                int result =0;
                foreach (var record in query)
                {
                    // result keeps only the last Delete's row count, so the message reflects the
                    // final matching row. With no matches the loop never runs, result stays 0 and
                    // the problem message is set.
                    result= dbConn.Delete(record);
                }
                if(result>0)
                    StatusMessage = string.Format("record deleted with (Name : {0})", favname);
                else
                    StatusMessage = string.Format("problem in delete record with (Name : {0})", favname);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to delete {0}. Error: {1}", favname, ex.Message);
            }
        }
        // Check whether the favorite exists for the employee.
        public void CheckFavoriteExists(string favname, string empCode)
        {
            try
            {
                // basic validation to ensure a name was entered
                if (string.IsNullOrEmpty(favname))
                    throw new Exception("Valid name required");
                if (string.IsNullOrEmpty(empCode))
                    throw new Exception("Valid Employee Code required");

                var query = dbConn.Query<Favorite>("select * from FavoriteList Where FavoriteName = ? and  EmpCode = ?", favname, empCode);
                // Count is the number of rows with this name and code, and any positive count is
                // reported as "1".
                if (query.Count > 0)
                {
                    StatusMessage = "1";
                }
                else
                {
                    StatusMessage = "record not found in favorite list";
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to check {0}. Error: {1}", favname, ex.Message);
            }
        }
        //for Get all Favorite List
        public List<Favorite> GetAllFavAsync(string empCode)
        {
            try
            {
                // basic validation to ensure an employee code was entered
                if (string.IsNullOrEmpty(empCode))
                    throw new Exception("Valid Employee Code required");

                // Returns an empty list when the employee has no favorites. Validation and
                // database errors reach the caller through the rethrow below.
                return dbConn.Query<Favorite>("select * from FavoriteList Where EmpCode = ?", empCode);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
