// Stands in for SQLite.Net-PCL (namespaces SQLite.Net, .Interop, .Async, .Attributes): the same calls, handed on to
// sqlite-net-pcl (namespace SQLite) over a real database file. Tables are built from the SQLite.Net attributes below.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SQLite.Net.Interop
{
	// The platform the connection runs on. Nothing of it is called; the platform head hands one to the app.
	public interface ISQLitePlatform
	{
	}
}

namespace SQLite.Net.Platform.Generic
{
	// The platform of this machine (sqlite-net-pcl's bundled native SQLite); what the host passes to the app.
	public class SQLitePlatformGeneric : SQLite.Net.Interop.ISQLitePlatform
	{
	}
}

namespace SQLite.Net.Async
{
	// Only named as a field type by the app.
	public class SQLiteAsyncConnection
	{
	}
}

namespace SQLite.Net.Attributes
{
	// Derives from sqlite-net-pcl's TableAttribute, so its queries (Table<T>()) find the same table name.
	[AttributeUsage(AttributeTargets.Class)]
	public class TableAttribute : global::SQLite.TableAttribute
	{
		public TableAttribute(string name) : base(name)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class AutoIncrementAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NotNullAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class UniqueAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class MaxLengthAttribute : Attribute
	{
		public MaxLengthAttribute(int length)
		{
			Value = length;
		}

		public int Value { get; private set; }
	}
}

namespace SQLite.Net
{
	using SQLite.Net.Attributes;
	using SQLite.Net.Interop;

	// A connection to the database file at dbPath. Several may be open on one file at once.
	public class SQLiteConnection : IDisposable
	{
		readonly global::SQLite.SQLiteConnection db;

		public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath)
		{
			db = new global::SQLite.SQLiteConnection(databasePath);
		}

		public int CreateTable<T>()
		{
			TableMap map = TableMap.For(typeof(T));
			string columns = string.Join(", ", map.Columns.Select(c => c.Declaration));
			db.Execute("CREATE TABLE IF NOT EXISTS " + Quote(map.Name) + " (" + columns + ")");
			foreach (ColumnMap column in map.Columns.Where(c => c.IsUnique))
			{
				db.Execute("CREATE UNIQUE INDEX IF NOT EXISTS " + Quote(map.Name + "_" + column.Name)
					+ " ON " + Quote(map.Name) + " (" + Quote(column.Name) + ")");
			}
			return 0;
		}

		public int DropTable<T>()
		{
			return db.Execute("DROP TABLE IF EXISTS " + Quote(TableMap.For(typeof(T)).Name));
		}

		public int DeleteAll<T>()
		{
			return db.Execute("DELETE FROM " + Quote(TableMap.For(typeof(T)).Name));
		}

		// Inserts a row from obj's properties; an auto-increment key is set on obj afterwards.
		public int Insert(object obj)
		{
			if (obj == null)
			{
				return 0;
			}
			TableMap map = TableMap.For(obj.GetType());
			ColumnMap[] columns = map.Columns.Where(c => !c.IsAutoIncrement).ToArray();
			int count;
			if (columns.Length == 0)
			{
				count = db.Execute("INSERT INTO " + Quote(map.Name) + " DEFAULT VALUES");
			}
			else
			{
				string names = string.Join(", ", columns.Select(c => Quote(c.Name)));
				string marks = string.Join(", ", columns.Select(c => "?"));
				count = db.Execute("INSERT INTO " + Quote(map.Name) + " (" + names + ") VALUES (" + marks + ")",
					columns.Select(c => c.Property.GetValue(obj)).ToArray());
			}
			ColumnMap autoKey = map.Columns.FirstOrDefault(c => c.IsAutoIncrement);
			if (autoKey != null)
			{
				long id = db.ExecuteScalar<long>("SELECT last_insert_rowid()");
				autoKey.Property.SetValue(obj, Convert.ChangeType(id, autoKey.Property.PropertyType));
			}
			return count;
		}

		// Updates the row with obj's primary key; returns the number of rows changed (0 when there is none).
		public int Update(object obj)
		{
			if (obj == null)
			{
				return 0;
			}
			TableMap map = TableMap.For(obj.GetType());
			ColumnMap key = map.RequireKey("update");
			ColumnMap[] columns = map.Columns.Where(c => c != key).ToArray();
			if (columns.Length == 0)
			{
				columns = new[] { key };
			}
			List<object> args = columns.Select(c => c.Property.GetValue(obj)).ToList();
			args.Add(key.Property.GetValue(obj));
			return db.Execute("UPDATE " + Quote(map.Name) + " SET " + string.Join(", ", columns.Select(c => Quote(c.Name) + " = ?"))
				+ " WHERE " + Quote(key.Name) + " = ?", args.ToArray());
		}

