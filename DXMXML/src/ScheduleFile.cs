#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

using LiquidSchema30 = LiquidXmlObjects.NGGatewayConfigSchema.Ns;
// IXNORIA Schemas
using LiquidSchema30_R2 = LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns;

#endregion

namespace DXMXML
{
    /// <summary>
    /// Implements both the firmware-requirement interface and the change-notification interface, so
    /// it can be both a source of version limits and a node in a change-handler tree.
    /// </summary>
    public class ScheduleFile : IMinFirmwareVersion, IFileChanged
    {
        #region Constructors

        /// <summary>
        /// Child element names used both when building XElements and when reading them back in
        /// ExtractAndLoadXMLElements; a rename here changes both directions together.
        /// </summary>
        protected static class ScheduleElements
        {
            public static string HolidayElement => "sched_holidays";
            public static string OneTimeEventElement => "sched_commands";
            public static string WeeklyEventElement => "sched_events";
            public static string SchedulerControl => "sched_ctrl";
        }

        /// <summary>
        /// Cap on weekly events, fixed for the life of the object by the constructor and enforced
        /// on every load and save path.
        /// </summary>
        private readonly int _MAX_NUM_WEEKLY;
        /// <summary>
        /// Cap on one-time events, fixed by the constructor like the weekly cap.
        /// </summary>
        private readonly int _MAX_NUM_ONETIME;

        /// <summary>
        /// Progress sink for parse and save messages; every call goes through ?. so a null sink
        /// just silences reports. Each load method overwrites it with its own argument, so a later
        /// load called without one silences reporting for later saves as well.
        /// </summary>
        private IProgress<string> AddToAppWatcherAction;

        /// <summary>
        /// Order matters: the collections must exist before the static holiday link and the event
        /// subscriptions, and the SchedulerControl and this object are seeded into
        /// fileChangedCollection so FileChangedHandler reaches them even before any item is added.
        /// </summary>
        public ScheduleFile(int numWeekly, int numOnetime, IProgress<string> updateAction = null)
        {
            this.Holidays = new ObservableCollection<Holiday>();
            // WeeklyEventPresenter.Holidays is static, so every weekly event in the process sees
            // the holiday list of whichever ScheduleFile was built last.
            WeeklyEventPresenter.Holidays = this.Holidays;
            this.OneTimeEvents = new ObservableCollection<OneTimeEventPresenter>();
            this.WeeklyEvents = new ObservableCollection<WeeklyEventPresenter>();
            AddToAppWatcherAction = updateAction;
            _MAX_NUM_ONETIME = numOnetime;
            _MAX_NUM_WEEKLY = numWeekly;
            this.SchedulerControl = new ScheduleControl();
            // Starts with exactly two members, the control block and this object itself; item
            // entries are added and removed later by CollectionChanged.
            this.fileChangedCollection = new List<IFileChanged>();
            fileChangedCollection.Add(this.SchedulerControl);
            fileChangedCollection.Add(this);

            // Subscribed after creation, so every later Add or Clear done by the loaders passes
            // through CollectionChanged and raises FileChanged once per item.
            this.OneTimeEvents.CollectionChanged += CollectionChanged;
            this.WeeklyEvents.CollectionChanged += CollectionChanged;
            this.Holidays.CollectionChanged += CollectionChanged;
            // This is the only assignment of IsChanged in the class; the setter is private.
            this.IsChanged = FileStatus.Unchanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed at 20 for every instance, unlike the other two caps; the holiday loaders also
        /// treat it as the top of the valid Index range 1..20.
        /// </summary>
        public static int MAX_NUM_HOLIDAYS => 20;

        /// <summary>
        /// Exposes the cap given to the constructor.
        /// </summary>
        public int MAX_NUM_ONETIME => _MAX_NUM_ONETIME;

        /// <summary>
        /// Exposes the cap given to the constructor.
        /// </summary>
        public int MAX_NUM_WEEKLY => _MAX_NUM_WEEKLY;

        // Returns an XElement
        private XElement XElementHolidays
        {
            // Builds a sched_holidays element from in-use holidays in collection order, not Index
            // order. The Where query is deferred, so Count and Take each re-enumerate it; with 25
            // in-use holidays the warning is reported and the first 20 met in the collection are
            // written.
            get
            {
                AddToAppWatcherAction?.Report("Add holidays");
                var inuseHols = Holidays.Where(x => x.InUse);
                if (inuseHols.Count() > MAX_NUM_HOLIDAYS)
                {
                    AddToAppWatcherAction?.Report($"\tToo many holidays.  Only saving {MAX_NUM_HOLIDAYS} holidays");
                }

                var holidays = inuseHols.Take(MAX_NUM_HOLIDAYS);
                XElement element = new XElement(ScheduleElements.HolidayElement);
                foreach (var hday in holidays)
                {
                    element.Add(hday.XElementHoliday);
                }
                return element;
            }

            // Does not clear Holidays first; ExtractAndLoadXMLElements empties the collections
            // before calling it. A child is kept only if it is in use, its Index is unused so far
            // and lies in 1..20; for indexes 3, 3, 0, 21 only the first 3 survives and three
            // warnings are reported with counters 2, 3 and 4.
            set
            {
                AddToAppWatcherAction?.Report("Parsing holidays");
                var indexes = new List<int>();
                var currentRule = new List<Holiday>();
                int cntr = 0;
                // cntr counts every child element, valid or not, so reported numbers are 1-based
                // positions in the source XML.
                foreach (XElement hday in value.Elements())
                {
                    ++cntr;
                    Holiday newRule = new Holiday(hday);
                    if (newRule.InUse && !indexes.Contains(newRule.Index) && newRule.Index <= MAX_NUM_HOLIDAYS && newRule.Index >= 1)
                    {
                        // Ok to add
                        indexes.Add(newRule.Index);
                        currentRule.Add(newRule);

                    }
                    else
                    {
                        // Skip this rule
                        AddToAppWatcherAction?.Report($"\tHoliday {cntr} is invalid. ");
                    }



                }
                // Sort the list by index
                currentRule.Sort(new HolidayComparer());
                // Take the maximum number from the list
                if (currentRule.Count > MAX_NUM_HOLIDAYS)
                {
                    AddToAppWatcherAction?.Report($"\tToo many holidays.  Taking the first  {MAX_NUM_HOLIDAYS}");
                }
                var takenRules = currentRule.Take(MAX_NUM_HOLIDAYS);

                // Set the members
                foreach (var item in takenRules)
                {
                    // Each Add raises CollectionChanged, which attaches the current
                    // FileChangedHandler and raises FileChanged once per holiday.
                    this.Holidays.Add(item);
                }
            }
        }

        // Returns an XElement
        private XElement XElementOneTimeEvents
        {
            // Same shape as the holiday getter: in-use events in collection order, truncated to
            // MAX_NUM_ONETIME, each serialised by the presenter itself.
            get
            {
                AddToAppWatcherAction?.Report("Add one time events");
                var inuseOTE = OneTimeEvents.Where(x => x.InUse);
                if (inuseOTE.Count() > MAX_NUM_ONETIME)
                {
                    AddToAppWatcherAction?.Report($"\tToo many one time events.  Saving {MAX_NUM_ONETIME} one time events");
                }
                var OTERules = inuseOTE.Take(MAX_NUM_ONETIME);
                XElement element = new XElement(ScheduleElements.OneTimeEventElement);
                foreach (var ote in OTERules)
                {
                    element.Add(ote.XElementOneTimeEventPresenter);
                }
                return element;
            }

            // Rejected events get ClearRegisterUsageLists called before they are dropped. The cap
            // check runs after every element, valid or not, and stops reading once the collection
            // reaches the cap; with a cap of 2 and children valid, invalid, valid, valid, the loop
            // breaks after the third child and the fourth is never constructed.
            set
            {
                AddToAppWatcherAction?.Report("Parsing onetime events");
                int cntr = 0;
                foreach (XElement eventElement in value.Elements())
                {
                    ++cntr;
                    OneTimeEventPresenter newOTE = new OneTimeEventPresenter(eventElement);
                    if (newOTE.InUse)
                    {
                        this.OneTimeEvents.Add(newOTE);
                    }
                    else
                    {
                        newOTE.ClearRegisterUsageLists();
                        AddToAppWatcherAction?.Report($"\tOne time events {cntr} is invalid. ");

                    }
                    // Counts the whole collection, so any event already present before the setter
                    // ran would count toward the cap; callers clear it first.
                    if (OneTimeEvents.Count() >= MAX_NUM_ONETIME)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many one time events.  Taking the first {MAX_NUM_ONETIME}");
                        break;
                    }
                }
            }
        }

