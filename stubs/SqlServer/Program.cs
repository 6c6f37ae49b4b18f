// Stand-in for SQL Server (which can't be had here): listens on 127.0.0.1:1433, speaks the part of TDS that
// SQLDataAccess's SqlClient calls use (PRELOGIN, LOGIN7 with its SPNEGO/NTLM legs accepted unchecked as a stand-in
// for the Windows login, RPC sp_executesql) and hands each statement to an in-memory SQLite database created from
// src/DomainObjects/School.sql at each start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    class Program
    {
        const int PacketSize = 4096;
        static readonly byte[] Collation = { 0x09, 0x04, 0xd0, 0x00, 0x34 };
        static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        static SqliteConnection _database;

        static void Main(string[] args)
        {
            _database = new SqliteConnection("Data Source=:memory:");
            _database.Open();
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "School.sql"));
            // The schema runs in SQLite, not SQL Server. IDENTITY(1,1) keys become INTEGER PRIMARY
            // KEY so that SQLite assigns the row ids, and all data is lost at each restart.
            using (SqliteCommand create = new SqliteCommand(Regex.Replace(schema, @"int IDENTITY\(1,1\) PRIMARY KEY", "INTEGER PRIMARY KEY"), _database))
            {
                create.ExecuteNonQuery();
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte[] message;
                    while (ReadMessage(stream, out message) is byte type)
                    {
                        if (type == 0x12)
                        {
                            Send(stream, PreloginAnswer());
                        }
                        else if (type == 0x10 && BitConverter.ToUInt16(message, 80) > 0)
                        {
                            // The SSPI part of the login is answered with an NTLM challenge. The
                            // following SSPI message (0x11), or a login without SSPI, is
                            // acknowledged without any credential being checked, unlike SQL
                            // Server.
                            Send(stream, SspiChallenge(message));
                        }
                        else if (type == 0x10 || type == 0x11)
                        {
                            Send(stream, LoginAck());
                        }
                        else if (type == 0x03)
                        {
                            Send(stream, Execute(message));
                        }
                        else
                        {
                            // Any other request type gets an error instead of being run, including
                            // plain SQL batches (0x01).
                            Send(stream, Error("Request type " + type + " is not supported by the stand-in"));
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        #region Packets

        static byte? ReadMessage(Stream stream, out byte[] message)
        {
            MemoryStream payload = new MemoryStream();
            byte[] header = new byte[8];
            message = null;
            do
            {
                if (!ReadExactly(stream, header, 8))
                {
                    return null;
                }
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(stream, body, body.Length))
                {
                    return null;
                }
                payload.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);

            message = payload.ToArray();
            return header[0];
        }

        static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        static void Send(Stream stream, byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, payload.Length - offset);
                bool last = offset + length == payload.Length;
                byte[] header = { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(payload, offset, length);
                offset += length;
            }
            while (offset < payload.Length);
        }

        #endregion

        #region Login

        static byte[] PreloginAnswer()
        {
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xd0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            MemoryStream head = new MemoryStream();
            MemoryStream data = new MemoryStream();
            int dataStart = options.Length * 5 + 1;
            for (int token = 0; token < options.Length; token++)
            {
                int offset = dataStart + (int)data.Length;
                head.Write(new byte[] { (byte)token, (byte)(offset >> 8), (byte)offset, 0, (byte)options[token].Length }, 0, 5);
                data.Write(options[token], 0, options[token].Length);
            }
            head.WriteByte(0xFF);
            data.WriteTo(head);
            return head.ToArray();
        }

        static byte[] SspiChallenge(byte[] login)
        {
            int sspiStart = BitConverter.ToUInt16(login, 78);
            int ntlm = sspiStart + IndexOf(login, Encoding.ASCII.GetBytes("NTLMSSP\0"), sspiStart, BitConverter.ToUInt16(login, 80));
            uint flags = (BitConverter.ToUInt32(login, ntlm + 12) & ~0x2u) | 0x00010000 | 0x00800000;
            byte[] name = Encoding.Unicode.GetBytes("WORKGROUP");

            MemoryStream targetInfo = new MemoryStream();
            BinaryWriter info = new BinaryWriter(targetInfo);
            foreach (ushort pair in new ushort[] { 2, 1 })
            {
                info.Write(pair);
                info.Write((ushort)name.Length);
                info.Write(name);
            }
            info.Write(0);

            MemoryStream challengeStream = new MemoryStream();
            BinaryWriter challenge = new BinaryWriter(challengeStream);
            challenge.Write(Encoding.ASCII.GetBytes("NTLMSSP\0"));
            challenge.Write(2);
            challenge.Write((ushort)name.Length);
            challenge.Write((ushort)name.Length);
            challenge.Write(56);
            challenge.Write(flags);
            // The server challenge is a fixed eight bytes rather than random ones.
            challenge.Write(new byte[] { 0x11, 0x11, 0x11, 0x11, 0x11, 0x11, 0x11, 0x11 });
            challenge.Write(new byte[8]);
            challenge.Write((ushort)targetInfo.Length);
            challenge.Write((ushort)targetInfo.Length);
            challenge.Write(56 + name.Length);
            challenge.Write(new byte[] { 6, 1, 0xb1, 0x1d, 0, 0, 0, 15 });
            challenge.Write(name);
            challenge.Write(targetInfo.ToArray());

            byte[] ntlmOid = { 0x06, 0x0a, 0x2b, 0x06, 0x01, 0x04, 0x01, 0x82, 0x37, 0x02, 0x02, 0x0a };
            byte[] acceptIncomplete = { 0x0a, 0x01, 0x01 };
            byte[] negTokenResp = Der(0xa1, Der(0x30, Concat(Der(0xa0, acceptIncomplete), Der(0xa1, ntlmOid), Der(0xa2, Der(0x04, challengeStream.ToArray())))));

            MemoryStream token = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(token);
            writer.Write((byte)0xED);
            writer.Write((ushort)negTokenResp.Length);
            writer.Write(negTokenResp);
            return token.ToArray();
        }

        static byte[] LoginAck()
        {
            MemoryStream tokens = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(tokens);
            byte[] program = Encoding.Unicode.GetBytes("Stand-in");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + program.Length + 4));
            writer.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04, (byte)(program.Length / 2) });
            writer.Write(program);
            writer.Write(new byte[] { 15, 0, 0, 0 });
            writer.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
            writer.Write(Collation);
            writer.Write((byte)0);
            WriteDone(writer, 0, 0, 0);
            return tokens.ToArray();
        }

        static byte[] Der(byte tag, byte[] body)
        {
            byte[] length = body.Length < 128 ? new[] { (byte)body.Length }
                : body.Length < 256 ? new byte[] { 0x81, (byte)body.Length }
                : new byte[] { 0x82, (byte)(body.Length >> 8), (byte)body.Length };
            return Concat(new[] { tag }, length, body);
        }

        static byte[] Concat(params byte[][] parts)
        {
            MemoryStream all = new MemoryStream();
            foreach (byte[] part in parts)
            {
                all.Write(part, 0, part.Length);
            }
            return all.ToArray();
        }

        static int IndexOf(byte[] data, byte[] pattern, int start, int count)
        {
            for (int i = 0; i + pattern.Length <= count; i++)
            {
                if (new ReadOnlySpan<byte>(data, start + i, pattern.Length).SequenceEqual(pattern))
                {
                    return i;
                }
            }
            throw new InvalidDataException("No NTLM message in the login");
        }

        #endregion

        #region Requests

        static byte[] Execute(byte[] rpc)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(rpc), Encoding.Unicode);
            reader.BaseStream.Position = reader.ReadUInt32();
            // The procedure id is skipped unchecked, so every RPC is treated as sp_executesql.
            // Value 0 is the SQL text, value 1 (the parameter declarations) is ignored, and values
            // 2 onward are bound by name.
            reader.ReadBytes(4 + 2); // 0xFFFF, sp_executesql, option flags

            List<object> values = new List<object>();
            List<string> names = new List<string>();
            while (reader.BaseStream.Position < rpc.Length)
            {
                names.Add(new string(reader.ReadChars(reader.ReadByte())));
                reader.ReadByte();
                values.Add(ReadValue(reader));
            }

            // The T-SQL is translated only by text. For example, "INSERT ... VALUES (@a) SELECT
            // SCOPE_IDENTITY()" becomes "INSERT ... VALUES (@a); SELECT last_insert_rowid()" and
            // runs as two SQLite statements.
            string sql = Regex.Replace((string)values[0], @"GETDATE\(\)", "CURRENT_TIMESTAMP", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"SCOPE_IDENTITY\(\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\)\s*(?=SELECT\b)", "); ", RegexOptions.IgnoreCase);
            string[] statements = Array.FindAll(sql.Split(';'), s => s.Trim().Length > 0);

            MemoryStream tokens = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(tokens);
            lock (_database)
            {
                try
                {
                    for (int i = 0; i < statements.Length; i++)
                    {
                        using (SqliteCommand command = new SqliteCommand(statements[i], _database))
                        {
                            for (int p = 2; p < values.Count; p++)
                            {
                                command.Parameters.AddWithValue(names[p], values[p]);
                            }
                            ushort more = (ushort)(i < statements.Length - 1 ? 0x01 : 0x00);
                            using (SqliteDataReader result = command.ExecuteReader())
                            {
                                if (result.FieldCount > 0)
                                {
                                    WriteDone(writer, (ushort)(0x10 | more), 0xC1, WriteResult(writer, result));
                                }
                                else
                                {
                                    WriteDone(writer, (ushort)(0x10 | more), 0, result.RecordsAffected);
                                }
                            }
                        }
                    }
                }
                catch (SqliteException e)
                {
                    return Error(e.Message);
                }
            }
            return tokens.ToArray();
        }

        static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            if (type == 0xE7)
            {
                reader.ReadBytes(2 + 5); // max length, collation
                ushort length = reader.ReadUInt16();
                return length == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(reader.ReadBytes(length));
            }
            reader.ReadByte(); // max length
            byte size = reader.ReadByte();
            if (size == 0)
            {
                return DBNull.Value;
            }
            if (type == 0x26)
            {
                byte[] integer = new byte[8];
                Array.Copy(reader.ReadBytes(size), integer, size);
                return BitConverter.ToInt64(integer, 0);
            }
            if (type == 0x6F && size == 8)
            {
                return SqlEpoch.AddDays(reader.ReadInt32()).AddSeconds(reader.ReadUInt32() / 300.0);
            }
            throw new NotSupportedException("Parameter type " + type + " is not supported by the stand-in");
        }

        static long WriteResult(BinaryWriter writer, SqliteDataReader result)
        {
            List<object[]> rows = new List<object[]>();
            while (result.Read())
            {
                object[] row = new object[result.FieldCount];
                result.GetValues(row);
                rows.Add(row);
            }

            char[] kinds = new char[result.FieldCount];
            writer.Write((byte)0x81);
            writer.Write((ushort)result.FieldCount);
            for (int i = 0; i < result.FieldCount; i++)
            {
                string declared = result.GetDataTypeName(i).ToLowerInvariant();
                // Column types come only from SQLite's declared type or from the first row.
                // Integers are always sent as 4-byte int, columns declared as dates are sent as
                // datetime, and everything else is sent as nvarchar.
                kinds[i] = declared.Contains("int") || rows.Count > 0 && rows[0][i] is long ? 'i' : declared.Contains("date") ? 'd' : 's';
                writer.Write(0);
                writer.Write((ushort)0x0001);
                if (kinds[i] == 'i')
                {
                    writer.Write(new byte[] { 0x26, 4 });
                }
                else if (kinds[i] == 'd')
                {
                    writer.Write(new byte[] { 0x6F, 8 });
                }
                else
                {
                    writer.Write((byte)0xE7);
                    writer.Write((ushort)8000);
                    writer.Write(Collation);
                }
                writer.Write((byte)result.GetName(i).Length);
                writer.Write(Encoding.Unicode.GetBytes(result.GetName(i)));
            }

            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    bool isNull = row[i] is DBNull;
                    if (kinds[i] == 'i')
                    {
                        writer.Write((byte)(isNull ? 0 : 4));
                        if (!isNull)
                        {
                            writer.Write(Convert.ToInt32(row[i]));
                        }
                    }
                    else if (kinds[i] == 'd')
                    {
                        writer.Write((byte)(isNull ? 0 : 8));
                        if (!isNull)
                        {
                            DateTime value = Convert.ToDateTime(row[i]);
                            writer.Write((value.Date - SqlEpoch).Days);
                            writer.Write((uint)(value.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond));
                        }
                    }
                    else
                    {
                        byte[] text = isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
                        writer.Write((ushort)(isNull ? 0xFFFF : text.Length));
                        if (!isNull)
                        {
                            writer.Write(text);
                        }
                    }
                }
            }
            return rows.Count;
        }

        static byte[] Error(string message)
        {
            MemoryStream tokens = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(tokens);
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("Stand-in");
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            // Every error is sent as number 50000, state 1, class 16, with SQLite's message text,
            // rather than SQL Server's own numbers.
            writer.Write(50000);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(text);
            writer.Write((byte)(server.Length / 2));
            writer.Write(server);
            writer.Write((byte)0);
            writer.Write(0);
            WriteDone(writer, 0x02, 0, 0);
            return tokens.ToArray();
        }

        static void WriteDone(BinaryWriter writer, ushort status, ushort command, long count)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write(command);
            writer.Write(count);
        }

        #endregion
    }
}
