using FirmwareNotification;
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
        /// No rule or map limit is known per model here, so none is imposed.
        /// </summary>
        public MainFile(IXNORIAPrefix deviceType)
        {
            RegisterFile = new RegisterFile();
            RegisterFile.ChangeRegisterFile(deviceType, false);
            LocalRegisterPresenter.NonVolatileDelegate = RegisterFile.IsNonVolatile;
            LocalRegisterPresenter.SupportsValueTypeOptionsDelegate = RegisterFile.SupportsValueTypeOptions;
            ConfigurationManager = new ConfigurationManager(deviceType);
            ExternalCommsFile = new ExternalCommsFile();
            ActionRuleFile = new ActionRuleFile(new ActionRuleConfig { MaxConstant = int.MaxValue, MaxThreshold = int.MaxValue, MaxPropagate = int.MaxValue, MaxMathLogic = int.MaxValue, MaxTrendRules = int.MaxValue, MaxTrackers = int.MaxValue, MaxControlRules = int.MaxValue, MaxDecoderRules = int.MaxValue }) { RegFile = RegisterFile };
            RTUMapFile = new RTUMapFile(new RTUMapConfig { MaxReadCount = int.MaxValue, MaxWritecount = int.MaxValue, MaxJ1939ReadCount = int.MaxValue, MaxJ1939WriteCount = int.MaxValue, GetMaxModbusRTUReadCount = () => int.MaxValue, GetMaxModbusRTUWriteCount = () => int.MaxValue }) { RegFile = RegisterFile };
            RTUBase.UARTPortOptions = ConfigurationManager.UARTBuses.Select(b => b.Port).ToList();
            ScheduleFile = new ScheduleFile(int.MaxValue, int.MaxValue);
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
