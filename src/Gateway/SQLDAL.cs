/*
 * Runs raw SQL text against the configured database through one DBConnector per instance. Every
 * method closes the connection in a finally block, so it does not stay open between calls.
 * ExecuteQuery, Select and SelectDataTable report failures through Result, with ResultState false
 * and the exception message, instead of throwing. TableExists lets exceptions propagate. Only
 * TableExists binds a parameter; the other methods run the given text as is.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IXRARIO.DAL.Gateway
{
    public class SQLDAL 
    {
        private DBConnector dbCon;
        public SQLDAL()
        {
            dbCon = new DBConnector();
        }
        
        public Result ExecuteQuery(string SQL)
        {
            Result results = new Result();
            try
            {
                // If this check failed, the Result would come back with ResultState false and no
                // SqlError.
                if (dbCon.Connect != null)
                {
                    // Opens only when not already open, so this overload tolerates a connection
                    // left open.
                    if (dbCon.Connect.State != ConnectionState.Open)
                    {
                        dbCon.OpenConnection();
                    }
                    SqlCommand cmd = new SqlCommand(SQL, dbCon.Connect);
                    cmd.ExecuteNonQuery();
                    results.ResultState = true;
                }
            }
            catch (Exception ex)
            {
                results.ResultState = false;
                results.SqlError = ex.Message;
            }
            finally
            {
                // Runs on success and on failure. Closing a connection that is already closed does
                // nothing.
                dbCon.CloseConnection();
            }
            return results;
        }

        /// <summary>
        /// Runs all statements in one transaction: the first failing statement rolls back every
        /// earlier one. An empty list commits an empty transaction and reports success.
        /// </summary>
        public Result ExecuteQuery(List<string> SQL)
        {
            Result results = new Result();
            SqlTransaction transaction = null;

            try
            {
                if (dbCon.Connect != null)
                {
                    // Opens without checking state, unlike the single-statement overload. If this
                    // throws, the transaction is still null, so no rollback is attempted.
                    dbCon.OpenConnection();
                    transaction = dbCon.Connect.BeginTransaction();
                    foreach (string item in SQL)
                    {
                        SqlCommand cmd = new SqlCommand(item, dbCon.Connect);
                        cmd.Transaction = transaction;
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    results.ResultState = true;
                }
            }
            catch (Exception ex)
            {
                results.ResultState = false;
                results.SqlError = ex.Message;
                if (transaction != null)
                {
                    transaction.Rollback();
                }
            }
            finally
            {
                dbCon.CloseConnection();
            }

            return results;
        }

        /// <summary>
        /// The connection is not opened here. SqlDataAdapter.Fill opens a closed connection itself
        /// and restores its state afterwards. The table is stored in Data as an object, so callers
        /// must cast it.
        /// </summary>
        public Result Select(string SQL)
        {
            Result results = new Result();
            try
            {
                if (dbCon.Connect != null)
                {
                    SqlCommand consultaComando = new SqlCommand(SQL, dbCon.Connect);
                    SqlDataAdapter da = new SqlDataAdapter(consultaComando);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    results.ResultState = true;
                    results.Data = dt;


                }

            }
            catch (Exception ex)
            {
                results.ResultState = false;
                results.SqlError = ex.Message;
            }
            finally
            {
                dbCon.CloseConnection();
            }

            return results;
        }
        public Result SelectDataTable(string SQL)
        {
            Result results = new Result();
            try
            {
                if (dbCon.Connect != null)
                {
                    SqlCommand consultaComando = new SqlCommand(SQL, dbCon.Connect);
                    // A CommandTimeout of 0 means no time limit, so long queries are not cut off.
                    consultaComando.CommandTimeout = 0;
                    SqlDataAdapter da = new SqlDataAdapter(consultaComando);
                    DataTable dt = new DataTable();
                    // da.SelectCommand is the same command object, so this sets the same timeout
                    // again.
                    da.SelectCommand.CommandTimeout = 0; da.Fill(dt);
                    results.ResultState = true;
                    // Unlike Select, the result goes in the typed DataTable field, not in Data.
                    results.DataTable = dt;


                }

            }
            catch (Exception ex)
            {
                results.ResultState = false;
                results.SqlError = ex.Message;
            }
            finally
            {
                dbCon.CloseConnection();
            }

            return results;
        }

        // Check if table exist
        public bool TableExists(string tableName)
        {
            if (dbCon.Connect != null)
            {
                try
                {
                    dbCon.OpenConnection();
                    // The filter matches the name in any schema. A name present in two schemas
                    // gives a count of 2, which still means true.
                    SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = @tableName", dbCon.Connect);
                    // A null name is sent as DBNull. The comparison then matches no rows and the
                    // method returns false.
                    cmd.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    if (count > 0)
                    {
                        return true;
                    }
                }
                finally
                {
                    dbCon.CloseConnection();
                }
            }
            return false;
        }
    }


}
