// Part of the SQL Server stand-in: TDS tokens out (TokenWriter) and RPC parameters in (TdsReader).
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public class TokenWriter
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        readonly BinaryWriter w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);

        public byte[] ToArray() => ((MemoryStream)w.BaseStream).ToArray();

        public void Token(byte token, byte[] data)
        {
            w.Write(token);
            w.Write((ushort)data.Length);
            w.Write(data);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue, bool unicode)
        {
            var ms = new MemoryStream();
            ms.WriteByte(type);
            foreach (var v in new[] { newValue, oldValue })
            {
                ms.WriteByte((byte)(unicode ? v.Length / 2 : v.Length));
                ms.Write(v, 0, v.Length);
            }
            Token(0xE3, ms.ToArray());
        }

        public void Error(string message, int number = 50000, byte severity = 16)
        {
            var text = Encoding.Unicode.GetBytes(message ?? "");
            var ms = new BinaryWriter(new MemoryStream());
            ms.Write(number);
            ms.Write((byte)1);
            ms.Write(severity);
            ms.Write((ushort)(text.Length / 2));
            ms.Write(text);
            // The server name and procedure name go out empty and the line number goes out as 0,
            // while SQL Server puts its server name in this token.
            ms.Write((byte)0);
            ms.Write((byte)0);
            ms.Write(0);
            Token(0xAA, ((MemoryStream)ms.BaseStream).ToArray());
        }

        public void ReturnStatus(int status)
        {
            w.Write((byte)0x79);
            w.Write(status);
        }

        public void Done(byte token, ushort status, long count, ushort command = 0)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        enum Kind { Int, Float, Bit, DateTime, NVarChar, NVarCharMax, Xml }

        // COLMETADATA with the SQL Server type that matches each PostgreSQL column, then one ROW per row.
        public void Result(NpgsqlDataReader reader, List<object[]> rows)
        {
            int n = reader.FieldCount;
            var kinds = new Kind[n];
            var sizes = new byte[n];
            w.Write((byte)0x81);
            w.Write((ushort)n);
            for (int i = 0; i < n; i++)
            {
                var type = reader.GetFieldType(i);
                var name = reader.GetDataTypeName(i);
                if (type == typeof(short) || type == typeof(int) || type == typeof(long))
                {
                    kinds[i] = Kind.Int;
                    sizes[i] = (byte)(type == typeof(short) ? 2 : type == typeof(int) ? 4 : 8);
                }
                else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                {
                    kinds[i] = Kind.Float;
                    // PostgreSQL decimal columns also go out as 8-byte FLTN floats, so a client
                    // reads numeric values as float, while SQL Server describes a decimal column
                    // as DECIMALN with its precision and scale.
                    sizes[i] = (byte)(type == typeof(float) ? 4 : 8);
                }
                else if (type == typeof(bool)) kinds[i] = Kind.Bit;
                else if (type == typeof(DateTime)) kinds[i] = Kind.DateTime;
                else if (name == "xml") kinds[i] = Kind.Xml;
                else kinds[i] = rows.Any(r => r[i] is not DBNull && Convert.ToString(r[i]).Length > 4000) ? Kind.NVarCharMax : Kind.NVarChar;
                w.Write(0);              // user type
                w.Write((ushort)0x0009); // nullable, updatable unknown
                switch (kinds[i])
                {
                    case Kind.Int: w.Write((byte)0x26); w.Write(sizes[i]); break;
                    case Kind.Float: w.Write((byte)0x6D); w.Write(sizes[i]); break;
                    case Kind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                    case Kind.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                    case Kind.Xml: w.Write((byte)0xF1); w.Write((byte)0); break;
                    default:
                        w.Write((byte)0xE7);
                        w.Write(kinds[i] == Kind.NVarChar ? (ushort)8000 : (ushort)0xFFFF);
                        w.Write(Collation);
                        break;
                }
                var colName = Encoding.Unicode.GetBytes(reader.GetName(i));
                w.Write((byte)(colName.Length / 2));
                w.Write(colName);
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < n; i++)
                    Value(kinds[i], sizes[i], row[i]);
            }
        }

        void Value(Kind kind, byte size, object value)
        {
            bool isNull = value == null || value is DBNull;
            switch (kind)
            {
                case Kind.Int:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write(size);
                    if (size == 2) w.Write(Convert.ToInt16(value));
                    else if (size == 4) w.Write(Convert.ToInt32(value));
                    else w.Write(Convert.ToInt64(value));
                    return;
                case Kind.Float:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write(size);
                    if (size == 4) w.Write(Convert.ToSingle(value));
                    else w.Write(Convert.ToDouble(value));
                    return;
                case Kind.Bit:
                    if (isNull) { w.Write((byte)0); return; }
                    w.Write((byte)1);
                    w.Write((byte)((bool)value ? 1 : 0));
                    return;
                case Kind.DateTime:
                    if (isNull) { w.Write((byte)0); return; }
                    var dt = (DateTime)value;
                    w.Write((byte)8);
                    w.Write((dt.Date - SqlEpoch).Days);
                    w.Write((uint)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3));
                    return;
                case Kind.NVarChar:
                    if (isNull) { w.Write((ushort)0xFFFF); return; }
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(value));
                    w.Write((ushort)text.Length);
                    w.Write(text);
                    return;
                default: // PLP: total length, one chunk, terminator
                    if (isNull) { w.Write(ulong.MaxValue); return; }
                    var data = Encoding.Unicode.GetBytes(Convert.ToString(value));
                    w.Write((ulong)data.Length);
                    if (data.Length > 0)
                    {
                        w.Write(data.Length);
                        w.Write(data);
                    }
                    w.Write(0);
                    return;
            }
        }
    }

    public class TdsReader
    {
        readonly byte[] m;
        int pos;

        public TdsReader(byte[] message, int position)
        {
            m = message;
            pos = position;
        }

        public bool End => pos >= m.Length;
        public byte Peek() => m[pos];
        public byte Byte() => m[pos++];
        public ushort UInt16() { pos += 2; return BitConverter.ToUInt16(m, pos - 2); }
        public uint UInt32() { pos += 4; return BitConverter.ToUInt32(m, pos - 4); }
        public ulong UInt64() { pos += 8; return BitConverter.ToUInt64(m, pos - 8); }
        public byte[] Bytes(int n) { pos += n; return m.AsSpan(pos - n, n).ToArray(); }
        public string Ucs(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

        // One RPC parameter: name, status flags, TYPE_INFO and value.
        public Parameter Parameter()
        {
            var p = new Parameter { Name = Ucs(Byte()) };
            // The status flags are dropped, so a parameter marked as output is read as a plain
            // input and no RETURNVALUE comes back for it, unlike in SQL Server.
            Byte(); // status
            byte type = Byte();
            switch (type)
            {
                case 0x26: // INTN
                {
                    int size = Byte();
                    int len = Byte();
                    p.Type = size == 8 ? NpgsqlDbType.Bigint : size == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint;
                    if (len == 1) p.Value = (short)Byte();
                    else if (len == 2) p.Value = (short)UInt16();
                    else if (len == 4) p.Value = (int)UInt32();
                    else if (len == 8) p.Value = (long)UInt64();
                    break;
                }
                case 0x68: // BITN
                    Byte();
                    p.Type = NpgsqlDbType.Boolean;
                    if (Byte() == 1) p.Value = Byte() != 0;
                    break;
                case 0x6D: // FLTN
                {
                    Byte();
                    int len = Byte();
                    p.Type = NpgsqlDbType.Double;
                    if (len == 4) p.Value = (double)BitConverter.ToSingle(Bytes(4), 0);
                    else if (len == 8) p.Value = BitConverter.ToDouble(Bytes(8), 0);
                    break;
                }
                case 0x6F: // DATETIMEN
                {
                    Byte();
                    int len = Byte();
                    p.Type = NpgsqlDbType.Timestamp;
                    var epoch = new DateTime(1900, 1, 1);
                    if (len == 4) p.Value = epoch.AddDays(UInt16()).AddMinutes(UInt16());
                    else if (len == 8) p.Value = epoch.AddDays((int)UInt32()).AddMilliseconds(UInt32() / 0.3);
                    break;
                }
                case 0x2A: // DATETIME2N
                {
                    int scale = Byte();
                    int len = Byte();
                    p.Type = NpgsqlDbType.Timestamp;
                    if (len == 0) break;
                    var time = Bytes(len - 3);
                    var date = Bytes(3);
                    long units = 0;
                    for (int i = time.Length - 1; i >= 0; i--) units = (units << 8) | time[i];
                    int days = date[0] | (date[1] << 8) | (date[2] << 16);
                    p.Value = new DateTime(1, 1, 1).AddDays(days).AddTicks(units * (long)Math.Pow(10, 7 - scale));
                    break;
                }
                case 0x6A: case 0x6C: // DECIMALN, NUMERICN
                {
                    Byte(); Byte();
                    int scale = Byte();
                    int len = Byte();
                    p.Type = NpgsqlDbType.Numeric;
                    if (len == 0) break;
                    bool positive = Byte() == 1;
                    var bytes = Bytes(len - 1);
                    decimal v = 0;
                    for (int i = bytes.Length - 1; i >= 0; i--) v = v * 256 + bytes[i];
                    v /= (decimal)Math.Pow(10, scale);
                    p.Value = positive ? v : -v;
                    break;
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR, NCHAR, VARCHAR, CHAR
                {
                    ushort max = UInt16();
                    // The five collation bytes are skipped, and VARCHAR and CHAR data are decoded
                    // as Latin-1 whatever the collation says, while SQL Server uses the code page
                    // of the collation.
                    Bytes(5);
                    p.Type = NpgsqlDbType.Text;
                    var data = max == 0xFFFF ? Plp() : Short();
                    if (data != null) p.Value = type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    break;
                }
                case 0xA5: case 0xAD: // VARBINARY, BINARY
                {
                    ushort max = UInt16();
                    p.Type = NpgsqlDbType.Bytea;
                    p.Value = max == 0xFFFF ? Plp() : Short();
                    break;
                }
                case 0x63: case 0x23: // NTEXT, TEXT
                {
                    UInt32();
                    Bytes(5);
                    p.Type = NpgsqlDbType.Text;
                    uint len = UInt32();
                    if (len != 0xFFFFFFFF)
                    {
                        var data = Bytes((int)len);
                        p.Value = type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    }
                    break;
                }
                case 0x24: // GUID
                {
                    Byte();
                    int len = Byte();
                    p.Type = NpgsqlDbType.Uuid;
                    if (len == 16) p.Value = new Guid(Bytes(16));
                    break;
                }
                default:
                    // Types such as DATE, TIME, DATETIMEOFFSET or MONEYN throw here, though SQL
                    // Server accepts them as RPC parameters.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
            return p;
        }

        byte[] Short()
        {
            ushort len = UInt16();
            return len == 0xFFFF ? null : Bytes(len);
        }

        byte[] Plp()
        {
            if (UInt64() == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (uint chunk = UInt32(); chunk != 0; chunk = UInt32())
                ms.Write(Bytes((int)chunk));
            return ms.ToArray();
        }
    }
}
