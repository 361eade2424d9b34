using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DXMXML
{
    /// <summary>
    /// Per-type rule limits of a device, read by ActionRuleFile's constructor.
    /// </summary>
    public class ActionRuleConfig
    {
        public int MaxConstant { get; set; }
        public int MaxThreshold { get; set; }
        public int MaxPropagate { get; set; }
        public int MaxMathLogic { get; set; }
        public int MaxTrendRules { get; set; }
        public int MaxTrackers { get; set; }
        public int MaxControlRules { get; set; }
        public int MaxDecoderRules { get; set; }
    }

    /// <summary>
    /// Base of the rule, map and schedule items. Every property notification also raises
    /// FileChanged, so an item put into a watched collection marks its file changed when edited.
    /// The firmware members report 1.0.0 on every device unless a derived class says otherwise.
    /// </summary>
    public abstract class ConfigItem : INotifyPropertyChanged, IFileChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FileChanged;

        public void OnFileChanged(EventArgs e) => FileChanged?.Invoke(this, e);

        public void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            OnFileChanged(null);
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
        {
            field = value;
            OnPropertyChanged(name);
        }

        /// <summary>Adds the item to, or removes it from, the usage lists of its registers.</summary>
        protected virtual void Link(bool add) { }

        /// <summary>
        /// Sets a register number or count. The item is unlinked while it changes, because Link
        /// reads the stored values, and linked again afterwards.
        /// </summary>
        protected void SetReg<T>(ref T field, T value, [CallerMemberName] string name = "")
        {
            Link(false);
            field = value;
            Link(true);
            OnPropertyChanged(name);
        }

        public virtual Version MinFirmwareVersion => new Version("1.0.0");
        public FirmwareNotification.Reason SourceOfConcern => FirmwareNotification.Reason.Value;
        public virtual List<string> Verbiage => new List<string>() { $"{GetType().Name} supported since 1.0" };
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility => AllPrefixes;

        internal static List<FirmwareNotification.IXNORIAPrefix> AllPrefixes =>
            new List<FirmwareNotification.IXNORIAPrefix>(Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)) as FirmwareNotification.IXNORIAPrefix[]);

        /// <summary>
        /// Names are checked and cut as Decoder does: null gives an empty name, the text is held to
        /// MainFile.MAX_NAME_LENGTH characters, and, when checked, illegal characters throw.
        /// </summary>
        internal static string CleanName(string value, bool check = true)
        {
            if (value == null) return String.Empty;
            if (check && !IXNORIAConfigUtilities.LegalCharacters(value, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                throw new Exception("Invalid characters in name.");
            value = IXNORIAConfigUtilities.StringEncoding.GetString(IXNORIAConfigUtilities.StringEncoding.GetBytes(value));
            return new string(value.Take(MainFile.MAX_NAME_LENGTH).ToArray());
        }

        /// <summary>
        /// Adds item to, or removes it from, the chosen usage list of every register in regs that
        /// the register file holds. An item is listed at most once per register.
        /// </summary>
        internal static void SetUsage<T>(RegisterFile regFile, IEnumerable<int> regs, Func<LocalRegisterPresenter, ICollection<T>> list, T item, bool add)
        {
            if (regFile?.LocalRegSet == null) return;
            foreach (int reg in regs.Distinct())
            {
                if (!regFile.LocalRegSet.TryGetValue(reg, out LocalRegisterPresenter presenter)) continue;
                ICollection<T> usage = list(presenter);
                if (!add) usage.Remove(item);
                else if (!usage.Contains(item)) usage.Add(item);
            }
        }

        // Settable public properties, compared and copied by DiffersFrom and CopyFrom.
        private IEnumerable<System.Reflection.PropertyInfo> Settings => GetType().GetProperties().Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);

        /// <summary>True when any settable property holds another value than in other.</summary>
        internal bool DiffersFrom(ConfigItem other) => Settings.Any(p => !Equals(p.GetValue(this), p.GetValue(other)));

        /// <summary>Takes every settable property from other, e.g. from a fresh instance to clear.</summary>
        internal void CopyFrom(ConfigItem other)
        {
            foreach (var p in Settings) p.SetValue(this, p.GetValue(other));
        }
    }

    /// <summary>
    /// Common part of the action rules: the name, register setters that keep the register usage
    /// lists in step, and InUse from the registers the rule reads and writes. A rule reading a
    /// virtual register needs firmware 2.0.0, as Decoder and Threshold do.
    /// </summary>
    public abstract class RuleItem : ConfigItem, IMinFirmwareVersion, IDXMConfigCleanUp
    {
        private string _name = String.Empty;

        public string Name
        {
            get { return _name; }
            set { Set(ref _name, CleanName(value)); }
        }

        protected abstract RegisterFile Regs { get; }

        /// <summary>Registers the rule reads; these may be virtual.</summary>
        protected abstract IEnumerable<int> Inputs { get; }

        /// <summary>Registers the rule writes; these may not be virtual.</summary>
        protected abstract IEnumerable<int> Outputs { get; }

        /// <summary>Registers whose usage lists name the rule.</summary>
        protected virtual IEnumerable<int> Used => Inputs.Concat(Outputs);

        public virtual bool InUse => Inputs.All(r => Regs.InRange(r, false, true) != RegisterFile.RegisterGroup.None) &&
                                     Outputs.All(r => Regs.InRange(r, false, false) != RegisterFile.RegisterGroup.None);

        public void ClearRegisterUsageLists() => Link(false);

        private bool UsesVirtual => Inputs.Any(r => Regs.InRange(r, false, true) == RegisterFile.RegisterGroup.Virtual);

        public override Version MinFirmwareVersion => UsesVirtual ? new Version("2.0.0") : new Version("1.0.0");

        public override List<string> Verbiage => UsesVirtual ? new List<string>() { $"{GetType().Name} - virtual registers are only allowed in 2.0 or higher." } : base.Verbiage;
    }

    /// <summary>
    /// Threshold rule as the rule collections hold it: the views of the condition, true and false
    /// states, whether the result and false case are used, the register usage lists, and the
    /// e-mail choices.
    /// </summary>
    public class ThresholdPresenter : Threshold, INotifyPropertyChanged, IFileChanged, IDXMConfigCleanUp
    {
        private bool _useResult;
        private bool _useFalseCase;

        public ThresholdPresenter()
        {
            EMailRecipientCollection = new List<EMailRecipient>();
            for (int i = 1; i <= 10; i++)
            {
                EMailRecipientCollection.Add(new EMailRecipient(this, (EmailOptions)Enum.Parse(typeof(EmailOptions), "EmailRecipient" + i)));
            }
        }

        /// <summary>One e-mail recipient; SendTo is its bit in the rule's e-mail flags.</summary>
        public class EMailRecipient
        {
            private readonly ThresholdPresenter _rule;
            private readonly EmailOptions _flag;

            internal EMailRecipient(ThresholdPresenter rule, EmailOptions flag)
            {
                _rule = rule;
                _flag = flag;
            }

            public bool SendTo
            {
                get { return _rule._email.HasFlag(_flag); }
                set { _rule._email = value ? _rule._email | _flag : _rule._email & ~_flag; _rule.OnPropertyChanged("Email"); }
            }
        }

        public List<EMailRecipient> EMailRecipientCollection { get; }

        public bool VerboseEmailMessage
        {
            get { return _logFile.HasFlag(LogValue.VerboseEmailQualifier); }
            set { _logFile = value ? _logFile | LogValue.VerboseEmailQualifier : _logFile & ~LogValue.VerboseEmailQualifier; OnPropertyChanged(); }
        }

        public CondState TestCondition
        {
            get { return _condState; }
            set { _condState = value; OnPropertyChanged(); }
        }

        public TFState TrueState
        {
            get { return _trueState; }
            set { _trueState = value; OnPropertyChanged(); }
        }

        public TFState FalseState
        {
            get { return _falseState; }
            set { _falseState = value; OnPropertyChanged(); }
        }

        public bool UseResult
        {
            get { return _useResult; }
            set { _useResult = value; OnPropertyChanged(); }
        }

        public bool UseFalseCase
        {
            get { return _useFalseCase; }
            set { _useFalseCase = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Without a false case, the false side may not copy the source, so a copy is held to the
        /// true side and a false copy state becomes a value. A save then writes no false-case
        /// attribute, and loading it back gives the same rule.
        /// </summary>
        public void UpdateFalseCase()
        {
            if (!UseFalseCase)
            {
                if (_falseState == TFState.Copy) _falseState = TFState.Value;
                if (_copy == ThreshCopy.both) _copy = ThreshCopy.True;
                else if (_copy == ThreshCopy.False) _copy = ThreshCopy.none;
            }
            OnPropertyChanged("FalseState");
        }

        // Registers the rule reads or writes with its present settings.
        private IEnumerable<int> UsedRegisters()
        {
            yield return TestReg;
            if (TestCondition == CondState.Register) yield return CondReg;
            if (OnTimeReg != 0) yield return OnTimeReg;
            if (UseResult)
            {
                yield return ResultReg;
                if (TrueState == TFState.Register) yield return TrueReg;
                if (UseFalseCase && FalseState == TFState.Register) yield return FalseReg;
            }
        }

        public void PopulateRegisterUsageLists() => ConfigItem.SetUsage(RegFile, UsedRegisters(), p => p.UsedInThresholds, this, true);

        /// <summary>Unlinks the rule from every register it may name, whatever its settings now.</summary>
        public void ClearRegisterUsageLists() => ConfigItem.SetUsage(RegFile, new[] { TestReg, CondReg, OnTimeReg, ResultReg, TrueReg, FalseReg }, p => p.UsedInThresholds, this, false);

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FileChanged;

        public void OnFileChanged(EventArgs e) => FileChanged?.Invoke(this, e);

        protected void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            OnFileChanged(null);
        }
    }

    /// <summary>
    /// Copy (propagate) rule: the source register's value goes to every register from DestReg
    /// through LastReg. Raising DestReg above LastReg raises LastReg with it.
    /// </summary>
    public class Cascade : RuleItem
    {
        private int _sourceReg = 1;
        private int _destReg = 1;
        private int _lastReg = 1;

        public static RegisterFile RegFile { get; internal set; }
        protected override RegisterFile Regs => RegFile;

        public int SourceReg { get { return _sourceReg; } set { SetReg(ref _sourceReg, value); } }

        public int DestReg
        {
            get { return _destReg; }
            set
            {
                SetReg(ref _destReg, value);
                if (_lastReg < value) LastReg = value;
            }
        }

        public int LastReg { get { return _lastReg; } set { SetReg(ref _lastReg, value); } }

        protected override IEnumerable<int> Inputs => new[] { SourceReg };
        protected override IEnumerable<int> Outputs => new[] { DestReg, LastReg };
        protected override IEnumerable<int> Used => Inputs.Concat(Enumerable.Range(DestReg, Math.Max(LastReg - DestReg + 1, 1)));

        public override bool InUse => base.InUse && LastReg >= DestReg;
    }

    public class CascadePresenter : Cascade
    {
        /// <summary>The copy rules of the main (non-temporary) ActionRuleFile.</summary>
        public static ObservableCollection<CascadePresenter> MainCollection { get; set; }

        protected override void Link(bool add) => SetUsage(Regs, Used, p => p.UsedInCascade, this, add);
    }

    /// <summary>
    /// Math/logic rule: OpCode applied to FirstRegister and either one more register (And) or the
    /// registers through SecondRegister (Through); the result goes to ResultRegister. A second
    /// register of 0 means none.
    /// </summary>
    public class Calculate : RuleItem
    {
        public enum AndThrough
        {
            And,
            Through
        }

        private int _resultRegister = 1;
        private int _firstRegister = 1;
        private int _secondRegister;
        private AndThrough _ruleState;
        private string _opCode = String.Empty;

        public static RegisterFile RegFile { get; internal set; }
        protected override RegisterFile Regs => RegFile;

        public int ResultRegister { get { return _resultRegister; } set { SetReg(ref _resultRegister, value); } }
        public int FirstRegister { get { return _firstRegister; } set { SetReg(ref _firstRegister, value); } }
        public int SecondRegister { get { return _secondRegister; } set { SetReg(ref _secondRegister, value); } }
        public AndThrough RuleState { get { return _ruleState; } set { SetReg(ref _ruleState, value); } }

        public string OpCode
        {
            get { return _opCode; }
            set { Set(ref _opCode, value ?? String.Empty); }
        }

        // The save path writes the second register as next or thru, following RuleState.
        public int NextRegister => RuleState == AndThrough.And ? SecondRegister : 0;
        public int ThroughRegister => RuleState == AndThrough.Through ? SecondRegister : 0;

        protected override IEnumerable<int> Inputs => SecondRegister == 0 ? new[] { FirstRegister } : new[] { FirstRegister, SecondRegister };
        protected override IEnumerable<int> Outputs => new[] { ResultRegister };

        // Through covers every register from the first to the second.
        protected IEnumerable<int> InputRange => RuleState == AndThrough.Through && SecondRegister > FirstRegister ? Enumerable.Range(FirstRegister, SecondRegister - FirstRegister + 1) : Inputs;
        protected override IEnumerable<int> Used => InputRange.Concat(Outputs);

        public override bool InUse => base.InUse && !String.IsNullOrWhiteSpace(OpCode) &&
                                      (RuleState == AndThrough.And || SecondRegister == 0 || SecondRegister >= FirstRegister);
    }

    public class CalculatePresenter : Calculate
    {
        /// <summary>The presenters of the input registers, refreshed whenever the rule is linked.</summary>
        public ObservableCollection<LocalRegisterPresenter> InputRegisterPresenters { get; set; }

        protected override void Link(bool add)
        {
            SetUsage(Regs, Used, p => p.UsedInCalculation, this, add);
            if (add && InputRegisterPresenters != null && Regs?.LocalRegSet != null)
            {
                InputRegisterPresenters.Clear();
                foreach (int reg in InputRange.Where(r => Regs.LocalRegSet.ContainsKey(r)))
                    InputRegisterPresenters.Add(Regs.LocalRegSet[reg]);
            }
        }
    }

    /// <summary>
    /// Trend rule: samples Track over Period in Slice steps and writes the maximum, minimum and
    /// average to Max, Min and Avg; 0 leaves an output out, and at least one is needed.
    /// SwitchReg (0 for none) enables the rule, and FilterEnum with FilterReg selects the samples.
    /// </summary>
    public class TrendRule : RuleItem
    {
        public enum Filter : int
        {
            NoFilter,
            GreaterThan,
            LessThan
        }

        private int _track = 1;
        private string _period = String.Empty;
        private int _slice;
        private int _reset;
        private Filter _filter;
        private int _filterReg;
        private int _max;
        private int _min;
        private int _avg;
        private int _switchReg;

        public static RegisterFile RegFile { get; internal set; }
        protected override RegisterFile Regs => RegFile;

        public int Track { get { return _track; } set { SetReg(ref _track, value); } }
        public string Period { get { return _period; } set { Set(ref _period, value ?? String.Empty); } }
        public int Slice { get { return _slice; } set { Set(ref _slice, value); } }
        public int Reset { get { return _reset; } set { Set(ref _reset, value); } }
        public Filter FilterEnum { get { return _filter; } set { Set(ref _filter, value); } }
        public int FilterReg { get { return _filterReg; } set { Set(ref _filterReg, value); } }
        public bool FilterRegAttributePresent { get; set; }
        public int Max { get { return _max; } set { SetReg(ref _max, value); } }
        public int Min { get { return _min; } set { SetReg(ref _min, value); } }
        public int Avg { get { return _avg; } set { SetReg(ref _avg, value); } }
        public int SwitchReg { get { return _switchReg; } set { SetReg(ref _switchReg, value); } }

        protected override IEnumerable<int> Inputs => new[] { Track, SwitchReg }.Where((r, i) => i == 0 || r != 0);
        protected override IEnumerable<int> Outputs => new[] { Max, Min, Avg }.Where(r => r != 0);

        public override bool InUse => Outputs.Any() && base.InUse;
    }

    public class TrendRulePresenter : TrendRule
    {
        protected override void Link(bool add) => SetUsage(Regs, Used, p => p.UsedInTrendRules, this, add);
    }

    /// <summary>
    /// Tracker rule: counts on TrackRegister in the given mode and writes the count to
    /// ResultRegister.
    /// </summary>
    public class Tracker : RuleItem
    {
        [Flags]
        public enum TrackerFlags
        {
            None = 0,
            ResetOnRead = 1
        }

        public enum CountingMode : int
        {
            RisingEdge,
            FallingEdge,
            BothEdges
        }

        private TrackerFlags _flags;
        private CountingMode _mode;
        private int _resultRegister = 1;
        private int _trackRegister = 1;

        public static RegisterFile RegFile { get; internal set; }
        protected override RegisterFile Regs => RegFile;

        public TrackerFlags Flags { get { return _flags; } set { Set(ref _flags, value); } }
        public CountingMode Mode { get { return _mode; } set { Set(ref _mode, value); } }
        public int ResultRegister { get { return _resultRegister; } set { SetReg(ref _resultRegister, value); } }
        public int TrackRegister { get { return _trackRegister; } set { SetReg(ref _trackRegister, value); } }

        protected override IEnumerable<int> Inputs => new[] { TrackRegister };
        protected override IEnumerable<int> Outputs => new[] { ResultRegister };
        protected override void Link(bool add) => SetUsage(Regs, Used, p => p.UsedInTrackerRules, this, add);
    }

    /// <summary>
    /// Control gate (flip-flop) rule: Clock, Enable, Input1 and Input2 drive the outputs Q and QN.
    /// An input or QN of 0 is not used; Q is needed.
    /// </summary>
    public class ControlGate : RuleItem
    {
        public enum Gate : int
        {
            SR,
            D,
            JK,
            T
        }

        [Flags]
        public enum Modifiers
        {
            None = 0,
            FallingEdge = 1,
            InvertEnable = 2
        }

        private int _clock;
        private int _enable;
        private int _input1;
        private int _input2;
        private int _q = 1;
        private int _qn;
        private Modifiers _flag;
        private Gate _mode;

        public static RegisterFile RegFile { get; internal set; }
        protected override RegisterFile Regs => RegFile;

        public int Clock { get { return _clock; } set { SetReg(ref _clock, value); } }
        public int Enable { get { return _enable; } set { SetReg(ref _enable, value); } }
        public int Input1 { get { return _input1; } set { SetReg(ref _input1, value); } }
        public int Input2 { get { return _input2; } set { SetReg(ref _input2, value); } }
        public int Q { get { return _q; } set { SetReg(ref _q, value); } }
        public int QN { get { return _qn; } set { SetReg(ref _qn, value); } }
        public Modifiers Flag { get { return _flag; } set { Set(ref _flag, value); } }
        public Gate Mode { get { return _mode; } set { Set(ref _mode, value); } }

        protected override IEnumerable<int> Inputs => new[] { Clock, Enable, Input1, Input2 }.Where(r => r != 0);
        protected override IEnumerable<int> Outputs => new[] { Q, QN }.Where((r, i) => i == 0 || r != 0);
        protected override void Link(bool add) => SetUsage(Regs, Used, p => p.UsedInControlGateRules, this, add);
    }
}
