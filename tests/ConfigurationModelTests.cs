/*
 * Tests the MainFile model: register groups and ID stepping per device, a round trip through the
 * new XML schema, constant and counter limits, MQTT settings, and decoder and threshold
 * validation. Building a MainFile for a model sets the register map that later checks use, which
 * is why this class runs in the shared "DXMXML" collection. The round trip writes registers,
 * display registers and action rules into a ConfigurationElm, then loads them into a fresh
 * MainFile and compares the fields.
 */
using System;
using System.Linq;
using DXMXML;
using FirmwareNotification;
using Xunit;
using G = DXMXML.RegisterFile.RegisterGroup;
using NewSchema = LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm;

[Collection("DXMXML")]
public class ConfigurationModelTests
{
  [Fact]
  public void ModelHasItsRegisterMap()
  {
    var r = new MainFile(IXNORIAPrefix.IXNORIA1200).RegisterFile;
    // The second flag makes 1002 count as Float. The third makes 10001 count as Virtual, though
    // without it 10001 is in no group.
    Assert.Equal(new[] { G.Integer, G.None, G.Float, G.None, G.Float, G.Integer2, G.None, G.Virtual },
      new[] { r.InRange(900), r.InRange(950), r.InRange(1001), r.InRange(1002), r.InRange(1002, true), r.InRange(5001), r.InRange(10001), r.InRange(10001, false, true) });
    // IDs outside the groups are pulled into range: 950 to 900, 1002 to 1003, 5000 to 4999, 15000
    // to 8000, and 0 to 1.
    Assert.Equal(new[] { 900, 1003, 4999, 8000, 1 }, new[] { 950, 1002, 5000, 15000, 0 }.Select(i => r.ForceRegisterIDIntoValidRange(i)));
    // Adding 3 to 899 is refused, but n is still set, to 1001.
    Assert.False(r.RegisterAddition(899, 3, out int n));
    Assert.Equal(1001, n);
    // Subtracting 2 from 1005 is expected to give 1001.
    Assert.True(r.RegisterSubtraction(1005, 2, out n));
    Assert.Equal(1001, n);

    r = new MainFile(IXNORIAPrefix.DXMR904K).RegisterFile;
    // On DXMR904K, 900 is IO-Link, and the integer, float and second integer groups start at
    // 12001, 13001 and 17001.
    Assert.Equal(new[] { G.IOLink, G.Integer, G.Float, G.Integer2 }, new[] { r.InRange(900), r.InRange(12001), r.InRange(13001), r.InRange(17001) });
    Assert.Equal(new[] { 12900, 1 }, new[] { 12950, -5 }.Select(i => r.ForceRegisterIDIntoValidRange(i)));
    Assert.True(r.RegisterAddition(12001, 3, out n));
    Assert.Equal(12003, n);
  }

  [Fact]
  public void SubtractionStopsAtTheFirstKeyOfItsSet()
  {
    var r = new MainFile(IXNORIAPrefix.IXNORIA1200).RegisterFile;
    // 3 minus 3 would be 0, so the result stops at the first key, 1, and the call still returns
    // true.
    Assert.True(r.RegisterSubtraction(3, 3, out int n));
    Assert.Equal(1, n);
    var v = r.VirtualRegisters.Keys.OrderBy(k => k).ToList();
    // The fourth argument selects the virtual set, and stepping two back from its third key lands
    // on its first.
    Assert.True(r.RegisterSubtraction(v[2], 2, out n, true));
    Assert.Equal(v[0], n);
    // 950 is in no group, so subtracting from it throws.
    Assert.Throws<ArgumentOutOfRangeException>(() => r.RegisterSubtraction(950, 1, out n));
  }

