/*
 * Drives CommsInterface against an in-process simulated device over loopback TCP, gateway text on
 * TCP, and pseudo serial ports, then checks the replies, the statuses and what changed on the
 * device. xUnit builds a new instance for each test, so each test gets its own device from the
 * field initializer, and Dispose shuts that device down. Link points an interface at the device's
 * port. Read, Write and AnswerOnce build messages and peers, and they are internal static so
 * CommsTests can reuse them through using static. Each test sends its messages as one list to
 * SynchronousTXRX, which fills in each message's RX fields, so the assertions read the message
 * objects afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Comms;
using Protocols;
using x86UCT;
using Xunit;

namespace Tests
{
    public class CommsInterfaceTests : IDisposable
    {
        /// <summary>
        /// Link aims at this device's Port, and the assertions read its Registers and Config after
        /// the sends.
        /// </summary>
        private readonly Device.Device _device = new Device.Device(0);

        public void Dispose() => _device.Dispose();

        /// <summary>
        /// The serial test counts its send attempts against Retries = 2. The timeout defaults to
        /// 2000, and the silent serial case passes 310 so that its waits stay short.
        /// </summary>
        private CommsInterface Link(ConnectionType connection, string serialPort = "", int timeout = 2000) => new CommsInterface
        {
            Address = IPAddress.Loopback, Port = (ushort)_device.Port, SerialPort = serialPort,
            Connection = connection, Retries = 2, Timeout = timeout, TimeoutPolicy = TimeoutPolicy.Retry
        };

        /// <summary>
        /// TXPayload16Bit carries the start and the count as two words. For Read(1, 2, 2), the
        /// reply is expected to be address 1, function 3, 4 data bytes, then the words 102 and 103.
        /// </summary>
        internal static DX80ModbusMessage Read(int address, ushort start, ushort count) => new DX80ModbusMessage
        {
            Address = address, TXCommandEnum = DX80ModbusMessage.Command.ReadHolding, TXStartRegister = start,
            TXRegisterCount = count, TXPayload16Bit = new List<ushort> { start, count }
        };

        /// <summary>
        /// The payload is built byte by byte, so the start's high byte is always 0. It holds the
        /// count as two bytes, then the byte count 2n, then each value high byte first. Write(200,
        /// 4, 300, 301) gives 0,4,0,2,4,1,44,1,45, because 300 = 1*256 + 44.
        /// </summary>
        internal static DX80ModbusMessage Write(int address, byte start, params ushort[] values) => new DX80ModbusMessage
        {
            Address = address, TXCommandEnum = DX80ModbusMessage.Command.WriteMultiple, TXStartRegister = start, TXRegisterCount = values.Length,
            TXPayload = new List<byte> { 0, start, 0, (byte)values.Length, (byte)(2 * values.Length) }
                .Concat(values.SelectMany(v => new[] { (byte)(v >> 8), (byte)v })).ToList()
        };

        /// <summary>
        /// The start and the count travel as text, followed by three fixed fields. RemoteRead("1",
        /// "3") is expected to return the start followed by three register values.
        /// </summary>
        private static IXNORIAMessage RemoteRead(string start, string count) => new IXNORIAMessage
        {
            TXCommandEnum = IXNORIAMessage.APICommand.ReadRemote, TXPayload = new List<string> { start, count, "200", "0", "500" }
        };

        [Fact]
        public void TcpIp_RawFramesAreAnsweredInTurn_AndARefusedMessageStopsTheList()
        {
            var read = Read(1, 2, 2);
            var greg = new GregBus { TXCommandEnum = GregBus.Command.WriteConfig, TXDataCode = GregBus.GregBusSlidDataCode, TXData = 7 };
            var ping = new ExtendedBannerBus { TXAddress = 65, TXCommandEnum = ExtendedBannerBus.Command.Ping };
            // The test expects the device to answer this range with BadData.
            var refused = Read(1, 60, 10);
            // This message comes after the refused one in the list, so it should never be sent.
            var never = Read(1, 0, 1);
            using var link = Link(ConnectionType.TCP_IP);

            link.SynchronousTXRX(new ISynchronousComms[] { read, greg, ping, refused, never }, null);

            // Take(7) compares only the address, function, byte count and two words, and leaves
            // any trailing bytes unchecked.
            Assert.Equal(new byte[] { 1, 3, 4, 0, 102, 0, 103 }, read.RXMessageBin.Take(7));
            Assert.All(new ISynchronousComms[] { read, greg, ping }, m => Assert.Equal(Errors.Success, m.RXStatus));
            // This confirms that the GregBus write reached the device's config table.
            Assert.Equal(7, _device.Config[GregBus.GregBusSlidDataCode]);
            Assert.Equal(Errors.BadData, refused.RXStatus);
            // TXStatus still None shows that the list stopped at the refused message.
            Assert.Equal(Errors.None, never.TXStatus);
        }

        [Fact]
        public void TcpIpVpn_MessagesGoAsGatewayText_AndTheReplyValuesComeBack()
        {
            var api = RemoteRead("1", "3");
            var write = Write(200, 4, 300, 301);
            // The write earlier in the same list targets registers 4 and 5, so this read sees the
            // written values only if the list is sent in order.
            var passThrough = Read(5, 4, 2);
            var refused = Read(200, 62, 4);
            var greg = new GregBus { TXCommandEnum = GregBus.Command.WriteConfig, TXDataCode = GregBus.GregBusSlidDataCode, TXData = 9 };
            using var link = Link(ConnectionType.TCP_IP_VPN);

            link.SynchronousTXRX(new ISynchronousComms[] { api, write, passThrough, greg, refused }, null);

            Assert.Equal(new[] { "1", "100", "101", "102" }, api.RXPayload);
            Assert.Equal(new ushort[] { 300, 301 }, _device.Registers.Skip(4).Take(2));
            // 1,44 and 1,45 are 300 and 301, the values the write put there.
            Assert.Equal(new byte[] { 5, 3, 4, 1, 44, 1, 45 }, passThrough.RXMessageBin.Take(7));
            Assert.All(new ISynchronousComms[] { api, write, passThrough, greg }, m => Assert.Equal(Errors.Success, m.RXStatus));
            Assert.Equal(Errors.BadData, refused.RXStatus);
            Assert.Equal(9, _device.Config[GregBus.GregBusSlidDataCode]);
        }

        // A peer on loopback that answers the first request it gets with the given text; its port.
        internal static ushort AnswerOnce(string reply)
        {
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint once
            // Start has run.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            System.Threading.Tasks.Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                // Reads a single request of up to 256 bytes without parsing it.
                client.GetStream().Read(new byte[256]);
                client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes(reply));
                // Keeps the client connection open for a second after replying, so the link can
                // read the reply before the listener stops.
                Thread.Sleep(1000);
                listener.Stop();
            });
            return (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void TcpIpVpn_AnOddLengthPassThroughReplyIsBadData()
        {
            var passThrough = Read(5, 4, 2);
            using var link = Link(ConnectionType.TCP_IP_VPN);
            // Setting Port after Link sends the request to AnswerOnce's peer instead of the
            // device. The reply's payload after the comma, ABC, has three characters.
            link.Port = AnswerOnce("RSP00073,ABC\r\n");

            link.SynchronousTXRX(new[] { passThrough }, null);

            Assert.Equal(Errors.BadData, passThrough.RXStatus);
        }

        [Fact]
        public void Serial_RawFramesAreAnswered_AndWithoutADeviceTheMessageTimesOutAfterItsRetries()
        {
            var read = Read(1, 0, 2);
            var greg = new GregBus { TXCommandEnum = GregBus.Command.ReadConfig, TXDataCode = GregBus.GregBusBaudRateDataCode };
            // Presets the value that the ReadConfig message is expected to return.
            _device.Config[GregBus.GregBusBaudRateDataCode] = 2;
            var enterCommandMode = new DX80MH_ATCommand(true);
            CommsInterface silent = null;

            // This pseudo terminal is bridged to the device's TCP port, so serial frames reach the
            // simulated device.
            SerialPty.Run($"TCP:127.0.0.1:{_device.Port}", port => Link(ConnectionType.Serial, port).SynchronousTXRX(new ISynchronousComms[] { read, greg }, null));
            // This pty has nothing behind it, so the AT command gets no reply. silent is captured
            // so its CommsBuffer can be read after Run returns.
            SerialPty.Run("PTY,raw,echo=0", port => (silent = Link(ConnectionType.Serial, port, 310)).SynchronousTXRX(new[] { enterCommandMode }, null));

            Assert.Equal(new byte[] { 1, 3, 4, 0, 100, 0, 101 }, read.RXMessageBin.Take(7));
            Assert.Equal(2, greg.RXData);
            Assert.Equal(Errors.Success, greg.RXStatus);
            Assert.Equal("Timeout", enterCommandMode.RXMessage);
            Assert.NotEqual(Errors.Success, enterCommandMode.RXStatus);
            // Two send lines match Retries = 2.
            Assert.Equal(2, silent.CommsBuffer.Count(line => line.EndsWith("TX: ###")));
        }

        [Fact]
        public void Vpn_MessagesGoAsGatewayTextOnTheSerialPort()
        {
            var read = Read(200, 0, 2);
            var api = RemoteRead("3", "1");

            SerialPty.Run($"TCP:127.0.0.1:{_device.Port}", port => Link(ConnectionType.VPN, port).SynchronousTXRX(new ISynchronousComms[] { read, api }, null));

            Assert.Equal(new byte[] { 200, 3, 4, 0, 100, 0, 101 }, read.RXMessageBin.Take(7));
            Assert.Equal(new[] { "3", "102" }, api.RXPayload);
            Assert.Equal(Errors.Success, api.RXStatus);
        }

        [Fact]
        public void NothingListening_ThePortFailsToOpen_AndNoMessageSucceeds()
        {
            // Disposing the device first leaves nothing listening on the port Link uses.
            _device.Dispose();
            var read = Read(1, 0, 1);
            using var link = Link(ConnectionType.TCP_IP);

            link.SynchronousTXRX(new[] { read }, null);

            Assert.Contains("Failed to open port.", link.CommsBuffer);
            Assert.NotEqual(Errors.Success, read.RXStatus);
        }

        [Fact]
        public void BaudRate_KeepsEverySupportedRate()
        {
            using var link = new CommsInterface();
            // Covers each member of BaudRates, cast to uint.
            foreach (uint rate in Enum.GetValues(typeof(CommsInterface.BaudRates)))
            {
                link.BaudRate = rate;
                Assert.Equal(rate, link.BaudRate);
            }
        }
    }
}
