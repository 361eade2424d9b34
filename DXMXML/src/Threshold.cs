using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using System.Linq;
namespace DXMXML
{
    /// <summary>
    /// Threshold class for threshold files
    /// <see cref="ThresholdFile"/>
    /// </summary>
    public class Threshold : NotifyDataErrorBase, IMinFirmwareVersion
    {
        private string _name;
        protected int _testReg;
        private int _resultReg;
        protected ThresholdOperations _test;
        protected double _condVal;
        private float _hyst;
        private TimeSpan _onTime;
        private TimeSpan _offTime;
        protected ThreshCopy _copy;
        protected double _trueVal;
        protected double _falseVal;
        protected EmailOptions _email;
        private int _erep;
        protected LogValue _logFile;
        private int _condReg;
        private int _falseReg;
        private int _trueReg;
        private int _onTimeReg;
        protected TFState _trueState;
        protected TFState _falseState;
        protected CondState _condState;

        /// <summary>
        /// Registers for checking inuse status
        /// </summary>
        public static RegisterFile RegFile { get; internal set; }
        /// <summary>
        /// Get the inuse status of the threshold
        /// </summary>
        public bool InUse
        {
            get
            {
                bool result = true;
                // The rule counts as in use only while every register it depends on is valid in
                // RegFile. Register 0 never qualifies, and a TestReg rejected by its setter is
                // stored as -1, so it fails here as well.
                result = result && RegFile.InRange(this._testReg, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None;
                // The comparison register matters only when the condition compares against a
                // register. With CondState.Value, CondReg is ignored here whatever it holds.
                if (this._condState == CondState.Register)
                {
                    result = result && RegFile.InRange(this.CondReg, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None;
                }
                // Unlike the other registers, the result register is checked without the virtual
                // range, so a virtual result register makes the rule unused.
                result = result && RegFile.InRange(this.ResultReg, allowVirtualRegisters: false) != RegisterFile.RegisterGroup.None;
                // The true and false branches are checked only while everything before them
                // passed.
                if (result)
                {
                    switch (this._trueState)
                    {
                        case TFState.Register:
                            result = result && RegFile.InRange(this.TrueReg, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None;
                            break;
                        case TFState.Copy:
                            // A "same as source" true output is valid only if the copy mode covers
                            // the true side (True or both). A false-only copy leaves the true side
                            // unusable.
                            result = result && (this._copy == ThreshCopy.True || this._copy == ThreshCopy.both);
                            break;
                        // A constant output needs no register, so it never affects the result.
                        case TFState.Value:
                            break;
                        // Any state outside the three defined ones marks the rule as unused.
                        default:
                            result = false;
                            break;
                    }
                }
                if (result)
                {
                    switch (this._falseState)
                    {
                        case TFState.Register:
                            result = result && RegFile.InRange(this.FalseReg, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None;
                            break;
                        case TFState.Copy:
                            // Mirrors the true branch: a "same as source" false output needs copy
                            // mode False or both.
                            result = result && (this._copy == ThreshCopy.False || this._copy == ThreshCopy.both);
                            break;
                        case TFState.Value:
                            break;
                        default:
                            result = false;
                            break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// test register number
        /// </summary>
        public int TestReg
        {
            get { return _testReg; }
            set
            {
                // An invalid test register is not ignored like the other register setters. It is
                // replaced with -1, which later makes InUse false.
                if (RegFile.InRange(value, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None)
                {
                    _testReg = value;
                    return;
                }
                else
                {
                    _testReg = -1;
                    return;
                }
            }
        }
        /// <summary>
        /// result register number
        /// </summary>
        public int ResultReg
        {
            get { return _resultReg; }
            set
            {
                // Virtual registers are rejected here. Any invalid value leaves the previous
                // register in place.
                if (RegFile.InRange(value, allowVirtualRegisters: false) != RegisterFile.RegisterGroup.None)
                {
                    _resultReg = value;
                }
            }
        }
        /// <summary>
        /// Test value
        /// </summary>
        public string Test
        {
            // Gives the enum member name (for example "ge"), not the symbol in its Description.
            get { return Enum.Format(typeof(ThresholdOperations), _test, "f"); }
            set
            {
                _test = ThresholdOperations.eq;
                ThresholdOperations r;
                // Parsing ignores case. Enum.TryParse also accepts a numeric string, even one that
                // matches no defined operator. Anything unparsable falls back to eq.
                if (Enum.TryParse(value, ignoreCase: true, result: out r))
                {
                    _test = r;
                    return;
                }
                else
                {
                    _test = ThresholdOperations.eq;
                    return;
                }
            }
        }
        /// <summary>
        /// Value used for comparison.
        /// </summary>
        public double CondVal
        {
            get { return _condVal; }
            set { _condVal = value; }
        }

        /// <summary>
        /// Register number used for comparison.
        /// </summary>
        public int CondReg
        {
            get { return _condReg; }
            set
            {
                // Invalid values are dropped silently and the previous register is kept. TrueReg
                // and FalseReg behave the same way.
                if (RegFile.InRange(value, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None)
                {
                    _condReg = value;
                }
            }
        }
        /// <summary>
        /// Hysteresis amount for threshold
        /// </summary>
        public float Hyst
        {
            get { return _hyst; }
            set { _hyst = value; }
        }

        /// <summary>
        /// On Seconds
        /// </summary>
        public double OnTimeSeconds
        {
            get { return this.OnTimeSpan.TotalSeconds; }
            // Negative input is taken as its magnitude and converted at 10,000,000 ticks per
            // second. For example, 1.5 becomes 15,000,000 ticks, and any fraction below one tick
            // is cut off.
            set { this.OnTimeSpan = new TimeSpan((long)(Math.Abs(value) * TimeSpan.TicksPerSecond)); }
        }
        /// <summary>
        /// On time as a timespan
        /// </summary>
        public TimeSpan OnTimeSpan
        {
            get
            {
                return _onTime;
            }
            set
            {
                // Spans of one day or more are clamped to 23:59:59 (86,399 s). For example,
                // setting 90,000 seconds stores 86,399.
                if (value.TotalDays >= 1)
                {
                    _onTime = new TimeSpan(23, 59, 59);
                }
                else
                {
                    _onTime = value;
                }
            }
        }
        /// <summary>
        /// OffTime in Seconds
        /// </summary>
        public double OffTimeSeconds
        {
            get { return this.OffTimeSpan.TotalSeconds; }
            // Same conversion as OnTimeSeconds: magnitude only, at 10,000,000 ticks per second,
            // with the one-day clamp applied in OffTimeSpan.
            set { this.OffTimeSpan = new TimeSpan((long)(Math.Abs(value) * TimeSpan.TicksPerSecond)); }
        }
        /// <summary>
        /// Off Time as a TimeSpan
        /// </summary>
        public TimeSpan OffTimeSpan
        {
            get
            {
                return _offTime;
            }
            set
            {
                if (value.TotalDays >= 1)
                {
                    _offTime = new TimeSpan(23, 59, 59);
                }
                else
                {
                    _offTime = value;
                }
            }
        }
       
        /// <summary>
        /// string representation of copy.
        /// </summary>
        public string Copy
        {
            get
            {
                string result = "";
                // No copy is written as an empty string. The other modes are written in lower
                // case: "true", "false" or "both".
                if (this._copy != ThreshCopy.none)
                {
                    result = Enum.Format(typeof(ThreshCopy), this._copy, "f").ToLower();
                }
                return result;
            }
            set
            {
                // Blank input means no copy. The true and false states are left as they are.
                if (string.IsNullOrWhiteSpace(value))
                {
                    this._copy = ThreshCopy.none;
                    return;
                }
                // Matching ignores case. Choosing a copy mode also switches the matching output
                // state(s) to Copy, so InUse sees a consistent pair.
                switch (value.ToLower())
                {
                    case "true":
                        this._trueState = TFState.Copy;
                        this._copy = ThreshCopy.True;
                        break;
                    case "false":
                        this._falseState = TFState.Copy;
                        this._copy = ThreshCopy.False;
                        break;
                    case "both":
                        this._falseState = TFState.Copy;
                        this._trueState = TFState.Copy;
                        this._copy = ThreshCopy.both;
                        break;
                    default:
                        // Unknown text clears the copy mode but does not change the output states.
                        this._copy = ThreshCopy.none;
                        break;
                }
                return;
            }
        }
        /// <summary>
        /// true value
        /// </summary>
        public double TrueVal
        {
            get { return _trueVal; }
            set { _trueVal = value; }
        }
        /// <summary>
        /// True Register Destination
        /// </summary>
        public int TrueReg
        {
            get { return _trueReg; }
            set
            {
                if (RegFile.InRange(value, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None)
                {
                    _trueReg = value;
                }
            }
        }
        /// <summary>
        /// false value
        /// </summary>
        public double FalseVal
        {
            get { return _falseVal; }
            set { _falseVal = value; }
        }
        /// <summary>
        /// Name of the threshold used to identify it
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Null is stored as an empty name and does not throw.
                if (value == null)
                {
                    _name = string.Empty;
                    return;
                }
                // Names with characters outside the standard set are rejected with an exception,
                // not cleaned.
                if (!IXNORIAConfigUtilities.LegalCharacters(value, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                {
                    throw new Exception("Invalid characters in name.");
                }
                // The name is passed through the configuration encoding and back before it is
                // stored, and then cut to MAX_NAME_LENGTH characters.
                byte[] bytes = IXNORIAConfigUtilities.StringEncoding.GetBytes(value);
                _name = new string(IXNORIAConfigUtilities.StringEncoding.GetString(bytes).Take(MainFile.MAX_NAME_LENGTH).ToArray());
            }
        }
        /// <summary>
        /// List of email and sms recipients to send notifications to.
        /// </summary>
        public string Email
        {
            // Written as upper-case hex without a prefix. For example, NotifyOnTrue |
            // EmailRecipient1 (512 + 1) becomes "201".
            get { return ((uint)_email).ToString("X"); }
            set
            {
                // The flags are cleared first, so blank or unparsable input leaves no recipients
                // at all.
                _email = EmailOptions.None;
                uint r = 0;
                EmailOptions f = EmailOptions.None;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The text is read as hex. For example, "301" is 769, which is NotifyOnTrue |
                    // NotifyOnFalse | EmailRecipient1.
                    if (uint.TryParse(value, NumberStyles.HexNumber, IXNORIAConfigUtilities.ApplicationOutputCulture.NumberFormat, out r))
                    {
                        // The number goes through a decimal string because Enum.TryParse takes
                        // names or numbers. Undefined bits are kept as they are and are not
                        // rejected.
                        if (Enum.TryParse(r.ToString(CultureInfo.InvariantCulture.NumberFormat), out f))
                        {
                            _email = f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Timespan in seconds between each failed notification. 0=off.
        /// </summary>
        public int Erep
        {
            get { return _erep; }
            set { this._erep = value; }
        }
        /// <summary>
        /// LogValue as a string. Hexidecimal string version of LogValue flags.
        /// </summary>
        /// <see cref="LogValue"/>
        public string LogFile
        {
            // Same hex form as Email. For example, SaveToEventLog | SaveToCloud becomes "9".
            get { return ((uint)_logFile).ToString("X"); }
            set
            {
                // Unlike Email, the flags are not cleared here. Blank or unparsable input keeps
                // the previous log flags.
                LogValue l = LogValue.None;
                uint r = 0;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (uint.TryParse(value, NumberStyles.HexNumber, IXNORIAConfigUtilities.ApplicationOutputCulture.NumberFormat, out r) && r >= 0)
                    {
                        if (Enum.TryParse(r.ToString(CultureInfo.InvariantCulture.NumberFormat), out l))
                        {
                            _logFile = l;
                        }
                    }
                }
                // PushWhenActive always brings MQTTPublishOnTrue with it. For example, "10" (16)
                // is stored as 0x410 (1040).
                if (this._logFile.HasFlag(LogValue.PushWhenActive))
                {
                    this._logFile |= LogValue.MQTTPublishOnTrue;
                }
            }
        }
        /// <summary>
        /// False Register Destination.
        /// </summary>
        public int FalseReg
        {
            get { return _falseReg; }
            set
            {
                if (RegFile.InRange(value, allowVirtualRegisters: true) != RegisterFile.RegisterGroup.None)
                {
                    this._falseReg = value;
                }
            }
        }
        /// <summary>
        /// Onums to check the for threshold on/off conditions.
        /// </summary>
        public int OnTimeReg
        {
            get { return _onTimeReg; }
            set
            {
                // Zero is accepted and means no on-time register. Other values must be non-virtual
                // registers, and an invalid value also resets it to 0.
                if (value == 0 || RegFile.InRange(value, allowVirtualRegisters: false) != RegisterFile.RegisterGroup.None)
                {
                    this._onTimeReg = value;
                }
                else
                {
                    this._onTimeReg = 0;
                }
            }
        }
        /// <summary>
        /// Default threshold's constructor.
        /// </summary>
        public Threshold()
        {
            _name = "New threshold rule";
            // These fields are set directly and skip the RegFile range checks.
            _testReg = 1;
            _resultReg = 1;
            _condVal = 0;
            this.Hyst = 0f;
            // The time spans and the True/False/OnTime registers go through their setters. RegFile
            // must therefore be assigned before any Threshold is constructed, because the setters
            // call RegFile.InRange.
            this.OnTimeSpan = new TimeSpan();
            this.OffTimeSpan = new TimeSpan();
            _copy = ThreshCopy.none;
            _trueVal = 0;
            _falseVal = 0;
            _email = EmailOptions.None;
            _erep = 0;
            _logFile = LogValue.None;
            _condReg = 1;
            // If register 1 is not valid in RegFile, FalseReg and TrueReg stay 0 rather than 1.
            this.FalseReg = 1;
            this.TrueReg = 1;
            this.OnTimeReg = 0;
            _test = ThresholdOperations.eq;
            _condState = CondState.Register;
            // Both outputs start as constants, so a new rule needs only valid test, condition and
            // result registers to count as in use.
            _trueState = TFState.Value;
            _falseState = TFState.Value;
        }

        public System.Version MinFirmwareVersion
        {
            get
            {
                // A virtual test or comparison register raises the requirement to 2.0.0. CondReg
                // is checked even when the condition uses a value and not a register.
                if (RegFile.InRange(this.TestReg, allowVirtualRegisters: true) == RegisterFile.RegisterGroup.Virtual ||
                    RegFile.InRange(this.CondReg, allowVirtualRegisters: true) == RegisterFile.RegisterGroup.Virtual)
                {
                    return new Version("2.0.0"); // virtual registers are only supported in xml version 2.0 and higher
                }
                return new Version("1.0.0");
            }
        }

        public FirmwareNotification.Reason SourceOfConcern
        {
            get
            {
                return FirmwareNotification.Reason.Value;
            }
        }

        /// <summary>
        /// Messages for the firmware notification. They name the virtual registers involved and use
        /// the same test as MinFirmwareVersion, so the two must be changed together.
        /// </summary>
        public List<string> Verbiage
        {
            get
            {
                if (RegFile.InRange(this.TestReg, allowVirtualRegisters: true) == RegisterFile.RegisterGroup.Virtual ||
                    RegFile.InRange(this.CondReg, allowVirtualRegisters: true) == RegisterFile.RegisterGroup.Virtual)
                {
                    // Adds "test register" and/or "comparison register" depending on which of them
                    // is virtual.
                    StringBuilder message = new StringBuilder();
                    message.Append("Threshold - virtual registers ");
                    if (RegFile.InRange(this.TestReg, allowVirtualRegisters: true) == RegisterFile.RegisterGroup.Virtual)
                    {
                        message.Append("test register ");
                    }
                    if (RegFile.InRange(this.CondReg, allowVirtualRegisters: true) == RegisterFile.RegisterGroup.Virtual)
                    {
                        message.Append("comparison register ");
                    }
                    message.Append("are only allowed in 2.0 or higher.");
                    return new List<string>() { message.ToString() };
                }
                return new List<string>() { "Threshold supported since 1.0" };
            }
        }


        /// <summary>
        /// Every IXNORIA prefix is listed, so a threshold never limits which part numbers are
        /// compatible.
        /// </summary>
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                List<FirmwareNotification.IXNORIAPrefix> compatability = new List<FirmwareNotification.IXNORIAPrefix>();
                // Enum.GetValues returns an array of the enum type, so the cast gives the full set
                // of defined prefixes.
                compatability.AddRange(Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)) as FirmwareNotification.IXNORIAPrefix[]);
                return compatability;
            }
        }
        /// <summary>
        /// Condition state.
        /// </summary>
        public enum CondState
        {
            /// <summary>
            /// Local Register
            /// </summary>
            [Description("Local Register")]
            Register = 0,
            /// <summary>
            /// Value
            /// </summary>
            [Description("Value")]
            Value = 1,
        }
        /// <summary>
        /// Email option flags which designate who to send the notification to.
        /// </summary>
        [Flags]
        public enum EmailOptions : uint
        {
            /// <summary>
            /// None Designated
            /// </summary>
            None = 0,
            /// <summary>
            /// Mail send to recipient 1
            /// </summary>
            [Description("E-mail Recipient 1")]
            EmailRecipient1 = 1,
            /// <summary>
            /// Mail send to recipient 2
            /// </summary>
            [Description("E-mail Recipient 2")]
            EmailRecipient2 = 2,
            /// <summary>
            /// Mail send to recipient 3
            /// </summary>
            [Description("E-mail Recipient 3")]
            EmailRecipient3 = 4,
            /// <summary>
            /// Mail send to recipient 4
            /// </summary>
            [Description("E-mail Recipient 4")]
            EmailRecipient4 = 8,
            /// <summary>
            /// SMS Recipient 1
            /// </summary>
            [Description("SMS Recipient 1")]
            SMSRecipient1 = 16,
            /// <summary>
            /// SMS Recipient 2
            /// </summary>
            [Description("SMS Recipient 2")]
            SMSRecipient2 = 32,
            /// <summary>
            /// SMS Recipient 3
            /// </summary>
            [Description("SMS Recipient 3")]
            SMSRecipient3 = 64,
            /// <summary>
            /// SMS Recipient 4
            /// </summary>
            [Description("SMS Recipient 4")]
            SMSRecipient4 = 128,

            /// <summary>
            /// Notify on condition False
            /// </summary>
            NotifyOnFalse = 256,
            /// <summary>
            /// Notify on condition True
            /// </summary>
            NotifyOnTrue = 512,

            /// <summary>
            /// SMS Recipient 5
            /// </summary>
            [Description("SMS Recipient 5")]
            SMSRecipient5 = 4096,
            /// <summary>
            /// SMS Recipient 6
            /// </summary>
            [Description("SMS Recipient 6")]
            SMSRecipient6 = 8192,
            /// <summary>
            /// SMS Recipient 7
            /// </summary>
            [Description("SMS Recipient 7")]
            SMSRecipient7 = 16384,
            /// <summary>
            /// SMS Recipient 8
            /// </summary>
            [Description("SMS Recipient 8")]
            SMSRecipient8 = 32768,
            /// <summary>
            /// SMS Recipient 9
            /// </summary>
            [Description("SMS Recipient 9")]
            SMSRecipient9 = 65536,
            /// <summary>
            /// SMS Recipient 10
            /// </summary>
            [Description("SMS Recipient 10")]
            SMSRecipient10 = 131072,
            /// <summary>
            /// Mail send to recipient 5
            /// </summary>
            [Description("E-mail Recipient 5")]
            EmailRecipient5 = 1048576,
            /// <summary>
            /// Mail send to recipient 6
            /// </summary>
            [Description("E-mail Recipient 6")]
            EmailRecipient6 = 2097152,
            /// <summary>
            /// Mail send to recipient 7
            /// </summary>
            [Description("E-mail Recipient 7")]
            EmailRecipient7 = 4194304,
            /// <summary>
            /// Mail send to recipient 8
            /// </summary>
            [Description("E-mail Recipient 8")]
            EmailRecipient8 = 8388608,
            /// <summary>
            /// Mail send to recipient 9
            /// </summary>
            [Description("E-mail Recipient 9")]
            EmailRecipient9 = 16777216,
            /// <summary>
            /// Mail send to recipient 10
            /// </summary>
            [Description("E-mail Recipient 10")]
            EmailRecipient10 = 33554432,
        }
        /// <summary>
        /// Flags designating how to log the event.
        /// </summary>
        [Flags]
        public enum LogValue : uint
        {
            /// <summary>
            /// No logging.
            /// </summary>
            None = 0,
            /// <summary>
            /// Save to log.
            /// </summary>
            SaveToEventLog = 1,
            /// <summary>
            /// After trigger then set destination to 0.
            /// </summary>
            AfterTriggerZeroDest = 4,
            /// <summary>
            /// Save to cloud.
            /// </summary>
            SaveToCloud = 8,
            /// <summary>
            /// SetBit 4 (see above)
            /// </summary>
            PushWhenActive = 16,
            /// <summary>
            /// SetBit 8 (see above)
            /// </summary>
            VerboseEmailQualifier = 256,
            /// <summary>
            /// Send True State update
            /// </summary>
            MQTTPublishOnTrue = 1024,
            /// <summary>
            /// Send Flase State update
            /// </summary>
            MQTTPublishOnFalse = 2048
        }
        /// <summary>
        /// True False state for threshold
        /// </summary>
        public enum TFState
        {
            /// <summary>
            /// Local Register
            /// </summary>
            [Description("Local Register")]
            Register = 0,
            /// <summary>
            /// Same As Source
            /// </summary>
            [Description("Same as source")]
            Copy = 1,
            /// <summary>
            /// Value
            /// </summary>
            [Description("Value")]
            Value = 2,
        }

        /// <summary>
        /// Threshold copy state
        /// </summary>
        public enum ThreshCopy
        {
            /// <summary>
            /// no copy
            /// </summary>
            none,
            /// <summary>
            /// value copies from test to true Targ
            /// </summary>
            True,
            /// <summary>
            /// VALUE copies from test to false Targ
            /// </summary>
            False,
            /// <summary>
            /// Value copies to both targs
            /// </summary>
            both
        }
        /// <summary>
        /// Threshold operators
        /// </summary>
        public enum ThresholdOperations
        {
            /// <summary>
            /// Greater than
            /// </summary>
            [Description(">")]
            gt = 0,
            /// <summary>
            /// Greater than or equal to
            /// </summary>
            [Description("≥")]
            ge = 1,
            /// <summary>
            /// less than
            /// </summary>
            [Description("<")]
            lt = 2,
            /// <summary>
            /// less than or equal to
            /// </summary>
            [Description("≤")]
            le = 3,
            /// <summary>
            /// equal to
            /// </summary>
            [Description("=")]
            eq = 4,
            /// <summary>
            /// not equal to
            /// </summary>
            [Description("≠")]
            ne = 5,
            /// <summary>
            /// rate of change
            /// </summary>
            [Description("has changed by")]
            rate = 6
        }
    }
}
