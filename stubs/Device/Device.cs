// Stand-in for the device that the transports talk to (a gateway with a small register store, and the
// radios and sensors behind it), since the test machines have none. It listens on 127.0.0.1 (port 8844
// unless told otherwise), takes each TCP read as one request and computes the reply from it:
// raw Modbus RTU frames (read holding registers / write multiple registers, with CRC), GregBus frames
// (read / write config), bus and boot-loader frames (ping, memory read / write), and the gateway text
// API wrapped around them: CMD0003 remote read, CMD0004 remote write, CMD0007 pass-through, CMD0103
// firmware version, CMD0200 reboot (unanswered), and the file jobs on Files: CMD1001/1002/1003 upload
// (begin in mode 1, data blocks whose checksum is checked, BAD_DATA if it differs, end) and download
// (begin in mode 0 answered by the block count, then each 16-character block with its checksum, then
// FFFF,EOF past the last block), CMD1010 file count and CMD1011 file list (a name a request, then EOL).
// Other text lines ending in CR are echoed back as a serial console would. When given a UDP port it
// also serves the UDP console there: CMD1500 subscribes the sender, CMD1501 unsubscribes it, and
// ConsoleLine sends a line to every subscriber.
// Serial tests reach it through socat, which links a pseudo-terminal to its TCP port.
// Start it with: dotnet run --project stubs/Device -- [port] [udp port]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Device
{
    public class Device : IDisposable
    {
        /// <summary>Holding registers 0..63; register n starts at 100 + n.</summary>
        public readonly ushort[] Registers = Enumerable.Range(100, 64).Select(v => (ushort)v).ToArray();
        /// <summary>GregBus configuration values by data code.</summary>
        public readonly Dictionary<byte, ushort> Config = new Dictionary<byte, ushort>();
        /// <summary>Application memory of the bus and boot-loader frames.</summary>
        public readonly byte[] Memory = new byte[0x10000];
        /// <summary>Files held, by name: uploaded and downloaded through CMD1001/1002/1003, listed by CMD1010/1011.</summary>
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        /// <summary>Number of reboot commands received.</summary>
        public int Reboots;
        /// <summary>Number of coming requests left unanswered, as by a device that misses them.</summary>
        public int Silent;
        /// <summary>Number of coming requests answered QFULL, as by a device whose queue is full.</summary>
        public int Busy;
        private const byte ACK = 0x06, NACK = 0x15;
        private const int Block = 16;
        private readonly TcpListener _listener;
        private readonly UdpClient _console;
        private readonly HashSet<IPEndPoint> _subscribers = new HashSet<IPEndPoint>();
        private string _file;
        private bool _reading;
        private int _listed;
        private readonly StringBuilder _upload = new StringBuilder();

        public Device(int port = 8844, int udpPort = -1)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Start(_ => Accept(), null);
            if (udpPort < 0) return;
            _console = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            Start(_ => UdpConsole(), null);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>The endpoints subscribed to the UDP console.</summary>
        public IPEndPoint[] Subscribers { get { lock (_subscribers) return _subscribers.ToArray(); } }

        public void Dispose()
        {
            _listener.Stop();
            _console?.Close();
        }

        public static void Main(string[] args)
        {
            using var device = new Device(args.Length > 0 ? int.Parse(args[0]) : 8844, args.Length > 1 ? int.Parse(args[1]) : 8847);
            Console.WriteLine($"Device stand-in listening on 127.0.0.1:{device.Port} (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        // Plain threads rather than pool tasks, so that the replies keep their timing while a
        // caller blocks the thread pool.
        private void Accept()
        {
            try { while (true) Start(Serve, _listener.AcceptTcpClient()); }
            catch (Exception) { } // the listener was stopped
        }

        private void Serve(object connection)
        {
            using var client = (TcpClient)connection;
            var stream = client.GetStream();
            var buffer = new byte[4096];
            int n;
            try
            {
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] reply = Answer(buffer.Take(n).ToArray());
                    if (reply != null) stream.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception) { } // the peer went away
        }

        private void UdpConsole()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    string text = Encoding.ASCII.GetString(_console.Receive(ref from));
                    lock (_subscribers)
                        if (text.StartsWith("CMD1500")) _subscribers.Add(from);
                        else if (text.StartsWith("CMD1501")) _subscribers.Remove(from);
                }
            }
            catch (Exception) { } // the socket was closed
        }

        /// <summary>Sends one console line to every subscriber of the UDP console.</summary>
        public void ConsoleLine(string line)
        {
            byte[] data = Encoding.ASCII.GetBytes(line + "\r\n");
            foreach (IPEndPoint to in Subscribers) _console.Send(data, data.Length, to);
        }

        private static void Start(ParameterizedThreadStart run, object state) => new Thread(run) { IsBackground = true }.Start(state);

        /// <summary>The reply to one request, or null when the device stays silent.</summary>
        public byte[] Answer(byte[] request)
        {
            lock (this)
            {
                try
                {
                    if (Silent > 0) { Silent--; return null; }
                    if (Busy > 0) { Busy--; return Encoding.ASCII.GetBytes("QFULL\r\n"); }
                    string text = Encoding.ASCII.GetString(request);
                    if (!text.StartsWith("CMD")) return Frame(request.ToList())?.ToArray() ?? (text.EndsWith("\r") ? Encoding.ASCII.GetBytes(text + "\n") : null);
                    string reply = Gateway(text.Substring(3, 4), text.Substring(7).TrimEnd('\r', '\n').Split(','));
                    return reply == null ? null : Encoding.ASCII.GetBytes(reply + "\r\n");
                }
                catch (Exception) { return null; } // a malformed request gets no answer
            }
        }

        /// <summary>Gateway text API: "CMDnnnn" and comma-separated fields, answered by "RSPnnnn" and
        /// fields, or by an error word.</summary>
        private string Gateway(string command, string[] f)
        {
            switch (command)
            {
                case "0003": // remote read: start register (from 1), count, slave id, 0, timeout
                case "0004": // remote write: the same, then the values
                    int start = int.Parse(f[0]) - 1, count = int.Parse(f[1]);
                    if (start < 0 || count < 1 || start + count > Registers.Length) return "PARAM_ERROR";
                    if (command == "0004")
                        for (int i = 0; i < count; i++) Registers[start + i] = ushort.Parse(f[5 + i]);
                    return $"RSP{command}{f[0]}," + string.Join(",", Registers.Skip(start).Take(count));
                case "0007": // pass-through: hex length, timeout, line silence, serial mode, broadcast, hex frame
                    List<byte> reply = Frame(Convert.FromHexString(f[5]).ToList());
                    if (f[4] == "1") return null;
                    return reply == null ? "NO_RESPONSE" : $"RSP0007{reply.Count * 2}," + Convert.ToHexString(reply.ToArray());
                case "0103": // firmware version
                    return "RSP01031.2.3";
                case "0200": // reboot: the device restarts without answering
                    Reboots++;
                    return null;
                case "1001": // file begin: name, mode 1 (write) or 0 (read, answered by the block count)
                    _file = f[0];
                    _upload.Clear();
                    _reading = f[1] == "0";
                    if (!_reading) return "RSP1001OK";
                    return Files.TryGetValue(_file, out string held) ? $"RSP1001{(held.Length + Block - 1) / Block}" : "NO_FILE";
                case "1002": // data block: block number, length, checksum, data; when reading, block number
                    if (_reading)
                    {
                        string part = new string(Files[_file].Skip(int.Parse(f[0]) * Block).Take(Block).ToArray());
                        return $"RSP1002{f[0]}," + (part.Length == 0 ? "FFFF,EOF" : $"{Checksum(part)},{part}");
                    }
                    string data = string.Join(",", f.Skip(3));
                    if (!Checksum(data).Equals(f[2], StringComparison.OrdinalIgnoreCase)) return "BAD_DATA";
                    _upload.Append(data);
                    return "RSP1002";
                case "1003": // file end: an upload is stored
                    if (!_reading) Files[_file] = _upload.ToString();
                    return "RSP1003";
                case "1010": // file count
                    return $"RSP1010{Files.Count}";
                case "1011": // file list: the next file name a request, then EOL
                    if (_listed < Files.Count) return "RSP1011" + Files.Keys.ElementAt(_listed++);
                    _listed = 0;
                    return "RSP1011EOL";
                default:
                    return "UNSUPPORTED";
            }
        }

        /// <summary>A raw frame: bus / boot loader, GregBus or Modbus RTU; null for anything else.</summary>
        private List<byte> Frame(List<byte> f)
        {
            if (f.Count >= 7 && f[0] == 0xF4 && f.Count == 7 + (f[3] | f[4] << 8) && Sum(f.Take(f.Count - 2)).SequenceEqual(f.Skip(f.Count - 2)))
                return Bus(f[1], f[2], f.Skip(5).Take(f.Count - 7).ToList());
            if (f.Count == 5 && f[4] == Xor(f)) return GregBus(f);
            if (f.Count >= 4 && Crc(f.Take(f.Count - 2)).SequenceEqual(f.Skip(f.Count - 2))) return Modbus(f);
            return null;
        }

        /// <summary>Modbus RTU: read holding registers (3), write multiple registers (16); anything
        /// else gets an exception reply (function | 0x80).</summary>
        private List<byte> Modbus(List<byte> f)
        {
            var reply = new List<byte> { f[0], f[1] };
            int start = f.Count >= 8 ? f[2] << 8 | f[3] : 0, count = f.Count >= 8 ? f[4] << 8 | f[5] : 0;
            bool inStore = count > 0 && start + count <= Registers.Length;
            if (f[1] == 3 && inStore && f.Count == 8)
            {
                reply.Add((byte)(2 * count));
                foreach (ushort v in Registers.Skip(start).Take(count)) reply.AddRange(new[] { (byte)(v >> 8), (byte)v });
            }
            else if (f[1] == 16 && inStore && f.Count == 9 + 2 * count)
            {
                for (int i = 0; i < count; i++) Registers[start + i] = (ushort)(f[7 + 2 * i] << 8 | f[8 + 2 * i]);
                reply.AddRange(f.Skip(2).Take(4));
            }
            else reply = new List<byte> { f[0], (byte)(f[1] | 0x80), (byte)(f[1] == 3 || f[1] == 16 ? 2 : 1) };
            reply.AddRange(Crc(reply));
            return reply;
        }

        /// <summary>GregBus: [command, data code, data high, data low, checksum]; write config (3) is
        /// echoed (reset, data code 0xFF, answers data 1,1), read config (4) returns the value.</summary>
        private List<byte> GregBus(List<byte> f)
        {
            var reply = f.Take(4).ToList();
            if (f[0] == 3 && f[1] == 0xFF) { Config.Clear(); reply[2] = reply[3] = 1; }
            else if (f[0] == 3) Config[f[1]] = (ushort)(f[2] << 8 | f[3]);
            else if (f[0] == 4) { Config.TryGetValue(f[1], out ushort v); reply[2] = (byte)(v >> 8); reply[3] = (byte)v; }
            else return null;
            reply.Add(Xor(reply));
            return reply;
        }

        /// <summary>Bus and boot-loader frames: [0xF4, address, command, length low, length high,
        /// data, checksum low, checksum high]. Ping answers ACK; memory reads (data: address high,
        /// low, count) echo the address and return the bytes; memory writes (address, bytes) answer
        /// ACK; any other command gets NACK.</summary>
        private List<byte> Bus(byte address, byte command, List<byte> data)
        {
            int at = data.Count >= 2 ? data[0] << 8 | data[1] : 0;
            List<byte> answer = new List<byte> { NACK };
            if (command == 0x3E) answer = new List<byte> { ACK };
            else if (command == 0x20 || command == 0x22) answer = data.Take(2).Concat(Memory.Skip(at).Take(data.Count > 2 ? data[2] : 0)).ToList();
            else if (command == 0x21 || command == 0x23) { data.Skip(2).ToList().CopyTo(Memory, at); answer = new List<byte> { ACK }; }
            var reply = new List<byte> { 0xF4, address, command, (byte)answer.Count, (byte)(answer.Count >> 8) };
            reply.AddRange(answer);
            reply.AddRange(Sum(reply));
            return reply;
        }

        private static byte Xor(IEnumerable<byte> f) => f.Take(4).Aggregate((byte)0x5A, (x, b) => (byte)(x ^ b));

        private static byte[] Sum(IEnumerable<byte> f)
        {
            int sum = ~f.Sum(b => b);
            return new[] { (byte)sum, (byte)(sum >> 8) };
        }

        /// <summary>Checksum of a file block as the gateway text gives it: the Modbus CRC of its
        /// characters, low byte first, in hex.</summary>
        private static string Checksum(string text) => Convert.ToHexString(Crc(Encoding.ASCII.GetBytes(text)));

        private static byte[] Crc(IEnumerable<byte> f)
        {
            int crc = 0xFFFF;
            foreach (byte b in f)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
            }
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }
    }
}
