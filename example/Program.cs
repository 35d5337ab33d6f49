/*
 * Walks the data access layer through one round trip on a StockInfo table. It creates the table
 * when TableExists reports it missing, then replaces rows 1 to 3 with one ExecuteQuery call that
 * takes a list of statements. It reads the rows back with Select and maps the DataTable to
 * StockInfo objects, then updates and deletes row 3. Each call returns a Result, and its
 * ResultState picks which message is printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IXRARIO.DAL.Gateway;

namespace IXRARIO.DAL.Example
{
    public class Program
    {
        public static void Main()
        {
            var dal = new SQLDAL();
            if (!dal.TableExists("StockInfo"))
            {
                Result created = dal.ExecuteQuery("CREATE TABLE StockInfo (ID decimal(18,0), BranchId decimal(18,0), ProductId decimal(18,0), ReceivedQty int, SaleQty int, BalanceQty int, Cpu decimal(18,2), Rpu decimal(18,2))");
                Console.WriteLine("Created StockInfo: " + created.GetExecutetionMessage());
            }

            // The DELETE comes first so a second run does not add IDs 1 to 3 again; the tests show
            // that a list keeps all of its statements or none.
            Result saved = dal.ExecuteQuery(new List<string>
            {
                "DELETE FROM StockInfo WHERE ID IN (1, 2, 3)",
                "INSERT INTO StockInfo (ID, BranchId, ProductId, ReceivedQty, SaleQty, BalanceQty, Cpu, Rpu) VALUES (1, 1, 101, 50, 20, 30, 12.50, 15.00)",
                "INSERT INTO StockInfo (ID, BranchId, ProductId, ReceivedQty, SaleQty, BalanceQty, Cpu, Rpu) VALUES (2, 1, 102, 10, 10, 0, 7, 9.99)",
                "INSERT INTO StockInfo (ID, BranchId, ProductId, ReceivedQty, SaleQty, BalanceQty, Cpu, Rpu) VALUES (3, 2, 101, 25, NULL, 25, 12.50, NULL)"
            });
            Console.WriteLine(saved.ResultState ? saved.GetSaveMessage() : saved.GetFailMessage());

            Result selected = dal.Select("SELECT * FROM StockInfo ORDER BY ID");
            if (!selected.ResultState)
            {
                Console.WriteLine(selected.SqlError);
                return;
            }
            // Select leaves its rows as a DataTable in Data. Row 3's NULL SaleQty and Rpu come
            // back as null through DataTableToList.
            foreach (StockInfo stock in ((DataTable)selected.Data).DataTableToList<StockInfo>())
            {
                Console.WriteLine("ID {0}: branch {1}, product {2}, received {3}, sold {4}, balance {5}, CPU {6}, RPU {7}",
                    stock.ID, stock.BranchId, stock.ProductId, stock.ReceivedQty, stock.SaleQty, stock.BalanceQty, stock.Cpu, stock.Rpu);
            }

            Result updated = dal.ExecuteQuery("UPDATE StockInfo SET SaleQty = 5, BalanceQty = 20 WHERE ID = 3");
            Console.WriteLine(updated.ShowUpdateSuccessMsg());
            Result deleted = dal.ExecuteQuery("DELETE FROM StockInfo WHERE ID = 3");
            Console.WriteLine(deleted.ShowDeleteSuccessMsg());
        }
    }
}
