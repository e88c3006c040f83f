// Stand-in for Microsoft SQL Server, for running the SQLServer, Oracle and MySQL providers here (they all talk
// through System.Data.SqlClient). It is not part of the libraries. It listens on loopback, speaks the part of the
// SQL Server wire protocol (TDS 7.4) that SqlClient uses: PRELOGIN, LOGIN7, SQL batches, RPC sp_executesql with
// typed parameters, transaction begin/commit/rollback, result sets and errors. Everything is handed on to MariaDB
// through MySqlConnector: the login opens a MariaDB connection with the same user, password and database, and the
// SQL that the client sends is what MariaDB runs.
// Settings (environment): TDS_PORT (default 1433), MARIADB_HOST (default 127.0.0.1), MARIADB_PORT (default 3306).
using System.Data.Common;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using MySqlConnector;

int port = int.Parse(Environment.GetEnvironmentVariable("TDS_PORT") ?? "1433");
string mariaHost = Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "127.0.0.1";
uint mariaPort = uint.Parse(Environment.GetEnvironmentVariable("MARIADB_PORT") ?? "3306");

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, handing on to MariaDB at {mariaHost}:{mariaPort}");
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    _ = Task.Run(() => new Session(client, mariaHost, mariaPort).Run());
}

class Session
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string mariaHost;
    readonly uint mariaPort;
    MySqlConnection db;
    MySqlTransaction transaction;
    long transactionId;
    byte packetId;

    public Session(TcpClient client, string mariaHost, uint mariaPort)
    {
        this.client = client;
        stream = client.GetStream();
        this.mariaHost = mariaHost;
        this.mariaPort = mariaPort;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte type;
                byte[] data = ReadMessage(out type);
                var reply = new Reply();
                try
                {
                    switch (type)
                    {
                        case 0x12: reply.Prelogin(); break;
                        case 0x10: Login(data, reply); break;
                        case 0x01: Execute(Encoding.Unicode.GetString(data, Headers(data), data.Length - Headers(data)), new List<(string, object)>(), reply); break;
                        case 0x03: Rpc(data, reply); break;
                        case 0x0E: TransactionRequest(data, reply); break;
                        // An attention is only acknowledged with a DONE carrying the attention
                        // flag and nothing is cancelled, whereas SQL Server stops the request it
                        // is running.
                        case 0x06: reply.Done(0x20, 0); break;
                        default: throw new NotSupportedException("Unsupported TDS message type 0x" + type.ToString("X2"));
                    }
                }
                catch (Exception ex) when (ex is not IOException)
                {
                    // MariaDB's errors, and what the stand-in does not support, reach the client as SqlException.
                    reply.Error(ex is MySqlException mysql ? mysql.Number : 50000, ex.Message);
                    reply.Done(0x02, 0);
                }
                Send(reply.ToArray());
            }
        }
        catch (IOException)
        {
            // The client has gone.
        }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    byte[] ReadMessage(out byte type)
    {
        var message = new MemoryStream();
        byte[] header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            type = header[0];
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            message.Write(body);
        } while ((header[1] & 0x01) == 0);
        return message.ToArray();
    }

    void Send(byte[] payload)
    {
        int offset = 0;
        do
        {
            int length = Math.Min(PacketSize - 8, payload.Length - offset);
            bool last = offset + length == payload.Length;
            byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
            stream.Write(header);
            stream.Write(payload, offset, length);
            offset += length;
        } while (offset < payload.Length);
    }

    static int Headers(byte[] data)
    {
        return BitConverter.ToInt32(data, 0);
    }

    void Login(byte[] data, Reply reply)
    {
        string Field(int at, bool password = false)
        {
            int offset = BitConverter.ToUInt16(data, at), length = BitConverter.ToUInt16(data, at + 2) * 2;
            byte[] bytes = data.AsSpan(offset, length).ToArray();
            if (password)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    int b = bytes[i] ^ 0xA5;
                    bytes[i] = (byte)((b << 4 | b >> 4) & 0xFF);
                }
            }
            return Encoding.Unicode.GetString(bytes);
        }

        string user = Field(40), database = Field(68);
        var builder = new MySqlConnectionStringBuilder
        {
            Server = mariaHost,
            Port = mariaPort,
            UserID = user,
            Password = Field(44, true),
            Database = database,
        };
        try
        {
            db = new MySqlConnection(builder.ConnectionString);
            db.Open();
        }
        catch (MySqlException ex)
        {
            db = null;
            reply.Error(18456, "Login failed for user '" + user + "'. " + ex.Message);
            reply.Done(0x02, 0);
            return;
        }
        reply.EnvChange(1, Reply.BVarChar(database), Reply.BVarChar("master"));
        // The collation reported here is fixed, while SQL Server reports the collation of the
        // database.
        reply.EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
        // The packet size the client asks for in its login is never read, and 4096 is always
        // confirmed, while SQL Server settles on the size the client requested.
        reply.EnvChange(4, Reply.BVarChar(PacketSize.ToString()), Reply.BVarChar(PacketSize.ToString()));
        // The login acknowledgement always gives the same program name and version bytes, whatever
        // MariaDB server is behind it, while SQL Server reports its own version.
        reply.LoginAck();
        reply.Done(0, 0);
    }

    void Rpc(byte[] data, Reply reply)
    {
        int pos = Headers(data);
        int nameLength = BitConverter.ToUInt16(data, pos);
        // The procedure name or id is skipped, so every RPC is run as sp_executesql, with the
        // first parameter as the statement; SQL Server runs the procedure the request names.
        pos += nameLength == 0xFFFF ? 4 : 2 + nameLength * 2;
        pos += 2;
        var values = new List<(string, object)>();
        while (pos < data.Length && data[pos] != 0xFF && data[pos] != 0xFE)
        {
            string name = Encoding.Unicode.GetString(data, pos + 1, data[pos] * 2);
            pos += 1 + data[pos] * 2 + 1;
            values.Add((name, ReadValue(data, ref pos)));
        }
        // sp_executesql: the statement, the declarations, then the parameters by name.
        Execute((string)values[0].Item2, values.Skip(2).ToList(), reply);
    }

    static object ReadValue(byte[] data, ref int pos)
    {
        byte type = data[pos++];
        switch (type)
        {
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = BitConverter.ToUInt16(data, pos);
                    pos += 2;
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) pos += 5;
                    byte[] bytes = max == 0xFFFF ? ReadPlp(data, ref pos) : ReadUShortBytes(data, ref pos);
                    if (bytes == null) return DBNull.Value;
                    if (!text) return bytes;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
                }
            case 0x26: case 0x68: case 0x6D: case 0x6F:
                {
                    pos++;
                    int length = data[pos++];
                    var value = data.AsSpan(pos, length);
                    pos += length;
                    if (length == 0) return DBNull.Value;
                    switch (type)
                    {
                        case 0x26: return length == 1 ? value[0] : length == 2 ? BitConverter.ToInt16(value) : length == 4 ? BitConverter.ToInt32(value) : BitConverter.ToInt64(value);
                        case 0x68: return value[0] != 0;
                        case 0x6D: return length == 4 ? BitConverter.ToSingle(value) : BitConverter.ToDouble(value);
                        default:
                            return length == 4
                                ? SqlEpoch.AddDays(BitConverter.ToUInt16(value)).AddMinutes(BitConverter.ToUInt16(value.Slice(2)))
                                : SqlEpoch.AddDays(BitConverter.ToInt32(value)).AddTicks((long)Math.Round(BitConverter.ToUInt32(value.Slice(4)) * (TimeSpan.TicksPerSecond / 300.0)));
                    }
                }
            case 0x6A: case 0x6C:
                {
                    byte scale = data[pos + 2];
                    int length = data[pos + 3];
                    pos += 4;
                    if (length == 0) return DBNull.Value;
                    var magnitude = new BigInteger(data.AsSpan(pos + 1, length - 1), isUnsigned: true);
                    decimal value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                    bool positive = data[pos] == 1;
                    pos += length;
                    return positive ? value : -value;
                }
            case 0x29:
                {
                    byte scale = data[pos];
                    int length = data[pos + 1];
                    pos += 2;
                    if (length == 0) return DBNull.Value;
                    byte[] bytes = new byte[8];
                    Array.Copy(data, pos, bytes, 0, length);
                    pos += length;
                    return TimeSpan.FromTicks(BitConverter.ToInt64(bytes) * (long)Math.Pow(10, 7 - scale));
                }
            default:
                throw new NotSupportedException("Unsupported parameter type 0x" + type.ToString("X2"));
        }
    }

    static byte[] ReadUShortBytes(byte[] data, ref int pos)
    {
        int length = BitConverter.ToUInt16(data, pos);
        pos += 2;
        if (length == 0xFFFF) return null;
        byte[] bytes = data.AsSpan(pos, length).ToArray();
        pos += length;
        return bytes;
    }

    static byte[] ReadPlp(byte[] data, ref int pos)
    {
        ulong total = BitConverter.ToUInt64(data, pos);
        pos += 8;
        if (total == ulong.MaxValue) return null;
        var bytes = new MemoryStream();
        int chunk;
        while ((chunk = BitConverter.ToInt32(data, pos)) != 0)
        {
            bytes.Write(data, pos + 4, chunk);
            pos += 4 + chunk;
        }
        pos += 4;
        return bytes.ToArray();
    }

    void Execute(string sql, List<(string, object)> parameters, Reply reply)
    {
        using var command = new MySqlCommand(sql, db, transaction);
        foreach (var (name, value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        int affected;
        using (var reader = command.ExecuteReader())
        {
            do
            {
                if (reader.FieldCount > 0)
                {
                    reply.Result(reader);
                }
            } while (reader.NextResult());
            affected = reader.RecordsAffected;
        }
        reply.Done(affected >= 0 ? 0x10 : 0, Math.Max(affected, 0));
    }

    void TransactionRequest(byte[] data, Reply reply)
    {
        ushort request = BitConverter.ToUInt16(data, Headers(data));
        if (request == 5) transactionId++;
        byte[] descriptor = new byte[] { 8 }.Concat(BitConverter.GetBytes(transactionId)).ToArray();
        // Only begin, commit and rollback are handled, and the isolation level, transaction name
        // and other fields of the request are never read; savepoints and every other request are
        // refused, unlike SQL Server.
        switch (request)
        {
            case 5:
                transaction = db.BeginTransaction();
                reply.EnvChange(8, descriptor, new byte[] { 0 });
                break;
            case 7:
                transaction.Commit();
                transaction = null;
                reply.EnvChange(9, new byte[] { 0 }, descriptor);
                break;
            case 8:
                transaction.Rollback();
                transaction = null;
                reply.EnvChange(10, new byte[] { 0 }, descriptor);
                break;
            default:
                throw new NotSupportedException("Unsupported transaction request");
        }
        reply.Done(0, 0);
    }

    class Reply
    {
        readonly MemoryStream buffer = new MemoryStream();
        readonly BinaryWriter w;

        public Reply()
        {
            w = new BinaryWriter(buffer, Encoding.Unicode);
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }

        public static byte[] BVarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        void USVarChar(string text)
        {
            w.Write((ushort)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        public void Prelogin()
        {
            // Options: version, encryption (2: not supported, so the login comes in clear), instance, thread id, MARS.
            byte[][] options = { new byte[] { 11, 0, 0x0C, 0x38, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write((byte)i);
                w.Write((byte)(offset >> 8));
                w.Write((byte)offset);
                w.Write((byte)0);
                w.Write((byte)options[i].Length);
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] option in options) w.Write(option);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write(newValue);
            w.Write(oldValue);
        }

        public void LoginAck()
        {
            const string name = "Microsoft SQL Server";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write(BVarChar(name));
            w.Write(new byte[] { 11, 0, 0x0C, 0x38 });
        }

        public void Done(int status, long count)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)0);
            w.Write(count);
        }

        public void Error(int number, string message)
        {
            const string server = "stand-in";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write((byte)16);
            USVarChar(message);
            w.Write(BVarChar(server));
            w.Write((byte)0);
            w.Write(1);
        }

        // A result set: COLMETADATA typed from MariaDB's columns, one ROW a record, then DONE with its count.
        public void Result(MySqlDataReader reader)
        {
            var columns = reader.GetColumnSchema();
            w.Write((byte)0x81);
            w.Write((ushort)columns.Count);
            foreach (DbColumn column in columns)
            {
                w.Write(0);
                w.Write((ushort)0x01);
                TypeInfo(column);
                string name = column.ColumnName.Length > 128 ? column.ColumnName.Substring(0, 128) : column.ColumnName;
                w.Write(BVarChar(name));
            }
            long rows = 0;
            while (reader.Read())
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < columns.Count; i++)
                {
                    Value(columns[i], reader.GetValue(i));
                }
                rows++;
            }
            Done(0x11, rows);
        }

        static int Scale(DbColumn column)
        {
            return Math.Min(column.NumericScale ?? 0, 38);
        }

        void TypeInfo(DbColumn column)
        {
            Type type = column.DataType;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: w.Write(new byte[] { 0x68, 1 }); break;
                case TypeCode.Byte: w.Write(new byte[] { 0x26, 1 }); break;
                case TypeCode.SByte: case TypeCode.Int16: w.Write(new byte[] { 0x26, 2 }); break;
                case TypeCode.UInt16: case TypeCode.Int32: w.Write(new byte[] { 0x26, 4 }); break;
                case TypeCode.UInt32: case TypeCode.Int64: w.Write(new byte[] { 0x26, 8 }); break;
                // Decimal and unsigned 64-bit columns are always described with precision 38, not
                // the column's own precision as SQL Server gives it.
                case TypeCode.UInt64: case TypeCode.Decimal: w.Write(new byte[] { 0x6A, 17, 38, (byte)Scale(column) }); break;
                case TypeCode.Single: w.Write(new byte[] { 0x6D, 4 }); break;
                case TypeCode.Double: w.Write(new byte[] { 0x6D, 8 }); break;
                case TypeCode.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                default:
                    if (type == typeof(byte[])) w.Write(new byte[] { 0xA5, 0xFF, 0xFF });
                    else if (type == typeof(TimeSpan)) w.Write(new byte[] { 0x29, 7 });
                    else
                    {
                        // Strings and any type not matched above are described as nvarchar(max)
                        // with the fixed collation, whatever length the column declares.
                        w.Write(new byte[] { 0xE7, 0xFF, 0xFF });
                        w.Write(Collation);
                    }
                    break;
            }
        }

        void Value(DbColumn column, object value)
        {
            Type type = column.DataType;
            if (value is DBNull)
            {
                if (Type.GetTypeCode(type) is < TypeCode.Boolean or TypeCode.Char or TypeCode.String && type != typeof(TimeSpan)) w.Write(ulong.MaxValue);
                else w.Write((byte)0);
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: w.Write((byte)1); w.Write((bool)value); return;
                case TypeCode.Byte: w.Write((byte)1); w.Write((byte)value); return;
                case TypeCode.SByte: case TypeCode.Int16: w.Write((byte)2); w.Write(Convert.ToInt16(value)); return;
                case TypeCode.UInt16: case TypeCode.Int32: w.Write((byte)4); w.Write(Convert.ToInt32(value)); return;
                case TypeCode.UInt32: case TypeCode.Int64: w.Write((byte)8); w.Write(Convert.ToInt64(value)); return;
                case TypeCode.UInt64: case TypeCode.Decimal:
                    {
                        decimal number = Convert.ToDecimal(value);
                        string digits = Math.Abs(number).ToString("F" + Scale(column), CultureInfo.InvariantCulture).Replace(".", "");
                        byte[] magnitude = new byte[16];
                        BigInteger.Parse(digits, CultureInfo.InvariantCulture).TryWriteBytes(magnitude, out _, isUnsigned: true);
                        w.Write((byte)17);
                        w.Write((byte)(number < 0 ? 0 : 1));
                        w.Write(magnitude);
                        return;
                    }
                case TypeCode.Single: w.Write((byte)4); w.Write((float)value); return;
                case TypeCode.Double: w.Write((byte)8); w.Write((double)value); return;
                case TypeCode.DateTime:
                    {
                        DateTime date = (DateTime)value;
                        long ticks = (long)Math.Round(date.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        int days = (date.Date - SqlEpoch).Days;
                        if (ticks == 300L * 86400)
                        {
                            days++;
                            ticks = 0;
                        }
                        w.Write((byte)8);
                        w.Write(days);
                        w.Write((uint)ticks);
                        return;
                    }
            }
            if (value is TimeSpan time)
            {
                w.Write((byte)5);
                w.Write(BitConverter.GetBytes(time.Ticks), 0, 5);
            }
            else
            {
                byte[] bytes = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ulong)bytes.Length);
                if (bytes.Length > 0)
                {
                    w.Write(bytes.Length);
                    w.Write(bytes);
                }
                w.Write(0);
            }
        }
    }
}
