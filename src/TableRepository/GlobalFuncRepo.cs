using System;
using System.Linq;
using HRMS.TableAttributes;
using SQLite.Net;

namespace HRMS.TableRepository
{
    /// <summary>
    /// Reads the web-service results kept on the device (table LstEntityData, written by AttendanceDtlRepository.SaveObject).
    /// </summary>
    public class GlobalFuncRepo
    {
        // The stored result for key (of the logged in employee), or null when none is stored.
        public string GetValue(string key)
        {
            SQLiteConnection dbConn = null;
            try
            {
                // Opens its own connection on every call; the finally block closes it even when
                // the read fails.
                dbConn = new SQLiteConnection(App._sqlitePlatform, App._dbpath);
                // If several rows exist for the key, the one with the latest Date wins.
                LstEntityData stored = dbConn.Table<LstEntityData>().ToList()
                    .Where(s => s.Key == key && s.EmpCode == App.MyEmployeeId)
                    .OrderByDescending(s => s.Date).FirstOrDefault();
                return stored != null ? stored.JsonResult : null;
            }
            catch (Exception)
            {
                // Any failure is reported the same way as "nothing stored".
                return null;
            }
            finally
            {
                IDisposable disposable = (object)dbConn as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