  [Fact]
  public void RegistersRoundTripThroughNewSchema()
  {
    var m = new MainFile(IXNORIAPrefix.IXNORIA1200);
    var regs = m.RegisterFile.LocalRegSet;
    regs[1].Name = "Temp"; regs[1].Units = "C"; regs[1].ScaleTypeEnum = LocalRegister.ScaleOperation.modulo; regs[1].ScaleValue = 10; regs[1].ScaleOffset = 2;
    regs[2].ConstOrCounter = LocalRegister.ConstantOrCounter.Counter; regs[2].CounterEnum = LocalRegister.CounterValues.onesecond;
    regs[3].ConstOrCounter = LocalRegister.ConstantOrCounter.Constant; regs[3].ConstantValue = 42;
    regs[5].LCDPermsEnum = regs[1001].LCDPermsEnum = LocalRegister.Perms.Read_Write;
    regs[1001].ScaleTypeEnum = LocalRegister.ScaleOperation.multiply; regs[1001].ScaleValue = 2.5;
    regs[4].Units = "None"; regs[4].Name = "";
    m.RegisterFile.DisplayRegisterCollection[0].LocalRegister = 1001;
    m.RegisterFile.DisplayRegisterCollection[1].LocalRegister = 5;
    var x = new NewSchema();
    Assert.True(m.RegisterFile.AddElementsToSchema(x));
    Assert.True(m.ActionRuleFile.AddElementsToSchema(x));
    // Only registers 1, 2, 5 and 1001 are written as register elements, so 3 and 4 are absent.
    Assert.Equal(new ushort?[] { 1, 2, 5, 1001 }, x.Local_Regss[0].Regs.Select(e => e.Num));
    var e1 = x.Local_Regss[0].Regs[0];
    // Register 1 sets none of these fields, so none of their elements are written.
    Assert.True(e1.Lcd == null && e1.Perms == null && e1.Unsigned == null && e1.Default_ == null && e1.Cntr == null && e1.Iot == null);
    // Display registers are joined with commas in their display order.
    Assert.Equal("1001,5", x.Lcd_Paramss[0].Reg.Num);

    var back = new MainFile(IXNORIAPrefix.IXNORIA1200);
    Assert.True(back.RegisterFile.LoadElementsFromNewSchema(x));
    Assert.True(back.ActionRuleFile.LoadElementsFromNewSchema(x));
    var b = back.RegisterFile.LocalRegSet;
    Assert.Equal(("Temp", "C", LocalRegister.ScaleOperation.modulo, 10.0, 2.0), (b[1].Name, b[1].Units, b[1].ScaleTypeEnum, b[1].ScaleValue, b[1].ScaleOffset));
    Assert.True(b[2].IsCounter);
    Assert.Equal(LocalRegister.CounterValues.onesecond, b[2].CounterEnum);
    Assert.True(b[3].IsConstant);
    Assert.Equal(42, b[3].ConstantValue);
    Assert.Equal((true, LocalRegister.Perms.Read_Write, LocalRegister.ScaleOperation.multiply, 2.5), (b[1001].IsFloat, b[1001].LCDPermsEnum, b[1001].ScaleTypeEnum, b[1001].ScaleValue));
    // Register 4, with an empty name and units of "None", is not in use after loading.
    Assert.False(b[4].InUse);
    Assert.Equal(new[] { 1001, 5, 0 }, back.RegisterFile.DisplayRegisterCollection.Take(3).Select(d => d.LocalRegister));
    // A register file built aside, of no model yet, checks display registers against its own map
    // (integer 1, float 1001), not against the last model built, where 1001 is IO-Link.
    new MainFile(IXNORIAPrefix.DXMR904K);
    var aside = new RegisterFile(null, true);
    Assert.True(aside.LoadElementsFromNewSchema(x));
    // Of the two display registers, 1001 is kept and 5 comes back as 0.
    Assert.Equal(new[] { 1001, 0 }, aside.DisplayRegisterCollection.Take(2).Select(d => d.LocalRegister));
    // With no display register left, saving back into the schema leaves no display list.
    m.RegisterFile.DisplayRegisterCollection[0].LocalRegister = m.RegisterFile.DisplayRegisterCollection[1].LocalRegister = 0;
    Assert.True(m.RegisterFile.AddElementsToSchema(x));
    // Clearing both display entries and saving again removes the whole display list.
    Assert.Empty(x.Lcd_Paramss);
  }

  [Fact]
  public void ConstantsAndCountersRefusedWhereTheModelForbidsThem()
  {
    var r = new MainFile(IXNORIAPrefix.IXNORIA1200).RegisterFile.LocalRegSet;
    // The same Constant setting is refused at 5001 and kept at 4999.
    r[5001].ConstOrCounter = LocalRegister.ConstantOrCounter.Constant;
    r[4999].ConstOrCounter = LocalRegister.ConstantOrCounter.Constant;
    Assert.False(r[5001].IsConstant);
    Assert.True(r[4999].IsConstant);
  }

