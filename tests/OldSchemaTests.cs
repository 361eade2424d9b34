/*
 * Checks that a full configuration survives a trip through the older schema. Filled builds a
 * MainFile with data in its register, action rule, RTU map and schedule files. Save writes those
 * four files into a new-schema configuration, and Copy moves that by reflection into the
 * old-schema type. Load reads the old form back through each file's LoadElementsFromOldSchema.
 * Dump flattens any of these object trees into path=value lines, so two trees can be compared as
 * ordered sequences. Other tests check the total limits on serial maps read from the old schema,
 * and that a null configuration is refused without changing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DXMXML;
using FirmwareNotification;
using Xunit;
using New = LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm;
using Old = LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm;

namespace Tests
{
    /// <summary>
    /// xUnit runs test classes that share this collection name one after another, never in parallel
    /// with each other; RTUMapFileTests uses the same name.
    /// </summary>
    [Collection("DXMXML")]
    public class OldSchemaTests
    {
        // Copies what the target type declares, by name, from a configuration of the other schema.
        private static object Copy(object src, Type type)
        {
            // Strings and value types are returned as they are, so each same-named property must
            // have a type the value can be assigned to. A null source, such as a property the
            // source type lacks, ends the walk and yields null.
            if (src == null || src is string || src.GetType().IsValueType) return src;
            // The target type needs a public parameterless constructor. Its list properties must
            // already hold lists, because items are added into them rather than assigned.
            object dst = Activator.CreateInstance(type);
            foreach (var p in type.GetProperties())
            {
                // A property missing on the source gives null through the ?. operator, which a
                // writable target property then receives.
                object v = src.GetType().GetProperty(p.Name)?.GetValue(src);
                // Each list item is copied into the element type taken from the first generic
                // argument of the target property, so the target lists must be generic, such as
                // List<T>. Non-list properties without a setter are skipped.
                if (v is IList list)
                    foreach (object item in list) ((IList)p.GetValue(dst)).Add(Copy(item, p.PropertyType.GetGenericArguments()[0]));
                else if (p.CanWrite) p.SetValue(dst, Copy(v, p.PropertyType));
            }
            return dst;
        }

        /// <summary>
        /// Null yields no lines, so a null and an absent value compare the same. Scalars yield one
        /// line, lists add their index to the path, and other objects recurse over every public
        /// property. For example, a Localreg of 1 in the first rule of the first Rtu_Reads entry
        /// gives .Rtu_Reads[0].Rules[0].Localreg=1.
        /// </summary>
        private static IEnumerable<string> Dump(object o, string path = "") =>
            o == null ? new string[0] : o is string || o.GetType().IsValueType ? new[] { path + "=" + o } :
            o is IList list ? list.Cast<object>().SelectMany((x, i) => Dump(x, path + "[" + i + "]")) :
            o.GetType().GetProperties().SelectMany(p => Dump(p.GetValue(o), path + "." + p.Name));

        private static New Save(MainFile m)
        {
            New cfg = new New();
            // The non-short-circuit & calls all four files even when one fails, and the assert
            // requires every one to report success.
            Assert.True(m.RegisterFile.AddElementsToSchema(cfg) & m.ActionRuleFile.AddElementsToSchema(cfg) & m.RTUMapFile.AddElementsToSchema(cfg) & m.ScheduleFile.AddElementsToSchema(cfg));
            return cfg;
        }

        /// <summary>
        /// Uses &amp; as Save does, so each file loads its part of the old configuration; the
        /// result is true only if all four succeed.
        /// </summary>
        private static bool Load(MainFile m, Old cfg) =>
            m.RegisterFile.LoadElementsFromOldSchema(cfg) & m.ActionRuleFile.LoadElementsFromOldSchema(cfg) & m.RTUMapFile.LoadElementsFromOldSchema(cfg) & m.ScheduleFile.LoadElementsFromOldSchema(cfg);

        // Registers, display order, one rule of each kind, serial/J1939/Modbus TCP maps and a schedule.
        private static MainFile Filled()
        {
            MainFile m = new MainFile(IXNORIAPrefix.IXNORIA1000);
            RegisterFile regs = m.RegisterFile;
            // Register 1001 gets a name that the first test reads back after loading.
            regs.LocalRegSet[1].Name = "Level"; regs.LocalRegSet[2].Units = "mm"; regs.LocalRegSet[1001].Name = "Temp"; regs.LocalRegSet[2].LCDPerms = regs.LocalRegSet[1001].LCDPerms = 1;
            LocalRegisterPresenter r3 = regs.LocalRegSet[3];
            r3.LogFiles = 3; r3.CloudIO = 1; r3.WebPerms = 1; r3.DefaultValue = 5; r3.Signed = false; r3.ServerTimeOut = 30; r3.Tag = "t3"; r3.GroupDecimal = 2; r3.ProtocolConv = 1; r3.Counter = 1;
            // Register 9 is the only register made constant here.
            regs.LocalRegSet[9].IsConstant = true; regs.LocalRegSet[9].ConstantValue = 42;
            // The first two display slots point at registers 2 and 1001, the two registers given
            // LCDPerms above.
            regs.DisplayRegisterCollection[0].LocalRegister = 2; regs.DisplayRegisterCollection[1].LocalRegister = 1001;
            ActionRuleFile rules = m.ActionRuleFile;
            rules.ThresholdRules.Add(new ThresholdPresenter { Name = "hi", TestReg = 1, CondVal = 5, Hyst = 1, ResultReg = 13, TrueState = Threshold.TFState.Register, TrueReg = 14, FalseVal = 2, OnTimeSeconds = 5, UseResult = true, UseFalseCase = true });
            rules.CopyRules.Add(new CascadePresenter { Name = "cp", SourceReg = 1, DestReg = 4, LastReg = 5 });
            rules.MathLogicRules.Add(new CalculatePresenter { Name = "sum", FirstRegister = 1, SecondRegister = 2, OpCode = "ADD", ResultRegister = 6 });
            rules.TrendRules.Add(new TrendRulePresenter { Name = "tr", Track = 1, Period = "60", Slice = 2, Max = 7, Min = 15, Avg = 16, SwitchReg = 17, FilterEnum = TrendRule.Filter.GreaterThan, FilterReg = 3 });
            rules.TrackerRules.Add(new Tracker { Name = "tk", TrackRegister = 2, ResultRegister = 8, Mode = Tracker.CountingMode.BothEdges });
            rules.ControlRules.Add(new ControlGate { Name = "sr", Clock = 18, Enable = 19, Input1 = 1, Q = 10, QN = 11, Mode = ControlGate.Gate.D, Flag = ControlGate.Modifiers.FallingEdge });
            // A decoder rule is added although the first test expects none after loading from the
            // old schema.
            rules.DecoderRules.Add(new DecoderPresenter { Name = "dec", SourceRegister = 1, DestinationRegister = 12 });
            RTUMapFile maps = m.RTUMapFile;
            maps.ReadMaps.Add(new RTURead { LocalReg = 20, RemoteRegister = 40, Count = 2, Unit = 3, Name = "rd", PollTimeSpan = TimeSpan.FromSeconds(2), MaxFail = 4, Default = 9, EventReg = 21, Scale = 2.5, Swapped = 1, RemoteType = "3" });
            maps.WriteMaps.Add(new RTUWrite { LocalReg = 22, RemoteRegister = 60, RuleType = RTUWrite.RTUWriteRuleType.Delta, DeltaVal = 3, MinQuiet = 1, MaxQuiet = 30, Name = "wr" });
            maps.J1939Configuration.Attributes.ID1 = 128; maps.J1939Configuration.Name.IdentityNumber = 12345; maps.J1939Configuration.Name.ArbitraryAddressCapable = true; maps.J1939Configuration.Name.IndustryGroup = 4;
            maps.J1939Configuration.CanConfiguration.Baud = 250000;
            maps.J1939ReadRules.Add(new J1939Read { Address = 10, Name = "rx", PGN = 65262, Priority = 3, Register = 30 });
            maps.J1939WriteRules.Add(new J1939Write { Address = 11, Name = "tx", PGN = 61444, Register = 31, Rate = 100 });
            ModbusTCP tcp = maps.ModbusTCPManager;
            // The server port 5020 set here does not come back: the first test expects 502 after
            // the old-schema trip.
            tcp.MainModbusTCPServer.Enabled = 1; tcp.MainModbusTCPServer.Timeout = 60; tcp.MainModbusTCPServer.Port = 5020; tcp.MainClientConfig.EnabledInt = 1;
            ModbusTCP.Client c = tcp.SocketCollection[0];
            c.Enabled = true; c.HostIP = IPAddress.Loopback; c.Port = 1502; c.Name = "plc";
            // The read rule names its client through c.ID rather than a fixed number.
            tcp.ModbusTCPReadRules.Add(new ModbusTCP.ModbusTCPReadRule { SocketInUse = c.ID, LocalReg = 32, Count = 3, RemoteReg = 7, ModbusID = 4, Enabled = true, Name = "get" });
            ScheduleFile s = m.ScheduleFile;
            // AddHoliday creates the entry that Holidays[0] then fills.
            s.AddHoliday();
            s.Holidays[0].Name = "Xmas"; s.Holidays[0].Start = "00:00:00"; s.Holidays[0].End = "23:59:00"; s.Holidays[0].StartDay = s.Holidays[0].EndDay = "12/25/2024";
            s.WeeklyEvents.Add(new WeeklyEventPresenter { Reg = 24, Days = "MF", Start = "06:00:00", End = "18:00:00", Exclude = "1", On = 1, Name = "wk" });
            s.OneTimeEvents.Add(new OneTimeEventPresenter { Reg = 25, StartDate = "03/15/2025", Start = "08:00:00", EndDate = "03/16/2025", End = "09:00:00", On = 7, Name = "once" });
            s.SchedulerControl.DynamicSchedulerEnabled = true;
            return m;
        }

        [Fact]
        public void OldSchemaConfiguration_LoadsThroughAllFourFiles()
        {
            // Save asserts that each file succeeds, so a failing save stops the test here.
            New saved = Save(Filled());
            Old old = (Old)Copy(saved, typeof(Old));
            // Every listed old-schema list must receive at least one entry, so the round trip
            // below covers each section rather than comparing empty lists.
            Assert.All(new IList[] { old.Local_Regss, old.Lcd_Paramss, old.Thresholds, old.Cascades, old.Calculates, old.Trends, old.Trackers, old.Controls, old.Constants,
                old.Rtu_Reads, old.Rtu_Writes, old.Canbuss, old.Modbus_Tcps, old.Sched_Holidays, old.Sched_Events, old.Sched_Commands, old.Sched_Ctrls }, l => Assert.NotEmpty(l));

            MainFile loaded = new MainFile(IXNORIAPrefix.IXNORIA1000);
            // The old configuration loads into a fresh MainFile of the same model. That file is
            // then saved and copied back to the old shape, so both sides of the comparison pass
            // through Copy and Dump the same way.
            Assert.True(Load(loaded, old));
            New resaved = Save(loaded);
            Assert.Equal(Dump(old), Dump(Copy(resaved, typeof(Old))));
            Assert.Equal("Temp", loaded.RegisterFile.LocalRegSet[1001].Name);
            // The decoder rule added in Filled is expected to be gone, and the Modbus TCP server
            // port to read 502 instead of 5020.
            Assert.Empty(loaded.ActionRuleFile.DecoderRules);
            Assert.Equal((ushort)502, loaded.RTUMapFile.ModbusTCPManager.MainModbusTCPServer.Port);
        }

        [Fact]
        public void OldSchemaSerialMaps_StopAtTheTotalLimit()
        {
            // Each total limit here is below the three rules per list added next, while the
            // per-port functions allow 5, so only MaxReadCount and MaxWritecount can cut the
            // lists.
            RTUMapFile maps = new MainFile(IXNORIAPrefix.IXNORIA1200X2, rtuMapConfig: new RTUMapConfig { MaxReadCount = 2, MaxWritecount = 1, MaxJ1939ReadCount = 1, MaxJ1939WriteCount = 1, GetMaxModbusRTUReadCount = () => 5, GetMaxModbusRTUWriteCount = () => 5 }).RTUMapFile;
            Old old = new Old();
            old.Rtu_Reads.Add(new Old.Rtu_ReadElm());
            old.Rtu_Writes.Add(new Old.Rtu_WriteElm());
            // Three read rules with local registers 1 to 3 and three write rules with 11 to 13 go
            // into one entry of each list. With limits of 2 and 1, loading keeps 2 reads and 1
            // write and still reports success.
            for (ushort r = 1; r <= 3; r++)
            {
                old.Rtu_Reads[0].Rules.Add(new Old.Rtu_ReadElm.RuleElm { Localreg = r, Remreg = r, Poll = 1 });
                old.Rtu_Writes[0].Rules.Add(new Old.Rtu_WriteElm.RuleElm { Localreg = (ushort)(r + 10), Remreg = r, Poll = 1 });
            }
            Assert.True(maps.LoadElementsFromOldSchema(old));
            Assert.Equal((2, 1), (maps.ReadMaps.Count, maps.WriteMaps.Count));
        }

        [Fact]
        public void NullOldSchema_IsRefusedAndChangesNothing()
        {
            MainFile m = Filled();
            // The dump is taken as one string, so the comparison after the refused loads covers
            // every section at once.
            string before = string.Join("\n", Dump(Save(m)));
            // | does not short-circuit, so each of the four files receives null; Assert.False
            // holds only if all four return false.
            Assert.False(m.RegisterFile.LoadElementsFromOldSchema(null) | m.ActionRuleFile.LoadElementsFromOldSchema(null) | m.RTUMapFile.LoadElementsFromOldSchema(null) | m.ScheduleFile.LoadElementsFromOldSchema(null));
            // Saving again must give the same text, so a refused load leaves no partial change in
            // any file.
            Assert.Equal(before, string.Join("\n", Dump(Save(m))));
        }
    }
}
