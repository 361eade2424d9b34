/*
 * Tests the gateway client IXNORIAComms.Comms, aliased as Gateway, against the simulated device
 * over Ethernet, a VPN link, pseudo serial ports and a UDP console. It reuses Read, Write and
 * AnswerOnce from CommsInterfaceTests, so the messages are built the same way in both files.
 * Device switches such as Silent and Busy are set before sending, to provoke timeouts and
 * queue-full replies. Until waits for results that arrive on background receive paths. Assertions
 * read the messages' RX fields and the log lines in the link's CommsBuffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Comms;
using Protocols;
using Xunit;
using Gateway = IXNORIAComms.Comms;
using static Tests.CommsInterfaceTests;

namespace Tests
{
    public class CommsTests : IDisposable
    {
        private readonly Device.Device _device = new Device.Device(0);

        public void Dispose() => _device.Dispose();

        private Gateway Link(ConnectionType connection, string serialPort = "", int timeout = 2000)
        {
            // Only the address, port, connection, serial port and timeout are set here, and the
            // other settings keep the class's own values.
            var link = new Gateway { Address = IPAddress.Loopback, Port = (ushort)_device.Port, Connection = connection, SerialPort = serialPort };
            link.Timeout = timeout;
            return link;
        }

        private static IXNORIAMessage Api(IXNORIAMessage.APICommand command, params string[] payload) =>
            new IXNORIAMessage { TXCommandEnum = command, TXPayload = payload.ToList() };

        private static void Until(Func<bool> done)
        {
            // Polls up to 100 times at 50 ms, about five seconds, and returns quietly if done
            // never holds, so the assertion after it is what fails.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
        }

        [Fact]
        public void EthernetRemote_ApiAndRemoteRegisterMessagesInOneList_GetTheirValues()
        {
            var version = Api(IXNORIAMessage.APICommand.GetFWV);
            var write = Write(200, 4, 300, 301);
            var read = Read(200, 2, 4);
            using var link = Link(ConnectionType.EthernetRemote);

            // A single list mixes a gateway API command with register messages at address 200.
            link.SynchronousTXRX(new ISynchronousComms[] { version, write, read });

            Assert.Equal(new[] { "1.2.3" }, version.RXPayload);
            // The byte count is 8 for four registers. Registers 2 and 3 keep 102 and 103, while 4
            // and 5 hold the 300 and 301 the write just stored.
            Assert.Equal(new byte[] { 200, 3, 8, 0, 102, 0, 103, 1, 44, 1, 45 }, read.RXMessageBin.Take(11));
            Assert.All(new ISynchronousComms[] { version, write, read }, m => Assert.Equal(Errors.Success, m.RXStatus));
        }

        [Fact]
        public void EthernetRemote_ATimedOutOrQueueFullRequestIsRetried_AnErrorWordOrARebootStopsTheList()
        {
            // With these switches set, the test expects a "Timeout, retry" log line and a line
            // starting with QFULL, and the retried request still succeeds.
            _device.Silent = 1;
            _device.Busy = 1;
            var retried = Api(IXNORIAMessage.APICommand.GetFWV);
            var refused = Read(200, 62, 4);
            var reboot = Api(IXNORIAMessage.APICommand.Reboot);
            var never = Api(IXNORIAMessage.APICommand.GetFWV);
            using var link = Link(ConnectionType.EthernetRemote, timeout: 500);

            // never appears in both lists. The first list stops at refused and the second stops at
            // reboot, so never is not sent and its TXStatus stays None.
            link.SynchronousTXRX(new ISynchronousComms[] { retried, refused, never });
            link.SynchronousTXRX(new ISynchronousComms[] { reboot, never });

            Assert.Equal(Errors.Success, retried.RXStatus);
            Assert.Contains("Timeout, retry", link.CommsBuffer);
            Assert.Contains(link.CommsBuffer, line => line.StartsWith("QFULL"));
            Assert.Equal(Errors.BadData, refused.RXStatus);
            Assert.Equal(1, _device.Reboots);
            Assert.Equal(Errors.None, never.TXStatus);
        }

        [Fact]
        public void EthernetRemote_OtherAddressesGoAsPassThrough_AndTheReplyIsValidated()
        {
            var read = Read(5, 4, 2);
            var refused = Read(5, 62, 4);
            using var link = Link(ConnectionType.EthernetRemote);

            link.SynchronousTXRX(new ISynchronousComms[] { read, refused });

            // The log shows that the address-5 read was wrapped as a gateway command rather than
            // sent as register access.
            Assert.Contains(link.CommsBuffer, line => line.StartsWith("Converted to IXNORIA message: CMD000716,"));
            Assert.Equal(new byte[] { 5, 3, 4, 0, 104, 0, 105 }, read.RXMessageBin.Take(7));
            Assert.Equal(Errors.Success, read.RXStatus);
            // Only a failure of some kind is required for the refused pass-through, not BadData
            // specifically.
            Assert.NotEqual(Errors.Success, refused.RXStatus);
        }

        [Fact]
        public void EthernetRemote_AFileSentAsBeginDataEnd_ArrivesWhole()
        {
            string[] blocks = { "<config a=\"1\", b=\"2\">", "</config>" };
            var list = new List<IXNORIAMessage> { Api(IXNORIAMessage.APICommand.FTPBegin, "WLConfig.xml", "1") };
            // Each data block carries its index, its length, the Modbus CRC of its text, and the
            // text itself. The text includes quotes and a comma.
            list.AddRange(blocks.Select((b, i) => Api(IXNORIAMessage.APICommand.FTPData, i.ToString(), b.Length.ToString(), IXNORIAMessage.ModbusCRC(b), b)));
            list.Add(Api(IXNORIAMessage.APICommand.FTPEnd));
            using var link = Link(ConnectionType.EthernetRemote);

            link.SynchronousTXRX(list);

            // The device is expected to hold the blocks joined in order.
            Assert.Equal(string.Concat(blocks), _device.Files["WLConfig.xml"]);
            Assert.All(list, m => Assert.Equal(Errors.Success, m.RXStatus));
        }

        [Fact]
        public void EthernetRemote_AnUploadedFileIsListedAndDownloadedAgain()
        {
            string text = "<config a=\"1\", b=\"2\"></config>";
            // The first payload field of these three is expected to be "1", "notes.xml" and "EOL"
            // in turn.
            var list = new[] { Api(IXNORIAMessage.APICommand.FileCount), Api(IXNORIAMessage.APICommand.FileListFragmented), Api(IXNORIAMessage.APICommand.FileListFragmented) };
            var download = Api(IXNORIAMessage.APICommand.FTPBegin, "notes.xml", "0");
            // Download data requests carry only the block index.
            var blocks = Enumerable.Range(0, 3).Select(i => Api(IXNORIAMessage.APICommand.FTPData, i.ToString())).ToList();
            using var link = Link(ConnectionType.EthernetRemote);

            // The upload runs first in the same list, so the file exists before the listing and
            // the download. The upload's second field is 1 and the download's is 0.
            link.SynchronousTXRX(new[] { Api(IXNORIAMessage.APICommand.FTPBegin, "notes.xml", "1"),
                Api(IXNORIAMessage.APICommand.FTPData, "0", text.Length.ToString(), IXNORIAMessage.ModbusCRC(text), text), Api(IXNORIAMessage.APICommand.FTPEnd) }
                .Concat(list).Append(download).Concat(blocks).Append(Api(IXNORIAMessage.APICommand.FTPEnd)));

            Assert.Equal(new[] { "1", "notes.xml", "EOL" }, list.Select(m => m.RXPayload[0]));
            Assert.Equal("2", download.RXPayload[0]);
            // Joining the third payload field of each downloaded block gives the file text
            // followed by EOF.
            Assert.Equal(text + "EOF", string.Concat(blocks.Select(b => b.RXPayload[2])));
            Assert.All(blocks, m => Assert.Equal(Errors.Success, m.RXStatus));
        }

        [Fact]
        public void EthernetRemote_AnOddLengthPassThroughReplyIsBadData()
        {
            var passThrough = Read(5, 4, 2);
            using var link = Link(ConnectionType.EthernetRemote);
            link.Port = AnswerOnce("RSP00073,ABC\r\n");

            link.SynchronousTXRX(new[] { passThrough });

            Assert.Equal(Errors.BadData, passThrough.RXStatus);
        }

        [Fact]
        public void RS232_MessagesGoAsGatewayTextOnTheSerialPort_AndAnUnansweredModbusMessageIsRetried()
        {
            var version = Api(IXNORIAMessage.APICommand.GetFWV);
            var read = Read(200, 0, 2);
            var unanswered = Read(200, 0, 2);
            Gateway link = null;

            SerialPty.Run($"TCP:127.0.0.1:{_device.Port}", port =>
            {
                (link = Link(ConnectionType.RS232, port, 500)).SynchronousTXRX(new ISynchronousComms[] { version, read });
                // Silent is set between the two lists, so only unanswered meets the silence. It
                // still ends in Success after a retry.
                _device.Silent = 1;
                link.SynchronousTXRX(new[] { unanswered });
            });

            Assert.Equal(new[] { "1.2.3" }, version.RXPayload);
            Assert.Equal(new byte[] { 200, 3, 4, 0, 100, 0, 101 }, read.RXMessageBin.Take(7));
            Assert.Equal(Errors.Success, read.RXStatus);
            Assert.Contains("Timeout, retry", link.CommsBuffer);
            Assert.Equal(Errors.Success, unanswered.RXStatus);
            Assert.EndsWith("Closed port /dev/ttyS0", link.CommsBuffer.Last());
        }

        [Fact]
        public void RS232_AReplyThatKeepsGrowingEndsAtTheTimeout()
        {
            var version = Api(IXNORIAMessage.APICommand.GetFWV);
            var console = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            console.Start();
            bool streaming = true;
            // The peer writes 'x' every 5 ms until streaming is cleared. NoDelay sends each byte
            // at once, so the reply never stops growing.
            Task.Run(() => { using var peer = console.AcceptTcpClient(); peer.NoDelay = true; while (streaming) { peer.GetStream().WriteByte((byte)'x'); Thread.Sleep(5); } });
            long elapsed = 0;

            SerialPty.Run($"TCP:127.0.0.1:{((IPEndPoint)console.LocalEndpoint).Port}", port =>
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Link(ConnectionType.RS232, port, 500).SynchronousTXRX(new[] { version });
                elapsed = watch.ElapsedMilliseconds;
            });
            streaming = false;
            console.Stop();

            // Even with the endless stream, the call with a 500 ms timeout must return within ten
            // seconds.
            Assert.InRange(elapsed, 0, 10000);
            Assert.NotEqual(Errors.Success, version.RXStatus);
        }

        [Fact]
        public void SerialListener_LinesFromTheDeviceLandInThePassThroughBuffer()
        {
            Gateway link = null;
            SerialPty.Run($"TCP:127.0.0.1:{_device.Port}", port =>
            {
                link = Link(ConnectionType.RS232, port);
                // The listener is allocated before traffic is sent and closed only after the line
                // has arrived. PassThruRunning is then expected to be false.
                link.AllocateSerialListener();
                link.SendListenerTraffic("hello");
                Until(() => link.SerialPassThroughBuffer.Contains("hello\n"));
                link.CloseSerialListener();
            });

            // The buffer is expected to hold the line in both its "\r" and its "\n" form.
            Assert.Contains("hello\r", link.SerialPassThroughBuffer);
            Assert.Contains("hello\n", link.SerialPassThroughBuffer);
            Assert.False(link.PassThruRunning);
        }

        [Fact]
        public void VirtualPrivateNetwork_KeepsTheConnection_AndReadsTheReplyAfterTheWaitThatFollowsEverySend()
        {
            var version = Api(IXNORIAMessage.APICommand.GetFWV);
            using var link = Link(ConnectionType.VirtualPrivateNetwork);
            var watch = System.Diagnostics.Stopwatch.StartNew();

            link.SynchronousTXRX(new[] { version });

            Assert.Equal(new[] { "1.2.3" }, version.RXPayload);
            Assert.Equal(Errors.Success, version.RXStatus);
            // A single message takes at least 20 seconds here, which makes this test slow.
            Assert.True(watch.ElapsedMilliseconds >= 20000);
        }

        [Fact]
        public async Task UdpConsole_SubscribesAndCollectsABurstAndALoneLine_ThenUnsubscribes()
        {
            using var console = new Device.Device(0, 8847);
            using var link = new Gateway();

            Assert.True(await link.AcquireUDPListener("127.0.0.1"));
            // Subscribers is the console device's list of subscribed clients, and
            // AcquireUDPListener should add exactly one.
            Until(() => console.Subscribers.Length == 1);
            console.ConsoleLine("line 1");
            console.ConsoleLine("line 2");
            // Two lines sent back to back are expected to arrive as a single buffer entry.
            Until(() => link.UDPBuffer.Count == 1);
            console.ConsoleLine("lone line");
            Until(() => link.UDPBuffer.Count == 2);
            // Unsubscribing should empty the console's Subscribers list.
            await link.UnsubscribeFromUDPListener();
            Until(() => console.Subscribers.Length == 0);

            Assert.Equal(new[] { "line 1\r\nline 2\r\n", "lone line\r\n" }, link.UDPBuffer);
            Assert.Empty(console.Subscribers);
        }
    }
}
