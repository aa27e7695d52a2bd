// Stand-in for SQL Server: decodes an RPC request (sp_executesql) and its typed parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class RpcRequest
    {
        public string Statement;
        public Dictionary<string, object> Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static RpcRequest Parse(byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message));
            r.BaseStream.Position = r.ReadInt32(); // ALL_HEADERS
            ushort nameLength = r.ReadUInt16();
            if (nameLength == 0xFFFF)
            {
                ushort procId = r.ReadUInt16();
                if (procId != 10) throw new NotSupportedException("The stand-in only runs sp_executesql, not procedure " + procId + ".");
            }
            else
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
                if (!name.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("The stand-in only runs sp_executesql, not " + name + ".");
            }
            r.ReadUInt16(); // option flags
            RpcRequest request = new RpcRequest();
            int index = 0;
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                // Status flags are dropped, so an output parameter never gets a value back,
                // whereas SQL Server returns output values to the client.
                r.ReadByte(); // status flags
                object value = ReadValue(r);
                if (index == 0) request.Statement = (string)value;
                else if (index > 1) request.Parameters[name] = Store(value);
                index++;
            }
            return request;
        }

        /// <summary>
        /// The value as SQLite keeps it: dates as sortable text, decimals as doubles.
        /// </summary>
        private static object Store(object value)
        {
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            // A decimal kept as a double can lose digits, unlike SQL Server, which stores decimal
            // values exactly.
            if (value is decimal) return (double)(decimal)value;
            if (value is bool) return (bool)value ? 1L : 0L;
            return value;
        }

        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMN
                    {
                        r.ReadByte();
                        int length = r.ReadByte();
                        if (length == 0) return null;
                        byte[] b = r.ReadBytes(length);
                        if (type == 0x68) return b[0] != 0;
                        if (type == 0x26) return length == 8 ? BitConverter.ToInt64(b, 0) : length == 4 ? BitConverter.ToInt32(b, 0) : length == 2 ? BitConverter.ToInt16(b, 0) : (long)b[0];
                        if (type == 0x6D) return length == 8 ? BitConverter.ToDouble(b, 0) : BitConverter.ToSingle(b, 0);
                        if (length == 4)
                            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0))
                            .AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10.0 / 3.0));
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        r.ReadByte();
                        r.ReadByte(); // precision
                        byte scale = r.ReadByte();
                        int length = r.ReadByte();
                        if (length == 0) return null;
                        bool positive = r.ReadByte() == 1;
                        BigInteger magnitude = new BigInteger(r.ReadBytes(length - 1), true);
                        decimal d = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                        return positive ? d : -d;
                    }
                case 0xE7: // NVARCHAR
                case 0xA7: // BIGVARCHAR
                case 0xEF: // NCHAR
                case 0xAF: // BIGCHAR
                    {
                        ushort max = r.ReadUInt16();
                        byte[] collation = r.ReadBytes(5);
                        byte[] data = max == 0xFFFF ? ReadPlp(r) : ReadShortLength(r);
                        return data == null ? null : Decode(type, collation, data);
                    }
                case 0x23: // TEXT
                case 0x63: // NTEXT
                    {
                        r.ReadInt32();
                        byte[] collation = r.ReadBytes(5);
                        int length = r.ReadInt32();
                        if (length == -1) return null;
                        return Decode(type, collation, r.ReadBytes(length));
                    }
                default:
                    // Parameter types outside these cases, such as varbinary or uniqueidentifier,
                    // end in this exception, while SQL Server accepts them.
                    throw new NotSupportedException("The stand-in does not read parameters of TDS type 0x" + type.ToString("X2") + ".");
            }
        }

        private static byte[] ReadShortLength(BinaryReader r)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            ulong total = r.ReadUInt64();
            if (total == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            int chunk;
            while ((chunk = r.ReadInt32()) != 0) data.Write(r.ReadBytes(chunk), 0, chunk);
            return data.ToArray();
        }

        /// <summary>
        /// Unicode types are UCS-2; the others use the code page of their collation's LCID.
        /// </summary>
        private static string Decode(byte type, byte[] collation, byte[] data)
        {
            if (type == 0xE7 || type == 0xEF || type == 0x63) return Encoding.Unicode.GetString(data);
            int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
            int codePage = CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage;
            return Encoding.GetEncoding(codePage).GetString(data);
        }
    }
}