  [Fact]
  public void MqttDefaultsAndDuplicateTopics()
  {
    var q = new MainFile(IXNORIAPrefix.IXNORIA1200).ExternalCommsFile.MainMQTT;
    // The defaults are vendor 4, no host, no throttle and port 8883.
    Assert.Equal((4, "", 0, 8883), (q.Mqtt.Vendor, q.Mqtt.Host, q.Mqtt.Throttle, q.Mqtt.Port));
    q.Mqtt.ID = "a/b+#";
    // Under vendor 4 the ID loses "/", "+" and "#". After SetToMQTTDefaults, which sets vendor 0,
    // "a/b" is kept.
    Assert.Equal("ab", q.Mqtt.ID);
    foreach (var t in new[] { "T", "U", "T", "T" })
      q.Pubs.Add(new MQTT.PubElement { Topic = t, Group = 0, QualityOfService = 1, Timer = TimeSpan.FromSeconds(5) });
    Assert.True(q.HasDuplicatePubTopics);
    q.CorrectDuplicatePubTopics();
    // The first T keeps its name. The repeats get suffixes 2 and 3, their positions in the list.
    Assert.Equal(new[] { "T", "U", "T_duplicate2", "T_duplicate3" }, q.Pubs.Select(p => p.Topic));
    Assert.False(q.HasDuplicatePubTopics);

    q.SetToMQTTDefaults();
    Assert.Equal((0, "aws.com", 5000), (q.Mqtt.Vendor, q.Mqtt.Host, q.Mqtt.Throttle));
    Assert.Empty(q.Pubs);
    q.Pubs.Add(new MQTT.PubElement { Topic = "P", QualityOfService = 1, Timer = TimeSpan.FromSeconds(5) });
    q.Mqtt.ID = "a/b";
    Assert.Equal("a/b", q.Mqtt.ID);

    q.SetToSparkplugBDefaults();
    Assert.Equal((4, ""), (q.Mqtt.Vendor, q.Mqtt.Host));
    // Sparkplug defaults put "Edge Node" first, keep the existing topic, and set every QoS to 0
    // and every timer to zero.
    Assert.Equal(new[] { "Edge Node", "P" }, q.Pubs.Select(p => p.Topic));
    Assert.All(q.Pubs, p => Assert.True(p.QualityOfService == 0 && p.Timer == TimeSpan.Zero));
  }

  [Fact]
  public void DecoderAndThresholdValidateAgainstTheMap()
  {
    var m = new MainFile(IXNORIAPrefix.IXNORIA1200);
    var d = new DecoderPresenter();
    m.ActionRuleFile.DecoderRules.Add(d);
    d.DestinationRegister = 10001;
    d.SourceRegister = 950;
    // Both invalid IDs, 10001 as destination and 950 as source, are replaced by 1.
    Assert.Equal((1, 1), (d.SourceRegister, d.DestinationRegister));
    d.SourceRegister = 50; d.DestinationRegister = 50;
    System.ComponentModel.INotifyDataErrorInfo e = d;
    Assert.True(e.HasErrors);
    Assert.Equal(new[] { "Destination must be different from source register" }, e.GetErrors("DestinationRegister").Cast<string>());
    d.SourceRegister = 10001;
    d.DestinationRegister = 1001;
    Assert.Equal((10001, 1001), (d.SourceRegister, d.DestinationRegister));
    Assert.False(e.HasErrors);
    // Setting a valid destination records the decoder on register 1001.
    Assert.Contains(d, m.RegisterFile.LocalRegSet[1001].UsedInDecoderRules);
    d.Name = new string('n', 300);
    // Names longer than MAX_NAME_LENGTH are cut to that length, and a semicolon throws.
    Assert.Equal(MainFile.MAX_NAME_LENGTH, d.Name.Length);
    Assert.Throws<Exception>(() => d.Name = "a;b");

    var t = new ThresholdPresenter();
    m.ActionRuleFile.ThresholdRules.Add(t);
    t.TestReg = 5; t.ResultReg = 6;
    t.ResultReg = 10001;
    // 10001 is refused as a result register, so the earlier 6 stays.
    Assert.Equal(6, t.ResultReg);
    Assert.True(t.InUse);
    t.TestReg = 950;
    // An invalid test register becomes -1, and the rule then counts as not in use.
    Assert.Equal(-1, t.TestReg);
    Assert.False(t.InUse);
    t.Name = new string('n', 300);
    Assert.Equal(MainFile.MAX_NAME_LENGTH, t.Name.Length);
    Assert.Throws<Exception>(() => t.Name = "a;b");
  }
}
