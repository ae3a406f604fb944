/*
 * Maps a class to a database table by reflection: TableAttribute gives Schema.Name, each property
 * with ColumnAttribute gives a column, and KeyAttribute on such a property marks a key. Query text
 * is built here and run through Context.Connection, and rows are copied to and from TDatatable
 * objects by PopulateObject and PopulateDataTable. InsertOrUpdate reads the row matching the key
 * values, then either overwrites it or adds a new row, and sends the changed rows back with
 * UpdateDataTable. A type without TableAttribute makes the selects return nothing and
 * InsertOrUpdate do nothing.
 */
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace DatabaseIntegration
{
    /// <summary>
    /// TDatatable has no constraint, yet PopulateObject needs a public parameterless constructor,
    /// so a type without one fails only when rows are read.
    /// </summary>
    public class DbSet<TDatatable>
    {
        DbContext Context { get; set; }

        public DbSet (DbContext context)
        {
            Context = context;
        }

        #region Private Methods

        internal bool GetColumnAttribute(PropertyInfo prop, out ColumnAttribute columnAttribute)
        {
            return GetColumnAttribute(prop, out columnAttribute, out _);
        }

        /// <summary>
        /// Returns true only when the property has ColumnAttribute; primaryKey can be true only
        /// then, so KeyAttribute without ColumnAttribute is ignored.
        /// </summary>
        internal bool GetColumnAttribute(PropertyInfo prop, out ColumnAttribute columnAttribute, out bool primaryKey)
        {
            var result = prop.IsDefined(typeof(ColumnAttribute));
            columnAttribute = null;
            primaryKey = false;
            if (result)
            {
                columnAttribute = prop.GetCustomAttribute<ColumnAttribute>();
                primaryKey = prop.IsDefined(typeof(System.ComponentModel.DataAnnotations.KeyAttribute));
            }        
            return result;
        }

        internal bool GetTableAttribute(Type type, out TableAttribute tableAttribute)
        {
            var result = type.IsDefined(typeof(TableAttribute));
            tableAttribute = null;
            if (result)
            {
                tableAttribute = type.GetCustomAttribute<TableAttribute>();
            }
            return result;
        }

        /// <summary>
        /// For [Table("Client", Schema = "dbo")] this yields "DELETE  FROM dbo.Client"; without
        /// TableAttribute only "DELETE " is returned.
        /// </summary>
        internal string DeleteString()
        {
            StringBuilder queryBuilder = new StringBuilder();
            var type = typeof(TDatatable);

            queryBuilder.Append("DELETE ");

            if (GetTableAttribute(type, out var attrTable))
            {
                queryBuilder.Append(" FROM " + attrTable.Schema + "." + attrTable.Name);
            }

            return queryBuilder.ToString();
        }

        /// <summary>
        /// Columns appear in the order GetProperties returns them; for columns id and name on
        /// dbo.Client this gives "SELECT id,name FROM dbo.Client", and first adds FIRST after
        /// SELECT.
        /// </summary>
        internal string SelectString(bool first = false)
        {
            StringBuilder queryBuilder = new StringBuilder();
            var type = typeof(TDatatable);
            List<PropertyInfo> properties = new List<PropertyInfo>(type.GetProperties());

            queryBuilder.Append("SELECT ");

            if (first)
            {
                queryBuilder.Append(" FIRST ");
            }            

            foreach(var prop in properties)
            {
                if (GetColumnAttribute(prop, out var attrData))
                {
                    queryBuilder.Append(attrData.Name);
                    queryBuilder.Append(",");
                }
            }

            // Drops the comma after the last column; with no mapped column it removes the space
            // after SELECT instead.
            queryBuilder.Remove(queryBuilder.Length - 1, 1);

            if (GetTableAttribute(type, out var attrTable))
            {
                queryBuilder.Append(" FROM " + attrTable.Schema + "." + attrTable.Name);
            }

            return queryBuilder.ToString();
        }

        #endregion

        /// <summary>
        /// Key values are always quoted as text with single quotes doubled, so keys Id = 5 and Code
        /// = O'X give " WHERE Id= '5' AND Code= 'O''X'"; a null key value throws
        /// NullReferenceException at ToString.
        /// </summary>
        public void InsertOrUpdate(TDatatable datatable)
        {
            StringBuilder queryBuilder = new StringBuilder();
            StringBuilder keysBuilder = new StringBuilder();
            List<PropertyInfo> properties = new List<PropertyInfo>(datatable.GetType().GetProperties());

            keysBuilder.Append(" WHERE ");
            bool hasKey = false;
            foreach (var prop in properties)
            {
                if (GetColumnAttribute(prop, out var attrData, out var isKey))
                {
                    if (isKey)
                    {
                        if (hasKey)
                        {
                            keysBuilder.Append(" AND ");
                        }
                        hasKey = true;
                        keysBuilder.Append(attrData.Name);
                        keysBuilder.Append("= ");
                        keysBuilder.Append("'" + prop.GetValue(datatable, null).ToString().Replace("'", "''") +"'");
                    }
                }
            }

            var queryString = SelectString();
            queryBuilder.Append(queryString);
            // With no key property the select is unfiltered, and the first row returned, if any,
            // is the one overwritten.
            if (hasKey)
            {
                queryBuilder.Append(keysBuilder.ToString());
            }

            if (GetTableAttribute(datatable.GetType(), out var attrTable))
            {
                var query = new ODBCManager { CommandModel = queryBuilder.ToString() };

                using (DataTable dt = Context.Connection.GetDataTable(query, attrTable.Schema + "-"+ attrTable.Name, false))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // An existing row is overwritten column by column in place; otherwise a
                        // new row is appended to dt.
                        PopulateDataTable(datatable, dt.Rows[0]);
                    }
                    else
                    {
                        CreateDataRow(datatable, dt);
                    }

                    // GetChanges returns null when no row in dt was modified or added, and then no
                    // update is sent; the update receives the unfiltered select text, not the
                    // keyed query.
                    if (dt.GetChanges() != null)
                    {
                        var updateQuery = new ODBCManager { CommandModel = queryString };
                        Context.Connection.UpdateDataTable(dt.GetChanges(), updateQuery, false);
                    }                

                }
            }
        }

        /// <summary>
        /// Each returned row becomes a new object through PopulateObject; a type without
        /// TableAttribute yields an empty list without touching the connection.
        /// </summary>
        internal List<TDatatable> SelectList(string clause = "")
        {
            List<TDatatable> list = new List<TDatatable>();

            if (GetTableAttribute(typeof(TDatatable), out var attrTable))
            {
                var query = new ODBCManager { CommandModel = GetSelectQuery(clause) };

                using (DataTable dt = Context.Connection.GetDataTable(query, attrTable.Schema + "-" + attrTable.Name, false))
                    foreach (DataRow dr in dt.Rows)
                    {
                        TDatatable datatable = PopulateObject(dr);
                        list.Add(datatable);
                    }
            }

            return list;
        }

        /// <summary>
        /// Uses the same query as SelectList, without FIRST, and keeps only row zero; returns
        /// default, null for classes, when no row matches or TableAttribute is missing.
        /// </summary>
        internal TDatatable SelectFirstOrDefault(string clause = "")
        {
            TDatatable datatable = default;

            if (GetTableAttribute(typeof(TDatatable), out var attrTable))
            {
                var query = new ODBCManager { CommandModel = GetSelectQuery(clause) };

                using (DataTable dt = Context.Connection.GetDataTable(query, attrTable.Schema + "-" + attrTable.Name, false))
                {
                    if (dt.Rows.Count > 0)
                    {
                        datatable = PopulateObject(dt.Rows[0]);
                    }
                }
            }

            return datatable;
        }

        /// <summary>
        /// True only when ExecuteCommand reports exactly one row, so removing zero or several rows
        /// returns false; an empty clause sends DELETE without WHERE, which applies to the whole
        /// table.
        /// </summary>
        internal bool Delete(string clause = "")
        {
            var query = new ODBCManager { CommandModel = GetDeleteQuery(clause) };
            return Context.Connection.ExecuteCommand(query, false) == 1;
        }


        /// <summary>
        /// The clause is raw SQL text appended after WHERE as given; an empty or null clause leaves
        /// the select unfiltered.
        /// </summary>
        internal string GetSelectQuery(string clause = "")
        {
            var queryString = SelectString();

            if (!string.IsNullOrEmpty(clause))
            {
                queryString += " WHERE " + clause;
            }
            return queryString;
        }

        internal string GetDeleteQuery(string clause = "")
        {
            var queryString = DeleteString();

            if (!string.IsNullOrEmpty(clause))
            {
                queryString += " WHERE " + clause;
            }
            return queryString;
        }

        /// <summary>
        /// The row is filled before Rows.Add, so it enters the table in Added state and is picked
        /// up by GetChanges.
        /// </summary>
        internal void CreateDataRow(TDatatable datatable, DataTable dt)
        {
            DataRow dr = dt.NewRow();
            PopulateDataTable(datatable, dr);
            dt.Rows.Add(dr);
        }

        internal void PopulateDataTable(TDatatable datatable, DataRow dr)
        {
            List<PropertyInfo> properties = new List<PropertyInfo>(datatable.GetType().GetProperties());

            foreach (var prop in properties)
            {
                if (GetColumnAttribute(prop, out var attrData))
                {
                    var value = prop.GetValue(datatable, null);
                   // Null property values are stored as DBNull.Value, the DataRow form of a
                   // database null.
                   if (value == null)
                    {
                        value = DBNull.Value;
                    }

                    // Every mapped column name must exist in the row's table, otherwise the
                    // indexer throws ArgumentException.
                    dr[attrData.Name] = value;
                }
            }
        }

        internal TDatatable PopulateObject(DataRow dr)
        {
            TDatatable datatable = (TDatatable)Activator.CreateInstance(typeof(TDatatable));
            List<PropertyInfo> properties = new List<PropertyInfo>(datatable.GetType().GetProperties());

            foreach (var prop in properties)
            {
                if (GetColumnAttribute(prop, out var attrData))
                {
                    var value = dr[attrData.Name];
                    if (value is DBNull)
                    {
                        value = null;
                    }

                    // DBNull is turned back into null; SetValue throws ArgumentException when the
                    // stored type differs from the property type, for example an Int32 column read
                    // into a long property.
                    prop.SetValue(datatable, value);
                }
            }

            return datatable;
        }
    }
}