		// Deletes the row with obj's primary key.
		public int Delete(object objectToDelete)
		{
			TableMap map = TableMap.For(objectToDelete.GetType());
			ColumnMap key = map.RequireKey("delete");
			return db.Execute("DELETE FROM " + Quote(map.Name) + " WHERE " + Quote(key.Name) + " = ?",
				key.Property.GetValue(objectToDelete));
		}

		// Runs any statement with ? placeholders; the rows it returns are mapped to T by column name.
		public List<T> Query<T>(string query, params object[] args) where T : class, new()
		{
			return db.Query<T>(query, args);
		}

		public TableQuery<T> Table<T>() where T : class, new()
		{
			return new TableQuery<T>(db.Table<T>());
		}

		public void Dispose()
		{
			db.Dispose();
		}

		static string Quote(string name)
		{
			return "\"" + name + "\"";
		}
	}

	// The rows of one table, narrowed with Where (run as SQL by sqlite-net-pcl).
	public class TableQuery<T> : IEnumerable<T> where T : class, new()
	{
		readonly global::SQLite.TableQuery<T> query;

		internal TableQuery(global::SQLite.TableQuery<T> query)
		{
			this.query = query;
		}

		public TableQuery<T> Where(Expression<Func<T, bool>> predExpr)
		{
			return new TableQuery<T>(query.Where(predExpr));
		}

		public IEnumerator<T> GetEnumerator()
		{
			return query.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// How a class is stored: table name and columns, read from the SQLite.Net attributes.
	class TableMap
	{
		static readonly ConcurrentDictionary<Type, TableMap> maps = new ConcurrentDictionary<Type, TableMap>();

		public string Name;
		public ColumnMap[] Columns;

		public static TableMap For(Type type)
		{
			return maps.GetOrAdd(type, t => new TableMap(t));
		}

		TableMap(Type type)
		{
			TableAttribute table = type.GetCustomAttribute<TableAttribute>(true);
			Name = table != null ? table.Name : type.Name;
			Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				.Select(p => new ColumnMap(p))
				.ToArray();
		}

		public ColumnMap RequireKey(string action)
		{
			ColumnMap key = Columns.FirstOrDefault(c => c.IsPrimaryKey);
			if (key == null)
			{
				throw new NotSupportedException("Cannot " + action + " " + Name + ": it has no PK");
			}
			return key;
		}
	}

	class ColumnMap
	{
		public PropertyInfo Property;
		public string Name;
		public bool IsPrimaryKey;
		public bool IsAutoIncrement;
		public bool IsUnique;
		public string Declaration;

		public ColumnMap(PropertyInfo property)
		{
			Property = property;
			Name = property.Name;
			IsPrimaryKey = property.IsDefined(typeof(PrimaryKeyAttribute), true);
			IsAutoIncrement = property.IsDefined(typeof(AutoIncrementAttribute), true);
			IsUnique = property.IsDefined(typeof(UniqueAttribute), true);
			bool notNull = IsPrimaryKey || property.IsDefined(typeof(NotNullAttribute), true);
			MaxLengthAttribute maxLength = property.GetCustomAttribute<MaxLengthAttribute>(true);

			string declaration = "\"" + Name + "\" " + SqlType(property.PropertyType, maxLength);
			if (IsPrimaryKey)
			{
				declaration += " PRIMARY KEY";
			}
			if (IsAutoIncrement)
			{
				declaration += " AUTOINCREMENT";
			}
			if (notNull)
			{
				declaration += " NOT NULL";
			}
			Declaration = declaration;
		}

		// The column types of the property types the app's tables use (values bound as sqlite-net-pcl binds them).
		static string SqlType(Type type, MaxLengthAttribute maxLength)
		{
			if (type == typeof(string))
			{
				return maxLength != null ? "varchar(" + maxLength.Value + ")" : "varchar";
			}
			if (type == typeof(int) || type == typeof(long) || type == typeof(bool))
			{
				return "integer";
			}
			if (type == typeof(double))
			{
				return "float";
			}
			if (type == typeof(byte[]))
			{
				return "blob";
			}
			if (type == typeof(DateTime))
			{
				return "bigint";	// ticks, as sqlite-net-pcl stores and reads DateTime by default
			}
			throw new NotSupportedException("Don't know about " + type);
		}
	}
}
