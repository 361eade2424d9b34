namespace DXMXML
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The settings of one local register, as kept in local_regs/reg. A number or text property
    /// and its enum twin (ProtocolConv, LCDPerms, WebPerms, CloudIO/CloudSettings, ScaleType,
    /// Counter, SignTypeIndex/Signed) are two views of one stored value. Every change raises
    /// PropertyChanged and then FileChanged.
    /// </summary>
    public class LocalRegister : ConfigItem, IMinFirmwareVersion
    {
        public enum ConstantOrCounter { None = 0, Constant = 1, Counter = 2 }

        public enum ResetOrCounterOrConstant { None = 0, Constant = 1, Counter = 2, Reset = 3 }

        public enum ProtocolIO { None, EIP_Input, EIP_Output }

        public enum ScaleOperation { None, modulo, multiply }

        public enum CounterValues { onehundredms = 1, onesecond = 2 }

        public enum CyclicPushAndPerms { None, PushAtUTCZero, PushAtUTCZero_Write }

        public enum Perms { None, Read_Write }

        [Flags]
        public enum IoTValue { None = 0, PublishOnChange = 1 }

        protected ProtocolIO _protocolConv;
        private string _name, _units = "None", _numType = "", _tag = "";
        private int _lcdPerms, _webPerms, _cloudIO, _counter = (int)CounterValues.onehundredms;
        private bool _signed;
        private ScaleOperation _scaleType;
        private double _scaleValue, _scaleOffset, _defaultValue, _serverTimeOut;
        private uint _logFiles, _groupDecimal, _ioTGroupDecimal;
        private IoTValue _ioT;

        /// <summary>
        /// A new register holds the same values as a cleared one, which are those of DefaultRegister.
        /// </summary>
        public LocalRegister(int ID, string name, bool isFloat)
        {
            this.ID = ID;
            _name = name;
            IsFloat = isFloat;
        }

        /// <summary>
        /// The values of an unset register. The writer leaves out every attribute equal to these.
        /// </summary>
        public static LocalRegister DefaultRegister { get; } = new LocalRegister(0, "", false);

        public int ID { get; }

        public bool IsFloat { get; }

        public bool TagAttributePresent { get; set; }

        public string Name { get => _name; set => Set(ref _name, value); }

        public string Units { get => _units; set => Set(ref _units, value); }

        public string NumType { get => _numType; set => Set(ref _numType, value); }

        public string Tag { get => _tag; set => Set(ref _tag, value); }

        public int LCDPerms { get => _lcdPerms; set => Set(ref _lcdPerms, value); }

        public Perms LCDPermsEnum { get => (Perms)LCDPerms; set => LCDPerms = (int)value; }

        public int WebPerms { get => _webPerms; set => Set(ref _webPerms, value); }

        public Perms WebPermsEnum { get => (Perms)WebPerms; set => WebPerms = (int)value; }

        public int CloudIO { get => _cloudIO; set => Set(ref _cloudIO, value); }

        public CyclicPushAndPerms CloudSettings { get => (CyclicPushAndPerms)CloudIO; set => CloudIO = (int)value; }

        public virtual ProtocolIO ProtocolConvEnum { get => _protocolConv; set => Set(ref _protocolConv, value); }

        public int ProtocolConv { get => (int)ProtocolConvEnum; set => ProtocolConvEnum = (ProtocolIO)value; }

        public bool Signed { get => _signed; set => Set(ref _signed, value); }

        /// <summary>
        /// 0 is signed, anything else unsigned.
        /// </summary>
        public int SignTypeIndex { get => Signed ? 0 : 1; set => Signed = value == 0; }

        public int Counter { get => _counter; set => Set(ref _counter, value); }

        public CounterValues CounterEnum { get => (CounterValues)Counter; set => Counter = (int)value; }

        public ScaleOperation ScaleTypeEnum { get => _scaleType; set => Set(ref _scaleType, value); }

        /// <summary>
        /// The operation's name as the file stores it; text naming no operation gives None.
        /// </summary>
        public string ScaleType
        {
            get => ScaleTypeEnum.ToString();
            set => ScaleTypeEnum = Enum.TryParse(value, true, out ScaleOperation op) ? op : ScaleOperation.None;
        }

        public double ScaleValue { get => _scaleValue; set => Set(ref _scaleValue, value); }

        public double ScaleOffset { get => _scaleOffset; set => Set(ref _scaleOffset, value); }

        public double DefaultValue { get => _defaultValue; set => Set(ref _defaultValue, value); }

        public double ServerTimeOut { get => _serverTimeOut; set => Set(ref _serverTimeOut, value); }

        public uint LogFiles { get => _logFiles; set => Set(ref _logFiles, value); }

        public uint GroupDecimal { get => _groupDecimal; set => Set(ref _groupDecimal, value); }

        public uint IoTGroupDecimal { get => _ioTGroupDecimal; set => Set(ref _ioTGroupDecimal, value); }

        public IoTValue IoT { get => _ioT; set => Set(ref _ioT, value); }

        /// <summary>
        /// Published over MQTT: the register has IoT flags or an IoT group.
        /// </summary>
        public bool PushMQTT => IoT != IoTValue.None || IoTGroupDecimal > 0;

        /// <summary>
        /// True when a setting the writer saves differs from DefaultRegister. Blank texts count as
        /// unset, and Signed counts only for integer registers, as in the writer.
        /// </summary>
        public bool InUse
        {
            get
            {
                LocalRegister d = DefaultRegister;
                return CloudIO != d.CloudIO || DefaultValue != d.DefaultValue || LCDPerms != d.LCDPerms || LogFiles != d.LogFiles ||
                    ProtocolConvEnum != d.ProtocolConvEnum || ScaleTypeEnum != d.ScaleTypeEnum || ServerTimeOut != d.ServerTimeOut ||
                    (!IsFloat && Signed != d.Signed) || WebPerms != d.WebPerms || GroupDecimal != d.GroupDecimal || PushMQTT ||
                    Differs(Units, d.Units) || Differs(NumType, d.NumType) || Differs(Name, d.Name) || Differs(Tag, d.Tag);
            }
        }

        private static bool Differs(string value, string defaultValue) => !string.IsNullOrWhiteSpace(value) && value != defaultValue;

        /// <summary>
        /// A new list on each read, so callers may add to it.
        /// </summary>
        public override List<string> Verbiage => new List<string> { "Local registers supported since 1.0" };
    }
}
