// Stand-in for Lextm.SharpSnmpLib (not served on NuGet), written for SyreVo: SNMP v1/v2c requests over UDP
// (GET, GET-NEXT, a GET-NEXT walk of a subtree and a SET of one INTEGER) with the BER encoding they need; v3 in
// Messenger.V3.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lextm.SharpSnmpLib.Messaging
{
    public static partial class Messenger
    {
        private const byte GetRequestPdu = 0xA0;
        private const byte GetNextRequestPdu = 0xA1;
        private const byte ResponsePdu = 0xA2;
        private const byte SetRequestPdu = 0xA3;

        private static int requestId = Environment.TickCount & 0x3FFFFFFF;

        /// <summary>GET of the given OIDs. Throws <see cref="TimeoutException"/> when nothing answers and
        /// <see cref="ErrorException"/> on a non-zero error-status.</summary>
        public static IList<Variable> Get(VersionCode version, IPEndPoint endpoint, string community, IList<string> oids, int timeout, int retry = 0, V3Credentials user = null)
        {
            // The library's Get takes the community as an OctetString and the OIDs as a list of
            // Variables, and throws NotSupportedException for v3; this stub takes strings, a retry
            // count and v3 credentials, and serves v3 through RequestV3.
            return Request(GetRequestPdu, version, endpoint, community, oids, timeout, retry, user);
        }

        /// <summary>GET-NEXT of one OID: the first variable after it in the agent's order.</summary>
        public static Variable GetNext(VersionCode version, IPEndPoint endpoint, string community, string oid, int timeout, int retry = 0, V3Credentials user = null)
        {
            return Request(GetNextRequestPdu, version, endpoint, community, new[] { oid }, timeout, retry, user)[0];
        }

        /// <summary>SET of one OID to an INTEGER; the agent's answer. Throws as <see cref="Get"/> does (a community
        /// without write access ends in an error-status or, with agents that drop such requests, a timeout).</summary>
        public static IList<Variable> Set(VersionCode version, IPEndPoint endpoint, string community, string oid, int value, int timeout, int retry = 0, V3Credentials user = null)
        {
            // The library's Set sends a list of Variables of any SNMP type; this stub can only set
            // one OID to an INTEGER.
            return Request(SetRequestPdu, version, endpoint, community, new[] { oid }, timeout, retry, user, Integer(0x02, value));
        }

        /// <summary>All variables under <paramref name="rootOid"/>, by GET-NEXT until the subtree ends.</summary>
        public static IList<Variable> Walk(VersionCode version, IPEndPoint endpoint, string community, string rootOid, int timeout, int retry = 0, V3Credentials user = null)
        {
            // The library's Walk fills a list passed in, takes a WalkMode and returns the count;
            // this stub returns the list itself.
            string root = rootOid.Trim('.');
            var result = new List<Variable>();
            string current = root;
            while (true)
            {
                Variable next;
                try
                {
                    next = GetNext(version, endpoint, community, current, timeout, retry, user);
                }
                catch (ErrorException e) when (e.ErrorStatus == 2)
                {
                    break; // v1: noSuchName past the last variable
                }
                if (!next.Exists || !(next.Id + ".").StartsWith(root + ".") || next.Id == current)
                    break;
                result.Add(next);
                current = next.Id;
            }
            return result;
        }

        // value: the encoded value of every binding (a SET's); null sends NULL (GET, GET-NEXT).
        private static IList<Variable> Request(byte pduType, VersionCode version, IPEndPoint endpoint, string community, IList<string> oids, int timeout, int retry, V3Credentials user, byte[] value = null)
        {
            if (version == VersionCode.V3)
                return RequestV3(pduType, endpoint, user, oids, timeout, retry, value);
            int id = Interlocked.Increment(ref requestId) & 0x7FFFFFFF;
            byte[] message = Sequence(0x30,
                Integer(0x02, (int)version),
                Tlv(0x04, Encoding.UTF8.GetBytes(community ?? string.Empty)),
                Pdu(pduType, id, oids, value));
            return Exchange(endpoint, message, timeout, retry, (data, length) => ParseResponse(data, length, id));
        }

        private static byte[] Pdu(byte pduType, int id, IList<string> oids, byte[] value = null)
        {
            return Sequence(pduType,
                Integer(0x02, id),
                Integer(0x02, 0),
                Integer(0x02, 0),
                Sequence(0x30, oids.Select(o => Sequence(0x30, Tlv(0x06, EncodeOid(o)), value ?? Tlv(0x05, new byte[0]))).ToArray()));
        }

        // Sends the message and waits for the datagram that parse accepts (non-null), with retries; else TimeoutException.
        private static T Exchange<T>(IPEndPoint endpoint, byte[] message, int timeout, int retry, Func<byte[], int, T> parse) where T : class
        {
            using (var socket = new Socket(endpoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(endpoint);
                var buffer = new byte[65535];
                for (int attempt = 0; attempt <= retry; attempt++)
                {
                    try
                    {
                        socket.Send(message);
                    }
                    catch (SocketException)
                    {
                        // an earlier "port unreachable" is reported on the next send: wait out this attempt like a lost one
                    }
                    DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                    while (true)
                    {
                        int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                        if (left <= 0 || !socket.Poll(left * 1000, SelectMode.SelectRead))
                            break;
                        int length;
                        try
                        {
                            length = socket.Receive(buffer);
                        }
                        catch (SocketException)
                        {
                            break; // e.g. port unreachable: same as no answer
                        }
                        T answer = parse(buffer, length);
                        if (answer != null)
                            return answer;
                    }
                }
            }
            throw new TimeoutException(endpoint, timeout);
        }

        // Returns null when the datagram is not the response to this request.
        private static IList<Variable> ParseResponse(byte[] data, int length, int id)
        {
            try
            {
                var reader = new BerReader(data, 0, length);
                var message = reader.Enter(0x30);
                message.ReadInteger();
                message.Read(out _);
                var pdu = message.Enter(ResponsePdu);
                return pdu.ReadInteger() == id ? ReadPdu(pdu) : null;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        // The rest of a PDU after its request-id: error-status, error-index and the variable bindings.
        private static IList<Variable> ReadPdu(BerReader pdu)
        {
            int errorStatus = (int)pdu.ReadInteger();
            int errorIndex = (int)pdu.ReadInteger();
            if (errorStatus != 0)
                throw new ErrorException(errorStatus, errorIndex);
            var list = pdu.Enter(0x30);
            var result = new List<Variable>();
            while (!list.End)
            {
                var binding = list.Enter(0x30);
                byte[] oid = binding.Read(out _);
                byte[] value = binding.Read(out byte type);
                result.Add(new Variable(DecodeOid(oid), (SnmpType)type, Decode(type, value)));
            }
            return result;
        }

        private static object Decode(byte type, byte[] value)
        {
            // Values come out as plain .NET objects (int, uint, ulong, byte[], string, IPAddress),
            // unlike the library, whose Variable.Data holds ISnmpData objects such as Integer32 or
            // OctetString. Tags without a case, among them the v2 exceptions noSuchObject,
            // noSuchInstance and endOfMibView, give null here, where the library has types for
            // them.
            switch (type)
            {
                case 0x02:
                    return (int)SignedValue(value);
                case 0x41:
                case 0x42:
                case 0x43:
                    return (uint)SignedValue(value);
                case 0x46:
                    return (ulong)SignedValue(value);
                case 0x04:
                case 0x44:
                    return value;
                case 0x06:
                    return DecodeOid(value);
                case 0x40:
                    return value.Length == 4 ? new IPAddress(value) : null;
                default:
                    return null;
            }
        }

        private static long SignedValue(byte[] value)
        {
            long v = value.Length > 0 && (value[0] & 0x80) != 0 && value.Length < 9 ? -1 : 0;
            foreach (byte b in value)
                v = (v << 8) | b;
            return v;
        }

        private static byte[] Integer(byte tag, long value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)value);
                value >>= 8;
            }
            while (!((value == 0 && (bytes[0] & 0x80) == 0) || (value == -1 && (bytes[0] & 0x80) != 0)));
            return Tlv(tag, bytes.ToArray());
        }

        private static byte[] EncodeOid(string oid)
        {
            uint[] parts = oid.Trim('.').Split('.').Select(uint.Parse).ToArray();
            var bytes = new List<byte>();
            var subIds = new List<uint> { parts[0] * 40 + (parts.Length > 1 ? parts[1] : 0) };
            subIds.AddRange(parts.Skip(2));
            foreach (uint subId in subIds)
            {
                var chunk = new List<byte> { (byte)(subId & 0x7F) };
                for (uint rest = subId >> 7; rest != 0; rest >>= 7)
                    chunk.Insert(0, (byte)(0x80 | (rest & 0x7F)));
                bytes.AddRange(chunk);
            }
            return bytes.ToArray();
        }

        private static string DecodeOid(byte[] value)
        {
            var parts = new List<ulong>();
            ulong current = 0;
            foreach (byte b in value)
            {
                current = (current << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    if (parts.Count == 0)
                    {
                        parts.Add(current < 80 ? current / 40 : 2);
                        parts.Add(current < 80 ? current % 40 : current - 80);
                    }
                    else
                    {
                        parts.Add(current);
                    }
                    current = 0;
                }
            }
            return string.Join(".", parts);
        }

        private static byte[] Sequence(byte tag, params byte[][] items)
        {
            return Tlv(tag, items.SelectMany(i => i).ToArray());
        }

        private static byte[] Tlv(byte tag, byte[] content)
        {
            var bytes = new List<byte> { tag };
            int length = content.Length;
            if (length < 0x80)
            {
                bytes.Add((byte)length);
            }
            else
            {
                var lengthBytes = new List<byte>();
                for (; length > 0; length >>= 8)
                    lengthBytes.Insert(0, (byte)length);
                bytes.Add((byte)(0x80 | lengthBytes.Count));
                bytes.AddRange(lengthBytes);
            }
            bytes.AddRange(content);
            return bytes.ToArray();
        }

        private sealed class BerReader
        {
            private readonly byte[] data;
            private int position;
            private readonly int end;

            public BerReader(byte[] data, int offset, int end)
            {
                this.data = data;
                position = offset;
                this.end = end;
            }

            public bool End => position >= end;

            public int Position => position;

            public byte Tag => End ? (byte)0 : data[position];

            public byte[] Read(out byte tag)
            {
                if (position + 2 > end)
                    throw new InvalidDataException();
                tag = data[position++];
                int length = data[position++];
                if ((length & 0x80) != 0)
                {
                    int count = length & 0x7F;
                    if (count > 4 || position + count > end)
                        throw new InvalidDataException();
                    length = 0;
                    for (int i = 0; i < count; i++)
                        length = (length << 8) | data[position++];
                }
                if (length < 0 || position + length > end)
                    throw new InvalidDataException();
                var content = new byte[length];
                Array.Copy(data, position, content, 0, length);
                position += length;
                return content;
            }

            public BerReader Enter(byte expectedTag)
            {
                byte[] content = Read(out byte tag);
                if (tag != expectedTag)
                    throw new InvalidDataException();
                return new BerReader(data, position - content.Length, position);
            }

            public long ReadInteger()
            {
                byte[] content = Read(out byte tag);
                if (tag != 0x02)
                    throw new InvalidDataException();
                return SignedValue(content);
            }
        }
    }
}
