namespace DXMXML
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using static DXMXML.ModbusTCP;

    public class LocalRegisterPresenter : LocalRegister
    {
        private bool _isconstant;
        private double _constantValue;
        private bool _isCounter;
        private LocalRegister.ConstantOrCounter _constOrCounter;
        private RegisterIs _regType;
        private int _Reset;
        private ResetOrCounterOrConstant _ResetOrConstOrCounterState;

        public enum RegisterIs
        {
            Normal,
            Reset,
            IOLink,
        }

        public LocalRegisterPresenter(int ID, string name = "", bool isFloat = false, RegisterIs regis = RegisterIs.Normal) : base(ID, name, isFloat)
        {
            // initialize used in property lists
            UsedInRTUWriteMaps = new System.Collections.ObjectModel.ObservableCollection<RTUWrite>();
            UsedInRTUReadMaps = new System.Collections.ObjectModel.ObservableCollection<RTURead>();
            UsedInThresholds = new System.Collections.ObjectModel.ObservableCollection<ThresholdPresenter>();
            UsedInCascade = new System.Collections.ObjectModel.ObservableCollection<CascadePresenter>();
            UsedInCalculation = new System.Collections.ObjectModel.ObservableCollection<CalculatePresenter>();
            UsedInOneTimeEvents = new System.Collections.ObjectModel.ObservableCollection<OneTimeEventPresenter>();
            UsedInWeeklyEvents = new System.Collections.ObjectModel.ObservableCollection<WeeklyEventPresenter>();
            UsedInTrendRules = new System.Collections.ObjectModel.ObservableCollection<TrendRulePresenter>();
            UsedInDecoderRules = new System.Collections.ObjectModel.ObservableCollection<DecoderPresenter>();
            UsedInJ1939Read = new System.Collections.ObjectModel.ObservableCollection<J1939Read>();
            UsedInJ1939Write = new System.Collections.ObjectModel.ObservableCollection<J1939Write>();
            UsedInTrackerRules = new System.Collections.ObjectModel.ObservableCollection<Tracker>();
            UsedInControlGateRules = new System.Collections.ObjectModel.ObservableCollection<ControlGate>();
            UsedInModbusTCPReadRules = new System.Collections.ObjectModel.ObservableCollection<ModbusTCPReadRule>();
            UsedInModbusTCPWriteRules = new System.Collections.ObjectModel.ObservableCollection<ModbusTCPWriteRule>();
            UsedInLogFiles = new ObservableCollection<LogFile>();

            _regType = regis;

            _isconstant = false;
            _isCounter = false;
            _constOrCounter = LocalRegister.ConstantOrCounter.None;
            _ResetOrConstOrCounterState = LocalRegister.ResetOrCounterOrConstant.None;
            _constantValue = 0;
            _Reset = 0;
        }

        /// <summary>
        ///     Gets a list of registers that will be read by the engineering computer from the EIP master, the order is important,
        ///     the order will be the way the registers are read
        /// </summary>
        /// <value>
        ///     The  EIP outputs.
        /// </value>
        public static ObservableCollection<LocalRegisterPresenter> EIPOutputs { get; set; }

        /// <summary>
        ///     Gets a list of registers that will be sent to the EIP master, the order is important,
        ///     the order will be the way the registers are sent.
        /// </summary>
        /// <value>
        ///     The  EIP inputs.
        /// </value>
        public static ObservableCollection<LocalRegisterPresenter> EIPInputs { get; set; }

        /// <summary>
        ///     Register contains logic to make it none volatile.
        ///     This allows a statement that lets users know for registers which values may persist after a reset.
        /// </summary>
        /// <value>
        ///     The non-Volatility delegate.
        /// </value>
        internal static Func<int, bool> NonVolatileDelegate { get; set; }


        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="LocalRegister" />
        ///     is indexed
        ///     <para>
        ///         what this means is that protocol converter on this unit will send it to another unit for processing and wait
        ///         for it to return a value.
        ///     </para>
        /// </summary>
        public override ProtocolIO ProtocolConvEnum
        {
            get
            {
                return _protocolConv;
            }

            set
            {
                // check if EIP registers need to have their register lists updated.
                if (EIPOutputs != null && EIPOutputs.Contains(this))
                {
                    EIPOutputs.Remove(this);
                }

                if (EIPInputs != null && EIPInputs.Contains(this))
                {
                    EIPInputs.Remove(this);
                }

                _protocolConv = value;

                // This is here to make sure the EIP Lists are in order according to the register order.
                List<LocalRegisterPresenter> orderchecker = new List<LocalRegisterPresenter>();
                switch (value)
                {
                    case ProtocolIO.EIP_Input:
                        // A null list skips insertion silently; the value is still stored and
                        // change notifications still fire.
                        if (EIPInputs != null)
                        {
                            if (!EIPInputs.Contains(this))
                            {
                                orderchecker.AddRange(EIPInputs);
                                orderchecker.Add(this);
                                // Insert at this register's rank among the current list plus
                                // itself, sorted by ID. This keeps the list ascending by register
                                // number only if it already was; e.g. IDs 3, 7, 12 plus 9 gives
                                // index 2, so 9 lands between 7 and 12.
                                int indexofregister = orderchecker.OrderBy(x => x.ID).ToList().IndexOf(this);
                                EIPInputs.Insert(indexofregister, this);
                            }
                        }

                        break;

                    case ProtocolIO.EIP_Output:
                        if (EIPOutputs != null)
                        {
                            if (!EIPOutputs.Contains(this))
                            {
                                orderchecker.AddRange(EIPOutputs);
                                orderchecker.Add(this);
                                int indexofregister2 = orderchecker.OrderBy(x => x.ID).ToList().IndexOf(this);
                                EIPOutputs.Insert(indexofregister2, this);
                            }
                        }

                        break;
                }

                // Both names are raised so bindings to either the string form or the enum form
                // refresh.
                OnPropertyChanged("ProtocolConv");
                OnPropertyChanged("ProtocolConvEnum");
            }
        }


        /// <summary>
        ///     Gets a value indicating whether this <see cref="LocalRegister" /> is in use
        ///     <para>
        ///         There's are two classes of registers. Generic and Non-generic. Non generic registers are
        ///         registers that need to be taken into consideration when deleting a field. Generic registers may be deleted
        ///         and potientially replaced with another field but nog.
        ///     </para>
        /// </summary>
        public bool InUse
        {
            get
            {
                // UsedInCalculation
                if ((UsedInCalculation?.Count ?? 0) == 0)
                {
                    // UsedInRTUWriteMaps
                    if ((UsedInRTUWriteMaps?.Count ?? 0) == 0)
                    {
                        // UsedInRtuReadMaps
                        if ((UsedInRTUReadMaps?.Count ?? 0) == 0)
                        {
                            // UsedInThresholds
                            if ((UsedInThresholds?.Count ?? 0) == 0)
                            {
                                // UsedInCascade
                                if ((UsedInCascade?.Count ?? 0) == 0)
                                {
                                    // UsedInOneTimeRules
                                    if ((UsedInOneTimeEvents?.Count ?? 0) == 0)
                                    {
                                        // UsedInWeeklyRules
                                        if ((UsedInWeeklyEvents?.Count ?? 0) == 0)
                                        {
                                            // UsedInTrendRules
                                            if ((UsedInTrendRules?.Count ?? 0) == 0)
                                            {
                                                // UsedInDecoderFields
                                                if ((UsedInDecoderRules?.Count ?? 0) == 0)
                                                {
                                                    // UsedInJ1939Read
                                                    if ((UsedInJ1939Read?.Count ?? 0) == 0)
                                                    {
                                                        // UsedInJ1939Write
                                                        if ((UsedInJ1939Write?.Count ?? 0) == 0)
                                                        {
                                                            // UsedInTrackerRules
                                                            if ((UsedInTrackerRules?.Count ?? 0) == 0)
                                                            {
                                                                // UsedInControlGateRules
                                                                if ((UsedInControlGateRules?.Count ?? 0) == 0)
                                                                {
                                                                    // UsedInModbusTCPReadRules
                                                                    if ((UsedInModbusTCPReadRules?.Count ?? 0) == 0)
                                                                    {
                                                                        // UsedInModbusTCPWriteRules
                                                                        if ((UsedInModbusTCPWriteRules?.Count ?? 0) == 0)
                                                                        {
                                                                            // Is it a constant
                                                                            if (IsConstant == false && IsCounter == false)
                                                                            {
                                                                                // Is it a Reset register
                                                                                if (IsResetRegister == false || Reset == 0)
                                                                                {
                                                                                    // Only reached when every usage list is empty or
                                                                                    // null, the register is neither constant nor
                                                                                    // counter, and no reset interval is active; only
                                                                                    // then does the base class decide.
                                                                                    return base.InUse;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Any non-empty usage list, a constant or counter setting, or an active reset
                // interval lands here.
                return true;
            }
        }


        /// <summary>
        ///     Gets a value indicating whether this <see cref="LocalRegister" />
        ///     is nonvolatile.
        ///     <para>
        ///         This means the value will persist through a system reset
        ///     </para>
        /// </summary>
        public bool IsNonvolatile => NonVolatileDelegate?.Invoke(ID) ?? false;


        /// <summary>
        ///     Gets a value indicating whether this <see cref="LocalRegister" /> is IsResetRegister.
        /// </summary>
        public bool IsResetRegister => _regType == RegisterIs.Reset;


        /// <summary>
        ///     Gets a value indicating whether this <see cref="LocalRegister" /> is IOLink.
        /// </summary>
        public bool IsIOLinkRegister => _regType == RegisterIs.IOLink;


        /// <summary>
        ///     Gets or sets the reset interval in minutes, or -1 if this is not a reset register.
        /// </summary>
        public int Reset
        {

            get
            {
                if (!IsResetRegister)
                {
                    return -1;
                }

                return _Reset;
            }

            set
            {

                // Negative values and values on non-reset registers are ignored, but the change
                // notifications below still fire.
                if (IsResetRegister && value >= 0)
                {
                    // Capped at 1440 minutes, one day; e.g. 2000 is stored as 1440.
                    if (value > 1440)
                    {
                        _Reset = 1440;
                    }
                    else
                    {
                        _Reset = value;
                    }
                }

                OnPropertyChanged("Reset");
                OnPropertyChanged("FormattedConstant");
                OnPropertyChanged("ResetTimeSpan");

            }
        }

        /// <summary>
        ///     Gets or sets the reset time span.
        /// </summary>
        public TimeSpan ResetTimeSpan
        {
            get
            {
                if (IsResetRegister)
                {
                    // 600,000,000 ticks is one minute (100 ns per tick), so 90 minutes gives 1 h
                    // 30 m.
                    return new TimeSpan(TimeSpan.TicksPerMinute * _Reset);
                }

                return new TimeSpan(0);
            }

            set
            {
                // Fractional minutes are truncated; 90.9 minutes becomes 90. Values above one day
                // are capped by Reset.
                Reset = (int)value.TotalMinutes;
            }
        }


        /// <summary>
        ///     Gets or sets the sign type index.
        /// </summary>
        /// <value>
        ///     Sign type index.
        /// </value>
        public new int SignTypeIndex
        {
            get
            {
                return base.SignTypeIndex;
            }

            set
            {
                base.SignTypeIndex = value;
                // Index 0 is treated as signed 32-bit, anything else as unsigned 32-bit. Values
                // that no longer fit the new range are reset to 0 so the later Convert.ToInt32 or
                // ToUInt32 calls do not overflow.
                if (value == 0)
                {
                    if (DefaultValue > int.MaxValue || DefaultValue < int.MinValue)
                    {
                        DefaultValue = 0;
                    }

                    // ConstantValue only holds a meaningful value while IsConstant is set;
                    // otherwise it reads as 0 and ignores writes, so there is nothing to check.
                    if (IsConstant)
                    {
                        if (ConstantValue > int.MaxValue || ConstantValue < int.MinValue)
                        {
                            ConstantValue = 0;
                        }
                    }
                }
                else
                {
                    if (DefaultValue > uint.MaxValue || DefaultValue < uint.MinValue)
                    {
                        DefaultValue = 0;
                    }

                    if (IsConstant)
                    {
                        if (ConstantValue > uint.MaxValue || ConstantValue < uint.MinValue)
                        {
                            ConstantValue = 0;
                        }
                    }
                }

                OnPropertyChanged("ConstantMinValue");
                OnPropertyChanged("ConstantMaxValue");
            }
        }

        /// <summary>
        ///     Gets or sets the counter.
        /// </summary>
        /// <value>
        ///     The counter.
        /// </value>
        public new int Counter
        {
            get
            {
                int val = 0;
                // A non-counter register reports 0 whatever the base holds.
                if (IsCounter)
                {
                    val = base.Counter;
                }

                return val;
            }

            set
            {
                // Zero or negative turns counter mode off and leaves the base counter value
                // unchanged.
                if (value > 0)
                {
                    base.Counter = value;
                    IsCounter = true;
                }
                else
                {
                    IsCounter = false;
                }
            }
        }

        /// <summary>
        ///     The scaling operation's index in the ScaleOperation enum.
        /// </summary>
        /// <value>
        ///     The index into the ScaleOperation enum.
        /// </value>
        public new ScaleOperation ScaleTypeEnum
        {
            get
            {
                return base.ScaleTypeEnum;
            }

            set
            {
                // Modulo is not allowed for floats and falls back to None; it is also left out of
                // FloatScaleOperations.
                if (!IsFloat || value != ScaleOperation.modulo)
                {
                    base.ScaleTypeEnum = value;
                }
                else
                {
                    base.ScaleTypeEnum = ScaleOperation.None;
                }
            }
        }


        /// <summary>
        ///     Gets or sets the <see cref="LocalRegister" /> name.
        /// </summary>
        /// <value>
        ///     The name of the <see cref="LocalRegister" />.
        /// </value>
        public new string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // Null is ignored so the name is never null through this setter; Clear uses "" to
                // blank it.
                if (value != null)
                {
                    base.Name = value;
                }
            }
        }


        /// <summary>
        ///     Gets or sets the scale value (multiplier).
        /// </summary>
        /// <value>
        ///     The value used to multiply an int or float with during scale operation.
        /// </value>
        public new double ScaleValue
        {
            get
            {
                double complete = base.ScaleValue;
                // Reset registers report no scaling, default, timeout or units regardless of what
                // the base stores; the stored values are kept and come back if the type changes.
                if (IsResetRegister)
                {
                    complete = 0;
                }

                return complete;
            }

            set
            {
                base.ScaleValue = value;
            }
        }

        /// <summary>
        ///     Gets or sets the scale offset.
        /// </summary>
        /// <value>
        ///     The scale multiplier's value after scaling (post-operation option).
        /// </value>
        public new double ScaleOffset
        {
            get
            {
                double complete = base.ScaleOffset;
                if (IsResetRegister)
                {
                    complete = 0;
                }

                return complete;
            }

            set
            {
                base.ScaleOffset = value;
            }
        }

        /// <summary>
        ///     Gets or sets the default value.
        /// </summary>
        /// <value>
        ///     The default value returned when something goes wrong with reading an input, useful for
        ///     anything that regularly updates.
        /// </value>
        public new double DefaultValue
        {
            get
            {
                double complete = base.DefaultValue;
                if (IsResetRegister)
                {
                    complete = 0;
                }

                return complete;
            }

            set
            {
                // The value is narrowed to the register's storage type. Values outside Int32 or
                // UInt32 throw OverflowException, and Convert rounds fractions to the nearest even
                // integer, e.g. 2.5 becomes 2.
                if (IsFloat)
                {
                    base.DefaultValue = Convert.ToSingle(value);
                    return;
                }

                if (Signed)
                {
                    base.DefaultValue = Convert.ToInt32(value);
                    return;
                }

                base.DefaultValue = Convert.ToUInt32(value);
            }
        }


        /// <summary>
        ///     Gets or sets the server time out.
        /// </summary>
        /// <value>
        ///     The server time out, the value to return if the hardware the server is connected to times out.
        /// </value>
        public new double ServerTimeOut
        {
            get
            {
                double complete = base.ServerTimeOut;
                if (IsResetRegister)
                {
                    complete = 0;
                }

                return complete;
            }

            set
            {
                base.ServerTimeOut = value;
            }
        }

        /// <summary>
        ///     Gets or sets the units.
        /// </summary>
        /// <value>
        ///     The measurement the value represents.
        /// </value>
        public new string Units
        {
            get
            {
                string complete = base.Units;
                if (IsResetRegister)
                {
                    complete = "None";
                }

                return complete;
            }

            set
            {
                base.Units = value;
            }
        }

        /// <summary>
        ///     Clears this instance.
        /// </summary>
        public void Clear()
        {
            Clear(true, true);
        }

        /// <summary>
        ///     Clears the specified clear used in lists.
        /// </summary>
        /// <param name="clearUsedInLists">if set to <c>true</c> [clear used in lists].</param>
        /// <param name="clearName">
        ///     If true, clears the name. Otherwise, leaves it. Useful for copying settings to a new register
        ///     without erasing the old one.
        /// </param>
        public void Clear(bool clearUsedInLists, bool clearName = true)
        {
            // IsConstant is cleared before ConstantValue, so the ConstantValue = 0 write is
            // ignored and the old stored constant stays in the backing field, though it reads as
            // 0.
            IsConstant = false;
            IsCounter = false;
            ConstantValue = 0;
            Units = "None";
            if (clearName)
                Name = "";
            LCDPerms = 0;
            WebPerms = 0;
            CloudSettings = CyclicPushAndPerms.None;
            Signed = false;
            ServerTimeOut = 0;
            DefaultValue = 0;
            CloudIO = 0;
            ScaleTypeEnum = ScaleOperation.None;
            ScaleValue = 0;
            ScaleOffset = 0;
            NumType = "";
            // Going through ProtocolConvEnum also takes the register out of the EIP input and
            // output lists.
            ProtocolConvEnum = ProtocolIO.None;
            LogFiles = 0;
            ConstOrCounter = ConstantOrCounter.None;
            // On a reset register this sets the interval to 0. On other registers it is ignored.
            Reset = 0;
            this.Tag = string.Empty;
            GroupDecimal = 0;
            IoTGroupDecimal = 0;
            IoT = IoTValue.None;
            // UsedInLogFiles is not in this list and keeps its entries.
            if (clearUsedInLists)
            {
                UsedInRTUWriteMaps.Clear();
                UsedInRTUReadMaps.Clear();
                UsedInModbusTCPReadRules.Clear();
                UsedInModbusTCPWriteRules.Clear();
                UsedInThresholds.Clear();
                UsedInCascade.Clear();
                UsedInCalculation.Clear();
                UsedInOneTimeEvents.Clear();
                UsedInWeeklyEvents.Clear();
                UsedInTrendRules.Clear();
                UsedInDecoderRules.Clear();
                UsedInTrackerRules.Clear();
                UsedInControlGateRules.Clear();
                UsedInJ1939Read.Clear();
                UsedInJ1939Write.Clear();
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="LocalRegister" /> is counter.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is counter; otherwise, <c>false</c>.
        /// </value>
        public bool IsCounter
        {
            get
            {
                return _isCounter;
            }

            set
            {
                _isCounter = value;
                OnPropertyChanged("IsCounter");
                OnPropertyChanged("CounterValues");
                OnPropertyChanged("FormattedConstant");
            }
        }


        /// <summary>
        ///     Gets or sets the counter values.
        /// </summary>
        /// <value>
        ///     The counter values.
        /// </value>
        public new CounterValues CounterEnum
        {
            get
            {
                return base.CounterEnum;
            }

            set
            {
                base.CounterEnum = value;
                OnPropertyChanged("FormattedConstant");
            }
        }


        /// <summary>
        ///     Gets or sets whether this instance is a reset, counter or constant register.
        /// </summary>
        public ResetOrCounterOrConstant ResetOrConstOrCounter
        {
            get
            {
                return _ResetOrConstOrCounterState;
            }

            set
            {
                // Only reset registers accept this state; for others the value is dropped,
                // although notifications still fire.
                if (IsResetRegister)
                {
                    // Selecting Reset with no interval yet gives a 1-minute default so IsReset and
                    // InUse agree that the register is active.
                    if (value != 0 && value == ResetOrCounterOrConstant.Reset)
                    {
                        if (Reset == 0)
                        {
                            Reset = 1;
                        }

                        // ConstOrCounterLogic overwrites the state field, so the assignment below
                        // must follow it to keep the chosen value.
                        ConstOrCounterLogic(ConstantOrCounter.None);
                    }
                    else
                    {
                        // Any other choice clears the interval and drops constant or counter mode
                        // on a reset register.
                        Reset = 0;
                        ConstOrCounterLogic(ConstantOrCounter.None);
                    }

                    _ResetOrConstOrCounterState = value;
                }

                OnPropertyChanged("ResetOrConstOrCounter");
                OnPropertyChanged("FormattedConstant");
                OnPropertyChanged("IsReset");
            }
        }


        /// <summary>
        ///     Gets a value indicating whether [supports value type options].
        ///     This lists registers that can only be constant values or counters.
        /// </summary>
        public bool SupportsValueTypeOptions => SupportsValueTypeOptionsDelegate?.Invoke(this.ID) ?? false;

        /// <summary>
        ///     Register contains logic to either be a constant.
        ///     This allows directly storing a constant in a register.
        /// </summary>
        /// <value>
        ///     The supports value type options function.
        /// </value>
        internal static Func<int, bool> SupportsValueTypeOptionsDelegate { get; set; }

        /// <summary>
        ///     Gets or sets whether this instance is a constant or a counter.
        /// </summary>
        public ConstantOrCounter ConstOrCounter
        {
            get
            {
                return _constOrCounter;
            }

            set
            {
                ConstOrCounterLogic(value);
                OnPropertyChanged("ConstOrCounter");
            }
        }

        /// <summary>
        /// Applies the constant or counter choice only when SupportsValueTypeOptions allows it for
        /// this ID; otherwise both state fields are forced to None. Unknown values behave like
        /// None.
        /// </summary>
        private void ConstOrCounterLogic(ConstantOrCounter value)
        {
            if (SupportsValueTypeOptions)
            {
                switch (value)
                {
                    case ConstantOrCounter.Constant:
                        IsConstant = true;
                        IsCounter = false;
                        break;

                    case ConstantOrCounter.Counter:
                        IsConstant = false;
                        IsCounter = true;
                        break;

                    case (ConstantOrCounter.None):
                    default:
                        IsConstant = false;
                        IsCounter = false;

                        break;
                }

                // The cast relies on the ResetOrCounterOrConstant values matching the
                // ConstantOrCounter values number for number.
                _ResetOrConstOrCounterState = (ResetOrCounterOrConstant)value;
                _constOrCounter = value;
            }
            else
            {
                _ResetOrConstOrCounterState = ResetOrCounterOrConstant.None;
                _constOrCounter = ConstantOrCounter.None;
            }

            OnPropertyChanged("ResetOrConstOrCounter");
        }

        public bool IsConstant
        {
            get
            {
                return _isconstant;
            }

            set
            {
                _isconstant = value;
                OnPropertyChanged("IsConstant");
                OnPropertyChanged("ConstantValue");
                OnPropertyChanged("FormattedConstant");
            }
        }

        /// <summary>
        /// True only for a reset register whose current state is Reset; a Reset type with state
        /// None reads false.
        /// </summary>
        public bool IsReset
        {
            get
            {
                bool complete = IsResetRegister;
                if (complete)
                {
                    complete = _ResetOrConstOrCounterState == ResetOrCounterOrConstant.Reset;
                }

                return complete;
            }
        }

        public double ConstantValue
        {

            get
            {
                if (this.IsConstant)
                {
                    return _constantValue;
                }

                return 0;
            }

            set
            {
                // Writes are ignored unless the register is a constant, so set IsConstant before
                // ConstantValue.
                if (this.IsConstant)
                {
                    if (this.IsFloat)
                    {
                        // Storing through float, Int32 or UInt32 makes the kept value match what
                        // the register can hold. Out-of-range integers throw OverflowException;
                        // the SignTypeIndex setter zeroes such values beforehand.
                        _constantValue = Convert.ToSingle(value);
                    }
                    else if (Signed)
                    {
                        _constantValue = Convert.ToInt32(value);
                    }
                    else
                    {
                        _constantValue = Convert.ToUInt32(value);
                    }

                    OnPropertyChanged("ConstantValue");
                    OnPropertyChanged("FormattedConstant");
                }
            }

        }


        /// <summary>
        ///     Gets the formatted constant.
        /// </summary>
        /// <value>
        ///     The formatted constant.
        /// </value>
        public string FormattedConstant
        {
            get
            {
                StringBuilder temp = new StringBuilder();
                temp.Append("");

                // Constant takes priority over counter, and counter over reset, when more than one
                // flag is set.
                if (IsConstant)
                {
                    temp.Append("Constant ");
                    if (this.IsFloat)
                    {
                        // F7 with the invariant culture always gives a dot as the decimal mark;
                        // e.g. 1.5 gives "1.5000000".
                        temp.Append(ConstantValue.ToString("F7", CultureInfo.InvariantCulture.NumberFormat));
                    }
                    else if (Signed)
                    {
                        temp.Append(Convert.ToInt32(ConstantValue).ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                    else
                    {
                        temp.Append(Convert.ToUInt32(ConstantValue).ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
                else if (this.IsCounter)
                {
                    temp.Append("Timer with ");
                    CounterValues count = this.CounterEnum;
                    switch (count)
                    {
                        case CounterValues.onehundredms:
                        // Any counter setting other than onesecond, including unknown values, is
                        // shown as 100 ms.
                        default:
                            temp.Append("100 ms");
                            break;

                        case CounterValues.onesecond:
                            temp.Append("1 second");
                            break;
                    }

                    temp.Append(" increments");
                }else if ((IsResetRegister) && IsReset)
                {
                    temp.Append("Register that resets every (HH:mm) ");
                    var tp = new TimeSpan(Reset * TimeSpan.TicksPerMinute);
                    // A full day only happens at the 1440 cap, which prints "24:00"; e.g. 90
                    // minutes prints "01:30".
                    if (tp.Days > 0)
                    {
                        temp.Append((tp.Days * 24).ToString());
                    }
                    else
                    {
                        temp.Append(tp.Hours.ToString("d2"));
                    }
                    temp.Append(":");
                    temp.Append(tp.Minutes.ToString("d2"));

                }

                return temp.ToString();
            }
        }
        /// <summary>
        /// Unsigned integers have a minimum of 0, the starting value.
        /// </summary>
        public double ConstantMinValue
        {
            get
            {
                double complete = 0;
                if (this.IsFloat)
                {
                    complete = float.MinValue;
                }
                else if (Signed)
                {
                    complete = int.MinValue;
                }

                return complete;
            }
        }

        public double ConstantMaxValue
        {
            get
            {
                // Starts at the unsigned maximum, used when the register is neither float nor
                // signed.
                double complete = uint.MaxValue;
                if (this.IsFloat)
                {
                    complete = float.MaxValue;
                }
                else if (Signed)
                {
                    complete = int.MaxValue;
                }
                return complete;
            }
        }

        public List<Tuple<string, ScaleOperation>> ScaleOperations
        {
            get
            {
                if (this.IsFloat)
                {
                    return LocalRegisterPresenter.FloatScaleOperations;
                }

                return LocalRegisterPresenter.IntScaleOperations;
            }
        }

        protected static readonly List<Tuple<string, ScaleOperation>> IntScaleOperations = new List<Tuple<string, ScaleOperation>>();
        protected static readonly List<Tuple<string, ScaleOperation>> FloatScaleOperations = new List<Tuple<string, ScaleOperation>>();
        /// <summary>
        /// Builds both lists once per process in enum order. They are shared by all instances, so
        /// callers must not modify them.
        /// </summary>
        static LocalRegisterPresenter()
        {
            foreach (ScaleOperation op in Enum.GetValues(typeof(ScaleOperation)))
            {
                // Display text is the enum name with its first letter upper-cased; e.g. modulo
                // becomes "Modulo". The same tuple object is shared by both lists.
                Tuple<string, ScaleOperation> item = new Tuple<string, ScaleOperation>(op.ToString().First().ToString().ToUpper() + op.ToString().Substring(1), op);
                IntScaleOperations.Add(item);
                if (op != ScaleOperation.modulo)
                {
                    FloatScaleOperations.Add(item);
                }
            }
        }


        /// <summary>
        /// These throw if a list is null, unlike InUse; the constructor always creates them.
        /// </summary>
        public int ReadMapCount => this.UsedInRTUReadMaps.Count + this.UsedInModbusTCPReadRules.Count + this.UsedInJ1939Read.Count;

        public int WriteMapCount => this.UsedInRTUWriteMaps.Count + this.UsedInModbusTCPWriteRules.Count + this.UsedInJ1939Write.Count;

        public ObservableCollection<RTUWrite> UsedInRTUWriteMaps { get; }

        public ObservableCollection<RTURead> UsedInRTUReadMaps { get; }

        public ObservableCollection<CascadePresenter> UsedInCascade { get; }

        public ObservableCollection<CalculatePresenter> UsedInCalculation { get; }

        public ObservableCollection<OneTimeEventPresenter> UsedInOneTimeEvents { get; }

        public ObservableCollection<ThresholdPresenter> UsedInThresholds { get; }

        public ObservableCollection<WeeklyEventPresenter> UsedInWeeklyEvents { get; }

        public ObservableCollection<TrendRulePresenter> UsedInTrendRules { get; }

        public ObservableCollection<DecoderPresenter> UsedInDecoderRules { get; }

        public ObservableCollection<J1939Read> UsedInJ1939Read { get; }

        public ObservableCollection<J1939Write> UsedInJ1939Write { get; }

        public ObservableCollection<Tracker> UsedInTrackerRules { get; }

        public ObservableCollection<ControlGate> UsedInControlGateRules { get; }

        public ObservableCollection<ModbusTCPWriteRule> UsedInModbusTCPWriteRules { get; }

        public ObservableCollection<ModbusTCPReadRule> UsedInModbusTCPReadRules { get; }

        public ObservableCollection<LogFile> UsedInLogFiles { get; }

    }
}
