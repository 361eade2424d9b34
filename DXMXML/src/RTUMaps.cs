using System;
using System.Collections.Generic;
using System.Linq;

namespace DXMXML
{
    /// <summary>
    /// Rule limits of a device, read by RTUMapFile's constructor. The two functions give the
    /// serial Modbus limits from the settings in force when they are called.
    /// </summary>
    public class RTUMapConfig
    {
        public int MaxReadCount { get; set; }
        public int MaxWritecount { get; set; }
        public int MaxJ1939ReadCount { get; set; }
        public int MaxJ1939WriteCount { get; set; }
        public Func<int> GetMaxModbusRTUReadCount { get; set; }
        public Func<int> GetMaxModbusRTUWriteCount { get; set; }
    }

    /// <summary>
    /// Serial Modbus map rule: Count registers from RemoteRegister of device Unit on UART Port,
    /// held in the local registers from LocalReg. The poll time is kept as a TimeSpan and read
    /// in seconds through Poll.
    /// </summary>
    public abstract class RTUBase : ConfigItem, IMinFirmwareVersion, IDXMConfigCleanUp
    {
        private ushort _port;
        private int _localReg = 1;
        private int _remoteRegister = 1;
        private int _unit = 1;
        private int _swapped;
        private double _scale = 1;
        private double _offset;
        private string _name = String.Empty;
        private uint _maskVal;
        private int _count = 1;
        private uint _flags;
        private string _remoteFormat;
        private string _remoteType;
        private TimeSpan _pollTimeSpan = TimeSpan.FromSeconds(1);

        public static RegisterFile RegFile { get; internal set; }

        /// <summary>
        /// The UART ports of the device. Units with one UART keep rules on port 0 and write no port
        /// attribute.
        /// </summary>
        public static IList<ushort> UARTPortOptions { get; set; } = new List<ushort>();

        public ushort Port { get { return _port; } set { Set(ref _port, value); } }

        public int LocalReg
        {
            get { return _localReg; }
            set { SetReg(ref _localReg, value); }
        }

        public int Count
        {
            get { return _count; }
            set { SetReg(ref _count, value); }
        }

        public int UpperLocalRegister => LocalReg + Math.Max(Count, 1) - 1;

        public int RemoteRegister { get { return _remoteRegister; } set { Set(ref _remoteRegister, value); } }
        public int Unit { get { return _unit; } set { Set(ref _unit, value); } }
        public int Swapped { get { return _swapped; } set { Set(ref _swapped, value); } }
        public double Scale { get { return _scale; } set { Set(ref _scale, value); } }
        public double Offset { get { return _offset; } set { Set(ref _offset, value); } }
        public string Name { get { return _name; } set { Set(ref _name, CleanName(value, false)); } }
        public uint MaskVal { get { return _maskVal; } set { Set(ref _maskVal, value); } }
        public uint Flags { get { return _flags; } set { Set(ref _flags, value); } }
        public string RemoteFormat { get { return _remoteFormat; } set { Set(ref _remoteFormat, value); } }
        public string RemoteType { get { return _remoteType; } set { Set(ref _remoteType, value); } }
        public TimeSpan PollTimeSpan { get { return _pollTimeSpan; } set { Set(ref _pollTimeSpan, value); } }
        public double Poll => PollTimeSpan.TotalSeconds;

        /// <summary>
        /// Every local register of the map must lie in the register map, and the port must be 0
        /// or one of the UART ports, since the save path counts rules per known port.
        /// </summary>
        public bool InUse => Count > 0 && RegFile.InRange(LocalReg) != RegisterFile.RegisterGroup.None &&
                             RegFile.InRange(UpperLocalRegister, true) != RegisterFile.RegisterGroup.None &&
                             (Port == 0 || UARTPortOptions.Contains(Port));

        protected IEnumerable<int> LocalRegisters => Enumerable.Range(LocalReg, Math.Max(Count, 1));

        public void ClearRegisterUsageLists() => Link(false);

        public void AntiCleanUp() => Link(true);
    }

