using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;

namespace DXMXML
{
    /// <summary>How an event time is given: as a time of day, or relative to another event.</summary>
    public enum SCHTrigger
    {
        Absolute,
        Relative
    }

    /// <summary>
    /// Common part of the weekly and one-time events: the register driven and its on and off
    /// values, the name, and the start and end. Start and End are the times of day of
    /// StartDateTime and EndDateTime as "HH:mm:ss" text; an event has an end once an end time
    /// is set, and an empty End removes it.
    /// </summary>
    public class EventBase : NotifyDataErrorBase, INotifyPropertyChanged, IFileChanged, IMinFirmwareVersion
    {
        private const string SameTimes = "The end time must be after the start time";

        private int _reg;
        private double _on;
        private double _off;
        private string _name = String.Empty;
        private DateTime _start = DateTime.Today;
        private DateTime _end = DateTime.Today;
        private SCHTrigger _onType;
        private SCHTrigger _offType;

        protected static class XMLRoot_EventBase
        {
            public static string StartAttribute => "start";
            public static string EndAttribute => "end";
            public static string NameAttribute => "name";
            public static string StartDayAttribute => "startday";
            public static string EndDayAttribute => "endday";
        }

        public static RegisterFile RegFile { get; internal set; }

        public int Reg { get { return _reg; } set { _reg = value; OnPropertyChanged("Reg"); } }
        public double On { get { return _on; } set { _on = value; OnPropertyChanged("On"); } }
        public double Off { get { return _off; } set { _off = value; OnPropertyChanged("Off"); } }
        public string Name { get { return _name; } set { _name = ConfigItem.CleanName(value, false); OnPropertyChanged("Name"); } }
        public SCHTrigger OnType { get { return _onType; } set { _onType = value; OnPropertyChanged("OnType"); } }
        public SCHTrigger OffType { get { return _offType; } set { _offType = value; OnPropertyChanged("OffType"); } }
        public bool HasEndEvent { get; private set; }

        public DateTime StartDateTime
        {
            get { return _start; }
            set { _start = value; OnPropertyChanged("StartDateTime"); }
        }

        public DateTime EndDateTime
        {
            get { return _end; }
            set { _end = value; HasEndEvent = true; OnPropertyChanged("EndDateTime"); }
        }

        /// <summary>Text that is not a time of day leaves the start unchanged.</summary>
        public string Start
        {
            get { return StartDateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture); }
            set
            {
                if (TryParseTime(value, out TimeSpan time)) StartDateTime = StartDateTime.Date + time;
            }
        }

