/*
 * Extension methods that convert between DataTable rows and plain objects by reflection, matching
 * column names to public property names. DataTableToList creates one new T per row and copies each
 * matching column into it. ListToDataTable goes the other way: it builds one column per property
 * of T and one row per item. ToDataSet places that table in a new DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IXRARIO.DAL.Gateway
{
    public static class Extension
    {
        public static List<T> DataTableToList<T>(this DataTable table) where T : class, new()
        {
            // Any exception outside the per-property block, such as a null table, makes the method
            // return null rather than an empty list.
            try
            {
                List<T> list = new List<T>();
                foreach (var row in table.AsEnumerable())
                {
                    T obj = new T();

                    foreach (var prop in obj.GetType().GetProperties())
                    {
                        // A missing column, or a value that cannot be converted, is swallowed
                        // here. That property keeps its default and the row is still added.
                        try
                        {
                            object val = row[prop.Name];
                            // DBNull becomes null, which leaves a nullable property empty. A
                            // non-nullable value-type property would throw and fall into the empty
                            // catch.
                            if (val == System.DBNull.Value)
                            { val = null; }
                            else
                            { val = Convert.ChangeType(val, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType); }
                            prop.SetValue(obj, val, null);
                        }
                        catch
                        {
                        }
                    }

                    list.Add(obj);
                }

                return list;
            }
            catch
            {
                return null;
            }
        }
        public static DataTable ListToDataTable<T>(this IEnumerable<T> list)
        {
            Type type = typeof(T);

            using (DataTable dataTable = new DataTable())
            {
                var properties = type.GetProperties();

                foreach (var info in properties)
                {
                    Type fieldType = info.PropertyType;

                    // Check if the type is a nullable value-type
                    Type nullType = Nullable.GetUnderlyingType(fieldType);

                    if (nullType != null)
                    {
                        // The column uses the underlying type, such as decimal for decimal?,
                        // because DataColumn cannot hold Nullable<T>. Nulls are written as DBNull
                        // below.
                        fieldType = nullType;
                    }

                    dataTable.Columns.Add(info.Name, fieldType);
                }

                foreach (T entity in list)
                {
                    DataRow row = dataTable.NewRow();

                    foreach (var info in properties)
                    {
                        // Every property of T gets a column, so every property has a matching row
                        // cell.
                        row[info.Name] = info.GetValue(entity, null) ?? DBNull.Value;
                    }

                    dataTable.Rows.Add(row);
                }
                return dataTable;
            }
        }

        public static DataSet ToDataSet<T>(this IEnumerable<T> list)
        {
            using (DataSet ds = new DataSet())
            {
                var li = ListToDataTable<T>(list);
                ds.Tables.Add(li);
                return ds;
            }
        }
    }
}
