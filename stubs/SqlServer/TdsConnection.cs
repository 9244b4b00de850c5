// Part of the SQL Server stand-in: one client connection. It reads TDS messages (plain, or inside MARS
// SMP sessions), runs them on one PostgreSQL connection and writes the answer back as TDS tokens.
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public class TdsConnection
    {
        const int PacketSize = 4096;
        readonly TcpClient client;
        readonly Stream net;
        readonly string pgConnectionString;
        readonly object writeLock = new object();
        readonly Dictionary<ushort, Session> sessions = new Dictionary<ushort, Session>();
        readonly Session plain = new Session { Id = 0xFFFF };
        NpgsqlConnection db;
        NpgsqlTransaction transaction;
        long transactionId;

        class Session
        {
            public ushort Id;
            public uint SequenceOut;
            public uint LastSequenceIn;
            public byte Type;
            public MemoryStream Message = new MemoryStream();
        }

        public TdsConnection(TcpClient client, string pgConnectionString)
        {
            this.client = client;
            net = client.GetStream();
            this.pgConnectionString = pgConnectionString;
        }

        public void Run()
        {
            try
            {
                var first = new byte[1];
                while (ReadExactly(first, 1))
                {
                    if (first[0] == 0x53)
                        ReadSmp();
                    else
                    {
                        var header = new byte[8];
                        header[0] = first[0];
                        if (!ReadExactly(header, 7, 1)) break;
                        var packet = new byte[(header[2] << 8) | header[3]];
                        Buffer.BlockCopy(header, 0, packet, 0, 8);
                        if (!ReadExactly(packet, packet.Length - 8, 8)) break;
                        Accept(plain, packet, 8, packet.Length - 8);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
            }
            finally
            {
                db?.Dispose();
                client.Dispose();
            }
        }

        // One SMP (MARS) packet: SMID 0x53, flags, session id, length, sequence number, window.
        void ReadSmp()
        {
            var header = new byte[16];
            header[0] = 0x53;
            if (!ReadExactly(header, 15, 1)) throw new IOException("closed");
            byte flags = header[1];
            ushort sid = BitConverter.ToUInt16(header, 2);
            int length = BitConverter.ToInt32(header, 4);
            uint sequence = BitConverter.ToUInt32(header, 8);
            var data = new byte[length - 16];
            if (!ReadExactly(data, data.Length)) throw new IOException("closed");
            Session session;
            lock (sessions)
            {
                if (!sessions.TryGetValue(sid, out session))
                    sessions[sid] = session = new Session { Id = sid };
            }
            if (flags == 0x04) // FIN
            {
                lock (sessions) sessions.Remove(sid);
                return;
            }
            if (flags != 0x08) return; // SYN and ACK need no answer
            session.LastSequenceIn = sequence;
            SendSmp(session, 0x02, Array.Empty<byte>());
            Accept(session, data, 8, data.Length - 8);
        }

        // Gathers the packets of one TDS message; at its last packet (status bit 1) the message is handled.
        void Accept(Session session, byte[] packet, int offset, int count)
        {
            session.Type = packet[0];
            session.Message.Write(packet, offset, count);
            if ((packet[1] & 0x01) == 0) return;
            var message = session.Message.ToArray();
            session.Message = new MemoryStream();
            byte[] answer;
            try
            {
                answer = Handle(session.Type, message);
            }
            catch (Exception ex)
            {
                var w = new TokenWriter();
                w.Error(ex.Message);
                w.Done(0xFD, 0x02, 0);
                answer = w.ToArray();
            }
            if (answer != null) Send(session, answer);
        }

        byte[] Handle(byte type, byte[] message)
        {
            switch (type)
            {
                case 0x12: return PreLogin();
                case 0x10: return Login();
                case 0x01: return Batch(message);
                case 0x03: return Rpc(message);
                case 0x0E: return TransactionManager(message);
                // An attention message only gets a DONE with the attention bit, and no statement
                // is stopped. SQL Server cancels the current request. Here each message is handled
                // in turn on the reading thread, so the earlier statement has already finished by
                // the time the attention is read.
                case 0x06:
                    var w = new TokenWriter();
                    w.Done(0xFD, 0x20, 0);
                    return w.ToArray();
                default: throw new NotSupportedException("TDS message type " + type);
            }
        }

        static byte[] PreLogin()
        {
            // Options: VERSION (11.0), ENCRYPTION (not supported), INSTOPT (ok), THREADID (none), MARS (on).
            var data = new List<byte[]>
            {
                new byte[] { 11, 0, 0x0B, 0xB8, 0, 0 },
                new byte[] { 2 },
                new byte[] { 0 },
                Array.Empty<byte>(),
                new byte[] { 1 }
            };
            var ms = new MemoryStream();
            int offset = data.Count * 5 + 1;
            for (int i = 0; i < data.Count; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte((byte)(data[i].Length >> 8)); ms.WriteByte((byte)data[i].Length);
                offset += data[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (var d in data) ms.Write(d, 0, d.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// Any login succeeds as long as the PostgreSQL connection opens, because the LOGIN7
        /// message's user, password and database are never read. SQL Server checks the credentials
        /// and fails a bad login with error 18456.
        /// </summary>
        byte[] Login()
        {
            var w = new TokenWriter();
            try
            {
                db = new NpgsqlConnection(pgConnectionString);
                db.Open();
            }
            catch (Exception ex)
            {
                w.Error("Login failed: " + ex.Message, 18456, 14);
                w.Done(0xFD, 0x02, 0);
                return w.ToArray();
            }
            // The database change always reports the PostgreSQL database as the new one and master
            // as the old one, whatever database the client asked for. SQL Server switches to the
            // requested database.
            w.EnvChange(1, Ucs(db.Database), Ucs("master"), true);
            w.EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, Array.Empty<byte>(), false);
            var name = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            var ack = new MemoryStream();
            ack.WriteByte(1);
            ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }, 0, 4);
            ack.WriteByte((byte)(name.Length / 2));
            ack.Write(name, 0, name.Length);
            ack.Write(new byte[] { 11, 0, 0x0B, 0xB8 }, 0, 4);
            w.Token(0xAD, ack.ToArray());
            w.Done(0xFD, 0, 0);
            return w.ToArray();
        }

        static byte[] Ucs(string s) => Encoding.Unicode.GetBytes(s ?? "");

        static int SkipAllHeaders(byte[] m) => BitConverter.ToInt32(m, 0);

        byte[] Batch(byte[] message)
        {
            int start = SkipAllHeaders(message);
            var text = Encoding.Unicode.GetString(message, start, message.Length - start);
            return Execute(SqlTranslator.Translate(text), new List<Parameter>(), false);
        }

        byte[] Rpc(byte[] message)
        {
            var r = new TdsReader(message, SkipAllHeaders(message));
            ushort nameLength = r.UInt16();
            string procName = null;
            ushort procId = 0;
            if (nameLength == 0xFFFF) procId = r.UInt16();
            else procName = r.Ucs(nameLength);
            r.UInt16(); // option flags
            var parameters = new List<Parameter>();
            while (!r.End && r.Peek() != 0x80 && r.Peek() != 0xFF && r.Peek() != 0xFE)
                parameters.Add(r.Parameter());
            // Of the numbered system procedures, only sp_executesql (id 10) is run here. Any other
            // id throws, and Accept sends that back as an error, where SQL Server would run
            // sp_prepare, sp_execute and the rest.
            if (procId == 10) // sp_executesql: statement, declarations, then the values
            {
                var sql = (string)parameters[0].Value;
                return Execute(SqlTranslator.Translate(sql), parameters.Skip(2).ToList(), true);
            }
            if (procName == null) throw new NotSupportedException("RPC procedure id " + procId);
            return Execute(SqlTranslator.ProcedureCall(procName, parameters), parameters.Where(p => p.Value != null).ToList(), true);
        }

        byte[] TransactionManager(byte[] message)
        {
            var r = new TdsReader(message, SkipAllHeaders(message));
            ushort request = r.UInt16();
            var w = new TokenWriter();
            var descriptor = BitConverter.GetBytes(transactionId);
            // Only begin, commit and rollback are acted on, and the isolation level and
            // transaction name in the begin request are not read. SQL Server also handles requests
            // such as savepoints, which here get only a bare DONE.
            switch (request)
            {
                case 5: // begin
                    transaction?.Dispose();
                    transaction = db.BeginTransaction();
                    descriptor = BitConverter.GetBytes(++transactionId);
                    w.EnvChange(8, descriptor, Array.Empty<byte>(), false);
                    break;
                case 7: // commit
                    transaction?.Commit();
                    transaction = null;
                    w.EnvChange(9, Array.Empty<byte>(), descriptor, false);
                    break;
                case 8: // rollback
                    transaction?.Rollback();
                    transaction = null;
                    w.EnvChange(10, Array.Empty<byte>(), descriptor, false);
                    break;
            }
            w.Done(0xFD, 0, 0);
            return w.ToArray();
        }

        // Runs the statement on PostgreSQL and answers with one result (COLMETADATA, ROWs, DONE) per result set.
        byte[] Execute(string sql, List<Parameter> parameters, bool rpc)
        {
            var w = new TokenWriter();
            byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
            try
            {
                using var cmd = new NpgsqlCommand(sql, db, transaction);
                foreach (var p in parameters)
                    cmd.Parameters.Add(new NpgsqlParameter(p.Name.TrimStart('@'), p.Type) { Value = p.Value ?? DBNull.Value });
                using var reader = cmd.ExecuteReader();
                bool any = false;
                do
                {
                    if (reader.FieldCount == 0 || reader.GetDataTypeName(0) == "void") continue;
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    w.Result(reader, rows);
                    w.Done(doneToken, 0x11, rows.Count);
                    any = true;
                } while (reader.NextResult());
                if (!any)
                    w.Done(doneToken, 0x11, Math.Max(reader.RecordsAffected, 0));
            }
            catch (PostgresException ex)
            {
                w.Error(ex.MessageText);
                w.Done(doneToken, 0x03, 0);
            }
            if (rpc)
            {
                w.ReturnStatus(0);
                w.Done(0xFE, 0, 0);
            }
            else
                w.Done(0xFD, 0, 0);
            return w.ToArray();
        }

        // Writes one TDS message as packets of at most PacketSize bytes, each in an SMP DATA packet under MARS.
        void Send(Session session, byte[] message)
        {
            lock (writeLock)
            {
                int offset = 0;
                byte packetId = 1;
                do
                {
                    int n = Math.Min(PacketSize - 8, message.Length - offset);
                    var packet = new byte[n + 8];
                    packet[0] = 0x04;
                    packet[1] = (byte)(offset + n >= message.Length ? 1 : 0);
                    packet[2] = (byte)((n + 8) >> 8);
                    packet[3] = (byte)(n + 8);
                    packet[5] = 0x34;
                    packet[6] = packetId++;
                    Buffer.BlockCopy(message, offset, packet, 8, n);
                    if (session == plain) net.Write(packet, 0, packet.Length);
                    else SendSmp(session, 0x08, packet);
                    offset += n;
                } while (offset < message.Length);
                net.Flush();
            }
        }

        void SendSmp(Session session, byte flags, byte[] data)
        {
            lock (writeLock)
            {
                var header = new byte[16];
                header[0] = 0x53;
                header[1] = flags;
                BitConverter.GetBytes(session.Id).CopyTo(header, 2);
                BitConverter.GetBytes(16 + data.Length).CopyTo(header, 4);
                BitConverter.GetBytes(flags == 0x08 ? ++session.SequenceOut : session.SequenceOut).CopyTo(header, 8);
                BitConverter.GetBytes(session.LastSequenceIn + 4).CopyTo(header, 12);
                net.Write(header, 0, 16);
                net.Write(data, 0, data.Length);
                net.Flush();
            }
        }

        bool ReadExactly(byte[] buffer, int count, int offset = 0)
        {
            int read = 0;
            while (read < count)
            {
                int n = net.Read(buffer, offset + read, count - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }
    }

    public class Parameter
    {
        public string Name;
        public object Value;
        public NpgsqlDbType Type;
    }
}