        public string End
        {
            get { return HasEndEvent ? EndDateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture) : String.Empty; }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                {
                    HasEndEvent = false;
                    OnPropertyChanged("End");
                }
                else if (TryParseTime(value, out TimeSpan time))
                {
                    EndDateTime = EndDateTime.Date + time;
                }
            }
        }

        protected static bool TryParseTime(string text, out TimeSpan time)
        {
            return TimeSpan.TryParse(text ?? String.Empty, CultureInfo.InvariantCulture, out time) && time >= TimeSpan.Zero && time.TotalDays < 1;
        }

        /// <summary>The register must be one of the register file's local registers.</summary>
        public bool InUse => RegFile?.LocalRegSet != null && RegFile.LocalRegSet.ContainsKey(Reg);

        public LocalRegisterPresenter RegisterPresenter => RegFile.LocalRegSet.TryGetValue(Reg, out LocalRegisterPresenter presenter) ? presenter : RegisterFile.NullRegister;

        /// <summary>An event with an end must end after the time it starts.</summary>
        protected virtual void Validate()
        {
            if (HasEndEvent && _end.TimeOfDay <= _start.TimeOfDay)
            {
                AddError("StartDateTime", SameTimes, false);
                AddError("EndDateTime", SameTimes, false);
            }
            else
            {
                RemoveError("StartDateTime", SameTimes);
                RemoveError("EndDateTime", SameTimes);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FileChanged;

        public void OnFileChanged(EventArgs e) => FileChanged?.Invoke(this, e);

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            OnFileChanged(null);
        }

        public Version MinFirmwareVersion => new Version("1.0.0");
        public FirmwareNotification.Reason SourceOfConcern => FirmwareNotification.Reason.Value;
        public List<string> Verbiage => new List<string>() { "Scheduled events supported since 1.0" };
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility => ConfigItem.AllPrefixes;
    }

    /// <summary>
    /// A holiday: from Start on StartDay to End on EndDay, numbered by Index (1 to
    /// ScheduleFile.MAX_NUM_HOLIDAYS), which weekly events use to exclude it. It is in use once
    /// both days are dates and both times are times of day.
    /// </summary>
    public class Holiday : ConfigItem, IMinFirmwareVersion
    {
        private int _index;
        private string _name = String.Empty;
        private string _start = String.Empty;
        private string _end = String.Empty;
        private string _startDay = String.Empty;
        private string _endDay = String.Empty;

        public Holiday()
        {
        }

        /// <summary>Reads a "day" element; missing attributes keep their defaults.</summary>
        public Holiday(XElement element) : this()
        {
            if (element == null) return;
            if (int.TryParse((string)element.Attribute("index"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int index)) Index = index;
            Name = (string)element.Attribute("name") ?? Name;
            Start = (string)element.Attribute("start") ?? Start;
            End = (string)element.Attribute("end") ?? End;
            StartDay = (string)element.Attribute("startday") ?? StartDay;
            EndDay = (string)element.Attribute("endday") ?? EndDay;
        }

        public int Index { get { return _index; } set { Set(ref _index, value); } }
        public string Name { get { return _name; } set { Set(ref _name, CleanName(value, false)); } }
        public string Start { get { return _start; } set { Set(ref _start, value ?? String.Empty); } }
        public string End { get { return _end; } set { Set(ref _end, value ?? String.Empty); } }
        public string StartDay { get { return _startDay; } set { Set(ref _startDay, value ?? String.Empty); } }
        public string EndDay { get { return _endDay; } set { Set(ref _endDay, value ?? String.Empty); } }

        public bool InUse => new[] { StartDay, EndDay }.All(d => DateTime.TryParse(d, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) &&
                             new[] { Start, End }.All(t => TimeSpan.TryParse(t, CultureInfo.InvariantCulture, out _));

        public XElement XElementHoliday => new XElement("day",
            new XAttribute("index", Index.ToString(CultureInfo.InvariantCulture)),
            new XAttribute("name", Name),
            new XAttribute("start", Start),
            new XAttribute("end", End),
            new XAttribute("startday", StartDay),
            new XAttribute("endday", EndDay));
    }

    /// <summary>Orders holidays by Index.</summary>
    public class HolidayComparer : IComparer<Holiday>
    {
        public int Compare(Holiday x, Holiday y) => x.Index.CompareTo(y.Index);
    }

    /// <summary>
    /// The scheduler settings other than the events (sched_ctrl). Flags other than 0 turn the
    /// dynamic scheduler on; it is in use while on.
    /// </summary>
    public class ScheduleControl : ConfigItem, IMinFirmwareVersion
    {
        private bool _dynamic;

        public bool DynamicSchedulerEnabled { get { return _dynamic; } set { Set(ref _dynamic, value); } }

        public bool InUse => DynamicSchedulerEnabled;

        public void Clear() => DynamicSchedulerEnabled = false;

        /// <summary>Reads the flags of the ctrl element in each sched_ctrl element given.</summary>
        public IEnumerable<XElement> XElementScheduleControl
        {
            set
            {
                foreach (XElement ctrl in value.Select(x => x.Element("ctrl")).Where(x => x != null))
                {
                    if (byte.TryParse((string)ctrl.Attribute("flags"), NumberStyles.Integer, CultureInfo.InvariantCulture, out byte flags))
                        DynamicSchedulerEnabled = flags != 0;
                }
            }
        }
    }

    /// <summary>Reads numeric attributes in the invariant culture.</summary>
    public static class XMLUtilities
    {
        public enum NumberToParse
        {
            FloatAndIntRegisters
        }

        /// <summary>
        /// A register number: raw gets the attribute as an unsigned number, and the result is that
        /// number, or null when the attribute is missing, is not a number or does not fit an int.
        /// </summary>
        public static int? ParseIntegerAttribute(XElement element, string attribute, NumberToParse number, out uint raw)
        {
            if (uint.TryParse((string)element?.Attribute(attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out raw) && raw <= int.MaxValue)
                return (int)raw;
            return null;
        }

        public static double? ParseDoubleAttribute(XElement element, string attribute)
        {
            if (double.TryParse((string)element?.Attribute(attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                return value;
            return null;
        }
    }

    /// <summary>A command that always can run and passes its parameter to an action.</summary>
    internal class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute) => _execute = execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
