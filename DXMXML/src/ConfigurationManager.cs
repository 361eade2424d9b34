using FirmwareNotification;
using System.Collections.Generic;
using System.Linq;

namespace DXMXML
{
    /// <summary>
    /// Device settings of a configuration: serial and IO-Link buses, master mode, the Modbus slave,
    /// the script sockets and the astro clock. The buses follow the device model it is built for.
    /// </summary>
    public class ConfigurationManager
    {
        private readonly IXNORIAPrefix deviceType;

        /// <summary>
        /// One UART bus per serial port any model has (CompatibilityCheck.RTUBusPortsByDevice), in
        /// port order, so AllUARTBuses[0] is port 0 whatever the model; UARTBuses keeps the model's. IO-Link
        /// buses are numbered from port 1 up to the model's IO-Link bus count.
        /// </summary>
        public ConfigurationManager(IXNORIAPrefix deviceType)
        {
            this.deviceType = deviceType;
            var ports = CompatibilityCheck.RTUBusPortsByDevice.Values.SelectMany(p => p.Keys).Distinct().OrderBy(p => p);
            AllUARTBuses = ports.Select(port => new UARTBus { Port = port }).ToList();
            IOLinkBuses = Enumerable.Range(1, CompatibilityCheck.IOLinkBusCount(deviceType)).Select(port => new IOLinkBus { Port = (ushort)port }).ToList();
        }

        public IList<UARTBus> AllUARTBuses { get; }

        /// <summary>
        /// The buses of AllUARTBuses on a serial port the model has.
        /// </summary>
        public List<UARTBus> UARTBuses => AllUARTBuses.Where(b => CompatibilityCheck.SupportsRTUPort(deviceType, b.Port)).ToList();

        public List<IOLinkBus> IOLinkBuses { get; }
        public MasterMode MasterMode { get; } = new MasterMode();
        public RTUServer ModbusSlave { get; } = new RTUServer();
        public ScriptFile ScriptFile { get; } = new ScriptFile();
        public AstroClock AstroClock { get; } = new AstroClock();
    }

    public class UARTBus
    {
        public ushort Port { get; set; }
        /// <summary>
        /// Line silence of the bus in seconds, the shortest non-zero poll or quiet time a map on it
        /// may use.
        /// </summary>
        public double RateDouble { get; set; }
    }

    public class IOLinkBus
    {
        public ushort Port { get; set; }
        public ushort VendorID { get; set; }
    }

    public class MasterMode
    {
        public const byte Buffer43None = 0;
        public byte Selected43 { get; set; } = Buffer43None;
    }

    /// <summary>
    /// Modbus slave (RTU server) serial settings.
    /// </summary>
    public class RTUServer
    {
        public uint Baud { get; set; } = 19200;
        public byte Parity { get; set; }
    }

    public class ScriptFile
    {
        public bool TCPServerEnabled { get; set; }
        public bool TCPClientEnabled { get; set; }
        public bool UDPEnabled { get; set; }
    }

    public class AstroClock
    {
        public int ZoneEnum { get; set; }
        public bool DSTBool { get; set; }
    }
}
