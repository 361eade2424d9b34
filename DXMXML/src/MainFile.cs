using FirmwareNotification;
using System;
using System.Linq;

namespace DXMXML
{
    /// <summary>
    /// A configuration's files for one device model. Building it points every shared (static)
    /// register file reference and the register presenters' delegates at its RegisterFile, so the
    /// last MainFile built is the one the rules, maps and events validate against.
    /// </summary>
    public class MainFile
    {
        /// <summary>
        /// Longest name, in characters, a rule keeps.
        /// </summary>
        public const int MAX_NAME_LENGTH = 255;

        /// <summary>
        /// The rule, map and event limits are the caller's; where none is given, none is imposed.
        /// updateAction receives the files' reports.
        /// </summary>
        public MainFile(IXNORIAPrefix deviceType, ActionRuleConfig actionRuleConfig = null, RTUMapConfig rtuMapConfig = null, int numWeekly = int.MaxValue, int numOnetime = int.MaxValue, IProgress<string> updateAction = null)
        {
            RegisterFile = new RegisterFile();
            RegisterFile.ChangeRegisterFile(deviceType, false);
            LocalRegisterPresenter.NonVolatileDelegate = RegisterFile.IsNonVolatile;
            LocalRegisterPresenter.SupportsValueTypeOptionsDelegate = RegisterFile.SupportsValueTypeOptions;
            ConfigurationManager = new ConfigurationManager(deviceType);
            ExternalCommsFile = new ExternalCommsFile();
            ActionRuleFile = new ActionRuleFile(actionRuleConfig ?? new ActionRuleConfig { MaxConstant = int.MaxValue, MaxThreshold = int.MaxValue, MaxPropagate = int.MaxValue, MaxMathLogic = int.MaxValue, MaxTrendRules = int.MaxValue, MaxTrackers = int.MaxValue, MaxControlRules = int.MaxValue, MaxDecoderRules = int.MaxValue }, updateAction) { RegFile = RegisterFile };
            RTUMapFile = new RTUMapFile(rtuMapConfig ?? new RTUMapConfig { MaxReadCount = int.MaxValue, MaxWritecount = int.MaxValue, MaxJ1939ReadCount = int.MaxValue, MaxJ1939WriteCount = int.MaxValue, GetMaxModbusRTUReadCount = () => int.MaxValue, GetMaxModbusRTUWriteCount = () => int.MaxValue }, updateAction) { RegFile = RegisterFile };
            RTUBase.UARTPortOptions = ConfigurationManager.UARTBuses.Select(b => b.Port).ToList();
            ScheduleFile = new ScheduleFile(numWeekly, numOnetime, updateAction);
            EventBase.RegFile = RegisterFile;
        }

        public RegisterFile RegisterFile { get; }
        public ActionRuleFile ActionRuleFile { get; }
        public RTUMapFile RTUMapFile { get; }
        public ScheduleFile ScheduleFile { get; }
        public ConfigurationManager ConfigurationManager { get; }
        public ExternalCommsFile ExternalCommsFile { get; }
    }
}
