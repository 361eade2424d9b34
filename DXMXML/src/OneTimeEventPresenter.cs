namespace DXMXML
{
    using System;
    using System.Globalization;
    using System.Xml.Linq;

    /// <summary>
    /// <para>An Adaptive Optimization One Time Event.</para>
    /// </summary>
    public class OneTimeEventPresenter : EventBase, IDXMConfigCleanUp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneTimeEventPresenter"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public OneTimeEventPresenter(XElement element)
        {
            this.Name = "New event";

            // Add the use of the register to the registers own usage list
            if (RegFile.LocalRegSet.ContainsKey(this.Reg))
            {
                // The entry is removed before it is added so that this instance appears in the
                // register's usage list only once.
                if (RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Contains(this))
                {
                    RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Remove(this);
                }

                RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Add(this);
            }

            bool errorParsing = false;

            // Load existing values if they are available
            if (element != null && element.Name == OneTimeEventPresenter.XMLRoot.RootElement && element.HasAttributes)
            {
                try
                {
                    uint regOutside;
                    int? tempParsingHolderInt = XMLUtilities.ParseIntegerAttribute(element, OneTimeEventPresenter.XMLRoot.RegisterAttribute, XMLUtilities.NumberToParse.FloatAndIntRegisters, out regOutside);

                    if (tempParsingHolderInt.HasValue)
                    {
                        // Reg is set through the overriding setter, which moves this event from
                        // the old register's usage list to the new one and re-clamps On and Off.
                        this.Reg = tempParsingHolderInt ?? 1;
                    }

                    if (element.Attribute(EventBase.XMLRoot_EventBase.EndDayAttribute) != null)
                    {
                        this.EndDate = element.Attribute(EventBase.XMLRoot_EventBase.EndDayAttribute).Value;
                    }

                    if (element.Attribute(EventBase.XMLRoot_EventBase.EndAttribute) != null)
                    {
                        this.End = element.Attribute(EventBase.XMLRoot_EventBase.EndAttribute).Value;
                    }

                    // Required attributes to produce DateTime values to work from
                    if (element.Attribute(EventBase.XMLRoot_EventBase.StartDayAttribute) != null)
                    {
                        this.StartDate = element.Attribute(EventBase.XMLRoot_EventBase.StartDayAttribute).Value;
                    }
                    else
                    {
                        // Start date and start time are both required; without either, the
                        // fallback dates are applied after parsing.
                        errorParsing = true;
                    }

                    if (element.Attribute(EventBase.XMLRoot_EventBase.StartAttribute) != null)
                    {
                        this.Start = element.Attribute(EventBase.XMLRoot_EventBase.StartAttribute).Value;
                    }
                    else
                    {
                        errorParsing = true;
                    }

                    if (element.Attribute(OneTimeEventPresenter.XMLRoot.NameAttribute) != null)
                    {
                        this.Name = element.Attribute(OneTimeEventPresenter.XMLRoot.NameAttribute).Value;
                    }

                    // Reg is parsed before On and Off because their setters clamp against the
                    // current register's type and ignore the value when the register is unknown.
                    double? tempParsingHolderDouble = XMLUtilities.ParseDoubleAttribute(element, OneTimeEventPresenter.XMLRoot.OnAttribute);
                    if (tempParsingHolderDouble.HasValue)
                    {
                        this.On = tempParsingHolderDouble ?? 0d;
                    }
                    else
                    {
                        // A missing on value marks the parse as failed, while a missing off value
                        // is tolerated and leaves Off at its prior value.
                        errorParsing = true;
                    }

                    tempParsingHolderDouble = XMLUtilities.ParseDoubleAttribute(element, OneTimeEventPresenter.XMLRoot.OffAttribute);
                    if (tempParsingHolderDouble.HasValue)
                    {
                        this.Off = tempParsingHolderDouble ?? 0d;
                    }
                }
                catch (Exception)
                {
                    errorParsing = true;
                }
            }
            else
            {
                errorParsing = true;
            }

            if (errorParsing)
            {
                // Both triggers are forced to Absolute so that InUse compares the full DateTime
                // values, which this fallback makes invalid.
                this.OnType = SCHTrigger.Absolute;
                this.OffType = SCHTrigger.Absolute;
                this.StartDateTime = DateTime.Today;
                // On a failed or incomplete parse the end is placed ten days before today's start,
                // so StartDateTime < EndDateTime is false and the absolute-trigger branch of InUse
                // reports the event as not in use.
                this.EndDateTime = this.StartDateTime.Subtract(new TimeSpan(10, 0, 0, 0));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneTimeEventPresenter"/> class.
        /// </summary>
        public OneTimeEventPresenter()
        {
            this.Name = "New event";

            // Add the use of the register to the registers own usage list
            if (RegFile.LocalRegSet.ContainsKey(this.Reg))
            {
                if (RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Contains(this))
                {
                    RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Remove(this);
                }

                RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Add(this);
            }
        }

        /// <summary>
        /// Gets or sets the reg.
        /// </summary>
        /// <value>The register number.</value>
        public new int Reg
        {
            get
            {
                return base.Reg;
            }

            set
            {
                // An unknown register number is ignored, so Reg keeps its previous value and usage
                // lists are left as they are.
                if (RegFile.LocalRegSet != null && RegFile.LocalRegSet.ContainsKey(value))
                {
                    // The usage entry is removed while this.Reg still holds the old register
                    // number; base.Reg must only change after this step.
                    if (RegFile.LocalRegSet.ContainsKey(this.Reg) && RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Contains(this))
                    {
                        RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Remove(this);
                    }

                    base.Reg = value;
                    RegFile.LocalRegSet[value].UsedInOneTimeEvents.Add(this);
                    this.OnPropertyChanged("RegisterPresenter");

                    // Re-assigning On and Off through their own setters re-clamps the current
                    // values against the new register's type, so a value kept for a float register
                    // is rounded or bounded to fit an integer register and the reverse.
                    this.On = this.On;
                    this.Off = this.Off;
                }
            }
        }

        /// <summary>
        /// Gets or sets the on value.
        /// </summary>
        /// <value>The on value.</value>
        public new double On
        {
            get
            {
                return base.On;
            }

            set
            {
                // When the register is not in the local set the value is dropped entirely, so On
                // keeps its prior value until a known register is assigned.
                if (RegFile.LocalRegSet.ContainsKey(this.Reg))
                {
                    if (RegFile.LocalRegSet[this.Reg].IsFloat)
                    {
                        if (value <= float.MinValue)
                        {
                            value = float.MinValue;
                        }

                        if (value >= float.MaxValue)
                        {
                            value = float.MaxValue;
                        }

                        // Float registers are bounded to the float range and rounded to six
                        // decimals away from zero, so 1.2345675 becomes 1.234568; this matches the
                        // F6 format used when the XML is written.
                        base.On = Math.Round(value, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Integer registers take only values from 0 to uint.MaxValue; anything
                        // outside that range is ignored and the previous value is kept rather than
                        // clamped, so a negative input leaves On unchanged.
                        if (!(value < 0.0) && !(value > uint.MaxValue))
                        {
                            // Convert.ToUInt32 rounds to the nearest integer with ties to even, so
                            // 2.5 is stored as 2 and 3.5 as 4.
                            base.On = Convert.ToUInt32(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the off value.
        /// </summary>
        /// <value>The off value.</value>
        public new double Off
        {
            get
            {
                return base.Off;
            }

            set
            {
                if (RegFile.LocalRegSet != null && RegFile.LocalRegSet.ContainsKey(this.Reg))
                {
                    if (RegFile.LocalRegSet[this.Reg].IsFloat)
                    {
                        if (value <= float.MinValue)
                        {
                            value = float.MinValue;
                        }

                        if (value >= float.MaxValue)
                        {
                            value = float.MaxValue;
                        }

                        base.Off = Math.Round(value, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        if (!(value < 0.0) && !(value > uint.MaxValue))
                        {
                            base.Off = Convert.ToUInt32(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the XML of the current configuration of this object.
        /// </summary>
        /// <value>an XElement object formated in the proper XML for (IXNORIA_AAOneTimeEvent) that represents this object</value>
        public XElement XElementOneTimeEventPresenter
        {
            get
            {
                // Integer registers are written with no decimals and float registers with six, in
                // the invariant culture so the decimal separator is always a period.
                string setPointFormat = "G0";
                if (this.RegisterPresenter.IsFloat)
                {
                    setPointFormat = "F6";
                }

                return new XElement(
                    OneTimeEventPresenter.XMLRoot.RootElement,
                    new XAttribute(OneTimeEventPresenter.XMLRoot_EventBase.EndAttribute, this.End),
                    new XAttribute(OneTimeEventPresenter.XMLRoot_EventBase.EndDayAttribute, this.EndDate),
                    new XAttribute(OneTimeEventPresenter.XMLRoot.NameAttribute, this.Name),
                    new XAttribute(OneTimeEventPresenter.XMLRoot.RegisterAttribute, this.Reg.ToString(CultureInfo.InvariantCulture.NumberFormat)),
                    new XAttribute(OneTimeEventPresenter.XMLRoot_EventBase.StartAttribute, this.Start),
                    new XAttribute(OneTimeEventPresenter.XMLRoot_EventBase.StartDayAttribute, this.StartDate),
                    new XAttribute(OneTimeEventPresenter.XMLRoot.OnAttribute, this.On.ToString(setPointFormat, CultureInfo.InvariantCulture.NumberFormat)),
                    new XAttribute(OneTimeEventPresenter.XMLRoot.OffAttribute, this.Off.ToString(setPointFormat, CultureInfo.InvariantCulture.NumberFormat)));
            }
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public string StartDate
        {
            get
            {
                // The date is written as MM/dd/yyyy with "/" in every culture, and the setter parses
                // with the application output culture.
                return this.StartDateTime.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            }

            set
            {
                // Empty or unparsable text leaves the date unchanged.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    DateTime tempParsingHolder = default(DateTime);
                    if (DateTime.TryParse(value, IXNORIAConfigUtilities.ApplicationOutputCulture.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault, out tempParsingHolder))
                    {
                        // Only year, month and day are taken from the parsed text; the existing
                        // time of day is kept, so setting the date never moves the start time.
                        this.StartDateTime = new DateTime(tempParsingHolder.Year, tempParsingHolder.Month, tempParsingHolder.Day, this.StartDateTime.Hour, this.StartDateTime.Minute, this.StartDateTime.Second);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public string EndDate
        {
            get
            {
                return this.EndDateTime.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            }

            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    DateTime tempParsingHolder = default(DateTime);
                    if (DateTime.TryParse(value, IXNORIAConfigUtilities.ApplicationOutputCulture.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault, out tempParsingHolder))
                    {
                        this.EndDateTime = new DateTime(tempParsingHolder.Year, tempParsingHolder.Month, tempParsingHolder.Day, this.EndDateTime.Hour, this.EndDateTime.Minute, this.EndDateTime.Second);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is currently in use.  This is overridden to check the actual day range (because it is date based) and if it is valid (has an end event.)
        /// </summary>
        /// <value><c>true</c> if this instance is currently in use; otherwise, <c>false</c>.</value>
        public new bool InUse
        {
            get
            {
                bool inUse = false;

                // An event with no end event always counts as valid here, although it still
                // depends on base.InUse.
                if (!this.HasEndEvent)
                {
                    inUse = true;
                }
                else if (this.OnType == SCHTrigger.Relative || this.OffType == SCHTrigger.Relative)
                {
                    // With a relative trigger only the calendar days are compared, so a start and
                    // end on the same day is valid; the absolute branch below requires the start
                    // to be strictly earlier.
                    DateTime start = default(DateTime);
                    DateTime end = default(DateTime);
                    if (DateTime.TryParse(this.StartDate, IXNORIAConfigUtilities.ApplicationOutputCulture.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault, out start) &&
                        DateTime.TryParse(this.EndDate, IXNORIAConfigUtilities.ApplicationOutputCulture.DateTimeFormat, DateTimeStyles.NoCurrentDateDefault, out end))
                    {
                        inUse = start <= end;
                    }
                }
                else
                {
                    inUse = this.StartDateTime < this.EndDateTime;
                }

                // The date check is combined with the base rule, so both must hold.
                return inUse && base.InUse;
            }
        }

        /// <summary>
        /// Removes this object from other objects in memory and makes the object stand alone so that it can be destroyed properly (and not be visible for removal again...)
        /// This is used when deleting a event from the program in order to make sure that it is not there for the next file load and can be fully removed.
        /// </summary>
        public void ClearRegisterUsageLists()
        {
            // Remove ourselves from the list only if it exists and we are present
            if (RegFile.LocalRegSet != null && RegFile.LocalRegSet.ContainsKey(this.Reg))
            {
                // The Contains check keeps this method harmless when it is called more than once.
                if (RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Contains(this))
                {
                    RegFile.LocalRegSet[this.Reg].UsedInOneTimeEvents.Remove(this);
                }
            }
        }

        /// <summary>
        /// XML DATA Class
        /// </summary>
        protected static class XMLRoot
        {
            /// <summary>
            /// Gets the name of the root element.
            /// </summary>
            /// <value>The name of the root element.</value>
            public static string RootElement => "cmd";

            /// <summary>
            /// Gets the event attribute.
            /// </summary>
            /// <value>The event attribute.</value>
            public static string NameAttribute => "event_name";

            /// <summary>
            /// Gets the register attribute.
            /// </summary>
            /// <value>The register attribute.</value>
            public static string RegisterAttribute => "reg";

            /// <summary>
            /// Gets the on attribute.
            /// </summary>
            /// <value>The on attribute.</value>
            public static string OnAttribute => "on";

            /// <summary>
            /// Gets the off attribute.
            /// </summary>
            /// <value>The off attribute.</value>
            public static string OffAttribute => "off";
        }
    }
}
