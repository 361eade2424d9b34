/*
 * Decides whether a configuration built for one device model can be loaded onto another, and
 * reports per-model facts about serial and IO-Link ports. IsCompatible unpacks a MainFile into its
 * six parts and returns true at once when the models match. Otherwise it stores the target's
 * register bounds and the configuration's first UART rate in static fields, then hands off to one
 * CompatibleFrom method chosen by the source model. Each of those switches on the target and runs
 * a chain of early-return tests, where ValidRegID and ValidPollTimeRTU read the stored fields, so
 * their answers fit a target only after IsCompatible has set them. RemoveDeprecatedFeatures stands
 * apart: it blanks email-related settings in place and lists the areas it changed.
 */
using FirmwareNotification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DXMXML
{
    /// <summary>
    /// Has no instances, but the static fields below are shared by every caller. Each IsCompatible
    /// call that gets past the same-model test overwrites them, and they keep that target's values
    /// after it returns. Before any such call they hold the default zeros and nulls.
    /// </summary>
    public static class CompatibilityCheck
    {
        /// <summary>
        /// Inclusive lower and upper bounds of the target's integer register range, read from
        /// FirstIntRegisterOptions and LastIntRegisterOptions. ValidRegID tests each range on its
        /// own, so a first value above the last gives an empty range that no ID can satisfy.
        /// </summary>
        private static int firstInt;
        private static int lastInt;
        /// <summary>
        /// Inclusive bounds of the range the option tables call float registers, the second span
        /// ValidRegID accepts. Ranges are tested independently, so overlapping spans only widen
        /// what passes and never reject an ID.
        /// </summary>
        private static int firstFloat;
        private static int lastFloat;
        /// <summary>
        /// Inclusive bounds of the virtual register range, the third span tested by ValidRegID.
        /// </summary>
        private static int firstVirt;
        private static int lastVirt;
        /// <summary>
        /// Optional second integer register set. When either end is null, ValidRegID drops this
        /// range entirely. When both ends are set, the target gains a fourth accepted span of IDs.
        /// </summary>
        private static int? firstInt2;
        private static int? lastInt2;
        /// <summary>
        /// Rate of the configuration's first UART bus, taken from AllUARTBuses[0].RateDouble.
        /// ValidPollTimeRTU compares map poll and quiet times against it, so the value comes from
        /// the configuration being checked, not from the target model's tables.
        /// </summary>
        private static double uartLineSilence;

        /// <summary>
        /// Forwards the six parts of the MainFile to the overload below, in the order it expects,
        /// and returns its result unchanged. Each part is read through its property before the
        /// call, so a null configFile fails on the first read, before any rule runs.
        /// </summary>
        public static bool IsCompatible(MainFile configFile, IXNORIAPrefix fromDevice, IXNORIAPrefix toDevice)
        {
            return IsCompatible(configFile.RegisterFile,
            configFile.ActionRuleFile,
            configFile.RTUMapFile,
            configFile.ConfigurationManager,
            configFile.ScheduleFile,
            configFile.ExternalCommsFile,
            fromDevice,
            toDevice);
        }

        /// <summary>
        /// Entry point that holds the dispatch. The order of its steps matters: the bounds and the
        /// rate are stored first, and only then does the per-source method run. Those methods call
        /// ValidRegID and ValidPollTimeRTU, which read the stored values rather than taking them as
        /// arguments, so running the dispatch first would test against the previous target's
        /// bounds.
        /// </summary>
        public static bool IsCompatible(
            RegisterFile registerFile,
            ActionRuleFile actionRuleFile,
            RTUMapFile rtuMapFile,
            ConfigurationManager configurationManager,
            ScheduleFile scheduleFile,
            ExternalCommsFile externalCommsFile,
            IXNORIAPrefix fromDevice,
            IXNORIAPrefix toDevice)
        {
            // An identical source and target returns here, before any option table or AllUARTBuses
            // is read. Moving a configuration onto its own model therefore needs no option
            // entries, no UART bus and no rule check, and the static fields keep the values of the
            // previous call.
            if (fromDevice == toDevice)
                return true;

            // The option tables are keyed by enum name, so toDevice.ToString() gives for example
            // "IXNORIA1200X2". Renaming an enum member means renaming the matching keys as well. These
            // fields must be filled before the switch, because the per-source methods call
            // ValidRegID.
            firstInt = registerFile.FirstIntRegisterOptions[toDevice.ToString()];
            lastInt = registerFile.LastIntRegisterOptions[toDevice.ToString()];
            firstFloat = registerFile.FirstFloatRegisterOptions[toDevice.ToString()];
            lastFloat = registerFile.LastFloatRegisterOptions[toDevice.ToString()];
            firstVirt = registerFile.FirstVirtualRegisterOptions[toDevice.ToString()];
            lastVirt = registerFile.LastVirtualRegisterOptions[toDevice.ToString()];
            // The second-set lookups follow the same key pattern. A null value for either end
            // leaves ValidRegID with three ranges for this target.
            firstInt2 = registerFile.SecondIntRegSetFirstOptions[toDevice.ToString()];
            lastInt2 = registerFile.SecondIntRegSetLastOptions[toDevice.ToString()];
            // Taken from the configuration being converted, not from the target. AllUARTBuses must
            // hold at least one entry, or indexing [0] fails, even for paths that never test poll
            // times. Worked example: a RateDouble of 3.5 makes a write map with MinQuiet 2 fail
            // ValidPollTimeRTU, while MinQuiet 3.5 passes.
            uartLineSilence = configurationManager.AllUARTBuses[0].RateDouble;

            // Chooses the rule set by source model. Every case hands over all six parts and the
            // target but not fromDevice, so a callee knows its source only through which method
            // was chosen. An enum member with no case here goes to default, and every move from it
            // is rejected.
            switch (fromDevice)
            {
                case IXNORIAPrefix.IXNORIA100:
                    return CompatibleFromIXNORIA100(registerFile,
                                                actionRuleFile,
                                                rtuMapFile,
                                                configurationManager,
                                                scheduleFile,
                                                externalCommsFile,
                                                toDevice);

                case IXNORIAPrefix.IXNORIA100A1:
                    return CompatibleFromIXNORIA100A1(registerFile,
                                                  actionRuleFile,
                                                  rtuMapFile,
                                                  configurationManager,
                                                  scheduleFile,
                                                  externalCommsFile,
                                                  toDevice);

                case IXNORIAPrefix.IXNORIA150:
                    return CompatibleFromIXNORIA150(registerFile,
                                                actionRuleFile,
                                                rtuMapFile,
                                                configurationManager,
                                                scheduleFile,
                                                externalCommsFile,
                                                toDevice);

                case IXNORIAPrefix.IXNORIA700:
                    return CompatibleFromIXNORIA700(registerFile,
                                                actionRuleFile,
                                                rtuMapFile,
                                                configurationManager,
                                                scheduleFile,
                                                externalCommsFile,
                                                toDevice);

                case IXNORIAPrefix.IXNORIA1000:
                    return CompatibleFromIXNORIA1000(registerFile,
                                                 actionRuleFile,
                                                 rtuMapFile,
                                                 configurationManager,
                                                 scheduleFile,
                                                 externalCommsFile,
                                                 toDevice);

                case IXNORIAPrefix.IXNORIA1200:
                    return CompatibleFromIXNORIA1200(registerFile,
                                                actionRuleFile,
                                                rtuMapFile,
                                                configurationManager,
                                                scheduleFile,
                                                externalCommsFile,
                                                toDevice);

                case IXNORIAPrefix.IXNORIA1200B2:
                    return CompatibleFromIXNORIA1200B2(registerFile,
                                                  actionRuleFile,
                                                  rtuMapFile,
                                                  configurationManager,
                                                  scheduleFile,
                                                  externalCommsFile,
                                                  toDevice);

                case IXNORIAPrefix.IXNORIA1200X2:
                    return CompatibleFromIXNORIA1200X2(registerFile,
                                                   actionRuleFile,
                                                   rtuMapFile,
                                                   configurationManager,
                                                   scheduleFile,
                                                   externalCommsFile,
                                                   toDevice);

                case IXNORIAPrefix.IXNORIA1500:
                    return CompatibleFromIXNORIA1500(registerFile,
                                                 actionRuleFile,
                                                 rtuMapFile,
                                                 configurationManager,
                                                 scheduleFile,
                                                 externalCommsFile,
                                                 toDevice);

                // From an R70ER, the callee has no IXNORIA100A1 case, so that move falls to its
                // default and is rejected.
                case IXNORIAPrefix.R70ER:
                    return CompatibleFromR70ER(registerFile,
                                               actionRuleFile,
                                               rtuMapFile,
                                               configurationManager,
                                               scheduleFile,
                                               externalCommsFile,
                                               toDevice);

                // A DXMR904K source can only move to a DXMR1108K. The callee rejects every other
                // target.
                case IXNORIAPrefix.DXMR904K:
                    return CompatibleFromDXMR904K(registerFile,
                                                  actionRuleFile,
                                                  rtuMapFile,
                                                  configurationManager,
                                                  scheduleFile,
                                                  externalCommsFile,
                                                  toDevice);

                case IXNORIAPrefix.DXMR904M:
                    return CompatibleFromDXMR904M(registerFile,
                                                  actionRuleFile,
                                                  rtuMapFile,
                                                  configurationManager,
                                                  scheduleFile,
                                                  externalCommsFile,
                                                  toDevice);

                case IXNORIAPrefix.DXMR90x:
                    return CompatibleFromDXMR90x(registerFile,
                                                 actionRuleFile,
                                                 rtuMapFile,
                                                 configurationManager,
                                                 scheduleFile,
                                                 externalCommsFile,
                                                 toDevice);
                case IXNORIAPrefix.DXMR90X1E:
                    return CompatibleFromDXMR90X1E(registerFile,
                                                 actionRuleFile,
                                                 rtuMapFile,
                                                 configurationManager,
                                                 scheduleFile,
                                                 externalCommsFile,
                                                 toDevice);

                // A DXMR1108K source can only move to a DXMR904K. Every other target falls to the
                // callee's default.
                case IXNORIAPrefix.DXMR1108K:
                    return CompatibleFromDXMR1108K(registerFile,
                                                  actionRuleFile,
                                                  rtuMapFile,
                                                  configurationManager,
                                                  scheduleFile,
                                                  externalCommsFile,
                                                  toDevice);
                // An Unknown source is accepted for every target other than Unknown, which the
                // equality test already handled. The option lookups and the AllUARTBuses read
                // above still run first, and they must succeed before this case is reached.
                case IXNORIAPrefix.Unknown:
                    return true;
                // Any enum value without a case is rejected, including an integer cast to
                // IXNORIAPrefix that names no member.
                default:
                    return false;
            }
        }


        /// <summary>
        /// Accepts an ID that lies inside any of the target ranges stored by IsCompatible, with
        /// both ends inclusive. Example: int 1 to 845, float 1001 to 1900, virtual 2001 to 2100,
        /// second set null. Then 845 passes, 846 fails, 1001 passes and 2101 fails. Before any
        /// IsCompatible call every bound is zero and the second set is null, so only ID 0 passes.
        /// Being public, it gives outside callers the bounds of the last check.
        /// </summary>
        public static bool ValidRegID(int regID)
        {
            // The nullable second-set bounds use lifted comparisons. The HasValue tests make the
            // fourth range count only when both ends are set. The first matching range decides,
            // and the else returns false when no range matches.
            if ((regID >= firstInt && regID <= lastInt) ||
                 (regID >= firstFloat && regID <= lastFloat) ||
                 (regID >= firstVirt && regID <= lastVirt) ||
                 (firstInt2.HasValue && lastInt2.HasValue && regID >= firstInt2 && regID <= lastInt2))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Accepts a time of zero, or anything below 0.0001, and any time at or above the stored
        /// UART rate. Example with uartLineSilence 1.5: 0 passes, 0.00005 passes, 1.0 fails, and
        /// 1.5 and 10 pass. Negative values fall below 0.0001 and pass as well. Like ValidRegID, it
        /// depends on IsCompatible having stored the rate first.
        /// </summary>
        public static bool ValidPollTimeRTU(double pollTime)
        {
            return pollTime < .0001 || pollTime >= uartLineSilence;
        }

        //================================
        // Fields and Methods to Remove
        // Deprecated Features in V2.
        //================================

        public static bool RemoveDeprecatedFeatures(MainFile configFile, out List<string> deprecatedFeaturesFound)
        {
            // Strips the email-related settings listed below, editing the MainFile in place, and
            // returns whether anything was cleared. The list is created before any test, so the
            // out parameter is a fresh list on every return and is empty when nothing was found.
            // Each label is added at most once, in the order mail server, recipients, threshold
            // recipients, verbose emails.
            deprecatedFeaturesFound = new List<string>();

            // Null and empty SMTP strings both count as absent. A file that already holds an empty
            // string is neither changed nor reported.
            if (!string.IsNullOrEmpty(configFile.ExternalCommsFile.MainEmailServer.SMTPString))
            {
                // Set to an empty string rather than null. The IsNullOrEmpty test above treats
                // that as absent on any later call.
                configFile.ExternalCommsFile.MainEmailServer.SMTPString = "";
                deprecatedFeaturesFound.Add("Notifications - Mail Server Settings");
            }

            //Clean up Email Recipients
            if (configFile.ExternalCommsFile.EmailRecipients.Any(email => !string.IsNullOrEmpty(email.Name) || !string.IsNullOrEmpty(email.Subject) || !string.IsNullOrEmpty(email.Message)))
            {
                // Once any recipient has a name, subject or message, every recipient is blanked,
                // including those already empty. The recipient entries stay in the list, and only
                // their three text fields are reset.
                foreach(var email in configFile.ExternalCommsFile.EmailRecipients)
                {
                    email.Name = "";
                    email.Subject = "";
                    email.Message = "";
                }
                deprecatedFeaturesFound.Add("Notifications - Email Recipients");
            }

            //Clean Up Thresholds
            var emailRecipientsToClear = false;
            // The two flags let the loop clear every threshold before anything is reported.
            // Without them a label would be added once per threshold instead of once overall.
            // Example: three thresholds, each with a checked recipient, add one "Thresholds -
            // Email Recipients" label.
            var verboseEmailMessageToClear = false;

            // The explicit ThresholdPresenter type in the foreach casts each item, so an element
            // of another runtime type throws InvalidCastException. Nothing breaks out early, so
            // every SendTo flag and every verbose flag ends up false.
            foreach (ThresholdPresenter threshold in configFile.ActionRuleFile.ThresholdRules)
            {
                foreach (var emailRecipient in threshold.EMailRecipientCollection)
                {
                    // Only recipients set to send raise the flag. Unchecked recipients are left as
                    // they are.
                    if (emailRecipient.SendTo)
                    {
                        emailRecipient.SendTo = false;
                        emailRecipientsToClear = true;
                    }
                }

                if(threshold.VerboseEmailMessage)
                {
                    threshold.VerboseEmailMessage = false;
                    verboseEmailMessageToClear = true;
                }             
            }

            // Labels are added only after the loop, so the list order stays fixed whatever order
            // the thresholds come in. Example: an SMTP string plus one verbose threshold gives
            // true, with the mail server label followed by "Thresholds - Verbose Emails".
            if (emailRecipientsToClear)
                deprecatedFeaturesFound.Add("Thresholds - Email Recipients");

            if (verboseEmailMessageToClear)
                deprecatedFeaturesFound.Add("Thresholds - Verbose Emails");


            //Determine if Deprecations were found
            return deprecatedFeaturesFound.Count > 0;
        }


        //================================
        // Fields and Methods for Compatibility checking of RTU devices.
        //

        /// <summary>
        /// Dictionary containing serial communication ports for
        /// each device Model.
        /// </summary>
        public static Dictionary<IXNORIAPrefix, Dictionary<ushort, string>> RTUBusPortsByDevice
        {
            // Serial port numbers and display names for each model. A new dictionary is built on
            // every read, so callers can change what they receive without affecting other readers.
            // Models with no entry, such as IXNORIA100, IXNORIA100A1, IXNORIA150, IXNORIA1000, IXNORIA1500, DXMR904K
            // and DXMR1108K, have no serial ports as far as the methods below are concerned.
            get
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so each model, and
                // each port within a model, may appear only once below.
                var busses = new Dictionary<IXNORIAPrefix, Dictionary<ushort, string>>();

                //IXNORIA700
                var ixnoria700Ports = new Dictionary<ushort, string>();
                // Single-port models list only port 0, so RTUBusCount gives 1 for them and
                // SupportsRTUPort accepts 0 alone.
                ixnoria700Ports.Add(0, "Port 0");
                busses.Add(IXNORIAPrefix.IXNORIA700, ixnoria700Ports);

                //IXNORIA1200
                var ixnoria1200Ports = new Dictionary<ushort, string>();
                ixnoria1200Ports.Add(0, "Port 0");
                busses.Add(IXNORIAPrefix.IXNORIA1200, ixnoria1200Ports);

                //IXNORIA1200B2
                var ixnoria1200B2Ports = new Dictionary<ushort, string>();
                ixnoria1200B2Ports.Add(0, "Port 0");
                // Port 5 is the radio port; it appears only on the two IXNORIA1200 variants that list
                // it.
                ixnoria1200B2Ports.Add(5, "Radio (Port 5)");
                busses.Add(IXNORIAPrefix.IXNORIA1200B2, ixnoria1200B2Ports);

                //IXNORIA1200X2
                var ixnoria1200X2Ports = new Dictionary<ushort, string>();
                // IXNORIA1200X2 lists ports 0 to 4 plus the radio port, so RTUBusCount returns 6
                // and every port from 0 to 5 is supported.
                ixnoria1200X2Ports.Add(0, "Port 0");
                ixnoria1200X2Ports.Add(1, "Port 1");
                ixnoria1200X2Ports.Add(2, "Port 2");
                ixnoria1200X2Ports.Add(3, "Port 3");
                ixnoria1200X2Ports.Add(4, "Port 4");
                ixnoria1200X2Ports.Add(5, "Radio (Port 5)");
                busses.Add(IXNORIAPrefix.IXNORIA1200X2, ixnoria1200X2Ports);

                //R70ER
                var r70erPorts = new Dictionary<ushort, string>();
                r70erPorts.Add(0, "Port 0");
                busses.Add(IXNORIAPrefix.R70ER, r70erPorts);

                //DXMR904M
                var dxmr904Ports = new Dictionary<ushort, string>();
                // DXMR904M has ports 1 to 4 only. Port 0 is not listed, so
                // SupportsRTUPort(DXMR904M, 0) is false while RTUBusCount gives 4.
                dxmr904Ports.Add(1, "Port 1");
                dxmr904Ports.Add(2, "Port 2");
                dxmr904Ports.Add(3, "Port 3");
                dxmr904Ports.Add(4, "Port 4");
                busses.Add(IXNORIAPrefix.DXMR904M, dxmr904Ports);

                //DXMR90x
                var dxmr90xPorts = new Dictionary<ushort, string>();
                // DXMR90x lists ports 0 to 4, five entries, with no radio port.
                dxmr90xPorts.Add(0, "Port 0");
                dxmr90xPorts.Add(1, "Port 1");
                dxmr90xPorts.Add(2, "Port 2");
                dxmr90xPorts.Add(3, "Port 3");
                dxmr90xPorts.Add(4, "Port 4");
                busses.Add(IXNORIAPrefix.DXMR90x, dxmr90xPorts);

                //DXMR90X1E
                var DXMR90X1EPorts = new Dictionary<ushort, string>();
                // DXMR90X1E has the same five ports as DXMR90x, held in its own dictionary, so
                // editing one model's entries does not change the other's.
                DXMR90X1EPorts.Add(0, "Port 0");
                DXMR90X1EPorts.Add(1, "Port 1");
                DXMR90X1EPorts.Add(2, "Port 2");
                DXMR90X1EPorts.Add(3, "Port 3");
                DXMR90X1EPorts.Add(4, "Port 4");
                busses.Add(IXNORIAPrefix.DXMR90X1E, DXMR90X1EPorts);

                // Returns the freshly built map. Nothing caches it, so every read builds the
                // entries for all eight listed models again.
                return busses;
            }
        }

        /// <summary>
        /// Gets the type of communication used for the given device.
        /// </summary>
        /// <param name="deviceModel">The device.</param>
        /// <returns>"485" or "4" depending on the device.</returns>
        public static string GetRTUBusCommTypeByDevice(IXNORIAPrefix deviceModel)
        {
            // Explicit entries win; every other model falls back on UsesRTUDev. Worked results:
            // IXNORIA1200X2 gives "485" from the table, IXNORIA1200 gives "4" because it is not on the
            // UsesRTUDev exclusion list, and DXMR90x gives "485" because it is. The dictionary is
            // rebuilt on each call.
            var deviceBusCommTypes = new Dictionary<IXNORIAPrefix, string>();

            //Beyond Firmware
            deviceBusCommTypes.Add(IXNORIAPrefix.IXNORIA1200B2, "485");
            // Only IXNORIA1200B2 and IXNORIA1200X2 are in the table. An entry added here overrides
            // whatever UsesRTUDev would decide for that model.
            deviceBusCommTypes.Add(IXNORIAPrefix.IXNORIA1200X2, "485");

            //Grab From Dictionary or return the NormalRTU candidate
            if (deviceBusCommTypes.ContainsKey(deviceModel))
                return deviceBusCommTypes[deviceModel];
            else 
                return UsesRTUDev(deviceModel) ? "4" : "485";           
        }

        /// <summary>
        /// Determines if the given device model supports the given communications port.
        /// </summary>
        /// <param name="deviceModel">The device</param>
        /// <param name="port">The serial communications port.</param>
        /// <returns>True if it's supported and false otherwise</returns>
        public static bool SupportsRTUPort(IXNORIAPrefix deviceModel, ushort port)
        {
            // Reads the property twice, so two full maps are built when the model is present; the
            // && skips the second build when it is absent. Examples: (IXNORIA1200B2, 5) is true,
            // (IXNORIA1200B2, 2) is false, (DXMR904M, 0) is false and (IXNORIA100, 0) is false.
            return RTUBusPortsByDevice.ContainsKey(deviceModel) == true && RTUBusPortsByDevice[deviceModel].ContainsKey(port);
        }

        /// <summary>
        /// Gets the amount of serial ports supported by the given device.
        /// </summary>
        /// <param name="deviceModel">The device</param>
        /// <returns>The amount of ports used.</returns>
        public static int RTUBusCount(IXNORIAPrefix deviceModel)
        {
            // Models without an entry report zero instead of reaching the indexer below. Examples:
            // IXNORIA1200X2 gives 6, DXMR904M 4, IXNORIA700 1 and IXNORIA150 0.
            if (!RTUBusPortsByDevice.ContainsKey(deviceModel))
                return 0;

            return RTUBusPortsByDevice[deviceModel].Count;
        }

        /// <summary>
        /// Determines if the device supports any modbus communications
        /// </summary>
        /// <param name="deviceModel">The device</param>
        /// <returns>True or False</returns>
        public static bool UsesRTUBus(IXNORIAPrefix deviceModel)
        {
            // True exactly for the eight models listed in RTUBusPortsByDevice. A model can also
            // satisfy UsesRTUDev: IXNORIA700 and IXNORIA1200 return true from both methods.
            return RTUBusCount(deviceModel) > 0;
        }

        /// <summary>
        /// Determines if the device supports the special use of RTUDev communications.
        /// 
        /// This is used for IXNORIA150, IXNORIA100 and IXNORIA100A1.  The R70ER uses RTUBus.
        /// </summary>
        /// <param name="deviceModel">The device.</param>
        /// <returns>True or False</returns>
        public static bool UsesRTUDev(IXNORIAPrefix deviceModel)
        {
            // Lists the models that do not use RTUDev. Every model outside the list returns true,
            // including IXNORIA700, the IXNORIA1200 family, DXMR904K, DXMR1108K and any enum member added
            // later. Unknown is in the list, so an unknown model returns false.
            return !new List<IXNORIAPrefix>() { IXNORIAPrefix.R70ER, IXNORIAPrefix.DXMR904M, IXNORIAPrefix.DXMR90x, IXNORIAPrefix.DXMR90X1E, IXNORIAPrefix.Unknown }.Contains(deviceModel);
        }

        /// <summary>
        /// Gets the max amount of IO-Link busses for the available devices in the 
        /// Device Compatibility Utility.
        /// </summary>
        public static ushort MaxIOBusCount
        {
            // Evaluates to 8 with the table below, from DXMR1108K. Enumerable.Max throws
            // InvalidOperationException on an empty sequence, so the table must keep at least one
            // entry for this property to work.
            get => IOLinkBusCounts.Values.Max();
        }

        /// <summary>
        /// Returns the amount of IO-Link ports present for the given device.
        /// </summary>
        /// <param name="deviceModel">The device.</param>
        /// <returns>The amount of IO-Link busses</returns>
        public static ushort IOLinkBusCount(IXNORIAPrefix deviceModel)
        {
            // A table lookup with a zero fallback: DXMR904K gives 4, DXMR1108K gives 8, and every
            // other model, Unknown included, gives 0.
            if (IOLinkBusCounts.ContainsKey(deviceModel))
                return IOLinkBusCounts[deviceModel];

            return 0;
        }

        /// <summary>
        /// Returns whether or not the given device supports IO-Link options.
        /// </summary>
        /// <param name="deviceModel">The device.</param>
        /// <returns>True or False</returns>
        public static bool UsesIOLink(IXNORIAPrefix deviceModel)
        {
            // True only for DXMR904K and DXMR1108K, the two models with a positive count in
            // IOLinkBusCounts.
            return IOLinkBusCount(deviceModel) > 0;
        }

        /// <summary>
        /// Amount of IO Busses per device.
        /// </summary>
        private static Dictionary<IXNORIAPrefix, ushort> IOLinkBusCounts = new Dictionary<IXNORIAPrefix, ushort>()
        {
            { IXNORIAPrefix.DXMR904K, 4 },
            { IXNORIAPrefix.DXMR1108K, 8 }
        };

        #region Compatibility Logic
        //*****************************************************************************
        // Beginning of compatibility code
        //*****************************************************************************

        private static bool CompatibleFromIXNORIA100(RegisterFile registerFile,
                                                 ActionRuleFile actionRuleFile,
                                                 RTUMapFile rtuMapFile,
                                                 ConfigurationManager configurationManager,
                                                 ScheduleFile scheduleFile,
                                                 ExternalCommsFile externalCommsFile,
                                                 IXNORIAPrefix toDevice)
        {
            // Rules for configurations made on a IXNORIA100. rtuServer is a default-constructed
            // RTUServer. Its Baud and Parity are the only Modbus slave settings that the DXMR904M,
            // DXMR90x and DXMR90X1E targets accept. Register checks in these methods use the
            // bounds IsCompatible stored for toDevice.
            var rtuServer = new RTUServer();
            // Each case returns on its first failed test. The order of checks therefore affects
            // only which test rejects a file, never the final answer.
            switch (toDevice)
            {
                // IXNORIA100A1 target. Rejected by any J1939 or Modbus TCP rule, any script TCP
                // server, client or UDP socket, a positive HE or an active master mode 43. The
                // push must also fall inside the cell window. Register ranges are not tested on
                // this path.
                case IXNORIAPrefix.IXNORIA100A1:
                    {
                        // J1939 rules in either direction reject the move, and so do the Modbus
                        // TCP rules below. Only the rule counts are tested, not what the rules
                        // contain.
                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        // The three script socket flags are tested one at a time, and any single
                        // enabled socket rejects.
                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // The push type must be Cell; any other type, Ethernet included, reaches
                        // the outer else and fails. Within Cell, only an interval strictly between
                        // zero and fifteen minutes takes the first branch and continues.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            // The interval is read from the HTTPPush type itself, not from
                            // MainHTTPPush. Worked values: 0 fails, 5 minutes passes, 14:59
                            // passes, and exactly 15:00 fails because the upper test is strict.
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        // Any positive HE rejects; zero or a negative value passes.
                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        // Selected43 must equal Buffer43None, and every other selection rejects.
                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        return true;
                    }
                // IXNORIA150 target: only J1939 read or write rules block the move.
                case IXNORIAPrefix.IXNORIA150:
                    {
                        // Read and write J1939 rules are counted separately, and one rule in
                        // either list is enough to reject.
                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        return true;
                    }
                // Five targets share one rule set: no SMS recipient with content, no threshold
                // recipient set to send, and no J1939 rules. Register IDs and maps are not
                // inspected.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        // A recipient counts when any of XMLName, SMSPhone or SMSMessage is
                        // non-empty, so a list of blank entries still passes. Example: one entry
                        // holding only a phone number rejects.
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        // Returns on the first threshold that has any recipient with SendTo set.
                        // Thresholds whose recipients are all unchecked pass.
                        foreach(var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        return true;
                    }

                // IXNORIA1000 target: the same SMS and threshold email tests, but J1939 rules are not
                // checked for this target.
                case IXNORIAPrefix.IXNORIA1000:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        // With no SMS content and no sending threshold, the move is accepted
                        // whatever the register IDs, maps or push settings hold.
                        return true;
                    }

                // R70ER target, the longest rule chain from this source. After the SMS and email
                // tests it needs an Ethernet push, no J1939 rules, HE not equal to 1, and master
                // mode 43 off. It also needs every map on the first UART port, no UTC-zero push on
                // in-use registers, an empty schedule, no Profinet, HTTPLog.Full equal to 1, no
                // enabled log, a zero astro zone without DST, no active display entries and a zero
                // SMS setting.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        // The push must be Ethernet exactly; a Cell push rejects.
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        // Only an HE of exactly 1 rejects here, so 0 and 2 both pass. The
                        // IXNORIA100A1 and DXM targets instead reject any value above zero.
                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Each read and write map must use the port of AllUARTBuses[0]. Example:
                        // with the first bus on port 0, maps on port 0 pass and a single map on
                        // port 5 rejects. With no maps, both loops pass.
                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        // Only in-use registers are inspected, so registers not in use keep their
                        // cloud settings without affecting the result. Either UTC-zero push
                        // setting rejects; every other setting passes.
                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        // Any weekly event, one-time event or holiday, or an enabled dynamic
                        // scheduler, rejects, so the schedule must be empty.
                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        // HTTPLog.Full must equal 1 exactly; 0 or any other value rejects.
                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        // A single enabled data or event log rejects.
                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        // ZoneEnum must be zero and DST must be off; either one set rejects.
                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        // A display entry counts only when it points at a non-zero register and
                        // has a positive display order.
                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        // The last test: any positive SMS value in MainServerParams rejects, even
                        // when the recipient list above is blank.
                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M target. Besides the SMS and email tests, the Modbus slave settings must
                // be at their defaults and there must be no maps at all. In-use registers must sit
                // in the target ranges with no cloud or LCD permissions. The push interval must
                // not be positive, the UDP console, Profinet and script sockets must be off, and
                // DHCP must equal 1.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        // rtuServer is a new RTUServer, so the slave Baud and Parity must match
                        // its defaults, and a change to either rejects. A positive HE also rejects
                        // in the same condition.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Any enabled log rejects. The explicit LogFile type in the foreach casts
                        // each entry to LogFile.
                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // Read and write maps are rejected outright on this target, whatever their
                        // port or registers.
                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        // In-use registers must have an ID inside the target ranges, CloudSettings
                        // equal to None and LCDPermsEnum equal to 0. Example: a register whose ID
                        // is in range but whose CloudSettings is PushAtUTCZero rejects.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        // Any positive push interval rejects, so only a zero or negative span
                        // passes. The IXNORIA100A1 target instead requires a positive interval
                        // below fifteen minutes.
                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        // The UDP console, Profinet and all three script sockets must be off
                        // before the DHCP test is reached.
                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x and DXMR90X1E share one case from this source: SMS and email tests, an
                // Ethernet push, no J1939, default slave settings, no positive HE, master mode off
                // and no enabled log. Maps and register IDs are not tested.
                case IXNORIAPrefix.DXMR90x:
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }
                     
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // A IXNORIA100 configuration is never accepted for a DXMR1108K.
                case IXNORIAPrefix.DXMR1108K:
                    return false;
                default:
                    // Default covers targets with no case, DXMR904K and Unknown among them, and
                    // rejects them.
                    return false;
            }
        }



        /// <summary>
        /// Rules for configurations made on a IXNORIA1000. The register and poll-time tests use the
        /// bounds and UART rate that IsCompatible has just stored.
        /// </summary>
        private static bool CompatibleFromIXNORIA1000(RegisterFile registerFile,
                           ActionRuleFile actionRuleFile,
                           RTUMapFile rtuMapFile,
                           ConfigurationManager configurationManager,
                           ScheduleFile scheduleFile,
                           ExternalCommsFile externalCommsFile,
                           IXNORIAPrefix toDevice)
        {
            // A default RTUServer; only the DXM cases below compare the slave Baud and Parity
            // against its values.
            var rtuServer = new RTUServer();
            // SMS and threshold email tests do not appear in this method, so those settings never
            // block a move from a IXNORIA1000.
            switch (toDevice)
            {
                // IXNORIA100A1 target: the same socket, push, HE and master mode tests as from a
                // IXNORIA100, plus register range and poll time tests against the IXNORIA100A1 bounds.
                case IXNORIAPrefix.IXNORIA100A1:
                    {
                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // The same Cell-only window as elsewhere: the interval must be strictly
                        // between zero and fifteen minutes.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // The ranges here are the IXNORIA100A1 bounds that IsCompatible stored.
                        // Example: an in-use register whose ID lies outside every target range
                        // rejects, even when every earlier test passed.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        // A copy rule is judged by its LastReg, and the loop fails on the first
                        // rule whose LastReg is outside the target ranges.
                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        // A math rule rejects when its SecondRegister or its ResultRegister is out
                        // of range; the second operand is not tested once the first fails.
                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // Read maps are tested on UpperLocalRegister and Poll. Example with
                        // uartLineSilence 2: an in-range Upper with Poll 0 passes, and the same
                        // map with Poll 1 rejects.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        // Write maps add MinQuiet and MaxQuiet to the same tests. Each of the
                        // three times must be below 0.0001 or at least the UART rate.
                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }


                // IXNORIA100 target: register range tests on registers, rules, RTU maps and Modbus TCP
                // rules. J1939 rules are not tested for this target.
                case IXNORIAPrefix.IXNORIA100:
                    {
                        // No socket, push or J1939 test applies to this target; only register
                        // placement and map timings decide.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) ||
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        // Modbus TCP rules may remain on this target, but each UpperLocalReg must
                        // lie inside a target range.
                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }


                        return true;
                    }
                // IXNORIA150 target: the same range tests as for IXNORIA100, and J1939 rules must also be
                // absent.
                case IXNORIAPrefix.IXNORIA150:
                    {
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) ||
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }

                        // The J1939 tests come last here, so they are reached only after every
                        // range test has passed.
                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        return true;
                    }
                // Five targets accept any file without J1939 rules. Register IDs, maps and push
                // settings are not tested.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        return true;
                    }

                // R70ER target: the R70ER rule set used from a IXNORIA100, without the SMS and
                // threshold email tests.
                case IXNORIAPrefix.R70ER:
                    {
                        // R70ER from this source starts at the push type, and every test after it
                        // mirrors the R70ER case from a IXNORIA100.
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // A map on any port other than that of the first AllUARTBuses entry
                        // rejects. Example: the first bus on port 0 and a write map on port 1.
                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        // A display entry counts only when its LocalRegister is non-zero and its
                        // DisplayOrder is positive, so an entry with order 0 is ignored.
                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M from this source checks MQTT first. The slave, map, register, push,
                // socket and DHCP rules then apply as from other sources.
                case IXNORIAPrefix.DXMR904M:
                    {
                        // Any one of the four MQTT settings rejects. Example: Enabled 0 and no
                        // publishes or subscriptions, but IncludeApiPub true, still rejects.
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                            externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                            externalCommsFile.MainMQTT.IncludeApiPub ||
                            externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // No read or write map is allowed on this target, whatever its port.
                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        // A single in-use register with LCDPermsEnum not equal to 0 rejects, even
                        // with a valid ID and CloudSettings None.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        // Any positive push interval rejects this target.
                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x from this source needs MQTT off, an Ethernet push, no J1939, default
                // slave settings, no positive HE, master mode off and no enabled log. Register IDs
                // and maps are not inspected.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 || 
                            externalCommsFile.MainMQTT.Pubs.Count > 0 || 
                            externalCommsFile.MainMQTT.IncludeApiPub || 
                            externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || 
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }
                // DXMR90X1E from this source has no MQTT test, so MQTT settings do not block the
                // move. The remaining tests match the DXMR90x case.
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (rtuMapFile.J1939ReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.J1939WriteRules.Count > 0)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }
                // DXMR1108K and every target not listed are never accepted from a IXNORIA1000.
                case IXNORIAPrefix.DXMR1108K:
                default:                  
                    return false;

            }
        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA100A1. IXNORIA100 and IXNORIA150 targets are accepted
        /// without inspection. rtuServer is created only on the DXMR904M path, the only one here
        /// that compares slave settings.
        /// </summary>
        private static bool CompatibleFromIXNORIA100A1(RegisterFile registerFile,
                                                    ActionRuleFile actionRuleFile,
                                                    RTUMapFile rtuMapFile,
                                                    ConfigurationManager configurationManager,
                                                    ScheduleFile scheduleFile,
                                                    ExternalCommsFile externalCommsFile,
                                                    IXNORIAPrefix toDevice)
        {
            // No cell push window, socket or J1939 test appears in this method. The only targets
            // with real rules are the IXNORIA group and DXMR904M.
            switch (toDevice)
            {
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        return true;
                    }
                // Six targets need only blank SMS recipients and no threshold recipient set to
                // send.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        // An SMS entry with only XMLName set is enough to reject.
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (ThresholdPresenter threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        return true;
                    }

                // DXMR904M from this source has no MQTT, script socket or DHCP test, so those
                // settings do not block the move. The SMS and email tests come first.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (ThresholdPresenter threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        var rtuServer = new RTUServer();
                        // Baud and Parity must equal the values of the new RTUServer, and a
                        // positive HE also rejects in the same condition.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // Any read or write map rejects this target.
                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        // Example: an in-use register with an in-range ID, CloudSettings None but
                        // LCDPermsEnum 1 rejects.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        // Only a zero or negative push interval passes.
                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        return true;
                    }

                // DXMR1108K falls through to the default. R70ER, DXMR90x and DXMR90X1E have no
                // case either, so a IXNORIA100A1 configuration is never accepted for them.
                case IXNORIAPrefix.DXMR1108K:

                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA1200B2. This model has only port 0 and the radio
        /// port, so its maps are not compared against UART ports for the IXNORIA-family targets.
        /// </summary>
        private static bool CompatibleFromIXNORIA1200B2(RegisterFile registerFile,
                                                    ActionRuleFile actionRuleFile,
                                                    RTUMapFile rtuMapFile,
                                                    ConfigurationManager configurationManager,
                                                    ScheduleFile scheduleFile,
                                                    ExternalCommsFile externalCommsFile,
                                                    IXNORIAPrefix toDevice)
        {
            // Built once for the whole switch; only the DXM cases read its Baud and Parity.
            var rtuServer = new RTUServer();
            // J1939 rules, SMS recipients and threshold emails are not tested in this method, so
            // they never block a move from a IXNORIA1200B2.
            switch (toDevice)
            {
                // IXNORIA100A1 target. Modbus TCP rules and script sockets must be absent, the push
                // must be in the cell window, HE must not be positive and master mode 43 must be
                // off. Registers, rules and map timings must fit the IXNORIA100A1. J1939 rules are not
                // tested for this target.
                case IXNORIAPrefix.IXNORIA100A1:
                    {
              

                        // Any Modbus TCP rule rejects, before the socket or push tests run.
                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // Cell-only push with the open window from zero to fifteen minutes; a push
                        // of exactly 15 minutes rejects.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Registers and rules below are tested against the target bounds stored by
                        // IsCompatible.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // Read maps need an in-range UpperLocalRegister and a valid poll time.
                        // Example with uartLineSilence 1: Poll 0.5 rejects and Poll 1 passes.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) ||
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

            
                // IXNORIA100 and IXNORIA150 targets: range tests on registers, copy and math rules, RTU
                // maps and Modbus TCP rules, plus poll time tests on the maps.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) ||
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        // Modbus TCP rules are allowed for these targets, provided each
                        // UpperLocalReg lies in range.
                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }

                        return true;
                    }

                // IXNORIA700, IXNORIA1200 and IXNORIA1200X2 are accepted without inspection.
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }

                // IXNORIA1500 and IXNORIA1000 targets: only map poll and quiet times are tested. Register
                // ranges are not.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                    {
                        // Only timings matter here: a read map fails on an invalid Poll, whatever
                        // its registers or port.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

                // R70ER from a IXNORIA1200B2 starts with the Ethernet push requirement. The rest
                // of the chain follows the other R70ER cases.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Every map must use the port of the first AllUARTBuses entry; a map on
                        // the radio port rejects when that entry is on port 0.
                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }
                // DXMR904M from this source: MQTT fully off, default slave settings, no positive
                // HE, master mode off, no enabled log and no maps. In-use registers must be in
                // range with no cloud or LCD permissions, and the push interval must not be
                // positive. The UDP console, Profinet and script sockets must be off, and DHCP
                // must equal 1.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        // Any slave Baud or Parity that differs from the new RTUServer rejects.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x needs MQTT off and an Ethernet push, then the slave, HE, master mode and
                // log tests. Maps and register IDs are not inspected.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR90X1E from this source has no MQTT test. The Ethernet push, slave, HE,
                // master mode and log tests decide.
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR1108K and unlisted targets are never accepted from a IXNORIA1200B2.
                case IXNORIAPrefix.DXMR1108K:

                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA1200X2. This source has serial ports 0 to 5, so
        /// single-port targets require every map to use the port of the first AllUARTBuses entry.
        /// </summary>
        private static bool CompatibleFromIXNORIA1200X2(RegisterFile registerFile,
                                                    ActionRuleFile actionRuleFile,
                                                    RTUMapFile rtuMapFile,
                                                    ConfigurationManager configurationManager,
                                                    ScheduleFile scheduleFile,
                                                    ExternalCommsFile externalCommsFile,
                                                    IXNORIAPrefix toDevice)
        {
            // Shared by the DXM cases for the comparison against default slave settings.
            var rtuServer = new RTUServer();
            switch (toDevice)
            {
                // IXNORIA100A1 target. Modbus TCP rules and script sockets must be absent, the push
                // must be in the cell window, HE must not be positive and master mode 43 must be
                // off. Registers, rules, map timings and map ports are also tested.
                case IXNORIAPrefix.IXNORIA100A1:
                    {


                        // J1939 rules, SMS recipients and threshold emails are not tested anywhere
                        // in this method, so they never block a move from a IXNORIA1200X2.
                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // Cell-only push with an interval strictly between zero and fifteen
                        // minutes; an Ethernet push rejects.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            // Besides the range and timing tests, every read map must sit on the
                            // port of AllUARTBuses[0]. Example: with the first bus on port 0, a
                            // map on port 3 rejects.
                            if (!ValidRegID(read.UpperLocalRegister) ||
                                !ValidPollTimeRTU(read.Poll) || 
                                read.Port != configurationManager.AllUARTBuses[0].Port) //Not a supported Port on this device
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||  
                                !ValidPollTimeRTU(write.MaxQuiet) ||
                                write.Port != configurationManager.AllUARTBuses[0].Port) //Not a supported Port on this device
                                return false;
                        }

                        return true;
                    }


                // IXNORIA100 and IXNORIA150 targets: range and timing tests as from other sources, plus
                // the single-port test on every map.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) ||
                                !ValidPollTimeRTU(read.Poll) ||
                                read.Port != configurationManager.AllUARTBuses[0].Port) //Not a supported Port on this device
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet) ||
                                write.Port != configurationManager.AllUARTBuses[0].Port) //Not a supported Port on this device
                                return false;
                        }

                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }

                        return true;
                    }

            
                // IXNORIA1500 and IXNORIA1000 targets: map timings and the single-port test. Register
                // ranges are not tested.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                    {
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            // Ports are checked here even though register IDs are not. Example: a
                            // valid Poll on port 2, with the first bus on port 0, rejects.
                            if (!ValidPollTimeRTU(read.Poll) || read.Port != configurationManager.AllUARTBuses[0].Port) //Not a supported Port on this device
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet)||
                                write.Port != configurationManager.AllUARTBuses[0].Port) //Not a supported Port on this device
                                return false;
                        }

                        return true;
                    }

                // IXNORIA700, IXNORIA1200 and IXNORIA1200B2 targets: every map's port must match one of the
                // ports in the source's UARTBuses.
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                    {
                        // Collects the port of every UARTBuses entry, a separate collection from
                        // the AllUARTBuses used in the single-port tests. Example: UARTBuses on
                        // ports 0 and 5 accept maps on 0 or 5 and reject a map on 2. An empty
                        // UARTBuses rejects any map but accepts a file with none.
                        var uartPorts = new List<ushort>();
                        configurationManager.UARTBuses.ForEach(uartBus => uartPorts.Add(uartBus.Port));

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!uartPorts.Contains(read.Port))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!uartPorts.Contains(write.Port))
                                return false;
                        }

                        return true;
                    }

                // R70ER from this source needs an Ethernet push, HE not equal to 1 and master mode
                // off. It also needs maps on the first UART port and no UTC-zero push on in-use
                // registers. The schedule must be empty, Profinet off, HTTPLog.Full equal to 1 and
                // no log enabled, with a zero astro zone without DST, no active display entry and
                // a zero SMS setting.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M from this source allows maps, unlike the other IXNORIA sources, as long
                // as each map's port appears in UARTBuses. MQTT must be fully off before the port
                // test.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                        externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                        externalCommsFile.MainMQTT.IncludeApiPub ||
                                        externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        // Same port list as for the IXNORIA1200 family; a map on any port missing from
                        // UARTBuses fails.
                        var uartPorts = new List<ushort>();
                        configurationManager.UARTBuses.ForEach(uartBus => uartPorts.Add(uartBus.Port));

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!uartPorts.Contains(read.Port))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!uartPorts.Contains(write.Port))
                                return false;
                        }

                        // Slave settings must still match the RTUServer defaults, even when maps
                        // are present.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // In-use registers must lie in the target ranges and carry neither cloud
                        // settings nor LCD permissions.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x needs MQTT off and an Ethernet push, then default slave settings, no
                // positive HE, master mode off and no enabled log.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR90X1E has no MQTT test from this source; the push type, slave settings, HE,
                // master mode and logs decide.
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR1108K and unlisted targets are never accepted from a IXNORIA1200X2.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA1200. It has a single serial port, so maps are not
        /// tested for port on any target.
        /// </summary>
        private static bool CompatibleFromIXNORIA1200(RegisterFile registerFile,
                           ActionRuleFile actionRuleFile,
                           RTUMapFile rtuMapFile,
                           ConfigurationManager configurationManager,
                           ScheduleFile scheduleFile,
                           ExternalCommsFile externalCommsFile,
                           IXNORIAPrefix toDevice)
        {
            // Only the DXM cases below compare the slave settings against this default server.
            var rtuServer = new RTUServer();
            // J1939 rules, SMS recipients and threshold emails are not tested in this method, so
            // they never block a move from a IXNORIA1200.
            switch (toDevice)
            {
                // IXNORIA100A1 target. Modbus TCP rules and script sockets must be absent, the push
                // must be in the cell window, HE must not be positive and master mode 43 must be
                // off. Registers, rules and map timings must also fit the IXNORIA100A1 bounds.
                case IXNORIAPrefix.IXNORIA100A1:
                    {


                        // Any Modbus TCP read or write rule rejects the IXNORIA100A1 target.
                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // Worked values for the Cell window: 10 minutes passes, 15 minutes
                        // rejects, and a zero interval rejects.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Example: an in-use register whose ID lies just above the target's last
                        // integer bound, and in no other range, rejects.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // A read map rejects when its UpperLocalRegister is out of range or its
                        // Poll is positive but below the UART rate.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) ||
                                !ValidPollTimeRTU(write.Poll) ||
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }
                        return true;
                    }

            
                case IXNORIAPrefix.IXNORIA100:  //IXNORIA150 can't use the maps or rules that 100 can't.
                case IXNORIAPrefix.IXNORIA150:
                    {
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        // Modbus TCP rules may stay on these targets, but each UpperLocalReg must
                        // fall inside a target range.
                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }

                        return true;
                    }

                // IXNORIA700, IXNORIA1200B2 and IXNORIA1200X2 are accepted without any test.
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }

                // IXNORIA1500 and IXNORIA1000 targets: only map poll and quiet times are tested.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                    {
                  
                        // Only poll and quiet times are checked for these targets; register IDs
                        // and ports are not.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

                // R70ER from a IXNORIA1200 starts with the Ethernet push requirement. The
                // remaining tests match the R70ER chain from the other IXNORIA1200 variants.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Every map must share the port of the first AllUARTBuses entry.
                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M from this source checks MQTT, slave defaults, HE, master mode, logs and
                // maps. It then checks registers, the push interval, the UDP console, Profinet,
                // script sockets and DHCP.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // Any map rejects this target, whatever port it uses.
                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x needs MQTT off and an Ethernet push, then the slave, HE, master mode and
                // log tests.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR90X1E has no MQTT test from this source.
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR1108K and unlisted targets are never accepted from a IXNORIA1200.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA150. A IXNORIA100 target is accepted without
        /// inspection.
        /// </summary>
        private static bool CompatibleFromIXNORIA150(RegisterFile registerFile,
                                                 ActionRuleFile actionRuleFile,
                                                 RTUMapFile rtuMapFile,
                                                 ConfigurationManager configurationManager,
                                                 ScheduleFile scheduleFile,
                                                 ExternalCommsFile externalCommsFile,
                                                 IXNORIAPrefix toDevice)
        {
            var rtuServer = new RTUServer();
            // J1939 rules are not tested in this method, so they never block a move from a
            // IXNORIA150.
            switch (toDevice)
            {
                // IXNORIA100A1 target: Modbus TCP rules and script sockets must be absent, the push
                // must be in the cell window, HE must not be positive and master mode 43 must be
                // off. Registers are not range-tested on this path.
                case IXNORIAPrefix.IXNORIA100A1:
                    {
              

                        // Any Modbus TCP rule rejects, and the socket and push tests follow.
                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // The push must be Cell with an interval strictly between zero and fifteen
                        // minutes.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        return true;
                    }

                case IXNORIAPrefix.IXNORIA100:
                    {
                        return true;
                    }

                // Six targets need only blank SMS recipients and no threshold recipient set to
                // send.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        // Example: one SMS entry holding only a message text rejects all six
                        // targets.
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        return true;
                    }

                // R70ER from a IXNORIA150 runs the SMS and email tests first, then the R70ER chain
                // without any J1939 test.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        // Either UTC-zero push setting on an in-use register rejects.
                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero || 
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M from a IXNORIA150 starts with the SMS and email tests instead of MQTT.
                // The slave, map, register, push, socket and DHCP rules follow.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        // The slave Baud and Parity must match the new RTUServer's values.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x and DXMR90X1E share one case from this source: SMS and email tests, an
                // Ethernet push, default slave settings, no positive HE, master mode off and no
                // enabled log.
                case IXNORIAPrefix.DXMR90x:
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.SMSRecipients.Any(sms => !string.IsNullOrEmpty(sms.XMLName) || !string.IsNullOrEmpty(sms.SMSPhone) || !string.IsNullOrEmpty(sms.SMSMessage)))
                            return false;

                        foreach (var threshold in actionRuleFile.ThresholdRules)
                        {
                            if (threshold.EMailRecipientCollection.Any(emailRecipient => emailRecipient.SendTo))
                                return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }
                // DXMR1108K and unlisted targets are never accepted from a IXNORIA150.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA1500. IXNORIA1000, IXNORIA700 and the IXNORIA1200 family are
        /// accepted without inspection.
        /// </summary>
        private static bool CompatibleFromIXNORIA1500(RegisterFile registerFile,
                                                  ActionRuleFile actionRuleFile,
                                                  RTUMapFile rtuMapFile,
                                                  ConfigurationManager configurationManager,
                                                  ScheduleFile scheduleFile,
                                                  ExternalCommsFile externalCommsFile,
                                                  IXNORIAPrefix toDevice)
        {
            var rtuServer = new RTUServer();
            // J1939 rules, SMS recipients and threshold emails are not tested in this method.
            switch (toDevice)
            {
                // IXNORIA100A1 target: Modbus TCP rules and script sockets must be absent, the push
                // must be in the cell window, HE must not be positive and master mode 43 must be
                // off. Registers, rules and map timings must also fit the IXNORIA100A1 bounds.
                case IXNORIAPrefix.IXNORIA100A1:
                    {
             

                        // Any Modbus TCP rule rejects the IXNORIA100A1 target.
                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // Cell push only, with an interval strictly between zero and fifteen
                        // minutes.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Registers are tested against the IXNORIA100A1 bounds that IsCompatible
                        // stored.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // A read map needs an in-range UpperLocalRegister and a Poll that is below
                        // 0.0001 or at least the UART rate.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) ||
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

                // IXNORIA100 and IXNORIA150 targets: range tests on registers, rules, RTU maps and Modbus
                // TCP rules, plus poll and quiet time tests.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        // The same range and timing tests as for IXNORIA100A1, without the socket
                        // and push requirements.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) ||
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        // Modbus TCP rules may stay, but each UpperLocalReg must lie inside a
                        // target range.
                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }

                        return true;
                    }

                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }

                // R70ER from a IXNORIA1500 starts with the Ethernet push requirement, followed by
                // the usual R70ER chain without J1939 or SMS recipient tests.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Every map must use the port of the first AllUARTBuses entry.
                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M from this source checks MQTT first, then slave defaults, HE, master
                // mode, logs, maps, registers, the push interval, the UDP console, Profinet,
                // sockets and DHCP.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                        externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                        externalCommsFile.MainMQTT.IncludeApiPub ||
                                        externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        // Slave Baud and Parity must match the defaults of the new RTUServer.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        // In-use registers must be in range, with CloudSettings None and
                        // LCDPermsEnum 0.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x needs MQTT off and an Ethernet push, then the slave, HE, master mode and
                // log tests.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR90X1E has no MQTT test from this source.
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR1108K and unlisted targets are never accepted from a IXNORIA1500.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }

        }

        /// <summary>
        /// Rules for configurations made on a IXNORIA700. The IXNORIA1200 family is accepted without
        /// inspection.
        /// </summary>
        private static bool CompatibleFromIXNORIA700(RegisterFile registerFile,
                                                 ActionRuleFile actionRuleFile,
                                                  RTUMapFile rtuMapFile,
                                                  ConfigurationManager configurationManager,
                                                  ScheduleFile scheduleFile,
                                                  ExternalCommsFile externalCommsFile,
                                                  IXNORIAPrefix toDevice)
        {
            // Only the DXM cases read this server's Baud and Parity.
            var rtuServer = new RTUServer();
            // J1939 rules, SMS recipients and threshold emails are not tested in this method, so
            // they never block a move from a IXNORIA700.
            switch (toDevice)
            {
                // IXNORIA100A1 target: Modbus TCP rules and script sockets must be absent, the push
                // must be in the cell window, HE must not be positive and master mode 43 must be
                // off. Registers, rules and map timings must also fit the IXNORIA100A1 bounds.
                case IXNORIAPrefix.IXNORIA100A1:
                    {


                        // Any Modbus TCP rule rejects the IXNORIA100A1 target.
                        if (rtuMapFile.ModbusTCPManager.ModbusTCPReadRules.Count > 0)
                            return false;

                        if (rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules.Count > 0)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        // Cell push only; a Cell push of 20 minutes falls outside the window and
                        // rejects.
                        if (externalCommsFile.MainHTTPPush.EnabledPT == HTTPPush.PushType.Cell)
                        {
                            if ((HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks) && (HTTPPush.IntervalTimeSpan.Ticks < new TimeSpan(0, 15, 0).Ticks))
                            {
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Registers are tested against the IXNORIA100A1 bounds that IsCompatible
                        // stored.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // Read maps need an in-range UpperLocalRegister and a valid poll time.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

                // IXNORIA100 and IXNORIA150 targets: range tests on registers, rules, RTU maps and Modbus
                // TCP rules, plus poll and quiet time tests.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        // The same range and timing tests as for IXNORIA100A1, without the socket
                        // and push requirements.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) ||
                                !ValidPollTimeRTU(write.Poll) ||
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        // Modbus TCP rules may stay, but each UpperLocalReg must lie in range.
                        foreach (var modbusTcpRead in rtuMapFile.ModbusTCPManager.ModbusTCPReadRules)
                        {
                            if (!ValidRegID(modbusTcpRead.UpperLocalReg))
                                return false;
                        }

                        foreach (var modbusTcpWrite in rtuMapFile.ModbusTCPManager.ModbusTCPWriteRules)
                        {
                            if (!ValidRegID(modbusTcpWrite.UpperLocalReg))
                                return false;
                        }

                        return true;
                    }

                // IXNORIA1500 and IXNORIA1000 targets: only map poll and quiet times are tested.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                    {
               
                        // Only poll and quiet times are tested for these targets. Example with
                        // uartLineSilence 2: a write map with MaxQuiet 1 rejects.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }

                // R70ER from a IXNORIA700 starts with the Ethernet push requirement, followed by
                // the usual R70ER chain.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (externalCommsFile.MainServerParams.HE == 1)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        // Every map must share the port of the first AllUARTBuses entry.
                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero ||
                                 localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        if (registerFile.DisplayRegisterCollection.Where(x => x.LocalRegister != 0 && x.DisplayOrder > 0).Count() > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.SMS > 0)
                            return false;

                        return true;
                    }

                // DXMR904M from this source checks MQTT first, then slave defaults, HE, master
                // mode, logs, maps, registers, the push interval, the UDP console, Profinet,
                // sockets and DHCP.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // Any read or write map rejects this target.
                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x needs MQTT off and an Ethernet push, then the slave, HE, master mode and
                // log tests.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR90X1E has no MQTT test from this source.
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }


                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        return true;
                    }

                // DXMR1108K and unlisted targets are never accepted from a IXNORIA700.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }

        }

        /// <summary>
        /// Rules for configurations made on a DXMR1108K. DXMR904K is the only case with tests;
        /// every other target falls to the default and is rejected. DXMR904K needs MQTT fully off
        /// and no configured IO-Link device on any bus port above 4, which matches the 4 buses
        /// IOLinkBusCounts gives DXMR904K against 8 for DXMR1108K.
        /// </summary>
        private static bool CompatibleFromDXMR1108K(RegisterFile registerFile,
                                          ActionRuleFile actionRuleFile,
                                          RTUMapFile rtuMapFile,
                                          ConfigurationManager configurationManager,
                                          ScheduleFile scheduleFile,
                                          ExternalCommsFile externalCommsFile,
                                          IXNORIAPrefix toDevice)
        {
            switch (toDevice)
            {
                case IXNORIAPrefix.DXMR904K:
                    {
                        // Any one of the four MQTT settings rejects, including IncludeApiPub on
                        // its own.
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                        externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                        externalCommsFile.MainMQTT.IncludeApiPub ||
                                        externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        // A bus fails only when its Port is above 4 and its VendorID is positive.
                        // Example: port 6 with VendorID 0 passes, port 6 with VendorID 3 rejects,
                        // and port 2 passes whatever its VendorID.
                        foreach(var ioLinkBus in configurationManager.IOLinkBuses)
                        {
                            if (ioLinkBus.Port > 4 && ioLinkBus.VendorID > 0)
                                return false;
                        }
                        return true;
                    }
                // Every target other than DXMR904K is rejected from a DXMR1108K.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on an R70ER. IXNORIA100A1 has no case here, so it is never a
        /// valid target. The IXNORIA1500, IXNORIA1000, IXNORIA700 and IXNORIA1200 family targets are accepted
        /// without inspection.
        /// </summary>
        private static bool CompatibleFromR70ER(RegisterFile registerFile,
                                            ActionRuleFile actionRuleFile,
                                            RTUMapFile rtuMapFile,
                                            ConfigurationManager configurationManager,
                                            ScheduleFile scheduleFile,
                                            ExternalCommsFile externalCommsFile,
                                            IXNORIAPrefix toDevice)
        {
            var rtuServer = new RTUServer();
            // J1939 rules, SMS recipients and the cell push window are not tested in this method,
            // so they never block a move from an R70ER.
            switch (toDevice)
            {
                // IXNORIA100 and IXNORIA150 targets: range tests on registers, copy and math rules and RTU
                // maps, plus poll and quiet time tests.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        // Registers are tested against the stored bounds of the IXNORIA100 or
                        // IXNORIA150 target.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // A read map needs an in-range UpperLocalRegister and a valid Poll. Modbus
                        // TCP rules are not range-tested on this path.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || !ValidPollTimeRTU(read.Poll))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) || 
                                !ValidPollTimeRTU(write.MaxQuiet))
                                return false;
                        }

                        return true;
                    }

                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }

                // DXMR904M from an R70ER checks MQTT, slave defaults, HE, master mode, logs, maps,
                // registers, the push interval, the UDP console, sockets and DHCP. Profinet is not
                // tested here.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        // Slave Baud and Parity must match the defaults of the new RTUServer.
                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (LogFile log in externalCommsFile.DataAndEventLogs)
                            if (log.EnabledBool)
                                return false;

                        // Any read or write map rejects this target.
                        if (rtuMapFile.ReadMaps.Count > 0)
                            return false;

                        if (rtuMapFile.WriteMaps.Count > 0)
                            return false;

                        // In-use registers must be in range, with CloudSettings None and
                        // LCDPermsEnum 0.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        // Any positive push interval rejects.
                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x from an R70ER checks only MQTT, the slave defaults, HE and master mode.
                // The push type and logs do not block the move.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud || configurationManager.ModbusSlave.Parity != rtuServer.Parity || externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        return true;
                    }

                // DXMR90X1E from an R70ER checks only the slave defaults, HE and master mode.
                case IXNORIAPrefix.DXMR90X1E:
                    {

                        if (configurationManager.ModbusSlave.Baud != rtuServer.Baud ||
                            configurationManager.ModbusSlave.Parity != rtuServer.Parity ||
                            externalCommsFile.MainServerParams.HE > 0)
                        {
                            return false;
                        }

                        if (externalCommsFile.MainServerParams.HE > 0)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        return true;
                    }

                // DXMR1108K and every target without a case, IXNORIA100A1 and DXMR904K among them,
                // are rejected.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a DXMR904K. DXMR1108K is the only target with a case;
        /// every other target falls to the default and is rejected. The move to a DXMR1108K is
        /// allowed only when the configuration holds no read or write maps.
        /// </summary>
        private static bool CompatibleFromDXMR904K(RegisterFile registerFile,
                                                 ActionRuleFile actionRuleFile,
                                                 RTUMapFile rtuMapFile,
                                                 ConfigurationManager configurationManager,
                                                 ScheduleFile scheduleFile,
                                                 ExternalCommsFile externalCommsFile,
                                                 IXNORIAPrefix toDevice)
        {
            switch (toDevice)
            {
                case IXNORIAPrefix.DXMR1108K:
                    {
                        // A single read map or write map is enough to reject; their ports and
                        // registers are not examined.
                        if (rtuMapFile.ReadMaps.Count > 0 || rtuMapFile.WriteMaps.Count > 0)
                            return false;
                        return true;
                    }
                
                default:
                    return false;
            }
        }


        /// <summary>
        /// Rules for configurations made on a DXMR904M. The older single-port IXNORIA models accept
        /// the file only when every map uses the port of the first AllUARTBuses entry, and the
        /// smallest ones also need registers and timings in range. IXNORIA1200X2, DXMR904K and
        /// DXMR1108K are accepted without tests. DXMR90x, DXMR90X1E and Unknown fall to the default
        /// and are rejected.
        /// </summary>
        private static bool CompatibleFromDXMR904M(RegisterFile registerFile,
                                                   ActionRuleFile actionRuleFile,
                                                   RTUMapFile rtuMapFile,
                                                   ConfigurationManager configurationManager,
                                                   ScheduleFile scheduleFile,
                                                   ExternalCommsFile externalCommsFile,
                                                   IXNORIAPrefix toDevice)
        {
            // J1939 rules, SMS recipients, MQTT and the slave settings are not tested in this
            // method.
            switch (toDevice)
            {
                // IXNORIA100, IXNORIA100A1 and IXNORIA150 targets: registers and rules in range, map timings
                // valid, and every map on the first UART port.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA100A1:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // A read map rejects on an out-of-range UpperLocalRegister, an invalid
                        // Poll or a port that differs from the first UART bus. Example: a map on
                        // port 2 with the first bus on port 1 rejects.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || 
                                !ValidPollTimeRTU(read.Poll) ||
                                read.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) ||
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet) ||
                                write.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        return true;
                    }
                // Five targets test only map ports: every map must use the port of the first
                // AllUARTBuses entry, and register IDs and timings are not examined.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                    {
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (read.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (write.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        return true;
                    }
                // IXNORIA1200X2 is accepted without any test.
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }
                // R70ER from a DXMR904M checks master mode, map ports, the schedule, HTTPLog.Full,
                // logs and the astro clock. The push type, HE, UTC-zero registers, Profinet,
                // display entries and the SMS setting are not tested on this path.
                case IXNORIAPrefix.R70ER:
                    {
                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        return true;
                    }

                // DXMR904K and DXMR1108K are accepted without any test.
                case IXNORIAPrefix.DXMR904K:
                case IXNORIAPrefix.DXMR1108K:
                    {
                        return true;
                    }
                // Any target without a case here is rejected, DXMR90x, DXMR90X1E and Unknown among
                // them.
                default:
                    return false;
            }


        }

        /// <summary>
        /// Rules for configurations made on a DXMR90X1E. IXNORIA1200X2 and DXMR90x are the least
        /// restricted targets. DXMR1108K falls through to the default and is never accepted.
        /// </summary>
        private static bool CompatibleFromDXMR90X1E(RegisterFile registerFile,
                                            ActionRuleFile actionRuleFile,
                                            RTUMapFile rtuMapFile,
                                            ConfigurationManager configurationManager,
                                            ScheduleFile scheduleFile,
                                            ExternalCommsFile externalCommsFile,
                                            IXNORIAPrefix toDevice)
        {
            // J1939 rules, SMS recipients and the slave settings are not tested for most targets
            // in this method; DXMR904M relies on MQTT, ports, registers and network flags instead.
            switch (toDevice)
            {
                // IXNORIA100 and IXNORIA150 targets: registers and rules in range, map timings valid, and
                // every map on the first UART port.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        // Registers are tested against the stored bounds of the IXNORIA100 or
                        // IXNORIA150 target.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // A read map rejects on an out-of-range UpperLocalRegister, an invalid
                        // Poll or a port other than that of the first UART bus.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || 
                                !ValidPollTimeRTU(read.Poll) ||
                                read.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) ||
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet) ||
                                write.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        return true;
                    }
                // Five targets test only map ports, against the first AllUARTBuses entry.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                    {
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (read.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (write.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        return true;
                    }
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }
                // R70ER from a DXMR90X1E checks the Ethernet push, master mode, map ports,
                // UTC-zero registers, the schedule, Profinet, HTTPLog.Full, logs and the astro
                // clock. HE, display entries and the SMS setting are not tested.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero || localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;                        

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        return true;
                    }

                // DXMR904M from a DXMR90X1E checks MQTT, then the map ports against UARTBuses,
                // registers, the push interval, the UDP console, Profinet, sockets and DHCP. The
                // slave settings, master mode and logs are not tested.
                case IXNORIAPrefix.DXMR904M:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        // Builds the allowed port list from UARTBuses. Example: buses on ports 1
                        // and 3 accept maps on 1 or 3 and reject a map on 0.
                        var uartPorts = new List<ushort>();
                        configurationManager.UARTBuses.ForEach(uartBus => uartPorts.Add(uartBus.Port));

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!uartPorts.Contains(read.Port))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!uartPorts.Contains(write.Port))
                                return false;
                        }

                        // In-use registers must be in range, with CloudSettings None and
                        // LCDPermsEnum 0.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                // DXMR90x from a DXMR90X1E is blocked only by MQTT settings; every other setting
                // passes.
                case IXNORIAPrefix.DXMR90x:
                    {
                        if (externalCommsFile.MainMQTT.Mqtt.Enabled > 0 ||
                                                    externalCommsFile.MainMQTT.Pubs.Count > 0 ||
                                                    externalCommsFile.MainMQTT.IncludeApiPub ||
                                                    externalCommsFile.MainMQTT.Subs.Count > 0)
                        {
                            return false;
                        }

                        return true;
                    }

                case IXNORIAPrefix.DXMR90X1E:                
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rules for configurations made on a DXMR90x. IXNORIA1200X2 and DXMR90X1E targets are accepted
        /// without inspection.
        /// </summary>
        private static bool CompatibleFromDXMR90x(RegisterFile registerFile,
                                    ActionRuleFile actionRuleFile,
                                    RTUMapFile rtuMapFile,
                                    ConfigurationManager configurationManager,
                                    ScheduleFile scheduleFile,
                                    ExternalCommsFile externalCommsFile,
                                    IXNORIAPrefix toDevice)
        {
            // J1939 rules, SMS recipients, MQTT and the slave settings are not tested in this
            // method.
            switch (toDevice)
            {
                // IXNORIA100 and IXNORIA150 targets: registers and rules in range, map timings valid, and
                // every map on the first UART port.
                case IXNORIAPrefix.IXNORIA100:
                case IXNORIAPrefix.IXNORIA150:
                    {
                        // Registers are tested against the stored bounds of the IXNORIA100 or
                        // IXNORIA150 target.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID))
                                return false;
                        }

                        foreach (var copyRule in actionRuleFile.CopyRules)
                        {
                            if (!ValidRegID(copyRule.LastReg))
                                return false;
                        }

                        foreach (var mathRule in actionRuleFile.MathLogicRules)
                        {
                            if (!ValidRegID(mathRule.SecondRegister) ||
                                !ValidRegID(mathRule.ResultRegister))
                            {
                                return false;
                            }
                        }

                        // A read map rejects on an out-of-range UpperLocalRegister, an invalid
                        // Poll or a port other than that of the first UART bus. Example: with the
                        // first bus on port 0, a map on port 4 rejects.
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!ValidRegID(read.UpperLocalRegister) || 
                                !ValidPollTimeRTU(read.Poll) ||
                                read.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!ValidRegID(write.UpperLocalRegister) || 
                                !ValidPollTimeRTU(write.Poll) || 
                                !ValidPollTimeRTU(write.MinQuiet) ||
                                !ValidPollTimeRTU(write.MaxQuiet) ||
                                write.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        return true;
                    }
                // Five targets test only map ports, against the first AllUARTBuses entry.
                case IXNORIAPrefix.IXNORIA1500:
                case IXNORIAPrefix.IXNORIA1000:
                case IXNORIAPrefix.IXNORIA700:
                case IXNORIAPrefix.IXNORIA1200:
                case IXNORIAPrefix.IXNORIA1200B2:
                    {
                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (read.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (write.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;
                        }

                        return true;
                    }
                case IXNORIAPrefix.IXNORIA1200X2:
                    {
                        return true;
                    }
                // R70ER from a DXMR90x checks the Ethernet push, master mode, map ports, UTC-zero
                // registers, the schedule, Profinet, HTTPLog.Full, logs and the astro clock. HE,
                // display entries and the SMS setting are not tested.
                case IXNORIAPrefix.R70ER:
                    {
                        if (externalCommsFile.MainHTTPPush.EnabledPT != HTTPPush.PushType.Ethernet)
                            return false;

                        if (configurationManager.MasterMode.Selected43 != MasterMode.Buffer43None)
                            return false;

                        foreach (var rtuRead in rtuMapFile.ReadMaps)
                            if (rtuRead.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var rtuWrite in rtuMapFile.WriteMaps)
                            if (rtuWrite.Port != configurationManager.AllUARTBuses[0].Port)
                                return false;

                        foreach (var localReg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                            if (localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero || localReg.CloudSettings == LocalRegister.CyclicPushAndPerms.PushAtUTCZero_Write)
                                return false;

                        if (scheduleFile.WeeklyEvents.Count > 0)
                            return false;

                        if (scheduleFile.OneTimeEvents.Count > 0)
                            return false;

                        if (scheduleFile.Holidays.Count > 0)
                            return false;

                        if (scheduleFile.SchedulerControl.DynamicSchedulerEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (externalCommsFile.HTTPLog.Full != 1)
                            return false;

                        if (externalCommsFile.DataAndEventLogs.Any(log => log.EnabledBool))
                            return false;

                        if (configurationManager.AstroClock.ZoneEnum != 0 || configurationManager.AstroClock.DSTBool)
                            return false;

                        return true;
                    }

                // DXMR904M from a DXMR90x has no MQTT test. It checks map ports against UARTBuses,
                // then registers, the push interval, the UDP console, Profinet, sockets and DHCP.
                case IXNORIAPrefix.DXMR904M:
                    {
                        // Any map whose port is not among the UARTBuses ports rejects, and a file
                        // without maps passes this step.
                        var uartPorts = new List<ushort>();
                        configurationManager.UARTBuses.ForEach(uartBus => uartPorts.Add(uartBus.Port));

                        foreach (var read in rtuMapFile.ReadMaps)
                        {
                            if (!uartPorts.Contains(read.Port))
                                return false;
                        }

                        foreach (var write in rtuMapFile.WriteMaps)
                        {
                            if (!uartPorts.Contains(write.Port))
                                return false;
                        }

                        // In-use registers must be in range, with CloudSettings None and
                        // LCDPermsEnum 0.
                        foreach (var reg in registerFile.LocalRegisters.Values.Where(x => x.InUse))
                        {
                            if (!ValidRegID(reg.ID) ||  //Not a supported register on this device
                                reg.CloudSettings != LocalRegister.CyclicPushAndPerms.None ||
                                reg.LCDPermsEnum != 0)
                            {
                                return false;
                            }
                        }

                        if (HTTPPush.IntervalTimeSpan.Ticks > new TimeSpan(0, 0, 0).Ticks)
                            return false;

                        if (externalCommsFile.MainUDPConsole.UDPConsoleEnabled)
                            return false;

                        if (externalCommsFile.MainProfinet.Enabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPServerEnabled)
                            return false;

                        if (configurationManager.ScriptFile.TCPClientEnabled)
                            return false;

                        if (configurationManager.ScriptFile.UDPEnabled)
                            return false;

                        //protocol
                        if (externalCommsFile.MainServerParams.DHCP != 1)
                            return false;

                        return true;
                    }
                case IXNORIAPrefix.DXMR90X1E:
                    {
                        return true;
                    }
                // DXMR1108K and any target without a case, DXMR904K and Unknown among them, are
                // rejected from a DXMR90x.
                case IXNORIAPrefix.DXMR1108K:
                default:
                    return false;
            }
        }
        #endregion
    }
}
