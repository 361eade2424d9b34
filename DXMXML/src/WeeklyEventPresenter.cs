/*
 * Models one weekly schedule rule for the editor: the days it runs, its start and end time of day,
 * the on and off values written to a register, and the holidays it skips, read from and written
 * back to an "event" XML element. Days live in a flag mask serialized as single letters, and
 * excluded holidays as a bitmask over holiday indexes resolved against the shared Holidays list.
 * The rule keeps itself in its register's UsedInWeeklyEvents list, moving when Reg changes and
 * leaving through ClearRegisterUsageLists. Setters rerun Validate, and a failed parse leaves the
 * day mask empty so InUse reads false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Xml.Linq;

namespace DXMXML
{
    public class WeeklyEventPresenter : EventBase, IDXMConfigCleanUp
    {
        #region Constant Data

        #region private

        /// <summary>
        /// Error text reported against Monday whenever the day mask is empty.
        /// </summary>
        private static readonly string ErrorAtLeastOneDay = "At least one day must be set";

        #endregion

        /// <summary>
        /// Element and attribute names of the rule's XML form, used both when parsing and when
        /// building XElementWeeklyEventPresenter.
        /// </summary>
        protected static class XMLRoot
        {
            public static string RootElement { get { return "event"; } }
            public static string RegisterAttribute { get { return "reg"; } }
            public static string OnAttribute { get { return "on"; } }
            public static string OffAttribute { get { return "off"; } }
            public static string ExcludeAttribute { get { return "exclude"; } }
            public static string DaysAttribute { get { return "days"; } }
        }

        /// <summary>
        /// One bit per day, Sunday at bit 0 through Saturday at bit 6; the member names double as
        /// the serialized letters in Days, so they must stay single, distinct characters for the
        /// substring matching in the Days setter to work.
        /// </summary>
        [Flags]
        public enum DaysValues : int
        {
            None = 0,
            S = 1 << 0, //sunday
            M = 1 << 1, //monday
            T = 1 << 2, //tuesday
            W = 1 << 3, //wednesday
            H = 1 << 4, //thursday
            F = 1 << 5, //friday
            R = 1 << 6  //saturday
        }

        #endregion

        #region Instance Data

        #region private

        /// <summary>
        /// Current set of days; both constructors start it at Monday, and only a failed parse or
        /// clearing days one by one leaves it at None.
        /// </summary>
        private WeeklyEventPresenter.DaysValues _daysMask;
        /// <summary>
        /// Holidays this rule excludes; Exclude converts it to and from a bitmask.
        /// </summary>
        private ObservableCollection<Holiday> _holidaysInUse;

        #endregion

        /// <summary>
        /// Command wrappers around _AddHoliday and _RemoveHoliday for view bindings.
        /// </summary>
        public ICommand AddHoliday { get; set; }
        public ICommand RemoveHoliday { get; set; }

        #endregion

        #region Constructors

        public WeeklyEventPresenter()
        {
            _daysMask = WeeklyEventPresenter.DaysValues.M;
            _holidaysInUse = new ObservableCollection<Holiday>();
            AddHoliday = new RelayCommand(_AddHoliday);
            RemoveHoliday = new RelayCommand(_RemoveHoliday);

            // Removing then re-adding leaves this instance in the usage list of whatever register
            // Reg holds at construction, without this step adding a second entry.
            if (RegFile.LocalRegSet.ContainsKey(Reg))
            {
                if (RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Contains(this))
                {
                    RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Remove(this);
                }
                if (!RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Contains(this))
                {
                    RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Add(this);
                }
            }
        }

        /// <summary>
        /// Parses a rule from an "event" element; a wrong or missing root, no attributes, a missing
        /// start, days or on value, an unknown register, an unparsable time, or any exception marks
        /// the parse failed.
        /// </summary>
        public WeeklyEventPresenter(XElement element)
        {
            _daysMask = WeeklyEventPresenter.DaysValues.M;
            _holidaysInUse = new ObservableCollection<Holiday>();
            AddHoliday = new RelayCommand(_AddHoliday);
            RemoveHoliday = new RelayCommand(_RemoveHoliday);

            if (RegFile.LocalRegSet.ContainsKey(Reg))
            {
                if (RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Contains(this))
                {
                    RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Remove(this);
                }
                if (!RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Contains(this))
                {
                    RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Add(this);
                }
            }

            // Problems are collected in this flag and the mask is cleared once at the end, so
            // every readable attribute is still applied after an earlier failure.
            bool fail = false;
            if (element != null && element.Name == XMLRoot.RootElement && element.HasAttributes)
            {
                try
                {
                    uint dirtyReg = 0;
                    // Reg is assigned before On and Off because their setters store nothing unless
                    // the register exists, and clamp or round according to its type.
                    int? reg = XMLUtilities.ParseIntegerAttribute(element, XMLRoot.RegisterAttribute, XMLUtilities.NumberToParse.FloatAndIntRegisters, out dirtyReg);
                    if (reg.HasValue)
                        Reg = (int)reg;

                    if (element.Attribute(EventBase.XMLRoot_EventBase.EndAttribute) != null)
                        End = element.Attribute(EventBase.XMLRoot_EventBase.EndAttribute).Value;

                    if (element.Attribute(EventBase.XMLRoot_EventBase.StartAttribute) != null)
                        Start = element.Attribute(EventBase.XMLRoot_EventBase.StartAttribute).Value;
                    else
                        fail = true;

                    // The Exclude setter throws when the mask names a holiday index absent from
                    // Holidays; the catch below turns that into a failed parse.
                    if (element.Attribute(XMLRoot.ExcludeAttribute) != null)
                        Exclude = element.Attribute(XMLRoot.ExcludeAttribute).Value;

                    if (element.Attribute(XMLRoot.DaysAttribute) != null)
                        Days = element.Attribute(XMLRoot.DaysAttribute).Value;
                    else
                        fail = true;

                    if (element.Attribute(EventBase.XMLRoot_EventBase.NameAttribute) != null)
                        Name = element.Attribute(EventBase.XMLRoot_EventBase.NameAttribute).Value;

                    double? dirtyDbl = XMLUtilities.ParseDoubleAttribute(element, XMLRoot.OnAttribute);
                    if (dirtyDbl.HasValue)
                        On = (double)dirtyDbl;
                    else
                        fail = true;

                    dirtyDbl = XMLUtilities.ParseDoubleAttribute(element, XMLRoot.OffAttribute);
                    if (dirtyDbl.HasValue)
                        Off = (double)dirtyDbl;

                    // A register or a time the setters refuse (unknown, or not a number or time
                    // of day) also fails the parse.
                    string start = (string)element.Attribute(EventBase.XMLRoot_EventBase.StartAttribute), end = (string)element.Attribute(EventBase.XMLRoot_EventBase.EndAttribute);
                    fail |= (element.Attribute(XMLRoot.RegisterAttribute) != null && Reg != reg) || (start != null && !TryParseTime(start, out _)) || (!String.IsNullOrWhiteSpace(end) && !TryParseTime(end, out _));
                }
                catch (Exception)
                {
                    fail = true;
                }
            }
            else
            {
                fail = true;
            }

            // An empty mask makes InUse false and makes Days read as an empty string.
            if (fail)
            {
                _daysMask = WeeklyEventPresenter.DaysValues.None;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Builds a new element on each read, writing all eight attributes from the current
        /// property values.
        /// </summary>
        public XElement XElementWeeklyEventPresenter
        {
            get
            {
                // Float registers print six decimals, matching the rounding in the On and Off
                // setters (1.5 gives "1.500000"); integer registers use G0 (2 gives "2").
                // Invariant culture keeps '.' as the decimal separator on any machine.
                string formatER = "G0";
                if (RegisterPresenter.IsFloat)
                {
                    formatER = "F6";
                }
                return new XElement(XMLRoot.RootElement,
                                new XAttribute(XMLRoot_EventBase.EndAttribute, End),
                                new XAttribute(XMLRoot_EventBase.NameAttribute, Name),
                                new XAttribute(XMLRoot.RegisterAttribute, Reg.ToString(CultureInfo.InvariantCulture.NumberFormat)),
                                new XAttribute(XMLRoot_EventBase.StartAttribute, Start),
                                new XAttribute(XMLRoot.OnAttribute, On.ToString(formatER, CultureInfo.InvariantCulture.NumberFormat)),
                                new XAttribute(XMLRoot.ExcludeAttribute, Exclude),
                                new XAttribute(XMLRoot.DaysAttribute, Days),
                                new XAttribute(XMLRoot.OffAttribute, Off.ToString(formatER, CultureInfo.InvariantCulture.NumberFormat))
                            );
            }
        }

        public TimeSpan EndTOD
        {
            get { return base.EndDateTime.TimeOfDay; }
            set
            {
                // Keeps the date part and replaces only hours, minutes and seconds, so
                // milliseconds are dropped and whole days in the TimeSpan are ignored: 1.02:30:00
                // sets 02:30:00.
                base.EndDateTime = new DateTime(base.EndDateTime.Year, base.EndDateTime.Month, base.EndDateTime.Day, value.Hours, value.Minutes, value.Seconds);
                Validate();
                OnPropertyChanged("EndTOD");
            }
        }

        public TimeSpan StartTOD
        {
            get { return base.StartDateTime.TimeOfDay; }
            set
            {
                // Same date-preserving rule as EndTOD; Validate then refreshes the errors copied
                // onto the TOD properties.
                base.StartDateTime = new DateTime(base.StartDateTime.Year, base.StartDateTime.Month, base.StartDateTime.Day, value.Hours, value.Minutes, value.Seconds);
                Validate();
                OnPropertyChanged("StartTOD");
            }
        }

        /// <summary>
        /// Hides the base property so that assigning a full date and time also notifies bindings on
        /// StartTOD.
        /// </summary>
        public new DateTime StartDateTime
        {
            get { return base.StartDateTime; }
            set
            {
                base.StartDateTime = value;
                OnPropertyChanged("StartTOD");
            }
        }

        /// <summary>
        /// Hides the base property so that assigning a full date and time also notifies bindings on
        /// EndTOD.
        /// </summary>
        public new DateTime EndDateTime
        {
            get { return base.EndDateTime; }
            set
            {
                base.EndDateTime = value;
                OnPropertyChanged("EndTOD");
            }
        }

        #region Holidays

        /// <summary>
        /// Shared by all instances; the Exclude setter looks up holiday indexes here and does
        /// nothing while it is null or empty.
        /// </summary>
        public static ObservableCollection<Holiday> Holidays { get; set; }

        public ObservableCollection<Holiday> HolidaysInUse
        {
            get { return _holidaysInUse; }
            set
            {
                // When the current collection already has items, new holidays are merged into it
                // and none are removed ({A} merged with {B, A} gives {A, B}); only an empty
                // current collection is replaced outright by the assigned instance.
                if (_holidaysInUse != null && _holidaysInUse.Count > 0)
                {
                    foreach (Holiday xHoliday in value)
                    {
                        if (!_holidaysInUse.Contains(xHoliday))
                            _holidaysInUse.Add(xHoliday);
                    }
                }
                else
                {
                    _holidaysInUse = value;
                }

                OnPropertyChanged("HolidaysInUse");
            }
        }

        #endregion

        public string Days
        {
            get
            {
                // Appends the letter of each set day in the fixed order S, M, T, W, H, F, R; a
                // mask of Sunday, Wednesday and Friday gives "SWF", and an empty mask gives "".
                StringBuilder builder = new StringBuilder();

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.S))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.S.ToString("G"));
                }

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.M))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.M.ToString("G"));
                }

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.T))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.T.ToString("G"));
                }

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.W))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.W.ToString("G"));
                }

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.H))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.H.ToString("G"));
                }

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.F))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.F.ToString("G"));
                }

                if (_daysMask.HasFlag(WeeklyEventPresenter.DaysValues.R))
                {
                    builder.Append(WeeklyEventPresenter.DaysValues.R.ToString("G"));
                }

                return builder.ToString();
            }

            set
            {
                _daysMask = WeeklyEventPresenter.DaysValues.None;

                // Each day is set by whether its letter appears anywhere in the text, so order,
                // repeats and other characters are ignored; each day setter reruns Validate.
                // "MTWHF" gives the weekdays.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    Sunday = value.Contains(WeeklyEventPresenter.DaysValues.S.ToString("G"));
                    Monday = value.Contains(WeeklyEventPresenter.DaysValues.M.ToString("G"));
                    Tuesday = value.Contains(WeeklyEventPresenter.DaysValues.T.ToString("G"));
                    Wednesday = value.Contains(WeeklyEventPresenter.DaysValues.W.ToString("G"));
                    Thursday = value.Contains(WeeklyEventPresenter.DaysValues.H.ToString("G"));
                    Friday = value.Contains(WeeklyEventPresenter.DaysValues.F.ToString("G"));
                    Saturday = value.Contains(WeeklyEventPresenter.DaysValues.R.ToString("G"));
                }

                // Empty, whitespace or letter-free text falls back to Monday, so this setter never
                // leaves the mask empty.
                if (_daysMask == WeeklyEventPresenter.DaysValues.None)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.M;
                }
            }
        }

        public string Exclude
        {
            get
            {
                int xMask = 0;

                // Sets bit Index-1 for each holiday in use: indexes 1 and 3 give 1 + 4 = 5,
                // returned as "5".
                foreach (Holiday xHoliday in _holidaysInUse)
                {
                    xMask += Convert.ToInt32(Math.Pow(2, xHoliday.Index - 1));
                }

                return xMask.ToString();
            }

            set
            {
                // Text that is blank, not an integer, or arrives while Holidays is null or empty
                // leaves HolidaysInUse untouched; negative numbers count as 0.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    int xMask = 0;

                    if (Int32.TryParse(value, NumberStyles.Integer, IXNORIAConfigUtilities.ApplicationOutputCulture.NumberFormat, out xMask))
                    {
                        xMask = xMask >= 0 ? xMask : 0;

                        if (Holidays != null && Holidays.Count > 0)
                        {
                            List<int> xIndexList = new List<int>();

                            // Maps each set bit to a 1-based holiday index; "5" yields indexes 1
                            // and 3. Bits at or above MAX_NUM_HOLIDAYS are ignored.
                            for (int xIndex = 0; xIndex < ScheduleFile.MAX_NUM_HOLIDAYS; xIndex++)
                            {
                                if (((1 << xIndex) & xMask) != 0)
                                {
                                    xIndexList.Add(xIndex + 1);
                                }
                            }

                            // Each matched index is removed from xIndexList, so an index selects
                            // at most one holiday and whatever remains names holidays that do not
                            // exist. ToList runs the query now, which the leftover check below
                            // depends on.
                            List<Holiday> xHolidays = (from xHoliday in Holidays
                                                       where xIndexList.Contains(xHoliday.Index) &&
                                                             xIndexList.Remove(xHoliday.Index) == true
                                                       select xHoliday).ToList();

                            //throw an exception if there are any left over indexes
                            if (xIndexList != null && xIndexList.Count > 0)
                                throw new Exception(String.Format("Weekly event rule is referencing a non-existent holiday.  Holiday index(es) {0}", String.Join(", ", xIndexList)));

                            // Goes through the HolidaysInUse setter, which merges into an already
                            // non-empty collection instead of replacing it.
                            HolidaysInUse = new ObservableCollection<Holiday>(xHolidays);
                        }
                    }
                }
            }
        }

        public bool Sunday
        {
            // Each day property sets or clears its own bit, reruns Validate and raises its change;
            // the other six days follow the same pattern.
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.S); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.S;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.S;
                }

                Validate();
                OnPropertyChanged("Sunday");
            }
        }

        public bool Monday
        {
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.M); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.M;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.M;
                }

                Validate();
                OnPropertyChanged("Monday");
            }
        }

        public bool Tuesday
        {
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.T); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.T;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.T;
                }

                Validate();
                OnPropertyChanged("Tuesday");
            }
        }

        public bool Wednesday
        {
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.W); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.W;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.W;
                }

                Validate();
                OnPropertyChanged("Wednesday");
            }
        }

        public bool Thursday
        {
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.H); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.H;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.H;
                }

                Validate();
                OnPropertyChanged("Thursday");
            }
        }

        public bool Friday
        {
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.F); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.F;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.F;
                }

                Validate();
                OnPropertyChanged("Friday");
            }
        }

        public bool Saturday
        {
            get { return _daysMask.HasFlag(WeeklyEventPresenter.DaysValues.R); }
            set
            {
                if (value == true)
                {
                    _daysMask |= WeeklyEventPresenter.DaysValues.R;
                }
                else
                {
                    _daysMask &= ~WeeklyEventPresenter.DaysValues.R;
                }

                Validate();
                OnPropertyChanged("Saturday");
            }
        }

        public new bool InUse
        {
            get
            {
                // Hides the base flag: a rule with no days counts as not in use even when the base
                // says it is.
                return base.InUse && this._daysMask != WeeklyEventPresenter.DaysValues.None;
            }
        }

        #endregion

        #region Methods

        public void _AddHoliday(Object x)
        {
            // Command handler; ignores null, non-Holiday arguments and holidays already in use.
            if (x != null && x is Holiday && !HolidaysInUse.Contains(x as Holiday))
            {
                HolidaysInUse.Add(x as Holiday);
            }
        }

        public void _RemoveHoliday(Object x)
        {
            // Command handler; ignores null, non-Holiday arguments and holidays not in use.
            if (x != null && x is Holiday && HolidaysInUse.Contains(x as Holiday))
            {
                HolidaysInUse.Remove(x as Holiday);
            }
        }

        /// <summary>
        /// Copies start/end errors onto the time-of-day properties the view binds to, in place of those
        /// copied before.
        /// </summary>
        private void ValidateTOD()
        {
            // Iterates a copy of each list so RemoveError can change the stored errors during the
            // loop; clearing first keeps errors fixed by later edits from lingering on the TOD
            // properties.
            foreach (string tod in new[] { "StartTOD", "EndTOD" })
                foreach (string error in ErrorCollection.ContainsKey(tod) ? ErrorCollection[tod].ToList() : new List<string>()) RemoveError(tod, error);

            if (ErrorCollection.ContainsKey("StartDateTime") && ErrorCollection["StartDateTime"].Count > 0)
            {
                foreach (string error in ErrorCollection["StartDateTime"])
                {
                    AddError("StartTOD", error, false);
                }
            }

            if (ErrorCollection.ContainsKey("EndDateTime") && ErrorCollection["EndDateTime"].Count > 0)
            {
                foreach (string error in ErrorCollection["EndDateTime"])
                {
                    AddError("EndTOD", error, false);
                }
            }
        }

        protected override void Validate()
        {
            // Base validation runs first so its StartDateTime and EndDateTime errors exist before
            // ValidateTOD copies them.
            base.Validate();

            ValidateTOD();

            // The empty-day error is reported under the Monday property.
            if (_daysMask == WeeklyEventPresenter.DaysValues.None)
            {
                AddError("Monday", ErrorAtLeastOneDay, false);
            }
            else
            {
                RemoveError("Monday", ErrorAtLeastOneDay);
            }

            // Replaces whatever the base set: errors are flagged exactly when the rule is not in
            // use, including when no day is selected.
            HasErrors = !InUse;
            OnPropertyChanged("Monday");
            OnPropertyChanged("StartTOD");
            OnPropertyChanged("EndTOD");
        }

        public new double On
        {
            get { return base.On; }
            set
            {
                // Stores nothing while Reg names an unknown register. Float registers clamp to the
                // single-precision range (1e39 becomes Single.MaxValue) and round to six places
                // away from zero. Integer registers ignore values outside 0 to UInt32.MaxValue and
                // round the rest to the nearest whole number, halves to even (2.5 becomes 2).
                if (RegFile.LocalRegSet.ContainsKey(Reg))
                {
                    if (RegFile.LocalRegSet[Reg].IsFloat)
                    {
                        if (value <= Single.MinValue)
                            value = Single.MinValue;
                        if (value >= Single.MaxValue)
                            value = Single.MaxValue;
                        base.On = Math.Round(value, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (!(value < 0) && !(value > UInt32.MaxValue))
                            base.On = Convert.ToUInt32(value);
                    }
                }
            }
        }

        public new double Off
        {
            get { return base.Off; }
            set
            {
                // Same register check, clamping, rounding and range rules as On.
                if (RegFile.LocalRegSet.ContainsKey(Reg))
                {
                    if (RegFile.LocalRegSet[Reg].IsFloat)
                    {
                        if (value <= Single.MinValue)
                            value = Single.MinValue;
                        if (value >= Single.MaxValue)
                            value = Single.MaxValue;
                        base.Off = Math.Round(value, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (!(value < 0) && !(value > UInt32.MaxValue))
                            base.Off = Convert.ToUInt32(value);
                    }
                }
            }
        }

        public new int Reg
        {
            get { return base.Reg; }
            set
            {
                // Unknown register numbers are ignored and leave the rule where it was; otherwise
                // the rule moves from the old register's usage list to the new one.
                if (RegFile.LocalRegSet.ContainsKey(value))
                {
                    if (RegFile.LocalRegSet.ContainsKey(base.Reg) && RegFile.LocalRegSet[base.Reg].UsedInWeeklyEvents.Contains(this))
                    {
                        RegFile.LocalRegSet[base.Reg].UsedInWeeklyEvents.Remove(this);
                    }
                    base.Reg = value;

                    if (!RegFile.LocalRegSet[base.Reg].UsedInWeeklyEvents.Contains(this))
                    {
                        RegFile.LocalRegSet[value].UsedInWeeklyEvents.Add(this);
                    }

                    OnPropertyChanged("RegisterPresenter");
                    // Reassigning On and Off reapplies their rules for the new register's type:
                    // 1.5 kept for a float register becomes 2 after moving to an integer register.
                    this.On = this.On;
                    this.Off = this.Off;
                }
            }
        }

        public void ClearRegisterUsageLists()
        {
            // Drops this rule from its register's usage list, the reverse of the registration done
            // by the constructors and the Reg setter.
            if(RegFile.LocalRegSet.ContainsKey(Reg) && RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Contains(this))
            {
                RegFile.LocalRegSet[Reg].UsedInWeeklyEvents.Remove(this);
            }
        }

        #endregion
    }
}
