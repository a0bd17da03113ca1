/*
 * Maps the ResourceName table, with one row per resource keyed by its string Id and holding its
 * Name.
 */
using SQLite.Net;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;
namespace HRMS.TableAttributes
{
    [Table("ResourceName")]
    public class ResourceName
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
