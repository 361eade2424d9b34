/*
 * Tests of the action rule file: its rules are written into a ConfigurationElm and read back,
 * saves and loads stop at the configured limits and report to a log, invalid entries are skipped,
 * and the change handler and firmware version follow the rules in use. Dump renders every rule
 * element of a schema as text, so two schemas can be compared whole. Save writes the rules and
 * asserts that the write succeeded. Filled builds a file with rules of every kind, and Limited
 * builds one whose limits are small enough to reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DXMXML;
using FirmwareNotification;
using LiquidXmlObjects.NGGatewayConfigSchema.Ns;
using Xunit;
using Log = Tests.RTUMapFileTests.Log;

/// <summary>
/// xUnit runs the test classes of one named collection one after another, so these tests never run
/// at the same time as the other DXMXML tests.
/// </summary>
[Collection("DXMXML")]
public class ActionRuleFileTests
{
  // Every rule element the schema holds, one line per rule with its attributes.
  static string Dump(ConfigurationElm x) => string.Join("\n", new IEnumerable<object>[] {
      x.Thresholds.SelectMany(s => s.Rules), x.Cascades.SelectMany(s => s.Rules), x.Calculates.SelectMany(s => s.Rules),
      x.Trends.SelectMany(s => s.Rules), x.Trackers.SelectMany(s => s.Rules), x.Controls.SelectMany(s => s.Rules),
      x.Decoders.SelectMany(s => s.Rules), x.Constants.SelectMany(s => s.Rules) }
    .SelectMany(l => l).Select(r => r.GetType().Name + ":" + string.Join(",", r.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(r)))));

  /// <summary>
  /// With no schema given, Save writes into a new one. Given one, it writes into that schema, which
  /// is how a later save over loaded rules is checked.
  /// </summary>
  static ConfigurationElm Save(ActionRuleFile a, ConfigurationElm x = null) { x ??= new ConfigurationElm(); Assert.True(a.AddElementsToSchema(x)); return x; }

  /// <summary>
  /// Eight rules in seven kinds: two math rules, one Through and one And, and one of each other
  /// kind. Register 1005 is also made a constant of 12.5, so a saved schema holds nine rule lines.
  /// </summary>
  static MainFile Filled()
  {
    var m = new MainFile(IXNORIAPrefix.IXNORIA1000);
    var a = m.ActionRuleFile;
    a.ThresholdRules.Add(new ThresholdPresenter { Name = "T", TestReg = 1, Test = "gt", CondVal = 5, TestCondition = Threshold.CondState.Value, ResultReg = 2,
      UseResult = true, TrueReg = 3, TrueState = Threshold.TFState.Register, UseFalseCase = true, FalseVal = 7, Hyst = 1, OnTimeSeconds = 4, Email = "201", Erep = 9 });
    a.CopyRules.Add(new CascadePresenter { Name = "C", SourceReg = 4, DestReg = 10, LastReg = 12 });
    a.MathLogicRules.Add(new CalculatePresenter { Name = "M1", FirstRegister = 20, SecondRegister = 22, RuleState = Calculate.AndThrough.Through, OpCode = "sum", ResultRegister = 30 });
    a.MathLogicRules.Add(new CalculatePresenter { Name = "M2", FirstRegister = 1, SecondRegister = 2, RuleState = Calculate.AndThrough.And, OpCode = "add", ResultRegister = 31 });
    a.TrendRules.Add(new TrendRulePresenter { Name = "R", Track = 1, Period = "1m", Slice = 5, Reset = 1, FilterEnum = TrendRule.Filter.GreaterThan, FilterReg = 2, Max = 40, Min = 41, Avg = 1003, SwitchReg = 42 });
    a.TrackerRules.Add(new Tracker { Name = "K", Flags = Tracker.TrackerFlags.ResetOnRead, Mode = Tracker.CountingMode.BothEdges, ResultRegister = 50, TrackRegister = 51 });
    a.ControlRules.Add(new ControlGate { Name = "G", Mode = ControlGate.Gate.JK, Clock = 60, Enable = 61, Input1 = 62, Input2 = 63, Q = 64, QN = 65, Flag = ControlGate.Modifiers.FallingEdge | ControlGate.Modifiers.InvertEnable });
    a.DecoderRules.Add(new DecoderPresenter { Name = "D", SourceRegister = 70, DestinationRegister = 71, Mask = "0000FF00", Shift = 2, Flags = 1, Mode = 2 });
    var c = m.RegisterFile.LocalRegSet[1005];
    c.ConstOrCounter = LocalRegister.ConstantOrCounter.Constant;
    c.ConstantValue = 12.5;
    return m;
  }

  [Fact]
  public void RulesRoundTripThroughNewSchema()
  {
    var saved = Save(Filled().ActionRuleFile);
    var b = new MainFile(IXNORIAPrefix.IXNORIA1000).ActionRuleFile;
    Assert.True(b.LoadElementsFromNewSchema(saved));
    // The counts run in the order threshold, copy, math, trend, tracker, control, decoder.
    Assert.Equal(new[] { 1, 1, 2, 1, 1, 1, 1 }, new[] { b.ThresholdRules.Count, b.CopyRules.Count, b.MathLogicRules.Count, b.TrendRules.Count, b.TrackerRules.Count, b.ControlRules.Count, b.DecoderRules.Count });
    // Eight rules plus the constant of register 1005 give nine.
    Assert.Equal(9, Dump(saved).Split('\n').Length);
    // Saving the loaded copy gives the same text, so every attribute survived the round trip.
    Assert.Equal(Dump(saved), Dump(Save(b)));
    // One stored second register, written as thru or next and loaded back as the same state.
    Assert.Equal(new ushort?[] { 22, null, null, 2 }, saved.Calculates[0].Rules.SelectMany(r => new[] { r.Thru, r.Next }));
    // M1 (Through, 22) is stored as Thru 22 and Next null, and M2 (And, 2) as Thru null and Next
    // 2.
    Assert.Equal((Calculate.AndThrough.Through, 22), (b.MathLogicRules[0].RuleState, b.MathLogicRules[0].SecondRegister));
    Assert.Equal(12.5, b.RegFile.LocalRegSet[1005].ConstantValue);
    // Rules deleted since the load are gone from the schema they are saved back into.
    b.ControlRules.Clear(); b.TrackerRules.Clear(); b.DecoderRules.Clear();
    // Nine lines less the tracker, control and decoder rules leave six.
    Assert.Equal(6, Dump(Save(b, saved)).Split('\n').Length);
  }

  // A configuration with smaller limits, reporting to log.
  static MainFile Limited(Log log, int copies, int constants) => new MainFile(IXNORIAPrefix.IXNORIA1000,
    new ActionRuleConfig { MaxConstant = constants, MaxThreshold = 9, MaxPropagate = copies, MaxMathLogic = 9, MaxTrendRules = 9, MaxTrackers = 9, MaxControlRules = 9, MaxDecoderRules = 9 }, updateAction: log);

  [Fact]
  public void RulesPastTheLimitAreReported()
  {
    var log = new Log();
    // The limits are two copy rules and no constants.
    var m = Limited(log, 2, 0);
    var a = m.ActionRuleFile;
    foreach (int d in new[] { 10, 11, 12 }) a.CopyRules.Add(new CascadePresenter { Name = "C" + d, SourceReg = 4, DestReg = d, LastReg = d });
    m.RegisterFile.LocalRegSet[1005].ConstOrCounter = LocalRegister.ConstantOrCounter.Constant;
    var x = Save(a);
    // The third copy rule, with destination 12, is past the limit and is not written.
    Assert.Equal(new ushort?[] { 10, 11 }, x.Cascades[0].Rules.Select(r => r.Destreg));
    // With a limit of zero, the constant on register 1005 is dropped.
    Assert.Empty(x.Constants[0].Rules);
    Assert.Contains("\tToo many copy rules.  Saving 2 copy rules.", log);
    Assert.Contains("\tToo many constants.  Saving 0 constants", log);
  }

  [Fact]
  public void LoadSkipsInvalidEntriesAndStopsAtTheLimit()
  {
    var log = new Log();
    // The limits are two copy rules and nine constants.
    var m = Limited(log, 2, 9);
    var a = m.ActionRuleFile;
    var x = new ConfigurationElm();
    x.Cascades.Add(new ConfigurationElm.CascadeElm());
    // The second entry has source register 0 and is rejected. The third is accepted, and the
    // fourth is never read because two rules already fill the limit.
    foreach (var (src, dest) in new (ushort, ushort)[] { (4, 10), (0, 13), (4, 11), (4, 12) })
      x.Cascades[0].Rules.Add(new ConfigurationElm.CascadeElm.RuleElm { Sourcereg = src, Destreg = dest, Thru = dest });
    x.Constants.Add(new ConfigurationElm.ConstantElm());
    x.Constants[0].Rules.Add(new ConfigurationElm.ConstantElm.RuleElm { Destreg = 1005, Constant = 2 });
    // A constant rule with no value set counts as invalid.
    x.Constants[0].Rules.Add(new ConfigurationElm.ConstantElm.RuleElm { Destreg = 1007 });
    Assert.True(a.LoadElementsFromNewSchema(x, log));
    Assert.Equal(new[] { 10, 11 }, a.CopyRules.Select(r => r.DestReg));
    // The rejected and the unread rules leave no register usage behind.
    Assert.Empty(m.RegisterFile.LocalRegSet[13].UsedInCascade);
    Assert.Empty(m.RegisterFile.LocalRegSet[12].UsedInCascade);
    Assert.Equal(new[] { true, false }, new[] { 1005, 1007 }.Select(r => m.RegisterFile.LocalRegSet[r].IsConstant));
    // The entries are numbered from 1, and the log keeps the order in which they were met.
    Assert.Equal(new[] { "\tCopy rule 2 is invalid", "\tToo many copy rules.  Reading 2 copy rules.", "\tConstant rule 2 is invalid" }, log.Where(l => l.StartsWith("\t")));
  }

  [Fact]
  public void UnusedRulesAreNotWrittenClearEmptiesAndEditsReachTheHandler()
  {
    var m = Filled();
    var a = m.ActionRuleFile;
    // A copy rule from register 0 and a control rule with Q 0 are left out of the schema.
    a.CopyRules.Add(new CascadePresenter { Name = "bad", SourceReg = 0, DestReg = 10, LastReg = 12 });
    a.ControlRules.Add(new ControlGate { Name = "bad", Q = 0 });
    var x = Save(a);
    Assert.DoesNotContain("bad", Dump(x));
    int changes = 0;
    a.FileChangedHandler = (s, e) => changes++;
    a.FileChangedHandler = (s, e) => changes++;   // a second assignment replaces the first
    a.MathLogicRules[0].OpCode = "sub";
    // Only the second handler is called, so one edit counts once.
    Assert.Equal(1, changes);
    a.Clear();
    Assert.True(new System.Collections.ICollection[] { a.ThresholdRules, a.CopyRules, a.MathLogicRules, a.TrendRules, a.TrackerRules, a.ControlRules, a.DecoderRules }.All(c => c.Count == 0));
    // Rules loaded after the handler was set raise it too.
    a.LoadElementsFromNewSchema(x);
    // The counter is reset after the load, so only the two edits below are counted.
    changes = 0;
    a.ThresholdRules[0].TestCondition = Threshold.CondState.Register;
    a.DecoderRules[0].Name = "D2";
    Assert.Equal(2, changes);
  }

  /// <summary>
  /// Raises the firmware version and text above anything the other rules need, to show that the
  /// highest version is reported.
  /// </summary>
  class NewerTracker : Tracker
  {
    public override Version MinFirmwareVersion => new Version("3.0.0");
    public override List<string> Verbiage => new List<string> { "needs 3.0" };
  }

  [Fact]
  public void FirmwareFollowsTheRulesInUse()
  {
    var a = Filled().ActionRuleFile;
    // In the filled file, only the math rules give a version message.
    Assert.Equal(new Version("1.0.0"), a.MinFirmwareVersion);
    Assert.Equal(new[] { "CalculatePresenter supported since 1.0" }, a.Verbiage);
    // Track register 10001 is a virtual register, which needs 2.0.0.
    a.TrackerRules.Add(new Tracker { Name = "V", TrackRegister = 10001, ResultRegister = 52 });
    Assert.Equal(new Version("2.0.0"), a.MinFirmwareVersion);
    Assert.Equal(new[] { "Tracker - virtual registers are only allowed in 2.0 or higher." }, a.Verbiage);
    // The highest version any rule needs is the one reported.
    a.TrackerRules.Add(new NewerTracker { Name = "N", TrackRegister = 53, ResultRegister = 54 });
    Assert.Equal(new Version("3.0.0"), a.MinFirmwareVersion);
    Assert.Equal(new[] { "needs 3.0" }, a.Verbiage);
    // After Clear no rule remains, so the lowest version and the general message come back.
    a.Clear();
    Assert.Equal(new Version("1.0.0"), a.MinFirmwareVersion);
    Assert.Equal(new[] { "All elements supported since 1.0.0" }, a.Verbiage);
  }
}
