/*
 * Holds the gateway's threshold, copy, math/logic, trend, tracker, control gate and decoder rules
 * as observable collections of presenter objects, and converts them to and from the XML
 * configuration object model. The two loaders clear every collection and then parse each schema
 * section in turn. They keep only rules whose InUse is true and stop at per-type limits taken from
 * the ActionRuleConfig given to the constructor. AddElementsToSchema works the other way and
 * truncates to the same limits. Constants live in the shared RegisterFile, not in a collection, so
 * RegFile must be assigned before either direction runs. Every collection change passes through
 * CollectionChanged, which keeps change sources subscribed to the current FileChangedHandler and
 * raises FileChanged, while the firmware properties scan all seven collections for the most
 * demanding rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using LiquidXmlObjects.NGGatewayConfigSchema.Ns;
using System.Collections.Specialized;

namespace DXMXML
{
    public class ActionRuleFile : IMinFirmwareVersion, IFileChanged
    {
        /// <summary>
        /// Receives status lines through Report, and null means no reporting. Both loaders
        /// overwrite this with their own prog argument, so a load called without one also silences
        /// a later AddElementsToSchema until another loader call stores a new sink.
        /// </summary>
        private IProgress<string> AddToAppWatcherAction;    // method to call to add to AppWatcher
        /// <summary>
        /// Kept so the FileChangedHandler setter can detach the previous handler from each tracked
        /// source before it attaches the new one.
        /// </summary>
        private EventHandler fileChangedHandler;            // event to handle when the file changes
        /// <summary>
        /// Starts with this instance alone and grows as rules are added to any of the seven
        /// collections. CollectionChanged removes entries for rules that are removed or cleared, so
        /// the list tracks the live rules plus this instance.
        /// </summary>
        private List<IFileChanged> fileChangedCollection;   // collection of file changes used for removing items and resetting event handler
        /// <summary>
        /// Null until the internal RegFile setter runs. AddElementsToSchema and the constant
        /// sections of both loaders dereference it, so calling them before RegFile is assigned
        /// throws NullReferenceException.
        /// </summary>
        private RegisterFile registerFile;                  // reference to the register file

        #region Constructors

        /// <summary>
        /// Constructor for Action Rule File
        /// </summary>
        /// <param name="ac">Action Rule Configuration</param>
        /// <param name="updateAction">Method for updating the AppWatcher application frame</param>
        /// <param name="isTemporaryInstance">Flag used to disable the MainCollection attribute for rules that use it</param>
        public ActionRuleFile(ActionRuleConfig ac, IProgress<string> updateAction = null, bool isTemporaryInstance = false)
        {
            // define observable collections
            ThresholdRules = new ObservableCollection<ThresholdPresenter>();
            CopyRules = new ObservableCollection<CascadePresenter>();
            MathLogicRules = new ObservableCollection<CalculatePresenter>();
            TrendRules = new ObservableCollection<TrendRulePresenter>();
            TrackerRules = new ObservableCollection<Tracker>();
            ControlRules = new ObservableCollection<ControlGate>();
            DecoderRules = new ObservableCollection<DecoderPresenter>();

            // define lists
            fileChangedCollection = new List<IFileChanged>();

            // define event handlers as nulls
            fileChangedHandler = null;

            // prepare to detect collection changes
            fileChangedCollection.Add(this);
            // All seven collections report to the same handler. Adding, removing, replacing or
            // clearing rules of any type therefore keeps fileChangedCollection in step and raises
            // FileChanged once per notification.
            ThresholdRules.CollectionChanged += CollectionChanged;
            CopyRules.CollectionChanged += CollectionChanged;
            MathLogicRules.CollectionChanged += CollectionChanged;
            TrendRules.CollectionChanged += CollectionChanged;
            TrackerRules.CollectionChanged += CollectionChanged;
            ControlRules.CollectionChanged += CollectionChanged;
            DecoderRules.CollectionChanged += CollectionChanged;

            // this is important for registering only one rule at a time for all instances except for the main collection which tracks usage between all cascade rules
            if (!isTemporaryInstance)
            {
                // CascadePresenter.MainCollection is static, so each non-temporary instance points
                // it at its own CopyRules, and the last such instance constructed applies to every
                // CascadePresenter. A temporary instance leaves the existing main collection
                // untouched.
                CascadePresenter.MainCollection = CopyRules;
            }

            // assign update action
            AddToAppWatcherAction = updateAction;

            // assign constants
            MAX_NUM_CONSTANTS_OPS = ac.MaxConstant;
            // The limits are read once here and exposed through get-only properties, so a
            // different ActionRuleConfig needs a new instance. Both loaders and
            // AddElementsToSchema cap each rule type, and the constants, at these values.
            MAX_NUM_THRESH_OPS = ac.MaxThreshold;
            MAX_NUM_COPY_OPS = ac.MaxPropagate;
            MAX_NUM_MATHLOGIC_OPS = ac.MaxMathLogic;
            MAX_NUM_TRENDRULES = ac.MaxTrendRules;
            MAX_NUM_TRACKERS = ac.MaxTrackers;
            MAX_NUM_CONTROL_RULES = ac.MaxControlRules;
            MAX_NUM_DECODER_RULES = ac.MaxDecoderRules;
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the event handler for triggering the interface to handle a file changed event
        /// </summary>
        public EventHandler FileChangedHandler
        {
            get { return fileChangedHandler; }
            set
            {
                // Moves the subscription from the old handler to the new one on every tracked
                // source, this instance included. Assigning null detaches everything, and
                // assigning the same handler twice leaves a single subscription because it is
                // removed before it is added again. The field is updated only after the loop
                // because the loop needs the old value to unsubscribe.
                foreach (var source in fileChangedCollection)
                {
                    if (fileChangedHandler != null) source.FileChanged -= fileChangedHandler;
                    if (value != null) source.FileChanged += value;
                }
                fileChangedHandler = value;
            }
        }

        /// <summary>
        /// Gets the maximum number of constants supported
        /// </summary>
        public int MAX_NUM_CONSTANTS_OPS { get; }

        /// <summary>
        /// Gets the maximum number of thresholds supported
        /// </summary>
        public int MAX_NUM_THRESH_OPS { get; }

        /// <summary>
        /// Gets the maximum number of copy rules supported
        /// </summary>
        public int MAX_NUM_COPY_OPS { get; }

        /// <summary>
        /// Gets the maximum number of math/logic rules supported
        /// </summary>
        public int MAX_NUM_MATHLOGIC_OPS { get; }

        /// <summary>
        /// Gets the maximum number of trend rules supported
        /// </summary>
        public int MAX_NUM_TRENDRULES { get; }

        /// <summary>
        /// Gets the maximum number of tracker rules supported
        /// </summary>
        public int MAX_NUM_TRACKERS { get; }

        /// <summary>
        /// Gets the maximum number of control gate rules supported
        /// </summary>
        public int MAX_NUM_CONTROL_RULES { get; }

        /// <summary>
        /// Gets the maximum number of decoder rules supported
        /// </summary>
        public int MAX_NUM_DECODER_RULES { get; }

        /// <summary>
        /// Gets or sets the reference to the register file for any rule that uses it
        /// </summary>
        public RegisterFile RegFile
        {
            get { return registerFile; }
            internal set
            {
                registerFile = value;
                // Besides storing the reference, the setter pushes it into static RegFile members
                // on each rule type. All rules of every ActionRuleFile instance therefore share
                // whichever register file was assigned last.
                Calculate.RegFile = value;
                TrendRule.RegFile = value;
                Cascade.RegFile = value;
                Tracker.RegFile = value;
                Threshold.RegFile = value;
                ControlGate.RegFile = value;
                Decoder.RegFile = value;
            }
        }

        /// <summary>
        /// Gets the threshold collection
        /// </summary>
        public ObservableCollection<ThresholdPresenter> ThresholdRules { get; }

        /// <summary>
        /// Gets the copy rule collection
        /// </summary>
        public ObservableCollection<CascadePresenter> CopyRules { get; }

        /// <summary>
        /// Gets the math/logic rule collection
        /// </summary>
        public ObservableCollection<CalculatePresenter> MathLogicRules { get; }

        /// <summary>
        /// Gets the trend rule collection
        /// </summary>
        public ObservableCollection<TrendRulePresenter> TrendRules { get; }

        /// <summary>
        /// Gets the tracker collection
        /// </summary>
        public ObservableCollection<Tracker> TrackerRules { get;  }

        /// <summary>
        /// Gets the control gate rule collection
        /// </summary>
        public ObservableCollection<ControlGate> ControlRules { get; private set; }

        /// <summary>
        /// Gets the decoder rule collection
        /// </summary>
        public ObservableCollection<DecoderPresenter> DecoderRules { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Method for adding elements to a new 4.1.0+ schema
        /// </summary>
        /// <param name="xmlSchema">New 4.1.0+ schema</param>
        /// <returns><c>true</c> if successful <c>false</c> if there is an error</returns>
        public bool AddElementsToSchema(ConfigurationElm xmlSchema)
        {
            // Writes the sections in the order threshold, copy, math/logic, control gate, trend,
            // tracker, decoder and constants. Every path that completes returns true, so problems
            // surface only as exceptions. For example, Convert.ToUInt16 throws OverflowException
            // when a register number is negative or above 65535.
            AddToAppWatcherAction?.Report($"Add Threshold Rules");
            // Each section is rebuilt from scratch: an existing first section element is replaced
            // by an empty one, so rules the schema already held are discarded, not merged. Only
            // index 0 is touched, and any further section elements are left as they are.
            if (xmlSchema.Thresholds.Count == 0)
                xmlSchema.Thresholds.Add(new ConfigurationElm.ThresholdsElm());
            else
                xmlSchema.Thresholds[0] = new ConfigurationElm.ThresholdsElm();
            // Where is lazy, so Count() and the later foreach each re-run the InUse filter over
            // the live collection. When the count exceeds the limit, Take keeps the first rules in
            // collection order. With a limit of 4 and six rules in use, rules one to four are
            // saved and the report names 4.
            var thresholdCollection = ThresholdRules.Where(rule => rule.InUse);
            if (thresholdCollection.Count() > MAX_NUM_THRESH_OPS)
            {
                AddToAppWatcherAction?.Report($"\tToo many threshold rules.  Saving {MAX_NUM_THRESH_OPS} threshold rules.");
                thresholdCollection = thresholdCollection.Take(MAX_NUM_THRESH_OPS);
            }
            foreach (var rule in thresholdCollection)
            {
                // Attributes every threshold carries are set here. Optional attributes are filled
                // in below only when the rule's state calls for them, so absent ones stay unset in
                // the XML.
                ConfigurationElm.ThresholdsElm.RuleElm r = new ConfigurationElm.ThresholdsElm.RuleElm()
                {
                    Test = rule.Test,
                    Testreg = Convert.ToUInt16(rule.TestReg),
                    Hyst = rule.Hyst,
                    Ontime = rule.OnTimeSeconds,
                    Offtime = rule.OffTimeSeconds,
                    Name = rule.Name,
                    Email = rule.Email,
                    Erep = rule.Erep,
                    Logfile = rule.LogFile
                };
                // Only one of Condreg or Condval is written, chosen by TestCondition. Any other
                // condition state writes neither.
                switch (rule.TestCondition)
                {
                    case Threshold.CondState.Register:
                        r.Condreg = Convert.ToUInt16(rule.CondReg);
                        break;
                    case Threshold.CondState.Value:
                        r.Condval = rule.CondVal;
                        break;
                }
                // An on-time register of 0 is treated as unused, and the attribute is omitted.
                if (rule.OnTimeReg != 0)
                    r.Ontimereg = Convert.ToUInt16(rule.OnTimeReg);

                // True, false and copy targets are written only when the rule drives a result
                // register. A rule without one is saved with Resultreg 0, which
                // LoadElementsFromNewSchema reads back as UseResult false because it requires a
                // value above 0.
                if (rule.UseResult)
                {
                    r.Resultreg = Convert.ToUInt16(rule.ResultReg);
                    switch (rule.TrueState)
                    {
                        case Threshold.TFState.Register:
                            r.Truereg = Convert.ToUInt16(rule.TrueReg);
                            break;
                        case Threshold.TFState.Value:
                            r.Trueval = rule.TrueVal;
                            break;
                    }
                    // The false case is optional. With UseFalseCase false, no false attribute is
                    // written even when FalseState or the false values are set.
                    if (rule.UseFalseCase)
                    {
                        switch (rule.FalseState)
                        {
                            case Threshold.TFState.Register:
                                r.Falsereg = Convert.ToUInt16(rule.FalseReg);
                                break;
                            case Threshold.TFState.Value:
                                r.Falseval = rule.FalseVal;
                                break;
                        }
                    }
                    // Copy is written only when it holds non-whitespace text, so an empty or blank
                    // copy field leaves the attribute out.
                    if (!String.IsNullOrWhiteSpace(rule.Copy))
                    {
                        r.Copy = rule.Copy;
                    }
                }
                else
                {
                    r.Resultreg = 0;
                }
                xmlSchema.Thresholds[0].Rules.Add(r);
            }

            AddToAppWatcherAction?.Report($"Add Copy Rules");
            if (xmlSchema.Cascades.Count == 0)
                xmlSchema.Cascades.Add(new ConfigurationElm.CascadeElm());
            else
                xmlSchema.Cascades[0] = new ConfigurationElm.CascadeElm();
            // Copy rules are capped the same way as thresholds. Each saved rule always writes all
            // four fields: source, destination, last register and name.
            var cascadeCollection = CopyRules.Where(rule => rule.InUse);
            if (cascadeCollection.Count() > MAX_NUM_COPY_OPS)
            {
                AddToAppWatcherAction?.Report($"\tToo many copy rules.  Saving {MAX_NUM_COPY_OPS} copy rules.");
                cascadeCollection = cascadeCollection.Take(MAX_NUM_COPY_OPS);
            }
            foreach (var rule in cascadeCollection)
            {
                xmlSchema.Cascades[0].Rules.Add(new ConfigurationElm.CascadeElm.RuleElm()
                {
                    Destreg = Convert.ToUInt16(rule.DestReg),
                    Name = rule.Name,
                    Sourcereg = Convert.ToUInt16(rule.SourceReg),
                    Thru = Convert.ToUInt16(rule.LastReg)
                });
            }

            AddToAppWatcherAction?.Report($"Add Math/Logic rules");
            if (xmlSchema.Calculates.Count == 0)
                xmlSchema.Calculates.Add(new ConfigurationElm.CalculateElm());
            else
                xmlSchema.Calculates[0] = new ConfigurationElm.CalculateElm();
            var mathlogicCollection = MathLogicRules.Where(rule => rule.InUse);
            if (mathlogicCollection.Count() > MAX_NUM_MATHLOGIC_OPS)
            {
                AddToAppWatcherAction?.Report($"\tToo many math and logic rules.  Saving {MAX_NUM_MATHLOGIC_OPS} math and logic rules.");
                mathlogicCollection = mathlogicCollection.Take(MAX_NUM_MATHLOGIC_OPS);
            }
            foreach (var rule in mathlogicCollection)
            {
                ConfigurationElm.CalculateElm.RuleElm r = new ConfigurationElm.CalculateElm.RuleElm()
                {
                    Name = rule.Name,
                    Resultreg = Convert.ToUInt16(rule.ResultRegister),
                    First = Convert.ToUInt16(rule.FirstRegister),
                    Opcode = rule.OpCode
                };
                // Next and Thru never appear together in the output. A non-zero NextRegister wins
                // and Thru is omitted; otherwise ThroughRegister is written, even when it is 0.
                // For example, NextRegister 5 writes Next=5, and NextRegister 0 with
                // ThroughRegister 12 writes Thru=12. The loaders reverse this mapping into
                // RuleState And or Through.
                if (rule.NextRegister != 0)
                    r.Next = Convert.ToUInt16(rule.NextRegister);
                else
                    r.Thru = Convert.ToUInt16(rule.ThroughRegister);
                xmlSchema.Calculates[0].Rules.Add(r);
            }

            AddToAppWatcherAction?.Report($"Add Control Gate rules");
            // Control gates are filtered and capped before the section is touched, because whether
            // the section exists at all depends on the capped count.
            var controlCollection = ControlRules.Where(rule => rule.InUse);
            if (controlCollection.Count() > MAX_NUM_CONTROL_RULES)
            {
                AddToAppWatcherAction?.Report($"\tToo many control gate rules.  Saving {MAX_NUM_CONTROL_RULES} control gate rules.");
                controlCollection = controlCollection.Take(MAX_NUM_CONTROL_RULES);
            }
            // Unlike thresholds, copy, math/logic, trend rules and constants, the control gate
            // section is only written when at least one rule will be written. With zero rules,
            // a control section the schema already holds is removed.
            if (controlCollection.Count() > 0)
            {
                if (xmlSchema.Controls.Count == 0)
                    xmlSchema.Controls.Add(new ConfigurationElm.ControlElm());
                else
                    xmlSchema.Controls[0] = new ConfigurationElm.ControlElm();
                foreach (var ctl in controlCollection)
                {
                    // Gate fields are renamed for the schema: Clock, Enable, Input1 and Input2
                    // become Ctl1 to Ctl4, Q becomes Reg and QN becomes Reg2. Flag and Mode go
                    // through Convert.ToByte, so their numeric values must lie between 0 and 255
                    // or an OverflowException is thrown.
                    xmlSchema.Controls[0].Rules.Add(new ConfigurationElm.ControlElm.RuleElm()
                    {
                        Ctl1 = Convert.ToUInt16(ctl.Clock),
                        Ctl2 = Convert.ToUInt16(ctl.Enable),
                        Ctl3 = Convert.ToUInt16(ctl.Input1),
                        Ctl4 = Convert.ToUInt16(ctl.Input2),
                        Flags = Convert.ToByte(ctl.Flag),
                        Mode = Convert.ToByte(ctl.Mode),
                        Name = ctl.Name,
                        Reg = Convert.ToUInt16(ctl.Q),
                        Reg2 = Convert.ToUInt16(ctl.QN)
                    });
                }
            }
            else
                xmlSchema.Controls.Clear();

            // The trend section is always present after saving, even when it ends up with no
            // rules.
            AddToAppWatcherAction?.Report($"Add Trend Rules");
            if (xmlSchema.Trends.Count == 0)
                xmlSchema.Trends.Add(new ConfigurationElm.TrendElm());
            else
                xmlSchema.Trends[0] = new ConfigurationElm.TrendElm();
            var trendCollection = TrendRules.Where(rule => rule.InUse);
            if (trendCollection.Count() > MAX_NUM_TRENDRULES)
            {
                AddToAppWatcherAction?.Report($"\tToo many trend rules.  Saving {MAX_NUM_TRENDRULES} trend rules.");
                trendCollection = trendCollection.Take(MAX_NUM_TRENDRULES);
            }
            foreach (var rule in trendCollection)
            {
                ConfigurationElm.TrendElm.RuleElm r = new ConfigurationElm.TrendElm.RuleElm()
                {
                    Name = rule.Name,
                    Track = Convert.ToUInt16(rule.Track),
                    Period = rule.Period,
                    Slice = Convert.ToUInt16(rule.Slice),
                    Reset = Convert.ToByte(rule.Reset),
                };
                // Filter is omitted for NoFilter, and Filval, Max, Min, Avg and Switch_ are each
                // omitted when 0, so a zero register means unused. Name, Track, Period, Slice and
                // Reset are always written.
                if (rule.FilterEnum != TrendRule.Filter.NoFilter)
                    r.Filter = Convert.ToByte(rule.FilterEnum);     // this works because filter is an int
                if (rule.FilterReg != 0)
                    r.Filval = Convert.ToUInt16(rule.FilterReg);
                if (rule.Max != 0)
                    r.Max = Convert.ToUInt16(rule.Max);
                if (rule.Min != 0)
                    r.Min = Convert.ToUInt16(rule.Min);
                if (rule.Avg != 0)
                    r.Avg = Convert.ToUInt16(rule.Avg);
                if (rule.SwitchReg != 0)
                    r.Switch_ = Convert.ToUInt16(rule.SwitchReg);
                xmlSchema.Trends[0].Rules.Add(r);
            }

            AddToAppWatcherAction?.Report($"Add Tracker Rules");
            var trackerCollection = TrackerRules.Where(rule => rule.InUse);
            if (trackerCollection.Count() > MAX_NUM_TRACKERS)
            {
                AddToAppWatcherAction?.Report($"\tToo many tracker rules.  Saving {MAX_NUM_TRACKERS} tracker rules.");
                trackerCollection = trackerCollection.Take(MAX_NUM_TRACKERS);
            }
            // As with control gates, the tracker section is only written when at least one
            // tracker is written. Otherwise the schema's existing tracker section is removed.
            if (trackerCollection.Count() > 0)
            {
                if (xmlSchema.Trackers.Count == 0)
                    xmlSchema.Trackers.Add(new ConfigurationElm.TrackersElm());
                else
                    xmlSchema.Trackers[0] = new ConfigurationElm.TrackersElm();
                foreach (var trac in trackerCollection)
                {
                    // Tracker flags and mode are narrowed to single bytes. The loaders rebuild
                    // Flags bit by bit from the same byte.
                    xmlSchema.Trackers[0].Rules.Add(new ConfigurationElm.TrackersElm.RuleElm()
                    {
                        Name = trac.Name,
                        Flags = Convert.ToByte(trac.Flags),
                        Mode = Convert.ToByte(trac.Mode),
                        Res = Convert.ToUInt16(trac.ResultRegister),
                        Reg = Convert.ToUInt16(trac.TrackRegister)
                    });
                }
            }
            else
                xmlSchema.Trackers.Clear();

            AddToAppWatcherAction?.Report($"Add Decoder Rules");
            var decoderCollection = DecoderRules.Where(rule => rule.InUse);
            if (decoderCollection.Count() > MAX_NUM_DECODER_RULES)
            {
                AddToAppWatcherAction?.Report($"\tToo many decoder rules.  Saving {MAX_NUM_DECODER_RULES} decoder rules.");
                decoderCollection = decoderCollection.Take(MAX_NUM_DECODER_RULES);
            }
            // As with control gates, the decoder section is only written when at least one
            // decoder is written. Otherwise the schema's existing decoder section is removed.
            if (decoderCollection.Count() > 0)
            {
                if (xmlSchema.Decoders.Count == 0)
                    xmlSchema.Decoders.Add(new ConfigurationElm.DecodersElm());
                else
                    xmlSchema.Decoders[0] = new ConfigurationElm.DecodersElm();
                foreach (var decode in decoderCollection)
                {
                    // Unlike the other rule types, decoder Flags, Mode, Mask and Shift are passed
                    // through unconverted. Only the two register numbers go through
                    // Convert.ToUInt16.
                    xmlSchema.Decoders[0].Rules.Add(new ConfigurationElm.DecodersElm.RuleElm()
                    {
                        Name = decode.Name,
                        Flags = decode.Flags,
                        Mode = decode.Mode,
                        Reg = Convert.ToUInt16(decode.SourceRegister),
                        Res = Convert.ToUInt16(decode.DestinationRegister),
                        Mask = decode.Mask,
                        Shift = decode.Shift
                    });
                }
            }
            else
                xmlSchema.Decoders.Clear();

            // The constants section is always written, and rebuilt empty, even when no local
            // register is marked constant.
            AddToAppWatcherAction?.Report($"Add Constants");
            if (xmlSchema.Constants.Count == 0)
                xmlSchema.Constants.Add(new ConfigurationElm.ConstantElm());
            else
                xmlSchema.Constants[0] = new ConfigurationElm.ConstantElm();

            // Constants are not a rule collection. They are the local registers flagged IsConstant
            // in the register file, written as register ID and value. The cap keeps the first ones
            // in the order LocalRegSet.Values enumerates them.
            var constantCollection = registerFile.LocalRegSet.Values.Where(reg => reg.IsConstant);
            if (constantCollection.Count() > MAX_NUM_CONSTANTS_OPS)
            {
                AddToAppWatcherAction?.Report($"\tToo many constants.  Saving {MAX_NUM_CONSTANTS_OPS} constants");
                constantCollection = constantCollection.Take(MAX_NUM_CONSTANTS_OPS);
            }
            foreach (var co in constantCollection)
            {
                xmlSchema.Constants[0].Rules.Add(new ConfigurationElm.ConstantElm.RuleElm()
                {
                    Destreg = Convert.ToUInt16(co.ID),
                    Constant = co.ConstantValue
                });
            }


            return true;

        }

        /// <summary>
        /// Clears all the collections
        /// </summary>
        public void Clear()
        {
            // Each Clear raises a Reset notification even when the collection is already empty.
            // CollectionChanged handles each one by dropping the cleared rules from
            // fileChangedCollection and raising FileChanged, so one call to this method raises
            // FileChanged seven times.
            MathLogicRules.Clear();
            CopyRules.Clear();
            ThresholdRules.Clear();
            TrendRules.Clear();
            TrackerRules.Clear();
            ControlRules.Clear();
            DecoderRules.Clear();
        }

        /// <summary>
        /// Method to handle when a collection is changed, used for various methods, including:
        ///     Allocating event handlers
        ///     Deleting event handlers
        ///     Changing file
        /// </summary>
        /// <param name="sender">Collection which transmitted the event</param>
        /// <param name="e">Event arguments</param>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs for every change on any of the seven collections. The three blocks below are
            // independent, so a single Replace notification both subscribes the new item and
            // unsubscribes the old one before FileChanged is raised once at the end.
            if (e != null)
            {
                // Add and Replace carry NewItems. Each new item is tracked and, when a handler is
                // set, subscribed so its own FileChanged reaches the same handler. An item added
                // while no handler is set is subscribed later, when FileChangedHandler is assigned
                // and its setter walks fileChangedCollection.
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (var item in e.NewItems)
                    {
                        fileChangedCollection.Add(item as IFileChanged);
                        if ((item is IFileChanged) && (FileChangedHandler != null)) (item as IFileChanged).FileChanged += FileChangedHandler;
                    }
                }

                // A Replace event carries both new and old items, so the new ones are added above
                // and the old ones dropped and detached here. Move is excluded because the item
                // stays in the collection.
                if ((e.OldItems != null) && (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move) && (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add) && (e.OldItems.Count > 0))
                {
                    foreach (var item in e.OldItems)
                    {
                        // List.Remove returns false for an item that was not tracked, and that
                        // short-circuits the unsubscribe, so only tracked items are detached.
                        if ((item is IFileChanged) && fileChangedCollection.Remove(item as IFileChanged) && (FileChangedHandler != null)) (item as IFileChanged).FileChanged -= FileChangedHandler;
                    }
                }
                // A Reset from Clear() carries no OldItems, so the rules no longer in any
                // collection are dropped and detached here.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    // The live rules of all seven collections are gathered first. Every tracked
                    // source other than this instance that is not among them is removed and
                    // detached. ToList on the filter is needed because the loop removes from
                    // fileChangedCollection while walking it.
                    var rules = MathLogicRules.Concat<IFileChanged>(CopyRules).Concat(ThresholdRules).Concat(TrendRules).Concat(TrackerRules).Concat(ControlRules).Concat(DecoderRules).ToList();
                    foreach (var item in fileChangedCollection.Where(x => x != this && !rules.Contains(x)).ToList())
                    {
                        fileChangedCollection.Remove(item);
                        if (FileChangedHandler != null) item.FileChanged -= FileChangedHandler;
                    }
                }
                // FileChanged is raised with null event arguments after every notification, Move
                // included, with this instance as sender.
                OnFileChanged(null);
            }
        }

        /// <summary>
        /// Method to load elements from a new file
        /// </summary>
        /// <param name="xmlSchema">New schema</param>
        /// <param name="prog">Method for updating the AppWatcher application frame</param>
        /// <returns><c>true</c> if load was successful, <c>false</c> otherwise</returns>
        public bool LoadElementsFromNewSchema(ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            // A null schema is the only case that returns false. It is checked before Clear, so
            // the current rules survive a null argument.
            if (xmlSchema == null) return false;

            // Clear runs first, so the schema replaces every rule collection instead of adding to
            // it, and FileChanged fires for each cleared collection. The register file is not
            // reset here: only the registers named in the schema's constant section are set to
            // constants.
            Clear();
            // The progress sink is replaced even when prog is null, which also affects later calls
            // to AddElementsToSchema.
            AddToAppWatcherAction = prog;

            // Sections are parsed in the order trend, threshold, copy, control gate, tracker,
            // decoder, constants and math/logic, and only the first element of each section list
            // is read.
            if (xmlSchema.Trends.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing trend rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Trends[0].Rules)
                {
                    rulecounter++;
                    var tRule = new TrendRulePresenter();
                    // A missing Avg, Max or Min becomes 0, the same value AddElementsToSchema
                    // treats as unused. A Filter byte that is not a defined TrendRule.Filter value
                    // is ignored and leaves FilterEnum at its default.
                    if (rule.Avg.HasValue) tRule.Avg = Convert.ToInt32(rule.Avg); else tRule.Avg = 0;
                    if (rule.Filter.HasValue && Enum.IsDefined(typeof(TrendRule.Filter), Convert.ToInt32(rule.Filter)))
                        tRule.FilterEnum = (TrendRule.Filter)rule.Filter.Value;
                    if (rule.Filval.HasValue) tRule.FilterReg = Convert.ToInt32(rule.Filval);
                    // FilterRegAttributePresent follows whether the Filter attribute exists, not
                    // whether Filval does.
                    tRule.FilterRegAttributePresent = rule.Filter.HasValue;
                    if (rule.Max.HasValue) tRule.Max = Convert.ToInt32(rule.Max); else tRule.Max = 0;
                    if (rule.Min.HasValue) tRule.Min = Convert.ToInt32(rule.Min); else tRule.Min = 0;
                    if (rule.Period != null) tRule.Period = rule.Period;
                    if (rule.Reset.HasValue) tRule.Reset = Convert.ToInt32(rule.Reset);
                    if (rule.Slice.HasValue) tRule.Slice = Convert.ToInt32(rule.Slice);
                    if (rule.Switch_.HasValue) tRule.SwitchReg = Convert.ToInt32(rule.Switch_);
                    if (rule.Track.HasValue) tRule.Track = rule.Track.GetValueOrDefault();
                    if (rule.Name != null) tRule.Name = rule.Name;
                    // A rule is kept only if InUse reports true after all fields are set.
                    // Otherwise its register usage is cleared and it is reported by its 1-based
                    // position in the section, which rulecounter tracks across kept and rejected
                    // rules alike.
                    if (tRule.InUse)
                        TrendRules.Add(tRule);
                    else
                    {
                        tRule.ClearRegisterUsageLists();    // invalid rule not transfered to trend rule window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tTrend rule {rulecounter} is invalid");
                    }
                    // The limit is checked after each rule against the rules actually kept, so
                    // invalid rules do not count toward it. With a limit of 3 and five valid
                    // rules, the third Add makes the count 3 and the loop stops, leaving the last
                    // two unread.
                    if (TrendRules.Count() >= MAX_NUM_TRENDRULES)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many trend rules.  Reading {MAX_NUM_TRENDRULES} trend rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Thresholds.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing Thresholds");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Thresholds[0].Rules)
                {
                    rulecounter++;
                    // These flags record whether a true or false case was actually found for the
                    // result register. The copy check below depends on them.
                    bool trueStatePresent = false;
                    bool falseStatePresent = false;
                    var t = new ThresholdPresenter();
                    // Condval takes precedence when both condition attributes exist. A rule with
                    // neither, with no Testreg or with no Test throws, which aborts the whole
                    // load: the collections were already cleared and keep only the rules added
                    // before this one.
                    if (rule.Condval.HasValue)
                    {
                        t.CondVal = rule.Condval.GetValueOrDefault();
                        t.TestCondition = Threshold.CondState.Value;
                    }
                    else if (rule.Condreg.HasValue)
                    {
                        t.CondReg = Convert.ToInt32(rule.Condreg);
                        t.TestCondition = Threshold.CondState.Register;
                    }
                    else
                        throw new Exception("No comparison condition");

                    if (rule.Testreg.HasValue)
                        t.TestReg = Convert.ToInt32(rule.Testreg);
                    else
                        throw new Exception("No test register");

                    if (rule.Test != null)
                        t.Test = rule.Test;
                    else
                        throw new Exception("No test type specified");

                    if (rule.Erep.HasValue) t.Erep = rule.Erep.GetValueOrDefault();
                    if (rule.Email != null) t.Email = rule.Email;
                    if (rule.Hyst.HasValue) t.Hyst = rule.Hyst.GetValueOrDefault();
                    if (rule.Logfile != null) t.LogFile = rule.Logfile;
                    if (rule.Offtime.HasValue) t.OffTimeSeconds = rule.Offtime.GetValueOrDefault();
                    if (rule.Ontime.HasValue) t.OnTimeSeconds = rule.Ontime.GetValueOrDefault();
                    if (rule.Ontimereg.HasValue) t.OnTimeReg = Convert.ToInt32(rule.Ontimereg);
                    // A Resultreg of 0, or none at all, leaves UseResult at its default and
                    // ResultReg unset, and skips the true and false parsing. Only a positive
                    // register turns the result on.
                    if (rule.Resultreg.HasValue && Convert.ToInt32(rule.Resultreg) > 0)
                    {
                        t.ResultReg = Convert.ToInt32(rule.Resultreg);
                        t.UseResult = true;
                    }

                    if (t.UseResult)
                    {
                        // When both Trueval and Truereg are present, the register is applied last
                        // and TrueState ends as Register. Falseval and Falsereg follow the same
                        // order below.
                        if (rule.Trueval.HasValue)
                        {
                            t.TrueVal = rule.Trueval.GetValueOrDefault();
                            t.TrueState = Threshold.TFState.Value;
                            trueStatePresent = true;
                        }
                        if (rule.Truereg.HasValue)
                        {
                            t.TrueReg = rule.Truereg ?? 1;
                            t.TrueState = Threshold.TFState.Register;
                            trueStatePresent = true;
                        }
                        // A copy attribute counts as a true or false case only when the presenter
                        // already reports Copy for that state. If no true value, true register or
                        // Copy true state has been found by this point, the load throws.
                        if (rule.Copy != null)
                        {
                            t.Copy = rule.Copy;
                            if (t.TrueState == Threshold.TFState.Copy)
                            {
                                t.TrueState = Threshold.TFState.Copy;
                                trueStatePresent = true;
                            }
                            if (t.FalseState == Threshold.TFState.Copy)
                            {
                                t.FalseState = Threshold.TFState.Copy;
                                falseStatePresent = true;
                            }
                            if (!trueStatePresent)
                                throw new Exception("Result register is in use with no true case.");
                        }
                        // The false attributes are read after the copy block, so an explicit false
                        // value or register overrides a Copy false state.
                        if (rule.Falseval.HasValue)
                        {
                            t.FalseVal = rule.Falseval.GetValueOrDefault();
                            t.FalseState = Threshold.TFState.Value;
                            falseStatePresent = true;
                        }
                        if (rule.Falsereg.HasValue)
                        {
                            t.FalseReg = Convert.ToInt32(rule.Falsereg);
                            t.FalseState = Threshold.TFState.Register;
                            falseStatePresent = true;
                        }
                        // UseFalseCase is set to whether any false case was found, and
                        // UpdateFalseCase then runs once both fields are final.
                        if (t.UseResult)
                            t.UseFalseCase = falseStatePresent;
                        t.UpdateFalseCase();
                    }

                    if (rule.Name != null) t.Name = rule.Name;
                    // Register usage is populated before the InUse test, so a rejected threshold
                    // must have those lists cleared again in the else branch.
                    t.PopulateRegisterUsageLists();
                    if (t.InUse)
                        ThresholdRules.Add(t);
                    else
                    {
                        t.ClearRegisterUsageLists();        // invalid rule not transfered to threshold window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tThreshold rule {rulecounter} is invalid");
                    }
                    if (ThresholdRules.Count() >= MAX_NUM_THRESH_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many threshold rules.  Reading {MAX_NUM_THRESH_OPS} threshold rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Cascades.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing copy rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Cascades[0].Rules)
                {
                    rulecounter++;
                    var c = new CascadePresenter();
                    // Only the attributes that are present are copied. Missing registers keep the
                    // presenter's defaults, and InUse decides whether the rule is kept.
                    if (rule.Sourcereg.HasValue)
                        c.SourceReg = Convert.ToInt32(rule.Sourcereg);
                    if (rule.Destreg.HasValue)
                        c.DestReg = rule.Destreg.GetValueOrDefault();
                    if (rule.Thru.HasValue)
                        c.LastReg = rule.Thru.GetValueOrDefault();
                    if (rule.Name != null)
                        c.Name = rule.Name;
                    if (c.InUse)
                        CopyRules.Add(c);
                    else
                    {
                        c.ClearRegisterUsageLists();        // invalid rule not transfered to copy rule window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tCopy rule {rulecounter} is invalid");
                    }
                    if (CopyRules.Count() >= MAX_NUM_COPY_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many copy rules.  Reading {MAX_NUM_COPY_OPS} copy rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Controls.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing control gates");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Controls[0].Rules)
                {
                    rulecounter++;
                    var c = new ControlGate();
                    // Mode is taken only when it is a defined ControlGate.Gate value. Any other
                    // byte leaves the default mode, and the rule's fate still rests on InUse.
                    if ((rule.Mode != null) && Enum.IsDefined(typeof(ControlGate.Gate), Convert.ToInt32(rule.Mode)))
                        c.Mode = (ControlGate.Gate)rule.Mode;
                    if (rule.Ctl1.HasValue) c.Clock = rule.Ctl1.GetValueOrDefault();
                    if (rule.Ctl2.HasValue) c.Enable = rule.Ctl2.GetValueOrDefault();
                    if (rule.Ctl3.HasValue) c.Input1 = Convert.ToInt32(rule.Ctl3);
                    if (rule.Ctl4.HasValue) c.Input2 = Convert.ToInt32(rule.Ctl4);
                    if (rule.Reg.HasValue) c.Q = Convert.ToInt32(rule.Reg);
                    if (rule.Reg2.HasValue) c.QN = rule.Reg2.GetValueOrDefault();
                    // Flag is rebuilt member by member: each ControlGate.Modifiers value whose
                    // bits overlap the byte is OR-ed in. Bits that match no member are dropped,
                    // and a member whose value is 0 is never added because its AND with the byte
                    // is 0.
                    if (rule.Flags != null)
                    {
                        var vals = Enum.GetValues(typeof(ControlGate.Modifiers));
                        foreach (ControlGate.Modifiers v in vals)
                        {
                            if ((rule.Flags & Convert.ToByte(v)) > 0) c.Flag |= v;
                        }
                    }
                    if (rule.Name != null) c.Name = rule.Name;
                    if (c.InUse)
                        ControlRules.Add(c);
                    else
                    {
                        c.ClearRegisterUsageLists();        // invalid rule not transfered to control gate window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tControl gate {rulecounter} is invalid");
                    }
                    if (ControlRules.Count() >= MAX_NUM_CONTROL_RULES)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many control gates.  Reading {MAX_NUM_CONTROL_RULES} control gates.");
                        break;
                    }
                }
            }

            if (xmlSchema.Trackers.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing tracker rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Trackers[0].Rules)
                {
                    rulecounter++;
                    var t = new Tracker();
                    // Tracker flags are rebuilt the same way from Tracker.TrackerFlags members, so
                    // unknown bits are dropped.
                    if (rule.Flags != null)
                    {
                        var vals = Enum.GetValues(typeof(Tracker.TrackerFlags));
                        foreach (Tracker.TrackerFlags v in vals)
                        {
                            if ((rule.Flags & Convert.ToByte(v)) > 0) t.Flags |= v;
                        }
                    }
                    if (rule.Reg.HasValue)
                        t.TrackRegister = rule.Reg.GetValueOrDefault();
                    if (rule.Res.HasValue)
                        t.ResultRegister = rule.Res.GetValueOrDefault();
                    // An undefined counting mode byte is ignored and the tracker keeps its default
                    // Mode.
                    if ((rule.Mode != null) && Enum.IsDefined(typeof(Tracker.CountingMode), Convert.ToInt32(rule.Mode)))
                        t.Mode = (Tracker.CountingMode)rule.Mode;
                    if (rule.Name != null) t.Name = rule.Name;
                    if (t.InUse)
                        TrackerRules.Add(t);
                    else
                    {
                        t.ClearRegisterUsageLists();        // invalid rule not transfered to tracker window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tTracker rule {rulecounter} is invalid");
                    }
                    if (TrackerRules.Count() >= MAX_NUM_TRACKERS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many tracker rules.  Reading {MAX_NUM_TRACKERS} tracker rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Decoders.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing decoder rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Decoders[0].Rules)
                {
                    rulecounter++;
                    var d = new DecoderPresenter();
                    // Decoder fields are copied directly, with no range or enum checks. Only InUse
                    // decides whether the rule is kept.
                    if (rule.Flags.HasValue) d.Flags = rule.Flags.GetValueOrDefault();
                    if (rule.Reg.HasValue) d.SourceRegister = rule.Reg.GetValueOrDefault();
                    if (rule.Res.HasValue) d.DestinationRegister = rule.Res.GetValueOrDefault();
                    if (rule.Mode.HasValue) d.Mode = rule.Mode.GetValueOrDefault();
                    if (rule.Name != null) d.Name = rule.Name;
                    if (rule.Mask != null) d.Mask = rule.Mask;
                    if (rule.Shift.HasValue) d.Shift = rule.Shift.GetValueOrDefault();
                    if (d.InUse)
                        DecoderRules.Add(d);
                    else
                    {
                        d.ClearRegisterUsageLists();        // invalid rule not transfered to decoder window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tDecoder rule {rulecounter} is invalid");
                    }
                    if (DecoderRules.Count() >= MAX_NUM_DECODER_RULES)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many decoder rules.  Reading {MAX_NUM_DECODER_RULES} decoder rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Constants.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing constants");
                int constantCount = 0;
                foreach (var cons in xmlSchema.Constants[0].Rules)
                {
                    // A constant needs both Destreg and Constant. The target local register is
                    // switched to constant mode and given the value. Because this writes into the
                    // shared register file and not into a collection, the change stays even if a
                    // later section throws. An incomplete entry is reported by its 1-based
                    // position, which IndexOf finds.
                    if (cons.Destreg != null && cons.Constant != null)
                    {
                        constantCount++;
                        registerFile.LocalRegSet[Convert.ToInt32(cons.Destreg)].ConstOrCounter = LocalRegister.ConstantOrCounter.Constant;
                        registerFile.LocalRegSet[Convert.ToInt32(cons.Destreg)].ConstantValue = cons.Constant.GetValueOrDefault();
                    }
                    else AddToAppWatcherAction?.Report($"\tConstant rule {xmlSchema.Constants[0].Rules.IndexOf(cons) + 1} is invalid");
                    // Only valid constants are counted, but the check runs after every entry, so a
                    // run of invalid entries cannot push the count past the limit.
                    if (constantCount >= MAX_NUM_CONSTANTS_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many constants rules.  Reading {MAX_NUM_CONSTANTS_OPS} constants.");
                        break;
                    }
                }
            }

            if (xmlSchema.Calculates.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing math/logic rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Calculates[0].Rules)
                {
                    rulecounter++;
                    var m = new CalculatePresenter();
                    // Each math/logic presenter gets a fresh, empty input-register collection
                    // before its registers are set.
                    m.InputRegisterPresenters = new ObservableCollection<LocalRegisterPresenter>();
                    if (rule.First.HasValue) m.FirstRegister = Convert.ToInt32(rule.First);
                    if (rule.Resultreg.HasValue) m.ResultRegister = Convert.ToInt32(rule.Resultreg);
                    // Thru is read before Next, so when both are non-zero Next wins. For example,
                    // Thru 10 with Next 4 gives RuleState And and SecondRegister 4. When both are
                    // 0 or absent, RuleState and SecondRegister keep their defaults.
                    if (rule.Thru.HasValue && Convert.ToInt32(rule.Thru) != 0)
                    {
                        m.RuleState = Calculate.AndThrough.Through;
                        m.SecondRegister = Convert.ToInt32(rule.Thru);
                    }
                    if (rule.Next.HasValue && Convert.ToInt32(rule.Next) != 0)
                    {
                        m.RuleState = Calculate.AndThrough.And;
                        m.SecondRegister = Convert.ToInt32(rule.Next);
                    }
                    if (rule.Opcode != null) m.OpCode = rule.Opcode;
                    if (rule.Name != null) m.Name = rule.Name;
                    if (m.InUse)
                        MathLogicRules.Add(m);
                    else
                    {
                        m.ClearRegisterUsageLists();        // invalid rule not transfered to math/logic window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tMath/logic rule {rulecounter} is invalid");
                    }
                    if (MathLogicRules.Count() >= MAX_NUM_MATHLOGIC_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many math/logic rules.  Reading {MAX_NUM_MATHLOGIC_OPS} math/logic rules.");
                        break;
                    }
                }
            }

            // Returns true whenever parsing finishes. Invalid rules are reported and skipped, not
            // treated as a failure.
            return true;
        }

        /// <summary>
        /// Method to load elements from an old firmware schema
        /// </summary>
        /// <param name="xmlSchema">Old schema</param>
        /// <param name="prog">Method for updating the AppWatcher application frame</param>
        /// <returns><c>true</c> if load was successful, <c>false</c> otherwise</returns>
        public bool LoadElementsFromOldSchema(LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            // Works like LoadElementsFromNewSchema on the older schema types, but there is no
            // decoder section, so DecoderRules stays empty after Clear.
            if (xmlSchema == null) return false;

            Clear();
            AddToAppWatcherAction = prog;
            // Sections are parsed in the order trend, threshold, copy, control gate, tracker,
            // constants and math/logic.
            if (xmlSchema.Trends.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing trend rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Trends[0].Rules)
                {
                    rulecounter++;
                    var tRule = new TrendRulePresenter();
                    if (rule.Avg.HasValue) tRule.Avg = Convert.ToInt32(rule.Avg); else tRule.Avg = 0;
                    if (rule.Filter.HasValue && Enum.IsDefined(typeof(TrendRule.Filter), Convert.ToInt32(rule.Filter)))
                        tRule.FilterEnum = (TrendRule.Filter)rule.Filter.Value;
                    if (rule.Filval.HasValue) tRule.FilterReg = Convert.ToInt32(rule.Filval);
                    tRule.FilterRegAttributePresent = (rule.Filter.HasValue) ? true : false;
                    if (rule.Max.HasValue) tRule.Max = Convert.ToInt32(rule.Max); else tRule.Max = 0;
                    if (rule.Min.HasValue) tRule.Min = Convert.ToInt32(rule.Min); else tRule.Min = 0;
                    if (rule.Period != null) tRule.Period = rule.Period;
                    if (rule.Reset.HasValue) tRule.Reset = Convert.ToInt32(rule.Reset);
                    if (rule.Slice.HasValue) tRule.Slice = Convert.ToInt32(rule.Slice);
                    if (rule.Switch_.HasValue) tRule.SwitchReg = Convert.ToInt32(rule.Switch_);
                    if (rule.Track.HasValue) tRule.Track = rule.Track.GetValueOrDefault();
                    if (rule.Name != null) tRule.Name = rule.Name;
                    if (tRule.InUse)
                        TrendRules.Add(tRule);
                    else
                    {
                        tRule.ClearRegisterUsageLists();    // invalid rule not transfered to trend rule window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tTrend rule {rulecounter} is invalid");
                    }
                    if (TrendRules.Count() >= MAX_NUM_TRENDRULES)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many trend rules.  Reading {MAX_NUM_TRENDRULES} trend rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Thresholds.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing Thresholds");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Thresholds[0].Rules)
                {
                    rulecounter++;
                    var t = new ThresholdPresenter();
                    // The threshold rules match the new-schema loader: a missing condition, test
                    // register or test type throws and ends the load with earlier rules kept.
                    if (rule.Condval.HasValue)
                    {
                        t.CondVal = rule.Condval.GetValueOrDefault();
                        t.TestCondition = Threshold.CondState.Value;
                    }
                    else if (rule.Condreg.HasValue)
                    {
                        t.CondReg = Convert.ToInt32(rule.Condreg);
                        t.TestCondition = Threshold.CondState.Register;
                    }
                    else
                        throw new Exception("No comparison condition");

                    if (rule.Testreg.HasValue)
                        t.TestReg = Convert.ToInt32(rule.Testreg);
                    else
                        throw new Exception("No test register");

                    if (rule.Test != null)
                        t.Test = rule.Test;
                    else
                        throw new Exception("No test type specified");

                    if (rule.Erep.HasValue) t.Erep = rule.Erep.GetValueOrDefault();
                    if (rule.Email != null) t.Email = rule.Email;
                    if (rule.Hyst.HasValue) t.Hyst = rule.Hyst.GetValueOrDefault();
                    if (rule.Logfile != null) t.LogFile = rule.Logfile;
                    if (rule.Offtime.HasValue) t.OffTimeSeconds = rule.Offtime.GetValueOrDefault();
                    if (rule.Ontime.HasValue) t.OnTimeSeconds = rule.Ontime.GetValueOrDefault();
                    if (rule.Ontimereg.HasValue) t.OnTimeReg = Convert.ToInt32(rule.Ontimereg);
                    // Unlike the new-schema loader, ResultReg is assigned even when it is 0.
                    // UseResult is still true only for a positive register, so the true and false
                    // parsing below is skipped for 0.
                    if (rule.Resultreg.HasValue)
                    {
                        t.UseResult = (Convert.ToInt32(rule.Resultreg) > 0) ? true : false;
                        t.ResultReg = Convert.ToInt32(rule.Resultreg);
                    }

                    // Result register present
                    if (t.UseResult)
                    {
                        bool trueStatePresent = false;
                        bool falseStatePresent = false;
                        if (rule.Trueval.HasValue)
                        {
                            t.TrueVal = rule.Trueval.GetValueOrDefault();
                            t.TrueState = Threshold.TFState.Value;
                            trueStatePresent = true;
                        }
                        if (rule.Truereg.HasValue)
                        {
                            t.TrueReg = rule.Truereg ?? 1;
                            t.TrueState = Threshold.TFState.Register;
                            trueStatePresent = true;
                        }
                        // Copy handling matches the new-schema path: a copy without a true value,
                        // true register or Copy true state throws.
                        if (rule.Copy != null)
                        {
                            t.Copy = rule.Copy;
                            if (t.TrueState == Threshold.TFState.Copy)
                            {
                                t.TrueState = Threshold.TFState.Copy;
                                trueStatePresent = true;
                            }
                            if (t.FalseState == Threshold.TFState.Copy)
                            {
                                t.FalseState = Threshold.TFState.Copy;
                                falseStatePresent = true;
                            }
                            if (!trueStatePresent)
                                throw new Exception("Result register is in use with no true case.");
                        }
                        if (rule.Falseval.HasValue)
                        {
                            t.FalseVal = rule.Falseval.GetValueOrDefault();
                            t.FalseState = Threshold.TFState.Value;
                            falseStatePresent = true;
                        }
                        if (rule.Falsereg.HasValue)
                        {
                            t.FalseReg = Convert.ToInt32(rule.Falsereg);
                            t.FalseState = Threshold.TFState.Register;
                            falseStatePresent = true;
                        }
                        if (t.UseResult)
                            t.UseFalseCase = falseStatePresent;
                        t.UpdateFalseCase();
                    }

                    if (rule.Name != null) t.Name = rule.Name;
                    t.PopulateRegisterUsageLists();
                    if (t.InUse)
                        ThresholdRules.Add(t);
                    else
                    {
                        t.ClearRegisterUsageLists();        // invalid rule not transfered to threshold window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tThreshold rule {rulecounter} is invalid");
                    }
                    if (ThresholdRules.Count() >= MAX_NUM_THRESH_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many threshold rules.  Reading {MAX_NUM_THRESH_OPS} threshold rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Cascades.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing copy rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Cascades[0].Rules)
                {
                    rulecounter++;
                    var c = new CascadePresenter();
                    if (rule.Sourcereg.HasValue)
                        c.SourceReg = Convert.ToInt32(rule.Sourcereg);
                    if (rule.Destreg.HasValue)
                        c.DestReg = rule.Destreg.GetValueOrDefault();
                    if (rule.Thru.HasValue)
                        c.LastReg = rule.Thru.GetValueOrDefault();
                    if (rule.Name != null)
                        c.Name = rule.Name;
                    if (c.InUse)
                        CopyRules.Add(c);
                    else
                    {
                        c.ClearRegisterUsageLists();        // invalid rule not transfered to copy rule window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tCopy rule {rulecounter} is invalid");
                    }
                    if (CopyRules.Count() >= MAX_NUM_COPY_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many copy rules.  Reading {MAX_NUM_COPY_OPS} copy rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Controls.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing control gates");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Controls[0].Rules)
                {
                    rulecounter++;
                    var c = new ControlGate();
                    if ((rule.Mode != null) && Enum.IsDefined(typeof(ControlGate.Gate), Convert.ToInt32(rule.Mode)))
                        c.Mode = (ControlGate.Gate)rule.Mode;
                    if (rule.Ctl1.HasValue) c.Clock = rule.Ctl1.GetValueOrDefault();
                    if (rule.Ctl2.HasValue) c.Enable = rule.Ctl2.GetValueOrDefault();
                    if (rule.Ctl3.HasValue) c.Input1 = Convert.ToInt32(rule.Ctl3);
                    if (rule.Ctl4.HasValue) c.Input2 = Convert.ToInt32(rule.Ctl4);
                    if (rule.Reg.HasValue) c.Q = Convert.ToInt32(rule.Reg);
                    if (rule.Reg2.HasValue) c.QN = rule.Reg2.GetValueOrDefault();
                    // Gate flags are rebuilt from ControlGate.Modifiers members exactly as in the
                    // new-schema loader.
                    if (rule.Flags != null)
                    {
                        var vals = Enum.GetValues(typeof(ControlGate.Modifiers));
                        foreach (ControlGate.Modifiers v in vals)
                        {
                            if ((rule.Flags & Convert.ToByte(v)) > 0) c.Flag |= v;
                        }
                    }
                    if (rule.Name != null) c.Name = rule.Name;
                    if (c.InUse)
                        ControlRules.Add(c);
                    else
                    {
                        c.ClearRegisterUsageLists();        // invalid rule not transfered to control gate window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tControl gate {rulecounter} is invalid");
                    }
                    if (ControlRules.Count() >= MAX_NUM_CONTROL_RULES)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many control gates.  Reading {MAX_NUM_CONTROL_RULES} control gates.");
                        break;
                    }
                }
            }

            if (xmlSchema.Trackers.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing tracker rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Trackers[0].Rules)
                {
                    rulecounter++;
                    var t = new Tracker();
                    if (rule.Flags != null)
                    {
                        var vals = Enum.GetValues(typeof(Tracker.TrackerFlags));
                        foreach (Tracker.TrackerFlags v in vals)
                        {
                            if ((rule.Flags & Convert.ToByte(v)) > 0) t.Flags |= v;
                        }
                    }
                    if (rule.Reg.HasValue)
                        t.TrackRegister = rule.Reg.GetValueOrDefault();
                    if (rule.Res.HasValue)
                        t.ResultRegister = rule.Res.GetValueOrDefault();
                    if ((rule.Mode != null) && Enum.IsDefined(typeof(Tracker.CountingMode), Convert.ToInt32(rule.Mode)))
                        t.Mode = (Tracker.CountingMode)rule.Mode;
                    if (rule.Name != null) t.Name = rule.Name;
                    if (t.InUse)
                        TrackerRules.Add(t);
                    else
                    {
                        t.ClearRegisterUsageLists();        // invalid rule not transfered to tracker window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tTracker rule {rulecounter} is invalid");
                    }
                    if (TrackerRules.Count() >= MAX_NUM_TRACKERS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many tracker rules.  Reading {MAX_NUM_TRACKERS} tracker rules.");
                        break;
                    }
                }
            }

            if (xmlSchema.Constants.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing constants");
                int constantCount = 0;
                foreach (var cons in xmlSchema.Constants[0].Rules)
                {
                    // Constants go straight into the shared register file here too, so RegFile
                    // must already be assigned or this line throws.
                    if (cons.Destreg != null && cons.Constant != null)
                    {
                        constantCount++;
                        registerFile.LocalRegSet[Convert.ToInt32(cons.Destreg)].ConstOrCounter = LocalRegister.ConstantOrCounter.Constant;
                        registerFile.LocalRegSet[Convert.ToInt32(cons.Destreg)].ConstantValue = cons.Constant.GetValueOrDefault();
                    }
                    else AddToAppWatcherAction?.Report($"\tConstant rule {xmlSchema.Constants[0].Rules.IndexOf(cons) + 1} is invalid");
                    if (constantCount >= MAX_NUM_CONSTANTS_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many constants rules.  Reading {MAX_NUM_CONSTANTS_OPS} constants.");
                        break;
                    }
                }
            }

            if (xmlSchema.Calculates.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing math/logic rules");
                int rulecounter = 0;
                foreach (var rule in xmlSchema.Calculates[0].Rules)
                {
                    rulecounter++;
                    var m = new CalculatePresenter();
                    m.InputRegisterPresenters = new ObservableCollection<LocalRegisterPresenter>();
                    if (rule.First.HasValue) m.FirstRegister = Convert.ToInt32(rule.First);
                    if (rule.Resultreg.HasValue) m.ResultRegister = Convert.ToInt32(rule.Resultreg);
                    // Next overrides Thru when both are non-zero, as in the new-schema loader.
                    if (rule.Thru.HasValue && Convert.ToInt32(rule.Thru) != 0)
                    {
                        m.RuleState = Calculate.AndThrough.Through;
                        m.SecondRegister = Convert.ToInt32(rule.Thru);
                    }
                    if (rule.Next.HasValue && Convert.ToInt32(rule.Next) != 0)
                    {
                        m.RuleState = Calculate.AndThrough.And;
                        m.SecondRegister = Convert.ToInt32(rule.Next);
                    }
                    if (rule.Opcode != null) m.OpCode = rule.Opcode;
                    if (rule.Name != null) m.Name = rule.Name;
                    if (m.InUse)
                        MathLogicRules.Add(m);
                    else
                    {
                        m.ClearRegisterUsageLists();        // invalid rule not transfered to math/logic window, so we need to clear out the rules, otherwise the user can't refresh
                        AddToAppWatcherAction?.Report($"\tMath/logic rule {rulecounter} is invalid");
                    }
                    if (MathLogicRules.Count() >= MAX_NUM_MATHLOGIC_OPS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many math/logic rules.  Reading {MAX_NUM_MATHLOGIC_OPS} math/logic rules.");
                        break;
                    }
                }
            }

            return true;
        }
        #endregion

        #region IFileChanged Methods

        /// <summary>
        /// Event for when the file changes
        /// </summary>
        public event EventHandler FileChanged;

        /// <summary>
        /// Method for calling the event handler
        /// </summary>
        /// <param name="e">Event Handler</param>
        public void OnFileChanged(EventArgs e)
        {
            // Raised with this instance as sender. Because fileChangedCollection contains this
            // instance, FileChangedHandler is subscribed here too, so collection changes reach the
            // handler through this call.
            FileChanged?.Invoke(this, e);
        }
        #endregion

        #region IMinFirmwareVersion Methods

        /// <summary>
        /// Determines the minimum firmware version based on the rules defined in this configuration
        /// </summary>
        public Version MinFirmwareVersion
        {
            get
            {
                // 1.0.0 is the baseline, and only rules that require more than it take part in the
                // result.
                Version tversion = new Version("1.0.0");
                // The collections are joined as IMinFirmwareVersion in the order math/logic, copy,
                // threshold, trend, tracker, control gate, decoder. The query stays lazy and is
                // re-evaluated by each ToList below.
                var query = from x in MathLogicRules.Concat<IMinFirmwareVersion>(CopyRules)
                                                    .Concat(ThresholdRules)
                                                    .Concat(TrendRules)
                                                    .Concat(TrackerRules)
                                                    .Concat(ControlRules)
                                                    .Concat(DecoderRules)
                                                    .Where (x => x.MinFirmwareVersion > tversion) select x;

                // With no rule above the baseline, including when every collection is empty, the
                // baseline 1.0.0 is returned.
                if (query.ToList().Count == 0)
                {
                    return tversion;
                }
                else
                {
                    var sortedList = query.ToList();
                    // Sorting is descending because the comparison is swapped, so the first entry
                    // is the highest. For rules needing 1.0.0, 2.1.0 and 3.0.0, the filter keeps
                    // 2.1.0 and 3.0.0, and 3.0.0 is returned.
                    sortedList.Sort(delegate (IMinFirmwareVersion x, IMinFirmwareVersion y) { return y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion); });
                    return sortedList.FirstOrDefault().MinFirmwareVersion;
                }
            }
        }

        /// <summary>
        /// Determines that source of the highest minimum firmware version
        /// </summary>
        public FirmwareNotification.Reason SourceOfConcern
        {
            get
            {
                Version tversion = new Version("1.0.0");
                var setofCollections = MathLogicRules.Concat<IMinFirmwareVersion>(CopyRules)
                                                    .Concat(ThresholdRules)
                                                    .Concat(TrendRules)
                                                    .Concat(TrackerRules)
                                                    .Concat(ControlRules)
                                                    .Concat(DecoderRules);
                var sortedQuery = from x in setofCollections where x.MinFirmwareVersion > tversion select x;
                if (sortedQuery.ToList().Count == 0)
                {
                    // When no rule needs more than 1.0.0, the reason comes from the first rule in
                    // join order, which is a math/logic rule if any exist. With no rules at all it
                    // is Reason.Element.
                    if (setofCollections.ToList().Count == 0) return FirmwareNotification.Reason.Element;
                    return setofCollections.FirstOrDefault().SourceOfConcern;
                }
                else
                {
                    var sortedList = sortedQuery.ToList();
                    // Among rules above the baseline, the one with the highest requirement
                    // supplies the reason. Ties are resolved by List.Sort, which is not stable, so
                    // any of the tied rules may be chosen.
                    sortedList.Sort(delegate (IMinFirmwareVersion x, IMinFirmwareVersion y) { return y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion); });
                    return sortedList.FirstOrDefault().SourceOfConcern;
                }
            }
        }

        /// <summary>
        /// Determines the verbiage from the minimum firmware version determination
        /// </summary>
        public List<string> Verbiage
        {
            get
            {
                Version tversion = new Version("1.0.0");
                var str = new List<string>();
                var setofCollections = MathLogicRules.Concat<IMinFirmwareVersion>(CopyRules)
                                                    .Concat(ThresholdRules)
                                                    .Concat(TrendRules)
                                                    .Concat(TrackerRules)
                                                    .Concat(ControlRules)
                                                    .Concat(DecoderRules);
                var sortedQuery = from x in setofCollections where x.MinFirmwareVersion > tversion select x;
                if (sortedQuery.ToList().Count == 0)
                {
                    // With no rules at all, a single line naming the baseline is returned. When
                    // rules exist but none exceeds it, the first rule's Verbiage is used.
                    if (setofCollections.ToList().Count == 0) str.Add($"All elements supported since {tversion}");
                    else str = setofCollections.FirstOrDefault().Verbiage;
                }
                else
                {
                    var sortedList = sortedQuery.ToList();
                    sortedList.Sort(delegate (IMinFirmwareVersion x, IMinFirmwareVersion y) { return y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion); });
                    // Otherwise the rule with the highest requirement supplies the text, picked by
                    // the same descending sort as MinFirmwareVersion.
                    str = sortedList.FirstOrDefault().Verbiage;
                }
                return str;
            }
        }

        /// <summary>
        /// Gets and sets the FW Part Number compatible list of this entity
        /// </summary>
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                var compatibility = new List<FirmwareNotification.IXNORIAPrefix>();
                List<FirmwareNotification.IXNORIAPrefix> allPrefixes = new List<FirmwareNotification.IXNORIAPrefix>();
                // Every IXNORIAPrefix value counts as compatible unless some rule narrows the
                // list.
                var values = Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)) as FirmwareNotification.IXNORIAPrefix[];
                allPrefixes.AddRange(values);
                // Only rules whose compatibility list is shorter than the full prefix set are
                // considered, and their lists are projected out.
                var setofCollections = MathLogicRules.Concat<IMinFirmwareVersion>(CopyRules)
                                                    .Concat(ThresholdRules)
                                                    .Concat(TrendRules)
                                                    .Concat(TrackerRules)
                                                    .Concat(ControlRules)
                                                    .Concat(DecoderRules)
                                                    .Where(x => x.FWPartNumberCompatibility.Count < allPrefixes.Count).Select(x => x.FWPartNumberCompatibility);
                compatibility = allPrefixes;
                if (setofCollections != null && setofCollections.ToList().Count > 0)
                {
                    // The shortest list wins outright; the lists are not intersected. If the enum
                    // had six members and rules listed six, four and two prefixes, the rule with
                    // two supplies the result. OrderBy is stable, so among equally short lists the
                    // one from the earliest collection in join order is returned.
                    var ordering = setofCollections.ToList().OrderBy(coll => coll.Count);
                    if (ordering != null && ordering.ToList().Count > 0)
                    {
                        compatibility = ordering.First();
                    }
                }
                return compatibility;
            }
        }
        #endregion
    }
}
