/*
 * Models the register map of one device type and the per-register settings kept in a gateway
 * configuration. Per-type range tables are looked up through currentDeviceType. They decide which
 * presenters SetupRegisters creates in LocalRegSet and which diagnostic entries
 * InitializeVirtualRegisters creates. They also decide how InRange, ForceRegisterIDIntoValidRange
 * and the addition and subtraction helpers classify and move IDs. The load methods reset current
 * values, copy XML attributes onto fresh presenters for IDs that already exist and fill the
 * ordered display slots, while AddElementsToSchema writes back only settings that differ from the
 * default. The device type must be set through ChangeRegisterFile before loading, or IDs outside
 * the current ranges are skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;

namespace DXMXML
{
    /// <summary>
    /// Holds the register model for one device type at a time. Through IMinFirmwareVersion it also
    /// reports the lowest firmware and the device types that can run the configured registers.
    /// After SetupRegisters rebuilds the set, property change events fire under the names
    /// LocalRegSet, LocalRegisters and DisplayRegisterCollection.
    /// </summary>
    public class RegisterFile : INotifyPropertyChanged, IMinFirmwareVersion
    {
        /// <summary>
        /// Result type of InRange. None also covers an even float word when partial floats are not
        /// allowed, and Virtual is returned only when the caller allows virtual registers.
        /// </summary>
        public enum RegisterGroup
        {
            None,
            IOLink,
            Integer,
            Float,
            Virtual,
            /// <summary>
            /// The second integer block: 5001 to 8000 on most types and 17001 to 20000 on DXMR904K
            /// and DXMR1108K. It does not exist where the second-block tables hold null.
            /// </summary>
            Integer2
        }

        /// <summary>
        /// Element and attribute names for the ordered display list. They correspond to the
        /// Lcd_Paramss, Reg and Num members that the load and save methods reach through the schema
        /// objects.
        /// </summary>
        protected static class DisplayRegisterElements
        {
            public static string RootElement { get { return "lcd_params"; } }
            public static string Value { get { return "reg"; } }
            public static string Attribute { get { return "num"; } }
        }
        #region "Registers"

        /// <summary>
        /// ForceRegisterIDIntoValidRange falls back to this value for an ID that lies below every
        /// range of the current type.
        /// </summary>
        public int FirstOverallRegister
        {
            get
            {
                // Absent ranges count as int.MaxValue so they never win the minimum. A IXNORIA700
                // gives 1, and so does an R904K, through its IO-Link range.
                return new int[] { FirstIOLinkRegister ?? int.MaxValue, FirstIntRegister, FirstFloatRegister, SecondIntRegSetFirst ?? int.MaxValue, FirstVirtualRegister }.Min();
            }
        }
        /// <summary>
        /// Each range property indexes its table by currentDeviceType.ToString() on every read, so
        /// changing the type moves all ranges at once without copying anything. A null IO-Link or
        /// second-integer bound means the type lacks that range.
        /// </summary>
        public int? FirstIOLinkRegister { get { return FirstIOLinkRegisterOptions[currentDeviceType.ToString()]; } }
        public int FirstIntRegister { get { return FirstIntRegisterOptions[currentDeviceType.ToString()]; } }
        public int FirstFloatRegister { get { return FirstFloatRegisterOptions[currentDeviceType.ToString()]; } }
        /// <summary>
        /// The integer, IO-Link and virtual steps are 1 for every type. FloatRegisterStep is 2
        /// except on Unknown, so floats occupy the odd first word of each two-register pair: 1001,
        /// 1003, 1005 and so on.
        /// </summary>
        public int IOLinkRegisterStep { get { return IOLinkRegisterStepOptions[currentDeviceType.ToString()]; } }
        public int IntegerRegisterStep { get { return IntegerRegisterStepOptions[currentDeviceType.ToString()]; } }
        public int FloatRegisterStep { get { return FloatRegisterStepOptions[currentDeviceType.ToString()]; } }
        public int? LastIOLinkRegister { get { return LastIOLinkRegisterOptions[currentDeviceType.ToString()]; } }
        public int LastIntRegister { get { return LastIntRegisterOptions[currentDeviceType.ToString()]; } }
        public int LastFloatRegister { get { return LastFloatRegisterOptions[currentDeviceType.ToString()]; } }
        /// <summary>
        /// Both second-integer bounds are nullable. The range loops, RemoveUnneededRegisters and
        /// InRange use the block only when both are non-null.
        /// </summary>
        public int? SecondIntRegSetFirst { get { return SecondIntRegSetFirstOptions[currentDeviceType.ToString()]; } }
        public int? SecondIntRegSetLast { get { return SecondIntRegSetLastOptions[currentDeviceType.ToString()]; } }
        /// <summary>
        /// Virtual bounds are 10001 to 30001 on most types, 22001 to 42001 on the shifted types and
        /// 10001 to 10001 on Unknown. InitializeVirtualRegisters reads only the first bound, while
        /// InRange and ForceRegisterIDIntoValidRange use both.
        /// </summary>
        public int FirstVirtualRegister { get { return FirstVirtualRegisterOptions[currentDeviceType.ToString()]; } }
        public int LastVirtualRegister { get { return LastVirtualRegisterOptions[currentDeviceType.ToString()]; } }
        public int VirtualRegisterStep { get { return VirtualRegisterStepOptions[currentDeviceType.ToString()]; } }
        #endregion

        #region "EIP Registers"
        /// <summary>
        /// The EIP output and input counts are fixed at 228 for every device type, and no range
        /// table affects them.
        /// </summary>
        public int NumberEIPOutputs
        {
            get
            {
                return 228;
            }
        }
        public int NumberEIPInputs
        {
            get
            {
                return 228;
            }
        }
        #endregion
        #region "Register Presenters"
        /// <summary>
        /// Keyed by absolute register ID. InitializeVirtualRegisters replaces the whole dictionary
        /// on each type change, so a reference taken earlier still holds the old base. Clear only
        /// calls each entry's own Clear.
        /// </summary>
        public Dictionary<int, VirtualRegister> VirtualRegisters { get; private set; }
        /// <summary>
        /// Holds one presenter for each IO-Link ID, each integer ID, the odd first word of each
        /// float and each second-integer ID of the current type. The dictionary object itself is
        /// never replaced. SetupRegisters adds missing IDs, RemoveUnneededRegisters drops them, and
        /// the load methods swap new presenters in under existing keys.
        /// </summary>
        public Dictionary<int, LocalRegisterPresenter> LocalRegSet
        {
            get;
        }
        /// <summary>
        /// Placeholder with ID 0. DisplayRegister.CurrentRegisterPresenter returns it when a slot
        /// is empty or points at an ID no longer in LocalRegSet. Because it is static, one instance
        /// is shared by every RegisterFile.
        /// </summary>
        public static LocalRegisterPresenter NullRegister { get; } = new LocalRegisterPresenter(0, "", false, LocalRegisterPresenter.RegisterIs.Normal);
        /// <summary>
        /// Unless the instance is temporary, the constructor also assigns these two collections to
        /// the static LocalRegisterPresenter.EIPOutputs and EIPInputs. Clear() with no argument
        /// empties both.
        /// </summary>
        public ObservableCollection<LocalRegisterPresenter> EIPOutputs { get; }
        public ObservableCollection<LocalRegisterPresenter> EIPInputs { get; }
        /// <summary>
        /// Returns the same dictionary object as LocalRegSet. FWPartNumberCompatibility reads the
        /// registers through this name.
        /// </summary>
        public Dictionary<int, LocalRegisterPresenter> LocalRegisters
        {
            get
            {
                return LocalRegSet;
            }
        }
        #endregion
        #region "Display Registers"
        /// <summary>
        /// The ordered display slots, MaxNumberOfLCDRegisters of them, numbered from 1.
        /// SetupRegisters creates them only when in-use registers are not kept, and
        /// RemoveUnneededRegisters clears the list in that same case. A full rebuild therefore
        /// always yields exactly 50 fresh slots, and a kept rebuild leaves the existing ones.
        /// </summary>
        public List<DisplayRegister> DisplayRegisterCollection { get; }
        /// <summary>
        /// The limit of 50 bounds three things: the slots SetupRegisters creates, the entries the
        /// load methods take from the comma list, and the IDs AddElementsToSchema writes.
        /// </summary>
        public int MaxNumberOfLCDRegisters { get { return 50; } }
        /// <summary>
        /// One numbered LCD slot. It stores a register ID rather than a presenter, so the presenter
        /// shown always comes from the current LocalRegSet. A change to LocalRegister raises
        /// notifications for itself and for CurrentRegisterPresenter, which is derived from it.
        /// </summary>
        public class DisplayRegister : INotifyPropertyChanged
        {
            /// <summary>
            /// 0 means the slot is empty. The setter stores only IDs that pass its range check, so
            /// no other value can reach this field.
            /// </summary>
            private int _LocalRegister;
            /// <summary>The register file that holds this slot; its ranges and registers are the ones used.</summary>
            public RegisterFile RegFile { get; }
            /// <summary>
            /// The constructor goes through the LocalRegister setter, so RegFile is set first.
            /// </summary>
            public DisplayRegister(int i, RegisterFile regFile)
            {
                RegFile = regFile;
                // DisplayOrder is 1-based because SetupRegisters passes count + 1. It cannot
                // change after construction.
                DisplayOrder = i;
                LocalRegister = 0;
            }

            public int DisplayOrder
            {
                get;
                private set;
            }
            public int LocalRegister
            {
                get
                {
                    return _LocalRegister;
                }
                set
                {
                    // Only integer, second-integer and odd float first-word registers are
                    // accepted, plus 0 for an empty slot. Anything else, including IO-Link and
                    // virtual IDs, leaves the old value in place. The check uses the ranges of
                    // the register file that holds this slot.
                    if (RegFile.InRange(value) == RegisterGroup.Float ||
                        RegFile.InRange(value) == RegisterGroup.Integer ||
                        RegFile.InRange(value) == RegisterGroup.Integer2 ||
                        value == 0)
                    {
                        _LocalRegister = value;
                    }
                    // Both notifications fire even when the value was rejected, so a bound view
                    // reads back the value that was kept.
                    OnPropertyChanged("LocalRegister");
                    OnPropertyChanged("CurrentRegisterPresenter");
                }
            }
            public LocalRegisterPresenter CurrentRegisterPresenter
            {
                get
                {
                    // Starting from NullRegister means a slot set to 0, or to an ID that a kept
                    // type change removed, still yields a presenter rather than null.
                    LocalRegisterPresenter reg = NullRegister;
                    if (RegFile.LocalRegSet.ContainsKey(LocalRegister))
                    {
                        reg = RegFile.LocalRegSet[LocalRegister];
                    }
                    return reg;
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Callers in this class pass the property name explicitly. CallerMemberName fills it
            /// only when the argument is omitted.
            /// </summary>
            protected void OnPropertyChanged([CallerMemberName] string name = "")
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
        /// <summary>
        /// Progress sink shared by the constructor, the load methods and AddElementsToSchema. Each
        /// load call overwrites it with its own prog argument, null included, so after a load
        /// without a sink a later save reports nothing.
        /// </summary>
        private IProgress<string> AddToAppWatcherAction;
        // Define the event handlers.
        private EventHandler fileChangedHandler;
        /// <summary>
        /// Key into every options table through ToString(). It is set only in the constructor, to
        /// Unknown, and in ChangeRegisterFile, which rebuilds the registers right after.
        /// </summary>
        internal FirmwareNotification.IXNORIAPrefix currentDeviceType;
        /// <summary>
        /// Per-type ID lists of reset registers: 846 to 850 on most types, 12846 to 12850 on
        /// DXMR904K and DXMR1108K, and none on Unknown. These tables are public fields, so outside
        /// code can replace them after construction.
        /// </summary>
        public Dictionary<string, int[]> ResetRegisterOptions;
        /// <summary>
        /// In the nullable tables, null marks a range the type lacks. Only DXMR904K and DXMR1108K
        /// have IO-Link IDs, which run from 1 to 12000.
        /// </summary>
        public Dictionary<string, int?> FirstIOLinkRegisterOptions;
        public Dictionary<string, int?> LastIOLinkRegisterOptions;
        public Dictionary<string, int> IOLinkRegisterStepOptions;
        /// <summary>
        /// Integer block: 1 to 900 on most types, 12001 to 12900 on the shifted types, and the
        /// single ID 1 on Unknown.
        /// </summary>
        public Dictionary<string, int> FirstIntRegisterOptions;
        public Dictionary<string, int> LastIntRegisterOptions;
        public Dictionary<string, int> IntegerRegisterStepOptions;
        /// <summary>
        /// The last float value is the first word of the highest float. InRange, IsExactFloatReg
        /// and EnsureFloat accept one more ID for that float's second word.
        /// </summary>
        public Dictionary<string, int> FirstFloatRegisterOptions;
        public Dictionary<string, int> LastFloatRegisterOptions;
        public Dictionary<string, int> FloatRegisterStepOptions;
        public Dictionary<string, int?> SecondIntRegSetFirstOptions;
        public Dictionary<string, int?> SecondIntRegSetLastOptions;
        public Dictionary<string, int> FirstVirtualRegisterOptions;
        public Dictionary<string, int> LastVirtualRegisterOptions;
        public Dictionary<string, int> VirtualRegisterStepOptions;
        #region "xml input and output"
        protected static string RegistersRoot { get { return "local_regs"; } }
        /// <summary>
        /// Loads register settings and the display order from the newer schema objects. It returns
        /// false only for a null schema and true otherwise, even when nothing matched. An entry
        /// whose Num is not already a key in LocalRegSet is skipped, so the device type and its
        /// presenters must be in place before calling.
        /// </summary>
        public bool LoadElementsFromNewSchema(LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            // A null schema leaves the current values untouched, because Clear has not run yet.
            if (xmlSchema == null)
            {
                return false;
            }
            //Local registers
            Clear();
            AddToAppWatcherAction = prog;
            // Only the first Local_Regs element is read, and only when it carries Regs; any later
            // elements are ignored.
            if ((xmlSchema.Local_Regss.Count > 0) && (xmlSchema.Local_Regss[0].Regs != null))
            {
                AddToAppWatcherAction?.Report("Parsing registers");
                // A Num that appears twice is processed twice, and the later element wins at the
                // final assignment. A Num that is not numeric makes Convert.ToInt32 throw inside
                // the filter.
                foreach (LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm.RegElm reg in xmlSchema.Local_Regss[0].Regs.Where(
                    (LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm.RegElm reg) => reg.Num != null && LocalRegSet.ContainsKey(Convert.ToInt32(reg.Num))))
                {
                    int ID = Convert.ToInt32(reg.Num);
                    // The new presenter copies IsFloat from the presenter it replaces, so float
                    // status follows the ranges rather than the XML. Its kind is Reset when the ID
                    // is in the type's reset list, IOLink when it lies in the IO-Link range, and
                    // Normal otherwise. With null IO-Link bounds both comparisons are false. On a
                    // DXMR904K, 12846 becomes Reset and 500 IOLink; on a IXNORIA700, 500 is
                    // Normal.
                    LocalRegisterPresenter workingReg = new LocalRegisterPresenter(ID, "", LocalRegSet[Convert.ToInt32(reg.Num)].IsFloat, ResetRegisterOptions[currentDeviceType.ToString()].Contains(ID) ? LocalRegisterPresenter.RegisterIs.Reset : (ID >= FirstIOLinkRegister && ID <= LastIOLinkRegister) ? LocalRegisterPresenter.RegisterIs.IOLink : LocalRegisterPresenter.RegisterIs.Normal)
                    {
                        TagAttributePresent = false
                    };
                    //Misc pieces of data
                    if (reg.Lcd != null)
                    {
                        // Each attribute is copied only when present, so a missing attribute
                        // leaves whatever value the freshly constructed presenter already has.
                        workingReg.LCDPerms = Convert.ToInt32(reg.Lcd);
                    }
                    if (reg.Logfiles != null)
                    {
                        workingReg.LogFiles = (uint)reg.Logfiles;
                    }
                    if (reg.MapEIP != null)
                    {
                        workingReg.ProtocolConv = Convert.ToInt32(reg.MapEIP);
                    }
                    if (reg.Unsigned != null)
                    {
                        // The XML stores Unsigned and the presenter stores Signed, so the flag is
                        // inverted on the way in.
                        workingReg.Signed = !Convert.ToBoolean(reg.Unsigned);
                    }
                    if (reg.Cloudio != null)
                    {
                        workingReg.CloudIO = Convert.ToInt32(reg.Cloudio);
                    }
                    if (reg.Perms != null)
                    {
                        workingReg.WebPerms = Convert.ToInt32(reg.Perms);
                    }
                    // This runs after both CloudIO and Perms are read. A register pushed with
                    // CloudIO 1 but with no web permissions is given Read_Write, while an explicit
                    // Perms value other than None is kept.
                    if (workingReg.CloudIO == 1 && workingReg.WebPermsEnum == LocalRegister.Perms.None)
                    {
                        workingReg.WebPermsEnum = LocalRegister.Perms.Read_Write;
                    }
                    if (reg.Default_ != null)
                    {
                        workingReg.DefaultValue = (double)reg.Default_;
                    }
                    if (reg.Timeout != null)
                    {
                        workingReg.ServerTimeOut = (double)reg.Timeout;
                    }
                    if (reg.Scale_Type != null)
                    {
                        workingReg.ScaleType = reg.Scale_Type;
                    }
                    if (reg.Scale_Using != null)
                    {
                        workingReg.ScaleValue = (double)reg.Scale_Using;
                    }
                    if (reg.Scale_Offset != null)
                    {
                        workingReg.ScaleOffset = (double)reg.Scale_Offset;
                    }
                    if (reg.Units != null)
                    {
                        workingReg.Units = reg.Units;
                    }
                    if (reg.Numtype != null)
                    {
                        workingReg.NumType = reg.Numtype;
                    }
                    if (reg.Name != null)
                    {
                        workingReg.Name = reg.Name;
                    }
                    if (reg.Tag != null)
                    {
                        workingReg.Tag = reg.Tag;
                    }
                    // Records whether the tag attribute existed at all, replacing the false set in
                    // the initializer. An empty tag string therefore counts as present and can be
                    // told apart from a missing attribute.
                    workingReg.TagAttributePresent = reg.Tag != null;
                    if (reg.Grp != null)
                    {
                        // Values written by AddElementsToSchema are the hex digits of a single bit
                        // read as a decimal number: 1, 2, 4, 8, 10, 20, 40, 80, 100 and so on.
                        // These end in 0 or are at most 8, so they take the else branch. Any other
                        // value is taken as a bit mask, and the result is its highest set bit
                        // position plus one: 12 has bit 3 as its highest and gives 4.
                        if (reg.Grp > 8 && (reg.Grp % 10) > 0)
                        {
                            // Scans from bit 31 down, so the first nonzero shift finds the highest
                            // set bit and breaks.
                            for (int i = 31; i >= 0; i--)
                            {
                                if ((reg.Grp >> i) > 0)
                                {
                                    workingReg.GroupDecimal = (uint)(i + 1);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Rebuilds the bit position from the decimal text: 4 for each digit
                            // after the first, plus log2 of the first digit, plus 1. Grp 20 gives
                            // 4 * 1 + (1 + 1) = 6, matching 1 << 5 = 0x20. Grp 4 gives 0 + (2 + 1)
                            // = 3, and Grp 100 gives 8 + 1 = 9. Math.Max keeps the result at least
                            // 1.
                            workingReg.GroupDecimal = Math.Max(1u, (uint)(4 * (reg.Grp.ToString().Length - 1)) + (uint)(Math.Log(Convert.ToDouble(reg.Grp.ToString().Substring(0, 1)), 2.0) + 1));
                        }
                    }
                    if (reg.Igrp != null)
                    {
                        // Igrp goes through the same two decodings as Grp. 80 gives 4 + (3 + 1) =
                        // 8, while 16 is read as a mask whose highest bit is 4, giving 5.
                        if (reg.Igrp > 8 && (reg.Igrp % 10) > 0)
                        {
                            for (int i = 31; i >= 0; i--)
                            {
                                if ((reg.Igrp >> i) > 0)
                                {
                                    workingReg.IoTGroupDecimal = (uint)(i + 1);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            workingReg.IoTGroupDecimal = Math.Max(0u, (uint)(4 * (reg.Igrp.ToString().Length - 1)) + (uint)(Math.Log(Convert.ToDouble(reg.Igrp.ToString().Substring(0, 1)), 2.0) + 1));
                        }
                    }
                    if (reg.Iot != null)
                    {
                        // Each IoTValue member whose byte value shares a bit with Iot is ORed into
                        // the presenter. Bits that match no member are dropped, and a member whose
                        // value is 0 never matches.
                        foreach (LocalRegister.IoTValue value in (LocalRegister.IoTValue[])Enum.GetValues(typeof(LocalRegister.IoTValue)))
                        {
                            if ((reg.Iot & Convert.ToByte(value)) > 0)
                            {
                                workingReg.IoT |= value;
                            }
                        }
                    }
                    if (reg.Cntr != null)
                    {
                        // Any Cntr value is stored as the counter, but only a positive value also
                        // switches the presenter into counter mode.
                        workingReg.Counter = Convert.ToInt32(reg.Cntr);
                        if (reg.Cntr > 0)
                        {
                            workingReg.ConstOrCounter = LocalRegister.ConstantOrCounter.Counter;
                        }
                    }
                    // A reset value is applied only to presenters classified as reset registers
                    // above; on other registers the attribute is ignored.
                    if (workingReg.IsResetRegister && reg.Reset != null)
                    {
                        workingReg.Reset = (int)reg.Reset;
                        workingReg.ResetOrConstOrCounter = LocalRegister.ResetOrCounterOrConstant.Reset;
                    }
                    // The old presenter object leaves LocalRegSet here. Handlers that
                    // FileChangedHandler attached to it are not carried over to the new one.
                    LocalRegSet[workingReg.ID] = workingReg;
                }
            }
            // The display list is read from the first Lcd_Params element only, and only when that
            // element has a Reg child.
            if (xmlSchema.Lcd_Paramss.Count > 0 && (xmlSchema.Lcd_Paramss[0].Reg != null))
            {
                AddToAppWatcherAction?.Report("Parsing ordered display registers");
                // Num is a comma-separated list, and empty entries are dropped. A non-numeric
                // entry makes Convert.ToInt32 throw. The cut at 50 happens before the range check,
                // so rejected IDs still use up entries. Example on a IXNORIA700: "12,,950,1001" fills
                // slots with 12 and 1001; 950 lies in no accepted range.
                var TempList = xmlSchema.Lcd_Paramss[0].Reg.Num.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(reg => Convert.ToInt32(reg)).Take(MaxNumberOfLCDRegisters);
                // count indexes the display slots and advances only on accepted IDs, so accepted
                // IDs fill slots from index 0 in list order with no gaps. Take(50) keeps count
                // below the 50 slots SetupRegisters created. Slots after the last accepted ID stay
                // 0 from Clear.
                int count = 0;
                foreach (int reg in TempList)
                {
                    if (InRange(reg) == RegisterGroup.Float ||
                        InRange(reg) == RegisterGroup.Integer ||
                        InRange(reg) == RegisterGroup.Integer2)
                    {
                        // The slot setter repeats the same range check, so an ID accepted here is
                        // always stored.
                        DisplayRegisterCollection[count].LocalRegister = reg;
                        count++;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Performs the same steps as LoadElementsFromNewSchema over the older schema object model.
        /// A null schema gives false; otherwise Clear runs, matching Local_Regs entries replace
        /// presenters, and the Lcd_Params list fills the display slots in order.
        /// </summary>
        public bool LoadElementsFromOldSchema(LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            if (xmlSchema == null)
            {
                return false;
            }
            //Local registers
            Clear();
            AddToAppWatcherAction = prog;
            // As in the newer loader, entries come from the first Local_Regs element only, and
            // only when it carries Regs.
            if ((xmlSchema.Local_Regss.Count > 0) && (xmlSchema.Local_Regss[0].Regs != null))
            {
                AddToAppWatcherAction?.Report("Parsing registers");
                foreach (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Local_RegsElm.RegElm reg in xmlSchema.Local_Regss[0].Regs.Where(
                    (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Local_RegsElm.RegElm reg) => reg.Num != null && LocalRegSet.ContainsKey(Convert.ToInt32(reg.Num))))
                {
                    int ID = Convert.ToInt32(reg.Num);
                    // Kind selection on a DXMR1108K: 12850 is in the reset list and becomes Reset,
                    // 11999 lies inside 1 to 12000 and becomes IOLink, and 12500 becomes Normal.
                    LocalRegisterPresenter workingReg = new LocalRegisterPresenter(ID, "", LocalRegSet[Convert.ToInt32(reg.Num)].IsFloat, ResetRegisterOptions[currentDeviceType.ToString()].Contains(ID) ? LocalRegisterPresenter.RegisterIs.Reset : (ID >= FirstIOLinkRegister && ID <= LastIOLinkRegister) ? LocalRegisterPresenter.RegisterIs.IOLink : LocalRegisterPresenter.RegisterIs.Normal)
                    {
                        TagAttributePresent = false
                    };
                    //Misc pieces of data
                    if (reg.Lcd != null)
                    {
                        workingReg.LCDPerms = Convert.ToInt32(reg.Lcd);
                    }
                    if (reg.Logfiles != null)
                    {
                        workingReg.LogFiles = (uint)reg.Logfiles;
                    }
                    if (reg.MapEIP != null)
                    {
                        workingReg.ProtocolConv = Convert.ToInt32(reg.MapEIP);
                    }
                    if (reg.Unsigned != null)
                    {
                        workingReg.Signed = !Convert.ToBoolean(reg.Unsigned);
                    }
                    if (reg.Cloudio != null)
                    {
                        workingReg.CloudIO = Convert.ToInt32(reg.Cloudio);
                    }
                    if (reg.Perms != null)
                    {
                        workingReg.WebPerms = Convert.ToInt32(reg.Perms);
                    }
                    // Explicit permissions are read first, so this default applies only when Perms
                    // was absent or resolved to None.
                    if (workingReg.CloudIO == 1 && workingReg.WebPermsEnum == LocalRegister.Perms.None)
                    {
                        workingReg.WebPermsEnum = LocalRegister.Perms.Read_Write;
                    }
                    if (reg.Default_ != null)
                    {
                        workingReg.DefaultValue = (double)reg.Default_;
                    }
                    if (reg.Timeout != null)
                    {
                        workingReg.ServerTimeOut = (double)reg.Timeout;
                    }
                    if (reg.Scale_Type != null)
                    {
                        workingReg.ScaleType = reg.Scale_Type;
                    }
                    if (reg.Scale_Using != null)
                    {
                        workingReg.ScaleValue = (double)reg.Scale_Using;
                    }
                    if (reg.Scale_Offset != null)
                    {
                        workingReg.ScaleOffset = (double)reg.Scale_Offset;
                    }
                    if (reg.Units != null)
                    {
                        workingReg.Units = reg.Units;
                    }
                    if (reg.Numtype != null)
                    {
                        workingReg.NumType = reg.Numtype;
                    }
                    if (reg.Name != null)
                    {
                        workingReg.Name = reg.Name;
                    }
                    if (reg.Tag != null)
                    {
                        workingReg.Tag = reg.Tag;
                    }
                    workingReg.TagAttributePresent = reg.Tag != null;
                    if (reg.Grp != null)
                    {
                        // Example: 1000 ends in 0, so it is decoded as text: 4 * 3 + 1 = 13, which
                        // is the value saved for GroupDecimal 13 (1 << 12 = 0x1000). 17 is above 8
                        // and ends in 7, so it is read as a mask whose highest bit is 4, giving 5.
                        if (reg.Grp > 8 && (reg.Grp % 10) > 0)
                        {
                            for (int i = 31; i >= 0; i--)
                            {
                                if ((reg.Grp >> i) > 0)
                                {
                                    workingReg.GroupDecimal = (uint)(i + 1);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            workingReg.GroupDecimal = Math.Max(1u, (uint)(4 * (reg.Grp.ToString().Length - 1)) + (uint)(Math.Log(Convert.ToDouble(reg.Grp.ToString().Substring(0, 1)), 2.0) + 1));
                        }
                    }
                    if (reg.Igrp != null)
                    {
                        if (reg.Igrp > 8 && (reg.Igrp % 10) > 0)
                        {
                            for (int i = 31; i >= 0; i--)
                            {
                                if ((reg.Igrp >> i) > 0)
                                {
                                    workingReg.IoTGroupDecimal = (uint)(i + 1);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Example: Igrp 8 is not above 8, so it is decoded as text: 0 + (3 +
                            // 1) = 4, the value saved for IoTGroupDecimal 4.
                            workingReg.IoTGroupDecimal = Math.Max(0u, (uint)(4 * (reg.Igrp.ToString().Length - 1)) + (uint)(Math.Log(Convert.ToDouble(reg.Igrp.ToString().Substring(0, 1)), 2.0) + 1));
                        }
                    }
                    if (reg.Iot != null)
                    {
                        // Every defined IoTValue member is tested against the raw byte, so the
                        // result is the union of all matching flags.
                        foreach (LocalRegister.IoTValue value in (LocalRegister.IoTValue[])Enum.GetValues(typeof(LocalRegister.IoTValue)))
                        {
                            if ((reg.Iot & Convert.ToByte(value)) > 0)
                            {
                                workingReg.IoT |= value;
                            }
                        }
                    }
                    if (reg.Cntr != null)
                    {
                        workingReg.Counter = Convert.ToInt32(reg.Cntr);
                        if (reg.Cntr > 0)
                        {
                            workingReg.ConstOrCounter = LocalRegister.ConstantOrCounter.Counter;
                        }
                    }
                    // Counter and reset attributes are applied independently. A reset register
                    // carrying both gets the counter value as well as the reset value, and both
                    // mode properties are set.
                    if (workingReg.IsResetRegister && reg.Reset != null)
                    {
                        workingReg.Reset = (int)reg.Reset;
                        workingReg.ResetOrConstOrCounter = LocalRegister.ResetOrCounterOrConstant.Reset;
                    }
                    // Replaces the presenter under its ID, as in the newer loader.
                    LocalRegSet[workingReg.ID] = workingReg;
                }
            }
            if (xmlSchema.Lcd_Paramss.Count > 0 && (xmlSchema.Lcd_Paramss[0].Reg != null))
            {
                AddToAppWatcherAction?.Report("Parsing ordered display registers");
                // Example on a DXMR904K: "12001,500,13002,13001" fills slots with 12001 and 13001.
                // 500 is an IO-Link ID and 13002 is an even float word, so both are skipped.
                var TempList = xmlSchema.Lcd_Paramss[0].Reg.Num.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(reg => Convert.ToInt32(reg)).Take(MaxNumberOfLCDRegisters);
                int count = 0;
                foreach (int reg in TempList)
                {
                    if (InRange(reg) == RegisterGroup.Float ||
                        InRange(reg) == RegisterGroup.Integer ||
                        InRange(reg) == RegisterGroup.Integer2)
                    {
                        DisplayRegisterCollection[count].LocalRegister = reg;
                        count++;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the register and display parts of the newer schema from the current model. The
        /// first Local_Regs element is always replaced with an empty one, so earlier entries are
        /// dropped. Each register that is in use, has a nonzero reset or is a counter is written
        /// only with attributes that differ from LocalRegister.DefaultRegister. Returns true; a
        /// null schema throws NullReferenceException at the first access.
        /// </summary>
        public bool AddElementsToSchema(LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm xmlSchema, ExternalCommsFile.CloudPushMethod pushMethod = ExternalCommsFile.CloudPushMethod.HTTP)
        {
            if (xmlSchema.Local_Regss.Count == 0)
            {
                xmlSchema.Local_Regss.Add(new LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm());
            }
            else
            {
                xmlSchema.Local_Regss[0] = new LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm();
            }
            AddToAppWatcherAction?.Report("Add registers");
            // Every attribute is compared with this default register, so an attribute equal to its
            // default is left out of the XML.
            LocalRegister defReg = LocalRegister.DefaultRegister;
            // Sorting by ID makes the written reg elements ascending, whatever order the
            // dictionary enumerates in.
            List<LocalRegisterPresenter> regionList = LocalRegSet.Values.Where((LocalRegisterPresenter reg) => (reg.InUse || (reg.IsResetRegister && reg.Reset != 0) || reg.IsCounter)).OrderBy(reg => reg.ID).ToList();
            foreach (LocalRegisterPresenter lreg in regionList)
            {
                LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm.RegElm workingReg = new LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm.RegElm();
                // A register is emitted only when at least one attribute besides Num is set. Num
                // is always filled, but it does not count.
                bool wasSomethingInUse = false;
                if (lreg.CloudIO != 0)
                {
                    wasSomethingInUse = true;
                    workingReg.Cloudio = Convert.ToByte(lreg.CloudIO);
                }
                // DefaultValue is written whenever it is nonzero, for float and integer registers
                // alike.
                if ((lreg.IsFloat && lreg.DefaultValue != 0) || (!lreg.IsFloat && lreg.DefaultValue != 0))
                {
                    wasSomethingInUse = true;
                    workingReg.Default_ = lreg.DefaultValue;
                }
                if (lreg.LCDPerms != defReg.LCDPerms)
                {
                    wasSomethingInUse = true;
                    workingReg.Lcd = Convert.ToByte(lreg.LCDPerms);
                }
                if (lreg.LogFiles != defReg.LogFiles)
                {
                    wasSomethingInUse = true;
                    workingReg.Logfiles = lreg.LogFiles;
                }
                // ProtocolConv is an int, so it is compared with the default's ProtocolConvEnum
                // cast to int.
                if (lreg.ProtocolConv != (int)defReg.ProtocolConvEnum)
                {
                    wasSomethingInUse = true;
                    workingReg.MapEIP = Convert.ToByte(lreg.ProtocolConv);
                }
                // Num is a UInt16. Register IDs in the range tables go no higher than 20000,
                // within that limit; Convert.ToUInt16 throws OverflowException above 65535.
                workingReg.Num = Convert.ToUInt16(lreg.ID);
                // Scale offset and scale value are written only inside this block. They reach the
                // XML only when the scale type differs from the default, and each only when it is
                // nonzero.
                if (lreg.ScaleType != defReg.ScaleType)
                {
                    wasSomethingInUse = true;
                    if ((lreg.IsFloat && lreg.ScaleOffset != 0) || (!lreg.IsFloat && lreg.ScaleOffset != 0))
                    {
                        workingReg.Scale_Offset = lreg.ScaleOffset;
                    }
                    workingReg.Scale_Type = lreg.ScaleType;
                    if ((lreg.IsFloat && lreg.ScaleValue != 0) || (!lreg.IsFloat && lreg.ScaleValue != 0))
                    {
                        workingReg.Scale_Using = lreg.ScaleValue;
                    }
                }
                if (lreg.ServerTimeOut != defReg.ServerTimeOut)
                {
                    wasSomethingInUse = true;
                    workingReg.Timeout = lreg.ServerTimeOut;
                }
                // Unsigned is written only for integer registers, so the Signed value of a float
                // is never saved.
                if (!lreg.IsFloat && lreg.Signed != defReg.Signed)
                {
                    wasSomethingInUse = true;
                    workingReg.Unsigned = Convert.ToByte(!lreg.Signed);
                }
                if (lreg.WebPerms != defReg.WebPerms)
                {
                    wasSomethingInUse = true;
                    workingReg.Perms = Convert.ToByte(lreg.WebPerms);
                }
                // A units string that is blank, equal to the default or equal to "None" is left
                // out.
                if (!String.IsNullOrWhiteSpace(lreg.Units) && lreg.Units != defReg.Units && lreg.Units != "None")
                {
                    wasSomethingInUse = true;
                    workingReg.Units = lreg.Units;
                }
                if (!String.IsNullOrWhiteSpace(lreg.NumType) && lreg.NumType != defReg.NumType)
                {
                    wasSomethingInUse = true;
                    workingReg.Numtype = lreg.NumType;
                }
                if (!String.IsNullOrWhiteSpace(lreg.Name) && lreg.Name != defReg.Name)
                {
                    wasSomethingInUse = true;
                    workingReg.Name = lreg.Name;
                }
                if (!String.IsNullOrWhiteSpace(lreg.Tag) && lreg.Tag != defReg.Tag)
                {
                    wasSomethingInUse = true;
                    workingReg.Tag = lreg.Tag;
                }
                if (lreg.GroupDecimal != defReg.GroupDecimal)
                {
                    wasSomethingInUse = true;
                    // Encodes the 1-based bit position as hex digits stored as a decimal number.
                    // GroupDecimal 6 gives 1 << 5 = 32, hex "20", stored as 20; GroupDecimal 9
                    // gives 256, "100", stored as 100. Powers of two in hex are 1, 2, 4 or 8
                    // followed by zeros, so ToUInt32 never meets A to F. GroupDecimal 0 is held at
                    // shift 0 and gives 1.
                    workingReg.Grp = Convert.ToUInt32((1 << Math.Max(0, (int)Math.Min(int.MaxValue, lreg.GroupDecimal) - 1)).ToString("X"));
                }
                // PushMQTT alone marks the register for output, even with no IoT group. Igrp is
                // written only for a positive IoTGroupDecimal, using the same encoding as Grp.
                if (lreg.PushMQTT)
                {
                    wasSomethingInUse = true;
                    if (lreg.IoTGroupDecimal > 0)
                    {
                        workingReg.Igrp = Convert.ToUInt32((1 << Math.Max(0, (int)Math.Min(int.MaxValue, lreg.IoTGroupDecimal) - 1)).ToString("X"));
                    }
                }
                // The flag is ORed into the presenter itself, so after a save with MQTT_SparkplugB
                // it stays set in the in-memory model.
                if (pushMethod == ExternalCommsFile.CloudPushMethod.MQTT_SparkplugB)
                {
                    //Need to force Publish on Change... mainly for VFDs.  The other publish modes can send more frequent updates than the cloud can accept in constellation.
                    lreg.IoT |= LocalRegister.IoTValue.PublishOnChange;
                }
                // This comparison runs after the forced flag. Under MQTT_SparkplugB, a register
                // whose default IoT lacks PublishOnChange therefore always gets an Iot attribute.
                if (lreg.IoT != defReg.IoT)
                {
                    wasSomethingInUse = true;
                    workingReg.Iot = Convert.ToByte(lreg.IoT);
                }
                // Counter and reset are exclusive in the output. A counter register never writes
                // Reset, even when it is also a reset register with a nonzero reset.
                if (lreg.IsCounter)
                {
                    wasSomethingInUse = true;
                    workingReg.Cntr = Convert.ToByte(lreg.Counter);
                }
                else if (lreg.IsResetRegister && lreg.IsReset)
                {
                    wasSomethingInUse = true;
                    workingReg.Reset = lreg.Reset;
                }
                if (wasSomethingInUse)
                {
                    xmlSchema.Local_Regss[0].Regs.Add(workingReg);
                }
            }
            //Lcd Params
            AddToAppWatcherAction?.Report("Add ordered display registers");
            // Keeps slots that have a nonzero ID and whose presenter has LCD permissions above 0.
            // Distinct drops repeated IDs but keeps the position of the first occurrence, and the
            // list is capped at 50. An ID no longer in LocalRegSet resolves to NullRegister here.
            List<int> regionListInUse = DisplayRegisterCollection.Where((DisplayRegister x) => (x.LocalRegister != 0 && x.CurrentRegisterPresenter.LCDPermsEnum > 0)).Select(x => x.LocalRegister).Distinct().Take(MaxNumberOfLCDRegisters).ToList();
            // When no slot is in use, an existing Lcd_Params element in the schema is removed.
            if (regionListInUse.Count > 0)
            {
                if (xmlSchema.Lcd_Paramss.Count == 0)
                {
                    xmlSchema.Lcd_Paramss.Add(new LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Lcd_ParamsElm());
                }
                else
                {
                    xmlSchema.Lcd_Paramss[0] = new LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Lcd_ParamsElm();
                }
                var reg = new StringBuilder();
                foreach (int i in regionListInUse)
                {
                    reg.Append(i.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    // Because the list is distinct, only the final ID matches Last(), so commas
                    // fall only between IDs: 12, 1001 and 5003 give "12,1001,5003".
                    // InvariantCulture keeps the digits free of group separators.
                    if (i != regionListInUse.Last())
                    {
                        reg.Append(",");
                    }
                }
                // The new Lcd_Params element carries only the Reg child holding this list.
                xmlSchema.Lcd_Paramss[0].Reg = new LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Lcd_ParamsElm.RegElm() { Num = reg.ToString() };
            }
            else
                xmlSchema.Lcd_Paramss.Clear();
            return true;
        }

        // Declare an event handler for the FileChanged event.
        public EventHandler FileChangedHandler
        {
            get { return fileChangedHandler; }
            // Moves the handler across every presenter currently in LocalRegSet: the previous
            // handler is unsubscribed first, then the new one, if any, is subscribed. Setting null
            // only detaches. Presenters that SetupRegisters adds later, or that the load methods
            // swap in, are not touched by this setter.
            set
            {
                // Update the FileChanged property in any of our local registers
                foreach (IFileChanged reg in LocalRegSet.Values)
                {
                    if (fileChangedHandler != null)
                    {
                        reg.FileChanged -= fileChangedHandler;
                    }
                    if (value != null)
                    {
                        reg.FileChanged += value;
                    }
                }
                // Stored last so that the loop above can still see the previous handler to remove.
                fileChangedHandler = value;
            }
        }
        #endregion
        /// <summary>
        /// The per-type tables are built first because the range properties,
        /// InitializeVirtualRegisters and SetupRegisters all read them through currentDeviceType.
        /// Every table needs an entry for every IXNORIAPrefix name; otherwise the range properties
        /// throw KeyNotFoundException for that type.
        /// </summary>
        public RegisterFile(IProgress<string> updateAction = null, bool isTemporaryInstance = false)
        {
            // The reset IDs lie inside each type's integer block: 846 to 850 within 1 to 900, and
            // 12846 to 12850 within 12001 to 12900. Only the integer loop of SetupRegisters ever
            // creates Reset presenters.
            ResetRegisterOptions = new Dictionary<string, int[]>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    new int[0] },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   new int[]  { 12846, 12847, 12848, 12849, 12850 } },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  new int[]  { 846, 847, 848, 849, 850 } },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  new int[]  { 12846, 12847, 12848, 12849, 12850 } }
            };
            // IO-Link IDs exist only on DXMR904K and DXMR1108K. Everywhere else the bound is null,
            // so SetupRegisters skips the IO-Link loop and InRange never returns IOLink.
            FirstIOLinkRegisterOptions = new Dictionary<string, int?>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      null },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   null },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  null },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  1 }
            };
            LastIOLinkRegisterOptions = new Dictionary<string, int?>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      null },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   12000},
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   null },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  null },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  12000}
            };
            IOLinkRegisterStepOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  1 }
            };
            // The shifted types move the integer block up by 12000, to 12001 through 12900, which
            // leaves 1 to 12000 to IO-Link.
            FirstIntRegisterOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   12001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  1},
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  12001 }
            };
            // Unknown ends its integer block at 1, giving a one-register block.
            LastIntRegisterOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    900 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    900 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      900 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   900+12000 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   900 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    900 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  900 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  900+12000 }
            };
            IntegerRegisterStepOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  1 }
            };
            FirstFloatRegisterOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    1001 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      1001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   13001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   1001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    1001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  1001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  13001 }
            };
            // Float ends are 1899 on IXNORIA100, IXNORIA100A1 and IXNORIA150, 4999 on most other
            // types, and 16999 on the shifted ones. With a step of 2, a IXNORIA700 has (4999 -
            // 1001) / 2 + 1 = 2000 float presenters.
            LastFloatRegisterOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     1899 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   1899 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     1899 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     4999 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    4999 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  4999 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  4999 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    4999 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    4999 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      4999 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   16999 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   4999 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    4999 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  4999 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  16999 }
            };
            // A step of 2 makes SetupRegisters create only odd first words. Unknown uses 1, and
            // its float block is the single ID 1001.
            FloatRegisterStepOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    2 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    2 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      2 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   2 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   2 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    2 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  2 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  2 }
            };
            // A second integer block exists only where both ends are non-null; Unknown, IXNORIA100,
            // IXNORIA100A1 and IXNORIA150 have none.
            SecondIntRegSetFirstOptions = new Dictionary<string, int?>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     5001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    5001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  5001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  5001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    5001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    5001 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      5001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   17001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   5001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    5001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  5001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  17001 }

            };
            // With second-integer ends of 8000, a IXNORIA700 holds 900 + 2000 + 3000 = 5900
            // presenters. A DXMR904K adds 12000 IO-Link IDs to its shifted blocks, for 17900.
            SecondIntRegSetLastOptions = new Dictionary<string, int?>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     null },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     8000 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    8000 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  8000 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  8000 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    8000 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    8000 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      8000 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   20000 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   8000 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    8000 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  8000 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  20000 }
            };
            // InitializeVirtualRegisters subtracts one from this base and adds fixed offsets to
            // it.
            FirstVirtualRegisterOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    10001 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      10001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   22001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   10001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    10001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  10001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  22001 }
            };
            LastVirtualRegisterOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    10001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    30001 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    30001 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      30001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   42001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   30001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    30001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  30001 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  42001 }
            };
            VirtualRegisterStepOptions = new Dictionary<string, int>
            {
                { FirmwareNotification.IXNORIAPrefix.Unknown.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA100A1.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA150.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA700.ToString(),     1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1000.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.IXNORIA1500.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.R70ER.ToString(),      1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904K.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR904M.ToString(),   1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90x.ToString(),    1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR90X1E.ToString(),  1 },
                { FirmwareNotification.IXNORIAPrefix.DXMR1108K.ToString(),  1 }
            };
            // Unknown is set before anything reads the tables through the range properties.
            currentDeviceType = FirmwareNotification.IXNORIAPrefix.Unknown;
            // The collections are created before InitializeVirtualRegisters and SetupRegisters run
            // and fill them.
            LocalRegSet = new Dictionary<int, LocalRegisterPresenter>();
            EIPOutputs = new ObservableCollection<LocalRegisterPresenter>();
            EIPInputs = new ObservableCollection<LocalRegisterPresenter>();
            // Builds the virtual set for Unknown, based at 10001.
            InitializeVirtualRegisters();
            fileChangedHandler = null;

            // Register for the event handlers.
            if(!isTemporaryInstance)
            {
                // A temporary instance skips these assignments, so the static presenter
                // collections keep pointing at whichever instance assigned them last.
                LocalRegisterPresenter.EIPInputs = EIPInputs;
                LocalRegisterPresenter.EIPOutputs = EIPOutputs;
            }

            // The list must exist before SetupRegisters runs, because RemoveUnneededRegisters
            // clears it and SetupRegisters then adds the 50 slots.
            DisplayRegisterCollection = new List<DisplayRegister>();
            AddToAppWatcherAction = updateAction;
            // For Unknown this creates only two presenters, integer 1 and float 1001, with no
            // reset registers and no IO-Link.
            SetupRegisters(ResetRegisterOptions[currentDeviceType.ToString()]);
        }
        #region "VirtualRegisters"
        /// <summary>
        /// Keys are offsets from firstRegister, one below the type's first virtual register, so
        /// offset n maps to FirstVirtualRegister + n - 1. On a IXNORIA700, offset 1 is 10001 and offset
        /// 10001 (Socket 0 connection attempts) is 20001; on an R904K they are 22001 and 32001. The
        /// set is rebuilt on every type change because the base moves.
        /// </summary>
        private void InitializeVirtualRegisters()
        {
            // The base is 10000 on a IXNORIA700 and 22000 on a DXMR904K, so every key below is
            // that base plus a fixed offset.
            int firstRegister = FirstVirtualRegisterOptions[currentDeviceType.ToString()] - 1;
            #region "old virtual registers"
            // Each VirtualRegister is built with the same absolute ID used as its key. The fixed
            // list covers offsets 1 to 132, the map counters at whole thousands from 1000 to 9000,
            // and socket entries in each block from 10001 to 14020.
            VirtualRegisters = new Dictionary<int, VirtualRegister>()
            {
                { firstRegister + 1 , new VirtualRegister(firstRegister + 1 , "GPS latitude direction")},
                { firstRegister + 2 , new VirtualRegister(firstRegister + 2 , "GPS latitude")},
                { firstRegister + 3 , new VirtualRegister(firstRegister + 3 , "GPS longitude direction")},
                { firstRegister + 4 , new VirtualRegister(firstRegister + 4 , "GPS longitude")},
                { firstRegister + 11 , new VirtualRegister(firstRegister + 11 , "Resync timer")},
                { firstRegister + 12 , new VirtualRegister(firstRegister + 12 , "Resync timer")},
                { firstRegister + 13 , new VirtualRegister(firstRegister + 13 , "Resync timer rollover")},
                { firstRegister + 14 , new VirtualRegister(firstRegister + 14 , "Resync timer rollover")},
                { firstRegister + 15 , new VirtualRegister(firstRegister + 15 , "Reboot cause")},
                { firstRegister + 16 , new VirtualRegister(firstRegister + 16 , "Reboot type")},
                { firstRegister + 17 , new VirtualRegister(firstRegister + 17 , "Watchdog reset count")},
                { firstRegister + 18 , new VirtualRegister(firstRegister + 18 , "Watchdog reset count")},
                { firstRegister + 21 , new VirtualRegister(firstRegister + 21 , "IO board battery voltage (mV)")},
                { firstRegister + 22 , new VirtualRegister(firstRegister + 22 , "Incoming supply mV")},
                { firstRegister + 23 , new VirtualRegister(firstRegister + 23 , "Cutoff feature  (0/1/2)")},
                { firstRegister + 24 , new VirtualRegister(firstRegister + 24 , "Charging Current mA")},
                { firstRegister + 25 , new VirtualRegister(firstRegister + 25 , "HTTP push SSL acquires")},
                { firstRegister + 26 , new VirtualRegister(firstRegister + 26 , "HTTP push SSL acquires")},
                { firstRegister + 27 , new VirtualRegister(firstRegister + 27 , "HTTP push SSL releases")},
                { firstRegister + 28 , new VirtualRegister(firstRegister + 28 , "HTTP push SSL releases")},
                { firstRegister + 29 , new VirtualRegister(firstRegister + 29 , "HTTP push SSL forced releases")},
                { firstRegister + 30 , new VirtualRegister(firstRegister + 30 , "HTTP push SSL forced releases")},
                { firstRegister + 31 , new VirtualRegister(firstRegister + 31 , "HTTP push attempts")},
                { firstRegister + 32 , new VirtualRegister(firstRegister + 32 , "HTTP push attempts")},
                { firstRegister + 33 , new VirtualRegister(firstRegister + 33 , "HTTP push successes")},
                { firstRegister + 34 , new VirtualRegister(firstRegister + 34 , "HTTP push successes")},
                { firstRegister + 35 , new VirtualRegister(firstRegister + 35 , "HTTP push failures")},
                { firstRegister + 36 , new VirtualRegister(firstRegister + 36 , "HTTP push failures")},
                { firstRegister + 37 , new VirtualRegister(firstRegister + 37 , "HTTP push last status")},
                { firstRegister + 38 , new VirtualRegister(firstRegister + 38 , "HTTP push last status")},
                { firstRegister + 39 , new VirtualRegister(firstRegister + 39 , "Cellular signal stength")},
                { firstRegister + 40 , new VirtualRegister(firstRegister + 40 , "Cellular signal stength")},
                { firstRegister + 51 , new VirtualRegister(firstRegister + 51 , "Reset source")},
                { firstRegister + 52 , new VirtualRegister(firstRegister + 52 , "Reset source")},
                { firstRegister + 53 , new VirtualRegister(firstRegister + 53 , "Reset count")},
                { firstRegister + 54 , new VirtualRegister(firstRegister + 54 , "Reset count")},
                { firstRegister + 55 , new VirtualRegister(firstRegister + 55 , "Alarms, SMTP, attempt count 1")},
                { firstRegister + 56 , new VirtualRegister(firstRegister + 56 , "Alarms, SMTP, attempt count 2")},
                { firstRegister + 57 , new VirtualRegister(firstRegister + 57 , "Alarms, SMTP, fail count 1")},
                { firstRegister + 58 , new VirtualRegister(firstRegister + 58 , "Alarms, SMTP, fail count 2")},
                { firstRegister + 59 , new VirtualRegister(firstRegister + 59 , "Alarms, SMS, attempt count 1")},
                { firstRegister + 60 , new VirtualRegister(firstRegister + 60 , "Alarms, SMS, attempt count 2")},
                { firstRegister + 61 , new VirtualRegister(firstRegister + 61 , "Alarms, SMS, fail count 1")},
                { firstRegister + 62 , new VirtualRegister(firstRegister + 62 , "Alarms, SMS, fail count 2")},
                { firstRegister + 100 , new VirtualRegister(firstRegister + 100 , "Number of readmaps in default")},
                { firstRegister + 101 , new VirtualRegister(firstRegister + 101 , "Number of readmap successes")},
                { firstRegister + 102 , new VirtualRegister(firstRegister + 102 , "Number of readmap timeouts")},
                { firstRegister + 103 , new VirtualRegister(firstRegister + 103 , "Number of readmap errors")},
                { firstRegister + 104 , new VirtualRegister(firstRegister + 104 , "Readmap success streak")},
                { firstRegister + 105 , new VirtualRegister(firstRegister + 105 , "Number of writemap successes")},
                { firstRegister + 106 , new VirtualRegister(firstRegister + 106 , "Number of writemap timeouts")},
                { firstRegister + 107 , new VirtualRegister(firstRegister + 107 , "Number of writemap errors")},
                { firstRegister + 108 , new VirtualRegister(firstRegister + 108 , "Writemap success streak")},
                { firstRegister + 109 , new VirtualRegister(firstRegister + 109 , "Number of passthru successes")},
                { firstRegister + 110 , new VirtualRegister(firstRegister + 110 , "Number of passthru timeouts")},
                { firstRegister + 111 , new VirtualRegister(firstRegister + 111 , "Number of passthru errors")},
                { firstRegister + 112 , new VirtualRegister(firstRegister + 112 , "Passthru success streak")},
                { firstRegister + 113 , new VirtualRegister(firstRegister + 113 , "Number of 43 buffer successes")},
                { firstRegister + 114 , new VirtualRegister(firstRegister + 114 , "Number of 43 buffer timeouts")},
                { firstRegister + 115 , new VirtualRegister(firstRegister + 115 , "Number of 43 buffer errors")},
                { firstRegister + 116 , new VirtualRegister(firstRegister + 116 , "43 buffer success streak")},
                { firstRegister + 117 , new VirtualRegister(firstRegister + 117 , "Cellular - EARFCN")},
                { firstRegister + 118 , new VirtualRegister(firstRegister + 118 , "Cellular - RSRP")},
                { firstRegister + 119 , new VirtualRegister(firstRegister + 119 , "Cellular - RSSI")},
                { firstRegister + 120 , new VirtualRegister(firstRegister + 120 , "Cellular - RSRQ")},
                { firstRegister + 121 , new VirtualRegister(firstRegister + 121 , "Cellular - DRX")},
                { firstRegister + 122 , new VirtualRegister(firstRegister + 122 , "Cellular - MM")},
                { firstRegister + 123 , new VirtualRegister(firstRegister + 123 , "Cellular - RRC")},
                { firstRegister + 124 , new VirtualRegister(firstRegister + 124 , "Cellular - SD")},
                { firstRegister + 125 , new VirtualRegister(firstRegister + 125 , "Cellular - ABND")},
                { firstRegister + 126 , new VirtualRegister(firstRegister + 126 , "Cellular - T1")},
                { firstRegister + 127 , new VirtualRegister(firstRegister + 127 , "Cellular - T2")},
                { firstRegister + 128 , new VirtualRegister(firstRegister + 128 , "Cellular - SINR")},
                { firstRegister + 129 , new VirtualRegister(firstRegister + 129 , "Cellular - TXPWR")},
                { firstRegister + 130 , new VirtualRegister(firstRegister + 130 , "Cellular - TAC")},
                { firstRegister + 131 , new VirtualRegister(firstRegister + 131 , "Cellular - RAC")},
                { firstRegister + 132 , new VirtualRegister(firstRegister + 132 , "Cellular - CID")},

                { firstRegister + 1000 , new VirtualRegister(firstRegister + 1000 , "Readmap success count")},
                { firstRegister + 2000 , new VirtualRegister(firstRegister + 2000 , "Writemap success count")},
                { firstRegister + 3000 , new VirtualRegister(firstRegister + 3000 , "Readmap timeout count")},
                { firstRegister + 4000 , new VirtualRegister(firstRegister + 4000 , "Writemap timeout count")},
                { firstRegister + 5000 , new VirtualRegister(firstRegister + 5000 , "Readmap error count")},
                { firstRegister + 6000 , new VirtualRegister(firstRegister + 6000 , "Writemap error count")},
                { firstRegister + 7000 , new VirtualRegister(firstRegister + 7000 , "Readmap success streak")},
                { firstRegister + 8000 , new VirtualRegister(firstRegister + 8000 , "Writemap success streak")},
                { firstRegister + 9000 , new VirtualRegister(firstRegister + 9000 , "Readmap is in default")},

                { firstRegister + 10001 , new VirtualRegister(firstRegister + 10001, "Socket 0 connection attempts")},
                { firstRegister + 10003 , new VirtualRegister(firstRegister + 10003, "Socket 0 connections")},
                { firstRegister + 10005 , new VirtualRegister(firstRegister + 10005, "Socket 0 disconnections")},
                { firstRegister + 10007 , new VirtualRegister(firstRegister + 10007, "Socket 0 transmits")},
                { firstRegister + 10009 , new VirtualRegister(firstRegister + 10009, "Socket 0 receives")},
                { firstRegister + 10011 , new VirtualRegister(firstRegister + 10011, "Socket 0 resolver attempts (reserved)")},
                { firstRegister + 10013 , new VirtualRegister(firstRegister + 10013, "Socket 0 resolvers (reserved)")},
                { firstRegister + 10014 , new VirtualRegister(firstRegister + 10014, "Reserved")},
                { firstRegister + 10015 , new VirtualRegister(firstRegister + 10015, "Reserved")},
                { firstRegister + 10016 , new VirtualRegister(firstRegister + 10016, "Reserved")},
                { firstRegister + 10017 , new VirtualRegister(firstRegister + 10017, "Reserved")},
                { firstRegister + 10018 , new VirtualRegister(firstRegister + 10018, "Reserved")},
                { firstRegister + 10019 , new VirtualRegister(firstRegister + 10019, "Reserved")},
                { firstRegister + 10020 , new VirtualRegister(firstRegister + 10020, "Reserved")},

                { firstRegister + 11001 , new VirtualRegister(firstRegister + 11001, "Socket 1 connection attempts")},
                { firstRegister + 11003 , new VirtualRegister(firstRegister + 11003, "Socket 1 connections")},
                { firstRegister + 11005 , new VirtualRegister(firstRegister + 11005, "Socket 1 disconnections")},
                { firstRegister + 11007 , new VirtualRegister(firstRegister + 11007, "Socket 1 transmits")},
                { firstRegister + 11009 , new VirtualRegister(firstRegister + 11009, "Socket 1 receives")},
                { firstRegister + 11011 , new VirtualRegister(firstRegister + 11011, "Socket 1 resolver attempts (reserved)")},
                { firstRegister + 11013 , new VirtualRegister(firstRegister + 11013, "Socket 1 resolvers (reserved)")},
                { firstRegister + 11014 , new VirtualRegister(firstRegister + 11014, "Reserved")},
                { firstRegister + 11015 , new VirtualRegister(firstRegister + 11015, "Reserved")},
                { firstRegister + 11016 , new VirtualRegister(firstRegister + 11016, "Reserved")},
                { firstRegister + 11017 , new VirtualRegister(firstRegister + 11017, "Reserved")},
                { firstRegister + 11018 , new VirtualRegister(firstRegister + 11018, "Reserved")},
                { firstRegister + 11019 , new VirtualRegister(firstRegister + 11019, "Reserved")},
                { firstRegister + 11020 , new VirtualRegister(firstRegister + 11020, "Reserved")},

                { firstRegister + 12001 , new VirtualRegister(firstRegister + 12001, "Socket 2 connection attempts")},
                { firstRegister + 12003 , new VirtualRegister(firstRegister + 12003, "Socket 2 connections")},
                { firstRegister + 12005 , new VirtualRegister(firstRegister + 12005, "Socket 2 disconnections")},
                { firstRegister + 12007 , new VirtualRegister(firstRegister + 12007, "Socket 2 transmits")},
                { firstRegister + 12009 , new VirtualRegister(firstRegister + 12009, "Socket 2 receives")},
                { firstRegister + 12011 , new VirtualRegister(firstRegister + 12011, "Socket 2 resolver attempts (reserved)")},
                { firstRegister + 12013 , new VirtualRegister(firstRegister + 12013, "Socket 2 resolvers (reserved)")},
                { firstRegister + 12014 , new VirtualRegister(firstRegister + 12014, "Reserved")},
                { firstRegister + 12015 , new VirtualRegister(firstRegister + 12015, "Reserved")},
                { firstRegister + 12016 , new VirtualRegister(firstRegister + 12016, "Reserved")},
                { firstRegister + 12017 , new VirtualRegister(firstRegister + 12017, "Reserved")},
                { firstRegister + 12018 , new VirtualRegister(firstRegister + 12018, "Reserved")},
                { firstRegister + 12019 , new VirtualRegister(firstRegister + 12019, "Reserved")},
                { firstRegister + 12020 , new VirtualRegister(firstRegister + 12020, "Reserved")},

                { firstRegister + 13001 , new VirtualRegister(firstRegister + 13001, "Socket 3 connection attempts")},
                { firstRegister + 13003 , new VirtualRegister(firstRegister + 13003, "Socket 3 connections")},
                { firstRegister + 13005 , new VirtualRegister(firstRegister + 13005, "Socket 3 disconnections")},
                { firstRegister + 13007 , new VirtualRegister(firstRegister + 13007, "Socket 3 transmits")},
                { firstRegister + 13009 , new VirtualRegister(firstRegister + 13009, "Socket 3 receives")},
                { firstRegister + 13011 , new VirtualRegister(firstRegister + 13011, "Socket 3 resolver attempts (reserved)")},
                { firstRegister + 13013 , new VirtualRegister(firstRegister + 13013, "Socket 3 resolvers (reserved)")},
                { firstRegister + 13014 , new VirtualRegister(firstRegister + 13014, "Reserved")},
                { firstRegister + 13015 , new VirtualRegister(firstRegister + 13015, "Reserved")},
                { firstRegister + 13016 , new VirtualRegister(firstRegister + 13016, "Reserved")},
                { firstRegister + 13017 , new VirtualRegister(firstRegister + 13017, "Reserved")},
                { firstRegister + 13018 , new VirtualRegister(firstRegister + 13018, "Reserved")},
                { firstRegister + 13019 , new VirtualRegister(firstRegister + 13019, "Reserved")},
                { firstRegister + 13020 , new VirtualRegister(firstRegister + 13020, "Reserved")},

                { firstRegister + 14001 , new VirtualRegister(firstRegister + 14001, "Socket 4 connection attempts")},
                { firstRegister + 14003 , new VirtualRegister(firstRegister + 14003, "Socket 4 connections")},
                { firstRegister + 14005 , new VirtualRegister(firstRegister + 14005, "Socket 4 disconnections")},
                { firstRegister + 14007 , new VirtualRegister(firstRegister + 14007, "Socket 4 transmits")},
                { firstRegister + 14009 , new VirtualRegister(firstRegister + 14009, "Socket 4 receives")},
                { firstRegister + 14011 , new VirtualRegister(firstRegister + 14011, "Socket 4 resolver attempts (reserved)")},
                { firstRegister + 14013 , new VirtualRegister(firstRegister + 14013, "Socket 4 resolvers (reserved)")},
                { firstRegister + 14014 , new VirtualRegister(firstRegister + 14014, "Reserved")},
                { firstRegister + 14015 , new VirtualRegister(firstRegister + 14015, "Reserved")},
                { firstRegister + 14016 , new VirtualRegister(firstRegister + 14016, "Reserved")},
                { firstRegister + 14017 , new VirtualRegister(firstRegister + 14017, "Reserved")},
                { firstRegister + 14018 , new VirtualRegister(firstRegister + 14018, "Reserved")},
                { firstRegister + 14019 , new VirtualRegister(firstRegister + 14019, "Reserved")},
                { firstRegister + 14020 , new VirtualRegister(firstRegister + 14020, "Reserved")}

            };
            #endregion
            #region "plc virtual registers"
            // Adds per-socket rule counters after the fixed list. Sockets run 0 to 4 and rules 0
            // to 7, at offsets 10000 + 1000 * socket + 21, 31 and so on up to 91, with five
            // entries two apart per rule. Socket 1 rule 0 transmits is offset 11021, which is
            // 21021 on a IXNORIA700. The fixed socket entries stop at +20 inside each socket block, so
            // these keys do not collide; Dictionary.Add would throw ArgumentException on a
            // duplicate. The highest key, offset 14099, stays below LastVirtualRegister.
            int maxSockets = 4;
            // The outer loop covers sockets 0 through 4, five sockets in all.
            for (int socket = 0; socket <= maxSockets; socket++) //5 sockets, hard coded for now
            {
                // count is the rule number and restarts at 0 for each socket.
                int count = 0;
                // i takes the eight values 21, 31 and so on up to 91. Each socket therefore gets
                // rules 0 to 7 and 40 entries, 200 across all sockets.
                for (int i = 21; i <= 91; i = i + 10)
                {
                    VirtualRegisters.Add(firstRegister + 10000 + (socket * 1000) + i, new VirtualRegister(firstRegister + 10000 + (socket * 1000) + i, String.Format("Socket {0} Rule {1} transmits", socket, count)));
                    VirtualRegisters.Add(firstRegister + 10000 + (socket * 1000) + i + 2, new VirtualRegister(firstRegister + 10000 + (socket * 1000) + i + 2, String.Format("Socket {0} Rule {1} receives", socket, count)));
                    VirtualRegisters.Add(firstRegister + 10000 + (socket * 1000) + i + 4, new VirtualRegister(firstRegister + 10000 + (socket * 1000) + i + 4, String.Format("Socket {0} Rule {1} timeouts", socket, count)));
                    VirtualRegisters.Add(firstRegister + 10000 + (socket * 1000) + i + 6, new VirtualRegister(firstRegister + 10000 + (socket * 1000) + i + 6, String.Format("Socket {0} Rule {1} broadcasts", socket, count)));
                    // The fifth entry of each rule sits at offset i + 8, which reaches 99 for rule
                    // 7.
                    VirtualRegisters.Add(firstRegister + 10000 + (socket * 1000) + i + 8, new VirtualRegister(firstRegister + 10000 + (socket * 1000) + i + 8, String.Format("Reserved")));
                    count++;
                }
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Switches the model to another device type. The type is stored first because
        /// InitializeVirtualRegisters and SetupRegisters read every range through it. The IO-Link
        /// bus count decides how much of the IO-Link range becomes IOLink presenters. With
        /// keepInUseRegs, in-use presenters valid for the new type and all display slots survive.
        /// </summary>
        internal void ChangeRegisterFile(FirmwareNotification.IXNORIAPrefix newDeviceType, bool keepInUseRegs)
        {
            currentDeviceType = newDeviceType;
            InitializeVirtualRegisters();
            SetupRegisters(ResetRegisterOptions[currentDeviceType.ToString()], keepInUseRegs, CompatibilityCheck.IOLinkBusCount(newDeviceType));
        }
        /// <summary>
        /// Rebuilds LocalRegSet for the current type. It first removes what RemoveUnneededRegisters
        /// rejects, then adds a presenter for every ID of each range that is not already a key, so
        /// a kept presenter is never overwritten. ResetRegs marks reset presenters; a null list
        /// marks none.
        /// </summary>
        private void SetupRegisters(int[] ResetRegs, bool keepInUseRegs = false, ushort ioLinkBusCount = 0)
        {
            RemoveUnneededRegisters(keepInUseRegs);
            if (FirstIOLinkRegister != null && LastIOLinkRegister != null)
            {
                // This loop runs only on types with both IO-Link bounds set, stepping by
                // IOLinkRegisterStep.
                for (int i = (int)FirstIOLinkRegister; i <= (int)LastIOLinkRegister; i += IOLinkRegisterStep)
                {
                    if (!LocalRegSet.ContainsKey(i))
                    {
                        //Maybe it only has 1 IO-Link bus
                        if (i <= 1000 * (ioLinkBusCount + 1) || i >= 10001)
                        {
                            // Within 1 to 12000, an ID is IOLink when it is at most 1000 * (bus
                            // count + 1) or at least 10001, and Normal otherwise. With one bus, 1
                            // to 2000 and 10001 to 12000 are IOLink and 2001 to 10000 are Normal.
                            // With the default bus count of 0, the IOLink part below 10001 is 1 to
                            // 1000.
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.IOLink));
                        }
                        else
                        {
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Normal));
                        }
                    }
                }
            }
            // The integer block is the only range holding reset IDs, so the reset check matters
            // here.
            for (int i = FirstIntRegister; i <= LastIntRegister; i += IntegerRegisterStep)
            {
                if (!LocalRegSet.ContainsKey(i))
                {
                    if (ResetRegs != null)
                    {
                        if (ResetRegs.Contains(i))
                        {
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Reset));
                        }
                        else
                        {
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Normal));
                        }
                    }
                    else
                    {
                        LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Normal));
                    }
                }
            }
            // Float presenters are created with isFloat true, one for each odd first word.
            for (int i = FirstFloatRegister; i <= LastFloatRegister; i += FloatRegisterStep)
            {
                if (!LocalRegSet.ContainsKey(i))
                {
                    if (ResetRegs != null)
                    {
                        if (ResetRegs.Contains(i))
                        {
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", true, LocalRegisterPresenter.RegisterIs.Reset));
                        }
                        else
                        {
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", true, LocalRegisterPresenter.RegisterIs.Normal));
                        }
                    }
                    else
                    {
                        LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", true, LocalRegisterPresenter.RegisterIs.Normal));
                    }
                }
            }
            // The second block steps by IntegerRegisterStep, so every ID from its first to its
            // last gets a presenter.
            if (SecondIntRegSetFirst != null && SecondIntRegSetLast != null)
            {
                for (int i = (int)SecondIntRegSetFirst; i <= (int)SecondIntRegSetLast; i += IntegerRegisterStep)
                {
                    if (!LocalRegSet.ContainsKey(i))
                    {
                        if (ResetRegs != null)
                        {
                            if (ResetRegs.Contains(i))
                            {
                                LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Reset));
                            }
                            else
                            {
                                LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Normal));
                            }
                        }
                        else
                        {
                            LocalRegSet.Add(i, new LocalRegisterPresenter(i, "", false, LocalRegisterPresenter.RegisterIs.Normal));
                        }
                    }
                }
            }
            // When in-use registers are kept, the existing slots stay. A slot whose ID was removed
            // now resolves to NullRegister.
            if (!keepInUseRegs)
            {
                for (int count = 0; count < MaxNumberOfLCDRegisters; count++)
                {
                    DisplayRegisterCollection.Add(new DisplayRegister(count + 1, this));
                }
            }
            // These notifications are raised after every rebuild, whether or not anything changed.
            OnPropertyChanged("LocalRegSet");
            OnPropertyChanged("LocalRegisters");
            OnPropertyChanged("DisplayRegisterCollection");
        }
        /// <summary>
        /// Works on the ranges of the type already switched to. Without keepInUseRegs, every
        /// presenter and slot goes. With it, a presenter stays only when it is in use and its ID
        /// lies in a new range. Switching a IXNORIA700 to a IXNORIA100 drops an in-use float at 3001, since
        /// IXNORIA100 floats end at 1899.
        /// </summary>
        private void RemoveUnneededRegisters(bool keepInUseRegs)
        {
            // Collects every valid ID of the new type. Floats contribute only odd IDs here,
            // matching the odd keys that SetupRegisters creates.
            List<int> regionList = new List<int>();
            if (FirstIOLinkRegister != null && LastIOLinkRegister != null)
            {
                regionList.AddRange(Enumerable.Range((int)FirstIOLinkRegister, ((1 + ((int)LastIOLinkRegister - (int)FirstIOLinkRegister)))));
            }
            regionList.AddRange(Enumerable.Range(FirstIntRegister, ((1 + (LastIntRegister - FirstIntRegister)))));
            regionList.AddRange(Enumerable.Range(FirstFloatRegister, ((1 + (LastFloatRegister - FirstFloatRegister)))).Where(x => (x % 2) == 1).ToList());
            if (SecondIntRegSetFirst != null && SecondIntRegSetLast != null)
            {
                regionList.AddRange(Enumerable.Range((int)SecondIntRegSetFirst, ((1 + ((int)SecondIntRegSetLast - (int)SecondIntRegSetFirst)))));
            }
            // Iterates over a copy of the keys, because removing from a Dictionary while
            // enumerating its Keys throws InvalidOperationException.
            foreach (int id in LocalRegSet.Keys.ToList())
            {
                if ((!keepInUseRegs || !regionList.Contains(id) || !LocalRegSet[id].InUse))
                {
                    LocalRegSet.Remove(id);
                }
            }
            if (!keepInUseRegs)
            {
                DisplayRegisterCollection.Clear();
            }
        }

        /// <summary>
        /// True when any display slot holds a nonzero ID whose presenter has LCD permissions above
        /// 0. The ID test runs first, so empty slots never reach CurrentRegisterPresenter. The
        /// firmware members below use it to require display support.
        /// </summary>
        public bool DisplayRegistersInUse
        {
            get
            {
                var inUseRegs = DisplayRegisterCollection.Where(
                    (DisplayRegister x) => (x.LocalRegister != 0 && x.CurrentRegisterPresenter.LCDPermsEnum > 0))
                        .Select(x => x.LocalRegister).Count();
                return inUseRegs > 0;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region IMinFirmwareVersion Members
        /// <summary>
        /// Returns the highest MinFirmwareVersion among presenters that need more than 1.0.0. If
        /// none does, the result is 1.0.0, raised to 2.0.0 when display slots are in use.
        /// Presenters needing 1.0.0 and 2.1.0 give 2.1.0, and since that already differs from the
        /// baseline the display check changes nothing.
        /// </summary>
        public Version MinFirmwareVersion
        {
            get
            {
                Version tversion = new Version("1.0.0");
                Version tempVersion;
                var notOk = LocalRegSet.Values.Where(x => x.MinFirmwareVersion > tversion);
                if (notOk.ToList().Count == 0)
                {
                    tempVersion = tversion;
                }
                else
                {
                    List<LocalRegisterPresenter> regList = notOk.ToList();
                    // A descending sort puts the highest version first, so FirstOrDefault picks
                    // the maximum.
                    regList.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));
                    tempVersion = regList.FirstOrDefault().MinFirmwareVersion;
                }

                if (tempVersion == tversion && DisplayRegistersInUse) //Display has been added post 1.x
                {
                    tempVersion = new Version("2.0.0");
                }
                return tempVersion;
            }
        }
        /// <summary>
        /// Returns the reason of the same presenter that MinFirmwareVersion picks. When no
        /// presenter exceeds 1.0.0, it takes the first presenter in dictionary order. When display
        /// slots are in use, any reason other than Attribute becomes Value.
        /// </summary>
        public FirmwareNotification.Reason SourceOfConcern
        {
            get
            {
                Version tversion = new Version("1.0.0");
                FirmwareNotification.Reason tempReason;
                var notOk = LocalRegSet.Values.Where(x => x.MinFirmwareVersion > tversion);
                if (notOk.ToList().Count == 0)
                {
                    tempReason = LocalRegSet.Values.FirstOrDefault().SourceOfConcern;
                }
                else
                {
                    List<LocalRegisterPresenter> regList = notOk.ToList();
                    regList.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));
                    tempReason = regList.FirstOrDefault().SourceOfConcern;
                }
                if (tempReason != FirmwareNotification.Reason.Attribute && DisplayRegistersInUse) //Display has been added post 1.x
                {
                    tempReason = FirmwareNotification.Reason.Value;
                }
                return tempReason;
            }
        }
        /// <summary>
        /// Returns the text lines of the same presenter that MinFirmwareVersion picks. When display
        /// slots are in use, the display message is added to the returned list, whichever version
        /// was chosen.
        /// </summary>
        public List<string> Verbiage
        {
            get
            {
                Version tversion = new Version("1.0.0");
                List<string> tempVerbiage;
                var notOk = LocalRegSet.Values.Where(x => x.MinFirmwareVersion > tversion);
                if (notOk.ToList().Count == 0)
                {
                    tempVerbiage = LocalRegSet.Values.FirstOrDefault().Verbiage;
                }
                else
                {
                    List<LocalRegisterPresenter> regList = notOk.ToList();
                    regList.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));
                    tempVerbiage = regList.FirstOrDefault().Verbiage;
                }
                if (DisplayRegistersInUse)
                {
                    tempVerbiage.Add("Display ordering only supported on 2.0 or higher");
                }
                return tempVerbiage;
            }
        }
        /// <summary>
        /// Returns the device types that the configured registers can run on, starting from every
        /// IXNORIAPrefix value.
        /// </summary>
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                List<FirmwareNotification.IXNORIAPrefix> tempPrefixesSupported = new List<FirmwareNotification.IXNORIAPrefix>();
                tempPrefixesSupported.AddRange((FirmwareNotification.IXNORIAPrefix[])Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
                // 1899 is the last float register of IXNORIA100, IXNORIA100A1 and IXNORIA150. Any in-use ID
                // above it narrows the list to the types below, which leave those three out.
                var notOk = LocalRegisters.Values.ToList().Where(x => x.InUse && (x.ID > 1899)).Select(x => x.ID);
                if (notOk != null && notOk.Count() > 0)
                {
                    tempPrefixesSupported.Clear();
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.IXNORIA700);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.IXNORIA1000);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.IXNORIA1200);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.IXNORIA1500);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.R70ER);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.DXMR904K);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.DXMR904M);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.DXMR90x);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.DXMR90X1E);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.DXMR1108K);
                    tempPrefixesSupported.Add(FirmwareNotification.IXNORIAPrefix.Unknown);
                }
                return tempPrefixesSupported;
            }
        }
        #endregion
        #region Position Calculations
        /// <summary>
        /// Ranges are tried from the highest lower bound down. Only the upper end is clamped, so an
        /// ID in a gap falls to the end of the range below it. On a IXNORIA700: 950 gives 900; 1002
        /// gives 1003; 5000 is rounded to 5001 and then clamped to 4999; 15000 without virtual IDs
        /// gives 8000; and 0 gives FirstOverallRegister, which is 1.
        /// </summary>
        public int ForceRegisterIDIntoValidRange(int regID, bool allowFloatRegisters = true, bool allowVirtualRegisters = false)
        {
            // Take a regID that may or may not be valid and return the closest valid ID (based on allowed reg types)
            // Use case will be when a user changes the regFile (e.g., 700 to 1000) to ensure that the synthetic registers
            // reflect those changes in the underlying file.

            if(allowVirtualRegisters && (regID >= FirstVirtualRegister))
            {
                // With virtual IDs allowed, only the top is clamped. On a IXNORIA700, 40000 gives
                // 30001, while 25000 is returned unchanged even though it is not a key of
                // VirtualRegisters.
                regID = Math.Min(regID, LastVirtualRegister);
            }
            else
            {
                // IDs from the second-integer start upward land here when virtual IDs are not
                // allowed or lie below the virtual base. For example, 9000 on a IXNORIA700 gives
                // 8000.
                if (SecondIntRegSetFirst != null && SecondIntRegSetLast != null && (regID >= SecondIntRegSetFirst))
                {
                    regID = Math.Min(regID, (int)SecondIntRegSetLast);
                }
                else
                {
                    if (allowFloatRegisters && regID >= FirstFloatRegister)
                    {
                        // Rounds an ID with the wrong remainder up by one. On a IXNORIA700, 4000
                        // becomes 4001.
                        if ((regID % FloatRegisterStep) != 1) { regID++; }
                        regID = Math.Min(regID, LastFloatRegister);
                    }
                    else
                    {
                        if (regID >= FirstIntRegister)
                        {
                            // With floats disallowed, a float ID falls through to here and is
                            // clamped to the integer end: on a DXMR904K, 14000 gives 12900.
                            regID = Math.Min(regID, LastIntRegister);
                            regID = Math.Max(regID, FirstIntRegister);
                        }
                        else
                        {
                            // Reached only for IDs below FirstIntRegister. On a DXMR904K, 500
                            // stays 500 inside the IO-Link range, while 0 falls to
                            // FirstOverallRegister, which is 1.
                            if ((FirstIOLinkRegister != null) && (LastIOLinkRegister != null) && regID >= FirstIOLinkRegister)
                            {
                                regID = Math.Min(regID, (int)LastIOLinkRegister);
                            }
                            else
                            {
                                regID = FirstOverallRegister;
                            }
                        }
                    }
                }
            }

            return regID;
        }
        /// <summary>
        /// Counts how many sorted keys a block of numberOfRegs can occupy, starting with
        /// startRegID. It walks the local keys from the start's index and, once they run out and
        /// virtual IDs are allowed, continues from the first virtual key. An ID that is a key of
        /// neither set gives 0.
        /// </summary>
        public int GetValidLocalRegisterCount(int startRegID, int numberOfRegs, bool allowVirtualRegisters = false)
        {
            // This function will determine how many reg IDs, starting with and including 'startRegID',
            // can be offset by numberofRegs while remaining in range.
            // E.g., if we start at 3000 and want to move forward by 200, but the range we are allowed is 3000-3103, it will return 104.
            // If we are not allowed to move forward at all, will return 1.

            int validRegisterCount = 0;

            // A request over 1000 returns 1000 at once, before the start ID is checked.
            if(numberOfRegs > 1000) { return 1000;  }  // Presently, we don't expect to ever want to add more than 1000 registers at once

            // Steps are positions in these sorted lists, not ID arithmetic, so a gap such as 901
            // to 1000 costs no steps.
            List<int> local_regs = LocalRegSet.Keys.ToList(); local_regs.Sort();
            List<int> virtual_regs = VirtualRegisters.Keys.ToList(); virtual_regs.Sort();

            // IndexOf gives -1 for an ID that is not in that list, which marks which set the start
            // belongs to.
            int local_counter = local_regs.IndexOf(startRegID);
            int virtual_counter = virtual_regs.IndexOf(startRegID);

            if((local_counter == -1) && (virtual_counter == -1))
            {
                // Something has gone wrong; bad starting point
                return 0;
            }

            // Each pass claims one more ID. The loop ends after numberOfRegs passes or as soon as
            // neither list has keys left.
            for(int i = 0; i < numberOfRegs; i++)
            {
                // True while local_counter + i is still a valid index. On a IXNORIA700, 7990 sits
                // at index 5889 of 5900 keys, so passes 0 to 10 count the local keys 7990 to 8000.
                if((local_counter > -1) && (System.Linq.Enumerable.Count(local_regs.Skip(i+local_counter)) > 0))
                {
                    // Holds the virtual index at 0 while local keys last, so a spill starts at the
                    // first virtual key.
                    virtual_counter = 0;  // reset the virtual counter b/c we are in the local space
                    validRegisterCount++;
                }
                else if(allowVirtualRegisters && (System.Linq.Enumerable.Count(virtual_regs.Skip(virtual_counter)) > 0))
                {
                    // Continuing the example with 20 requested and virtual IDs allowed, the
                    // remaining 9 come from virtual keys starting at 10001, for a total of 20;
                    // without virtual IDs the loop stops at 11. A virtual start with virtual IDs
                    // disallowed gives 0.
                    virtual_counter++;
                    validRegisterCount++;
                }
                else
                {
                    break;
                }
            }

            return validRegisterCount;
        }


        /// <summary>
        /// Finds the ID that ends a block of totalRegs sorted keys starting at regID, counting
        /// regID itself. Returns true when regID and newID fall in the same RegisterGroup. Throws
        /// ArgumentOutOfRangeException for a delta above 1000 or for an unknown start.
        /// </summary>
        public bool RegisterAddition(int regID, int totalRegs, out int newID, bool allowVirtualRegisters = false)
        {
            newID = 1;

            if (totalRegs > 1000) { throw new ArgumentOutOfRangeException("Delta over 1000 is not supported"); }

            // Take a regID, which may or may not be contained within a compressed (i.e., registers in blocks of 1000) register file
            // Then, add totalRegs to the starting point and determine the register ID at the new index
            // Where, we want the index returned to be in the same section of the register file (e.g., uncompressed registers or virtual registers)

            List<int> local_regs = LocalRegSet.Keys.ToList(); local_regs.Sort();
            List<int> virtual_regs = VirtualRegisters.Keys.ToList(); virtual_regs.Sort();

            // A start outside the local keys is accepted only when virtual IDs are allowed and it
            // is a virtual key.
            if (!local_regs.Contains(regID))
            {
                if (allowVirtualRegisters)
                {
                    if (!virtual_regs.Contains(regID))
                    {
                        throw new ArgumentOutOfRangeException(String.Format("{0} unknown register ID", regID));
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(String.Format("{0} unknown register ID", regID));
                }
            }

            // We want the new ID to be in the same 'realm' - i.e., local regs or virtual regs

            if (local_regs.Contains(regID))
            {
                int counter = local_regs.IndexOf(regID);

                if (System.Linq.Enumerable.Count(local_regs.Skip(counter)) >= totalRegs)
                {
                    // Takes the key totalRegs - 1 positions on. On a IXNORIA700, 1001 with 3
                    // covers 1001, 1003 and 1005 and returns 1005. 899 with 3 gives 1001, and the
                    // method returns false because Integer and Float differ.
                    var temp = local_regs.Skip(counter).Skip(totalRegs - 1);
                    if (System.Linq.Enumerable.Count(temp) > 0)
                    {
                        newID = temp.First();
                    }
                    else
                    {
                        newID = local_regs.Last();
                    }
                }
                else if (allowVirtualRegisters)
                {
                    // The steps left after the local keys index the virtual list. On a IXNORIA700,
                    // 7990 with 20 has 11 local keys left, so the index is 19 - 11 = 8. That is
                    // 10015 in the sorted virtual keys 10001, 10002, 10003, 10004, 10011 and
                    // onward.
                    totalRegs--;  // Adjust by one so we don't go off the end of the vector
                    totalRegs = totalRegs - local_regs.Skip(counter).Count();
                    newID = virtual_regs.Skip(totalRegs).First();
                }
                else
                {
                    // Without virtual IDs, an overflow stops at the highest local key.
                    newID = local_regs.Last();
                }
            }
            else if (allowVirtualRegisters && virtual_regs.Contains(regID))
            {
                int vcounter = virtual_regs.IndexOf(regID);

                if (System.Linq.Enumerable.Count(virtual_regs.Skip(vcounter)) >= totalRegs)
                {
                    // A virtual start counts the same way within the virtual keys, and an overflow
                    // stops at the highest virtual key.
                    newID = virtual_regs.Skip(vcounter + totalRegs - 1).First();
                }
                else
                {
                    newID = virtual_regs.Last();
                }
            }

            // Groups are compared without partial floats. A virtual ID gives Virtual only when
            // virtual IDs are allowed, and None otherwise.
            return InRange(regID, false, allowVirtualRegisters) == InRange(newID, false, allowVirtualRegisters);
        }
        /// <summary>
        /// Steps back totalRegs keys from regID without counting regID itself, unlike
        /// RegisterAddition. It spills from the virtual keys into the local keys when allowed, but
        /// never from local into virtual. It throws the same exceptions and returns the same
        /// same-group result as RegisterAddition.
        /// </summary>
        public bool RegisterSubtraction(int regID, int totalRegs, out int newID, bool allowVirtualRegisters = false)
        {
            newID = 1;

            if (totalRegs > 1000) { throw new ArgumentOutOfRangeException("Delta over 1000 is not supported"); }

            // Take a regID, which may or may not be contained within a compressed (i.e., registers in blocks of 1000) register file
            // Then, subtract totalRegs from the starting point and determine the register ID at the new index
            // Where, we want the index returned to be in the same section of the register file (e.g., uncompressed registers or virtual registers)

            List<int> local_regs = LocalRegSet.Keys.ToList(); local_regs.Sort();
            List<int> virtual_regs = VirtualRegisters.Keys.ToList(); virtual_regs.Sort();

            if (!local_regs.Contains(regID))
            {
                if (allowVirtualRegisters)
                {
                    if (!virtual_regs.Contains(regID))
                    {
                        throw new ArgumentOutOfRangeException(String.Format("{0} unkown register ID", regID));
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(String.Format("{0} unkown register ID", regID));
                }
            }

            // We want the new ID to be in the same 'realm' - i.e., local regs or virtual regs

            if (local_regs.Contains(regID))
            {
                // counter is the number of keys up to and including regID.
                int counter = local_regs.IndexOf(regID) + 1;

                if(System.Linq.Enumerable.Count(local_regs.Take(counter)) >= totalRegs)
                {
                    // The reversed list starts at regID, so skipping totalRegs lands totalRegs
                    // keys below it: on a IXNORIA700, 1005 with 2 gives 1001. When exactly
                    // totalRegs keys are available, the result is empty and the first key is used.
                    var temp = local_regs.Take(counter).Reverse().Skip(totalRegs);
                    if(System.Linq.Enumerable.Count(temp) > 0)
                    {
                        newID = temp.First();
                    }
                    else
                    {
                        newID = local_regs.First();
                    }
                }
                else
                {
                    // With too few keys below regID, the result is clamped to the lowest local
                    // key.
                    newID = local_regs.First();
                }
            }
            else if(allowVirtualRegisters && virtual_regs.Contains(regID))
            {
                int vcounter = virtual_regs.IndexOf(regID);

                // Here vcounter is the plain index of regID. Take(vcounter) therefore holds only
                // the keys before regID, and the reversed list starts one below it, so skipping
                // totalRegs - 1 steps back totalRegs keys.
                if(System.Linq.Enumerable.Count(virtual_regs.Take(vcounter)) >= totalRegs)
                {
                    newID = virtual_regs.Take(vcounter).Reverse().Skip(totalRegs - 1).First();
                }
                else if((totalRegs-1) < System.Linq.Enumerable.Count(local_regs))
                {
                    // The spill continues from the top of the local keys. On a IXNORIA700, 10003
                    // at virtual index 2 with 5 skips 4 - 2 = 2 keys from the end and gives 7998,
                    // five steps back through 10002, 10001, 8000 and 7999.
                    totalRegs--;
                    totalRegs = totalRegs - virtual_regs.Take(vcounter).Count();
                    newID = System.Linq.Enumerable.Reverse(local_regs).Skip(totalRegs).First();
                }
                else
                {
                    // When even the local keys are too few, the result is clamped to the lowest
                    // local key.
                    newID = local_regs.First();
                }
            }

            return InRange(regID, false, allowVirtualRegisters) == InRange(newID, false, allowVirtualRegisters);
        }
        /// <summary>
        /// Classifies value against the current type's ranges, checked in this order; the first
        /// match wins. Gaps between ranges give None, e.g. 950 on a IXNORIA700. The float range reaches
        /// one past LastFloatRegister, so the second word of the last float is included (5000 on a
        /// IXNORIA700).
        /// </summary>
        public RegisterGroup InRange(int value, bool allowPartialFloats = false, bool allowVirtualRegisters = false)
        {
            RegisterGroup inRangeRetVal = RegisterGroup.None;
            // Bounds are inclusive, and a null IO-Link bound skips this test.
            if (FirstIOLinkRegister != null && LastIOLinkRegister != null && value >= (int)FirstIOLinkRegister && value <= (int)LastIOLinkRegister)
            {
                inRangeRetVal = RegisterGroup.IOLink;
            }
            else if (value >= FirstIntRegister && value <= LastIntRegister)
            {
                inRangeRetVal = RegisterGroup.Integer;
            }
            else if (value >= FirstFloatRegister && value <= LastFloatRegister + 1)
            {
                // The float branch is entered for any ID in the float span. An even ID therefore
                // returns None here unless allowPartialFloats is set: 1002 on a IXNORIA700 gives
                // None, or Float with partial floats allowed.
                if (allowPartialFloats && (value >= FirstFloatRegister && value <= LastFloatRegister + 1))
                {
                    inRangeRetVal = RegisterGroup.Float;
                }
                else if (value >= FirstFloatRegister && value <= LastFloatRegister + 1 && ((value % 2) == 1))
                {
                    // The first-word test uses % 2 directly rather than FloatRegisterStep.
                    inRangeRetVal = RegisterGroup.Float;
                }
            }
            else if (SecondIntRegSetFirst != null && SecondIntRegSetLast != null && value >= (int)SecondIntRegSetFirst && value <= (int)SecondIntRegSetLast)
            {
                inRangeRetVal = RegisterGroup.Integer2;
            }
            else if(allowVirtualRegisters && (value >= FirstVirtualRegister) && (value <= LastVirtualRegister))
            {
                inRangeRetVal = RegisterGroup.Virtual;
            }
            return inRangeRetVal;
        }
        /// <summary>
        /// True only for the first word of a float. On a IXNORIA700, 1003 gives true, while 1004
        /// and 900 give false. The upper bound admits LastFloatRegister + 1, which is even on that
        /// type and never passes the step test.
        /// </summary>
        public bool IsExactFloatReg(int reg)
        {
            bool ret = false;
            if (reg >= FirstFloatRegister &&
                reg <= LastFloatRegister + 1 &&
                (reg % FloatRegisterStep) == 1)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Maps a float word to its first word, and anything outside the float range to 0. On a
        /// IXNORIA700, 1004 gives 1003, 1003 stays 1003, and 900 gives 0.
        /// </summary>
        public int EnsureFloat(int reg)
        {
            int ret = 0;
            if (reg >= FirstFloatRegister &&
                reg <= LastFloatRegister + 1)
            {
                // A remainder of 0 against FloatRegisterStep marks the second word, which maps
                // back one to its first word.
                if ((reg % FloatRegisterStep) == 0)
                {
                    ret = reg - 1;
                }
                else
                {
                    ret = reg;
                }
            }
            return ret;
        }
        /// <summary>
        /// Types not named in either branch, including IXNORIA100, IXNORIA100A1, IXNORIA150 and IXNORIA1500, only
        /// have the KEEP range.
        /// </summary>
        public bool IsNonVolatile(int id)
        {
            bool isNV;
            // On a IXNORIA700, 860 and 7500 are non-volatile and 6000 is not. On a DXMR904K both
            // spans move up by 12000, so 12860 and 19500 qualify.
            if (currentDeviceType == FirmwareNotification.IXNORIAPrefix.IXNORIA700 ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.IXNORIA1000 ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.IXNORIA1200 ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.IXNORIA1200B2 ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.IXNORIA1200X2 ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.Unknown ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.R70ER ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR904M ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR90x ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR90X1E)
            {
                //"KEEP" is 851 to 900
                //"Freq Sel." is 7001 to 8000
                isNV = (id >= (851) && id <= (851 + 49)) || (id >= (7001) && id <= (8000));
            }
            else if(currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR904K ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR1108K)
            {
                //"KEEP" is 851 + 12000 to 900 + 12000
                //"Freq Sel." is 7001 + 12000 to 8000 + 12000
                isNV = (id >= (851+12000) && id <= (851 + 49+12000)) || (id >= (7001+12000) && id <= (8000+12000));
            }
            else
            {
                //"KEEP" is 851 to 900
                isNV = (id >= (851) && id <= (851 + 49));
            }
            return isNV;
        }
        /// <summary>
        /// Returns false for IDs from 5001 to 7000, or from 17001 to 19000 on DXMR904K and
        /// DXMR1108K, and true for everything else, including IDs of other ranges. On a IXNORIA700,
        /// 6000 gives false and 7001 gives true.
        /// </summary>
        public bool SupportsValueTypeOptions(int id)
        {
            // IMPORTANT: This function is specific to
            //            Value Type values!
            //

            bool check;
            if (currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR904K ||
                currentDeviceType == FirmwareNotification.IXNORIAPrefix.DXMR1108K)
            {
                check = (id >= (17001)) && (id <= (19000));
            }
            else
            {
                check = (id >= (5001) && id <= (7000));
            }
            return !check;
        }
        #endregion
        /// <summary>
        /// With the default of -1, clears everything: both EIP lists, each presenter through its
        /// own Clear, every display slot and every virtual register. With an ID, only that
        /// presenter's Clear runs, and an unknown ID does nothing. No presenter is ever removed
        /// from LocalRegSet.
        /// </summary>
        public void Clear(int regId = -1)
        {
            if (regId == -1)
            {
                EIPInputs.Clear();
                EIPOutputs.Clear();
                foreach (LocalRegisterPresenter reg in LocalRegSet.Values)
                {
                    reg.Clear();
                }
                foreach (DisplayRegister reg in DisplayRegisterCollection)
                {
                    // 0 passes the slot setter's empty-slot check, so every slot is emptied.
                    reg.LocalRegister = 0;
                }
                foreach (VirtualRegister virtualreg in VirtualRegisters.Values)
                {
                    virtualreg.Clear();
                }
            }
            else
            {
                if (LocalRegSet.Keys.Contains(regId))
                {
                    LocalRegSet[regId].Clear();
                }
            }
        }
    }
}
