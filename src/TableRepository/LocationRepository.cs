/*
 * Records GPS location samples and check-in/out entries in a local SQLite database. The
 * constructor opens the connection without a try, so a failure there reaches the caller.
 * CreateLocationTrackTable creates both tables. After that, AddNewLocationAsync inserts samples,
 * UpdateLocationAsync restamps every stored sample with a new employee code and device ID, and
 * RemoveLocationAsync clears them. Check-in/out rows are added by AddCheckInOut and read back
 * newest first.
 */
using SQLite.Net;
using System;
using SQLite.Net.Interop;
using System.Collections.Generic;
using System.Linq;
using HRMS.TableAttributes;
namespace HRMS.TableRepository {
	public class LocationRepository {
        SQLiteConnection dbConn;
        public string StatusMessage { get; set; }

        // Create the database connection.
        public LocationRepository(ISQLitePlatform sqlitePlatform,string dbPath) {

            if(dbConn == null){
                dbConn=new SQLiteConnection(sqlitePlatform, dbPath);
            }
		}

        // Create Database table
        public void CreateLocationTrackTable() {
			dbConn.CreateTable<LocationTracking>();
			dbConn.CreateTable<tbl_CheckInOut>();
		}

		// Insert the new location in the LocationTrack table.
		public void AddNewLocationAsync(string dateTime, double latitute,double longitude,string empCode,string deviceID,string placeName) {
            try
            {             
                // Each call inserts one row, with the arguments mapped one-to-one onto the
                // LocationTracking columns.
                dbConn.Insert(new LocationTracking
                {
                    GPS_Track_DateTime = dateTime,
                    Latitude = latitute, 
                    Longitude = longitude,
                    EmpCd =empCode,
                    DeviceID = deviceID,
                    PlaceName=placeName
                });
                StatusMessage = string.Format("location added with latitude {0} and longitude {1}.", latitute,longitude);
			}
            catch (Exception )
            {
                // The exception detail is dropped, and only this fixed message is left.
                StatusMessage = string.Format("Failed to add location");
            }
		}
		
		//for Get all LocationTrack List
		public List<LocationTracking> GetAllLocationAsync() {
			try {
				return dbConn.Table<LocationTracking>().ToList();
			} catch (Exception) {
				// Returns null rather than an empty list to signal failure, which is why
				// UpdateLocationAsync checks for it.
				return null;
			}
		}

        //for update the new device Id and EmpCode
        public void UpdateLocationAsync(string empCode, string deviceId)
        {
            try
            {
                List<LocationTracking> lstRecord = GetAllLocationAsync();
                if (lstRecord != null && lstRecord.Count > 0)
                {
                    // Every stored row gets the same EmpCd and DeviceID, with one Update call per
                    // row. For example, 3 stored samples mean 3 updates.
                    foreach (LocationTracking currentLocation in lstRecord)
                    {
                        currentLocation.EmpCd = empCode;
                        currentLocation.DeviceID = deviceId;
                        dbConn.Update(currentLocation);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Remove database table
        public void DropTable()
        {
            // Drops only LocationTracking. The tbl_CheckInOut table created alongside it is left
            // in place.
            dbConn.DropTable<LocationTracking>();
        }

		//Remove old location from the table.
		public void RemoveLocationAsync() {
            try
            {
                // The DELETE is run through Query. On failure the exception is swallowed and
                // StatusMessage keeps its previous value.
                dbConn.Query<LocationTracking>("DELETE FROM [LocationTracking]");
				StatusMessage = "location records deleted succesfully.";
			}
            catch (Exception )
            {
			}
		}
        // Insert a posted check in/out in the CheckInOut table.
        public void AddCheckInOut(tbl_CheckInOut checkInOut)
        {
            // Not wrapped in a try, so insert failures reach the caller.
            dbConn.Insert(checkInOut);
        }

        // Get all check in/out data, newest first
        public List<tbl_CheckInOut> GetData_CheckInout()
        {
            try
            {
                // All rows are loaded first, then sorted in memory by Datetime descending. Null is
                // returned on any failure.
                return dbConn.Table<tbl_CheckInOut>().ToList().OrderByDescending(x => x.Datetime).ToList();
            }
            catch (Exception )
            {
                return null;
            }
        }
    }
}
