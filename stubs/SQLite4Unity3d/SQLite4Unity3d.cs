// Stand-in for the SQLite4Unity3d plugin (a Unity port of sqlite-net): hands on to the sqlite-net-pcl package.
using System;
using System.Collections.Generic;
using System.Reflection;
using SQLite;

namespace SQLite4Unity3d
{
    // sqlite-net honours only its own attribute types, so these two are read by SQLiteConnection below.
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    // The values are SQLite's own, as sqlite-net's flags are.
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4
    }

    // A sqlite-net connection that maps a property marked [PrimaryKey] (and [AutoIncrement]) of this
    // namespace as sqlite-net's primary key before a type is first used. sqlite-net can take such a key
    // from its flags only when the property is named id, as every row type of the game's is.
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        private readonly HashSet<Type> mapped = new HashSet<Type>();

        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags)
            : base(databasePath, (SQLite.SQLiteOpenFlags)(int)openFlags)
        {
        }

        private void Map(Type type)
        {
            lock (mapped)
            {
                if (!mapped.Add(type))
                {
                    return;
                }
            }
            CreateFlags flags = CreateFlags.None;
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.IsDefined(typeof(PrimaryKeyAttribute), true))
                {
                    if (!string.Equals(property.Name, "id", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new NotSupportedException("SQLite4Unity3d stand-in: [PrimaryKey] must be on a property named id (" + type.Name + "." + property.Name + ")");
                    }
                    flags |= CreateFlags.ImplicitPK;
                    if (property.IsDefined(typeof(AutoIncrementAttribute), true))
                    {
                        flags |= CreateFlags.AutoIncPK;
                    }
                }
            }
            GetMapping(type, flags);
        }

        public new TableQuery<T> Table<T>() where T : new()
        {
            Map(typeof(T));
            return base.Table<T>();
        }

        public new int Insert(object obj)
        {
            if (obj != null)
            {
                Map(obj.GetType());
            }
            return base.Insert(obj);
        }

        public new int Update(object obj)
        {
            if (obj != null)
            {
                Map(obj.GetType());
            }
            return base.Update(obj);
        }

        public new int Delete<T>(object primaryKey)
        {
            Map(typeof(T));
            return base.Delete<T>(primaryKey);
        }
    }
}