    public class RTURead : RTUBase
    {
        private int _maxFail;
        private double _default;
        private int _eventReg;

        public int MaxFail { get { return _maxFail; } set { Set(ref _maxFail, value); } }
        public double Default { get { return _default; } set { Set(ref _default, value); } }
        public int EventReg { get { return _eventReg; } set { Set(ref _eventReg, value); } }

        protected override void Link(bool add) => SetUsage(RegFile, LocalRegisters, p => p.UsedInRTUReadMaps, this, add);
    }

    /// <summary>
    /// A write map sends either every poll time (Polling) or on a change of DeltaVal, within the
    /// quiet times (Delta).
    /// </summary>
    public class RTUWrite : RTUBase
    {
        public enum RTUWriteRuleType
        {
            Polling,
            Delta
        }

        private RTUWriteRuleType _ruleType;
        private ushort _fill;
        private int _deltaVal;
        private double _minQuiet;
        private double _maxQuiet;

        public RTUWriteRuleType RuleType { get { return _ruleType; } set { Set(ref _ruleType, value); } }
        public ushort Fill { get { return _fill; } set { Set(ref _fill, value); } }
        public int DeltaVal { get { return _deltaVal; } set { Set(ref _deltaVal, value); } }
        public double MinQuiet { get { return _minQuiet; } set { Set(ref _minQuiet, value); } }
        public double MaxQuiet { get { return _maxQuiet; } set { Set(ref _maxQuiet, value); } }

        protected override void Link(bool add) => SetUsage(RegFile, LocalRegisters, p => p.UsedInRTUWriteMaps, this, add);
    }

    /// <summary>
    /// J1939 rule: parameter group PGN from or to Address, held in local Register of the given
    /// width.
    /// </summary>
    public abstract class J1939CommsBase : ConfigItem, IMinFirmwareVersion
    {
        public enum RegisterWidth : int
        {
            Bits16,
            Bits32
        }

        private byte _address;
        private uint _debug;
        private int _disable;
        private uint _flags;
        private int _length = 8;
        private string _name = String.Empty;
        private int _pgn;
        private byte _priority = 6;
        private ushort _register = 1;
        private RegisterWidth _width;

        public static RegisterFile RegFile { get; internal set; }

        public byte Address { get { return _address; } set { Set(ref _address, value); } }
        public uint Debug { get { return _debug; } set { Set(ref _debug, value); } }
        public int Disable { get { return _disable; } set { Set(ref _disable, value); } }
        public uint Flags { get { return _flags; } set { Set(ref _flags, value); } }
        public int Length { get { return _length; } set { Set(ref _length, value); } }
        public string Name { get { return _name; } set { Set(ref _name, CleanName(value)); } }
        public int PGN { get { return _pgn; } set { Set(ref _pgn, value); } }
        public byte Priority { get { return _priority; } set { Set(ref _priority, value); } }
        public RegisterWidth LocalRegisterWidthEnum { get { return _width; } set { Set(ref _width, value); } }

        public ushort Register { get { return _register; } set { SetReg(ref _register, value); } }
    }

    public class J1939Read : J1939CommsBase
    {
        protected override void Link(bool add) => SetUsage(RegFile, new int[] { Register }, p => p.UsedInJ1939Read, this, add);
    }

    public class J1939Write : J1939CommsBase
    {
        private ushort _rate;

        public ushort Rate { get { return _rate; } set { Set(ref _rate, value); } }

        protected override void Link(bool add) => SetUsage(RegFile, new int[] { Register }, p => p.UsedInJ1939Write, this, add);
    }

    /// <summary>
    /// The J1939 address claim, name and CAN settings. They count as in use once any of them
    /// differs from its default.
    /// </summary>
    public class J1939Settings : ConfigItem, IMinFirmwareVersion
    {
        public J1939Attributes Attributes { get; } = new J1939Attributes();
        public J1939Name Name { get; } = new J1939Name();
        public CanSettings CanConfiguration { get; } = new CanSettings();

