// Stand-in for Lextm.SharpSnmpLib (not served on NuGet), written for SyreVo: SNMP v3 requests with the user-based
// security model (RFC 3414: engine discovery and time synchronisation, localised keys, HMAC-MD5-96 / HMAC-SHA-96,
// DES-CBC privacy; RFC 3826: AES-128-CFB privacy). An agent's report other than unknown engine / not in time window
// (wrong digest, unknown user, ...) ends in ReportException. GET, GET-NEXT and SET as in Messenger.cs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Lextm.SharpSnmpLib.Messaging
{
    public static partial class Messenger
    {
        private const byte ReportPdu = 0xA8;
        private const string UnknownEngineIds = "1.3.6.1.6.3.15.1.1.4.0";
        private const string NotInTimeWindows = "1.3.6.1.6.3.15.1.1.2.0";

        private static readonly ConcurrentDictionary<string, Engine> Engines = new ConcurrentDictionary<string, Engine>();
        private static readonly ConcurrentDictionary<string, byte[]> PasswordKeys = new ConcurrentDictionary<string, byte[]>();
        private static long saltCounter = DateTime.UtcNow.Ticks;

        // The agent's snmpEngineID, boots and time as last learnt, and when.
        private sealed record Engine(byte[] Id, int Boots, int Time, DateTime At)
        {
            public int Now => Time + (int)(DateTime.UtcNow - At).TotalSeconds;
        }

        private sealed record Answer(Engine Engine, string Report, IList<Variable> Variables);

        private static IList<Variable> RequestV3(byte pduType, IPEndPoint endpoint, V3Credentials user, IList<string> oids, int timeout, int retry, byte[] value = null)
        {
            for (int round = 0; ; round++)
            {
                // Engine discovery and re-synchronisation happen inside this loop, and the learnt
                // engine is kept per endpoint for later calls; in the library, the caller
                // discovers the engine and builds the v3 message with authentication and privacy
                // providers.
                bool known = Engines.TryGetValue(endpoint.ToString(), out Engine engine);
                int id = Interlocked.Increment(ref requestId) & 0x7FFFFFFF;
                byte[] message = known ? EncodeV3(pduType, id, user, oids, engine, value) : EncodeV3(GetRequestPdu, id, null, new string[0], new Engine(new byte[0], 0, 0, DateTime.UtcNow));
                Answer answer = Exchange(endpoint, message, timeout, retry, (data, length) => DecodeV3(data, length, id, user));
                if (answer.Report == null)
                    return answer.Variables;
                if (round > 2 || (answer.Report != UnknownEngineIds && answer.Report != NotInTimeWindows))
                    throw new ReportException(endpoint, answer.Report);
                Engines[endpoint.ToString()] = answer.Engine;
            }
        }

        private static byte[] EncodeV3(byte pduType, int id, V3Credentials user, IList<string> oids, Engine engine, byte[] value = null)
        {
            bool auth = user?.AuthPassword != null, priv = auth && user.PrivPassword != null;
            int boots = engine.Boots, time = engine.Now;
            byte[] data = Sequence(0x30, Tlv(0x04, engine.Id), Tlv(0x04, Encoding.UTF8.GetBytes(user?.ContextName ?? string.Empty)), Pdu(pduType, id, oids, value));
            byte[] privParams = new byte[0];
            if (priv)
            {
                long counter = Interlocked.Increment(ref saltCounter);
                privParams = user.Aes ? BitConverter.GetBytes(counter) : BigEndian(boots).Concat(BitConverter.GetBytes((int)counter)).ToArray();
                data = Tlv(0x04, Crypt(true, user, engine.Id, boots, time, privParams, data));
            }
            byte[] security = Sequence(0x30, Tlv(0x04, engine.Id), Integer(0x02, boots), Integer(0x02, time),
                Tlv(0x04, Encoding.UTF8.GetBytes(user?.UserName ?? string.Empty)), Tlv(0x04, new byte[auth ? 12 : 0]), Tlv(0x04, privParams));
            byte[] message = Sequence(0x30, Integer(0x02, 3),
                Sequence(0x30, Integer(0x02, id), Integer(0x02, 65507), Tlv(0x04, new[] { (byte)((auth ? 1 : 0) | (priv ? 2 : 0) | 4) }), Integer(0x02, 3)),
                Tlv(0x04, security), data);
            if (auth)
                Array.Copy(Digest(user, engine.Id, message), 0, message, message.Length - data.Length - privParams.Length - 14, 12);
            return message;
        }

        // Returns null when the datagram is not the answer to this message or its digest is wrong.
        private static Answer DecodeV3(byte[] buffer, int length, int id, V3Credentials user)
        {
            try
            {
                var message = new BerReader(buffer, 0, length).Enter(0x30);
                message.ReadInteger();
                var header = message.Enter(0x30);
                if (header.ReadInteger() != id)
                    return null;
                header.ReadInteger();
                byte flags = header.Read(out _)[0];
                var security = message.Enter(0x04).Enter(0x30);
                var engine = new Engine(security.Read(out _), (int)security.ReadInteger(), (int)security.ReadInteger(), DateTime.UtcNow);
                security.Read(out _);
                byte[] digest = security.Read(out _);
                int digestAt = security.Position - digest.Length;
                byte[] privParams = security.Read(out _);
                if ((flags & 1) != 0)
                {
                    byte[] copy = buffer.Take(length).ToArray();
                    Array.Clear(copy, digestAt, digest.Length);
                    if (user?.AuthPassword == null || !Digest(user, engine.Id, copy).AsSpan(0, 12).SequenceEqual(digest))
                        return null;
                }
                byte[] plain = (flags & 2) != 0 ? Crypt(false, user, engine.Id, engine.Boots, engine.Time, privParams, message.Read(out _)) : null;
                var scoped = plain != null ? new BerReader(plain, 0, plain.Length).Enter(0x30) : message.Enter(0x30);
                scoped.Read(out _);
                scoped.Read(out _);
                byte pduTag = scoped.Tag;
                var pdu = scoped.Enter(pduTag);
                pdu.ReadInteger();
                IList<Variable> variables = ReadPdu(pdu);
                return new Answer(engine, pduTag == ReportPdu ? variables.FirstOrDefault()?.Id ?? string.Empty : null, variables);
            }
            catch (Exception e) when (e is InvalidDataException || e is CryptographicException || e is IndexOutOfRangeException)
            {
                return null;
            }
        }

        // RFC 3414 A.2: the pass phrase stretched to 1 MB and hashed, then localised to the engine.
        private static byte[] LocalKey(string password, bool sha, byte[] engineId)
        {
            byte[] key = PasswordKeys.GetOrAdd((sha ? "S" : "M") + password, _ =>
            {
                byte[] phrase = Encoding.UTF8.GetBytes(password), stretched = new byte[1048576];
                for (int i = 0; i < stretched.Length; i++)
                    stretched[i] = phrase[i % phrase.Length];
                return sha ? SHA1.HashData(stretched) : MD5.HashData(stretched);
            });
            byte[] local = key.Concat(engineId).Concat(key).ToArray();
            return sha ? SHA1.HashData(local) : MD5.HashData(local);
        }

        private static byte[] Digest(V3Credentials user, byte[] engineId, byte[] message)
        {
            byte[] key = LocalKey(user.AuthPassword, user.Sha, engineId);
            return (user.Sha ? HMACSHA1.HashData(key, message) : HMACMD5.HashData(key, message)).Take(12).ToArray();
        }

        // DES-CBC (RFC 3414 8.1.1: IV = pre-IV xor salt) or AES-128-CFB (RFC 3826 3.1.2.1: IV = boots, time, salt).
        private static byte[] Crypt(bool encrypt, V3Credentials user, byte[] engineId, int boots, int time, byte[] salt, byte[] data)
        {
            byte[] key = LocalKey(user.PrivPassword, user.Sha, engineId);
            int block = user.Aes ? 16 : 8;
            byte[] padded = new byte[(data.Length + block - 1) / block * block];
            data.CopyTo(padded, 0);
            if (user.Aes)
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = key.Take(16).ToArray();
                    byte[] iv = BigEndian(boots).Concat(BigEndian(time)).Concat(salt).ToArray();
                    return (encrypt ? aes.EncryptCfb(padded, iv, PaddingMode.None, 128) : aes.DecryptCfb(padded, iv, PaddingMode.None, 128)).Take(data.Length).ToArray();
                }
            }
            using (var des = DES.Create())
            {
                des.Key = key.Take(8).ToArray();
                byte[] iv = key.Skip(8).Take(8).Select((b, i) => (byte)(b ^ salt[i])).ToArray();
                return encrypt ? des.EncryptCbc(padded, iv, PaddingMode.None) : des.DecryptCbc(padded, iv, PaddingMode.None);
            }
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