        // Returns an XElement
        private XElement XElementWeeklyEvents
        {
            // Mirrors the one-time getter for weekly events, truncated to MAX_NUM_WEEKLY.
            get
            {
                AddToAppWatcherAction?.Report("Add weekly events");
                var inuseevent = WeeklyEvents.Where(x => x.InUse);

                if(inuseevent.Count() > MAX_NUM_WEEKLY)
                {
                    AddToAppWatcherAction?.Report($"\tToo many weekly events.  Saving {MAX_NUM_WEEKLY} weekly events");
                }
                var eventRules = inuseevent.Take(MAX_NUM_WEEKLY);
                XElement element = new XElement(ScheduleElements.WeeklyEventElement);
                foreach (var eventRule in eventRules)
                {
                    element.Add(eventRule.XElementWeeklyEventPresenter);
                }
                return element;
            }

            // Same rules as the one-time setter: no clearing here, rejected events have their
            // register usage lists cleared, and reading stops as soon as the collection reaches
            // MAX_NUM_WEEKLY.
            set
            {
                AddToAppWatcherAction?.Report("Parsing weekly events");
                int cntr = 0;
                foreach (XElement eventElement in value.Elements())
                {
                    ++cntr;
                    WeeklyEventPresenter newWE = new WeeklyEventPresenter(eventElement);
                    if (newWE.InUse)
                    {
                        this.WeeklyEvents.Add(newWE);
                    }
                    else
                    {
                        newWE.ClearRegisterUsageLists();
                        AddToAppWatcherAction?.Report($"\tWeekly event {cntr} is invalid. ");
                    }
                    if (WeeklyEvents.Count() >= MAX_NUM_WEEKLY)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many weekly events.  Taking the first {MAX_NUM_WEEKLY}");
                        break;
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the schedule into a LiquidSchema30 configuration. Only index 0 of each section
        /// list is used: it is added when the list is empty and otherwise replaced by a new object,
        /// so earlier content at index 0 is discarded while any later entries are left alone.
        /// Always returns true; a Convert.ToUInt16 on a Reg value outside 0..65535 throws instead.
        /// </summary>
        public bool AddElementsToSchema(LiquidSchema30.ConfigurationElm xmlSchema)
        {
            #region HOLIDAYS

            if (xmlSchema.Sched_Holidays.Count == 0)
            {
                // Add one
                xmlSchema.Sched_Holidays.Add(new LiquidSchema30.ConfigurationElm.Sched_HolidaysElm());
            }
            else
            {
                // Replace it with a fresh child
                xmlSchema.Sched_Holidays[0] = new LiquidSchema30.ConfigurationElm.Sched_HolidaysElm();
            }
            AddToAppWatcherAction?.Report("Add holidays");

            // Deferred query; it is narrowed with Take only when over the cap, which gives the
            // same first-20-in-collection-order result as the XElement getter.
            var inuseHols = Holidays.Where(x => x.InUse);
            if (inuseHols.Count() > MAX_NUM_HOLIDAYS)
            {
                AddToAppWatcherAction?.Report($"\tToo many holidays.  Only saving {MAX_NUM_HOLIDAYS} holidays");
                inuseHols = inuseHols.Take(MAX_NUM_HOLIDAYS);
            }

            foreach (var holday in inuseHols)
            {
                // Each in-use holiday maps field by field onto a DayElm, keeping its own Index
                // rather than renumbering by position.
                xmlSchema.Sched_Holidays[0].Days.Add(new LiquidSchema30.ConfigurationElm.Sched_HolidaysElm.DayElm()
                {
                    End = holday.End,
                    Endday = holday.EndDay,
                    Index = holday.Index,
                    Name = holday.Name,
                    Start = holday.Start,
                    Startday = holday.StartDay

                });
            }

            #endregion
            #region ONE TIME EVENTS

            // Same fresh-child replacement as for holidays, applied to the single one-time command
            // section.
            if (xmlSchema.Sched_Commands.Count == 0)
            {
                // Add one
                xmlSchema.Sched_Commands.Add(new LiquidSchema30.ConfigurationElm.Sched_CommandsElm());
            }
            else
            {
                // Replace it with a fresh child
                xmlSchema.Sched_Commands[0] = new LiquidSchema30.ConfigurationElm.Sched_CommandsElm();
            }

            AddToAppWatcherAction?.Report("Add one time events");

            // In-use one-time events only, capped at MAX_NUM_ONETIME in collection order.
            var inuseOTE = OneTimeEvents.Where(x => x.InUse);
            if (inuseOTE.Count() > MAX_NUM_ONETIME)
            {
                AddToAppWatcherAction?.Report($"\tToo many one time events.  Saving {MAX_NUM_ONETIME} one time events");
                inuseOTE = inuseOTE.Take(MAX_NUM_ONETIME);
            }
            foreach (var ote in inuseOTE)
            {
                // The presenter's StartDate and EndDate go to the schema's Startday and Endday;
                // Reg is narrowed to 16 bits here, which throws OverflowException for a value
                // outside 0..65535.
                xmlSchema.Sched_Commands[0].Cmds.Add(new LiquidSchema30.ConfigurationElm.Sched_CommandsElm.CmdElm()
                {
                    End = ote.End,
                    Endday = ote.EndDate,
                    Event_Name = ote.Name,
                    Reg = Convert.ToUInt16(ote.Reg),
                    Start = ote.Start,
                    Startday = ote.StartDate,
                    On = ote.On,
                    Off = ote.Off


                });
            }

            #endregion
            #region WEEKLY EVENTS

            // Same fresh-child replacement, applied to the weekly event section.
            if (xmlSchema.Sched_Events.Count == 0)
            {
                // Add one
                xmlSchema.Sched_Events.Add(new LiquidSchema30.ConfigurationElm.Sched_EventsElm());
            }
            else
            {
                // Replace it with a fresh child
                xmlSchema.Sched_Events[0] = new LiquidSchema30.ConfigurationElm.Sched_EventsElm();
            }

            AddToAppWatcherAction?.Report("Add weekly events");

            // In-use weekly events only, capped at MAX_NUM_WEEKLY in collection order.
            var inuseevent = WeeklyEvents.Where(x => x.InUse);
            if (inuseevent.Count() > MAX_NUM_WEEKLY)
            {
                AddToAppWatcherAction?.Report($"\tToo many weekly events.  Saving {MAX_NUM_WEEKLY} weekly events");
                inuseevent = inuseevent.Take(MAX_NUM_WEEKLY);
            }


            foreach (var eventRule in inuseevent)
            {
                // Exclude and Days are copied through unchanged; Reg is narrowed the same way as
                // for one-time events.
                xmlSchema.Sched_Events[0].Events.Add(new LiquidSchema30.ConfigurationElm.Sched_EventsElm.Event_Elm()
                {
                    End = eventRule.End,
                    Name = eventRule.Name,
                    Reg = Convert.ToUInt16(eventRule.Reg),
                    Start = eventRule.Start,
                    On = eventRule.On,
                    Exclude = eventRule.Exclude,
                    Days = eventRule.Days,
                    Off = eventRule.Off
                });
            }
            #endregion

            #region Control
            // The control section is written only when a load found one or the control block
            // reports InUse; otherwise Sched_Ctrls is not touched, so any control section already
            // in the target stays as it was.
            if (this.EmitSchedulerControl)
            {
				// Alocate if needed
				if (xmlSchema.Sched_Ctrls.Count == 0)
				{
					// Same add-or-replace rule as the other sections, using index 0 only.
					xmlSchema.Sched_Ctrls.Add(new LiquidSchema30.ConfigurationElm.Sched_CtrlElm());
				}
				else
				{
					xmlSchema.Sched_Ctrls[0] = new LiquidSchema30.ConfigurationElm.Sched_CtrlElm();
				}
				// Convert.ToByte on a bool yields 1 for true and 0 for false, so Flags carries
				// only the enabled state.
				xmlSchema.Sched_Ctrls[0].Ctrl = new LiquidSchema30.ConfigurationElm.Sched_CtrlElm.CtrlElm()
                {
                    Flags = Convert.ToByte(this.SchedulerControl.DynamicSchedulerEnabled)
                };
			}

            #endregion

            // No failure path returns false; errors surface as exceptions.
            return true;
        }



        /// <summary>
        /// Returns three new elements in the fixed order holidays, one-time events, weekly events,
        /// each rebuilt on every read; the control section is left out, which matches
        /// ExtractScheduledElementsOnly leaving the control block alone. Every read also sends the
        /// three progress messages.
        /// </summary>
        public XElement[] XElementScheduledEventsOnly
        {
            get
            {
                return new XElement[] { this.XElementHolidays, this.XElementOneTimeEvents, this.XElementWeeklyEvents };
            }
        }

        #endregion

        #region IFileChanged

        /// <summary>
        /// Set only to Unchanged in the constructor; nothing shown here changes it afterwards.
        /// </summary>
        public FileStatus IsChanged { get; private set; }

        /// <summary>
        /// The single handler currently attached to every member of fileChangedCollection;
        /// FileChangedHandler reads and swaps it.
        /// </summary>
        private EventHandler fileChangedHandler;
        /// <summary>
        /// Change-notifying objects that share the handler: the control block, this object, and the
        /// items added through the three collections.
        /// </summary>
        private List<IFileChanged> fileChangedCollection;

        /// <summary>
        /// Sets or Gets the File Change Handler.
        /// Set to add a handler, Set null to remove a handler
        /// </summary>
        public EventHandler FileChangedHandler
        {
            get
            {
                return this.fileChangedHandler;
            }
            // Detaches the previous handler from every member before attaching the new one, so
            // assigning the same handler twice leaves one subscription, and assigning null only
            // detaches. Because this object is a member, the handler also receives its own
            // FileChanged.
            set
            {
                foreach (IFileChanged item in fileChangedCollection)
                {
                    if (fileChangedHandler != null) // this pattern is being used in lieu of a clear or removeall method
                    {
                        item.FileChanged -= fileChangedHandler;
                    }

                    if (value != null)
                    {
                        item.FileChanged += value;
                    }
                }
                // Stored last, so the loop above still sees the old handler to remove.
                fileChangedHandler = value;
            }
        }

        #endregion

        #region Holiday Members

        /// <summary>
        /// Observable list of holidays; read-only reference, so its CollectionChanged subscription
        /// from the constructor stays valid for the object's lifetime.
        /// </summary>
        public ObservableCollection<Holiday> Holidays { get; }

        /// <summary>
        /// Adds an empty holiday rule to the least available RuleNumber.
        /// If you want to insert a new rule ahead of a currently present rule, enter that rule as the param
        /// </summary>
        public bool AddHoliday(Holiday insertAheadof = null)
        {
            bool ret = false;
            // The cap counts every entry, in use or not, so 20 blank holidays block further adds.
            if (this.Holidays.Count < MAX_NUM_HOLIDAYS)
            {
                // Select all the indicies already in use
                var indeces = this.Holidays.Where(x => x.Index != 0).Select(x => x.Index);

                // Start with 1 as the next index if no rules are present
                int i = 1;
                if (indeces != null)
                {
                    // The smallest free number is found by walking the sorted indexes: for {1, 2,
                    // 4} the walk stops at 4 with i = 3, for {1, 2, 3} it finishes with i = 4, and
                    // with no holidays i stays 1.
                    var sortedIndeces = indeces.ToList();
                    sortedIndeces.Sort();
                    foreach (int ind in sortedIndeces)
                    {
                        // Go through the indecies 
                        if (ind != i)
                        {
                            // Gap found, break and use the rule number
                            break;
                        }
                        // consume the rule number
                        ++i;
                    }

                }
                // Add an uninitialized holiday to the collection
                if (insertAheadof == null)
                {
                    // A default Holiday with only Index set; whether it counts as in use depends
                    // on Holiday, and the save paths skip holidays that are not.
                    this.Holidays.Add(new Holiday() { Index = i });
                    ret = true;
                }
                else if (insertAheadof != null && Holidays.Contains(insertAheadof))
                {
                    // The new holiday goes directly after insertAheadof in list order; when that
                    // is the last item it is appended instead.
                    int idx = Holidays.IndexOf(insertAheadof);
                    if (idx + 1 >= Holidays.Count)
                    {
                        Holidays.Add(new Holiday() { Index = i });
                        ret = true;
                    }
                    else
                    {
                        Holidays.Insert(idx + 1, new Holiday() { Index = i });
                        ret = true;
                    }
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Deletes the passed rule, deletes the last rule if no rule is passed. 
        /// </summary>
        /// <returns> Returns true if successful</returns>
        public bool DeleteHoliday(Holiday ruleToDelete = null)
        {
            bool ret = false;
            // An empty list returns false at once, as does a rule that is not in the list.
            if (this.Holidays.Count != 0)
            {
                if (ruleToDelete == null)
                {
                    // Remove that event from any holidays
                    foreach (var evt in this.WeeklyEvents.Where(x => x.HolidaysInUse.Contains(this.Holidays.Last())).ToArray())
                    {
                        evt.HolidaysInUse.Remove(this.Holidays.Last());
                    }

                    // Delete the youngest
                    ret = Holidays.Remove(Holidays.Last());

                }
                else if (ruleToDelete != null && Holidays.Contains(ruleToDelete))
                {

                    // Remove that event from any holidays
                    foreach (var evt in this.WeeklyEvents.Where(x => x.HolidaysInUse.Contains(ruleToDelete)).ToArray())
                    {
                        evt.HolidaysInUse.Remove(ruleToDelete);
                    }

                    // Delete the rule
                    ret = Holidays.Remove(ruleToDelete);

                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }


        #endregion

        #region OneTime Event Members

        /// <summary>
        /// Observable list of one-time events, changes to which flow through CollectionChanged.
        /// </summary>
        public ObservableCollection<OneTimeEventPresenter> OneTimeEvents { get; }

        #endregion

        #region Weekly Event Members

        /// <summary>
        /// Observable list of weekly events, changes to which flow through CollectionChanged.
        /// </summary>
        public ObservableCollection<WeeklyEventPresenter> WeeklyEvents { get; }

        #endregion

        #region Scheduler Control

        /// <summary>
        /// Contains elements other than Holidays, OneTimeEvents, and WeeklyEvents
        /// </summary>
        public ScheduleControl SchedulerControl { get; }
        /// <summary>
        /// True after a load found a control section; Clear resets it.
        /// </summary>
        protected bool ScheduleControlPresent { get; set;}
        /// <summary>
        /// Decides whether AddElementsToSchema writes a control section: either the source had one,
        /// or the control block reports InUse.
        /// </summary>
        protected bool EmitSchedulerControl => ScheduleControlPresent || SchedulerControl.InUse;

        #endregion
        /// <summary>
        /// Adds each new item to fileChangedCollection, even when it is not IFileChanged; in that
        /// case a null entry is added. The current handler is attached to the new item and
        /// detached from a removed one. Clear raises Reset with no OldItems, so on Reset the items
        /// no longer in any collection are dropped.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Shared handler for all three collections, so sender is never consulted.
            if (e != null)
            {
                if (e.NewItems != null)
                {
                    if (e.NewItems.Count > 0)
                    {
                        foreach (var item in e.NewItems)
                        {
                            fileChangedCollection.Add(item as IFileChanged);
                            if (item is IFileChanged)
                            {
                                // Establish change events
                                if (this.FileChangedHandler != null)
                                {
                                    (item as IFileChanged).FileChanged += this.FileChangedHandler;
                                }
                            }
                        }
                    }
                }
                if (e.OldItems != null)
                {
                    // Move keeps the same items, so it needs no unhooking; a Replace carries both
                    // lists, so the new item is hooked above and the old one unhooked here.
                    if (e.Action != NotifyCollectionChangedAction.Move)
                    {
                        if (e.Action != NotifyCollectionChangedAction.Add)
                        {
                            if (e.OldItems.Count > 0)
                            {
                                foreach (var item in e.OldItems)
                                {
                                    // The Contains check keeps an item that was never tracked from
                                    // having the handler removed from it.
                                    if (item is IFileChanged && fileChangedCollection.Contains(item as IFileChanged))
                                    {
                                        fileChangedCollection.Remove(item as IFileChanged);
                                        if (this.FileChangedHandler != null)
                                        {
                                            (item as IFileChanged).FileChanged -= this.FileChangedHandler;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // After a Reset the old items are not listed, so tracked entries that are Holiday
                // or EventBase and no longer appear in any of the three collections are unhooked.
                // Items still held by the other two collections stay hooked, and the control block
                // and this object are never dropped here.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // The three lists are joined as IFileChanged, so every item in them can be
                    // compared with the tracked entries.
                    var items = this.Holidays.Concat<IFileChanged>(this.OneTimeEvents).Concat(this.WeeklyEvents).ToList();
                    foreach (var item in fileChangedCollection.Where(x => (x is Holiday || x is EventBase) && !items.Contains(x)).ToList())
                    {
                        fileChangedCollection.Remove(item);
                        if (this.FileChangedHandler != null)
                        {
                            item.FileChanged -= this.FileChangedHandler;
                        }
                    }
                }
                // Raised after every handled change, including each Clear, with null event args;
                // since this object is tracked, FileChangedHandler receives it too.
                OnFileChanged(null);
            }
        }

        #region Load Elements

        /// <summary>
        /// Loads from the LiquidSchema30 model. A null schema returns false and leaves both the
        /// data and the progress sink untouched; otherwise everything is cleared first and true is
        /// returned even if no section exists. Only index 0 of each section list is read.
        /// </summary>
        public bool LoadElementsFromNewSchema(LiquidSchema30.ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            if (xmlSchema != null)
            {
                AddToAppWatcherAction = prog;
                // Clear the collections
                Clear();
                if (xmlSchema.Sched_Holidays.Count > 0)
                {
                    AddToAppWatcherAction?.Report("Parsing holidays");

                    int cntr = 0;
                    var indexes = new List<int>();
                    var currentRule = new List<Holiday>();
                    // A holiday needs all five of Endday, End, Startday, Start and Name; any
                    // missing one rejects it, together with the in-use, unique-index and 1..20
                    // tests.
                    foreach (LiquidSchema30.ConfigurationElm.Sched_HolidaysElm.DayElm schHoliday in xmlSchema.Sched_Holidays[0].Days)
                    {
                        ++cntr;
                        Holiday newRule = new Holiday();
                        bool validrule = true;
                        // A missing Index leaves the Holiday default of 0, which, as in the
                        // XElement path, lies outside 1..MAX_NUM_HOLIDAYS and is refused.
                        if (schHoliday.Index.HasValue) newRule.Index = schHoliday.Index.GetValueOrDefault();
                        if (schHoliday.Endday != null) newRule.EndDay = schHoliday.Endday;
                        else validrule = false;
                        if (schHoliday.End != null) newRule.End = schHoliday.End;
                        else validrule = false;
                        if (schHoliday.Startday != null) newRule.StartDay = schHoliday.Startday;
                        else validrule = false;
                        if (schHoliday.Start != null) newRule.Start = schHoliday.Start;
                        else validrule = false;
                        if (schHoliday.Name != null) newRule.Name = schHoliday.Name;
                        else validrule = false;
                        if (validrule && newRule.InUse && !indexes.Contains(newRule.Index) && newRule.Index <= MAX_NUM_HOLIDAYS && newRule.Index >= 1)
                        {
                            // Ok to add
                            indexes.Add(newRule.Index);
                            currentRule.Add(newRule);
                        }
                        else
                        {
                            // Skip this rule
                            AddToAppWatcherAction?.Report($"\tHoliday {cntr} is invalid. ");
                        }
                    }
                    // Sort the list by index
                    currentRule.Sort(new HolidayComparer());
                    // Take the maximum number from the list
                    if (currentRule.Count > MAX_NUM_HOLIDAYS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many holidays.  Taking the first  {MAX_NUM_HOLIDAYS}");
                    }
                    var takenRules = currentRule.Take(MAX_NUM_HOLIDAYS);

                    // Set the members
                    foreach (var item in takenRules)
                    {
                        this.Holidays.Add(item);
                    }
                }
                if (xmlSchema.Sched_Commands.Count > 0)
                {
                    AddToAppWatcherAction?.Report("Parsing one time events");

                    //  Sched_Commands only has one element
                    int cntr = 0;
                    // A one-time event needs Startday, Start and On; Reg, Endday, End, Event_Name
                    // and Off are optional and keep the presenter's defaults when absent.
                    foreach (LiquidSchema30.ConfigurationElm.Sched_CommandsElm.CmdElm schOTE in xmlSchema.Sched_Commands[0].Cmds)
                    {
                        ++cntr;
                        OneTimeEventPresenter newOTE = new OneTimeEventPresenter();
                        bool validOTE = true;
                        if (schOTE.Reg.HasValue) newOTE.Reg = schOTE.Reg.GetValueOrDefault();
                        if (schOTE.Endday != null) newOTE.EndDate = schOTE.Endday;
                        if (schOTE.End != null) newOTE.End = schOTE.End;
                        if (schOTE.Startday != null) newOTE.StartDate = schOTE.Startday;
                        else validOTE = false;
                        if (schOTE.Start != null) newOTE.Start = schOTE.Start;
                        else validOTE = false;
                        if (schOTE.Event_Name != null) newOTE.Name = schOTE.Event_Name;
                        if (schOTE.On.HasValue) newOTE.On = schOTE.On.GetValueOrDefault();
                        else validOTE = false;
                        if (schOTE.Off.HasValue) newOTE.Off = schOTE.Off.GetValueOrDefault();

                        // validOTE covers only the required fields; InUse is the presenter's own
                        // test on top of that.
                        if (validOTE && newOTE.InUse)
                        {
                            // Add it
                            this.OneTimeEvents.Add(newOTE);
                        }
                        else
                        {
                            // If the rejected event appears in the UsedInOneTimeEvents list of
                            // register Reg in the shared EventBase.RegFile, it is taken out there;
                            // the ContainsKey check avoids a KeyNotFoundException for an unknown
                            // register.
                            if (EventBase.RegFile.LocalRegSet.ContainsKey(newOTE.Reg) 
                                && EventBase.RegFile.LocalRegSet[newOTE.Reg].UsedInOneTimeEvents.Contains(newOTE))
                            {
                                EventBase.RegFile.LocalRegSet[newOTE.Reg].UsedInOneTimeEvents.Remove(newOTE);
                            }
                            AddToAppWatcherAction?.Report($"\tOne time events {cntr} is invalid. ");
                        }
                        // Checked after every record, valid or not, so reading stops as soon as
                        // MAX_NUM_ONETIME events are held and later records are never examined.
                        if (OneTimeEvents.Count() >= MAX_NUM_ONETIME)
                        {
                            // Too many one time events
                            AddToAppWatcherAction?.Report($"\tToo many one time events.  Taking the first {MAX_NUM_ONETIME}");
                            break;
                        }

                    }
                }
                if (xmlSchema.Sched_Events.Count > 0)
                {
                    AddToAppWatcherAction?.Report("Parsing weekly events");

                    //  Sched_Events only has one element
                    int cntr = 0;
                    // A weekly event needs Start, Days and On; Reg, End, Exclude, Name and Off are
                    // optional.
                    foreach (LiquidSchema30.ConfigurationElm.Sched_EventsElm.Event_Elm schWE in xmlSchema.Sched_Events[0].Events)
                    {
                        ++cntr;
                        WeeklyEventPresenter newWE = new WeeklyEventPresenter();
                        bool validWE = true;
                        if (schWE.Reg.HasValue) newWE.Reg = schWE.Reg.GetValueOrDefault();
                        if (schWE.End != null) newWE.End = schWE.End;
                        if (schWE.Start != null) newWE.Start = schWE.Start;
                        else validWE = false;
                        if (schWE.Exclude != null) newWE.Exclude = schWE.Exclude;
                        if (schWE.Days != null) newWE.Days = schWE.Days;
                        else validWE = false;
                        if (schWE.Name != null) newWE.Name = schWE.Name;
                        if (schWE.On.HasValue) newWE.On = schWE.On.GetValueOrDefault();
                        else validWE = false;
                        if (schWE.Off.HasValue) newWE.Off = schWE.Off.GetValueOrDefault();

                        if (validWE && newWE.InUse)
                        {
                            // Add it
                            this.WeeklyEvents.Add(newWE);
                        }
                        else
                        {
                            // Same cleanup as for one-time events, against the register's
                            // UsedInWeeklyEvents list.
                            if (EventBase.RegFile.LocalRegSet.ContainsKey(newWE.Reg)
                                && EventBase.RegFile.LocalRegSet[newWE.Reg].UsedInWeeklyEvents.Contains(newWE))
                            {
                                EventBase.RegFile.LocalRegSet[newWE.Reg].UsedInWeeklyEvents.Remove(newWE);
                            }

                            AddToAppWatcherAction?.Report($"\tWeekly event {cntr} is invalid. ");
                        }
                        // Same early stop as for one-time events, at MAX_NUM_WEEKLY.
                        if (WeeklyEvents.Count() >= MAX_NUM_WEEKLY)
                        {
                            // Too many weekly events
                            AddToAppWatcherAction?.Report($"\tToo many weekly events.  Taking the first {MAX_NUM_WEEKLY}");
                            break;
                        }

                    }
                }

                // The control block is touched only when Flags has a value; Convert.ToBoolean maps
                // zero to false and any other value to true. Flags 0 still marks the section as
                // present, so a later save writes it back with Flags 0.
                if (xmlSchema.Sched_Ctrls.Count > 0 && xmlSchema.Sched_Ctrls[0].Ctrl != null)
                {
                    if (xmlSchema.Sched_Ctrls[0].Ctrl.Flags.HasValue)
                    {
                        this.ScheduleControlPresent = true;
                        this.SchedulerControl.DynamicSchedulerEnabled = Convert.ToBoolean( xmlSchema.Sched_Ctrls[0].Ctrl.Flags);
                    }
                }
                // True means the schema object was not null, not that any record was accepted.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same load as LoadElementsFromNewSchema, but reading the R2 namespace types; validation,
        /// caps, register cleanup and control handling are identical. Saving still goes only
        /// through AddElementsToSchema and the LiquidSchema30 types.
        /// </summary>
        public bool LoadElementsFromOldSchema(LiquidSchema30_R2.ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            if (xmlSchema != null)
            {
                AddToAppWatcherAction = prog;
                // Clear the collections
                Clear();
                if (xmlSchema.Sched_Holidays.Count > 0)
                {
                    AddToAppWatcherAction?.Report("Parsing holidays");

                    int cntr = 0;
                    var indexes = new List<int>();
                    var currentRule = new List<Holiday>();
                    foreach (LiquidSchema30_R2.ConfigurationElm.Sched_HolidaysElm.DayElm schHoliday in xmlSchema.Sched_Holidays[0].Days)
                    {
                        ++cntr;
                        Holiday newRule = new Holiday();
                        bool validrule = true;
                        if (schHoliday.Index.HasValue) newRule.Index = schHoliday.Index.GetValueOrDefault();
                        if (schHoliday.Endday != null) newRule.EndDay = schHoliday.Endday;
                        else validrule = false;
                        if (schHoliday.End != null) newRule.End = schHoliday.End;
                        else validrule = false;
                        if (schHoliday.Startday != null) newRule.StartDay = schHoliday.Startday;
                        else validrule = false;
                        if (schHoliday.Start != null) newRule.Start = schHoliday.Start;
                        else validrule = false;
                        if (schHoliday.Name != null) newRule.Name = schHoliday.Name;
                        else validrule = false;
                        if (validrule && newRule.InUse && !indexes.Contains(newRule.Index) && newRule.Index <= MAX_NUM_HOLIDAYS && newRule.Index >= 1)
                        {
                            // Ok to add
                            indexes.Add(newRule.Index);
                            currentRule.Add(newRule);
                        }
                        else
                        {
                            // Skip this rule
                            AddToAppWatcherAction?.Report($"\tHoliday {cntr} is invalid. ");
                        }
                    }
                    // Sort the list by index
                    currentRule.Sort(new HolidayComparer());
                    // Take the maximum number from the list
                    if (currentRule.Count > MAX_NUM_HOLIDAYS)
                    {
                        AddToAppWatcherAction?.Report($"\tToo many holidays.  Taking the first  {MAX_NUM_HOLIDAYS}");
                    }
                    var takenRules = currentRule.Take(MAX_NUM_HOLIDAYS);

                    // Set the members
                    foreach (var item in takenRules)
                    {
                        this.Holidays.Add(item);
                    }
                }
                if (xmlSchema.Sched_Commands.Count > 0)
                {
                    AddToAppWatcherAction?.Report("Parsing one time events");

                    //  Sched_Commands only has one element
                    int cntr = 0;
                    foreach (LiquidSchema30_R2.ConfigurationElm.Sched_CommandsElm.CmdElm schOTE in xmlSchema.Sched_Commands[0].Cmds)
                    {
                        ++cntr;
                        OneTimeEventPresenter newOTE = new OneTimeEventPresenter();
                        bool validOTE = true;
                        if (schOTE.Reg.HasValue) newOTE.Reg = schOTE.Reg.GetValueOrDefault();
                        if (schOTE.Endday != null) newOTE.EndDate = schOTE.Endday;
                        if (schOTE.End != null) newOTE.End = schOTE.End;
                        if (schOTE.Startday != null) newOTE.StartDate = schOTE.Startday;
                        else validOTE = false;
                        if (schOTE.Start != null) newOTE.Start = schOTE.Start;
                        else validOTE = false;
                        if (schOTE.Event_Name != null) newOTE.Name = schOTE.Event_Name;
                        if (schOTE.On.HasValue) newOTE.On = schOTE.On.GetValueOrDefault();
                        else validOTE = false;
                        if (schOTE.Off.HasValue) newOTE.Off = schOTE.Off.GetValueOrDefault();

                        if (validOTE && newOTE.InUse)
                        {
                            // Add it
                            this.OneTimeEvents.Add(newOTE);
                        }
                        else
                        {
                            if (EventBase.RegFile.LocalRegSet.ContainsKey(newOTE.Reg)
                                && EventBase.RegFile.LocalRegSet[newOTE.Reg].UsedInOneTimeEvents.Contains(newOTE))
                            {
                                EventBase.RegFile.LocalRegSet[newOTE.Reg].UsedInOneTimeEvents.Remove(newOTE);
                            }
                            AddToAppWatcherAction?.Report($"\tOne time events {cntr} is invalid. ");
                        }
                        if (OneTimeEvents.Count() >= MAX_NUM_ONETIME)
                        {
                            // Too many one time events
                            AddToAppWatcherAction?.Report($"\tToo many one time events.  Taking the first {MAX_NUM_ONETIME}");
                            break;
                        }

                    }
                }
                if (xmlSchema.Sched_Events.Count > 0)
                {
                    AddToAppWatcherAction?.Report("Parsing weekly events");

                    //  Sched_Events only has one element
                    int cntr = 0;
                    foreach (LiquidSchema30_R2.ConfigurationElm.Sched_EventsElm.Event_Elm schWE in xmlSchema.Sched_Events[0].Events)
                    {
                        ++cntr;
                        WeeklyEventPresenter newWE = new WeeklyEventPresenter();
                        bool validWE = true;
                        if (schWE.Reg.HasValue) newWE.Reg = schWE.Reg.GetValueOrDefault();
                        if (schWE.End != null) newWE.End = schWE.End;
                        if (schWE.Start != null) newWE.Start = schWE.Start;
                        else validWE = false;
                        if (schWE.Exclude != null) newWE.Exclude = schWE.Exclude;
                        if (schWE.Days != null) newWE.Days = schWE.Days;
                        else validWE = false;
                        if (schWE.Name != null) newWE.Name = schWE.Name;
                        if (schWE.On.HasValue) newWE.On = schWE.On.GetValueOrDefault();
                        else validWE = false;
                        if (schWE.Off.HasValue) newWE.Off = schWE.Off.GetValueOrDefault();

                        if (validWE && newWE.InUse)
                        {
                            // Add it
                            this.WeeklyEvents.Add(newWE);
                        }
                        else
                        {
                            if (EventBase.RegFile.LocalRegSet.ContainsKey(newWE.Reg)
                                && EventBase.RegFile.LocalRegSet[newWE.Reg].UsedInWeeklyEvents.Contains(newWE))
                            {
                                EventBase.RegFile.LocalRegSet[newWE.Reg].UsedInWeeklyEvents.Remove(newWE);
                            }

                            AddToAppWatcherAction?.Report($"\tWeekly event {cntr} is invalid. ");
                        }
                        if (WeeklyEvents.Count() >= MAX_NUM_WEEKLY)
                        {
                            // Too many weekly events
                            AddToAppWatcherAction?.Report($"\tToo many weekly events.  Taking the first {MAX_NUM_WEEKLY}");
                            break;
                        }

                    }
                }

                if (xmlSchema.Sched_Ctrls.Count > 0 && xmlSchema.Sched_Ctrls[0].Ctrl != null)
                {
                    if (xmlSchema.Sched_Ctrls[0].Ctrl.Flags.HasValue)
                    {
                        this.ScheduleControlPresent = true;
                        this.SchedulerControl.DynamicSchedulerEnabled = Convert.ToBoolean(xmlSchema.Sched_Ctrls[0].Ctrl.Flags);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the progress sink, then reloads only holidays, one-time and weekly events from
        /// element; the control block's contents are kept.
        /// </summary>
        public int ExtractScheduledElementsOnly(XElement element, IProgress<string> progress = null)
        {
            AddToAppWatcherAction = progress;
            return this.ExtractAndLoadXMLElements(element, true);
        }

        /// <summary>
        /// Returns how many of the three event sections exist under element, 0 to 3, counting a
        /// section even when it is empty; the control section is never counted. For a root with an
        /// empty sched_holidays and a filled sched_events the result is 2, and the holiday list
        /// stays empty.
        /// </summary>
        private int ExtractAndLoadXMLElements(XElement element, bool ScheduledEventsOnly = false)
        {
            int ret = 0;
            if (!ScheduledEventsOnly)
            {
                // Clear entirely
                Clear();
            }
            else
            {
                // Only clear out the schedule events
                this.Holidays.Clear();
                this.OneTimeEvents.Clear();
                this.WeeklyEvents.Clear();
            }
           
            // A null element ends in a full Clear even in events-only mode, so the control block
            // is reset too; a childless element just leaves the collections emptied and returns 0.
            if (element != null && element.HasElements)
            {
                // Empty sections are skipped, so their property setters never run and no progress
                // message is sent for them.
                if (element.Element(ScheduleElements.HolidayElement) != null && element.Element(ScheduleElements.HolidayElement).HasElements)
                {
                    XElementHolidays = element.Element(ScheduleElements.HolidayElement);
                }
                if (element.Element(ScheduleElements.OneTimeEventElement) != null && element.Element(ScheduleElements.OneTimeEventElement).HasElements)
                {
                    XElementOneTimeEvents = element.Element(ScheduleElements.OneTimeEventElement);
                }
                if (element.Element(ScheduleElements.WeeklyEventElement) != null && element.Element(ScheduleElements.WeeklyEventElement).HasElements)
                {
                    XElementWeeklyEvents = element.Element(ScheduleElements.WeeklyEventElement);
                }
                if (!ScheduledEventsOnly 
                    && element.Element(ScheduleElements.SchedulerControl) != null 
					&& element.Element(ScheduleElements.SchedulerControl).HasElements)
				{
					// Passes every sched_ctrl child, not just the first, and only on a full load.
					SchedulerControl.XElementScheduleControl = element.Elements(ScheduleElements.SchedulerControl);
				}

                // Runs in both modes and whether or not the control section has children, so even
                // an events-only load sets the presence flag from the new element.
                this.ScheduleControlPresent = element.Element(ScheduleElements.SchedulerControl) != null; 

                if (element.Element(ScheduleElements.WeeklyEventElement) != null) ret++;
                if (element.Element(ScheduleElements.HolidayElement) != null) ret++;
                if (element.Element(ScheduleElements.OneTimeEventElement) != null) ret++;
            }
            else if (element == null)
            {
                Clear();
            }
            return ret;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empties the three collections, each raising its own Reset and FileChanged, then resets
        /// the control block and its presence flag.
        /// </summary>
        public void Clear()
        {
            OneTimeEvents.Clear();
            WeeklyEvents.Clear();
            Holidays.Clear();
            SchedulerControl.Clear();
            ScheduleControlPresent = false;
        }

        #endregion

        #region IFileChanged Elements

        /// <summary>
        /// Raised by OnFileChanged; FileChangedHandler subscribes here because this object is in
        /// fileChangedCollection.
        /// </summary>
        public event EventHandler FileChanged;

        /// <summary>
        /// Invoked by CollectionChanged with null args after every collection change.
        /// </summary>
        public void OnFileChanged(EventArgs e)
        {
            FileChanged?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Lazy concatenation in the order holidays, one-time events, weekly events, control block;
        /// it is rebuilt on every enumeration and always holds at least the control block, so it is
        /// never empty.
        /// </summary>
        private IEnumerable<IMinFirmwareVersion> AllElements
        {
            get
            {
                List<ScheduleControl> c = new List<ScheduleControl>() { SchedulerControl };
                return Holidays.Concat<IMinFirmwareVersion>(OneTimeEvents).Concat(WeeklyEvents).Concat(c);
            }
        }


        public Version MinFirmwareVersion
        {
            get
            {
                // 1.0.0 is the floor: elements at or below it are ignored, so if every element
                // reports 1.0.0 or less the answer is 1.0.0.
                Version baseVersion = new Version("1.0.0");
                var allgreater = AllElements.Where(x => x.MinFirmwareVersion > baseVersion);
                if (allgreater.ToList().Count == 0)
                {
                    return baseVersion;
                }
                else
                {
                    // sort the list in reverse order
                    List<IMinFirmwareVersion> lstIMinFirmwareVersions = allgreater.ToList();
                    // Descending sort, so the first entry is the highest; with versions 1.0.0,
                    // 2.1.0 and 1.5.0 only the last two pass the filter and 2.1.0 is returned.
                    lstIMinFirmwareVersions.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));

                    return lstIMinFirmwareVersions.FirstOrDefault().MinFirmwareVersion;
                }
            }

        }

        public FirmwareNotification.Reason SourceOfConcern
        {
            get
            {
                // Uses the same selection as MinFirmwareVersion so the reason matches the version
                // that set the requirement.
                Version baseVersion = new Version("1.0.0");
                var allgreater = AllElements.Where(x => x.MinFirmwareVersion > baseVersion);
                if (allgreater.ToList().Count == 0)
                {
                    // With no element above 1.0.0 this is the first element of AllElements: the
                    // first holiday, or the control block when all three collections are empty.
                    return AllElements.FirstOrDefault().SourceOfConcern;
                }
                else
                {
                    // sort the list in reverse order
                    List<IMinFirmwareVersion> lstIMinFirmwareVersions = allgreater.ToList();
                    // List.Sort is not stable, so when several elements share the highest version
                    // any one of them may supply the reason.
                    lstIMinFirmwareVersions.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));

                    return lstIMinFirmwareVersions.FirstOrDefault().SourceOfConcern;
                }
            }
        }

        public List<string> Verbiage
        {
            get
            {
                // Same selection rule again, so the wording describes the same element as
                // SourceOfConcern, within the same tie caveat.
                Version baseVersion = new Version("1.0.0");
                var allgreater = AllElements.Where(x => x.MinFirmwareVersion > baseVersion);
                if (allgreater.ToList().Count == 0)
                {
                    // Falls back to the first element, as in SourceOfConcern.
                    return AllElements.FirstOrDefault().Verbiage;
                }
                else
                {
                    // sort the list in reverse order
                    List<IMinFirmwareVersion> lstIMinFirmwareVersions = allgreater.ToList();
                    lstIMinFirmwareVersions.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));

                    return lstIMinFirmwareVersions.FirstOrDefault().Verbiage;
                }
            }
        }

        /// <summary>
        /// Picks the most restrictive part-number list any element reports: only lists shorter than
        /// the full IXNORIAPrefix set count, the shortest wins, and with none the whole set is
        /// returned. This is the single shortest list, not an intersection, so two different short
        /// lists of equal length resolve to whichever comes first.
        /// </summary>
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                List<FirmwareNotification.IXNORIAPrefix> retList = new List<FirmwareNotification.IXNORIAPrefix>();

                // First, get all the possible options from the Enumeration
                var allOptions = new List<FirmwareNotification.IXNORIAPrefix>();
                // The full set of prefixes; a list with this many entries means no restriction and
                // is ignored by the filter below.
                allOptions.AddRange(Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)) as FirmwareNotification.IXNORIAPrefix[]);

                // Single Out ONLY those elements which have a smaller FWPartNumberCompatibility list
                var allCompatLists = AllElements.Where(x => x.FWPartNumberCompatibility.Count < allOptions.Count).Select(x => x.FWPartNumberCompatibility);

                // Assign the default - all possibilities
                retList = allOptions;

                // OrderBy is stable, so among equally short lists the winner is the first in
                // AllElements order: holidays, then one-time events, then weekly events, then the
                // control block.
                if (allCompatLists != null && allCompatLists.ToList().Count > 0)
                {
                    // Now, order it so that the 1st one IS the closest fit (i.e. smallest list)
                    var orderedCompatLists = allCompatLists.ToList().OrderBy(coll => coll.Count);
                    if (orderedCompatLists != null && orderedCompatLists.ToList().Count > 0)
                    {
                        // Returns the element's own list, not a copy.
                        retList = orderedCompatLists.First();
                    }
                }

                return retList;
            }
        }
    }
}
