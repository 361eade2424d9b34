/*
 * Checks how each protocol message class builds its transmit frame and how ProcessRX judges a
 * reply, returning a ConnectionAction such as Proceed, Repeat, Stop or None. The helpers B, Bus
 * and Mb turn hex text into byte lists. Bus and Mb add the bus checksum or the Modbus CRC and,
 * when asked, corrupt it, so a bad frame can be tested beside a good one. The classes covered are
 * GregBus, ExtendedBannerBus, DX80BannerBusBootLoader, DX80ModbusMessage and its routed form
 * DX80MH_ModbusMessage, DX80MH_ATCommand and the text-based IXNORIAMessage. Most tests are
 * theories whose rows give the command, the data sent, the reply received and the expected action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using Xunit;
using A = Protocols.ConnectionAction;
using EC = Protocols.ExtendedBannerBus.Command;
using BC = Protocols.DX80BannerBusBootLoader.Command;
using MC = Protocols.DX80ModbusMessage.Command;
using IC = Protocols.IXNORIAMessage.APICommand;

public class ProtocolsTests
{
  /// <summary>
  /// Convert.FromHexString throws on an odd length or a non-hex character, so every hex string in
  /// the rows must hold whole bytes; an empty string gives an empty list.
  /// </summary>
  static List<byte> B(string h) => Convert.FromHexString(h).ToList();
  // bus frame: ones' complement of the 16-bit byte sum, low byte first; bad = corrupt it
  static List<byte> Bus(string h, bool bad = false)
  {
    // For bytes 01 02 the sum is 3, and ~3 cut to 16 bits is 0xFFFC, so FC then FF are appended;
    // with bad set, the low byte becomes FD. The sum is an int before the complement, so long
    // frames cannot overflow before the cast.
    var l = B(h); var s = (ushort)~l.Sum(b => b);
    l.Add((byte)(s + (bad ? 1 : 0))); l.Add((byte)(s >> 8)); return l;
  }
  /// <summary>
  /// The CRC from ModbusCRC is hex text appended before parsing. A bad frame ends in 0000 instead,
  /// so a corrupt row differs from a good one only in its last two bytes.
  /// </summary>
  static List<byte> Mb(string h, bool bad = false) => B(h + (bad ? "0000" : DX80ModbusMessage.ModbusCRC(h)));
  /// <summary>
  /// Count adds up every value reported, so a test can check the total progress a bootloader reply
  /// reports.
  /// </summary>
  sealed class Count : IProgress<int> { public int N; public void Report(int v) => N += v; }

  [Fact]
  public void GregBusFrame()
  {
    var g = new GregBus { TXCommandEnum = GregBus.Command.ReadConfig, TXDataCode = GregBus.GregBusSlidDataCode };
    // Reading TXMessage twice must give the same text, so building the frame leaves nothing behind
    // that changes the next read.
    Assert.Equal("04A50000FB", g.TXMessage);
    Assert.Equal("04A50000FB", g.TXMessage);
    // Changing TXData after a read must show up in the next binary frame.
    g.TXData = 0x1234;
    Assert.Equal(B("04A51234DD"), g.TXMessageBin);
    g = new GregBus { TXCommandEnum = GregBus.Command.WriteConfig, TXDataCode = GregBus.GregBusParityDataCode, TXData = (ushort)GregBus.GregBusParity.Even };
    Assert.Equal("03A10002FA", g.TXMessage);
  }

  [Theory]
  [InlineData(GregBus.Command.ReadConfig, 0xA5, 0, "04A50000FB", A.Proceed)]
  [InlineData(GregBus.Command.ReadConfig, 0xA5, 0, "04A50000FA", A.Repeat)]
  [InlineData(GregBus.Command.ReadConfig, 0xA5, 0, "03A50000FC", A.Repeat)]
  [InlineData(GregBus.Command.WriteConfig, 0xA0, 3, "03A00003FA", A.Proceed)]
  [InlineData(GregBus.Command.WriteConfig, 0xA0, 3, "03A00002FB", A.Repeat)]
  [InlineData(GregBus.Command.WriteConfig, 0xFF, 0, "03FF0101A6", A.Proceed)]
  [InlineData(GregBus.Command.ReadIO, 0, 0, "0200000058", A.Stop)]
  public void GregBusReply(GregBus.Command c, byte code, ushort data, string rx, A exp)
  {
    var g = new GregBus { TXCommandEnum = c, TXDataCode = code, TXData = data };
    // The transmit frame is read before the reply is set, so ProcessRX runs after the frame has
    // been built, in the order of a real exchange.
    _ = g.TXMessageBin;
    g.RXMessageBin = B(rx);
    Assert.Equal(exp, g.ProcessRX());
  }

  [Fact]
  public void ExtendedBannerBusFrame()
  {
    var e = new ExtendedBannerBus { TXAddress = 65, TXCommandEnum = EC.Ping };
    e.TXAddress = 63; // outside every range: ignored
    Assert.Equal("F4413E00008CFE", e.TXMessage);
    // The second TXData replaces the first: the expected frame holds only the two bytes 01 02.
    e.TXCommandEnum = EC.ReadAppMem; e.TXData = new List<byte> { 9, 9, 9 }; e.TXData = new List<byte> { 1, 2 };
    Assert.Equal("F4412002000102A5FE", e.TXMessage);
    // The constructor flag gives a frame two bytes shorter for the same address and command.
    Assert.Equal("F4413E008CFE", new ExtendedBannerBus(true) { TXAddress = 65, TXCommandEnum = EC.Ping }.TXMessage);
  }

  /// <summary>
  /// Rows that differ only in bad show that a corrupt checksum turns Proceed into Repeat. The other
  /// rows vary the reply to one command to show which answers give Stop or Repeat.
  /// </summary>
  [Theory]
  [InlineData(EC.Ping, "", "F4413E010006", false, A.Proceed)]
  [InlineData(EC.Ping, "", "F4413E010006", true, A.Repeat)]
  [InlineData(EC.Ping, "", "F4413E010015", false, A.Repeat)]
  [InlineData(EC.ReadUserPSF, "", "F4413C010015", false, A.Stop)]
  [InlineData(EC.ReadUserPSF, "", "F4413C02000102", false, A.Proceed)]
  [InlineData(EC.ReadUserPSF, "", "F4413C0000", false, A.Repeat)]
  [InlineData(EC.ReadDipSwitchConfig, "", "F44183010015", false, A.Stop)]
  [InlineData(EC.ReadDipSwitchConfig, "", "F44183010000", false, A.Proceed)]
  [InlineData(EC.WriteUserPSF, "01", "F4413D010015", false, A.Stop)]
  [InlineData(EC.ReadAppMem, "0102", "F4412003000102FF", false, A.Proceed)]
  [InlineData(EC.ReadAppMem, "0102", "F4412003000103FF", false, A.Repeat)]
  [InlineData(EC.ReadChipID, "", "F4412605000102030405", false, A.Proceed)]
  [InlineData(EC.ReadFirmwareID, "", "F4424005000102030405", false, A.Repeat)]
  [InlineData(EC.ExitBootProgram, "", "F4412F0000", false, A.Stop)]
  public void ExtendedBannerBusReply(EC c, string data, string rx, bool bad, A exp)
  {
    var e = new ExtendedBannerBus { TXAddress = 65, TXCommandEnum = c, TXData = B(data) };
    // Bus appends the checksum to the reply, corrupting its low byte when bad is set.
    e.RXMessageBin = Bus(rx, bad);
    Assert.Equal(exp, e.ProcessRX());
  }

  /// <summary>
  /// The last column is the total that the reply reports through ProgressReporter: 1 for the
  /// successful ReadAppMem and WriteAuxNVM rows, and 0 for the rest, including the Repeat results.
  /// </summary>
  [Theory]
  [InlineData(BC.Ping, "", "F4413E010006", A.Proceed, 0)]
  [InlineData(BC.ReadAppMem, "0102", "F4412003000102FF", A.Proceed, 1)]
  [InlineData(BC.ReadAuxNVM, "0102", "F4412203000202FF", A.Repeat, 0)]
  [InlineData(BC.WriteAuxNVM, "0102AA", "F44123010006", A.Proceed, 1)]
  [InlineData(BC.WriteAppMem, "0102AA", "F44121010015", A.Repeat, 0)]
  [InlineData(BC.ReadModelID, "", "F4413002004100", A.Proceed, 0)]
  [InlineData(BC.ReadUserPSF, "", "F4413C010006", A.Stop, 0)]
  public void BootLoaderReply(BC c, string data, string rx, A exp, int progress)
  {
    var n = new Count();
    // ProgressReporter is static, so it is set before the message is made and set back to null at
    // the end for the tests that follow.
    DX80BannerBusBootLoader.ProgressReporter = n;
    var b = new DX80BannerBusBootLoader { TXAddress = 65, TXCommandEnum = c, TXData = B(data) };
    // For WriteAuxNVM with data 0102AA, the expected frame is F441, where 41 is the address 65 in
    // hex. Then come the command byte, 03 for three data bytes (six hex characters halved), 00,
    // the data, and Bus's checksum.
    Assert.Equal(Bus("F441" + ((byte)c).ToString("X2") + (data.Length / 2).ToString("X2") + "00" + data), b.TXMessageBin);
    b.RXMessageBin = Bus(rx);
    Assert.Equal(exp, b.ProcessRX());
    Assert.Equal(progress, n.N);
    DX80BannerBusBootLoader.ProgressReporter = null;
  }

  [Fact]
  public void ModbusFrame()
  {
    var m = new DX80ModbusMessage { Address = 1, TXCommandEnum = MC.ReadHolding, TXPayload16Bit = new List<ushort> { 0, 2 } };
    m.Address = 0; // out of range: ignored
    Assert.Equal("010300000002C40B", m.TXMessage);
    // ModbusCRC gives the same four characters that end the frame above, so that frame is the
    // header and payload bytes plus this text.
    Assert.Equal("C40B", DX80ModbusMessage.ModbusCRC("010300000002"));
    var w = new DX80ModbusMessage { TXCommandEnum = MC.WriteSingle, TXPayload = B("00010005"), RXMessageBin = Mb("010600010005") };
    // A WriteSingle reply with a valid CRC is expected to make ProcessRX throw
    // NotImplementedException rather than return an action.
    Assert.Throws<NotImplementedException>(() => w.ProcessRX());
  }

  /// <summary>
  /// Against a good reply, a corrupt CRC, a short byte count, another function byte or another
  /// address byte each give Repeat.
  /// </summary>
  [Theory]
  [InlineData(MC.ReadHolding, "00000002", "01030400640065", false, A.Proceed)]
  [InlineData(MC.ReadHolding, "00000002", "01030400640065", true, A.Repeat)]
  [InlineData(MC.ReadHolding, "00000002", "0103020064", false, A.Repeat)]
  [InlineData(MC.ReadHolding, "00000002", "01040400640065", false, A.Repeat)]
  [InlineData(MC.ReadHolding, "00000002", "02030400640065", false, A.Repeat)]
  [InlineData(MC.WriteMultiple, "00000001020005", "011000000001", false, A.Proceed)]
  [InlineData(MC.WriteMultiple, "00000001020005", "011000000002", false, A.Repeat)]
  [InlineData(MC.WriteSystemControl, "0001", "0106", false, A.Proceed)]
  [InlineData(MC.ReadSystemControl, "0001", "0115", false, A.Repeat)]
  [InlineData(MC.SystemStatus, "", "0141", false, A.Proceed)]
  [InlineData(MC.SystemStatus, "", "0100", false, A.Repeat)]
  [InlineData(MC.ReadIOLink, "07", "016507", false, A.Proceed)]
  [InlineData(MC.ReadIOLink, "07", "016508", false, A.Repeat)]
  [InlineData(MC.WriteIOLink, "0701", "0164E4", false, A.Repeat)]
  public void ModbusReply(MC c, string payload, string rx, bool bad, A exp)
  {
    // The request goes in as raw bytes through TXPayload, unlike ModbusFrame, which sets
    // TXPayload16Bit.
    var m = new DX80ModbusMessage { TXCommandEnum = c, TXPayload = B(payload), RXMessageBin = Mb(rx, bad) };
    Assert.Equal(exp, m.ProcessRX());
  }

  [Theory]
  [InlineData(0x1234, A.Proceed, Errors.Success)]
  [InlineData(0x1235, A.Repeat, Errors.BadData)]
  public void ModbusExtended(int ack, A exp, Errors status)
  {
    // The constructor flag turns on the extended control check. The request's first word and the
    // reply's first two data bytes both hold 0x1234, so an ack of 0x1234 proceeds with RXStatus
    // Success, while 0x1235 repeats with BadData.
    var m = new DX80ModbusMessage(true) { TXCommandEnum = MC.ReadHolding, TXPayload16Bit = new List<ushort> { 0x1234, 2 }, ExtendedControlAck = (ushort)ack };
    m.RXMessageBin = Mb("0103041234002A");
    Assert.Equal(exp, m.ProcessRX());
    Assert.Equal(status, m.RXStatus);
    // Only on success is the reply's last word, 0x002A, expected in ExtendedControlReadData.
    if (exp == A.Proceed) Assert.Equal((ushort)0x2A, m.ExtendedControlReadData);
  }

  /// <summary>
  /// The tx column lacks the CRC, which the test appends. With address 250, the device address 300
  /// follows as two bytes, 01 2C; with 251 it is a single byte. With address 1 or no device
  /// address, no device bytes are sent. A reply whose device, function or length bytes differ gives
  /// Repeat.
  /// </summary>
  [Theory]
  [InlineData(250, 300, "FA012C0300000002", "FA012C030400640065", A.Proceed)]
  [InlineData(250, 300, "FA012C0300000002", "FA012D030400640065", A.Repeat)]
  [InlineData(250, 300, "FA012C0300000002", "FA012C040400640065", A.Repeat)]
  [InlineData(250, 300, "FA012C0300000002", "FA012C0302006400", A.Repeat)]
  [InlineData(251, 3, "FB030300000002", "FB03030400640065", A.Proceed)]
  [InlineData(251, 3, "FB030300000002", "FB04030400640065", A.Repeat)]
  [InlineData(251, 9, "FB000300000002", "FB00030400640065", A.Proceed)]
  [InlineData(1, 3, "010300000002", "01030400640065", A.Proceed)]
  [InlineData(250, null, "FA0300000002", "FA030400640065", A.Proceed)]
  public void ModbusRouted(int addr, int? dev, string tx, string rx, A exp)
  {
    var m = new DX80MH_ModbusMessage { Address = (ushort)addr, DeviceAddress = (ushort?)dev, TXCommandEnum = DX80MH_ModbusMessage.Command.ReadHolding, TXPayload16Bit = new List<ushort> { 0, 2 } };
    Assert.Equal(tx + DX80MH_ModbusMessage.ModbusCRC(tx), m.TXMessage);
    m.RXMessageBin = Mb(rx);
    Assert.Equal(exp, m.ProcessRX());
  }

  [Fact]
  public void ModbusRoutedWriteMultiple()
  {
    var m = new DX80MH_ModbusMessage { Address = 250, DeviceAddress = 300, TXCommandEnum = DX80MH_ModbusMessage.Command.WriteMultiple, TXPayload = B("00000001020005") };
    // The reply carries the same routing bytes, FA 01 2C, as the routed request for address 250
    // and device 300.
    m.RXMessageBin = Mb("FA012C1000000001");
    Assert.Equal(A.Proceed, m.ProcessRX());
  }

  /// <summary>
  /// With init set, the class builds a frame of its own, sent without a line ending. Other frames
  /// are AT, the command and the payload, followed by a newline. A null, blank or unexpected reply
  /// gives Repeat.
  /// </summary>
  [Theory]
  [InlineData(true, "", "", "###", "Enter CMD Mode\r", A.Proceed)]
  [InlineData(true, "", "", "###", "OK", A.Repeat)]
  [InlineData(false, "CN", "", "ATCN", "Exit CMD Mode", A.Proceed)]
  [InlineData(false, "ID", "5", "ATID5", "OK", A.Proceed)]
  [InlineData(false, "ID", "5", "ATID5", "  ", A.Repeat)]
  [InlineData(false, "CN", "", "ATCN", null, A.Repeat)]
  [InlineData(true, "", "", "###", null, A.Repeat)]
  public void ATCommand(bool init, string cmd, string payload, string tx, string rx, A exp)
  {
    var a = new DX80MH_ATCommand(init) { TXCommand = cmd, TXPayload = payload, RXMessage = rx };
    // Environment.NewLine is \r\n on Windows and \n elsewhere, so the expected text follows the
    // platform the tests run on.
    Assert.Equal(init ? tx : tx + Environment.NewLine, a.TXMessage);
    Assert.Equal(exp, a.ProcessRX());
  }

  [Fact]
  public void IXNORIAFrame()
  {
    var m = new IXNORIAMessage { TXCommandEnum = IC.GetFWV };
    Assert.Equal("CMD0103", m.TXMessage);
    m.TXPayload = new List<string> { "1", "2" };
    // Payload items follow the command text, joined with commas.
    Assert.Equal("CMD01031,2", m.TXMessage);
    // The expected payload holds only 1.2.3, so the junk before the first RSP, the empty item
    // after its comma and the second RSP line all drop out.
    m.RXMessage = "junk RSP01031.2.3,\r\nRSP0103x";
    Assert.Equal(new[] { "1.2.3" }, m.RXPayload);
    Assert.Equal(A.Proceed, m.ProcessRX());
    // RawText sends its payload as it stands, with no command prefix.
    Assert.Equal("hello", new IXNORIAMessage { TXCommandEnum = IC.RawText, TXPayload = { "hello" } }.TXMessage);
    // This value reappears in IXNORIAReply: an FTPData reply carrying 374B with the data 123456789
    // proceeds, and one carrying 0000 repeats.
    Assert.Equal("374B", IXNORIAMessage.ModbusCRC("123456789"));
  }

  /// <summary>
  /// FSList proceeds only on the EOL reply, while file-name lines give Repeat. BUSY stops an
  /// FTPBegin. BAD_DATA repeats FTPData but stops GetFWV, and QFULL repeats. An FTPData request
  /// with a single payload item gets None. Unrecognised text gives Repeat, a Timeout status and the
  /// payload TIME_OUT.
  /// </summary>
  [Theory]
  [InlineData(IC.FSList, "", "RSP1004EOL\r\n\r\n", A.Proceed, Errors.None, "EOL")]
  [InlineData(IC.FSList, "", "RSP1004a.txt\r\nb.txt\r\n\r\n", A.Repeat, Errors.None, "a.txt\r\nb.txt")]
  [InlineData(IC.FileListFragmentedEX, "", "RSP1012a,1\r\nb,2\r\n\r\n", A.Proceed, Errors.None, "a,1\r\nb,2")]
  [InlineData(IC.FileListFragmented, "", "RSP1011\r\n\r\n", A.Repeat, Errors.None, "")]
  [InlineData(IC.FTPBegin, "f.xml,1", "RSP1001OK\r", A.Proceed, Errors.None, "OK")]
  [InlineData(IC.FTPBegin, "f.xml,1", "RSP1001BUSY\r", A.Stop, Errors.None, "BUSY")]
  [InlineData(IC.FTPBegin, "f.xml,0", "RSP100112\r", A.Proceed, Errors.None, "12")]
  [InlineData(IC.FTPData, "f,1,2,3", "RSP10021,374B,123456789\r\n", A.Proceed, Errors.None, "RSP10021|374B|123456789")]
  [InlineData(IC.FTPData, "f,1,2,3", "RSP10021,0000,123456789\r\n", A.Repeat, Errors.None, "RSP10021|0000|123456789")]
  [InlineData(IC.FTPData, "f,1,2,3", "RSP10029,FFFF,EOF\r\n", A.Proceed, Errors.None, "RSP10029|FFFF|EOF")]
  [InlineData(IC.FTPData, "f,1,2,3", "RSP1002\r\n", A.Proceed, Errors.Success, "")]
  [InlineData(IC.FTPData, "f", "RSP1002AB\r\n", A.None, Errors.None, "AB")]
  [InlineData(IC.FTPData, "f", "BAD_DATA", A.Repeat, Errors.BadData, "BAD_DATA")]
  [InlineData(IC.GetFWV, "", "BAD_DATA", A.Stop, Errors.BadData, "BAD_DATA")]
  [InlineData(IC.GetFWV, "", "QFULL\r\n", A.Repeat, Errors.QFull, "QFULL")]
  [InlineData(IC.GetFWV, "", "BAD_COMMAND", A.Stop, Errors.BadData, "BAD_COMMAND")]
  [InlineData(IC.GetFWV, "", "garbage", A.Repeat, Errors.Timeout, "TIME_OUT")]
  [InlineData(IC.RawText, "", "OK\r\n", A.Proceed, Errors.None, "OK")]
  [InlineData(IC.RawText, "", "console ready\r\n", A.Proceed, Errors.None, "console ready")]
  public void IXNORIAReply(IC c, string tx, string rx, A exp, Errors status, string payload)
  {
    // Splitting an empty tx on commas gives a list holding one empty string, not an empty list.
    // RXPayload is joined with | so its items compare as one string.
    var m = new IXNORIAMessage { TXCommandEnum = c, TXPayload = tx.Split(',').ToList(), RXMessage = rx };
    Assert.Equal(exp, m.ProcessRX());
    Assert.Equal(status, m.RXStatus);
    Assert.Equal(payload, string.Join("|", m.RXPayload));
  }
}
