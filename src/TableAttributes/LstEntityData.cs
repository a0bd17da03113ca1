using System;
using SQLite.Net.Attributes;

namespace HRMS.TableAttributes
{
    // A web-service result kept on the device for offline use: one row per key and employee.
    [Table("LstEntityData")]
    public class LstEntityData
    {
        /// <summary>
        /// Id is generated by SQLite on insert, so new rows leave it zero.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Key { get; set; }
        public string EmpCode { get; set; }
        public DateTime Date { get; set; }
        public string JsonResult { get; set; }
    }
}
