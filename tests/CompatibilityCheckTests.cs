/*
 * Tests the static CompatibilityCheck rules for moving a MainFile configuration between device
 * models, for clearing retired email features, and for the per-model port helpers. The checks keep
 * state: ValidRegID and ValidPollTimeRTU follow the target of the last IsCompatible call, and
 * HTTPPush.IntervalTimeSpan is set on the type. For that reason this class shares the "DXMXML"
 * collection with ConfigurationModelTests, and xUnit runs tests in one collection one at a time.
 * The feature test first builds a configuration that passes, then adds a single feature and
 * expects the move to be refused.
 */
using System;
using System.Linq;
using DXMXML;
using Xunit;
using C = DXMXML.CompatibilityCheck;
using P = FirmwareNotification.IXNORIAPrefix;

[Collection("DXMXML")]
public class CompatibilityCheckTests
{
  /// <summary>
  /// Each case builds a fresh configuration for the source model and checks only whether the pair
  /// may move.
  /// </summary>
  [Theory]
  [InlineData(P.IXNORIA100, P.IXNORIA150, true)]
  [InlineData(P.IXNORIA1200B2, P.IXNORIA1200, true)]
  [InlineData(P.IXNORIA1200, P.IXNORIA1200B2, true)]
  [InlineData(P.DXMR904K, P.DXMR1108K, true)]
  [InlineData(P.Unknown, P.R70ER, true)]
  [InlineData(P.DXMR1108K, P.DXMR1108K, true)]
  [InlineData(P.DXMR1108K, P.IXNORIA100, false)]
  [InlineData(P.IXNORIA100, P.DXMR1108K, false)]
  public void EmptyConfigurationMoves(P from, P to, bool ok) => Assert.Equal(ok, C.IsCompatible(new MainFile(from), from, to));

  [Theory]
  [InlineData(P.IXNORIA100, P.IXNORIA150, "j1939")]
  [InlineData(P.IXNORIA100, P.IXNORIA1000, "sms")]
  [InlineData(P.IXNORIA100, P.IXNORIA100A1, "mbtcp")]
  [InlineData(P.IXNORIA1200, P.IXNORIA100, "reg")]
  [InlineData(P.IXNORIA1200, P.IXNORIA1500, "poll")]
  [InlineData(P.IXNORIA1500, P.R70ER, "he")]
  [InlineData(P.IXNORIA1500, P.DXMR904M, "map")]
  [InlineData(P.DXMR904M, P.R70ER, "port1")]
  public void FeatureTargetLacksIsRefused(P from, P to, string feature)
  {
    var f = new MainFile(from);
    var x = f.ExternalCommsFile;
    // values the move itself needs
    x.MainHTTPPush.EnabledPT = to == P.R70ER ? HTTPPush.PushType.Ethernet : HTTPPush.PushType.Cell;
    // This is a static property, so the value carries over to later tests.
    HTTPPush.IntervalTimeSpan = to == P.DXMR904M ? TimeSpan.Zero : TimeSpan.FromMinutes(5);
    x.HTTPLog.Full = 1;
    x.MainServerParams.DHCP = 1;
    f.ConfigurationManager.AllUARTBuses[0].RateDouble = 0.05;
    Assert.True(C.IsCompatible(f, from, to));
    switch (feature)
    {
      case "j1939": f.RTUMapFile.J1939ReadRules.Add(new J1939Read()); break;
      case "sms": x.SMSRecipients.Add(new ExternalCommsFile.SMSRecipient { SMSPhone = "5551234" }); break;
      case "mbtcp": f.RTUMapFile.ModbusTCPManager.ModbusTCPWriteRules.Add(new ModbusTCP.ModbusTCPWriteRule()); break;
      case "reg": f.RegisterFile.LocalRegisters[5001].Name = "flow"; break;
      case "poll": f.RTUMapFile.ReadMaps.Add(new RTURead { PollTimeSpan = TimeSpan.FromMilliseconds(20) }); break;
      case "he": x.MainServerParams.HE = 1; break;
      case "map": f.RTUMapFile.WriteMaps.Add(new RTUWrite()); break;
      case "port1": f.RTUMapFile.ReadMaps.Add(new RTURead { Port = 1 }); break;
    }
    Assert.False(C.IsCompatible(f, from, to));
  }

