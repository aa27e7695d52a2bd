// Stand-in for SQL Server: writes the TDS tokens of a reply (login, results, row counts, errors).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    internal enum SqlKind { Int, BigInt, Bit, Float, Decimal, DateTime, NVarChar }

    internal sealed class Column
    {
        public string Name;
        public SqlKind Kind;
        public byte Scale;

        /// <summary>
        /// Typed from the schema's declared type; expression columns from their values.
        /// </summary>
        public static Column Describe(string name, string typeName, Dictionary<string, string> declaredTypes, List<object[]> rows, int ordinal)
        {
            Column c = new Column { Name = name };
            string t = (typeName ?? "").ToLowerInvariant();
            if (t.Contains("bigint")) c.Kind = SqlKind.BigInt;
            else if (t.Contains("int")) c.Kind = SqlKind.Int;
            else if (t == "bit") c.Kind = SqlKind.Bit;
            else if (t.Contains("float") || t.Contains("real") || t.Contains("double")) c.Kind = SqlKind.Float;
            else if (t.Contains("decimal") || t.Contains("numeric") || t.Contains("money"))
            {
                c.Kind = SqlKind.Decimal;
                // With no declared scale found, decimals get scale 2. The lookup is by column name
                // alone, so same-named columns in different tables share one scale, while SQL
                // Server reports each column's own scale.
                c.Scale = 2;
                string declared;
                if (declaredTypes.TryGetValue(name, out declared) && declared.Contains(","))
                    c.Scale = byte.Parse(declared.Substring(declared.IndexOf(',') + 1).TrimEnd(')', ' '), CultureInfo.InvariantCulture);
            }
            else if (t.Contains("date")) c.Kind = SqlKind.DateTime;
            else if (t.Contains("char") || t.Contains("text")) c.Kind = SqlKind.NVarChar;
            else
            {
                c.Kind = SqlKind.NVarChar;
                foreach (object[] row in rows)
                {
                    object v = row[ordinal];
                    if (v is long)
                    {
                        long l = (long)v;
                        if (c.Kind != SqlKind.BigInt) c.Kind = l < int.MinValue || l > int.MaxValue ? SqlKind.BigInt : SqlKind.Int;
                    }
                    else if (v is double) { c.Kind = SqlKind.Float; break; }
                    else if (v is string) { c.Kind = SqlKind.NVarChar; break; }
                }
            }
            return c;
        }
    }

    internal sealed class ResultSet
    {
        public Column[] Columns;
        public List<object[]> Rows = new List<object[]>();
        public long Count;
        public ushort Command;
    }

    internal sealed class TokenWriter
    {
        private readonly MemoryStream ms = new MemoryStream();
        private readonly BinaryWriter w;

        public TokenWriter()
        {
            w = new BinaryWriter(ms);
        }

        public byte[] ToArray()
        {
            w.Flush();
            return ms.ToArray();
        }

        private void BVarChar(string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            w.Write(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write((byte)newValue.Length);
            w.Write(newValue);
            w.Write((byte)oldValue.Length);
            w.Write(oldValue);
        }

        public void LoginAck()
        {
            const string program = "NorriTo SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + 2 * program.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
            BVarChar(program);
            w.Write(new byte[] { 14, 0, 0, 0 });
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        public void ReturnStatus(int value)
        {
            w.Write((byte)0x79);
            w.Write(value);
        }

        /// <summary>
        /// A SQL Server error of severity 16, so the client throws SqlException.
        /// </summary>
        public void Error(string message)
        {
            const string server = "standin";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(server);
            BVarChar("");
            w.Write(1);
        }

        public void Results(ResultSet result)
        {
            w.Write((byte)0x81);
            w.Write((ushort)result.Columns.Length);
            foreach (Column c in result.Columns)
            {
                w.Write(0);              // user type
                w.Write((ushort)0x0001); // nullable
                switch (c.Kind)
                {
                    case SqlKind.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                    case SqlKind.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                    case SqlKind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                    case SqlKind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                    // Decimal columns always report precision 38 with a 17-byte value, while SQL
                    // Server reports the column's declared precision.
                    case SqlKind.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write(c.Scale); break;
                    case SqlKind.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(TdsSession.Collation); break;
                }
                BVarChar(c.Name);
            }
            foreach (object[] row in result.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++) Value(result.Columns[i], row[i]);
            }
        }

        private void Value(Column c, object v)
        {
            bool isNull = v == null || v is DBNull;
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (c.Kind)
            {
                case SqlKind.Int:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write((byte)4); w.Write((int)Convert.ToInt64(v, inv)); return;
                case SqlKind.BigInt:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write((byte)8); w.Write(Convert.ToInt64(v, inv)); return;
                case SqlKind.Bit:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write((byte)1);
                    w.Write((byte)(v is string ? (bool.Parse((string)v) ? 1 : 0) : Convert.ToInt64(v, inv) != 0 ? 1 : 0));
                    return;
                case SqlKind.Float:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write((byte)8); w.Write(Convert.ToDouble(v, inv)); return;
                case SqlKind.Decimal:
                    {
                        if (isNull) { w.Write((byte)0); return; }
                        decimal d = Math.Round(Convert.ToDecimal(v, inv), c.Scale);
                        BigInteger scaled = new BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale));
                        byte[] magnitude = new byte[16];
                        byte[] bytes = scaled.ToByteArray(true);
                        Buffer.BlockCopy(bytes, 0, magnitude, 0, Math.Min(bytes.Length, 16));
                        w.Write((byte)17);
                        w.Write((byte)(d < 0 ? 0 : 1));
                        w.Write(magnitude);
                        return;
                    }
                case SqlKind.DateTime:
                    {
                        if (isNull) { w.Write((byte)0); return; }
                        DateTime dt = v is string ? DateTime.Parse((string)v, inv) : Convert.ToDateTime(v, inv);
                        int days = (int)(dt.Date - new DateTime(1900, 1, 1)).TotalDays;
                        long ticks = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                        return;
                    }
                default:
                    {
                        if (isNull) { w.Write((ushort)0xFFFF); return; }
                        string s = v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v, inv);
                        // Text longer than 4000 characters is cut, because the column is described
                        // as nvarchar of 8000 bytes; SQL Server returns an nvarchar(max) value
                        // whole.
                        if (s.Length > 4000) s = s.Substring(0, 4000);
                        w.Write((ushort)(s.Length * 2));
                        w.Write(Encoding.Unicode.GetBytes(s));
                        return;
                    }
            }
        }
    }
}
