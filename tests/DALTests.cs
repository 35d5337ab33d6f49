/*
 * Checks the data access layer in two groups. ExtensionAndResultTests works on in-memory
 * DataTables and Result objects with no database. DatabaseTests starts the TDS server from the
 * stubs on port 14331 and drives SQLDAL and DBConnector through a real SqlClient connection. All
 * DatabaseTests share one server and one database file for the whole run, so each test creates
 * tables with names the others do not use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using IXRARIO.DAL.Gateway;
using IXRARIO.DAL.Stubs;
using Xunit;

namespace IXRARIO.DAL.Tests
{
    public class ExtensionAndResultTests
    {
        [Fact]
        public void DataTableToListMatchesColumnsByNameAndTurnsDBNullIntoNull()
        {
            var table = new DataTable();
            table.Columns.Add("ID", typeof(decimal));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Status", typeof(bool));
            table.Rows.Add(1m, "Acme", true);
            table.Rows.Add(2m, DBNull.Value, DBNull.Value);

            // Row 2 puts DBNull into both a string column and a bool column, and the asserts
            // expect null in both properties.
            List<SupplierInfo> suppliers = table.DataTableToList<SupplierInfo>();

            Assert.Equal(2, suppliers.Count);
            Assert.Equal("Acme", suppliers[0].Name);
            Assert.True(suppliers[0].Status);
            Assert.Equal(2m, suppliers[1].ID);
            Assert.Null(suppliers[1].Name);
            Assert.Null(suppliers[1].Status);
        }

        [Fact]
        public void ListToDataTableAndToDataSetMakeAColumnPerPropertyWithNullAsDBNull()
        {
            var stock = new List<StockInfo> { new StockInfo { ID = 1, ReceivedQty = 3, Cpu = 2.5m }, new StockInfo { ID = 2 } };

            DataTable table = stock.ListToDataTable();
            DataSet set = stock.ToDataSet();

            // The table gets one column per public property of StockInfo, whether or not it was
            // set. The second item's unset Cpu must come out as DBNull.
            Assert.Equal(typeof(StockInfo).GetProperties().Length, table.Columns.Count);
            Assert.Equal(typeof(int), table.Columns["ReceivedQty"].DataType);
            Assert.Equal(3, table.Rows[0]["ReceivedQty"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["Cpu"]);
            // ToDataSet carries the same rows, found here in its first table.
            Assert.Equal(2.5m, set.Tables[0].Rows[0]["Cpu"]);
        }

        [Fact]
        public void ResultMessagesFollowResultStateAndSqlError()
        {
            // Each message depends only on ResultState. The failure texts of the save, update and
            // delete messages end with SqlError, while GetExecutetionMessage leaves it out.
            var done = new Result { ResultState = true };
            var failed = new Result { ResultState = false, SqlError = "timeout" };

            Assert.Equal("Data Saved Successfully", done.GetSaveMessage());
            Assert.EndsWith("timeout", failed.GetFailMessage());
            Assert.Equal("Data Saved Successfully", done.GetExecutetionMessage());
            Assert.Equal("Data Saved Failed", failed.GetExecutetionMessage());
            Assert.Equal("Data Update Successfully...", done.ShowUpdateSuccessMsg());
            Assert.Equal("Data Update Fail timeout", failed.ShowUpdateSuccessMsg());
            Assert.Equal("Data Deleted Successfully...", done.ShowDeleteSuccessMsg());
            Assert.Equal("Data Deleted Fail timeout", failed.ShowDeleteSuccessMsg());
        }
    }

    // Runs the library against the SQL Server stand-in, started here on the port that App.config names.
    public class DatabaseTests
    {
        /// <summary>
        /// A static constructor runs once before the class is first used, so every test here talks
        /// to the same server. GetTempFileName makes an empty file, which SQLite opens as a new,
        /// empty database.
        /// </summary>
        static DatabaseTests()
        {
            SqlServerStandIn.Start(14331, Path.GetTempFileName());
        }

        [Fact]
        public void ExecuteQueryRunsAStatementAndReportsABadOne()
        {
            var dal = new SQLDAL();

            Assert.True(dal.ExecuteQuery("CREATE TABLE BranchProfile (ID decimal(18,0))").ResultState);
            Assert.True(dal.ExecuteQuery("INSERT INTO BranchProfile VALUES (1)").ResultState);
            // The missing table makes this statement fail; the Result must carry SqlError naming
            // the table, not throw.
            Result bad = dal.ExecuteQuery("INSERT INTO Nowhere VALUES (1)");

            // The single row shows that the failed insert left the earlier insert in place.
            Assert.Single(((DataTable)dal.Select("SELECT ID FROM BranchProfile").Data).Rows);
            Assert.False(bad.ResultState);
            Assert.Contains("Nowhere", bad.SqlError);
        }

        [Fact]
        public void ExecuteQueryWithAListKeepsAllStatementsOrNone()
        {
            var dal = new SQLDAL();
            dal.ExecuteQuery("CREATE TABLE TransferTemp (ID decimal(18,0), Quantity int)");

            Result kept = dal.ExecuteQuery(new List<string> { "INSERT INTO TransferTemp VALUES (1, 5)", "INSERT INTO TransferTemp VALUES (2, 6)" });
            // The second list fails on its second statement, so its first insert has to be undone.
            // The count of 2 then proves that only the first list's rows remain.
            Result undone = dal.ExecuteQuery(new List<string> { "INSERT INTO TransferTemp VALUES (3, 7)", "INSERT INTO Nowhere VALUES (4)" });

            Assert.True(kept.ResultState);
            Assert.False(undone.ResultState);
            Assert.NotNull(undone.SqlError);
            Assert.Equal(2, ((DataTable)dal.Select("SELECT ID FROM TransferTemp").Data).Rows.Count);
        }

        [Fact]
        public void SelectAndSelectDataTableGiveTypedRowsThatBecomeEntities()
        {
            var dal = new SQLDAL();
            // The setup results are not checked; the selects below would fail if this list had
            // been rolled back.
            dal.ExecuteQuery(new List<string>
            {
                "CREATE TABLE SupplierInfo (ID decimal(18,0), Name nvarchar(50), Status bit, CreateDate datetime, Products int)",
                "INSERT INTO SupplierInfo VALUES (1, 'Acme', 1, '2024-05-01 10:30:00', 12)",
                "INSERT INTO SupplierInfo VALUES (2, NULL, 0, NULL, 0)"
            });

            Result selected = dal.Select("SELECT * FROM SupplierInfo ORDER BY ID");
            Result selectedTable = dal.SelectDataTable("SELECT * FROM SupplierInfo ORDER BY ID");
            var table = (DataTable)selected.Data;
            List<SupplierInfo> suppliers = selectedTable.DataTable.DataTableToList<SupplierInfo>();

            Assert.True(selected.ResultState);
            // Each column's .NET type must follow its declared SQL type: decimal, nvarchar to
            // string, bit to bool, datetime to DateTime and int to int.
            Assert.Equal(new[] { typeof(decimal), typeof(string), typeof(bool), typeof(DateTime), typeof(int) },
                new[] { table.Columns[0].DataType, table.Columns[1].DataType, table.Columns[2].DataType, table.Columns[3].DataType, table.Columns[4].DataType });
            Assert.Equal(12, table.Rows[0]["Products"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["Name"]);
            // The datetime stored as text in SQLite must come back as the same DateTime after the
            // trip through the wire format.
            Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0), suppliers[0].CreateDate);
            Assert.Equal("Acme", suppliers[0].Name);
            Assert.False(suppliers[1].Status);
            Assert.Null(suppliers[1].Name);
            // A query on a missing table gives a failed Result from both Select and
            // SelectDataTable instead of an exception.
            Assert.False(dal.Select("SELECT * FROM Nowhere").ResultState);
            Assert.NotNull(dal.SelectDataTable("SELECT * FROM Nowhere").SqlError);
        }

        [Fact]
        public void TableExistsTellsCreatedTablesFromMissingOnes()
        {
            var dal = new SQLDAL();
            dal.ExecuteQuery("CREATE TABLE MenuPermission (ID decimal(18,0))");

            Assert.True(dal.TableExists("MenuPermission"));
            // ProductInfo is never created in this class's database, so it must be reported
            // missing.
            Assert.False(dal.TableExists("ProductInfo"));
        }

        [Fact]
        public void DBConnectorOpensClosesAndHandsABoundCommand()
        {
            var connector = new DBConnector();

            // OpenConnection returns the state that results, and Command is already bound to the
            // open Connection, so ExecuteScalar needs no further setup.
            Assert.Equal(ConnectionState.Open, connector.OpenConnection());
            Assert.Equal(ConnectionState.Open, connector.Connection.State);
            SqlCommand command = connector.Command;
            command.CommandText = "SELECT 40 + 2";
            // SQLite yields 40 + 2 as a long in a column with no declared type, so the server
            // sends it as int, and the boxed 42 compares equal to an int.
            Assert.Equal(42, command.ExecuteScalar());
            Assert.Equal(ConnectionState.Closed, connector.CloseConnection());
            Assert.Equal(ConnectionState.Closed, connector.Connection.State);
        }
    }
}