  [Fact]
  public void RemoveDeprecatedFeaturesClearsRetiredEmail()
  {
    var f = new MainFile(P.IXNORIA100);
    var x = f.ExternalCommsFile;
    x.MainEmailServer.SMTPString = "127.0.0.1";
    x.EmailRecipients.Add(new ExternalCommsFile.EmailRecipient { Name = "ops" });
    x.EmailRecipients.Add(new ExternalCommsFile.EmailRecipient());
    var t = new ThresholdPresenter { VerboseEmailMessage = true };
    t.EMailRecipientCollection[2].SendTo = true;
    f.ActionRuleFile.ThresholdRules.Add(t);
    // The email settings alone make IXNORIA100 to IXNORIA1000 incompatible until they are removed.
    Assert.False(C.IsCompatible(f, P.IXNORIA100, P.IXNORIA1000));

    // Returns true and names each cleared feature, in the order shown.
    Assert.True(C.RemoveDeprecatedFeatures(f, out var found));
    Assert.Equal(new[] { "Notifications - Mail Server Settings", "Notifications - Email Recipients", "Thresholds - Email Recipients", "Thresholds - Verbose Emails" }, found);
    Assert.Equal("", x.MainEmailServer.SMTPString);
    Assert.All(x.EmailRecipients, e => Assert.Equal("", e.Name + e.Subject + e.Message));
    Assert.False(t.VerboseEmailMessage || t.EMailRecipientCollection.Any(r => r.SendTo));
    Assert.True(C.IsCompatible(f, P.IXNORIA100, P.IXNORIA1000));

    // A second call finds nothing, so it returns false with an empty list.
    Assert.False(C.RemoveDeprecatedFeatures(f, out found));
    Assert.Empty(found);
  }

  [Theory]
  [InlineData(P.Unknown, "", false, "485", 0)]
  [InlineData(P.IXNORIA100, "", true, "4", 0)]
  [InlineData(P.IXNORIA1200, "0", true, "4", 0)]
  [InlineData(P.IXNORIA1200B2, "0,5", true, "485", 0)]
  [InlineData(P.IXNORIA1200X2, "0,1,2,3,4,5", true, "485", 0)]
  [InlineData(P.R70ER, "0", false, "485", 0)]
  [InlineData(P.DXMR904K, "", true, "4", 4)]
  [InlineData(P.DXMR904M, "1,2,3,4", false, "485", 0)]
  [InlineData(P.DXMR90X1E, "0,1,2,3,4", false, "485", 0)]
  [InlineData(P.DXMR1108K, "", true, "4", 8)]
  public void PortHelpersGiveModelAnswers(P d, string ports, bool rtuDev, string comm, int ioLink)
  {
    // An empty string gives no ports, so models without an RTU bus expect no dictionary entry, a
    // count of 0 and UsesRTUBus false. For IXNORIA1200B2, "0,5" expects a count of 2, and
    // SupportsRTUPort is true only for 0 and 5.
    var want = ports.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(ushort.Parse).ToList();
    Assert.Equal(want, C.RTUBusPortsByDevice.TryGetValue(d, out var p) ? p.Keys.ToList() : new());
    Assert.Equal(want.Count, C.RTUBusCount(d));
    Assert.Equal(want.Count > 0, C.UsesRTUBus(d));
    // Checks each port from 0 to 6 against the expected list.
    for (ushort i = 0; i < 7; i++) Assert.Equal(want.Contains(i), C.SupportsRTUPort(d, i));
    Assert.Equal(rtuDev, C.UsesRTUDev(d));
    Assert.Equal(comm, C.GetRTUBusCommTypeByDevice(d));
    Assert.Equal(ioLink, C.IOLinkBusCount(d));
    Assert.Equal(ioLink > 0, C.UsesIOLink(d));
  }

  [Fact]
  public void RegisterAndPollChecksFollowLastTarget()
  {
    var f = new MainFile(P.IXNORIA1200);
    f.ConfigurationManager.AllUARTBuses[0].RateDouble = 0.05;
    // The result is ignored, because the call only sets the target that the later checks follow.
    C.IsCompatible(f, P.IXNORIA1200, P.IXNORIA100);
    // For an IXNORIA100 target, 900, 1899 and 10001 are valid, while 901, 1900 and 5001 are not.
    Assert.Equal(new[] { true, false, true, false, false, true }, new[] { 900, 901, 1899, 1900, 5001, 10001 }.Select(C.ValidRegID));
    C.IsCompatible(f, P.IXNORIA1200, P.IXNORIA700);
    Assert.Equal(new[] { true, true, false }, new[] { 5001, 8000, 8001 }.Select(C.ValidRegID));
    // -1, 0 and 0.05 are accepted, and 0.02 is refused.
    Assert.Equal(new[] { true, true, false, true }, new[] { -1, 0, 0.02, 0.05 }.Select(C.ValidPollTimeRTU));
  }
}