        public bool InUse => Attributes.DiffersFrom(new J1939Attributes()) || Name.DiffersFrom(new J1939Name()) || CanConfiguration.DiffersFrom(new CanSettings());

        public void Clear()
        {
            Attributes.CopyFrom(new J1939Attributes());
            Name.CopyFrom(new J1939Name());
            CanConfiguration.CopyFrom(new CanSettings());
        }
    }

    /// <summary>
    /// Address claim: either the listed addresses ID1 to ID8 or, with UseRangedAddressing, the
    /// range StartIDRange to EndIDRange.
    /// </summary>
    public class J1939Attributes : ConfigItem
    {
        private int _bip, _start, _end, _id1, _id2, _id3, _id4, _id5, _id6, _id7, _id8;
        private uint _flags;
        private bool _ranged;

        public int BabblingIdiotProtection { get { return _bip; } set { Set(ref _bip, value); } }
        public uint Flags { get { return _flags; } set { Set(ref _flags, value); } }
        public bool UseRangedAddressing { get { return _ranged; } set { Set(ref _ranged, value); } }
        public int StartIDRange { get { return _start; } set { Set(ref _start, value); } }
        public int EndIDRange { get { return _end; } set { Set(ref _end, value); } }
        public int ID1 { get { return _id1; } set { Set(ref _id1, value); } }
        public int ID2 { get { return _id2; } set { Set(ref _id2, value); } }
        public int ID3 { get { return _id3; } set { Set(ref _id3, value); } }
        public int ID4 { get { return _id4; } set { Set(ref _id4, value); } }
        public int ID5 { get { return _id5; } set { Set(ref _id5, value); } }
        public int ID6 { get { return _id6; } set { Set(ref _id6, value); } }
        public int ID7 { get { return _id7; } set { Set(ref _id7, value); } }
        public int ID8 { get { return _id8; } set { Set(ref _id8, value); } }
    }

    /// <summary>The fields of the device's J1939 NAME.</summary>
    public class J1939Name : ConfigItem
    {
        private bool _aac;
        private int _ecu, _fi, _identity, _ig, _fn, _mc, _vs, _vsi;

        public bool ArbitraryAddressCapable { get { return _aac; } set { Set(ref _aac, value); } }
        public int ECUInstance { get { return _ecu; } set { Set(ref _ecu, value); } }
        public int FunctionInstance { get { return _fi; } set { Set(ref _fi, value); } }
        public int IdentityNumber { get { return _identity; } set { Set(ref _identity, value); } }
        public int IndustryGroup { get { return _ig; } set { Set(ref _ig, value); } }
        public int J1939Function { get { return _fn; } set { Set(ref _fn, value); } }
        public int ManufacturerCode { get { return _mc; } set { Set(ref _mc, value); } }
        public int VehicleSystem { get { return _vs; } set { Set(ref _vs, value); } }
        public int VehicleSystemInstance { get { return _vsi; } set { Set(ref _vsi, value); } }
    }

    /// <summary>
    /// CAN bus settings. Version is the number of CanBusVersionEnum, the one stored value.
    /// </summary>
    public class CanSettings : ConfigItem
    {
        public enum CanBusVersion : int
        {
            CAN2_0A,
            CAN2_0B
        }

        private uint _filter;
        private CanBusVersion _version = CanBusVersion.CAN2_0B;
        private uint _baud = 250000;
        private int? _id;
        private int? _priority;
        private int? _length;

        public uint Filter { get { return _filter; } set { Set(ref _filter, value); } }
        public CanBusVersion CanBusVersionEnum { get { return _version; } set { Set(ref _version, value); } }
        public int Version => (int)CanBusVersionEnum;
        public uint Baud { get { return _baud; } set { Set(ref _baud, value); } }
        public int? ID { get { return _id; } set { Set(ref _id, value); } }
        public int? Priority { get { return _priority; } set { Set(ref _priority, value); } }
        public int? Length { get { return _length; } set { Set(ref _length, value); } }
    }
}
