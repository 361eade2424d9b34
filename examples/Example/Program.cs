// A short example of the libraries: a configuration built, written into the schema classes and read
// back, a compatibility answer, a radio settings file, and messages sent to the device stand-in.
// Usage: dotnet run --project examples/Example -- [address] [port]   (127.0.0.1 8844 by default;
// start the stand-in first: dotnet run --project stubs/Device)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Comms;
using DX80_MH;
using DXMXML;
using FirmwareNotification;
using Protocols;
using x86UCT;
using Schema = LiquidXmlObjects.NGGatewayConfigSchema.Ns;

class Program
{
    static void Main(string[] args)
    {
        IPAddress address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
        ushort port = args.Length > 1 ? ushort.Parse(args[1]) : (ushort)8844;

        // A configuration for a model: two registers, a copy rule, a read map and a weekly event.
        MainFile config = new MainFile(IXNORIAPrefix.IXNORIA1200);
        config.RegisterFile.LocalRegisters[1].Name = "Temperature";
        config.RegisterFile.LocalRegisters[2].Name = "Copy";
        config.ActionRuleFile.CopyRules.Add(new CascadePresenter { Name = "copy", SourceReg = 1, DestReg = 2, LastReg = 2 });
        config.RTUMapFile.ReadMaps.Add(new RTURead { LocalReg = 1, RemoteRegister = 40, Unit = 3, Name = "sensor", PollTimeSpan = TimeSpan.FromSeconds(5) });
        config.ScheduleFile.WeeklyEvents.Add(new WeeklyEventPresenter { Reg = 2, Days = "MTWHF", Start = "08:00:00", End = "17:00:00", Name = "Workday" });

        // Written into the schema classes and read into a second configuration.
        Schema.ConfigurationElm xml = new Schema.ConfigurationElm();
        config.RegisterFile.AddElementsToSchema(xml);
        config.ActionRuleFile.AddElementsToSchema(xml);
        config.RTUMapFile.AddElementsToSchema(xml);
        config.ScheduleFile.AddElementsToSchema(xml);
        MainFile copy = new MainFile(IXNORIAPrefix.IXNORIA1200);
        copy.RegisterFile.LoadElementsFromNewSchema(xml);
        copy.ActionRuleFile.LoadElementsFromNewSchema(xml);
        copy.RTUMapFile.LoadElementsFromNewSchema(xml);
        copy.ScheduleFile.LoadElementsFromNewSchema(xml);
        foreach (var (name, f) in new[] { ("original", config), ("read back", copy) })
            Console.WriteLine($"{name}: registers {string.Join(", ", f.RegisterFile.LocalRegisters.Values.Where(r => r.InUse).OrderBy(r => r.ID).Select(r => r.ID + " " + r.Name))}; " +
                $"copy rules {f.ActionRuleFile.CopyRules.Count}; read maps {f.RTUMapFile.ReadMaps.Count}; weekly events {string.Join(", ", f.ScheduleFile.WeeklyEvents.Select(e => $"{e.Name} {e.Days} {e.Start}-{e.End}"))}");

        // Can this configuration move to another model?
        foreach (IXNORIAPrefix to in new[] { IXNORIAPrefix.IXNORIA1200B2, IXNORIAPrefix.DXMR1108K })
            Console.WriteLine($"IXNORIA1200 -> {to}: {(CompatibilityCheck.IsCompatible(config, IXNORIAPrefix.IXNORIA1200, to) ? "compatible" : "not compatible")}");

        // A radio's settings file, written and read back.
        Radio radio = new Radio { RadioType = "DX80" };
        radio.Registers[2] = 0x1234; radio.Registers[1] = 0x00AB;
        string file = Path.Combine(Path.GetTempPath(), "radio.xml");
        DX80MHRadioSerializer.RadioToXML(radio, file);
        var registers = new Dictionary<ushort, ushort?>();
        string type = DX80MHRadioSerializer.XMLToRadio(file, ref registers);
        Console.WriteLine($"radio {type}: {string.Join(", ", registers.Select(r => $"{r.Key}={r.Value:X4}"))}");

        // A Modbus read of registers 0-1 straight to the device, then the gateway's firmware version.
        var raw = new DX80ModbusMessage { Address = 1, TXCommandEnum = DX80ModbusMessage.Command.ReadHolding, TXStartRegister = 0, TXRegisterCount = 2, TXPayload16Bit = new List<ushort> { 0, 2 } };
        using (var link = new CommsInterface { Address = address, Port = port, Connection = ConnectionType.TCP_IP, Retries = 2, Timeout = 2000 })
            link.SynchronousTXRX(new ISynchronousComms[] { raw }, null);
        Console.WriteLine($"Modbus read: {raw.RXStatus} {BitConverter.ToString(raw.RXMessageBin.ToArray())}");
        var version = new IXNORIAMessage { TXCommandEnum = IXNORIAMessage.APICommand.GetFWV };
        using (var gateway = new IXNORIAComms.Comms { Address = address, Port = port, Connection = ConnectionType.EthernetRemote })
            gateway.SynchronousTXRX(new ISynchronousComms[] { version });
        Console.WriteLine($"firmware version: {version.RXStatus} {string.Join(",", version.RXPayload)}");
    }
}
