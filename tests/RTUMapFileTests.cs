/*
 * Checks that RTUMapFile saves its maps into a new-schema ConfigurationElm and loads them back
 * unchanged: serial Modbus read and write maps, J1939 settings and rules, and the Modbus TCP
 * server, clients and rules. RoundTrip saves with AddElementsToSchema and loads through
 * LoadElementsFromNewSchema into a fresh MainFile of the same model. Values turns each item into a
 * string of its settable properties, so saved and loaded items compare field by field. Other tests
 * cover per-port counting and limits with their log lines, the minimum firmware version, raising
 * short poll times on one port, and change events for maps added before the handler is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DXMXML;
using FirmwareNotification;
using LiquidXmlObjects.NGGatewayConfigSchema.Ns;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares the DXMXML collection with OldSchemaTests, so xUnit runs the two classes one after
    /// the other.
    /// </summary>
    [Collection("DXMXML")]
    public class RTUMapFileTests
    {
        /// <summary>
        /// Log keeps every reported line, so a test can look for an exact limit message, leading
        /// tab included.
        /// </summary>
        internal class Log : List<string>, IProgress<string> { public void Report(string s) => Add(s); }

        // The settable values of an item, to compare what was saved with what was loaded.
        static string Values(object o) => string.Join(";", o.GetType().GetProperties().Where(p => p.CanWrite).Select(p => p.Name + "=" + p.GetValue(o)));

        // Saves the maps of a MainFile of the model and loads them into a fresh one.
        static (RTUMapFile loaded, ConfigurationElm cfg) RoundTrip(IXNORIAPrefix model, RTUMapFile saved)
        {
            // Both the save and the load must succeed. The Log passed to the load is dropped, so
            // limit messages are not checked here.
            var cfg = new ConfigurationElm();
            Assert.True(saved.AddElementsToSchema(cfg));
            var loaded = new MainFile(model).RTUMapFile;
            Assert.True(loaded.LoadElementsFromNewSchema(cfg, new Log()));
            return (loaded, cfg);
        }

        /// <summary>
        /// Builds a serial read map whose remote register is 100 above its local one; for example,
        /// Read(1, 3, 1) reads remote 103 into local 3 every second on port 1.
        /// </summary>
        static RTURead Read(ushort port, int reg, double poll) => new RTURead { Port = port, LocalReg = reg, RemoteRegister = 100 + reg, PollTimeSpan = TimeSpan.FromSeconds(poll) };

        [Theory]
        [InlineData(IXNORIAPrefix.IXNORIA1200X2, (ushort)2)]
        [InlineData(IXNORIAPrefix.IXNORIA700, (ushort)0)]
        public void SerialMapsRoundTripAndPortIsWrittenOnlyOnMultiUartModels(IXNORIAPrefix model, ushort port)
        {
            // The rows pair IXNORIA1200X2 with port 2 and IXNORIA700 with port 0.
            var maps = new MainFile(model).RTUMapFile;
            maps.ReadMaps.Add(new RTURead { Port = port, LocalReg = 11, RemoteRegister = 40, Count = 2, Unit = 3, Swapped = 1, Scale = 2.5, Offset = 1.5, Name = "read", MaskVal = 7, Flags = 2, RemoteType = "3", RemoteFormat = "2", PollTimeSpan = TimeSpan.FromSeconds(2.5), MaxFail = 4, Default = 9, EventReg = 20 });
            maps.WriteMaps.Add(new RTUWrite { Port = port, LocalReg = 21, RemoteRegister = 50, Unit = 5, Name = "poll", Fill = 1, PollTimeSpan = TimeSpan.FromSeconds(0.5) });
            maps.WriteMaps.Add(new RTUWrite { Port = port, LocalReg = 22, RemoteRegister = 60, RuleType = RTUWrite.RTUWriteRuleType.Delta, DeltaVal = 3, MinQuiet = 1, MaxQuiet = 30, Name = "delta" });

            var (loaded, cfg) = RoundTrip(model, maps);

            // A port of 0 must leave the schema's nullable Port empty. Rules[1] is the delta write
            // rule, so both write maps share the first Rtu_Writes entry.
            Assert.Equal(port == 0 ? null : port, cfg.Rtu_Reads[0].Rules[0].Port);
            Assert.Equal(port == 0 ? null : port, cfg.Rtu_Writes[0].Rules[1].Port);
            // Values includes Port, so the loaded port must equal the one set even when the schema
            // held none.
            Assert.Equal(maps.ReadMaps.Select(Values), loaded.ReadMaps.Select(Values));
            Assert.Equal(maps.WriteMaps.Select(Values), loaded.WriteMaps.Select(Values));
        }

        [Fact]
        public void J1939SettingsAndRulesRoundTrip()
        {
            var maps = new MainFile(IXNORIAPrefix.IXNORIA1200).RTUMapFile;
            var j = maps.J1939Configuration;
            j.Attributes.BabblingIdiotProtection = 1; j.Attributes.Flags = 3; j.Attributes.ID1 = 128; j.Attributes.ID8 = 135;
            j.Name.ArbitraryAddressCapable = true; j.Name.ECUInstance = 2; j.Name.FunctionInstance = 3; j.Name.IdentityNumber = 12345;
            j.Name.IndustryGroup = 4; j.Name.J1939Function = 5; j.Name.ManufacturerCode = 777; j.Name.VehicleSystem = 6; j.Name.VehicleSystemInstance = 7;
            var can = j.CanConfiguration;
            can.CanBusVersionEnum = CanSettings.CanBusVersion.CAN2_0A; can.Filter = 9; can.Baud = 500000; can.ID = 17; can.Priority = 3; can.Length = 8;
            maps.J1939ReadRules.Add(new J1939Read { Address = 10, Debug = 1, Disable = 1, Flags = 2, Length = 4, Name = "rx", PGN = 65262, Priority = 3, Register = 30, LocalRegisterWidthEnum = J1939CommsBase.RegisterWidth.Bits32 });
            maps.J1939WriteRules.Add(new J1939Write { Address = 11, Name = "tx", PGN = 61444, Register = 31, Rate = 100 });

            var (loaded, cfg) = RoundTrip(IXNORIAPrefix.IXNORIA1200, maps);

            var l = loaded.J1939Configuration;
            // Attributes, Name and CanConfiguration are compared as three Values strings, so any
            // field lost on the way changes one of them.
            Assert.Equal(new[] { Values(j.Attributes), Values(j.Name), Values(can) }, new[] { Values(l.Attributes), Values(l.Name), Values(l.CanConfiguration) });
            Assert.Equal(maps.J1939ReadRules.Select(Values), loaded.J1939ReadRules.Select(Values));
            Assert.Equal(maps.J1939WriteRules.Select(Values), loaded.J1939WriteRules.Select(Values));
            // With J1939 cleared, saving back into the schema leaves no CAN bus section.
            loaded.Clear();
            // cfg is the configuration filled by the first save, so this checks saving over
            // existing data rather than into an empty configuration.
            Assert.True(loaded.AddElementsToSchema(cfg));
            Assert.Empty(cfg.Canbuss);
        }

        /// <summary>
        /// Lets a test choose the firmware version a read map reports through the
        /// MinFirmwareVersion override.
        /// </summary>
        class NewerRead : RTURead { public Version Needs; public override Version MinFirmwareVersion => Needs; }

        [Fact]
        public void FirmwareIsTheHighestAnyMapNeeds()
        {
            var maps = new MainFile(IXNORIAPrefix.IXNORIA1200).RTUMapFile;
            maps.ReadMaps.Add(new NewerRead { Needs = new Version("1.5.0"), LocalReg = 1 });
            maps.ReadMaps.Add(new NewerRead { Needs = new Version("1.2.0"), LocalReg = 2 });
            // The maps need 1.5.0 and 1.2.0, and the file's minimum is the higher, 1.5.0.
            Assert.Equal(new Version("1.5.0"), maps.MinFirmwareVersion);
        }

        [Fact]
        public void ModbusTcpServerClientsAndRulesRoundTrip()
        {
            var maps = new MainFile(IXNORIAPrefix.IXNORIA1200).RTUMapFile;
            var tcp = maps.ModbusTCPManager;
            tcp.MainModbusTCPServer.Enabled = 1; tcp.MainModbusTCPServer.Timeout = 60; tcp.MainModbusTCPServer.Port = 5020;
            tcp.MainClientConfig.EnabledInt = 1; tcp.MainClientConfig.FlexEntry = 1; tcp.MainClientConfig.Flags = 2; tcp.MainClientConfig.StartupDelayInt = 5;
            // Client slot 1 is the one that the rules below name with SocketInUse 2.
            var c = tcp.SocketCollection[1];
            c.Enabled = true; c.HostIP = IPAddress.Loopback; c.Port = 1502; c.Name = "plc"; c.RateInt = 1000; c.TimeoutInt = 3; c.Flags = 1;
            tcp.ModbusTCPReadRules.Add(new ModbusTCP.ModbusTCPReadRule { SocketInUse = 2, LocalReg = 40, Count = 3, RemoteReg = 7, ModbusID = 4, Enabled = true, Name = "get" });
            tcp.ModbusTCPWriteRules.Add(new ModbusTCP.ModbusTCPWriteRule { SocketInUse = 2, LocalReg = 50, RemoteReg = 9, Enabled = true, Flags = 1, Name = "put" });
            // An unfinished rule on the client is not saved and must not upset the client's rule count.
            tcp.ModbusTCPWriteRules.Add(new ModbusTCP.ModbusTCPWriteRule { SocketInUse = 2, Count = 0 });

            var (loaded, cfg) = RoundTrip(IXNORIAPrefix.IXNORIA1200, maps);

            var t = loaded.ModbusTCPManager;
            Assert.Equal(Values(tcp.MainModbusTCPServer), Values(t.MainModbusTCPServer));
            Assert.Equal(Values(tcp.MainClientConfig), Values(t.MainClientConfig));
            // Host reads back as the text form of IPAddress.Loopback.
            Assert.Equal("127.0.0.1", t.SocketCollection[1].Host);
            // The read rule and the first write rule count against the client; the unfinished
            // write rule does not.
            Assert.Equal(2, t.SocketCollection[1].RulesUsingThisClient);
            Assert.Equal(tcp.SocketCollection.Select(Values), t.SocketCollection.Select(Values));
            // Single() fails if the unfinished write rule came back, so each list must hold
            // exactly one rule.
            Assert.Equal(Values(tcp.ModbusTCPReadRules[0]), Values(t.ModbusTCPReadRules.Single()));
            Assert.Equal(Values(tcp.ModbusTCPWriteRules[0]), Values(t.ModbusTCPWriteRules.Single()));
            // With server and clients off, saving back into the schema leaves no Modbus TCP section.
            t.MainModbusTCPServer.Enabled = 0; t.MainClientConfig.EnabledInt = 0;
            // Like the J1939 case, this saves over the configuration filled by the first save.
            Assert.True(loaded.AddElementsToSchema(cfg));
            Assert.Empty(cfg.Modbus_Tcps);
        }

        [Fact]
        public void MapsAreCountedPerPortAndCutToThePortLimitWithAReport()
        {
            var log = new Log();
            // The limits allow 2 read maps and 1 write map per port.
            var limits = new RTUMapConfig { MaxReadCount = 2, MaxWritecount = 1, MaxJ1939ReadCount = 1, MaxJ1939WriteCount = 1 };
            var maps = new MainFile(IXNORIAPrefix.IXNORIA1200X2, rtuMapConfig: limits, updateAction: log).RTUMapFile;
            // Three read maps go on port 1 and one on port 2, then two writes on port 2, giving
            // counts of 3, 1, 0 and 2 before any limit applies.
            foreach (var r in new[] { Read(1, 1, 1), Read(1, 2, 1), Read(1, 3, 1), Read(2, 4, 1) }) maps.ReadMaps.Add(r);
            maps.WriteMaps.Add(new RTUWrite { Port = 2, LocalReg = 5 });
            maps.WriteMaps.Add(new RTUWrite { Port = 2, LocalReg = 6 });
            Assert.Equal((3, 1, 0, 2), (maps.GetModbusRTUReadMapCountByPort(1), maps.GetModbusRTUReadMapCountByPort(2), maps.GetModbusRTUWriteMapCountByPort(1), maps.GetModbusRTUWriteMapCountByPort(2)));

            var cfg = new ConfigurationElm();
            // Saving cuts port 1 to two read maps and keeps port 2's single one, so the saved
            // ports are 1, 1 and 2; port 2's two writes become one.
            maps.AddElementsToSchema(cfg);
            Assert.Equal(new ushort?[] { 1, 1, 2 }, cfg.Rtu_Reads[0].Rules.Select(r => r.Port));
            Assert.Single(cfg.Rtu_Writes[0].Rules);
            // Each cut is reported through the updateAction log with its port and the number
            // saved.
            Assert.Contains("\tToo many read rules using Port 1.  Saving 2 read rules.", log);
            Assert.Contains("\tToo many write rules using Port 2.  Saving 1 write rules.", log);

            // A file holding more maps than a port allows is cut the same way on load.
            var full = new MainFile(IXNORIAPrefix.IXNORIA1200X2).RTUMapFile;
            foreach (var r in new[] { Read(1, 1, 1), Read(1, 2, 1), Read(1, 3, 1) }) full.ReadMaps.Add(r);
            cfg = new ConfigurationElm();
            full.AddElementsToSchema(cfg);
            // Cleared so that the check below sees only messages from the load.
            log.Clear();
            // Loading three port-1 reads into the limited maps keeps two and logs Reading where
            // the save logged Saving.
            maps.LoadElementsFromNewSchema(cfg, log);
            Assert.Equal(2, maps.GetModbusRTUReadMapCountByPort(1));
            Assert.Contains("\tToo many read rules using Port 1.  Reading 2 read rules.", log);
        }

        [Fact]
        public void MinimumPollTimeRaisesShortTimesOnOnePortOnly()
        {
            var maps = new MainFile(IXNORIAPrefix.IXNORIA1200X2).RTUMapFile;
            maps.ReadMaps.Add(Read(1, 1, 0.1));
            maps.ReadMaps.Add(Read(1, 2, 5));
            maps.ReadMaps.Add(Read(2, 3, 0.1));
            maps.WriteMaps.Add(new RTUWrite { Port = 1, LocalReg = 4, PollTimeSpan = TimeSpan.FromSeconds(0.2) });
            maps.WriteMaps.Add(new RTUWrite { Port = 1, LocalReg = 5, RuleType = RTUWrite.RTUWriteRuleType.Delta, MinQuiet = 0.1, MaxQuiet = 0 });

            // Times below 0.5 s are raised on port 1 only: the 0.1 s read becomes 0.5, the 5 s
            // read stays, and the port 2 read keeps 0.1.
            maps.UpdateMinimumPollTime(0.5, 1);

            Assert.Equal(new[] { 0.5, 5, 0.1 }, maps.ReadMaps.Select(r => r.Poll));
            // The polled write at 0.2 s on port 1 is raised to 0.5 s as well.
            Assert.Equal(0.5, maps.WriteMaps[0].Poll);
            // For the delta write, MinQuiet rises from 0.1 to 0.5 while a MaxQuiet of 0 stays 0,
            // so zero is not treated as a short time.
            Assert.Equal((0.5, 0.0), (maps.WriteMaps[1].MinQuiet, maps.WriteMaps[1].MaxQuiet));
        }

        [Fact]
        public void MapsAddedBeforeTheHandlerIsSetStillReportEdits()
        {
            var maps = new MainFile(IXNORIAPrefix.IXNORIA1200).RTUMapFile;
            maps.ReadMaps.Add(Read(0, 1, 1));
            int changes = 0;
            // The handler is attached after the map was added, yet one edit to that map must raise
            // exactly one change.
            maps.FileChangedHandler = (s, e) => changes++;
            maps.ReadMaps[0].Name = "edited";
            Assert.Equal(1, changes);
        }
    }
}
