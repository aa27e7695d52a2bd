// Stand-in for SQL Server: a small TDS 7.4 server on 127.0.0.1 for System.Data.SqlClient.
// It handles only what the NorriTo data layers send (login without encryption, SQL batches,
// sp_executesql, transactions) and keeps its data in SQLite through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Accepts TDS connections; each gets its own SQLite connection to one database file.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string connectionString;
        private readonly Dictionary<string, string> declaredTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Builds a fresh database from the T-SQL schema file.
        /// </summary>
        public TdsServer(int port, string schemaFile)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Every start creates a new database file, so nothing written in an earlier run is
            // seen, unlike SQL Server, whose databases keep their data across restarts.
            string file = Path.Combine(Path.GetTempPath(), "norrito-standin-" + Guid.NewGuid().ToString("N") + ".db");
            connectionString = new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString();
            using (SqliteConnection db = new SqliteConnection(connectionString))
            {
                db.Open();
                Run(db, "PRAGMA journal_mode=WAL;");
                Run(db, TSqlRewriter.Schema(File.ReadAllText(schemaFile)));
                List<string> tables = new List<string>();
                using (SqliteCommand cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table'", db))
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read()) tables.Add(r.GetString(0));
                foreach (string table in tables)
                {
                    using (SqliteCommand cmd = new SqliteCommand("PRAGMA table_info([" + table + "])", db))
                    using (SqliteDataReader r = cmd.ExecuteReader())
                        while (r.Read()) declaredTypes[r.GetString(1)] = r.GetString(2);
                }
            }
            // Only loopback connections are accepted, where SQL Server can listen on any address.
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                client.NoDelay = true;
                TdsSession session = new TdsSession(client, connectionString, declaredTypes);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        private static void Run(SqliteConnection db, string sql)
        {
            using (SqliteCommand cmd = new SqliteCommand(sql, db)) cmd.ExecuteNonQuery();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// One client connection: reads TDS messages and answers them.
    /// </summary>
    internal sealed class TdsSession
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06,
            TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;

        /// <summary>
        /// Chinese_PRC_CI_AS: LCID 0x0804 (code page 936), case-insensitive, sort id 0.
        /// </summary>
        internal static readonly byte[] Collation = { 0x04, 0x08, 0x90, 0x01, 0x00 };

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly SqliteConnection db;
        private readonly Dictionary<string, string> declaredTypes;
        private int packetSize = 4096;
        private SqliteTransaction transaction;
        private long transactionId;

        public TdsSession(TcpClient client, string connectionString, Dictionary<string, string> declaredTypes)
        {
            this.client = client;
            stream = client.GetStream();
            db = new SqliteConnection(connectionString);
            this.declaredTypes = declaredTypes;
        }

        public void Run()
        {
            try
            {
                db.Open();
                using (SqliteCommand cmd = new SqliteCommand("PRAGMA busy_timeout=30000;", db)) cmd.ExecuteNonQuery();
                byte type, status;
                byte[] message;
                while ((message = ReadMessage(out type, out status)) != null)
                {
                    // RESETCONNECTION: a pooled connection is reused; undo what it left open.
                    if ((status & 0x08) != 0 && (status & 0x10) == 0 && transaction != null)
                    {
                        // The reset only rolls back the open transaction, while SQL Server's
                        // connection reset also clears the session's temporary tables and SET
                        // options.
                        transaction.Rollback();
                        transaction = null;
                    }
                    Handle(type, message);
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                if (transaction != null) transaction.Dispose();
                db.Dispose();
                client.Dispose();
            }
        }

        private void Handle(byte type, byte[] message)
        {
            TokenWriter w = new TokenWriter();
            switch (type)
            {
                case PreLogin:
                    Send(PreLoginResponse());
                    return;
                case Login7:
                    int requested = BitConverter.ToInt32(message, 8);
                    int size = requested >= 512 && requested <= 32767 ? requested : 4096;
                    // Credentials and the requested database in the login message are never read,
                    // so every login succeeds with database NorriTo, whereas SQL Server
                    // authenticates the login and opens the database it names.
                    w.EnvChange(1, "NorriTo", "master");
                    w.EnvChangeBytes(7, Collation, new byte[0]);
                    w.EnvChange(4, size.ToString(), "4096");
                    w.LoginAck();
                    w.Done(0xFD, 0, 0, 0);
                    Send(w.ToArray());
                    packetSize = size;
                    return;
                case SqlBatch:
                    {
                        int offset = BitConverter.ToInt32(message, 0);
                        string sql = Encoding.Unicode.GetString(message, offset, message.Length - offset);
                        Execute(w, sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), false);
                        break;
                    }
                case Rpc:
                    {
                        RpcRequest request;
                        try { request = RpcRequest.Parse(message); }
                        catch (Exception e) when (e is NotSupportedException || e is EndOfStreamException)
                        {
                            w.Error(e.Message);
                            w.Done(0xFE, 0x02, 0, 0);
                            break;
                        }
                        Execute(w, request.Statement, request.Parameters, true);
                        break;
                    }
                case TransactionManager:
                    TransactionRequest(w, message);
                    break;
                case Attention:
                    // Attention only gets a DONE with the attention bit and nothing is cancelled,
                    // because each message has already run to its end before the next is read; SQL
                    // Server stops the running batch.
                    w.Done(0xFD, 0x20, 0, 0);
                    break;
                default:
                    w.Error("The stand-in does not handle TDS message type " + type + ".");
                    w.Done(0xFD, 0x02, 0, 0);
                    break;
            }
            Send(w.ToArray());
        }

        private void TransactionRequest(TokenWriter w, byte[] message)
        {
            int offset = BitConverter.ToInt32(message, 0);
            int request = BitConverter.ToUInt16(message, offset);
            byte[] descriptor = BitConverter.GetBytes(transactionId);
            if (request == 5)
            {
                // TM_BEGIN_XACT
                transaction = db.BeginTransaction();
                transactionId++;
                w.EnvChangeBytes(8, BitConverter.GetBytes(transactionId), new byte[0]);
            }
            else if (request == 7 || request == 8)
            {
                // TM_COMMIT_XACT or TM_ROLLBACK_XACT
                if (transaction != null)
                {
                    if (request == 7) transaction.Commit(); else transaction.Rollback();
                    transaction.Dispose();
                    transaction = null;
                }
                w.EnvChangeBytes((byte)(request == 7 ? 9 : 10), new byte[0], descriptor);
            }
            w.Done(0xFD, 0, 0, 0);
        }

        /// <summary>
        /// Runs each statement of the batch; an RPC reports them as DONEINPROC, then DONEPROC.
        /// </summary>
        private void Execute(TokenWriter w, string sql, Dictionary<string, object> parameters, bool rpc)
        {
            List<string> statements = TSqlRewriter.Statements(sql);
            bool failed = false;
            for (int i = 0; i < statements.Count && !failed; i++)
            {
                bool last = i == statements.Count - 1;
                try
                {
                    ResultSet result = Run(statements[i], parameters);
                    if (result.Columns != null) w.Results(result);
                    ushort status = (ushort)(0x10 | (rpc || !last ? 0x01 : 0));
                    w.Done(rpc ? (byte)0xFF : (byte)0xFD, status, result.Command, result.Count);
                }
                catch (Exception e) when (e is SqliteException || e is InvalidOperationException || e is FormatException || e is InvalidCastException)
                {
                    // Any failure here skips the rest of the batch, while SQL Server goes on with
                    // the next statement after many statement-level errors such as a key
                    // violation.
                    w.Error(e.Message);
                    failed = true;
                    if (!rpc) w.Done(0xFD, 0x02, 0, 0);
                }
            }
            if (!rpc && statements.Count == 0) w.Done(0xFD, 0, 0, 0);
            if (rpc)
            {
                if (!failed) w.ReturnStatus(0);
                w.Done(0xFE, (ushort)(failed ? 0x02 : 0), 0, 0);
            }
        }

        private ResultSet Run(string statement, Dictionary<string, object> parameters)
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = statement;
                cmd.Transaction = transaction;
                foreach (string name in TSqlRewriter.ParameterNames(statement))
                {
                    object value;
                    if (parameters.TryGetValue(name, out value))
                        cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    ResultSet result = new ResultSet();
                    string keyword = statement.TrimStart().Split(' ', '\t', '\r', '\n')[0].ToUpperInvariant();
                    if (reader.FieldCount == 0)
                    {
                        result.Count = reader.RecordsAffected < 0 ? 0 : reader.RecordsAffected;
                        result.Command = (ushort)(keyword == "INSERT" ? 0xC3 : keyword == "DELETE" ? 0xC4 : keyword == "UPDATE" ? 0xC5 : 0);
                        return result;
                    }
                    result.Command = 0xC1;
                    result.Columns = new Column[reader.FieldCount];
                    string[] typeNames = new string[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        try { typeNames[i] = reader.GetDataTypeName(i); }
                        catch (Exception) { typeNames[i] = null; }
                    }
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        result.Rows.Add(row);
                    }
                    for (int i = 0; i < reader.FieldCount; i++)
                        result.Columns[i] = Column.Describe(reader.GetName(i), typeNames[i], declaredTypes, result.Rows, i);
                    result.Count = result.Rows.Count;
                    return result;
                }
            }
        }

        private static byte[] PreLoginResponse()
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, then the data.
            byte[][] options = { new byte[] { 14, 0, 0x0C, 0x1C, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte(0); ms.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] option in options) ms.Write(option, 0, option.Length);
            return ms.ToArray();
        }

        private byte[] ReadMessage(out byte type, out byte status)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0; status = 0;
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header, 8)) return null;
                if (first) { type = header[0]; status = header[1]; first = false; }
                int length = (header[2] << 8) | header[3];
                byte[] data = new byte[length - 8];
                if (!ReadExactly(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>
        /// Splits the reply into packets of the negotiated size.
        /// </summary>
        private void Send(byte[] payload)
        {
            int chunk = packetSize - 8;
            int offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(chunk, payload.Length - offset);
                bool last = offset + n >= payload.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < payload.Length);
            stream.Flush();
        }
    }
}
