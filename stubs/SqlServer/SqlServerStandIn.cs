// Stand-in for SQL Server, which no registry serves: a small TDS 7.4 server on 127.0.0.1 that speaks
// the part of the protocol System.Data.SqlClient uses for the library's jobs and hands each SQL text to SQLite.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace IXRARIO.DAL.Stubs
{
    public static class SqlServerStandIn
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static long lastTransaction;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
            string file = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "ixrario.db");
            Start(port, file);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + ", data in " + file);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port, string file)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client, file)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Each client connection gets its own thread and its own SQLite connection to the one
        /// file. Every SQL text is run by SQLite, so a statement works only as far as SQLite
        /// accepts it, unlike SQL Server.
        /// </summary>
        private static void Serve(TcpClient client, string file)
        {
            using (client)
            using (var db = new SqliteConnection("Data Source=" + file))
            {
                db.Open();
                NetworkStream stream = client.GetStream();
                long transaction = 0;
                try
                {
                    while (true)
                    {
                        byte[] message = Receive(stream, out byte type);
                        var reply = new BinaryWriter(new MemoryStream());
                        int at = type == 0x12 || type == 0x10 ? 0 : BitConverter.ToInt32(message, 0);
                        if (type == 0x12)
                        {
                            reply.Write(new byte[] { 0x01, 0x00, 0x06, 0x00, 0x01, 0xFF, 0x02 });
                        }
                        else if (type == 0x10)
                        {
                            reply.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
                            reply.Write(Collation);
                            reply.Write(new byte[] { 0x00, 0xAD, 0x0A, 0x00, 0x01, 0x74, 0x00, 0x00, 0x04, 0x00, 0x0F, 0x00, 0x07, 0xD0 });
                            Done(reply, 0, 0, 0);
                        }
                        else if (type == 0x01)
                        {
                            Run(db, Encoding.Unicode.GetString(message, at, message.Length - at), null, null, reply);
                        }
                        else if (type == 0x03)
                        {
                            var names = new List<string>();
                            var values = new List<string>();
                            for (at += 6; at < message.Length;)
                            {
                                // Every parameter is read as a Unicode string behind a fixed-size
                                // type header and is handed to SQLite as text or null, whereas SQL
                                // Server decodes each parameter by its own type.
                                names.Add(Encoding.Unicode.GetString(message, at + 1, message[at] * 2));
                                at += message[at] * 2 + 10;
                                int length = BitConverter.ToUInt16(message, at);
                                values.Add(length == 0xFFFF ? null : Encoding.Unicode.GetString(message, at + 2, length));
                                at += 2 + (length == 0xFFFF ? 0 : length);
                            }
                            Run(db, values[0], names, values, reply);
                        }
                        else if (type == 0x0E)
                        {
                            int request = BitConverter.ToUInt16(message, at);
                            bool begin = request == 5;
                            if (begin)
                            {
                                transaction = Interlocked.Increment(ref lastTransaction);
                            }
                            var change = new byte[] { 0xE3, 0x0B, 0x00, (byte)(begin ? 8 : request == 7 ? 9 : 10), (byte)(begin ? 8 : 0), 8, 0, 0, 0, 0, 0, 0, 0, 0 };
                            BitConverter.GetBytes(transaction).CopyTo(change, begin ? 5 : 6);
                            reply.Write(change);
                            // Transaction requests become SQLite BEGIN, COMMIT or ROLLBACK. Any
                            // request other than 5 or 7 is treated as a rollback, whereas SQL
                            // Server has further request kinds.
                            Run(db, begin ? "BEGIN" : request == 7 ? "COMMIT" : "ROLLBACK", null, null, reply);
                        }
                        Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] Receive(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            do
            {
                stream.ReadExactly(header);
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
            }
            while ((header[1] & 0x01) == 0);
            type = header[0];
            return message.ToArray();
        }

        private static void Send(Stream stream, byte[] data)
        {
            int at = 0;
            do
            {
                int length = Math.Min(4088, data.Length - at);
                stream.Write(new byte[] { 0x04, (byte)(at + length == data.Length ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0 });
                stream.Write(data, at, length);
                at += length;
            }
            while (at < data.Length);
        }

        private static void Done(BinaryWriter reply, short status, short command, long count)
        {
            reply.Write((byte)0xFD);
            reply.Write(status);
            reply.Write(command);
            reply.Write(count);
        }

        // Runs one SQL text on SQLite and writes its result sets, row count or error as TDS tokens.
        private static void Run(SqliteConnection db, string sql, List<string> names, List<string> values, BinaryWriter reply)
        {
            var command = db.CreateCommand();
            // Only information_schema.tables is rewritten, into a one-column list of table names
            // from sqlite_master compared without case; SQL Server's view also has catalog, schema
            // and type columns.
            command.CommandText = Regex.Replace(sql, @"information_schema\.tables", "(SELECT name COLLATE NOCASE AS table_name FROM sqlite_master WHERE type = 'table')", RegexOptions.IgnoreCase);
            for (int i = 2; names != null && i < names.Count; i++)
            {
                command.Parameters.AddWithValue(names[i], (object)values[i] ?? DBNull.Value);
            }
            try
            {
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0)
                        {
                            WriteRows(reader, reply);
                        }
                    }
                    while (reader.NextResult());
                    Done(reply, (short)(reader.RecordsAffected < 0 ? 0 : 0x10), 0, Math.Max(0, reader.RecordsAffected));
                }
            }
            catch (Exception ex)
            {
                reply.Write((byte)0xAA);
                reply.Write((short)(14 + 2 * ex.Message.Length));
                // Every failure is sent with error number 50000 and SQLite's own message, whereas
                // SQL Server gives each error its own number and text.
                reply.Write(50000);
                reply.Write((short)0x1001);
                reply.Write((short)ex.Message.Length);
                reply.Write(Encoding.Unicode.GetBytes(ex.Message));
                reply.Write((short)0);
                reply.Write(0);
                Done(reply, 0x02, 0, 0);
            }
        }

        // Writes one result set: each column takes its SQL Server type from its declared type, else from its values.
        private static void WriteRows(SqliteDataReader reader, BinaryWriter reply)
        {
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            reply.Write((byte)0x81);
            reply.Write((short)reader.FieldCount);
            var kinds = new string[reader.FieldCount];
            var scales = new byte[reader.FieldCount];
            for (int i = 0; i < kinds.Length; i++)
            {
                string declared = reader.GetDataTypeName(i).ToLowerInvariant();
                if (declared.Length == 0 || declared == "blob")
                {
                    object sample = rows.Find(row => !(row[i] is DBNull))?[i];
                    // A column with no declared type takes int or float from its first non-null
                    // value, else nvarchar; SQL Server reports the column's real type.
                    declared = sample is long ? "int" : sample is double ? "float" : "";
                }
                kinds[i] = declared.Contains("bit") ? "bit" : declared.Contains("bigint") ? "bigint" : declared.Contains("int") ? "int"
                    : declared.Contains("dec") || declared.Contains("num") || declared.Contains("money") ? "decimal"
                    : declared.Contains("float") || declared.Contains("real") || declared.Contains("double") ? "float"
                    : declared.Contains("date") ? "datetime" : "nvarchar";
                if (kinds[i] == "decimal")
                {
                    foreach (object[] row in rows.FindAll(row => !(row[i] is DBNull)))
                    {
                        row[i] = Convert.ToDecimal(row[i], CultureInfo.InvariantCulture);
                        scales[i] = Math.Max(scales[i], ((decimal)row[i]).Scale);
                    }
                }
                reply.Write(0);
                reply.Write((short)1);
                switch (kinds[i])
                {
                    case "bit": reply.Write(new byte[] { 0x68, 1 }); break;
                    case "bigint": reply.Write(new byte[] { 0x26, 8 }); break;
                    case "int": reply.Write(new byte[] { 0x26, 4 }); break;
                    // Decimal columns go out with precision 38 and the largest scale found among
                    // the returned values, not the declared scale as in SQL Server. For example, a
                    // decimal(18,2) column holding 12.50 comes back from SQLite as 12.5 and is
                    // sent with scale 1.
                    case "decimal": reply.Write(new byte[] { 0x6A, 17, 38, scales[i] }); break;
                    case "float": reply.Write(new byte[] { 0x6D, 8 }); break;
                    case "datetime": reply.Write(new byte[] { 0x6F, 8 }); break;
                    default: reply.Write(new byte[] { 0xE7, 0x40, 0x1F }); reply.Write(Collation); break;
                }
                string name = reader.GetName(i);
                reply.Write((byte)name.Length);
                reply.Write(Encoding.Unicode.GetBytes(name));
            }
            foreach (object[] row in rows)
            {
                reply.Write((byte)0xD1);
                for (int i = 0; i < kinds.Length; i++)
                {
                    object value = row[i];
                    if (value is DBNull)
                    {
                        reply.Write(kinds[i] == "nvarchar" ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
                        continue;
                    }
                    switch (kinds[i])
                    {
                        case "bit": reply.Write((byte)1); reply.Write(Convert.ToBoolean(value, CultureInfo.InvariantCulture)); break;
                        case "bigint": reply.Write((byte)8); reply.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
                        case "int": reply.Write((byte)4); reply.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture)); break;
                        case "float": reply.Write((byte)8); reply.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
                        case "decimal":
                            var number = new SqlDecimal((decimal)value);
                            number = SqlDecimal.AdjustScale(number, scales[i] - number.Scale, false);
                            reply.Write((byte)17);
                            reply.Write(number.IsPositive);
                            foreach (int part in number.Data)
                            {
                                reply.Write(part);
                            }
                            break;
                        case "datetime":
                            DateTime date = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                            reply.Write((byte)8);
                            reply.Write((date.Date - new DateTime(1900, 1, 1)).Days);
                            reply.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                            break;
                        default:
                            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                            reply.Write((short)text.Length);
                            reply.Write(text);
                            break;
                    }
                }
            }
            Done(reply, 0x11, 0xC1, rows.Count);
        }
    }
}
