/*
 * Holds a gateway configuration's Modbus RTU read and write maps, its J1939 CAN settings and
 * rules, and a Modbus TCP manager, and moves them between these live objects and a configuration
 * schema object. The load methods first call Clear and then fill the collections from either the
 * current schema or an older R2 schema. AddElementsToSchema writes them back into the current
 * schema, capping each kind of rule at the limits taken from the RTUMapConfig passed to the
 * constructor. A single FileChanged handler is kept attached to every rule, settings object and
 * client through a shared registration list that collection change events keep up to date. RegFile
 * has to be assigned before loading, because read rules are checked against it.
 */
using FirmwareNotification;
using LiquidXmlObjects.NGGatewayConfigSchema.Ns;
using System;
using System.Net;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DXMXML
{
    /// <summary>
    /// Implements IFileChanged and IMinFirmwareVersion. Its own FileChanged event fires after any
    /// change to a watched rule collection, and the firmware members combine the requirements of
    /// the RTU maps and, when J1939 is in use, the J1939 rules and settings.
    /// </summary>
    public class RTUMapFile : IMinFirmwareVersion, IFileChanged
    {
        /// <summary>
        /// MaxReadMapCount is the total number of RTU modbus read rules allowed, as retrieved from the settings in the IXNORIA register file.
        /// </summary>
        readonly int _MaxReadMapCount;

        /// <summary>
        /// MaxWriteMapCount is the total number of RTU modbus write rules allowed, as retrieved from the settings in the IXNORIA register file.
        /// </summary>
        readonly int _MaxWriteMapCount;

        /// <summary>
        /// _MaxJ1939Write is the total number of J1939 write rules allowed, as retrieved from the settings in the IXNORIA register file.
        /// </summary>
        readonly int _MaxJ1939Write;

        /// <summary>
        /// _MaxJ1939Read is the total number of J1939 read rules allowed, as retrieved from the settings in the IXNORIA register file.
        /// </summary>
        readonly int _MaxJ1939Read;

        /// <summary>
        /// Get the max number of read ReadMaps allowed based on Settings Register
        /// </summary>
        public Func<int> GetMaxModbusRTUReadCount { get; private set; }
        /// <summary>
        /// Get the max number of write ReadMaps allowed based on Register Map
        /// </summary>
        public Func<int> GetMaxModbusRTUWriteCount { get; private set; }

        /// <summary>
        /// Progress sink for status and warning text. The constructor sets it, and each load method
        /// replaces it with that load's prog argument, null included. A save that follows a load
        /// therefore reports to the reporter from that load, or stays silent.
        /// </summary>
        IProgress<string> AddToAppWatcherAction;

        /// <summary>
        /// RTUMapFile is a container of the Read and Write maps for the RTU communication interface.
        /// </summary>
        /// <param name="rc">The configuration that supplies the rule limits.</param>
        /// <param name="updateAction">Optional progress reporter.</param>
        public RTUMapFile(RTUMapConfig rc, IProgress<string> updateAction = null)
        {
            // The reporter is stored before the Modbus TCP manager is built, and the manager
            // receives the same reporter.
            AddToAppWatcherAction = updateAction;
            // All collections and settings objects are created here, before any event subscription
            // below, because the subscriptions and registrations need non-null targets.
            ReadMaps = new ObservableCollection<RTURead>();
            WriteMaps = new ObservableCollection<RTUWrite>();
            // The count limits are copied once and stay fixed for the life of this object. The
            // delegates kept beside them let callers query limits that can change later.
            _MaxReadMapCount = rc.MaxReadCount;
            // This keeps the config's delegate rather than its current result, so
            // GetMaxModbusRTUReadCount gives whatever the config computes at the time of each
            // call.
            GetMaxModbusRTUReadCount = rc.GetMaxModbusRTUReadCount;
            _MaxWriteMapCount = rc.MaxWritecount;
            GetMaxModbusRTUWriteCount = rc.GetMaxModbusRTUWriteCount;
            _MaxJ1939Read = rc.MaxJ1939ReadCount;
            _MaxJ1939Write = rc.MaxJ1939WriteCount;
            // The J1939 settings object is created once and never replaced. Its Attributes and
            // Name sub-objects can therefore be registered for change notification a single time,
            // further down.
            J1939Configuration = new J1939Settings();
            J1939ReadRules = new ObservableCollection<J1939Read>();
            J1939WriteRules = new ObservableCollection<J1939Write>();
            // The Modbus TCP manager owns its own read and write rule collections and a fixed
            // socket collection. This class subscribes to and registers all of them below.
            ModbusTCPManager = new ModbusTCP(updateAction);

            // The registration list starts with this object itself. Assigning FileChangedHandler
            // therefore also attaches the handler to this object's FileChanged event, which
            // CollectionChanged raises through OnFileChanged.
            fileChangedCollection = new List<IFileChanged>();
            fileChangedCollection.Add(this);
            // The handler starts as null, so the first assignment to FileChangedHandler has
            // nothing to detach.
            fileChangedHandler = null;

            // RTU read and write maps
            ReadMaps.CollectionChanged += CollectionChanged;
            // Adds, removes and clears on the RTU maps all go through CollectionChanged. That
            // method registers or unregisters the rules and raises FileChanged.
            WriteMaps.CollectionChanged += CollectionChanged;

            // J1939 read and write maps
            J1939ReadRules.CollectionChanged += CollectionChanged;
            // The J1939 rule collections share the same handler, so J1939 rules are registered and
            // unregistered exactly as the RTU maps are.
            J1939WriteRules.CollectionChanged += CollectionChanged;

            // ModbusTCP client, server, and access rules
            ModbusTCPManager.ModbusTCPReadRules.CollectionChanged += CollectionChanged;
            // The Modbus TCP rule collections are watched too. Together these make six
            // collections, and a Reset event rescans all six.
            ModbusTCPManager.ModbusTCPWriteRules.CollectionChanged += CollectionChanged;
            // The settings objects live outside any collection, so no collection event would ever
            // register them. They are added to the list directly, and they stay there through a
            // Reset because they are not rule types.
            fileChangedCollection.Add(J1939Configuration.Attributes);
            fileChangedCollection.Add(J1939Configuration.Name);
            fileChangedCollection.Add(ModbusTCPManager.MainClientConfig);
            // Each client in the socket collection is registered once here. The socket collection
            // itself is not watched, so its clients are reused rather than replaced when a file is
            // loaded.
            foreach (ModbusTCP.Client item in ModbusTCPManager.SocketCollection)
            {
                fileChangedCollection.Add(item);
            }
        }
        /// <summary>
        /// The handler currently attached to every registered source, or null when none is
        /// attached.
        /// </summary>
        EventHandler fileChangedHandler;
        /// <summary>
        /// Every source whose FileChanged event should reach fileChangedHandler: this object, the
        /// J1939 settings parts, the client config, the clients and each rule in the watched
        /// collections.
        /// </summary>
        List<IFileChanged> fileChangedCollection;
        /// <summary>
        /// Assigning a handler moves it across every registered source. Setting null detaches it
        /// from all of them, and assigning the same handler again detaches it and then reattaches
        /// it, so no source ends up subscribed twice.
        /// </summary>
        public EventHandler FileChangedHandler
        {
            get
            {
                return fileChangedHandler;
            }
            set
            {
                // The loop runs before the field is updated, so each source still sees the old
                // handler and can detach it before the new one is attached.
                foreach (IFileChanged item in fileChangedCollection)
                {
                    if(fileChangedHandler != null)
                        item.FileChanged -= fileChangedHandler;
                    if(value != null)
                        item.FileChanged += value;
                }
                // The field is written last, after every source has been moved to the new handler.
                // CollectionChanged reads this value when it attaches handlers to newly added
                // rules.
                fileChangedHandler = value;
            }
        }

        /// <summary>
        /// The reference to the RegisterFile to allow for propper validation. Is set via the associated property or the IXNORIARegisterFile.
        /// </summary>
        public RegisterFile RegFile
        {
            get
            {
                // The register file is held on the RTU rule base type, so every RTU rule, and this
                // property, sees the same reference.
                return RTUBase.RegFile;
            }
            internal set
            {
                // The setter pushes the same reference to the RTU, J1939 and Modbus TCP rule base
                // types, so rules of all three kinds validate against one register file. The
                // getter reads only the RTU copy.
                RTUBase.RegFile = value;
                J1939CommsBase.RegFile = value;
                ModbusTCP.ModbusTCPRule.RegFile = value;
            }
        }

        /// <summary>
        /// MaxReadMapCount is the total number of RTU modbus read rules allowed, determined on a per Port basis.
        /// </summary>
        public int MaxReadMapCount
        {
            get
            {
                return _MaxReadMapCount;
            }
        }

        /// <summary>
        /// MaxWritecount is the total number of RTU modbus write rules allowed, determined on a per Port basis.
        /// </summary>
        public int MaxWriteMapCount
        {
            get
            {
                return _MaxWriteMapCount;
            }
        }

        /// <summary>
        /// MaxJ1939Write is the total number of J1939 write rules allowed.
        /// </summary>
        public int MaxJ1939WriteCount
        {
            get
            {
                return _MaxJ1939Write;
            }
        }

        /// <summary>
        /// MaxJ1939Read is the total number of J1939 read rules allowed.
        /// </summary>
        public int MaxJ1939ReadCount
        {
            get
            {
                return _MaxJ1939Read;
            }
        }

        /// <summary>
        /// An observable collection of read RTU maps.
        /// </summary>
        public ObservableCollection<RTURead> ReadMaps { get; }

        /// <summary>
        /// This function gets the number of read maps associated with the passed in port. Port is defaulted to 0 if no UART port designator are present in the cfg file being processed at this time.
        /// </summary>
        /// <param name="port">The serial port to count.</param>
        /// <returns>The number of read maps on the port.</returns>
        public int GetModbusRTUReadMapCountByPort(int port = 0)
        {
            // ReadMaps is created in the constructor and has no setter, so this guard only returns
            // 0 if that ever changes.
            if (ReadMaps != null)
            {
                // The count covers rules in any in-use state, not just valid ones. For example,
                // with three read maps on ports 0, 1 and 1, port 1 gives 2 and the default port 0
                // gives 1.
                return ReadMaps.Where(rule => rule.Port == port).Count();
            }
            else
                return 0;
        }

        /// <summary>
        /// An observable collection of write RTU maps.
        /// </summary>
        public ObservableCollection<RTUWrite> WriteMaps { get; }

        /// <summary>
        /// This function gets the number of write maps associated with the passed in port. Port is defaulted to 0 if no UART port designator are present in the cfg file being processed at this time.
        /// </summary>
        /// <param name="port">The serial port to count.</param>
        /// <returns>The number of write maps on the port.</returns>
        public int GetModbusRTUWriteMapCountByPort(int port = 0)
        {
            if (WriteMaps != null)
            {
                // This counts every write map whose Port equals the argument. Load uses it to
                // apply the per-port cap, testing it before each add.
                return WriteMaps.Where(rule => rule.Port == port).Count();
            }
            else
                return 0;
        }


        /// <summary>
        /// J1939 read rules, in file order. Both load and save cap them at MaxJ1939ReadCount, and
        /// changes to the collection raise FileChanged.
        /// </summary>
        public ObservableCollection<J1939Read> J1939ReadRules { get; }

        /// <summary>
        /// J1939 write rules, in file order. Both load and save cap them at MaxJ1939WriteCount.
        /// </summary>
        public ObservableCollection<J1939Write> J1939WriteRules { get; }

        /// <summary>
        /// Shared J1939 and CAN settings. Its InUse flag, or any J1939 rule, decides whether the
        /// canbus section is written and whether J1939 counts toward the firmware requirements.
        /// </summary>
        public J1939Settings J1939Configuration { get; }

        /// <summary>
        /// Holds the Modbus TCP server, the client configuration, the clients and the TCP rules.
        /// The manager is created once and cleared, not replaced, on load.
        /// </summary>
        public ModbusTCP ModbusTCPManager { get; }

        /// <summary>
        /// AddElementsToSchema creates uLXML objects for the associated ReadMaps and WriteMaps collections and adds them to the previously reference map section of the ixnoria.cfg file being constructed.
        /// </summary>
        /// <param name="xmlSchema"> xmlSchema is the XmlObject from uLXML library that represents the ixnoria.cfg file being saved.  The collections in RTUMaps are converted into uLXML compatible objects to represent the entries in the ixnoria.cfg file.</param>
        /// <returns>Always true.</returns>
        public bool AddElementsToSchema(ConfigurationElm xmlSchema)
        {
            // Recreate the RTU read and write maps each time
            // Clear the rtu_read and rtu_write portions of the cfg file before adding.
            if (xmlSchema.Rtu_Reads.Count == 0)
                xmlSchema.Rtu_Reads.Add(new ConfigurationElm.Rtu_ReadElm());
            else
                xmlSchema.Rtu_Reads[0] = new ConfigurationElm.Rtu_ReadElm();
            // Computed once and used only to word the overflow messages, so a port number is named
            // only when the device has more than one UART port.
            bool PortCountGreaterThenOne = RTUBase.UARTPortOptions.Count > 1;

            // The in-use query on the next line is lazy. It reads ReadMaps as it stands when the
            // loop below enumerates it.
            AddToAppWatcherAction?.Report("Add RTU read rules");
            // First step  make a collection of ReadMaps that are inuse and valid rules.
            IEnumerable<RTURead> ReadRulesInUse = from rRule in ReadMaps where rRule.InUse select rRule;


            //Create the Dictionary of port count and add the zero key.  Other keys are added my the foreach loop immediately following.
            Dictionary<ushort, int> PortCounter = new Dictionary<ushort, int>(){[0] = 0};
            // Each configured UART port gets a counter starting at zero, and port 0 is always
            // present. Each port's count is checked against the per-port read limit on its own.
            foreach (ushort port in RTUBase.UARTPortOptions)
            {
                PortCounter[port] = 0;
            }

            // Generate a list of ports that have had more than max ReadMaps ported to the cfg file
            List<ushort> overFlowList = new List<ushort>();
            // Second step add a number of ReadMaps equal to MaxReadMapCount to the cfg file
            foreach (RTURead rule in ReadRulesInUse)
            {
                // The cap is applied per port, in collection order. With MaxReadMapCount 2 and
                // three in-use rules on port 1, the first two are written and the third is skipped
                // and listed as overflow, while rules on other ports keep their own quota.
                if (PortCounter[rule.Port] < MaxReadMapCount)
                {

                    // Convert the maipulated read map to the uLXML read element for moving beyond the gateway
                    ConfigurationElm.Rtu_ReadElm.RuleElm attribute = new ConfigurationElm.Rtu_ReadElm.RuleElm()
                    {
                        Maxfail = Convert.ToUInt16(rule.MaxFail),
                        Localreg = Convert.ToUInt16(rule.LocalReg),
                        Unit = Convert.ToByte(rule.Unit),
                        Swapped = Convert.ToByte(rule.Swapped),
                        Scale = rule.Scale,
                        Default_ = rule.Default,
                        Remtype = rule.RemoteType,
                        Remfmt = rule.RemoteFormat,
                        Poll = rule.Poll,
                        Offset = rule.Offset,
                        Name = rule.Name,
                        Mask = rule.MaskVal,
                        Count = Convert.ToByte(rule.Count),
                        Remreg = Convert.ToUInt16(rule.RemoteRegister)
                    };

                    // Account for unit with serial port variable
                    if (RTUBase.UARTPortOptions.Count > 1)
                        attribute.Port = rule.Port;

                    // Add the eventreg value element only when an event register is set.
                    if (rule.EventReg > 0)
                        attribute.Eventreg = Convert.ToUInt16(rule.EventReg);

                    // If it flags
                    if (rule.Flags > 0)
                        attribute.Flags = rule.Flags;

                    // Add the read element to the cfg file
                    xmlSchema.Rtu_Reads[0].Rules.Add(attribute);
                    // The counter goes up only for rules that were actually written. Skipped rules
                    // do not use up quota.
                    PortCounter[rule.Port]++;
                }
                else
                {
                    // Each skipped rule adds its port once. A port that is over by three rules
                    // therefore produces three identical messages below.
                    overFlowList.Add(rule.Port);
                }
            }

            //The remaining ReadMaps in the collection are ignored when the collection is beyond the max count.
            foreach(ushort port in overFlowList)
            {
                // On a device with one UART port, the port suffix is left out and the message
                // speaks of the whole map.
                string alert = PortCountGreaterThenOne ? " using Port " + port : "";

                // The message gives the cap, not how many rules were dropped. The dropped rules
                // stay in ReadMaps; they are only left out of the file.
                AddToAppWatcherAction?.Report($"\tToo many read rules{alert}.  Saving {MaxReadMapCount} read rules.");
            }

            // As with the reads, any earlier rtu_write element is swapped for a fresh one, so
            // rules from a previous save are not carried over.
            if (xmlSchema.Rtu_Writes.Count == 0)
                xmlSchema.Rtu_Writes.Add(new ConfigurationElm.Rtu_WriteElm());
            else
                xmlSchema.Rtu_Writes[0] = new ConfigurationElm.Rtu_WriteElm();

            // Write rules follow the same in-use filter and per-port counting as the read rules,
            // using MaxWriteMapCount and a fresh set of counters.
            AddToAppWatcherAction?.Report("Add RTU write maps");
            // First step  make a collection of WriteMaps that are inuse and valid rules.
            IEnumerable<RTUWrite> WriteRulesInUse = from wRule in WriteMaps where wRule.InUse select wRule;

            // Reset the port counter for writing the WriteMaps
            PortCounter = new Dictionary<ushort, int>() { [0] = 0 };
            // The counters are rebuilt from zero so that read rules already written do not use up
            // write quota.
            foreach (ushort port in RTUBase.UARTPortOptions)
            {
                PortCounter[port] = 0;
            }

            // The overflow list is reused from the read pass and must be emptied, or read overflow
            // ports would be reported again as write overflow.
            overFlowList.Clear();
            // Second step add a number of WriteMaps equal to MaxWriteMapCount to the cfg file
            foreach (RTUWrite rule in WriteRulesInUse)
            {
                // Same per-port cap as the reads. With MaxWriteMapCount 1 and two in-use write
                // rules on port 0, only the first is written.
                if (PortCounter[rule.Port] < MaxWriteMapCount)
                {

                    // Convert the maipulated write map to the uLXML write element for moving beyond the gateway
                    ConfigurationElm.Rtu_WriteElm.RuleElm attribute = new ConfigurationElm.Rtu_WriteElm.RuleElm()
                    {
                        Fill = rule.Fill,
                        Localreg = Convert.ToUInt16(rule.LocalReg),
                        Unit = Convert.ToByte(rule.Unit),
                        Swapped = Convert.ToByte(rule.Swapped),
                        Scale = rule.Scale,
                        Remtype = rule.RemoteType,
                        Remfmt = rule.RemoteFormat,
                        Remreg = Convert.ToUInt16(rule.RemoteRegister),
                        Offset = rule.Offset,
                        Name = rule.Name,
                        Mask = rule.MaskVal,
                        Count = Convert.ToByte(rule.Count)
                    };

                    // Account for unit with serial port variable
                    if (RTUBase.UARTPortOptions.Count > 1)
                        attribute.Port = rule.Port;


                    // Make sure all portions of the rule end up in the cfg file
                    switch (rule.RuleType)
                    {
                        // Only the timing fields that belong to the rule's type are written. A
                        // polling rule carries Poll and no delta fields.
                        case RTUWrite.RTUWriteRuleType.Polling:
                            attribute.Poll = rule.Poll;
                            break;
                        // A delta rule carries its change threshold and both quiet times, and no
                        // Poll. On load, the absence of Poll is what marks a write rule as delta.
                        case RTUWrite.RTUWriteRuleType.Delta:
                            attribute.Delta = rule.DeltaVal;
                            attribute.Minquiet = rule.MinQuiet;
                            attribute.Maxquiet = rule.MaxQuiet;
                            break;
                        // Any other rule type is written with neither polling nor delta timing
                        // fields.
                        default:
                            break;
                    }

                    // If it flags
                    if (rule.Flags > 0)
                        attribute.Flags = rule.Flags;


                    // Add the write element to the cfg file
                    xmlSchema.Rtu_Writes[0].Rules.Add(attribute);
                    // Only written rules advance their port's write counter.
                    PortCounter[rule.Port]++;
                }
                else
                {
                    // As with the reads, each overflowing rule appends its port, so messages
                    // repeat once per dropped rule.
                    overFlowList.Add(rule.Port);
                }
            }

            //The remaining WriteMaps in the collection are ignored when the collection is beyond the max count.
            foreach (ushort port in overFlowList)
            {
                // The suffix naming the port appears only on devices with more than one UART port.
                string alert = PortCountGreaterThenOne ? " using Port " + port : "";

                AddToAppWatcherAction?.Report($"\tToo many write rules{alert}.  Saving {MaxWriteMapCount} write rules.");
            }

            // Add J1939 rules
            if (J1939Configuration.InUse || J1939ReadRules.Count != 0 || J1939WriteRules.Count != 0)
            {
                // The canbus section is rebuilt whenever J1939 settings are in use or any J1939
                // rule exists. Otherwise every canbus element is removed from the schema.
                if (xmlSchema.Canbuss.Count == 0)
                    xmlSchema.Canbuss.Add(new ConfigurationElm.CanbusElm());
                else
                    xmlSchema.Canbuss[0] = new ConfigurationElm.CanbusElm();

                // The J1939 NAME fields are written one by one. Convert.ToByte throws
                // OverflowException for any value above 255, which would end the save at this
                // point.
                AddToAppWatcherAction?.Report("Add J1939 name settings");

                // IdentityNumber and ManufacturerCode are passed without conversion. The other
                // name fields are narrowed to bytes.
                xmlSchema.Canbuss[0].J1939n = new ConfigurationElm.CanbusElm.J1939nElm() {
                    Aac = Convert.ToByte(J1939Configuration.Name.ArbitraryAddressCapable),
                    Ei = Convert.ToByte(J1939Configuration.Name.ECUInstance),
                    Fi = Convert.ToByte(J1939Configuration.Name.FunctionInstance),
                    In_ = J1939Configuration.Name.IdentityNumber,
                    Ig = Convert.ToByte(J1939Configuration.Name.IndustryGroup),
                    Fn = Convert.ToByte(J1939Configuration.Name.J1939Function),
                    Mc = J1939Configuration.Name.ManufacturerCode,
                    Vs = Convert.ToByte(J1939Configuration.Name.VehicleSystem),
                    Vsi = Convert.ToByte(J1939Configuration.Name.VehicleSystemInstance)
                };

                AddToAppWatcherAction?.Report("Add canbus configuration settings");

                // The CAN element's enable flag is always written as 1, because this block runs
                // only when J1939 is in use.
                xmlSchema.Canbuss[0].Can = new ConfigurationElm.CanbusElm.CanElm() {
                    Fil = J1939Configuration.CanConfiguration.Filter,
                    Ver = Convert.ToByte(J1939Configuration.CanConfiguration.Version),
                    En = Convert.ToByte(1),
                    Baud = J1939Configuration.CanConfiguration.Baud,
                    Id = J1939Configuration.CanConfiguration.ID,
                    Priority = J1939Configuration.CanConfiguration.Priority,
                    Length = J1939Configuration.CanConfiguration.Length
                };
                // The J1939 element is created before the ID fields below are set on it, so those
                // assignments need this object in place first.
                AddToAppWatcherAction?.Report("Add J1939 attributes");
                // As with the CAN element, the J1939 enable flag is a fixed 1.
                xmlSchema.Canbuss[0].J1939 = new ConfigurationElm.CanbusElm.J1939Elm() {
                    Bip = Convert.ToByte(J1939Configuration.Attributes.BabblingIdiotProtection),
                    En = Convert.ToByte(1),
                    Flags = Convert.ToByte(J1939Configuration.Attributes.Flags)
                };

                // Check for Use Range
                if (J1939Configuration.Attributes.UseRangedAddressing)
                {
                    // In ranged mode the eight fixed IDs are written as zero and only the start
                    // and end of the range carry values. On load, a nonzero range start is what
                    // selects ranged mode again.
                    xmlSchema.Canbuss[0].J1939.Id1 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id2 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id3 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id4 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id5 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id6 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id7 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Id8 = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Idrs = Convert.ToByte(J1939Configuration.Attributes.StartIDRange);
                    xmlSchema.Canbuss[0].J1939.Idre = Convert.ToByte(J1939Configuration.Attributes.EndIDRange);
                }
                else
                {
                    // In list mode the eight configured IDs are written and both range fields are
                    // zero, so a reload sees a zero range start and returns to list mode.
                    xmlSchema.Canbuss[0].J1939.Id1 = Convert.ToByte(J1939Configuration.Attributes.ID1);
                    xmlSchema.Canbuss[0].J1939.Id2 = Convert.ToByte(J1939Configuration.Attributes.ID2);
                    xmlSchema.Canbuss[0].J1939.Id3 = Convert.ToByte(J1939Configuration.Attributes.ID3);
                    xmlSchema.Canbuss[0].J1939.Id4 = Convert.ToByte(J1939Configuration.Attributes.ID4);
                    xmlSchema.Canbuss[0].J1939.Id5 = Convert.ToByte(J1939Configuration.Attributes.ID5);
                    xmlSchema.Canbuss[0].J1939.Id6 = Convert.ToByte(J1939Configuration.Attributes.ID6);
                    xmlSchema.Canbuss[0].J1939.Id7 = Convert.ToByte(J1939Configuration.Attributes.ID7);
                    xmlSchema.Canbuss[0].J1939.Id8 = Convert.ToByte(J1939Configuration.Attributes.ID8);
                    xmlSchema.Canbuss[0].J1939.Idrs = Convert.ToByte(0);
                    xmlSchema.Canbuss[0].J1939.Idre = Convert.ToByte(0);
                }

                // Read Rules
                IEnumerable<J1939Read> readRules = J1939ReadRules.Take(MaxJ1939ReadCount);
                // At most MaxJ1939ReadCount rules are taken, in collection order. There is no
                // in-use filter here, unlike the RTU maps. Take is lazy, so Count and the loop
                // below each enumerate it again.
                if (readRules.Count() > 0)
                {
                    // The reported count is the capped count, so rules beyond the limit are
                    // dropped without a message.
                    AddToAppWatcherAction?.Report($"Add {readRules.Count()} J1939 read rules");
                    foreach (var rule in readRules)
                    {
                        // Address, priority and local register width are narrowed with Convert. A
                        // value out of range for the target type throws and stops the save.
                        xmlSchema.Canbuss[0].J1939rxs.Add(new ConfigurationElm.CanbusElm.J1939rxElm()
                        {
                            Addr = Convert.ToByte(rule.Address),
                            Debug = rule.Debug,
                            Dis = rule.Disable,
                            Flags = rule.Flags,
                            Len = rule.Length,
                            Name = rule.Name,
                            Pgn = rule.PGN,
                            Prio = Convert.ToByte(rule.Priority),
                            Reg = Convert.ToUInt16(rule.Register),
                            Wid = Convert.ToByte(rule.LocalRegisterWidthEnum)
                        });
                    }
                }

                // Write Rules
                IEnumerable<J1939Write> writeRules = J1939WriteRules.Take(MaxJ1939WriteCount);
                // Write rules are capped at MaxJ1939WriteCount the same way. Write elements also
                // carry Rate, which read elements do not.
                if (writeRules.Count() > 0)
                {
                    AddToAppWatcherAction?.Report($"Add {writeRules.Count()} J1939 write rules");
                    foreach (var rule in writeRules)
                    {
                        xmlSchema.Canbuss[0].J1939txs.Add(new ConfigurationElm.CanbusElm.J1939txElm() {
                            Addr = Convert.ToByte(rule.Address),
                            Debug = rule.Debug,
                            Dis = rule.Disable,
                            Flags = rule.Flags,
                            Len = rule.Length,
                            Name = rule.Name,
                            Pgn = rule.PGN,
                            Prio = Convert.ToByte(rule.Priority),
                            Reg = Convert.ToUInt16(rule.Register),
                            Wid = Convert.ToByte(rule.LocalRegisterWidthEnum),
                            Rate = rule.Rate
                        });
                    }
                }
            }
            else
                xmlSchema.Canbuss.Clear();

            // Add ModbusTCP configuration elements. With neither the server nor the clients in
            // use, a Modbus_Tcp section the schema already holds is removed.
            if (ModbusTCPManager.MainModbusTCPServer.Enabled == 0 && !ModbusTCPManager.MainClientConfig.InUse)
                xmlSchema.Modbus_Tcps.Clear();
            // When the server is enabled, the first Modbus_Tcp element is replaced with a fresh
            // one that holds the server settings. The client block below then reuses that element.
            if (ModbusTCPManager.MainModbusTCPServer.Enabled > 0)
            {
                if (xmlSchema.Modbus_Tcps.Count == 0)
                    xmlSchema.Modbus_Tcps.Add(new ConfigurationElm.Modbus_TcpElm());
                else
                    xmlSchema.Modbus_Tcps[0] = new ConfigurationElm.Modbus_TcpElm();

                // Only the enable value and the inactivity timeout are always written.
                xmlSchema.Modbus_Tcps[0].Server = new ConfigurationElm.Modbus_TcpElm.ServerElm() {
                    Enabled = ModbusTCPManager.MainModbusTCPServer.Enabled,
                    Inact = ModbusTCPManager.MainModbusTCPServer.Timeout
                };
                // 502 is the standard Modbus TCP port. The port attribute is written only when the
                // server uses another port, and on load a missing port leaves the server's current
                // port in place.
                if (ModbusTCPManager.MainModbusTCPServer.Port != 502)
                    xmlSchema.Modbus_Tcps[0].Server.Port = ModbusTCPManager.MainModbusTCPServer.Port;
            }

            // The client block runs only when the client configuration is in use. If the server
            // was not written above, any earlier Modbus_Tcp element is replaced, so stale clients
            // and rules are not kept.
            if (ModbusTCPManager.MainClientConfig.InUse)
            {
                // Make sure the existing Modbus_Tcp element is in place if needed. The element
                // holding the server just written above is kept.
                if (xmlSchema.Modbus_Tcps.Count == 0)
                    xmlSchema.Modbus_Tcps.Add(new ConfigurationElm.Modbus_TcpElm());
                else if (ModbusTCPManager.MainModbusTCPServer.Enabled == 0)
                    xmlSchema.Modbus_Tcps[0] = new ConfigurationElm.Modbus_TcpElm();

                // Add the Modbus_Tcp clicfg
                xmlSchema.Modbus_Tcps[0].Clicfg = new ConfigurationElm.Modbus_TcpElm.ClicfgElm() {
                    Enabled = Convert.ToByte(ModbusTCPManager.MainClientConfig.EnabledInt),
                    Flex = Convert.ToByte(ModbusTCPManager.MainClientConfig.FlexEntry),
                    Flags = ModbusTCPManager.MainClientConfig.Flags,
                    Sud = ModbusTCPManager.MainClientConfig.StartupDelayInt
                };

                // Set the rules count in all clients before exporting the modbus tcp cfg
                IEnumerable<ModbusTCP.ModbusTCPReadRule> TCPReadRules = ModbusTCPManager.ModbusTCPReadRules.Where(x => x.InUse);
                IEnumerable<ModbusTCP.ModbusTCPWriteRule> TCPWriteRules = ModbusTCPManager.ModbusTCPWriteRules.Where(x => x.InUse);
                // Each client is written in socket-collection order. The loader maps clients back
                // by this same position.
                foreach (ModbusTCP.Client socket in ModbusTCPManager.SocketCollection)
                {
                    // The count covers the saved (in-use) rules of both kinds that reference this client ID.
                    int readRulecount = TCPReadRules.Where(x => x.SocketInUse == socket.ID).Count();
                    int writeRulecount = TCPWriteRules.Where(x => x.SocketInUse == socket.ID).Count();
                    // The recount is stored on the client as well as written to the file. For
                    // client ID 2 with three in-use read rules and one in-use write rule, the
                    // count is 4.
                    socket.RulesUsingThisClient = readRulecount + writeRulecount;

                    // The Rules value written here must equal the count of in-use rules for the
                    // client. Otherwise the loader clears the client on the next load.
                    xmlSchema.Modbus_Tcps[0].Clients.Add(new ConfigurationElm.Modbus_TcpElm.ClientElm() {
                        Enabled = Convert.ToByte(socket.Enabled),
                        Flags = socket.Flags,
                        Host = Convert.ToString(socket.Host),
                        Name = socket.Name,
                        Port = Convert.ToUInt16(socket.Port),
                        Rate = socket.RateInt,
                        Rules = Convert.ToByte(socket.RulesUsingThisClient),
                        To_ = socket.TimeoutInt
                    });
                }

                // Add the Modbus_Tcp read rules
                foreach (ModbusTCP.ModbusTCPReadRule item in TCPReadRules.ToList())
                {
                    // Read and write rules go into one Rules list, reads first. Only the Mode
                    // field tells them apart when the file is loaded again.
                    xmlSchema.Modbus_Tcps[0].Rules.Add(new ConfigurationElm.Modbus_TcpElm.RuleElm() {
                        Count = item.Count,
                        Enabled = Convert.ToByte(item.Enabled),
                        Flags = item.Flags,
                        Idx = Convert.ToByte(item.SocketInUse),
                        Regl = Convert.ToUInt16(item.LocalReg),
                        Id = Convert.ToByte(item.ModbusID),
                        Mode = Convert.ToByte(item.Mode),
                        Name = item.Name,
                        Regr = Convert.ToUInt16(item.RemoteReg)
                    });
                }

                // Add the Modbus_Tcp write rules
                foreach (ModbusTCP.ModbusTCPWriteRule item in TCPWriteRules.ToList())
                {
                    // Write rules follow the reads in the same list, with identical field mapping.
                    xmlSchema.Modbus_Tcps[0].Rules.Add(new ConfigurationElm.Modbus_TcpElm.RuleElm() {
                        Count = item.Count,
                        Enabled = Convert.ToByte(item.Enabled),
                        Flags = item.Flags,
                        Idx = Convert.ToByte(item.SocketInUse),
                        Regl = Convert.ToUInt16(item.LocalReg),
                        Id = Convert.ToByte(item.ModbusID),
                        Mode = Convert.ToByte(item.Mode),
                        Name = item.Name,
                        Regr = Convert.ToUInt16(item.RemoteReg)
                    });
                }

            }

            // The method has no failure return. Conversion errors surface as exceptions instead of
            // as false.
            return true;
        }

        /// <summary>
        /// Keeps the list of file-changed sources in step with the watched collections and raises FileChanged.
        /// </summary>
        /// <param name="sender"> The origin of the collection change event.</param>
        /// <param name="e"> The event arguments that prompted the call to the collection changed function.</param>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A null argument is ignored without raising FileChanged.
            if (e != null)
            {
                // Every added item is registered, whatever kind of change produced it. This covers
                // Add and also the new item in a Replace.
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (var item in e.NewItems)
                    {
                        // The item joins the registration list even while no handler is set, so
                        // assigning FileChangedHandler later will still reach it.
                        fileChangedCollection.Add(item as IFileChanged);
                        // The handler is attached at once only if one is set. Otherwise the
                        // FileChangedHandler setter attaches it when a handler is assigned.
                        if (item is IFileChanged && FileChangedHandler != null)
                            (item as IFileChanged).FileChanged += FileChangedHandler;
                    }
                }
                // Move and Add never take items out of the collection, so old items are
                // unregistered and detached only on Remove and Replace changes.
                if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Move && e.Action != NotifyCollectionChangedAction.Add && e.OldItems.Count > 0)
                {
                    // Each old item is unregistered only if it was registered. Remove returns
                    // false for unknown items, which keeps the handler from being detached from
                    // something it was never attached to.
                    foreach (var item in e.OldItems)
                    {
                        if (item is IFileChanged && fileChangedCollection.Remove(item as IFileChanged) && FileChangedHandler != null)
                            (item as IFileChanged).FileChanged -= FileChangedHandler;
                    }
                }
                // A Reset from Clear() carries no OldItems, so the rules no longer in any
                // collection are unregistered and detached here.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Gathers the rules still present in all six watched collections, so only
                    // rules that have left every collection are dropped.
                    var rules = ReadMaps.Concat<IFileChanged>(WriteMaps).Concat(J1939ReadRules).Concat(J1939WriteRules).Concat(ModbusTCPManager.ModbusTCPReadRules).Concat(ModbusTCPManager.ModbusTCPWriteRules).ToList();
                    // Only rule types are candidates. This object, the J1939 settings parts, the
                    // client config and the clients never match this filter, so they stay
                    // registered through any Clear.
                    foreach (var item in fileChangedCollection.Where(x => (x is RTUBase || x is J1939CommsBase || x is ModbusTCP.ModbusTCPRule) && !rules.Contains(x)).ToList())
                    {
                        // The list was copied with ToList before this loop, which lets entries be
                        // removed from fileChangedCollection while iterating.
                        fileChangedCollection.Remove(item);
                        if (FileChangedHandler != null) item.FileChanged -= FileChangedHandler;
                    }
                }
                // Raised after every handled change, with null arguments. Because this object is
                // in the registration list, the assigned handler receives the event with this
                // object as sender.
                OnFileChanged(null);
            }
        }

        /// <summary>
        /// So we can clear the Maps in the "New File" mode
        /// </summary>
        public void Clear()
        {
            // Each collection Clear raises a Reset, which goes through CollectionChanged. Stale
            // rule registrations are dropped and FileChanged fires once for each collection.
            ReadMaps.Clear();
            WriteMaps.Clear();
            J1939ReadRules.Clear();
            J1939WriteRules.Clear();
            J1939Configuration.Clear();
            // Both load methods call this before parsing, so parsed rules are added to empty
            // collections and settings start from whatever state these Clear calls leave.
            ModbusTCPManager.Clear();
        }

        /// <summary>
        /// LoadElementsFromNewSchema takes the passed in uLXML object representing the cfg and transcribes its content into c# read and write maps ready for manipulation by the user.
        /// </summary>
        /// <param name="xmlSchema"> xmlSchema is the XmlObject from uLXML library that represents the ixnoria.cfg file being processed.  The collections in it are converted into RTUMaps for manipulation.</param>
        /// <param name="prog">Any progress to notify calling function</param>
        /// <returns>True if processing finished with no errors.</returns>
        public bool LoadElementsFromNewSchema(ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            // A null schema returns false before anything is cleared, so the current maps stay
            // intact.
            if (xmlSchema is null)
                return false;

            // The maps are emptied before parsing, so loading replaces the previous configuration
            // rather than merging with it.
            Clear();

            // Replaces the stored reporter even when prog is null, which silences later saves
            // until another reporter is supplied.
            AddToAppWatcherAction = prog;

            // Only the first canbus element is read. Any later ones are ignored.
            if (xmlSchema.Canbuss.Count > 0)
            {
                AddToAppWatcherAction?.Report("Parsing canbus/j1939 settings");
                // Each sub-element below is optional and is parsed only when present, so missing
                // parts keep the values left by Clear.
                ConfigurationElm.CanbusElm attribute = xmlSchema.Canbuss[0];

                AddToAppWatcherAction?.Report("Parsing j1939 attributes settings");
                if (attribute.J1939 != null)
                {
                    ConfigurationElm.CanbusElm.J1939Elm j1939 = attribute.J1939;

                    // Each J1939 attribute is copied only when the file has it, so a missing
                    // attribute keeps its cleared value.
                    if(j1939.Bip != null)
                    {
                        J1939Configuration.Attributes.BabblingIdiotProtection = Convert.ToInt32(j1939.Bip);
                    }
                    if (j1939.Flags != null)
                    {
                        J1939Configuration.Attributes.Flags = Convert.ToUInt32(j1939.Flags);
                    }

                    // Check for range
                    if (j1939.Idrs != null && j1939.Idrs != 0)
                    {
                        // A nonzero range start selects ranged mode, matching what
                        // AddElementsToSchema writes. A zero or missing start falls through to
                        // list mode.
                        J1939Configuration.Attributes.UseRangedAddressing = true;
                        J1939Configuration.Attributes.StartIDRange = Convert.ToInt32(j1939.Idrs);
                        // The range end is optional. When it is missing, EndIDRange keeps its
                        // cleared value.
                        if(j1939.Idre != null)
                            J1939Configuration.Attributes.EndIDRange = Convert.ToInt32(j1939.Idre);
                    }
                    else
                    {
                        // In list mode, each of the eight IDs is copied only when present.
                        J1939Configuration.Attributes.UseRangedAddressing = false;
                        if (j1939.Id1 != null)
                            J1939Configuration.Attributes.ID1 = Convert.ToInt32(j1939.Id1);
                        if (j1939.Id2 != null)
                            J1939Configuration.Attributes.ID2 = Convert.ToInt32(j1939.Id2);
                        if (j1939.Id3 != null)
                            J1939Configuration.Attributes.ID3 = Convert.ToInt32(j1939.Id3);
                        if (j1939.Id4 != null)
                            J1939Configuration.Attributes.ID4 = Convert.ToInt32(j1939.Id4);
                        if (j1939.Id5 != null)
                            J1939Configuration.Attributes.ID5 = Convert.ToInt32(j1939.Id5);
                        if (j1939.Id6 != null)
                            J1939Configuration.Attributes.ID6 = Convert.ToInt32(j1939.Id6);
                        if (j1939.Id7 != null)
                            J1939Configuration.Attributes.ID7 = Convert.ToInt32(j1939.Id7);
                        if (j1939.Id8 != null)
                            J1939Configuration.Attributes.ID8 = Convert.ToInt32(j1939.Id8);

                    }
                }

                AddToAppWatcherAction?.Report("Parsing j1939 name settings");

                if (attribute.J1939n != null)
                {
                    ConfigurationElm.CanbusElm.J1939nElm j1939name = attribute.J1939n;

                    if (j1939name.Aac != null)
                    {
                        // Convert.ToBoolean maps any nonzero byte to true.
                        J1939Configuration.Name.ArbitraryAddressCapable = Convert.ToBoolean(j1939name.Aac);
                    }
                    if (j1939name.Ei != null)
                    {
                        J1939Configuration.Name.ECUInstance = Convert.ToInt32(j1939name.Ei);
                    }
                    if (j1939name.Fi != null)
                    {
                        J1939Configuration.Name.FunctionInstance = Convert.ToInt32(j1939name.Fi);
                    }
                    if (j1939name.In_ != null)
                    {
                        // IdentityNumber and ManufacturerCode are cast directly, matching the way
                        // the save writes them without Convert.
                        J1939Configuration.Name.IdentityNumber = (int)j1939name.In_;
                    }
                    if (j1939name.Ig != null)
                    {
                        J1939Configuration.Name.IndustryGroup = Convert.ToInt32(j1939name.Ig);
                    }
                    if (j1939name.Fn != null)
                    {
                        J1939Configuration.Name.J1939Function = Convert.ToInt32(j1939name.Fn);
                    }
                    if (j1939name.Mc != null)
                    {
                        // The old-schema loader has no matching step for ManufacturerCode, so only
                        // files in this schema can set it.
                        J1939Configuration.Name.ManufacturerCode = (int)j1939name.Mc;
                    }
                    if (j1939name.Vs != null)
                    {
                        J1939Configuration.Name.VehicleSystem = Convert.ToInt32(j1939name.Vs);
                    }
                    if (j1939name.Vsi != null)
                    {
                        J1939Configuration.Name.VehicleSystemInstance = Convert.ToInt32(j1939name.Vsi);
                    }
                }
                AddToAppWatcherAction?.Report("Parsing canbus/j1939 settings");
                // canbus tags
                if (attribute.Can != null)
                {
                    ConfigurationElm.CanbusElm.CanElm conf = attribute.Can;
                    if (conf.Fil != null)
                    {
                        // Filter and Baud are cast to uint, while ID, Priority and Length are
                        // assigned without conversion.
                        J1939Configuration.CanConfiguration.Filter = (uint)conf.Fil;
                    }
                    // The version is applied only if it is a defined enum member. An unknown
                    // number leaves the setting unchanged instead of storing an invalid enum
                    // value.
                    if (conf.Ver != null && Enum.IsDefined(typeof(CanSettings.CanBusVersion), Convert.ToInt32(conf.Ver)))
                    {
                        J1939Configuration.CanConfiguration.CanBusVersionEnum = (CanSettings.CanBusVersion)conf.Ver;
                    }
                    if (conf.Baud != null)
                    {
                        J1939Configuration.CanConfiguration.Baud = (uint)conf.Baud;
                    }
                    if (conf.Id != null)
                    {
                        J1939Configuration.CanConfiguration.ID= conf.Id;
                    }
                    if (conf.Priority != null)
                    {
                        J1939Configuration.CanConfiguration.Priority= conf.Priority;
                    }
                    if (conf.Length != null)
                    {
                        J1939Configuration.CanConfiguration.Length = conf.Length;
                    }
                }

                // J1939 write rules are loaded before read rules. Each list is capped on its own.
                if (attribute.J1939txs != null)
                {
                    AddToAppWatcherAction?.Report("Load j1939 write rules");

                    // This iterates the same element held in attribute, just reached again through
                    // the schema.
                    foreach(ConfigurationElm.CanbusElm.J1939txElm element in xmlSchema.Canbuss[0].J1939txs)
                    {
                        J1939Write tempj1939 = new J1939Write();

                        // Set the parameter
                        if (element.Addr != null)
                        {
                            tempj1939.Address= (byte)element.Addr;
                        }
                        if (element.Debug != null )
                        {
                            tempj1939.Debug = (uint)element.Debug;
                        }
                        if (element.Dis != null )
                        {
                            tempj1939.Disable = (int)element.Dis;
                        }
                        if (element.Flags != null)
                        {
                            tempj1939.Flags = (uint)element.Flags;
                        }
                        if (element.Len != null )
                        {
                            tempj1939.Length= (int)element.Len;
                        }
                        if (element.Pgn != null)
                        {
                            tempj1939.PGN= (int)element.Pgn;
                        }
                        if (element.Prio != null )
                        {
                            tempj1939.Priority= (byte)element.Prio;
                        }
                        else
                        {
                            // A rule with no priority in the file gets 8.
                            tempj1939.Priority = 8;
                        }
                        if (element.Reg != null )
                        {
                            tempj1939.Register= (ushort)element.Reg;
                        }
                        // The register width is applied only if it is a defined enum member.
                        // Otherwise the rule keeps its default width.
                        if (element.Wid != null && Enum.IsDefined(typeof(J1939CommsBase.RegisterWidth), Convert.ToInt32(element.Wid)))
                        {
                            tempj1939.LocalRegisterWidthEnum= (J1939CommsBase.RegisterWidth)element.Wid;
                        }
                        // A name containing characters outside the standard set is dropped, and
                        // the rule keeps its default name.
                        if (element.Name != null && IXNORIAConfigUtilities.LegalCharacters(element.Name, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                        {
                            tempj1939.Name= element.Name;
                        }
                        if (element.Rate != null)
                        {
                            tempj1939.Rate = (ushort)element.Rate;
                        }

                        // The rule is added first and the count is tested afterward. With a cap of
                        // 4, the fourth rule is added, the message is reported and the loop stops,
                        // even when the file holds exactly four.
                        J1939WriteRules.Add(tempj1939);
                        if (J1939WriteRules.Count() >= MaxJ1939WriteCount)
                        {
                            AddToAppWatcherAction?.Report($"\tToo many J1939 write rules.  Reading {MaxJ1939WriteCount} J1939 write rules.");
                            break;
                        }
                    }
                }

                // Read rules follow the same parsing as write rules, without Rate, and are capped
                // at MaxJ1939ReadCount.
                if (attribute.J1939rxs != null)
                {
                    AddToAppWatcherAction?.Report("Load j1939 read rules");

                    foreach (ConfigurationElm.CanbusElm.J1939rxElm element in xmlSchema.Canbuss[0].J1939rxs)
                    {
                        J1939Read tempj1939 = new J1939Read();

                        // Set the parameter
                        if (element.Addr != null)
                        {
                            tempj1939.Address = (byte)element.Addr;
                        }
                        if (element.Debug != null)
                        {
                            tempj1939.Debug = (uint)element.Debug;
                        }
                        if (element.Dis != null)
                        {
                            tempj1939.Disable = (int)element.Dis;
                        }
                        if (element.Flags != null)
                        {
                            tempj1939.Flags = (uint)element.Flags;
                        }
                        if (element.Len != null)
                        {
                            tempj1939.Length = (int)element.Len;
                        }
                        if (element.Pgn != null)
                        {
                            tempj1939.PGN = (int)element.Pgn;
                        }
                        if (element.Prio != null)
                        {
                            tempj1939.Priority = (byte)element.Prio;
                        }
                        else
                        {
                            tempj1939.Priority = 8;
                        }
                        if (element.Reg != null)
                        {
                            tempj1939.Register = (ushort)element.Reg;
                        }
                        if (element.Wid != null&& Enum.IsDefined(typeof(J1939CommsBase.RegisterWidth), Convert.ToInt32(element.Wid)))
                        {
                            tempj1939.LocalRegisterWidthEnum = (J1939CommsBase.RegisterWidth)element.Wid;
                        }
                        if (element.Name != null && IXNORIAConfigUtilities.LegalCharacters(element.Name, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                        {
                            tempj1939.Name = element.Name;
                        }
                        // The rule is added before the count check, so the collection never holds
                        // more than the cap.
                        J1939ReadRules.Add(tempj1939);

                        if (J1939ReadRules.Count() >= MaxJ1939ReadCount)
                        {
                            AddToAppWatcherAction?.Report($"\tToo many J1939 read rules.  Reading {MaxJ1939ReadCount} J1939 read rules.");
                            break;
                        }
                    }

                }
            }

            // RTU write maps are loaded before read maps, following the save order in reverse.
            if (xmlSchema.Rtu_Writes.Count > 0)
            {
                AddToAppWatcherAction?.Report("Parsing RTU write maps");
                if (xmlSchema.Rtu_Writes[0].Rules != null)
                {
                    // Get write rules
                    int rulecount = 0;
                    // Ports that hit the write cap while loading. Each port is listed at most
                    // once, so each produces a single message.
                    List<ushort> overFlowList = new List<ushort>();
                    foreach (ConfigurationElm.Rtu_WriteElm.RuleElm rule in xmlSchema.Rtu_Writes[0].Rules)
                    {
                        // The counter goes up for every element, including skipped ones, so the
                        // rule number in a message matches the element's position in the file.
                        rulecount++;
                        // Elements without a local register or without a remote register are
                        // skipped with no message.
                        if (rule.Localreg != null)
                        {
                            if (rule.Remreg != null)
                            {
                                RTUWrite temp = new RTUWrite();

                                // Set registers
                                temp.LocalReg = Convert.ToInt32(rule.Localreg);
                                temp.RemoteRegister = Convert.ToInt32(rule.Remreg);

                                // Set count
                                if (rule.Count != null)
                                {
                                    temp.Count = Convert.ToInt32(rule.Count);
                                }
                                if (rule.Mask != null)
                                {
                                    temp.MaskVal = (uint)rule.Mask;
                                }
                                if (rule.Offset != null)
                                {
                                    temp.Offset = (double)rule.Offset;
                                }
                                // An explicit port is used as given. Without one, a device with
                                // more than one UART port assigns the first port option, and a
                                // single-port device keeps the rule's default port.
                                if (rule.Port != null)
                                {
                                    temp.Port = (ushort)rule.Port;
                                }
                                else if (RTUBase.UARTPortOptions.Count > 1)
                                {
                                    temp.Port = RTUBase.UARTPortOptions[0];
                                }

                                // Take care of differences between polling and delta
                                if (rule.Poll != null)
                                {
                                    // Having Poll marks a write rule as polling. Without it the
                                    // rule is treated as delta, the same way the save decides what
                                    // to write.
                                    temp.RuleType= RTUWrite.RTUWriteRuleType.Polling;
                                    // Poll is in seconds and becomes ticks. For example, 0.5 ×
                                    // 10,000,000 ticks per second gives 5,000,000 ticks, or 500
                                    // ms.
                                    temp.PollTimeSpan= new System.TimeSpan((long)(TimeSpan.TicksPerSecond * (double)rule.Poll));
                                }
                                else
                                {
                                    // For a delta rule, each delta field is copied only when
                                    // present.
                                    temp.RuleType = RTUWrite.RTUWriteRuleType.Delta;
                                    if (rule.Delta != null)
                                    {
                                        temp.DeltaVal = (int)rule.Delta;
                                    }
                                    if (rule.Minquiet != null)
                                    {
                                        temp.MinQuiet = (double)rule.Minquiet;
                                    }
                                    if (rule.Maxquiet != null)
                                    {
                                        temp.MaxQuiet = (double)rule.Maxquiet;
                                    }
                                }

                                if (rule.Scale != null)
                                {
                                    temp.Scale = (double)rule.Scale;
                                }
                                if (rule.Swapped != null)
                                {
                                    temp.Swapped = Convert.ToInt32(rule.Swapped);
                                }
                                if (rule.Unit != null)
                                {
                                    temp.Unit = Convert.ToInt32(rule.Unit);
                                }
                                if (rule.Remtype != null)
                                {
                                    temp.RemoteType = rule.Remtype;
                                }
                                if (rule.Remfmt != null)
                                {
                                    temp.RemoteFormat = rule.Remfmt;
                                }
                                if (rule.Name != null)
                                {
                                    temp.Name = rule.Name;
                                }
                                if (rule.Fill != null)
                                {
                                    temp.Fill = (ushort)rule.Fill;
                                }
                                if (rule.Flags != null)
                                {
                                    temp.Flags = (uint)rule.Flags;
                                }
                                // ClearRegisterUsageLists runs on every parsed rule before InUse
                                // is tested.
                                temp.ClearRegisterUsageLists();

                                // Add to map if legal
                                if (GetModbusRTUWriteMapCountByPort(temp.Port) < MaxWriteMapCount && temp.InUse)
                                {
                                    // AntiCleanUp runs only on accepted rules, just before they
                                    // join WriteMaps.
                                    temp.AntiCleanUp();
                                    WriteMaps.Add(temp);
                                }
                                else if (!temp.InUse)
                                {
                                    temp.ClearRegisterUsageLists();
                                    // Rules whose InUse is false are reported by position and
                                    // dropped.
                                    AddToAppWatcherAction?.Report($"\tWrite rule {rulecount} is invalid");
                                }
                                else if (!overFlowList.Contains(temp.Port))
                                {
                                    // A valid rule over its port's cap is dropped. Its port is
                                    // recorded only once, so each port gets a single message
                                    // below.
                                    overFlowList.Add(temp.Port);
                                }
                            }
                        }
                    }

                    bool PortCountGreaterThenOne = RTUBase.UARTPortOptions.Count > 1;
                    // The message gives the cap that was applied, and names the port only on
                    // devices with more than one UART port.
                    foreach (ushort port in overFlowList)
                    {
                        string alert = PortCountGreaterThenOne ? " using Port " + port : "";

                        AddToAppWatcherAction?.Report($"\tToo many write rules{alert}.  Reading {MaxWriteMapCount} write rules.");
                    }
                }
            }

            // Read maps use the same parsing pattern as write maps, plus a register-file range
            // check.
            if (xmlSchema.Rtu_Reads.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing RTU read maps");
                if (xmlSchema.Rtu_Reads[0].Rules != null)
                {
                    // Get read rules
                    int rulecount = 0;
                    List<ushort> overFlowList = new List<ushort>();
                    foreach (ConfigurationElm.Rtu_ReadElm.RuleElm rule in xmlSchema.Rtu_Reads[0].Rules)
                    {
                        rulecount++;
                        if (rule.Localreg != null)
                        {
                            if (rule.Remreg != null)
                            {
                                // The local register must fall in some register group of RegFile.
                                // Rules outside every group are dropped with no message, and
                                // RegFile must be set before this point.
                                if (RegFile.InRange(Convert.ToInt32(rule.Localreg)) != RegisterFile.RegisterGroup.None)
                                {
                                    RTURead temp = new RTURead();
                                    temp.LocalReg = Convert.ToInt32(rule.Localreg);
                                    temp.RemoteRegister = Convert.ToInt32(rule.Remreg);
                                    if (rule.Count != null)
                                    {
                                        temp.Count = Convert.ToInt32(rule.Count);
                                    }
                                    if (rule.Eventreg != null)
                                    {
                                        temp.EventReg = Convert.ToInt32(rule.Eventreg);
                                    }
                                    if (rule.Mask != null)
                                    {
                                        temp.MaskVal = (uint)rule.Mask;
                                    }
                                    if (rule.Offset != null)
                                    {
                                        temp.Offset = (double)rule.Offset;
                                    }
                                    if (rule.Port != null)
                                    {
                                        temp.Port = (ushort)rule.Port;
                                    }
                                    else if (RTUBase.UARTPortOptions.Count > 1)
                                    {
                                        // With several UART ports and no port in the file, the
                                        // rule goes to the first port option, the same default
                                        // used for write rules.
                                        temp.Port = RTUBase.UARTPortOptions[0];
                                    }
                                    if (rule.Poll != null)
                                    {
                                        // Seconds become ticks the same way as for write rules.
                                        // Read rules have no delta alternative.
                                        temp.PollTimeSpan = new System.TimeSpan((long)(TimeSpan.TicksPerSecond * (double)rule.Poll));
                                    }
                                    if (rule.Scale != null)
                                    {
                                        temp.Scale = (double)rule.Scale;
                                    }
                                    if (rule.Swapped != null)
                                    {
                                        temp.Swapped = Convert.ToInt32(rule.Swapped);
                                    }
                                    if (rule.Unit != null)
                                    {
                                        temp.Unit = Convert.ToInt32(rule.Unit);
                                    }
                                    if (rule.Remtype != null)
                                    {
                                        temp.RemoteType = rule.Remtype;
                                    }
                                    if (rule.Remfmt != null)
                                    {
                                        temp.RemoteFormat = rule.Remfmt;
                                    }
                                    if (rule.Name != null)
                                    {
                                        temp.Name = rule.Name;
                                    }
                                    if (rule.Default_ != null)
                                    {
                                        temp.Default = (double)rule.Default_;
                                    }
                                    if (rule.Maxfail != null)
                                    {
                                        temp.MaxFail = Convert.ToInt32(rule.Maxfail);
                                    }
                                    if (rule.Flags != null)
                                    {
                                        temp.Flags = (uint)rule.Flags;
                                    }
                                    temp.ClearRegisterUsageLists();

                                    // If temp is good to go then add it
                                    if (GetModbusRTUReadMapCountByPort(temp.Port) < MaxReadMapCount && temp.InUse)
                                    {
                                        // The read rule is accepted only while its port still has
                                        // room under MaxReadMapCount and it is in use, so rules on
                                        // one port never take quota from another.
                                        temp.AntiCleanUp();
                                        ReadMaps.Add(temp);
                                    }
                                    else if (!temp.InUse)
                                    {
                                        // Clear the flags that mark the slots as used
                                        temp.ClearRegisterUsageLists();
                                        AddToAppWatcherAction?.Report($"\tRead rule {rulecount} is invalid");
                                    }
                                    else if (!overFlowList.Contains(temp.Port))
                                    {
                                        // A port is recorded at most once, and its overflow is
                                        // reported after the loop.
                                        overFlowList.Add(temp.Port);
                                    }
                                }
                            }

                        }
                    }

                    bool PortCountGreaterThenOne = RTUBase.UARTPortOptions.Count > 1;
                    foreach (ushort port in overFlowList)
                    {
                        string alert = PortCountGreaterThenOne ? " using Port " + port : "";

                        AddToAppWatcherAction?.Report($"\tToo many read rules{alert}.  Reading {MaxReadMapCount} read rules.");
                    }
                }
            }

            // A single variable is reused for each TCP rule built below.
            ModbusTCP.ModbusTCPRule tempRule;
            if (xmlSchema.Modbus_Tcps.Count > 0)
            {
                // Client settings are read only from the first Modbus_Tcp element. Missing
                // attributes keep their cleared values.
                if (xmlSchema.Modbus_Tcps[0].Clicfg != null)
                {
                    ConfigurationElm.Modbus_TcpElm.ClicfgElm tempClicfg = xmlSchema.Modbus_Tcps[0].Clicfg;

                    if (tempClicfg.Enabled != null)
                    {
                        // EnabledInt, FlexEntry and StartupDelayInt take integer forms of the byte
                        // and numeric attributes.
                        ModbusTCPManager.MainClientConfig.EnabledInt = Convert.ToInt32(tempClicfg.Enabled);
                    }
                    if (tempClicfg.Flags != null)
                    {
                        ModbusTCPManager.MainClientConfig.Flags = (int)tempClicfg.Flags;
                    }
                    if (tempClicfg.Flex != null)
                    {
                        ModbusTCPManager.MainClientConfig.FlexEntry = Convert.ToInt32(tempClicfg.Flex);
                    }
                    if (tempClicfg.Sud != null)
                    {
                        ModbusTCPManager.MainClientConfig.StartupDelayInt = (int)tempClicfg.Sud;
                    }
                }

                // Server settings are optional as a group and also attribute by attribute.
                if (xmlSchema.Modbus_Tcps[0].Server != null)
                {
                    ConfigurationElm.Modbus_TcpElm.ServerElm tempServer = xmlSchema.Modbus_Tcps[0].Server;

                    if (tempServer.Enabled != null)
                    {
                        ModbusTCPManager.MainModbusTCPServer.Enabled = (byte)tempServer.Enabled;
                    }
                    if (tempServer.Inact != null)
                    {
                        ModbusTCPManager.MainModbusTCPServer.Timeout = (uint)tempServer.Inact;
                    }
                    if (tempServer.Port != null)
                    {
                        // Only the current schema carries a server port. A missing port leaves the
                        // port the server already has, which the save treats as 502 when it omits
                        // the attribute.
                        ModbusTCPManager.MainModbusTCPServer.Port = (ushort)tempServer.Port;
                    }
                }

                // Rules are loaded before clients, because the client pass recounts the rules that
                // point at each client.
                foreach (ConfigurationElm.Modbus_TcpElm.RuleElm rule in xmlSchema.Modbus_Tcps[0].Rules)
                {
                    // A rule with no Mode, or with an undefined Mode, is skipped. A defined mode
                    // that is neither Read nor Write produces a base rule that is parsed but never
                    // stored.
                    if (rule.Mode != null && Enum.IsDefined(typeof(ModbusTCP.ModbusTCPRule.RuleMode), Convert.ToInt32(rule.Mode)))
                    {
                        if (rule.Mode == (byte)ModbusTCP.ModbusTCPRule.RuleMode.Read)
                            tempRule = new ModbusTCP.ModbusTCPReadRule();
                        else if (rule.Mode == (byte)ModbusTCP.ModbusTCPRule.RuleMode.Write)
                            tempRule = new ModbusTCP.ModbusTCPWriteRule();
                        else
                            tempRule = new ModbusTCP.ModbusTCPRule();

                        if (rule.Count != null)
                        {
                            tempRule.Count = (int)rule.Count;
                        }
                        if (rule.Enabled != null)
                        {
                            tempRule.Enabled = Convert.ToBoolean(rule.Enabled);
                        }
                        if (rule.Flags != null)
                        {
                            tempRule.Flags = (int)rule.Flags;
                        }
                        if (rule.Idx != null)
                        {
                            tempRule.SocketInUse = Convert.ToInt32(rule.Idx);
                        }
                        if (rule.Regl != null)
                        {
                            tempRule.LocalReg = Convert.ToInt32(rule.Regl);
                        }
                        if (rule.Id != null)
                        {
                            tempRule.ModbusID = Convert.ToInt32(rule.Id);
                        }
                        if (rule.Name != null)
                        {
                            tempRule.Name = rule.Name;
                        }
                        if (rule.Regr != null)
                        {
                            tempRule.RemoteReg = Convert.ToInt32(rule.Regr);
                        }

                        // Only read and write rules are kept, each in its own collection. Adding
                        // them raises CollectionChanged, which registers them for file changes.
                        if (tempRule is ModbusTCP.ModbusTCPReadRule)
                            ModbusTCPManager.ModbusTCPReadRules.Add((ModbusTCP.ModbusTCPReadRule)tempRule);
                        else if (tempRule is ModbusTCP.ModbusTCPWriteRule)
                            ModbusTCPManager.ModbusTCPWriteRules.Add((ModbusTCP.ModbusTCPWriteRule)tempRule);
                    }

                }

                // Clients in the file are matched to existing sockets by position, not by ID.
                if (xmlSchema.Modbus_Tcps[0].Clients != null)
                {
                    int clientcount = 0;
                    ModbusTCP.Client tcpClient;
                    foreach (ConfigurationElm.Modbus_TcpElm.ClientElm item in xmlSchema.Modbus_Tcps[0].Clients)
                    {
                        // The first file client updates SocketCollection[0], the second [1], and
                        // so on. The loop stops at NumberOfClients.
                        tcpClient = ModbusTCPManager.SocketCollection[clientcount];

                        // Count the rules with this client in use
                        tcpClient.RulesUsingThisClient = ModbusTCPManager.ModbusTCPReadRules.Where(readRule => readRule.SocketInUse == tcpClient.ID).Select(readRule => 1).Count() +
                                                         ModbusTCPManager.ModbusTCPWriteRules.Where(writeRule => writeRule.SocketInUse == tcpClient.ID).Select(writeRule => 1).Count();

                        if (item.Enabled != null)
                        {
                            // Each client attribute is copied only when present. Missing ones keep
                            // the values the socket already holds.
                            tcpClient.Enabled = Convert.ToBoolean(item.Enabled);
                        }
                        if (item.Port != null)
                        {
                            tcpClient.Port = Convert.ToInt32(item.Port);
                        }
                        if (item.Flags != null)
                        {
                            tcpClient.Flags = (int)item.Flags;
                        }
                        if (item.Rate != null)
                        {
                            tcpClient.RateInt = (int)item.Rate;
                        }
                        if (item.To_ != null) //to reserved word
                        {
                            tcpClient.TimeoutInt = (int)item.To_;
                        }
                        if (item.Name != null)
                        {
                            tcpClient.Name = item.Name;
                        }
                        // Host parsing and the rule-count check share one try block, so an
                        // exception in either disables and clears the client.
                        try
                        {
                            if (item.Host != null)
                            {
                                IPAddress tempIP= new IPAddress(0);
                                if (IPAddress.TryParse(item.Host, out tempIP))
                                    tcpClient.HostIP = tempIP;
                                else
                                    tcpClient.HostIP = new IPAddress(0);
                            }

                            // The stored rule count must match the rules that use this client
                            if ((item.Rules != null && tcpClient.RulesUsingThisClient != (int)item.Rules) || (item.Rules == null && tcpClient.RulesUsingThisClient != 0))
                            {
                                // prog and AddToAppWatcherAction hold the same reporter at this
                                // point. For example, a file stating 3 rules for a client whose
                                // rules count to 2 is reported and the client is cleared.
                                if (prog != null)
                                    prog.Report($"Invalid rule count in Modbus TCP Client {tcpClient.ID}, clearing client.  Read {item.Rules}, expected {tcpClient.RulesUsingThisClient} ");
                                // A mismatch between the stored count and the loaded rules clears
                                // the client's settings. The rules that reference it stay loaded.
                                tcpClient.Clear();
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while setting the host or checking the count disables
                            // and clears the client, and the reported value is the raw host text.
                            AddToAppWatcherAction?.Report($"Invalid host in Modbus TCP Client {tcpClient.ID}. Disabling client. Value: {item.Host}");
                            tcpClient.Enabled = false;
                            tcpClient.Clear();
                        }
                        //finalize the changes on the socket
                        tcpClient.OnPropertyChanged("IsFlexPort");
                        clientcount++;
                        // File clients beyond the number of sockets are ignored.
                        if (clientcount >= ModbusTCP.NumberOfClients)
                            break;
                    }
                }
            }
            // Returns true whenever a schema was supplied. Rejected or overflowing rules only
            // produce messages.
            return true;
        }

        /// <summary>
        /// Populate the maps from an old schema version. Can load old R1 and R2 files.
        /// </summary>
        /// <param name="xmlSchema">Old schema object</param>
        /// <param name="prog">Any progress to notify calling function</param>
        /// <returns>True if processing finished with no errors.</returns>
        public bool LoadElementsFromOldSchema(LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm xmlSchema, IProgress<string> prog = null)
        {
            // Same null handling as the current-schema loader: the existing maps are left as they
            // are.
            if (xmlSchema is null)
                return false;

            // The existing maps are cleared first, exactly as in the current-schema loader.
            Clear();

            // As in the current-schema loader, the reporter is replaced by prog even when it is
            // null.
            AddToAppWatcherAction = prog;

            // The canbus parsing mirrors the current-schema loader field for field, except for the
            // name's ManufacturerCode.
            if (xmlSchema.Canbuss.Count > 0)
            {
                AddToAppWatcherAction?.Report("Parsing canbus/j1939 settings");
                LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.CanbusElm attribute = xmlSchema.Canbuss[0];

                AddToAppWatcherAction?.Report("Parsing j1939 attributes settings");
                if (attribute.J1939 != null)
                {
                    LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.CanbusElm.J1939Elm j1939 = attribute.J1939;

                    if(j1939.Bip != null)
                    {
                        J1939Configuration.Attributes.BabblingIdiotProtection = Convert.ToInt32(j1939.Bip);
                    }
                    if (j1939.Flags != null)
                    {
                        J1939Configuration.Attributes.Flags = Convert.ToUInt32(j1939.Flags);
                    }

                    // Check for range
                    if (j1939.Idrs != null && j1939.Idrs != 0)
                    {
                        J1939Configuration.Attributes.UseRangedAddressing = true;
                        J1939Configuration.Attributes.StartIDRange = Convert.ToInt32(j1939.Idrs);
                        if(j1939.Idre != null)
                            J1939Configuration.Attributes.EndIDRange = Convert.ToInt32(j1939.Idre);
                    }
                    else
                    {
                        J1939Configuration.Attributes.UseRangedAddressing = false;
                        if (j1939.Id1 != null)
                            J1939Configuration.Attributes.ID1 = Convert.ToInt32(j1939.Id1);
                        if (j1939.Id2 != null)
                            J1939Configuration.Attributes.ID2 = Convert.ToInt32(j1939.Id2);
                        if (j1939.Id3 != null)
                            J1939Configuration.Attributes.ID3 = Convert.ToInt32(j1939.Id3);
                        if (j1939.Id4 != null)
                            J1939Configuration.Attributes.ID4 = Convert.ToInt32(j1939.Id4);
                        if (j1939.Id5 != null)
                            J1939Configuration.Attributes.ID5 = Convert.ToInt32(j1939.Id5);
                        if (j1939.Id6 != null)
                            J1939Configuration.Attributes.ID6 = Convert.ToInt32(j1939.Id6);
                        if (j1939.Id7 != null)
                            J1939Configuration.Attributes.ID7 = Convert.ToInt32(j1939.Id7);
                        if (j1939.Id8 != null)
                            J1939Configuration.Attributes.ID8 = Convert.ToInt32(j1939.Id8);

                    }
                }

                AddToAppWatcherAction?.Report("Parsing j1939 name settings");

                if (attribute.J1939n != null)
                {
                    LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.CanbusElm.J1939nElm j1939name = attribute.J1939n;

                    if (j1939name.Aac != null)
                    {
                        J1939Configuration.Name.ArbitraryAddressCapable = Convert.ToBoolean(j1939name.Aac);
                    }
                    if (j1939name.Ei != null)
                    {
                        J1939Configuration.Name.ECUInstance = Convert.ToInt32(j1939name.Ei);
                    }
                    if (j1939name.Fi != null)
                    {
                        J1939Configuration.Name.FunctionInstance = Convert.ToInt32(j1939name.Fi);
                    }
                    if (j1939name.In_ != null)
                    {
                        J1939Configuration.Name.IdentityNumber = (int)j1939name.In_;
                    }
                    if (j1939name.Ig != null)
                    {
                        J1939Configuration.Name.IndustryGroup = Convert.ToInt32(j1939name.Ig);
                    }
                    if (j1939name.Fn != null)
                    {
                        J1939Configuration.Name.J1939Function = Convert.ToInt32(j1939name.Fn);
                    }
                    // This schema's name element is not read for ManufacturerCode, so that value
                    // stays at what Clear left.
                    if (j1939name.Vs != null)
                    {
                        J1939Configuration.Name.VehicleSystem = Convert.ToInt32(j1939name.Vs);
                    }
                    if (j1939name.Vsi != null)
                    {
                        J1939Configuration.Name.VehicleSystemInstance = Convert.ToInt32(j1939name.Vsi);
                    }
                }
                AddToAppWatcherAction?.Report("Parsing canbus/j1939 settings");
                // canbus tags
                if (attribute.Can != null)
                {
                    LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.CanbusElm.CanElm conf = attribute.Can;
                    if (conf.Fil != null)
                    {
                        J1939Configuration.CanConfiguration.Filter = (uint)conf.Fil;
                    }
                    if (conf.Ver != null && Enum.IsDefined(typeof(CanSettings.CanBusVersion), Convert.ToInt32(conf.Ver)))
                    {
                        J1939Configuration.CanConfiguration.CanBusVersionEnum = (CanSettings.CanBusVersion)conf.Ver;
                    }
                    if (conf.Baud != null)
                    {
                        J1939Configuration.CanConfiguration.Baud = (uint)conf.Baud;
                    }
                    if (conf.Id != null)
                    {
                        J1939Configuration.CanConfiguration.ID= conf.Id;
                    }
                    if (conf.Priority != null)
                    {
                        J1939Configuration.CanConfiguration.Priority= conf.Priority;
                    }
                    if (conf.Length != null)
                    {
                        J1939Configuration.CanConfiguration.Length = conf.Length;
                    }
                }

                // J1939 write rules are loaded and capped exactly as in the current-schema loader.
                if (attribute.J1939txs != null)
                {
                    AddToAppWatcherAction?.Report("Load j1939 write rules");

                    foreach(LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.CanbusElm.J1939txElm element in xmlSchema.Canbuss[0].J1939txs)
                    {
                        J1939Write tempj1939 = new J1939Write();

                        // Set the parameter
                        if (element.Addr != null)
                        {
                            tempj1939.Address= (byte)element.Addr;
                        }
                        if (element.Debug != null )
                        {
                            tempj1939.Debug = (uint)element.Debug;
                        }
                        if (element.Dis != null )
                        {
                            tempj1939.Disable = (int)element.Dis;
                        }
                        if (element.Flags != null)
                        {
                            tempj1939.Flags = (uint)element.Flags;
                        }
                        if (element.Len != null )
                        {
                            tempj1939.Length= (int)element.Len;
                        }
                        if (element.Pgn != null)
                        {
                            tempj1939.PGN= (int)element.Pgn;
                        }
                        if (element.Prio != null )
                        {
                            tempj1939.Priority= (byte)element.Prio;
                        }
                        else
                        {
                            tempj1939.Priority = 8;
                        }
                        if (element.Reg != null )
                        {
                            tempj1939.Register= (ushort)element.Reg;
                        }
                        if (element.Wid != null && Enum.IsDefined(typeof(J1939CommsBase.RegisterWidth), Convert.ToInt32(element.Wid)))
                        {
                            tempj1939.LocalRegisterWidthEnum= (J1939CommsBase.RegisterWidth)element.Wid;
                        }
                        if (element.Name != null && IXNORIAConfigUtilities.LegalCharacters(element.Name, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                        {
                            tempj1939.Name= element.Name;
                        }
                        if (element.Rate != null)
                        {
                            tempj1939.Rate = (ushort)element.Rate;
                        }

                        // The rule is added before the cap test, as in the current-schema loader.
                        J1939WriteRules.Add(tempj1939);
                        if (J1939WriteRules.Count() >= MaxJ1939WriteCount)
                        {
                            AddToAppWatcherAction?.Report($"\tToo many J1939 write rules.  Reading {MaxJ1939WriteCount} J1939 write rules.");
                            break;
                        }
                    }
                }

                if (attribute.J1939rxs != null)
                {
                    AddToAppWatcherAction?.Report("Load j1939 read rules");

                    foreach (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.CanbusElm.J1939rxElm element in xmlSchema.Canbuss[0].J1939rxs)
                    {
                        J1939Read tempj1939 = new J1939Read();

                        // Set the parameter
                        if (element.Addr != null)
                        {
                            tempj1939.Address = (byte)element.Addr;
                        }
                        if (element.Debug != null)
                        {
                            tempj1939.Debug = (uint)element.Debug;
                        }
                        if (element.Dis != null)
                        {
                            tempj1939.Disable = (int)element.Dis;
                        }
                        if (element.Flags != null)
                        {
                            tempj1939.Flags = (uint)element.Flags;
                        }
                        if (element.Len != null)
                        {
                            tempj1939.Length = (int)element.Len;
                        }
                        if (element.Pgn != null)
                        {
                            tempj1939.PGN = (int)element.Pgn;
                        }
                        if (element.Prio != null)
                        {
                            tempj1939.Priority = (byte)element.Prio;
                        }
                        else
                        {
                            tempj1939.Priority = 8;
                        }
                        if (element.Reg != null)
                        {
                            tempj1939.Register = (ushort)element.Reg;
                        }
                        if (element.Wid != null && Enum.IsDefined(typeof(J1939CommsBase.RegisterWidth), Convert.ToInt32(element.Wid)))
                        {
                            tempj1939.LocalRegisterWidthEnum = (J1939CommsBase.RegisterWidth)element.Wid;
                        }
                        if (element.Name != null && IXNORIAConfigUtilities.LegalCharacters(element.Name, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                        {
                            tempj1939.Name = element.Name;
                        }
                        J1939ReadRules.Add(tempj1939);

                        if (J1939ReadRules.Count() >= MaxJ1939ReadCount)
                        {
                            AddToAppWatcherAction?.Report($"\tToo many J1939 read rules.  Reading {MaxJ1939ReadCount} J1939 read rules.");
                            break;
                        }
                    }

                }
            }

            // RTU write rules in this schema carry no port and are capped in total rather than per
            // port.
            if (xmlSchema.Rtu_Writes.Count > 0)
            {
                AddToAppWatcherAction?.Report("Parsing RTU write maps");
                if (xmlSchema.Rtu_Writes[0].Rules != null)
                {
                    // Get write rules
                    int rulecount = 0;
                    // Without a port attribute, every loaded write rule keeps the rule's default
                    // port, whatever UART ports the device offers.
                    foreach (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Rtu_WriteElm.RuleElm rule in xmlSchema.Rtu_Writes[0].Rules)
                    {
                        rulecount++;
                        if (rule.Localreg != null)
                        {
                            if (rule.Remreg != null)
                            {
                                RTUWrite temp = new RTUWrite();

                                // Set registers
                                temp.LocalReg = Convert.ToInt32(rule.Localreg);
                                temp.RemoteRegister = Convert.ToInt32(rule.Remreg);

                                // Set count
                                if (rule.Count != null)
                                {
                                    temp.Count = Convert.ToInt32(rule.Count);
                                }
                                if (rule.Mask != null)
                                {
                                    temp.MaskVal = (uint)rule.Mask;
                                }
                                // From here the fields follow the current-schema loader, with no
                                // port step.
                                if (rule.Offset != null)
                                {
                                    temp.Offset = (double)rule.Offset;
                                }
                                
                                // Take care of differences between polling and delta
                                if (rule.Poll != null)
                                {
                                    temp.RuleType= RTUWrite.RTUWriteRuleType.Polling;
                                    temp.PollTimeSpan= new System.TimeSpan((long)(TimeSpan.TicksPerSecond * (double)rule.Poll));
                                }
                                else
                                {
                                    temp.RuleType = RTUWrite.RTUWriteRuleType.Delta;
                                    if (rule.Delta != null)
                                    {
                                        temp.DeltaVal = (int)rule.Delta;
                                    }
                                    if (rule.Minquiet != null)
                                    {
                                        temp.MinQuiet = (double)rule.Minquiet;
                                    }
                                    if (rule.Maxquiet != null)
                                    {
                                        temp.MaxQuiet = (double)rule.Maxquiet;
                                    }
                                }

                                if (rule.Scale != null)
                                {
                                    temp.Scale = (double)rule.Scale;
                                }
                                if (rule.Swapped != null)
                                {
                                    temp.Swapped = Convert.ToInt32(rule.Swapped);
                                }
                                if (rule.Unit != null)
                                {
                                    temp.Unit = Convert.ToInt32(rule.Unit);
                                }
                                if (rule.Remtype != null)
                                {
                                    temp.RemoteType = rule.Remtype;
                                }
                                if (rule.Remfmt != null)
                                {
                                    temp.RemoteFormat = rule.Remfmt;
                                }
                                if (rule.Name != null)
                                {
                                    temp.Name = rule.Name;
                                }
                                if (rule.Fill != null)
                                {
                                    temp.Fill = (ushort)rule.Fill;
                                }
                                if (rule.Flags != null)
                                {
                                    temp.Flags = (uint)rule.Flags;
                                }
                                temp.ClearRegisterUsageLists();

                                // Add to map if legal
                                if (temp.InUse)
                                {
                                    // Accepted rules get AntiCleanUp before being added, as in the
                                    // current-schema loader.
                                    temp.AntiCleanUp();
                                    WriteMaps.Add(temp);
                                }
                                else
                                {
                                    AddToAppWatcherAction?.Report($"\tWrite rule {rulecount} is invalid");
                                }
                                // The total is checked after every element that reaches this
                                // point, accepted or not. With a cap of 3, loading stops and
                                // reports as soon as the third rule is added, even if none follow.
                                if (WriteMaps.Count() >= MaxWriteMapCount)
                                {
                                    AddToAppWatcherAction?.Report($"\tToo many write rules.  Reading {MaxWriteMapCount} write rules.");
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Read rules in this schema are loaded and capped in total the same way, and still
            // must fall in a RegFile register group.
            if (xmlSchema.Rtu_Reads.Count > 0)
            {
                AddToAppWatcherAction?.Report($"Parsing RTU read maps");
                if (xmlSchema.Rtu_Reads[0].Rules != null)
                {
                    // Get read rules
                    int rulecount = 0;
                    foreach (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Rtu_ReadElm.RuleElm rule in xmlSchema.Rtu_Reads[0].Rules)
                    {
                        rulecount++;
                        if (rule.Localreg != null)
                        {
                            if (rule.Remreg != null)
                            {
                                // Rules outside every register group are dropped with no message
                                // and do not count toward the cap check below.
                                if (RegFile.InRange(Convert.ToInt32(rule.Localreg)) != RegisterFile.RegisterGroup.None)
                                {
                                    RTURead temp = new RTURead();
                                    temp.LocalReg = Convert.ToInt32(rule.Localreg);
                                    temp.RemoteRegister = Convert.ToInt32(rule.Remreg);
                                    if (rule.Count != null)
                                    {
                                        temp.Count = Convert.ToInt32(rule.Count);
                                    }
                                    if (rule.Eventreg != null)
                                    {
                                        temp.EventReg = Convert.ToInt32(rule.Eventreg);
                                    }
                                    if (rule.Mask != null)
                                    {
                                        temp.MaskVal = (uint)rule.Mask;
                                    }
                                    if (rule.Offset != null)
                                    {
                                        temp.Offset = (double)rule.Offset;
                                    }
                                    if (rule.Poll != null)
                                    {
                                        temp.PollTimeSpan = new System.TimeSpan((long)(TimeSpan.TicksPerSecond * (double)rule.Poll));
                                    }
                                    if (rule.Scale != null)
                                    {
                                        temp.Scale = (double)rule.Scale;
                                    }
                                    if (rule.Swapped != null)
                                    {
                                        temp.Swapped = Convert.ToInt32(rule.Swapped);
                                    }
                                    if (rule.Unit != null)
                                    {
                                        temp.Unit = Convert.ToInt32(rule.Unit);
                                    }
                                    if (rule.Remtype != null)
                                    {
                                        temp.RemoteType = rule.Remtype;
                                    }
                                    if (rule.Remfmt != null)
                                    {
                                        temp.RemoteFormat = rule.Remfmt;
                                    }
                                    if (rule.Name != null)
                                    {
                                        temp.Name = rule.Name;
                                    }
                                    if (rule.Default_ != null)
                                    {
                                        temp.Default = (double)rule.Default_;
                                    }
                                    if (rule.Maxfail != null)
                                    {
                                        temp.MaxFail = Convert.ToInt32(rule.Maxfail);
                                    }
                                    if (rule.Flags != null)
                                    {
                                        temp.Flags = (uint)rule.Flags;
                                    }
                                    temp.ClearRegisterUsageLists();

                                    // If temp is good to go then add it
                                    if (temp.InUse)
                                    {
                                        // AntiCleanUp runs only for accepted read rules.
                                        temp.AntiCleanUp();
                                        ReadMaps.Add(temp);
                                    }
                                    else
                                    {
                                        // Clear the flags that mark the slots as used
                                        temp.ClearRegisterUsageLists();
                                        AddToAppWatcherAction?.Report($"\tRead rule {rulecount} is invalid");
                                    }
                                    // The total read cap is checked after each rule that passed
                                    // the range check, and the first time it is reached the loop
                                    // stops.
                                    if (ReadMaps.Count() >= MaxReadMapCount)
                                    {
                                        AddToAppWatcherAction?.Report($"\tToo many read rules.  Reading {MaxReadMapCount} read rules.");
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // TCP rule parsing matches the current-schema loader.
            ModbusTCP.ModbusTCPRule tempRule;
            if (xmlSchema.Modbus_Tcps.Count > 0)
            {
                if (xmlSchema.Modbus_Tcps[0].Clicfg != null)
                {
                    LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Modbus_TcpElm.ClicfgElm tempClicfg = xmlSchema.Modbus_Tcps[0].Clicfg;

                    if (tempClicfg.Enabled != null)
                    {
                        ModbusTCPManager.MainClientConfig.EnabledInt = Convert.ToInt32(tempClicfg.Enabled);
                    }
                    if (tempClicfg.Flags != null)
                    {
                        ModbusTCPManager.MainClientConfig.Flags = (int)tempClicfg.Flags;
                    }
                    if (tempClicfg.Flex != null)
                    {
                        ModbusTCPManager.MainClientConfig.FlexEntry = Convert.ToInt32(tempClicfg.Flex);
                    }
                    if (tempClicfg.Sud != null)
                    {
                        ModbusTCPManager.MainClientConfig.StartupDelayInt = (int)tempClicfg.Sud;
                    }
                }

                // This schema's server element carries no port, so the server port keeps its
                // cleared value.
                if (xmlSchema.Modbus_Tcps[0].Server != null)
                {
                    LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Modbus_TcpElm.ServerElm tempServer = xmlSchema.Modbus_Tcps[0].Server;

                    if (tempServer.Enabled != null)
                    {
                        ModbusTCPManager.MainModbusTCPServer.Enabled = (byte)tempServer.Enabled;
                    }
                    if (tempServer.Inact != null)
                    {
                        ModbusTCPManager.MainModbusTCPServer.Timeout = (uint)tempServer.Inact;
                    }
                }

                // Rules with no Mode or an undefined Mode are skipped, and only read and write
                // rules are stored.
                foreach (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Modbus_TcpElm.RuleElm rule in xmlSchema.Modbus_Tcps[0].Rules)
                {
                    if (rule.Mode != null && Enum.IsDefined(typeof(ModbusTCP.ModbusTCPRule.RuleMode), Convert.ToInt32(rule.Mode)))
                    {
                        if (rule.Mode == (byte)ModbusTCP.ModbusTCPRule.RuleMode.Read)
                            tempRule = new ModbusTCP.ModbusTCPReadRule();
                        else if (rule.Mode == (byte)ModbusTCP.ModbusTCPRule.RuleMode.Write)
                            tempRule = new ModbusTCP.ModbusTCPWriteRule();
                        else
                            tempRule = new ModbusTCP.ModbusTCPRule();

                        if (rule.Count != null)
                        {
                            tempRule.Count = (int)rule.Count;
                        }
                        if (rule.Enabled != null)
                        {
                            tempRule.Enabled = Convert.ToBoolean(rule.Enabled);
                        }
                        if (rule.Flags != null)
                        {
                            tempRule.Flags = (int)rule.Flags;
                        }
                        if (rule.Idx != null)
                        {
                            tempRule.SocketInUse = Convert.ToInt32(rule.Idx);
                        }
                        if (rule.Regl != null)
                        {
                            tempRule.LocalReg = Convert.ToInt32(rule.Regl);
                        }
                        if (rule.Id != null)
                        {
                            tempRule.ModbusID = Convert.ToInt32(rule.Id);
                        }
                        if (rule.Name != null)
                        {
                            tempRule.Name = rule.Name;
                        }
                        if (rule.Regr != null)
                        {
                            tempRule.RemoteReg = Convert.ToInt32(rule.Regr);
                        }

                        if (tempRule is ModbusTCP.ModbusTCPReadRule)
                            ModbusTCPManager.ModbusTCPReadRules.Add((ModbusTCP.ModbusTCPReadRule)tempRule);
                        else if (tempRule is ModbusTCP.ModbusTCPWriteRule)
                            ModbusTCPManager.ModbusTCPWriteRules.Add((ModbusTCP.ModbusTCPWriteRule)tempRule);
                    }

                }

                // Clients are matched to sockets by position and checked against their rule
                // counts, as in the current-schema loader.
                if (xmlSchema.Modbus_Tcps[0].Clients != null)
                {
                    int clientcount = 0;
                    ModbusTCP.Client tcpClient;
                    foreach (LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns.ConfigurationElm.Modbus_TcpElm.ClientElm item in xmlSchema.Modbus_Tcps[0].Clients)
                    {
                        // The rules loaded above are recounted for this socket's ID before the
                        // file's own count is compared.
                        tcpClient = ModbusTCPManager.SocketCollection[clientcount];

                        // Count the rules with this client in use
                        tcpClient.RulesUsingThisClient = ModbusTCPManager.ModbusTCPReadRules.Where(readRule => readRule.SocketInUse == tcpClient.ID).Select(readRule => 1).Count() +
                                                         ModbusTCPManager.ModbusTCPWriteRules.Where(writeRule => writeRule.SocketInUse == tcpClient.ID).Select(writeRule => 1).Count();

                        if (item.Enabled != null)
                        {
                            tcpClient.Enabled = Convert.ToBoolean(item.Enabled);
                        }
                        if (item.Port != null)
                        {
                            tcpClient.Port = Convert.ToInt32(item.Port);
                        }
                        if (item.Flags != null)
                        {
                            tcpClient.Flags = (int)item.Flags;
                        }
                        if (item.Rate != null)
                        {
                            tcpClient.RateInt = (int)item.Rate;
                        }
                        if (item.To_ != null) //to reserved word
                        {
                            tcpClient.TimeoutInt = (int)item.To_;
                        }
                        if (item.Name != null)
                        {
                            tcpClient.Name = item.Name;
                        }
                        try
                        {
                            if (item.Host != null)
                            {
                                IPAddress tempIP= new IPAddress(0);
                                if (IPAddress.TryParse(item.Host, out tempIP))
                                    tcpClient.HostIP = tempIP;
                                else
                                    tcpClient.HostIP = new IPAddress(0);
                            }

                            // The stored rule count must match the rules that use this client
                            if ((item.Rules != null && tcpClient.RulesUsingThisClient != (int)item.Rules) || (item.Rules == null && tcpClient.RulesUsingThisClient != 0))
                            {
                                if (prog != null)
                                    prog.Report($"Invalid rule count in Modbus TCP Client {tcpClient.ID}, clearing client.  Read {item.Rules}, expected {tcpClient.RulesUsingThisClient} ");
                                tcpClient.Clear();
                            }
                        }
                        catch (Exception)
                        {
                            AddToAppWatcherAction?.Report($"Invalid host in Modbus TCP Client {tcpClient.ID}. Disabling client. Value: {item.Host}");
                            tcpClient.Enabled = false;
                            tcpClient.Clear();
                        }
                        //finalize the changes on the socket
                        tcpClient.OnPropertyChanged("IsFlexPort");
                        clientcount++;
                        // File clients beyond NumberOfClients are ignored.
                        if (clientcount >= ModbusTCP.NumberOfClients)
                            break;
                    }
                }
            }
            // True is returned for any non-null schema, whatever was skipped on the way.
            return true;
        }

        /// <summary>
        /// Raises the timing of rules on one port so that none is faster than freshPollTime, in
        /// seconds. For example, with 0.5, a read polling every 0.2 s becomes 0.5 s, and a read at
        /// 1.0 s is left alone.
        /// </summary>
        public void UpdateMinimumPollTime(double freshPollTime, ushort port = 0)
        {
            //Update write
            IEnumerable<RTUWrite> intervalWrites = from x in WriteMaps where x.Port == port && x.RuleType == RTUWrite.RTUWriteRuleType.Polling && x.Poll < freshPollTime select x;
            // A delta write is selected if either quiet time is below the minimum. Each value is
            // then raised separately below.
            IEnumerable<RTUWrite> qcWrites = from x in WriteMaps where x.Port == port && x.RuleType == RTUWrite.RTUWriteRuleType.Delta && (x.MinQuiet < freshPollTime || x.MaxQuiet < freshPollTime) select x;
            // Every read on the port is a polling read, so all of them are compared by Poll.
            IEnumerable<RTURead> reads = from y in ReadMaps where y.Port == port && y.Poll < freshPollTime select y;

            // The minimum is converted once to a TimeSpan. For example, 0.5 s is 5,000,000 ticks.
            TimeSpan minimumPollTime = new TimeSpan((long)(TimeSpan.TicksPerSecond * freshPollTime));
            // Each query is copied with ToList before the loop, so the lazy filter is not run
            // again while the polled values it tests are being changed.
            foreach (RTUWrite rule in intervalWrites.ToList())
            {
                rule.PollTimeSpan = minimumPollTime;
            }

            foreach (RTURead rule in reads.ToList())
            {
                rule.PollTimeSpan = minimumPollTime;
            }

            // Delta writes are adjusted field by field instead of by TimeSpan.
            foreach (RTUWrite rule in qcWrites.ToList())
            {
                // Only nonzero quiet times are raised, so a value of 0 stays 0. With a minimum of
                // 0.5, MaxQuiet 0.2 becomes 0.5 and MinQuiet 0 stays 0.
                if (rule.MaxQuiet > 0 && rule.MaxQuiet < freshPollTime)
                {
                    rule.MaxQuiet = freshPollTime;
                }
                // MinQuiet gets the same rule: only a nonzero value below the minimum is raised.
                if (rule.MinQuiet > 0 && rule.MinQuiet < freshPollTime)
                {
                    rule.MinQuiet = freshPollTime;
                }
            }
        }

        #region IFileChanged

        /// <summary>
        /// Raised through OnFileChanged after any change to a watched collection. Because this
        /// object is in the registration list, the assigned FileChangedHandler receives it.
        /// </summary>
        public event EventHandler FileChanged;

        /// <summary>
        /// public trigger for the FileChanged Event.
        /// </summary>
        /// <param name="e">The event arguments to pass on.</param>
        public void OnFileChanged(EventArgs e)
        {
            // Callers can also raise the event directly. With no subscribers nothing happens.
            FileChanged?.Invoke(this, e);
        }
        #endregion

        #region IMinFirmwareVersion

        /// <summary>
        /// Combines the requirements of all RTU maps, plus the J1939 rules and settings when J1939
        /// is in use. Modbus TCP parts are not included. Rules that need only 1.0.0 or lower are
        /// ignored, and 1.0.0 is the floor.
        /// </summary>
        public Version MinFirmwareVersion
        {
            get
            {
                // Baseline version. Only items that need more than this affect the result.
                Version tversion = new Version("1.0.0");
                Version tFWver;
                List<IMinFirmwareVersion> items = new List<IMinFirmwareVersion>();
                // RTU read and write maps always count, whether or not they are in use.
                items = items.Concat(ReadMaps).Concat(WriteMaps).ToList();
                // J1939 counts under the same condition that makes the save write the canbus
                // section.
                if (J1939Configuration.InUse || J1939ReadRules.Count > 0 || J1939WriteRules.Count > 0)
                {
                    items = items.Concat(J1939ReadRules).Concat(J1939WriteRules).ToList();
                    items.Add(J1939Configuration);
                }
                IEnumerable<IMinFirmwareVersion> greater = items.Where((IMinFirmwareVersion x) => x.MinFirmwareVersion > tversion);
                // With no item above 1.0.0, the result is 1.0.0 itself.
                if (greater.ToList().Count == 0)
                    tFWver = tversion;
                else
                {
                    List<IMinFirmwareVersion> sorted = greater.ToList();
                    // The sort is descending, so the first entry is the highest version among the
                    // items. With items needing 1.2 and 1.5, the result is 1.5.
                    sorted.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));
                    // The result is the highest version any item requires. For example, items
                    // needing 1.2 and 1.5 give 1.5.
                    tFWver = sorted.FirstOrDefault().MinFirmwareVersion;
                }
                return tFWver;
            }
        }

        /// <summary>
        /// Reports the reason belonging to the item that sets MinFirmwareVersion, using the same
        /// item set and threshold.
        /// </summary>
        public Reason SourceOfConcern
        {
            get
            {
                Version tversion = new Version("1.0.0");
                Reason tReason;
                List<IMinFirmwareVersion> items = new List<IMinFirmwareVersion>();
                items = items.Concat(ReadMaps).Concat(WriteMaps).ToList();
                if (J1939Configuration.InUse || J1939ReadRules.Count > 0 || J1939WriteRules.Count > 0)
                {
                    items = items.Concat(J1939ReadRules).Concat(J1939WriteRules).ToList();
                    items.Add(J1939Configuration);
                }
                IEnumerable<IMinFirmwareVersion> greater = items.Where((IMinFirmwareVersion x) => x.MinFirmwareVersion > tversion);
                // With no items at all, the reason is Reason.Value. If nothing exceeds the
                // baseline, the first item's own reason is used, which is the first read map when
                // one exists.
                if (items.Count == 0)
                    tReason = Reason.Value;
                else if (greater.ToList().Count == 0)
                    tReason = items.FirstOrDefault().SourceOfConcern;
                else
                {
                    List<IMinFirmwareVersion> sorted = greater.ToList();
                    // Picks the reason of the same item the version property selects, using the
                    // same descending sort and first entry.
                    sorted.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));
                    // The first entry after the descending sort is the item with the highest
                    // version requirement.
                    tReason = sorted.FirstOrDefault().SourceOfConcern;
                }
                return tReason;
            }
        }

        /// <summary>
        /// Returns the verbiage of the same item that SourceOfConcern picks. The three members
        /// share this selection pattern.
        /// </summary>
        public List<string> Verbiage
        {
            get
            {
                Version tversion = new Version("1.0.0");
                List<string> tverbiage;
                List<IMinFirmwareVersion> items = new List<IMinFirmwareVersion>();
                items = items.Concat(ReadMaps).Concat(WriteMaps).ToList();
                if (J1939Configuration.InUse || J1939ReadRules.Count > 0 || J1939WriteRules.Count > 0)
                {
                    items = items.Concat(J1939ReadRules).Concat(J1939WriteRules).ToList();
                    items.Add(J1939Configuration);
                }
                IEnumerable<IMinFirmwareVersion> greater = items.Where((IMinFirmwareVersion x) => x.MinFirmwareVersion > tversion);
                // With no items, the result is an empty list. If nothing exceeds the baseline, the
                // first item's verbiage is used.
                if (items.Count == 0)
                    tverbiage = new List<string>();
                else if (greater.ToList().Count == 0)
                    tverbiage = items.FirstOrDefault().Verbiage;
                else
                {
                    List<IMinFirmwareVersion> sorted = greater.ToList();
                    sorted.Sort((x, y) => y.MinFirmwareVersion.CompareTo(x.MinFirmwareVersion));
                    // The verbiage of the item with the highest required version is returned as
                    // that item's own list.
                    tverbiage = sorted.FirstOrDefault().Verbiage;
                }
                return tverbiage;
            }
        }

        /// <summary>
        /// Returns the smallest compatibility list any item declares, or every defined prefix when
        /// no item restricts them.
        /// </summary>
        public List<IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                List<IXNORIAPrefix> results = new List<IXNORIAPrefix>();
                List<IXNORIAPrefix> available = new List<IXNORIAPrefix>();
                // The starting set is every value defined in IXNORIAPrefix, and an item's list
                // counts as restrictive only when it is shorter than this.
                available.AddRange(Enum.GetValues(typeof(IXNORIAPrefix)) as IXNORIAPrefix[]);
                List<IMinFirmwareVersion> items = new List<IMinFirmwareVersion>();
                items = items.Concat(ReadMaps).Concat(WriteMaps).ToList();
                if (J1939Configuration.InUse || J1939ReadRules.Count > 0 || J1939WriteRules.Count > 0)
                {
                    items = items.Concat(J1939ReadRules).Concat(J1939WriteRules).ToList();
                    items.Add(J1939Configuration);
                }
                // Only items whose compatibility list is shorter than the full set are considered.
                // Items that allow every prefix have no effect.
                IEnumerable<List<IXNORIAPrefix>> possible = items.Where((IMinFirmwareVersion x) => x.FWPartNumberCompatibility.Count < available.Count).Select((IMinFirmwareVersion x) => x.FWPartNumberCompatibility);
                // Without a restricting item, the full prefix list is the result.
                results = available;
                if (possible != null && possible.ToList().Count > 0)
                {
                    // The shortest list wins. It is not an intersection: with items listing 3 and
                    // 2 of 5 prefixes, the 2-prefix list is returned as it stands.
                    IOrderedEnumerable<List<IXNORIAPrefix>> sorted = possible.ToList().OrderBy(coll => coll.Count);
                    if (sorted != null && sorted.ToList().Count > 0)
                        results = sorted.First();
                }
                // This is either the full prefix list built here or one item's own list, returned
                // without copying.
                return results;
            }
        }

        #endregion
    }
}
