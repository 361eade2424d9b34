using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.IO.Ports;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Comms;

namespace IXNORIAComms
{
    /// <summary>
    /// Holds the command port state for whichever connection type is selected, plus separate UDP
    /// console state. Instances are disposable, and Dispose releases the UDP, serial and TCP
    /// resources in that order, each in its own guarded block.
    /// </summary>
    public class Comms : IDisposable, IBaseComms, ISerialMedia, ITCPMedia, IDXMSerialListener, IDXMUDPListener
    {
        #region Class constants
        /// <summary>
        /// Becomes CommandTimeout when Connection is set to VirtualPrivateNetwork;
        /// AcquireVPNConnection then copies it onto the client and stream read and write timeouts.
        /// </summary>
        const int VPN_TIMEOUT = 45000;      // Four times seen VPN timeout of 30 seconds, only one of those was a true problem.
        /// <summary>
        /// Becomes CommandTimeout for EthernetRemote and PPPRemote; SetupTCPConnection copies it
        /// onto the TCP client and its network stream.
        /// </summary>
        const int TCP_TIMEOUT = 90000;      // Equal to VPN_INACTIVITY_TIMEOUT so we should never hit this one.
        /// <summary>
        /// Also the constructor's default CommandTimeout and PassThroughTimeout, the QFULL wait in
        /// TXRX, the base step of the exponential back-off, and the base that AdjustTimeOut adds.
        /// </summary>
        const int SERIAL_TIMEOUT = 5000;    // Less than IXNORIA timeout on SendDataAndExpect of 5.2s
        /// <summary>
        /// ReAcquireSerialPortAfterReboot sleeps 15 ms per pass for up to this many passes, so a
        /// port that never comes back is waited for about 2000 × 15 ms = 30 s plus the time spent
        /// listing ports.
        /// </summary>
        const int NUMBER_OF_RETRIES_FORSERIALPORT = 2000;    // Should allow for a long reboot if necessary
        /// <summary>
        /// VPNComms drops and reopens the VPN socket when _VPNTimer shows at least this many
        /// milliseconds.
        /// </summary>
        const int VPN_INACTIVITY_TIMEOUT = 90000;
        /// <summary>
        /// VPNTX waits this long on StopToken after every write, so each VPN message costs at least
        /// 20 s unless cancellation is requested.
        /// </summary>
        const int VPN_SLEEP_AFTER_TX = 20000;   //  Sleep for 20 seconds after sending a command and before trying to read response from device.
        /// <summary>
        /// Assigned to PassThroughTimeout by the CommandConnection setter, and also used by
        /// TCPComms as a 500 ms pause before reconnecting after a reboot.
        /// </summary>
        const int MAX_PASSTHRU_CHARS_PER_MESSAGE = 500; // Unclear why 500 chars per message is a hard limit for the FW
        const int SLEEP_AFTER_REBOOT = 1500;
        /// <summary>
        /// Slave ID of the baseboard.
        /// </summary>
        const int IXNORIABaseboardSLID = 200;
        /// <summary>
        /// A second slave ID that, like the baseboard ID, sends DX80 Modbus messages through the
        /// register read/write conversion instead of the generic pass-through wrapper.
        /// </summary>
        const int DXMLCDSLID = 201;
        #endregion
        #region Class variables
        /// <summary>
        /// The one backing field behind both CommandCommPort and SerialListenerPort, so the command
        /// port name and the listener port name are always the same value.
        /// </summary>
        private string serialPortName;

        /// <summary>
        /// Task returned by UDP_Console_RX; UnsubscribeFromUDPListener awaits it before closing the
        /// UDP client.
        /// </summary>
        private Task _UDPListenerRXTask;
        /// <summary>
        /// Created by AcquireUDPListener after a successful subscribe. Cancelling it ends the UDP
        /// receive loop and makes UDPResubscribe skip its send.
        /// </summary>
        private CancellationTokenSource _UDPTokenSource;
        /// <summary>
        /// Created stopped in the constructor; AcquireUDPListener starts it at one-second intervals
        /// and UnsubscribeFromUDPListener stops it. The timer object is also the lock shared by
        /// those two paths.
        /// </summary>
        private System.Threading.Timer _UDPTimer;
        /// <summary>
        /// SubscribeToUDPConsole message built once in the constructor and resent by
        /// AcquireUDPListener and by every UDPResubscribe tick.
        /// </summary>
        private Protocols.IXNORIAMessage _UDPSubscribe;
        /// <summary>
        /// AllocateUDPListener connects it to one remote endpoint, which Send uses as its
        /// destination.
        /// </summary>
        private UdpClient _UDPListener;    //  UDPListener object used by the console listener thread to listen for broadcast messages
        #endregion

        #region Communication Properties

        /// <summary>
        /// Backing field for PersistentComms. It only becomes true once the setter has confirmed an
        /// open serial port or a connected TCP client.
        /// </summary>
        private bool _Persistent = false;
        //****  USER PROPERTIES   ****//

        /// <summary>
        /// Status of the connection, persistent or ephemeral.  Also indicates physical layer
        /// </summary>
        public ConnectionType _CMDisConnected { get; private set; }

        /// <summary>
        /// IP address property for UDP properties.  Alias for TCP CommandIPAddress
        /// </summary>
        public System.Net.IPAddress Address
        {
            get
            {
                return CommandIPAddress;
            }
            set
            {
                // Writes the same private address that SetupTCPConnection and AcquireVPNConnection
                // connect to, so a change takes effect at the next connect, not on a socket
                // already open.
                CommandIPAddress = value;
            }
        }

        /// <summary>
        /// The TCP port for D2D communication
        /// </summary>
        public ushort Port
        {
            get
            {
                return CommandTCPPort;
            }
            set
            {
                // Goes through the CommandTCPPort setter, so assigning 0 stores DefaultTCPPort
                // instead.
                CommandTCPPort = value;
            }
        }
        /// <summary>
        /// The sleep time to observe consecutive VPN communcations
        /// </summary>
        public int VPNSleepTime { get; set; }

        /// <summary>
        /// Gets or sets a value whether to sleep after a VPN command.
        /// </summary>
        public bool UseVPNSleep { get; set; }

        /// <summary>
        /// Serial Port property
        /// </summary>
        public string SerialPort
        {
            get
            {
                return CommandCommPort;
            }
            set
            {
                // CommandCommPort and SerialListenerPort share one field, so this also changes the
                // listener port name.
                CommandCommPort = value;
            }
        }
        /// <summary>
        /// Baud rate property, only supports those rates supported in the IXNORIA base firmware
        /// </summary>
        public uint BaudRate
        {
            get
            {
                return _CMDbaudRate;
            }
            set
            {
                // Writes the field directly without passing through the CommandBaudRate switch;
                // SetupSerialPort reads the value the next time it opens a closed port.
                _CMDbaudRate = value;
            }
        }




        /// <summary>
        /// Parity property
        /// </summary>
        /// <remarks> Non functional, IXNORIA can only use Parity.NONE</remarks>
        public ParityWrapper Parity
        {
            get
            {
                // Always reports None; the serial port itself is configured from CommandParity,
                // which the constructor sets to None.
                return ParityWrapper.None;
            }
            set
            {
                value = ParityWrapper.None;
            }
        }
        /// <summary>
        /// Timeout property
        /// </summary>
        public int Timeout
        {
            get
            {
                return CommandTimeout;
            }
            set
            {
                // TXRX raises this to 25000 during a WLConfig.xml upload message and restores the
                // saved value after that message.
                CommandTimeout = value;
            }
        }
        /// <summary>
        /// Retries property
        /// </summary>
        public int Retries
        {
            get
            {
                return CommandRetries;
            }
            set
            {
                // Goes through CommandRetries, so zero or negative values are stored as 1.
                CommandRetries = value;
            }
        }
        /// <summary>
        /// Connection Type property, serial, TCP or VPN
        /// </summary>
        public ConnectionType Connection
        {
            get
            {
                return CommandConnection;
            }
            set
            {
                // Runs the CommandConnection setter, which also drops any VPN socket and resets
                // the timeouts, retries and pass-through settings for the new media.
                CommandConnection = value;
            }
        }

        /// <summary>
        /// Private storage for the silence in milliseconds between passthrus
        /// </summary>
        private int lineSilence = 0;

        /// <summary>
        /// Gets or sets LineSilence, the silence between passthrus
        /// </summary>
        /// <value>
        /// The line silence.
        /// </value>
        public int LineSilence { get { return lineSilence; } set { if (value < 10) { value = 10; } lineSilence = value; } }

        /// <summary>
        /// Gets or sets the timeout behavior
        /// </summary>
        /// <value>
        /// The timeout policy.
        /// </value>
        public TimeoutPolicy TimeoutPolicy { get; set; }

        /// <summary>
        /// Command port TCP port property
        /// </summary>
        /// <remarks>Leave default, this is the TCP port for D2D communications on the IXNORIA</remarks>
        public static ushort DefaultTCPPort
        {
            get
            {
                return 8844;
            }
        }
        /// <summary>
        /// TCP Port 
        /// </summary>
        /// <remarks>Leave default, this is the TCP port for D2D communications on the IXNORIA</remarks>
        private ushort commandTCPPort;

        /// <summary>
        /// Gets or sets CommandTCPPort
        /// </summary>
        private ushort CommandTCPPort
        {
            get { return commandTCPPort; }
            // Zero is treated as unset and falls back to DefaultTCPPort, so the stored port is
            // never 0.
            set { if (value == 0)  commandTCPPort = DefaultTCPPort; else commandTCPPort = value; }
        }

        /// <summary>
        /// only used up the class to handle cancellation for D2DUploader.  Set this to prevent cancellation by token.
        /// </summary>
        public bool IgnoreCancellation { get; set; }

        /// <summary>
        /// Cancelation token for listener thread
        /// Communications aren't cancelable, more handy to be able to helt other listeners
        /// </summary>
        private CancellationToken SerialListenerToken
        {
            // Copied from SerialListenerTokenSource in AllocateSerialListener; RX_Listener checks
            // it on every 25 ms tick.
            get;
            set;
        }
        /// <summary>
        /// STOP button token
        /// Wrests control from Communication function to let a thread know that they want to stop
        /// </summary>
        private CancellationToken StopToken
        {
            // Replaced on each SynchronousTXRX call. TXRX, SerialRX, VPNTX and SleepIfNecessary
            // wait on its WaitHandle, so a cancel cuts those waits short.
            get;
            set;
        }
        /// <summary>
        /// cancellation token for the console UDP 
        /// </summary>
        private CancellationToken UDPListenerToken
        {
            get;
            set;
        }

        /// <summary>
        /// CommandIP address of the IXNORIA
        /// </summary>
        private System.Net.IPAddress CommandIPAddress { get; set; }

        /// <summary>
        /// Gets or sets UDP IP Address 
        /// </summary>
        public System.Net.IPAddress UDPListenerIPAddress { get; set; }

        #endregion end Communication Properties

        /// <summary>
        /// Gets or sets a value whether to use echo cancellation.
        /// </summary>
        public bool UseEchoCancellation { get; set; }

        #region concrete private Properties
        /// <summary>
        /// Stored in _CMDisConnected rather than in a field of its own. The setter is the one place
        /// that maps a connection type to its default timeout, retry count and pass-through
        /// settings.
        /// </summary>
        private ConnectionType CommandConnection
        {
            get
            {
                return _CMDisConnected;
            }
            set
            {
                // Releases the socket only while the current type is VPN, and does so before the
                // type changes, so switching away from VPN does not leave its socket open.
                FreeVPNConnection();
                // The pass-through timeout, retries and silence are reset on every assignment,
                // including assigning the same type again, which AdjustTimeOut uses to restore the
                // defaults.
                PassThroughTimeout = MAX_PASSTHRU_CHARS_PER_MESSAGE;
                PassThroughRetries = 10;
                PassThroughSilence = 50;

                // UseVPNSleep follows the new type each time, so any value set by hand is
                // overwritten whenever the connection is assigned.
                UseVPNSleep = value == ConnectionType.VirtualPrivateNetwork;
                switch (value)
                {

                    case ConnectionType.VirtualPrivateNetwork:
                        {
                            _CMDisConnected = value;
                            this.CommandTimeout = VPN_TIMEOUT;
                            this.CommandRetries = 3;
                            if (CommandIPAddress.ToString() != "0.0.0.0")
                            {
                                AcquireVPNConnection(3);
                            }
                        }
                        break;
                    case ConnectionType.EthernetRemote:
                    case ConnectionType.PPPRemote:
                        {
                            _CMDisConnected = value;
                            this.CommandTimeout = TCP_TIMEOUT;
                            this.CommandRetries = 3;
                            break;
                        }
                    case ConnectionType.RS232:
                    case ConnectionType.RS485:
                        {
                            _CMDisConnected = value;
                            this.CommandTimeout = SERIAL_TIMEOUT;
                            this.CommandRetries = 3;
                            break;
                        }
                    case ConnectionType.None:
                    default:
                        // Any unlisted value is stored as None and leaves the timeout and retries
                        // as they were; SynchronousTXRX then throws instead of sending.
                        _CMDisConnected = ConnectionType.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether communication ports are persistent or ephemeral.
        /// </summary>
        public bool PersistentComms
        {
            get
            {
                return _Persistent;
            }

            set
            {
                // Acts only when the value changes. Turning it on opens the command port for the
                // current media and leaves the flag false if that fails; turning it off closes the
                // port.
                if (value != _Persistent)
                {
                    if (value == true)
                    {
                        switch (this.CommandConnection)
                        {
                            case ConnectionType.RS232:
                            case ConnectionType.RS485:
                                {
                                    /// Validate serial port config before attempting persistence
                                    if (!PassThruRunning)
                                    {
                                        // Skipped when the listener is running, because the
                                        // listener already holds an open _CMDPort that is then
                                        // reused. SetupSerialPort names and opens the new port, or
                                        // leaves _CMDPort null if opening throws.
                                        _CMDPort = new SerialPort();
                                        SetupSerialPort();   // control port
                                    }
                                    // Persistence is only recorded if the port really opened, so
                                    // callers have to read PersistentComms back to learn whether
                                    // the setting took effect.
                                    if (_CMDPort != null && _CMDPort.IsOpen)
                                    {
                                        _Persistent = value;
                                    }
                                }
                                break;
                            case ConnectionType.EthernetRemote:
                            case ConnectionType.PPPRemote:
                                {
                                    // SetupTCPConnection makes up to three attempts with 2.5 s
                                    // pauses; if none connects, the flag stays false and the
                                    // setter returns early.
                                    _CMDtcpClient = new TcpClient();
                                    SetupTCPConnection();
                                    if (_CMDnetworkStream == null || _CMDtcpClient == null || !_CMDtcpClient.Connected)
                                    {
                                        _Persistent = false;
                                        return;
                                    }
                                    _Persistent = value;
                                    break;
                                }
                            case ConnectionType.VirtualPrivateNetwork:
                                {
                                    // Reads the caller's stack frame and only proceeds when the
                                    // immediate caller is a method named set_Connection; from any
                                    // other caller the VPN branch leaves the flag and socket
                                    // unchanged.
                                    StackFrame frame = new StackTrace().GetFrame(1);
                                    if (frame != null && frame.GetMethod().Name == "set_Connection")
                                    {
                                        _CMDtcpClient = new TcpClient();
                                        SetupTCPConnection();
                                        if (_CMDnetworkStream == null || _CMDtcpClient == null || !_CMDtcpClient.Connected)
                                        {
                                            _Persistent = false;
                                            return;
                                        }
                                        _Persistent = value;
                                        break;
                                    }
                                }
                                break;
                            default:
                                // Serial, Ethernet, PPP and VPN are handled; any other type,
                                // including None, throws when persistence is turned on.
                                throw new NotImplementedException(string.Format("Connection media {0} unsupported", this.CommandConnection.ToString()));

                        }
                    }
                    else
                    {
                        switch (this.CommandConnection)
                        {
                            case ConnectionType.RS232:
                            case ConnectionType.RS485:
                                {
                                    // DeAllocateSerialPort without its flag closes and disposes
                                    // _CMDPort only when no listener is running; with a listener
                                    // running, the port stays with the listener.
                                    DeAllocateSerialPort();
                                    _Persistent = value;
                                    break;
                                }
                            case ConnectionType.EthernetRemote:
                            case ConnectionType.PPPRemote:
                                {
                                    // The stream is closed before the client. If no stream was
                                    // ever obtained, the client is left as it is and only the flag
                                    // changes.
                                    if (_CMDnetworkStream != null)
                                    {
                                        _CMDnetworkStream.Close();
                                        if (_CMDtcpClient != null && _CMDtcpClient.Connected)
                                        {
                                            _CMDtcpClient.Close();
                                        }
                                        CommsBuffer.Add("Releasing TCP port");
                                    }
                                    _Persistent = value;
                                    break;
                                }
                            case ConnectionType.VirtualPrivateNetwork:
                                {
                                    // Same caller check as when enabling: only a set_Connection
                                    // caller releases the VPN socket and clears the flag here.
                                    StackFrame frame = new StackTrace().GetFrame(1);
                                    if (frame != null && frame.GetMethod().Name == "set_Connection")
                                    {
                                        if (_CMDnetworkStream != null)
                                        {
                                            _CMDnetworkStream.Close();
                                            if (_CMDtcpClient != null && _CMDtcpClient.Connected)
                                            {
                                                _CMDtcpClient.Close();
                                            }
                                            CommsBuffer.Add("Releasing TCP port");
                                        }
                                        _Persistent = value;
                                        break;
                                    }
                                }
                                break;

                            default:
                                throw new NotImplementedException(string.Format("Connection media {0} unsupported", this.CommandConnection.ToString()));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Serial port for listener - distinct from command port for uploaders that use closed sockets (VPN)
        /// </summary>
        public string SerialListenerPort
        {
            get
            {
                return serialPortName;
            }
            set
            {
                // Stored only when the connection is not serial; on RS232/RS485 the listener uses
                // the command port. It shares its backing field with CommandCommPort, so changing
                // one changes the other.
                if (this.Connection != ConnectionType.RS485 && this.Connection != ConnectionType.RS232)
                {
                    serialPortName = value;
                }
            }
        }


        /// <summary>
        /// Serial command port 
        /// </summary>
        private string CommandCommPort
        {
            get
            {
                return serialPortName;
            }
            set
            {
                serialPortName = value;
            }
        }

        /// <summary>
        /// Timeout if no reply received
        /// </summary>
        private int CommandTimeout { get; set; }
        /// <summary>
        /// IXNORIA does not support parity on comm ports
        /// </summary>
        private Parity CommandParity { get; set; }
        /// <summary>
        /// boud rate of the IXNORIA serial port
        /// </summary>
        private uint _CMDbaudRate = 115200;

        private uint CommandBaudRate
        {
            get
            {
                return _CMDbaudRate;
            }
            set
            {
                switch (value)
                {
                    case 1200:
                        _CMDbaudRate = value;
                        break;
                    case 2400:
                        _CMDbaudRate = value;
                        break;
                    case 9600:
                        _CMDbaudRate = value;
                        break;
                    case 19200:
                        _CMDbaudRate = value;
                        break;
                    case 38400:
                        _CMDbaudRate = value;
                        break;
                    case 115200:
                    default:
                        _CMDbaudRate = value;
                        break;
                }
            }
        }
        /// <summary>
        /// Number of ctrl link retries, not batch file retries
        /// </summary>
        private int _retries;
        /// <summary>
        /// Sets/Getscomand retries.
        /// </summary>
        private int CommandRetries
        {
            get { return _retries; }
            // Values of zero or below are stored as 1, so TXRX always makes at least one attempt
            // for messages that are not pass-through.
            set { if (value > 0) { _retries = value; } else { _retries = 1; } }
        }

        /// <summary>
        /// Gets or sets TCP command and response timeout as separate TX and RX timeouts are not supported
        /// </summary>
        /// <value>
        /// The pass through timeout.
        /// </value>
        public int PassThroughTimeout { get; set; }

        /// <summary>
        /// Gets or sets the pass through retries.
        /// </summary>
        /// <value>
        /// The pass through retries.
        /// </value>
        public int PassThroughRetries { get; set; }

        /// <summary>
        /// Gets or sets the pass through silence that is required between TX and next RX
        /// </summary>
        /// <value>
        /// The pass through silence.
        /// </value>
        public int PassThroughSilence { get; set; }

        #endregion

        #region UI or Command buffers
        /// <summary>
        /// Logging/console buffer for defunct by design command port application listener that indicates traffic recieved
        /// </summary>
        /// <remarks>Since command all IXNORIA comms through the same command port, there is never a listener up for the command port</remarks>
        public AsyncObservableCollection<string> CommsBuffer
        {

            // Created once in the constructor. Nearly every method logs status, TX and RX text
            // here, and this class only ever adds to it.
            get;
            private set;
        }

        /// <summary>
        /// listener console, collection useful for UI stuff
        /// </summary>
        /// <value>
        /// The serial listener buffer.
        /// </value>
        public AsyncObservableCollection<string> SerialPassThroughBuffer
        {
            // Gets the lines assembled by RX_Listener, the listener's status messages, and the
            // serial TX and RX text written while pass-through is running.
            get;
            set;
        }

        /// <summary>
        /// The UDP console
        /// </summary>
        /// <value>
        /// The UDP buffer.
        /// </value>
        public AsyncObservableCollection<string> UDPBuffer
        {
            // Collects UDP console entries from UDP_Console_RX, UDP send errors, and the TCP lines
            // and replies echoed by SendListenerTraffic.
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Gets the pass thru status.
        /// </summary>
        /// <value>
        /// The pass through status.
        /// </value>
        public bool PassThruRunning
        {
            // Set by AllocateSerialListener when a port object exists, and cleared by
            // CloseSerialListener, a cancelled reboot wait or a listener exception. Many serial
            // paths branch on it to decide whether the port belongs to the listener.
            get;
            private set;
        }

        /// <summary>
        /// A flag indicating that the comm port is in use
        /// </summary>
        /// <value>
        /// <c>true</c> if [command port in use]; otherwise, <c>false</c>.
        /// </value>
        private bool CommandPortInUse
        {
            // True for the whole of SynchronousTXRX; while it is set, AllocateSerialListener
            // starts no listener and DeAllocateSerialPort(true) leaves the port open.
            get;
            set;
        }

        /// <summary>
        /// A flag indicating that the serial port is open for arbitrary passthroughs.
        /// </summary>
        /// <value>
        /// <c>true</c> if [listener open for arbitrary comms]; otherwise, <c>false</c>.
        /// </value>
        public bool ListenerOpenForArbitraryComms
        {
            get
            {
                // True whenever no synchronous command list is in progress.
                return !CommandPortInUse;
            }
        }

        #region Constructors/Destructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Comms()
        {
            CommandIPAddress = new IPAddress(0);
            CommsBuffer = new AsyncObservableCollection<string>();
            SerialPassThroughBuffer = new AsyncObservableCollection<string>();
            UDPBuffer = new AsyncObservableCollection<string>();
            // Empties the shared port-name field, which also empties SerialListenerPort.
            CommandCommPort = String.Empty;
            _CMDbaudRate = 115200;
            CommandParity = System.IO.Ports.Parity.None;
            // Sets the backing field directly instead of going through the CommandConnection
            // setter, so construction releases no VPN socket and resets no pass-through settings.
            // PassThroughRetries therefore starts at 1 and PassThroughSilence at 0 until
            // Connection is first assigned.
            _CMDisConnected = ConnectionType.None;
            this.CommandTimeout = SERIAL_TIMEOUT;
            this.CommandRetries = 3;
            this.PassThroughTimeout = SERIAL_TIMEOUT;
            this.PassThroughRetries = 1;
            CommandTCPPort = DefaultTCPPort;
            // Default UDP console port. AllocateUDPListener uses it when it gets no positive
            // override, and UDP_Console_RX always uses it for its endpoint.
            _CMDudpPort = 8847;
            _VPNTimer = new Stopwatch();
            // Supplies the random multiplier for the ExponentialBackOff timeout policy in TXRX.
            _BackOff = new Random();
            UDPListenerIPAddress = new IPAddress(0);
            SerialListenerPort = String.Empty;
            // A default token that can never be cancelled; SynchronousTXRX replaces it on every
            // call.
            StopToken = new CancellationToken();
            IgnoreCancellation = false;
            CommandPortInUse = false;
            _UDPSubscribe = new Protocols.IXNORIAMessage()
            {
                TXCommandEnum = Protocols.IXNORIAMessage.APICommand.SubscribeToUDPConsole,
                ExpectsResponse = false
            };
            _UDPSubscribe.TXPayload = new List<String>() { "1,1" };
            // A due time of -1 creates the timer stopped; AcquireUDPListener later starts it with
            // Change(1000, 1000).
            _UDPTimer = new System.Threading.Timer(UDPResubscribe, null, -1, 1000);
            // Echo handling starts off, and SerialRX only consumes echoed bytes when this is on.
            // LineSilence stays 0 here because its backing field is never passed through the
            // setter's floor of 10.
            UseEchoCancellation = false;
        }
        /// <summary>
        /// Sends(TX) the specified message list.
        /// </summary>
        /// <param name="messageList">The message list.</param>
        /// <param name="ct">The ct.</param>
        /// <param name="echolCancellation">if set to <c>true</c> [echol cancellation].</param>
        public void SerialSynchronousTXRX(IEnumerable<Protocols.ISynchronousComms> messageList, CancellationToken? ct, bool echolCancellation)
        {
            // Forwards to SynchronousTXRX, which picks the media from the current connection type
            // rather than forcing serial.
            SynchronousTXRX(messageList, ct);
        }

        /// <summary>
        /// Sends(TX) and receives(RX) the specified message list.
        /// </summary>
        public void SynchronousTXRX(IEnumerable<Protocols.ISynchronousComms> messageList, CancellationToken? ct = null)
        {
            // A null token is replaced by one that can never be cancelled, so later waits on
            // StopToken run to their full timeouts.
            StopToken = ct ?? new CancellationToken(false);
            // Messages that carry the Reboot command mark the list as
            // one that reboots the device. The media handlers then reacquire ports after sending.
            IEnumerable<Protocols.ISynchronousComms> rebootlist = from dm in messageList where dm is Protocols.IXNORIAMessage && (dm as Protocols.IXNORIAMessage).TXCommandEnum == Protocols.IXNORIAMessage.APICommand.Reboot select dm;

            // Marks the command port busy so the serial listener is not started, and its port not
            // closed, under the media handler. Both throwing branches clear it before throwing,
            // and the normal path clears it at the end.
            CommandPortInUse = true;
            if ((this._CMDisConnected == ConnectionType.RS232 || this._CMDisConnected == ConnectionType.RS485))//RS232 or RS485
            {
                // The port name must be in the system's current port list; otherwise the method
                // throws with that name rather than trying to open it.
                if (System.IO.Ports.SerialPort.GetPortNames().Contains(this.CommandCommPort))
                {
                    SerialComms(messageList, ct, rebootlist);
                }
                else
                {
                    CommandPortInUse = false;
                    throw new NotImplementedException(string.Format("Comm Port {0} not found", CommandCommPort));
                }
            }
            else if ((this._CMDisConnected == ConnectionType.EthernetRemote || this._CMDisConnected == ConnectionType.PPPRemote))
            {
                TCPComms(messageList, rebootlist);
            }
            else if (this._CMDisConnected == ConnectionType.VirtualPrivateNetwork)
            {
                // VPN lists go through VPNComms, whose VPNTX waits VPN_SLEEP_AFTER_TX after each
                // write, so a list of n messages takes at least n × 20 s.
                VPNComms(messageList, rebootlist);
            }
            else
            {
                CommandPortInUse = false;
                // None and any unlisted type throw, so callers must set Connection before sending.
                throw new NotImplementedException(string.Format("Connection media {0} unsupported", _CMDisConnected.ToString()));
            }
            CommandPortInUse = false;
        }
        /// <summary>
        /// Use a bogus object to force a closed socket after X, must be >= passthru length to support API command passthrus
        /// </summary>
        /// <param name="messageList">The message list.</param>
        /// <param name="rebootList">The reboot list.</param>
        private void VPNComms(IEnumerable<Protocols.ISynchronousComms> messageList, IEnumerable<Protocols.ISynchronousComms> rebootList)
        {
            // A socket whose idle timer has reached VPN_INACTIVITY_TIMEOUT is dropped and reopened
            // before use.
            if (_VPNTimer.IsRunning && _VPNTimer.ElapsedMilliseconds >= VPN_INACTIVITY_TIMEOUT)
            {
                FreeVPNConnection();
                AcquireVPNConnection();
            }
            else if (_CMDtcpClient == null || (_CMDtcpClient != null && !_CMDtcpClient.Connected))
            {
                // No client, or a client that is no longer connected, gets a new connection with
                // up to three attempts.
                AcquireVPNConnection();
            }
            // If neither branch produced a connected client, the list is not sent and the message
            // statuses are left as they were; only a log line records it.
            if (_CMDtcpClient != null && _CMDtcpClient.Connected)
            {
                CommsBuffer.Add(string.Concat("Using VPN ", CommandIPAddress, " : ", CommandTCPPort));
                // The idle timer is paused while the list is being sent.
                _VPNTimer.Stop();

                // The shared send and receive delegates are set just before TXRX, which calls only
                // through them, so one retry loop serves every media.
                _SendData = VPNTX;
                _ReceiveData = VPNRX;
                TXRX(messageList);
                // After a reboot command the socket is always dropped, since the device restarts;
                // the next list then reconnects through the not-connected branch above.
                if (rebootList.ToList().Count != 0)
                {
                    FreeVPNConnection();
                    if (rebootList.Count() > 0)
                    {
                        // When the serial listener was running, its port is reacquired after the
                        // reboot and a new listener is started, even though the commands went over
                        // VPN.
                        if (PassThruRunning)
                        {
                            ReAcquireSerialPortAfterReboot(StopToken, false);
                            CommandPortInUse = false;
                            AllocateSerialListener();
                        }
                    }
                    System.Threading.Thread.Sleep(350);
                    if (_VPNTimer.IsRunning)
                    {
                        _VPNTimer.Stop();
                    }

                }
                else
                {
                    // Without a reboot the socket stays open for reuse and the idle timer is
                    // started again.
                    _VPNTimer.Start();
                }
            }
            else
            {
                CommsBuffer.Add("Failed to open port.");
            }
        }

        /// <summary>
        /// Creates the TCP client, sets up a connection, send the message list and reopens after a reboot
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="rebootList"></param>
        private void TCPComms(IEnumerable<Protocols.ISynchronousComms> messageList, IEnumerable<Protocols.ISynchronousComms> rebootList)
        {

            // Non-persistent mode opens a new client for each list and disposes it at the end of
            // the using block; persistent mode reuses the client and stream that PersistentComms
            // opened.
            if (!PersistentComms)
            {
                try
                {
                    // The using statement disposes the client even if TXRX throws, and the catch
                    // blocks below turn socket, null-argument, stream and any other errors into
                    // log lines, so this branch does not rethrow.
                    using (_CMDtcpClient = new TcpClient())
                    {
                        // make all the critical calls in the clas throwing in base 
                        SetupTCPConnection();
                        _CMDtcpClient.ReceiveTimeout = this.CommandTimeout;
                        _CMDtcpClient.SendTimeout = this.CommandTimeout;
                        _SendData = TCPTX;
                        _ReceiveData = TCPRX;
                        TXRX(messageList);
                    }
                    // Waits 150 ms after the client is disposed, before any reboot handling.
                    Thread.Sleep(150);
                    // rebootList is a deferred query over messageList, so Count evaluates the
                    // filter again at this point.
                    if (rebootList.Count() > 0)
                    {
                        if (PassThruRunning)
                        {
                            // With usingSerial left false, the reacquire logs only to the
                            // pass-through buffer; a new listener is then started on the serial
                            // port.
                            ReAcquireSerialPortAfterReboot(StopToken);
                            CommandPortInUse = false;
                            AllocateSerialListener();
                        }
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    CommsBuffer.Add("Failed to open port.");
                }
                catch (System.ArgumentNullException)
                {
                    CommsBuffer.Add("Failed to acquire socket.");
                }
                catch (System.InvalidOperationException)
                {
                    CommsBuffer.Add("Network stream failure.");
                }
                catch (Exception e)
                {
                    CommsBuffer.Add("Unknown exception: " + e.Message);
                }
            }
            else if (_CMDnetworkStream != null && _CMDtcpClient != null && _CMDtcpClient.Connected)
            {
                // Timeouts are refreshed on the existing client and stream because CommandTimeout
                // may have changed since the connection was made, for example through
                // AdjustTimeOut.
                _CMDtcpClient.ReceiveTimeout = this.CommandTimeout;
                _CMDtcpClient.SendTimeout = this.CommandTimeout;
                _CMDnetworkStream.ReadTimeout = this.CommandTimeout;
                _CMDnetworkStream.WriteTimeout = this.CommandTimeout;
                _SendData = TCPTX;
                _ReceiveData = TCPRX;

                TXRX(messageList);
                // After a reboot the persistent socket is closed and later replaced with a new
                // connection, so the persistent state holds a live client again.
                if (rebootList.ToList().Count != 0)
                {
                    ///> Close and reopen the control port before sending a passthru command
                    _CMDtcpClient.Close();
                    _CMDnetworkStream.Close();
                    if (rebootList.Count() > 0)
                    {
                        if (PassThruRunning)
                        {
                            ReAcquireSerialPortAfterReboot(StopToken);
                            CommandPortInUse = false;
                            AllocateSerialListener();
                        }
                    }
                    System.Threading.Thread.Sleep(MAX_PASSTHRU_CHARS_PER_MESSAGE);
                    _CMDtcpClient = new TcpClient();
                    // SetupTCPConnection makes up to three attempts with 2.5 s pauses; if all
                    // fail, the client stays unconnected and the next persistent call only logs
                    // TCP connection closed.
                    SetupTCPConnection();
                }
            }
            else
            {
                // Persistent mode with no live connection does not reconnect here; the list is
                // skipped and the event logged.
                CommsBuffer.Add("TCP connection closed");
            }
        }

        /// <summary>
        /// Uses a serial port to handle communications TX and RX
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="rebootList"></param>
        private void SerialComms(IEnumerable<Protocols.ISynchronousComms> messageList, CancellationToken? ct, IEnumerable<Protocols.ISynchronousComms> rebootList, bool useEchoCancellation = false)
        {
            // Every exception from opening or using the port is caught below and logged by its
            // exact type, so the caller learns the outcome only from the message statuses and the
            // log.
            try
            {
                // The serial delegates are set before the mode branch, so TXRX uses SerialTX and
                // SerialRX in both modes.
                _SendData = SerialTX;
                _ReceiveData = SerialRX;
                if (!PersistentComms)
                {
                    bool messagesent = false;
                    // Without a listener, a fresh port is opened for this list only. With a
                    // listener, its task is cancelled, but because CommandPortInUse is true its
                    // open port is kept and used for the commands.
                    if (!PassThruRunning)
                    {
                        _CMDPort = new SerialPort();
                        SetupSerialPort();   // control port
                    }
                    else
                    {
                        DeAllocateSerialPort(true);
                    }
                    // _CMDPort is null when SetupSerialPort failed to open it, so this check
                    // covers both a null port and a closed one.
                    if (_CMDPort != null && _CMDPort.IsOpen)
                    {
                        // Read and write timeouts are reset to CommandTimeout so that changes made
                        // after the port was opened take effect.
                        _CMDPort.ReadTimeout = this.CommandTimeout;
                        _CMDPort.WriteTimeout = this.CommandTimeout;
                        TXRX(messageList);
                        messagesent = true;
                    }
                    else
                    {
                        CommsBuffer.Add("Unable to acquire serial port");
                    }

                    // A port opened only for this list is closed and released before any reboot
                    // wait; a port held by the listener is kept.
                    if (!PassThruRunning)
                    {
                        DeAllocateSerialPort();
                    }
                    // On reboot, free up the serialport and give IXNORIA some time to reboot before reacquiring
                    if (messagesent && rebootList.ToList().Count() != 0 && rebootList.First().TXStatus == Protocols.Errors.Success)
                    {
                        // Runs only when the first Reboot message was written successfully. TXRX
                        // leaves a sent Reboot's TXStatus at Success while it marks the reply as
                        // UNSUPPORTED, so this condition holds after a normal reboot send.
                        ReAcquireSerialPortAfterReboot(ct, true);
                    }
                    if (PassThruRunning)
                    {
                        // Cleared first because AllocateSerialListener refuses to start while a
                        // command list is marked as running; the paused listener then restarts on
                        // the shared port.
                        CommandPortInUse = false;
                        AllocateSerialListener();
                    }
                }
                else
                {
                    // In persistent mode the port stays open. A running listener is only
                    // cancelled, and it keeps the port because CommandPortInUse is still true.
                    if (PassThruRunning)
                    {
                        DeAllocateSerialPort(true);
                    }
                    if (_CMDPort != null && _CMDPort.IsOpen)
                    {
                        _CMDPort.ReadTimeout = this.CommandTimeout;
                        _CMDPort.WriteTimeout = this.CommandTimeout;
                        TXRX(messageList);
                        // Cleared before the reboot and listener steps so that
                        // AllocateSerialListener and DeAllocateSerialPort can act on the port.
                        CommandPortInUse = false;
                        ///> Close and reopen the control port before sending a passthru command
                        if (rebootList.ToList().Count() != 0)
                        {
                            CommandPortInUse = false;
                            // Persistence is switched off so the port is released during the
                            // reboot wait, then switched back on. The setter only records true
                            // again if it manages to reopen the port, so PersistentComms may read
                            // false afterwards.
                            PersistentComms = false;    //close the port
                            ReAcquireSerialPortAfterReboot(ct, true);
                            PersistentComms = true;
                        }

                        // With a listener running and no cancel, AllocateSerialListener starts no
                        // task while PersistentComms is true and only updates PassThruRunning.
                        // Otherwise SetupSerialPort reopens the command port if it is closed.
                        if (ct?.IsCancellationRequested != true && PassThruRunning)
                        {
                            AllocateSerialListener();
                        }
                        else
                        {
                            SetupSerialPort();
                        }
                    }
                    else
                    {
                        // Persistent mode with a closed or missing port does not reopen it here;
                        // the list is skipped and logged.
                        CommandPortInUse = false;
                        CommsBuffer.Add("Serial port closed");
                    }
                }
            }
            catch (Exception e)
            {
                // The checks compare exact types, so derived exceptions such as
                // ArgumentNullException fall through to the final unknown branch.
                if (e.GetType() == typeof(System.UnauthorizedAccessException))
                {
                    CommsBuffer.Add("Unable to access port");
                }
                else if (e.GetType() == typeof(System.ArgumentException) ||
                        e.GetType() == typeof(System.ArgumentOutOfRangeException))
                {
                    CommsBuffer.Add("Invalid port specified");
                }
                else if (e.GetType() == typeof(System.IO.IOException))
                {
                    CommsBuffer.Add("Port is in an invalid state");
                }
                else if (e.GetType() == typeof(System.InvalidOperationException))
                {
                    CommsBuffer.Add("Port is in use by another application");
                }
                else
                {
                    CommsBuffer.Add("Unknown exception: " + e.Message);
                }
            }
        }
        /// <summary>
        /// Reacquires the serial port after reboot.
        /// </summary>
        /// <param name="usingSerial">if set to <c>true</c> [using serial].</param>
        private void ReAcquireSerialPortAfterReboot(CancellationToken? ct, bool usingSerial = false)
        {
            // Cleared so that DeAllocateSerialPort(true) below is allowed to close the listener's
            // port.
            CommandPortInUse = false;
            if (PassThruRunning)
            {
                //end the listener
                DeAllocateSerialPort(true);
            }
            string message = string.Format("Waiting to reacquire {0}", CommandCommPort);
            // usingSerial decides whether progress goes to CommsBuffer; the pass-through buffer
            // gets it whenever a listener is running.
            if (usingSerial)
            {
                CommsBuffer.Add(message);
            }
            if (PassThruRunning)
            {
                SerialPassThroughBuffer.Add(message);
            }
            // Each pass sleeps 15 ms. Passes 0 to 10 always continue unless cancelled, which gives
            // about 165 ms before the port is looked for. After that the loop leaves as soon as
            // the port name is listed. If the port never appears, the loop ends after
            // NUMBER_OF_RETRIES_FORSERIALPORT passes with no further log.
            for (int loop = 0; loop < NUMBER_OF_RETRIES_FORSERIALPORT; loop++)
            {
                System.Threading.Thread.Sleep(15);
                {
                    if (System.IO.Ports.SerialPort.GetPortNames().Contains(this.CommandCommPort) == false || loop <= 10)
                    {
                        if (ct?.IsCancellationRequested != true)
                        {

                            continue;
                        }
                    }
                    // A cancel ends the wait at once. With a listener running it also clears
                    // PassThruRunning and returns; otherwise it breaks out without the 2 s settle.
                    if (ct?.IsCancellationRequested == true)
                    {
                        message = string.Format("{0} - Cancelled wait.", DateTime.Now.ToString("HH:mm:ss.fff"));
                        if (usingSerial)
                        {
                            CommsBuffer.Add(message);
                        }
                        if (PassThruRunning)
                        {
                            SerialPassThroughBuffer.Add(message);
                            SerialPassThroughBuffer.Add("Pass through disabled");
                            PassThruRunning = false;
                            return;
                        }
                        break;
                    }
                    // Always true at this point, since passes 0 to 10 continue above. A port once
                    // found gets a fixed 2 s settle before use.
                    if (loop >= 10)
                    {
                        if (ct?.IsCancellationRequested != true)
                        {
                            {
                                string message0 = string.Format("{0} - Found port {1}", DateTime.Now.ToString("HH:mm:ss.fff"), this.CommandCommPort);
                                string message1 = "Waiting 2 seconds for port to settle out.";
                                if (usingSerial)
                                {
                                    CommsBuffer.Add(message0);
                                    CommsBuffer.Add(message1);
                                }
                                if (PassThruRunning)
                                {
                                    SerialPassThroughBuffer.Add(message0);
                                    SerialPassThroughBuffer.Add(message1);
                                }
                                System.Threading.Thread.Sleep(2000);
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Increments the timout to account for large file uploads over serial
        /// </summary>
        /// <param name="fileSize">Size of the file.</param>
        public void AdjustTimeOut(int fileSize = 0)
        {
            // Only files of at least 65535 bytes raise the timeout. Example: 200000 bytes gives
            // 200000 / 65535 = 3 by integer division, so adjustvalue = 3 × 25000 + 5000 = 80000;
            // on serial, where CommandTimeout is 5000, that is larger, so CommandTimeout becomes
            // 5000 + 80000 = 85000.
            if (fileSize != 0 && (fileSize / 65535) >= 1)
            {
                int adjustvalue = fileSize / 65535 * 25000 + SERIAL_TIMEOUT;
                if (adjustvalue > CommandTimeout)
                {
                    CommandTimeout += adjustvalue;
                }
            }
            else
            {
                // Smaller files, or zero, assign the current connection type to itself. That runs
                // the CommandConnection setter and restores the media's default timeout and
                // retries; for VPN with an address set, it also drops and reopens the socket.
                CommandConnection = CommandConnection;
            }
        }


        /// <summary>
        /// Sends a single IXNORIA command message on the listener
        /// </summary>
        /// <param name="message">The message.</param>
        public void SendListenerTraffic(string message)
        {
            // Serial writes go straight to _CMDPort, which must already be open, normally by the
            // listener, and are echoed to the pass-through buffer; any reply is left for
            // RX_Listener to show.
            if (_CMDisConnected == ConnectionType.RS232 || _CMDisConnected == ConnectionType.RS485)
            {
                try
                {
                    string messageplus = "";
                    // Pending unsent output is discarded first, so this line is not appended to
                    // leftover bytes.
                    if (_CMDPort.BytesToWrite > 0)
                    {
                        _CMDPort.DiscardOutBuffer();
                    }
                    // A message whose length is 63 modulo 64 gets an extra carriage return.
                    // Example: 63 or 127 characters are sent with two CRs, while 64 characters get
                    // one. SerialTX applies the same rule.
                    if (message.Count() % 64 == 63)
                    {
                        messageplus = message + "\r\r";
                    }
                    else
                    {
                        messageplus = message + "\r";
                    }
                    _CMDPort.Write(messageplus);
                    SerialPassThroughBuffer.Add(messageplus);
                }
                catch (Exception x)
                {
                    SerialPassThroughBuffer.Add("Error writing serial command : " + x.Message);
                }
            }
            else if (_CMDisConnected == ConnectionType.EthernetRemote || _CMDisConnected == ConnectionType.PPPRemote || _CMDisConnected == ConnectionType.VirtualPrivateNetwork)
            {
                try
                {
                    // Network media use a fresh connection for each line: any existing client is
                    // closed, a new one is connected through SetupTCPConnection, the line is sent,
                    // and the socket is closed afterwards.
                    _CMDtcpClient?.Close();
                    _CMDtcpClient = new TcpClient();
                    SetupTCPConnection();
                    if (_CMDtcpClient.Connected)
                    {
                        byte[] outstream = System.Text.Encoding.ASCII.GetBytes(message + "\r");
                        _CMDnetworkStream.Write(outstream, 0, outstream.Length);
                        UDPBuffer.Add(message);
                        // Waits LineSilence milliseconds before reading; a single Read then takes
                        // whatever has arrived, up to the client's receive buffer size.
                        Thread.Sleep(LineSilence);
                        byte[] m_serverBuffer = new byte[_CMDtcpClient.ReceiveBufferSize];
                        if (!message.Contains("CMD0000") || !message.Contains("lock"))
                        {
                            try
                            {
                                _CMDnetworkStream.Read(m_serverBuffer, 0, _CMDtcpClient.ReceiveBufferSize);
                                UDPBuffer.Add(new string(System.Text.Encoding.ASCII.GetChars(m_serverBuffer)));
                            }
                            catch (Exception x)
                            {
                                UDPBuffer.Add("Error reading IXNORIA response: " + x.Message);
                            }
                        }
                        _CMDtcpClient.Close();
                        _CMDnetworkStream.Close();
                        // In persistent mode a new connection is opened after the line, so later
                        // SynchronousTXRX calls still find a connected client.
                        if (PersistentComms)
                        {
                            _CMDtcpClient = new TcpClient();
                            SetupTCPConnection();
                        }
                    }
                }
                catch (Exception x)
                {
                    UDPBuffer.Add("Error writing TCP command : " + x.Message);
                }
            }
        }


        #endregion end comms related ctor

        /// <summary>
        /// Sends each message in order and runs the retry loop for it. The list stops early after
        /// any message whose final action is None, Stop or Repeat. Only Proceed
        /// from ProcessRX lets the next message go out. Because of
        /// this, a failure on one command never lets later commands in the same list be sent.
        /// </summary>
        private void TXRX(IEnumerable<Protocols.ISynchronousComms> messageList)
        {
            // Times the span from the end of each receive to the end of its status handling;
            // SleepIfNecessary then tops that span up to LineSilence before the next attempt or
            // message.
            Stopwatch qfullsw = new Stopwatch();

            foreach (Protocols.ISynchronousComms themessage in messageList)
            {
                // FTPData messages are not logged at TX, which keeps bulk file content out of
                // CommsBuffer; their RX lines are still logged.
                bool logthis = !(themessage is Protocols.IXNORIAMessage) || (themessage as Protocols.IXNORIAMessage).TXCommandEnum != Protocols.IXNORIAMessage.APICommand.FTPData;
                // The current timeout is saved before any per-message override so it can be
                // restored after this message's retries.
                int originalTimeout = Timeout;
                // A message whose text contains CMD1001WLConfig.xml gets a 25 s timeout for all of
                // its attempts.
                if (themessage.TXMessage.Contains("CMD1001WLConfig.xml"))
                {
                    Timeout = 25000;
                }

                // Starts at None. If the retry loop ends without changing it, for example on a
                // cancel right after sending, None stops the whole list below.
                Protocols.ConnectionAction CommandResult = Protocols.ConnectionAction.None;
                // Counts the timeout waits for this message and sets the upper bound of the random
                // back-off multiplier.
                int sleeploops = 0;
                bool shouldreturn = false;
                // Retries are counted per message. PassThrough messages use PassThroughRetries
                // instead of CommandRetries, and the CommandConnection setter resets
                // PassThroughRetries to 10 whenever the connection type changes.
                int cmdretries = CommandRetries;
                if (themessage is Protocols.IXNORIAMessage)
                {
                    if ((themessage as Protocols.IXNORIAMessage).TXCommandEnum == Protocols.IXNORIAMessage.APICommand.PassThrough)
                    {
                        cmdretries = this.PassThroughRetries;
                    }
                }
                // Each pass sends the message again. Only Proceed or Stop leave early, so Repeat
                // uses up the remaining passes and, if it is still Repeat after the last one,
                // stops the list.
                for (int loop = 0; loop < cmdretries; loop++)
                {
                    if (logthis)
                    {
                        CommsBuffer.Add(DateTime.Now.ToString("HH:mm:ss.fff") + " - TX: " + themessage.TXMessage);
                    }
                    // Goes to the TX method of the media chosen by the caller, which reports its
                    // outcome only through themessage.TXStatus.
                    _SendData(themessage);
                    // IgnoreCancellation lets a list run on after a cancel, but the waits on
                    // StopToken.WaitHandle still return at once once it is cancelled.
                    if (IgnoreCancellation == false)
                    {
                        if (StopToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    // TXStatus comes from the media-specific sender. Only Success goes on to a
                    // receive; Timeout and InvalidOperation lead to a retry, and any other status ends
                    // the message.
                    if (themessage.TXStatus == Protocols.Errors.Success)
                    {
                        // With no reply expected, the message ends here with CommandResult left as
                        // it was (None on a first attempt), and either value ends the list after
                        // this message.
                        if (themessage.ExpectsResponse == false)
                        {
                            /// Some messages, like passthru where the message is sent later, don't require a response
                            themessage.RXStatus = Protocols.Errors.None;
                            break;
                        }
                        if (themessage is Protocols.IXNORIAMessage)
                        {
                            Protocols.IXNORIAMessage dxmm = themessage as Protocols.IXNORIAMessage;
                            // A Reboot message is marked failed as soon as it is sent, without
                            // reading a reply.
                            // SynchronousTXRX also collects these messages into the reboot list.
                            if (dxmm.TXCommandEnum == Protocols.IXNORIAMessage.APICommand.Reboot)
                            {
                                CommandResult = Protocols.ConnectionAction.Stop;
                                dxmm.RXCommandEnum = Protocols.IXNORIAMessage.APICommand.Reboot;
                                dxmm.RXErrorCode = Protocols.IXNORIAErrors.UNSUPPORTED;
                                break;
                            }
                        }
                        // Waits LineSilence before reading, returning early if the stop token is
                        // cancelled.
                        StopToken.WaitHandle.WaitOne(LineSilence);
                        // The RX method fills RXMessage or, for Modbus messages, RXMessageBin and
                        // RXStatus, which the checks below read.
                        _ReceiveData(themessage);
                        if (IgnoreCancellation == false)
                        {
                            if (StopToken.IsCancellationRequested)
                            {
                                // user cancelled
                                break;
                            }
                        }
                        // Timing starts after the receive, so the LineSilence top-up covers only
                        // the time spent logging and handling the reply.
                        qfullsw.Start();

                        CommsBuffer.Add(DateTime.Now.ToString("HH:mm:ss.fff") + " - RX: " + themessage.RXMessage);

                        // Only a clean status lets the message parse its own reply through
                        // ProcessRX. Any other status, including Timeout or QFull, first becomes
                        // Stop and may then be turned into Repeat just below.
                        if (themessage.RXStatus == Protocols.Errors.None || themessage.RXStatus == Protocols.Errors.Success)
                        {
                            CommandResult = themessage.ProcessRX();
                        }
                        else
                        {
                            CommandResult = Protocols.ConnectionAction.Stop;
                        }
                        /// IXNORIA applications queue is full -> sleep and retry
                        if (themessage.RXStatus == Protocols.Errors.QFull)
                        {
                            // A QFULL reply waits SERIAL_TIMEOUT (5000 ms), on the stop token
                            // unless cancellation is being ignored, and then repeats the message.
                            int setwaitmsec = SERIAL_TIMEOUT;
                            CommsBuffer.Add(String.Format("QFULL - sleep for {0}s", setwaitmsec));
                            if (IgnoreCancellation == false)
                            {
                                if (!StopToken.IsCancellationRequested)
                                {
                                    StopToken.WaitHandle.WaitOne(setwaitmsec);
                                }
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(setwaitmsec);
                            }

                            // Both statuses are cleared so the repeat starts from a clean state.
                            themessage.RXStatus = Protocols.Errors.None;
                            themessage.TXStatus = Protocols.Errors.None;
                            CommandResult = Protocols.ConnectionAction.Repeat;
                        }
                        else if (themessage.RXStatus == Protocols.Errors.Timeout)
                        {
                            int setwaitmsec = 0;
                            switch (TimeoutPolicy)
                            {
                                case TimeoutPolicy.ExponentialBackOff:

                                    // ExponentialBackOff waits 2.5 s on the first timeout, then 5
                                    // s times a random integer below sleeploops, with 0 raised to
                                    // 1. Example: on the second timeout Next(1) is always 0, so
                                    // the wait is 5 s; on the third Next(2) gives 0 or 1, so 5 s;
                                    // on the fourth Next(3) can give 2, so 5 or 10 s.
                                    setwaitmsec = SERIAL_TIMEOUT;
                                    if (sleeploops == 0)
                                    {
                                        setwaitmsec = 2500;
                                    }
                                    else
                                    {
                                        int backoff = _BackOff.Next(sleeploops);
                                        if (backoff == 0) backoff++;
                                        setwaitmsec *= backoff;
                                    }
                                    CommsBuffer.Add(string.Format("Timeout, sleeping {0}s", setwaitmsec / 1000.0));
                                    if (IgnoreCancellation == false)
                                    {
                                        if (!StopToken.IsCancellationRequested)
                                        {
                                            StopToken.WaitHandle.WaitOne(setwaitmsec);
                                        }
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(setwaitmsec);
                                    }

                                    sleeploops++;
                                    break;
                                case TimeoutPolicy.Retry:
                                default:
                                    // The Retry policy, and any other value, repeats at once with
                                    // no wait beyond the LineSilence top-up.
                                    CommsBuffer.Add("Timeout, retry");
                                    break;
                            }
                            themessage.RXStatus = Protocols.Errors.None;
                            themessage.TXStatus = Protocols.Errors.None;
                            CommandResult = Protocols.ConnectionAction.Repeat;
                        }
                        qfullsw.Stop();
                        // Tops the gap up to LineSilence before the loop sends again or the next
                        // message goes out.
                        SleepIfNecessary(qfullsw);
                    }
                    else if (themessage.TXStatus == Protocols.Errors.Timeout)
                    {
                        // On a send timeout, network media flush the stream and serial media
                        // discard pending output; the message then repeats after a 150 ms wait.
                        switch (this._CMDisConnected)
                        {
                            case ConnectionType.VirtualPrivateNetwork:
                            case ConnectionType.EthernetRemote:
                            case ConnectionType.PPPRemote:
                                _CMDnetworkStream.Flush();
                                break;
                            case ConnectionType.RS485:
                            case ConnectionType.RS232:
                            default:
                                _CMDPort.DiscardOutBuffer();
                                break;
                        }

                        if (!StopToken.IsCancellationRequested)
                        {
                            StopToken.WaitHandle.WaitOne(150);
                        }
                        // Send timeouts also advance sleeploops, so they lengthen later back-off
                        // waits for the same message.
                        sleeploops++;
                        CommandResult = Protocols.ConnectionAction.Repeat;
                    }
                    else if (themessage.TXStatus == Protocols.Errors.InvalidOperation)
                    {
                        CommandResult = Protocols.ConnectionAction.Repeat;
                        // An InvalidOperation on send reopens the serial port if it has closed, so the
                        // next retry has a port to write to. Network media have no serial port here.
                        if ((_CMDisConnected == ConnectionType.RS232 || _CMDisConnected == ConnectionType.RS485) && !_CMDPort.IsOpen)
                        {
                            SetupSerialPort();
                        }
                    }
                    else
                    {
                        // Any other send status, such as FailedToOpenPort or TXFail, stops the
                        // message without retrying and so ends the list.
                        CommandResult = Protocols.ConnectionAction.Stop;
                    }
                    // Proceed counts as handled: RXStatus is set to Success and the retries
                    // stop. Since this action is not in the stop list below, the next message in
                    // the list is still sent.
                    if (CommandResult == Protocols.ConnectionAction.Proceed)
                    {
                        themessage.RXStatus = Protocols.Errors.Success;
                        break;
                    }
                    else if (CommandResult == Protocols.ConnectionAction.Stop)
                    {
                        break;
                    }
                }
                // Restores the timeout saved before the per-command override, so a WLConfig.xml
                // upload does not change the timeout for later messages.
                Timeout = originalTimeout;//set the timeout back to the original value

                // Repeat reaching this point means the retries ran out. None, Stop and Repeat all
                // end the list, and later messages are not sent.
                if (CommandResult == Protocols.ConnectionAction.None || CommandResult == Protocols.ConnectionAction.Stop || CommandResult == Protocols.ConnectionAction.Repeat)
                {
                    shouldreturn = true;
                }
                if (shouldreturn)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Sleeps if necessary to ensure IXNORIA not overwhelmed/QFULL error.
        /// </summary>
        /// <param name="stopwatch">The stopwatch.</param>
        private void SleepIfNecessary(Stopwatch stopwatch)
        {
            if (stopwatch.IsRunning)
            {
                stopwatch.Stop();
            }
            // Example: with LineSilence at 50 and 12 ms elapsed it waits 38 ms; with 60 ms elapsed
            // it does not wait. The stopwatch is then reset so the next receive is timed from
            // zero.
            if (LineSilence > stopwatch.ElapsedMilliseconds)
            {
                int sleeptime = LineSilence - (int)(stopwatch.ElapsedMilliseconds);
                StopToken.WaitHandle.WaitOne(sleeptime);
            }
            stopwatch.Reset();
        }

        #region Destructor, Dispose, IDisposable
        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Cleanup unmanaged resources, tear down independent resources if necessary
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Each resource group is released in its own try with an empty catch, so a failure in
            // one does not stop the others and these steps never throw out of Dispose.
            if (disposing)
            {
                try
                {
                    // The resubscribe timer is disposed before the UDP token source is cancelled
                    // and disposed and the UDP client closed.
                    _UDPTimer.Dispose();
                    if (_UDPTokenSource != null)
                    {
                        if (!_UDPTokenSource.IsCancellationRequested)
                        {
                            _UDPTokenSource.Cancel();
                        }
                        _UDPTokenSource.Dispose();
                    }
                    if (_UDPListener != null)
                    {
                        _UDPListener.Close();
                        _UDPListener.Dispose();
                    }
                }
                catch { }
                try
                {
                    // Cancelling the listener token makes RX_Listener leave its loop at its next
                    // wait; the port is disposed without waiting for the task.
                    SerialListenerTokenSource?.Cancel();
                    if (_CMDPort != null)
                    {
                        _CMDPort.Dispose();
                    }
                }
                catch { }
                try
                {
                    if (_CMDnetworkStream != null)
                    {
                        _CMDnetworkStream.Dispose();
                    }
                    _CMDtcpClient?.Close();
                }
                catch { }
            }
        }
        #endregion

        /// <summary>
        /// Builds a CMD0007 pass-through command: the payload length, Timeout, LineSilence, a CRC
        /// flag fixed at 1 and a response flag, comma-separated, followed by the payload.
        /// </summary>
        private string ConvertMessageToIXNORIAPassthrough(Protocols.ISynchronousComms themessage)
        {
            StringBuilder command = new StringBuilder();
            // Inverted from ExpectsResponse: 0 when a reply is expected, 1 when none is.
            int responsenecessary = themessage.ExpectsResponse ? 0 : 1;

            int messagecrcenabled = 1;
            if (themessage.MessageFormat == Protocols.PacketFormat.Text)
            {
                // Example: text ABC with Timeout 5000, LineSilence 50 and a reply expected gives
                // CMD00073,5000,50,1,0,ABC.
                command.Append(string.Format("CMD0007{0},{1},{2},{3},{4},{5}", themessage.TXMessage.Length.ToString(), Timeout.ToString(), LineSilence.ToString(), messagecrcenabled.ToString(), responsenecessary.ToString(), themessage.TXMessage));
            }
            else
            {
                // Binary payloads are sent as two uppercase hex characters per byte, so the length
                // field is twice the byte count. Example: bytes 0x01 and 0xFF give length 4 and
                // the text 01FF after the last comma.
                command.Append(string.Format("CMD0007{0},{1},{2},{3},{4},", (themessage.TXMessageBin.Count * 2).ToString(), Timeout.ToString(), LineSilence.ToString(), messagecrcenabled.ToString(), responsenecessary.ToString()));
                // hex to ASCII
                foreach (byte b in themessage.TXMessageBin)
                {
                    command.Append(b.ToString("X2"));
                }
            }

            return command.ToString();
        }
        /// <summary>
        /// Modbus messages for slave 200 or 201 become CMD0003 read or CMD0004 write commands; any
        /// other message falls back to the CMD0007 pass-through form.
        /// </summary>
        private string ConvertMessageToIXNORIARemoteReadWriteOrPassThru(Protocols.ISynchronousComms themessage)
        {
            StringBuilder command = new StringBuilder();
            string cmd = "CMD000";

            try
            {
                if (themessage is Protocols.DX80MH_ModbusMessage && ((((themessage as Protocols.DX80MH_ModbusMessage).Address == IXNORIABaseboardSLID) || ((themessage as Protocols.DX80MH_ModbusMessage).Address == DXMLCDSLID))))
                {

                    Protocols.DX80MH_ModbusMessage transobj = themessage as Protocols.DX80MH_ModbusMessage;

                    switch (transobj.TXCommandEnum)
                    {
                        case Protocols.DX80MH_ModbusMessage.Command.ReadHolding:
                            cmd += "3";
                            break;
                        case Protocols.DX80MH_ModbusMessage.Command.WriteMultiple:
                            cmd += "4";
                            break;
                        default: break;
                    }
                    // The fields are the 1-based start register, the register count, the slave
                    // address, a literal 0 and Timeout. Example: reading 2 registers from start
                    // register 10 on slave 200 with Timeout 5000 gives CMD000311,2,200,0,5000.
                    command.Append(string.Format("{0}{1},{2},{3},{4},{5}", cmd, (transobj.TXStartRegister + 1).ToString(), transobj.TXRegisterCount.ToString(), transobj.Address.ToString(), 0, Timeout.ToString()));
                    if (transobj.TXCommandEnum == Protocols.DX80MH_ModbusMessage.Command.WriteMultiple)
                    {
                        byte[] registerbytes = new byte[2];
                        // Write values start at payload index 5 and are read as big-endian pairs:
                        // registerbytes[1] takes the high byte and registerbytes[0] the low, which
                        // BitConverter on a little-endian host turns into one value. Example:
                        // payload bytes 0x01 and 0x2C at indexes 5 and 6 append ,300.
                        for (int i = 5; i < transobj.TXPayload.Count; i += 2) //payload has writes pairs of bytes forward endian encoded  
                        {
                            registerbytes[1] = transobj.TXPayload[i];
                            registerbytes[0] = transobj.TXPayload[i + 1];
                            command.Append(',');
                            command.Append(BitConverter.ToUInt16(registerbytes, 0).ToString());
                        }
                    }
                }
                else if (themessage is Protocols.DX80ModbusMessage && ((((themessage as Protocols.DX80ModbusMessage).Address == IXNORIABaseboardSLID) || ((themessage as Protocols.DX80ModbusMessage).Address == DXMLCDSLID))))
                {

                    // Performs the same conversion as the branch above for the other Modbus
                    // message type, so the two have to be kept in step.
                    Protocols.DX80ModbusMessage transobj = themessage as Protocols.DX80ModbusMessage;

                    switch (transobj.TXCommandEnum)
                    {
                        case Protocols.DX80ModbusMessage.Command.ReadHolding:
                            cmd += "3";
                            break;
                        case Protocols.DX80ModbusMessage.Command.WriteMultiple:
                            cmd += "4";
                            break;
                        default: break;
                    }
                    command.Append(string.Format("{0}{1},{2},{3},{4},{5}", cmd, (transobj.TXStartRegister + 1).ToString(), transobj.TXRegisterCount.ToString(), transobj.Address.ToString(), 0, Timeout.ToString()));
                    if (transobj.TXCommandEnum == Protocols.DX80ModbusMessage.Command.WriteMultiple)
                    {
                        byte[] registerbytes = new byte[2];
                        for (int i = 5; i < transobj.TXPayload.Count; i += 2) //payload has writes pairs of bytes forward endian encoded  
                        {
                            registerbytes[1] = transobj.TXPayload[i];
                            registerbytes[0] = transobj.TXPayload[i + 1];
                            command.Append(',');
                            command.Append(BitConverter.ToUInt16(registerbytes, 0).ToString());
                        }
                    }
                }
                else
                {
                    command.Append(ConvertMessageToIXNORIAPassthrough(themessage));
                }
            }
            catch
            {
                command.Append(ConvertMessageToIXNORIAPassthrough(themessage));
            }

            return command.ToString();
        }

        /// <summary>
        /// Parses a text reply for a Modbus message. Direct replies for slave 200 or 201 are
        /// rebuilt as a Modbus hex frame, others are unwrapped from an RSP0007 pass-through reply,
        /// and the result is stored as text or decoded to bytes according to MessageFormat.
        /// </summary>
        private void ConvertIXNORIAResponseToMessage(Protocols.ISynchronousComms themessage, string rsp)
        {
            string message = "";
            CommsBuffer.Add(string.Format("Parsing IXNORIA message: {0}", rsp));
            bool validdxmresponse = false;

            if (themessage is Protocols.DX80ModbusMessage && (((themessage as Protocols.DX80ModbusMessage).Address == IXNORIABaseboardSLID) || ((themessage as Protocols.DX80ModbusMessage).Address == DXMLCDSLID)) || (themessage is Protocols.DX80MH_ModbusMessage && (((themessage as Protocols.DX80MH_ModbusMessage).Address == IXNORIABaseboardSLID) || ((themessage as Protocols.DX80MH_ModbusMessage).Address == DXMLCDSLID))))
            {
                validdxmresponse = IsValidRemoteReadWriteIXNORIAResponse(rsp, themessage, out message);
            }
            else
            {
                validdxmresponse = IsValidPassthruIXNORIAResponse(rsp, out message);
            }

            // RXMessageBin is emptied before parsing, so a failed parse leaves it empty rather
            // than holding an older reply.
            themessage.RXMessageBin.Clear();
            if (validdxmresponse)
            {
                switch (themessage.MessageFormat)
                {
                    case Protocols.PacketFormat.Text:
                        themessage.RXMessage = message;
                        break;
                    case Protocols.PacketFormat.Binary:
                    default:
                        // Each pair of hex characters becomes one byte, in the order received.
                        // An odd count of characters is bad data.
                        List<char> hex = new List<char>(message.ToCharArray());
                        if (hex.Count % 2 != 0)
                        {
                            themessage.RXStatus = Protocols.Errors.BadData;
                            return;
                        }
                        while (hex.Count != 0)
                        {
                            // Example: the text 0103 becomes the bytes 0x01 and 0x03.
                            byte thebyte = byte.Parse(new string(hex.Take(2).ToArray()), System.Globalization.NumberStyles.HexNumber);
                            themessage.RXMessageBin.Add(thebyte);
                            hex.RemoveRange(0, 2);
                        }
                        break;
                }
                // A valid reply leaves RXStatus None, which TXRX treats as clean and passes on to
                // ProcessRX.
                themessage.RXStatus = Protocols.Errors.None;
            }
            else
            {
                // Invalid replies are classified by the error names in the raw text, so a timeout
                // placeholder becomes Timeout and makes TXRX repeat the message.
                themessage.RXStatus = ParseIXNORIAError(rsp);
            }
        }
        /// <summary>
        /// Reads an RSP0007 reply: the digits after the header, up to the first comma, give the
        /// payload length, and that many characters after the comma form the payload. Example:
        /// RSP00075,HELLO followed by a carriage return gives length 5 and the message HELLO.
        /// </summary>
        private bool IsValidPassthruIXNORIAResponse(string raw, out string message)
        {
            bool valid = false;
            message = "BAD_DATA";
            string REPLYHEAD = "RSP0007";

            // Null, blank or header-less replies stay invalid and report BAD_DATA.
            if (!string.IsNullOrWhiteSpace(raw) == true && raw.Length >= REPLYHEAD.Length && raw.Contains(REPLYHEAD))
            {
                int starthead = raw.IndexOf(REPLYHEAD);
                var lengthAsText = new string(raw.Skip(REPLYHEAD.Length + starthead).TakeWhile(x => x != ',').ToArray());
                int messagelen = 0;
                if (int.TryParse(lengthAsText, out messagelen))
                {
                    message = new string(raw.Skip(REPLYHEAD.Length + starthead + lengthAsText.Length + 1).Take(messagelen).ToArray());
                    // A payload shorter than the stated length, such as a cut-off reply, is
                    // rejected; characters beyond that length are ignored.
                    valid = message.Length == messagelen;
                    if (!valid)
                    {
                        message = "BAD_DATA";
                    }
                }
                CommsBuffer.Add("Converted pass through command to: " + message);
            }

            return valid;
        }
        /// <summary>
        /// Chooses the parser by the message's runtime type; the two parsers differ only in the
        /// message type they read.
        /// </summary>
        private bool IsValidRemoteReadWriteIXNORIAResponse(string raw, Protocols.ISynchronousComms themessage, out string message)
        {
            if (themessage is Protocols.DX80ModbusMessage)
            {
                return DX80ModbusRXProcessing(raw, themessage as Protocols.DX80ModbusMessage, out message);
            }
            else if (themessage is Protocols.DX80MH_ModbusMessage)
            {
                return MH_ModbusRXProcessing(raw, themessage as Protocols.DX80MH_ModbusMessage, out message);
            }
            else
            {
                message = "Error, unrecognized protocol";
                return false;
            }

        }
        /// <summary>
        /// Checks a direct register reply and rebuilds it as a hex frame that the message can
        /// process: address, command value, then the data, then whatever ModbusCRC returns for the
        /// text so far.
        /// </summary>
        private bool DX80ModbusRXProcessing(string raw, Protocols.DX80ModbusMessage themessage, out string message)
        {
            bool valid = false;
            message = "BAD_DATA";
            string REPLYHEAD = "RSP000";
            switch (themessage.TXCommandEnum)
            {
                case Protocols.DX80ModbusMessage.Command.ReadHolding:
                    REPLYHEAD += "3";
                    break;
                case Protocols.DX80ModbusMessage.Command.WriteMultiple:
                    REPLYHEAD += "4";
                    break;
                default: break;
            }
            // The expected header is RSP000, the command digit and the 1-based start register.
            // Example: ReadHolding from start register 10 expects RSP000311.
            REPLYHEAD += (themessage.TXStartRegister + 1).ToString();
            if (!string.IsNullOrWhiteSpace(raw) == true && raw.Length >= REPLYHEAD.Length && raw.Contains(REPLYHEAD))
            {
                List<ushort> values = new List<ushort>();
                int starthead = raw.IndexOf(REPLYHEAD);
                int numbervalues = themessage.TXRegisterCount;
                // Skips the header and one more character, the separator, then splits the rest on
                // commas and keeps the first TXRegisterCount fields.
                var prestrip = new string(raw.Skip(REPLYHEAD.Length + starthead + 1).ToArray());
                char[] delim = { ',' };
                var results = prestrip.Split(delim).ToArray().Take(numbervalues);
                ushort value = 0;
                int count = 0;
                foreach (var res in results)
                {
                    if (!string.IsNullOrEmpty(res) && !string.IsNullOrWhiteSpace(res))
                    {
                        valid = ushort.TryParse(res, out value);
                    }
                    if (valid == false)
                    {
                        message = "BAD_DATA";
                        break;
                    }
                    values.Add(value);
                    count++;
                }
                // The count check rejects replies with fewer fields than registers requested, even
                // when every field present parsed.
                if (valid && count == numbervalues)
                {
                    StringBuilder sb = new StringBuilder();
                    // Example: slave 200 reading values 1 and 300 gives C8, the command value as
                    // two hex digits, 04, 0001 and 012C, then the CRC text.
                    sb.Append(themessage.Address.ToString("X2"));
                    sb.Append(((int)themessage.TXCommandEnum).ToString("X2"));
                    switch (themessage.TXCommandEnum)
                    {
                        case Protocols.DX80ModbusMessage.Command.ReadHolding:
                            sb.Append((numbervalues * 2).ToString("X2"));
                            foreach (var val in values)
                            {
                                sb.Append(val.ToString("X4"));
                            }
                            break;
                        case Protocols.DX80ModbusMessage.Command.WriteMultiple:
                            // Write replies carry the 0-based start register and the count, four
                            // hex digits each, not the written values.
                            sb.Append(themessage.TXStartRegister.ToString("X4"));
                            sb.Append(numbervalues.ToString("X4"));
                            break;
                        default:
                            break;
                    }
                    sb.Append(Protocols.DX80ModbusMessage.ModbusCRC(sb.ToString()));
                    message = sb.ToString();
                    CommsBuffer.Add("Converted API response " + REPLYHEAD + " to: " + message);
                }
            }
            return valid;
        }
        /// <summary>
        /// Same parsing and frame rebuild as DX80ModbusRXProcessing for the other message type; the
        /// CRC here also comes from DX80ModbusMessage.ModbusCRC.
        /// </summary>
        private bool MH_ModbusRXProcessing(string raw, Protocols.DX80MH_ModbusMessage themessage, out string message)
        {
            bool valid = false;
            message = "BAD_DATA";
            string REPLYHEAD = "RSP000";
            switch (themessage.TXCommandEnum)
            {
                case Protocols.DX80MH_ModbusMessage.Command.ReadHolding:
                    REPLYHEAD += "3";
                    break;
                case Protocols.DX80MH_ModbusMessage.Command.WriteMultiple:
                    REPLYHEAD += "4";
                    break;
                default: break;
            }
            REPLYHEAD += (themessage.TXStartRegister + 1).ToString();
            if (!string.IsNullOrWhiteSpace(raw) == true && raw.Length >= REPLYHEAD.Length && raw.Contains(REPLYHEAD))
            {
                List<ushort> values = new List<ushort>();
                int starthead = raw.IndexOf(REPLYHEAD);
                int numbervalues = themessage.TXRegisterCount;
                var prestrip = new string(raw.Skip(REPLYHEAD.Length + starthead + 1).ToArray());
                char[] delim = { ',' };
                var results = prestrip.Split(delim).ToArray().Take(numbervalues);
                ushort value = 0;
                int count = 0;
                foreach (var res in results)
                {
                    if (!string.IsNullOrEmpty(res) && !string.IsNullOrWhiteSpace(res))
                    {
                        valid = ushort.TryParse(res, out value);
                    }
                    if (valid == false)
                    {
                        message = "BAD_DATA";
                        break;
                    }
                    values.Add(value);
                    count++;
                }
                if (valid && count == numbervalues)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(themessage.Address.ToString("X2"));
                    sb.Append(((int)themessage.TXCommandEnum).ToString("X2"));
                    switch (themessage.TXCommandEnum)
                    {
                        case Protocols.DX80MH_ModbusMessage.Command.ReadHolding:
                            sb.Append((numbervalues * 2).ToString("X2"));
                            foreach (var val in values)
                            {
                                sb.Append(val.ToString("X4"));
                            }
                            break;
                        case Protocols.DX80MH_ModbusMessage.Command.WriteMultiple:
                            sb.Append(themessage.TXStartRegister.ToString("X4"));
                            sb.Append(numbervalues.ToString("X4"));
                            break;
                        default:
                            break;
                    }
                    sb.Append(Protocols.DX80ModbusMessage.ModbusCRC(sb.ToString()));
                    message = sb.ToString();
                    CommsBuffer.Add("Converted API response " + REPLYHEAD + " to: " + message);
                }
            }
            return valid;
        }

        /// <summary>
        /// Parses the IXNORIA error.
        /// </summary>
        /// <param name="raw">The raw.</param>
        /// <returns></returns>
        private Protocols.Errors ParseIXNORIAError(string raw)
        {
            Protocols.Errors error = Protocols.Errors.BadData;
            Protocols.IXNORIAErrors sub = raw == "TIME" ? Protocols.IXNORIAErrors.IPC_TIME : Protocols.IXNORIAErrors.NONE;
            // The first error name found in the reply, in enum declaration order, decides the
            // status. A reply with no known name maps to BadData.
            foreach (var e in Enum.GetValues(typeof(Protocols.IXNORIAErrors)))
            {
                if (raw.Contains(((Protocols.IXNORIAErrors)e).ToString()))
                {
                    sub = (Protocols.IXNORIAErrors)e;
                    break;
                }
            }
            switch (sub)
            {
                // QFULL maps to QFull, which TXRX answers with a 5 s wait and a repeat.
                case Protocols.IXNORIAErrors.QFULL:
                    error = Protocols.Errors.QFull;
                    break;
                case Protocols.IXNORIAErrors.TIME_OUT:
                // "TIME" is mapped to Timeout. This is the text TCPRX and VPNRX put in place of a
                // reply after a socket timeout.
                case Protocols.IXNORIAErrors.IPC_TIME:
                    error = Protocols.Errors.Timeout;
                    break;
                case Protocols.IXNORIAErrors.NONE:
                default:
                    error = Protocols.Errors.BadData;
                    break;
            }
            return error;
        }

        /// <summary>
        /// Allocates the serial listener task (called from SynchronousTXRX)
        /// </summary>
        public void AllocateSerialListener()
        {
            // A listener task is only started when no command list is running and persistence is
            // off; in persistent mode this only updates PassThruRunning.
            if (CommandPortInUse == false && PersistentComms == false)
            {
                if (_CMDPort == null)
                {
                    _CMDPort = new SerialPort();
                }
                // Opens the port under SerialListenerPort, which is the same name as the command
                // port, and leaves an already open port as it is. If opening fails, _CMDPort
                // becomes null and the started task exits after logging a null port.
                SetupSerialPort(true);
                // A new token source is created each time; DeAllocateSerialPort(true) cancels,
                // disposes and clears it.
                SerialListenerTokenSource = new CancellationTokenSource();

                SerialListenerToken = SerialListenerTokenSource.Token;
                SerialListenerTask = Task.Run(() => RX_Listener());
            }
            // PassThruRunning follows whether a port object exists, not whether the task is
            // running or the port is open.
            if (_CMDPort != null)
            {
                PassThruRunning = true;
            }
            else
            {
                PassThruRunning = false;
            }
        }
        /// <summary>
        /// Sets up the serial port, called for listener and command ports
        /// </summary>
        private void SetupSerialPort(bool setupListener = false)
        {
            try
            {
                // Only a closed port is configured, so an open port keeps its name, baud rate and
                // timeouts; callers that need new timeouts set them after this call, as
                // SerialComms does.
                if (_CMDPort.IsOpen == false)
                {
                    _CMDPort.PortName = setupListener ? this.SerialListenerPort : this.CommandCommPort;
                    _CMDPort.BaudRate = System.Convert.ToInt32(CommandBaudRate);
                    _CMDPort.Parity = CommandParity;
                    _CMDPort.ReadTimeout = CommandTimeout;
                    _CMDPort.WriteTimeout = CommandTimeout;
                    _CMDPort.Open();
                    CommsBuffer.Add("Opened port " + _CMDPort.PortName);
                    if (setupListener)
                    {
                        SerialPassThroughBuffer.Add("Opened port " + _CMDPort.PortName);
                    }
                }
            }
            catch (Exception e)
            {
                if (e.GetType() == typeof(System.UnauthorizedAccessException))
                {
                    CommsBuffer.Add("Unable to access port");
                }
                else if (e.GetType() == typeof(System.ArgumentException) ||
                        e.GetType() == typeof(System.ArgumentOutOfRangeException))
                {
                    CommsBuffer.Add("Invalid port specified");
                }
                else if (e.GetType() == typeof(System.IO.IOException))
                {
                    CommsBuffer.Add("Port is in an invalid state");
                }
                else if (e.GetType() == typeof(System.InvalidOperationException))
                {
                    CommsBuffer.Add("Port is in use by another application");
                }
                else
                {
                    CommsBuffer.Add("General error accessing the port.  Please try again." + e.GetType().ToString());
                }
                // Any failure leaves _CMDPort null, which callers test before using the port.
                _CMDPort = null;
            }
        }

        /// <summary>
        /// Closes the serial listener.
        /// </summary>
        public void CloseSerialListener()
        {
            // DeAllocateSerialPort(true) only acts while PassThruRunning is true and closes the
            // port only if no command list is running; pass-through is marked off either way.
            DeAllocateSerialPort(true);
            PassThruRunning = false;
        }
        /// <summary>
        /// Deallocates the serial port.
        /// </summary>
        /// <param name="deallocateseriallistener">if set to <c>true</c> [deallocateseriallistener].</param>
        private void DeAllocateSerialPort(bool deallocateseriallistener = false)
        {
            // With the flag and a running listener, the task is cancelled and the port closed
            // unless a command list holds it. Without a running listener the port is closed
            // whatever the flag. With the flag false and a listener running, nothing happens and
            // the port stays with the listener.
            if (deallocateseriallistener && PassThruRunning)
            {
                try
                {
                    if (SerialListenerTask != null && SerialListenerTokenSource != null)
                    {
                        SerialListenerTokenSource.Cancel();
                        // The task reference is dropped without awaiting it; RX_Listener sees the
                        // cancel within its 25 ms wait.
                        SerialListenerTask = null;
                        SerialListenerTokenSource.Dispose();
                        SerialListenerTokenSource = null;
                    }
                    if (!CommandPortInUse)
                    {
                        try
                        {
                            if (_CMDPort != null)
                            {
                                if (_CMDPort.IsOpen)
                                {
                                    _CMDPort.Close();
                                }
                                _CMDPort.Dispose();
                            }
                            SerialPassThroughBuffer.Add(string.Format("{0} - Closed port {1}", DateTime.Now.ToString("HH:mm:ss.fff"), this.SerialListenerPort));
                        }
                        catch (Exception x)
                        {
                            SerialPassThroughBuffer.Add(string.Format("{0} Error closing listener port :{1}", DateTime.Now.ToString("HH:mm:ss.fff"), x.Message));
                        }
                        _CMDPort = null;
                        System.Threading.Thread.Sleep(150);
                    }
                }
                catch { }
            }
            else if (!PassThruRunning)
            {
                try
                {
                    {
                        if (_CMDPort != null)
                        {
                            if (_CMDPort.IsOpen)
                            {
                                _CMDPort.Close();
                            }
                            _CMDPort.Dispose();
                        }
                        CommsBuffer.Add(string.Format("{0} - Closed port {1}", DateTime.Now.ToString("HH:mm:ss.fff"), this.SerialListenerPort));
                    }
                }
                catch (Exception x)
                {
                    CommsBuffer.Add(string.Format("{0} Error closing command port :{1}", DateTime.Now.ToString("HH:mm:ss.fff"), x.Message));
                }
                _CMDPort = null;
                System.Threading.Thread.Sleep(150);
            }
        }

        /// <summary>
        /// RX_Listener  
        /// </summary>
        /// Loops until Cancellation requested, reads all RX traffic from the serial port and puts it on the AsyncObservableCollection property
        private void RX_Listener()
        {
            // Polls the shared port every 25 ms, splits incoming text on carriage returns, and
            // adds a line to the pass-through buffer each time the gathered text ends with a line
            // feed.
            int bytesToRead = 0;
            try
            {
                SerialPassThroughBuffer.Add("Serial listener started");
                StringBuilder processingBuffer = new StringBuilder(8092);
                char[] delim = { '\r' };
                while (!SerialListenerToken.IsCancellationRequested)
                {
                    // WaitOne returns true only once the listener token is cancelled, which ends
                    // the loop with a log line; a false return is the normal 25 ms tick.
                    if (!SerialListenerToken.WaitHandle.WaitOne(25))
                    {

                        if (_CMDPort != null)
                        {
                            if (_CMDPort.IsOpen)
                            {
                                if (_CMDPort.BaseStream.CanRead)
                                {
                                    if (_CMDPort.BytesToRead != 0)
                                    {
                                        bytesToRead = _CMDPort.BytesToRead;
                                        Byte[] buff = new Byte[bytesToRead];
                                        int nNumDataBytes = _CMDPort.BaseStream.Read(buff, 0, bytesToRead);

                                        if (nNumDataBytes <= bytesToRead)
                                        {
                                            // Carriage returns are removed by the split. Example:
                                            // OK followed by CR and LF splits into OK and a lone
                                            // LF, which are joined into OK plus LF and added as
                                            // one line.
                                            var Splitted = Encoding.ASCII.GetString(buff, 0, nNumDataBytes).Split(delim, StringSplitOptions.RemoveEmptyEntries);
                                            if (Splitted.Length != 0)
                                            {
                                                foreach (string s in Splitted)
                                                {
                                                    processingBuffer.Append(s);
                                                    // A chunk can end mid-line; the partial text waits
                                                    // in processingBuffer for the next read.
                                                    if (processingBuffer.ToString().EndsWith("\n"))
                                                    {
                                                        SerialPassThroughBuffer.Add(processingBuffer.ToString());
                                                        processingBuffer.Clear();
                                                    }
                                                }
                                            }

                                        }
                                        bytesToRead = 0;
                                    }
                                    if (SerialListenerToken.IsCancellationRequested == true)
                                    {
                                        ///> When user cancelled
                                        break;
                                    }
                                    continue;
                                }
                                else
                                {
                                    SerialPassThroughBuffer.Add("Unable to read from serial port, listener exiting.");
                                    break;
                                }
                            }
                            else
                            {
                                SerialPassThroughBuffer.Add("Serial port is closed, listener exiting.");
                                break;
                            }
                        }
                        else
                        {
                            SerialPassThroughBuffer.Add("Serial port is null, listener exiting.");
                            break;
                        }
                    }
                    else
                    {
                        SerialPassThroughBuffer.Add("Serial listener cancelled");
                        break;
                    }

                }
                // Text left without a closing line feed is only shown when the loop ended through
                // cancellation.
                if (SerialListenerToken.IsCancellationRequested && processingBuffer.ToString().Length > 0)
                {
                    ///>EOT, display what we've got
                    { SerialPassThroughBuffer.Add(processingBuffer.ToString()); }
                }
            }
            catch (Exception x)
            {
                SerialPassThroughBuffer.Add("Error in listener: " + x.ToString());
                SerialPassThroughBuffer.Add("Exiting listener");
                // An exception also clears PassThruRunning, so later command lists treat the port
                // as not held by a listener.
                this.PassThruRunning = false;
            }
        }
        private void SerialTX(Protocols.ISynchronousComms theMessage)
        {
            Protocols.Errors status = Protocols.Errors.FailedToOpenPort;
            string message = string.Empty;

            if (_CMDPort.IsOpen)
            {
                try
                {
                    // Stale input and output are discarded before each send, so the SerialRX that
                    // follows only sees bytes that arrive after this write.
                    if (_CMDPort.BytesToRead > 0)
                    {
                        _CMDPort.DiscardInBuffer();
                    }
                    if (_CMDPort.BytesToWrite > 0)
                    {
                        _CMDPort.DiscardOutBuffer();
                    }
                    string localmessage = "";
                    // Modbus messages are converted to device text commands; all others are sent
                    // as their TXMessage text unchanged.
                    if (theMessage is Protocols.DX80MH_ModbusMessage || theMessage is Protocols.DX80ModbusMessage)
                    {
                        localmessage = ConvertMessageToIXNORIARemoteReadWriteOrPassThru(theMessage);
                        CommsBuffer.Add("Converted to IXNORIA message: " + localmessage);
                    }
                    else
                    {
                        localmessage = theMessage.TXMessage;
                    }
                    // Same 63-modulo-64 rule as SendListenerTraffic.
                    if (localmessage.Count() % 64 == 63)
                    {
                        message = localmessage + "\r\r";
                    }
                    else
                    {
                        message = localmessage + "\r";
                    }
                    _CMDPort.Write(message);
                    status = Protocols.Errors.Success;
                }
                catch (TimeoutException)
                {
                    status = Protocols.Errors.Timeout;
                    message = "ERROR: TX Timeout";
                }
                catch (InvalidOperationException)
                {
                    status = Protocols.Errors.InvalidOperation;
                    message = "ERROR: TX Port closed";
                }
                catch (Exception x)
                {
                    // Messages for a missing or failed port map to InvalidOperation. TXRX then tries
                    // to reopen the port.
                    if (x.Message.ToLower().Contains("does not exist") || x.Message.ToLower().Contains("is not functioning"))
                    {
                        status = Protocols.Errors.InvalidOperation;
                    }
                    else
                    {
                        status = Protocols.Errors.TXFail;
                    }
                    message = "ERROR: TX Fail " + x.Message;
                }
                if (status != Protocols.Errors.Success)
                {
                    CommsBuffer.Add(message);
                }
                // With a listener running, the sent text, or the error, is also echoed to the
                // pass-through buffer.
                if (this.PassThruRunning)
                {
                    SerialPassThroughBuffer.Add(message);
                }
            }
            // If the port is closed, the status stays FailedToOpenPort and TXRX ends this message.
            theMessage.TXStatus = status;
        }
        /// <summary>
        /// Cancels out RS485 echo on the RS232 Unit to Unit bus
        /// </summary>
        /// <param name="numBytesSent">The number bytes sent.</param>
        private void PerformEchoCancellation(int numBytesSent)
        {
            // Estimates the send time as 8 bits per byte at the port's baud rate. Example: 20
            // bytes at 115200 baud is 14400 bytes/s, so 20 × 1000 / 14400 = 1 ms by integer
            // division.
            var bytesPerSecond = this._CMDPort.BaudRate / 8;
            var milliseconds = (numBytesSent * 1000) / bytesPerSecond;
            // An exact multiple of 25, including 0, is raised by 25; any other value is used as it
            // is.
            if (milliseconds % 25 == 0)
            {

                milliseconds += (25 - milliseconds % 25);
            }
            int maxRetries = 0;
            // Waits up to five such intervals for at least numBytesSent bytes to arrive, then
            // reads that many bytes and drops them; a read that fails is only logged.
            while (_CMDPort.BytesToRead < numBytesSent)
            {
                System.Threading.Thread.Sleep(milliseconds);
                maxRetries++;
                if (maxRetries == 5)
                {
                    break;
                }
            }
            byte[] buffer = new byte[numBytesSent];
            try
            {
                _CMDPort.Read(buffer, 0, numBytesSent);
            }
            catch (Exception x)
            {
                CommsBuffer.Add(string.Format("Error in echo cancellation {0}", x.ToString()));
            }
        }

        /// <summary>
        /// Polls every 25 ms for the first byte, keeps polling until the byte count stops changing
        /// between two polls, and reads all that is available as one reply.
        /// </summary>
        private void SerialRX(Protocols.ISynchronousComms theMessage)
        {
            int serialloop = 25; //Polling rate
            string message = "";
            // Modbus messages take a reply through ConvertIXNORIAResponseToMessage; their RXMessage
            // can't be set as text.
            bool isModbus = theMessage is Protocols.DX80ModbusMessage || theMessage is Protocols.DX80MH_ModbusMessage;
            // RXStatus is reset up front, so a reply that parses cleanly leaves None for TXRX to
            // pass on to ProcessRX.
            theMessage.RXStatus = Protocols.Errors.None;

            if (_CMDPort.IsOpen)
            {
                if (this.UseEchoCancellation)
                {
                    // Uses TXMessageBin's count as the number of echoed bytes to consume before
                    // the reply is read.
                    PerformEchoCancellation(theMessage.TXMessageBin.Count());
                }
                {
                    int startbytesavailable = 0;
                    int endbytesavailable = 0;
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    // The first wait lasts up to Timeout milliseconds; an
                    // InvalidOperationException, such as on a closed port, ends it with no bytes.
                    while (stopwatch.ElapsedMilliseconds < this.Timeout)
                    {
                        StopToken.WaitHandle.WaitOne(serialloop);
                        try
                        {
                            startbytesavailable = _CMDPort.BytesToRead;
                            if (startbytesavailable != 0)
                            {
                                startbytesavailable = _CMDPort.BytesToRead;
                                break;
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            startbytesavailable = 0;
                            break;
                        }

                    }
                    if (startbytesavailable != 0 && !StopToken.IsCancellationRequested)
                    {
                        StopToken.WaitHandle.WaitOne(serialloop);
                        try
                        {
                            endbytesavailable = _CMDPort.BytesToRead;
                            // Keeps waiting while the byte count still changes between two 25 ms
                            // polls, or while the read buffer is full, which is then drained into
                            // the reply. The reply is taken as complete once it has stopped
                            // growing, or once Timeout has passed since its first byte.
                            stopwatch.Restart();
                            while ((startbytesavailable != endbytesavailable || (startbytesavailable >= _CMDPort.ReadBufferSize || endbytesavailable >= _CMDPort.ReadBufferSize)) && stopwatch.ElapsedMilliseconds < this.Timeout)
                            {
                                if (endbytesavailable >= _CMDPort.ReadBufferSize)
                                {
                                    message += _CMDPort.ReadExisting();
                                }
                                startbytesavailable = _CMDPort.BytesToRead;
                                StopToken.WaitHandle.WaitOne(serialloop);
                                endbytesavailable = _CMDPort.BytesToRead;
                            }
                            // Whatever remains is read from the base stream and appended to any
                            // text drained while waiting.
                            int BytesToRead = _CMDPort.BytesToRead;
                            if (BytesToRead > 0 || message.Length > 0)
                            {
                                if (!StopToken.IsCancellationRequested)
                                {
                                    Byte[] buff = new Byte[BytesToRead];
                                    int nNumDataBytes = _CMDPort.BaseStream.Read(buff, 0, BytesToRead);
                                    message += Encoding.ASCII.GetString(buff, 0, nNumDataBytes);
                                    if (this.PassThruRunning)
                                    {
                                        SerialPassThroughBuffer.Add(message);
                                    }
                                    if (isModbus)
                                    {
                                        // Modbus replies are parsed, which sets RXStatus. Plain
                                        // messages keep the raw text, and a reply containing new
                                        // file creation error in any letter case gets
                                        // FailedFileCreation.
                                        ConvertIXNORIAResponseToMessage(theMessage, message);
                                    }
                                    else
                                    {
                                        theMessage.RXMessage = message;
                                        if (message.ToLower().Contains("new file creation error"))
                                        {
                                            theMessage.RXStatus = Protocols.Errors.FailedFileCreation;
                                        }
                                    }
                                }
                            }
                            // Cancellation overrides any parsed reply with TXFail, so TXRX leaves
                            // the retry loop.
                            if (StopToken.IsCancellationRequested)
                            {
                                ///> When user cancelled
                                this.CommsBuffer.Add("Cancellation requested");
                                if (!isModbus)
                                    theMessage.RXMessage = "BAD_COMMAND";
                                theMessage.RXStatus = Protocols.Errors.TXFail;
                            }

                        }
                        catch (InvalidOperationException)
                        {
                            this.CommsBuffer.Add("InvalidOperation");
                            theMessage.RXStatus = Protocols.Errors.TXFail;
                            if (!isModbus)
                                theMessage.RXMessage = "BAD_COMMAND";
                        }
                        catch (Exception x)
                        {
                            if (!isModbus)
                                theMessage.RXMessage = "BAD_COMMAND";
                            theMessage.RXStatus = Protocols.Errors.TXFail;
                            this.CommsBuffer.Add("Failed RX " + x.Message);
                        }
                    }
                    else if (stopwatch.ElapsedMilliseconds >= this.Timeout)
                    {
                        if (!isModbus)
                            theMessage.RXMessage = "TIME_OUT";
                        theMessage.RXStatus = Protocols.Errors.Timeout;
                        return;
                    }
                    else if (startbytesavailable == 0)
                    {
                        this.CommsBuffer.Add("Failed to recieve, no traffic on the port.");
                        theMessage.RXStatus = Protocols.Errors.NoResponse;
                        return;
                    }
                }
            }
            else
            {
                this.CommsBuffer.Add("Failed to recieve, port is closed.");
                message = "BAD_COMMAND";
                // A closed port reports InvalidOperation as the RX status, which TXRX does not
                // count as clean, so the message and the list stop.
                theMessage.RXStatus = Protocols.Errors.InvalidOperation;
            }
        }

        /// <summary>
        /// UDPs console listener async task allocate
        /// </summary>
        public bool AllocateUDPListener(int udpPortOverride)
        {
            bool result = false;
            try
            {
                // An override of zero or below uses the default UDP port set in the constructor.
                IPEndPoint ep = new IPEndPoint(UDPListenerIPAddress, udpPortOverride > 0 ? udpPortOverride : this._CMDudpPort);
                _UDPListener = new UdpClient();
                // Exclusive address use is set before Connect, which binds the client to a local
                // port and fixes the remote endpoint that Send uses.
                _UDPListener.ExclusiveAddressUse = true;
                _UDPListener.Connect(ep);
                Thread.Sleep(150);
                // Success only means the client was created and connected; for UDP that involves
                // no exchange with the device.
                result = true;
            }
            catch (Exception x)
            {
                CommsBuffer.Add("Failed to acquire UDP listener. " + x.Message);
            }
            return result;

        }
        public bool AllocateUDPListener()
        {
            return AllocateUDPListener(0);
        }

        public void DeAllocateUDPListener()
        {
            try
            {
                // Errors on close are swallowed, and the field keeps the closed client until
                // AllocateUDPListener replaces it.
                if (_UDPListener != null)
                {
                    _UDPListener.Close();
                    Thread.Sleep(150);
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets up the TCP connection.
        /// </summary>
        /// <param name="retries">The retries.</param>
        private void SetupTCPConnection(int retries = 3)
        {
            // Makes up to retries attempts with a 2.5 s pause after each failed one; a successful
            // connect breaks out before the pause. Example: three failed attempts take 7.5 s of
            // pauses plus the connect timeouts.
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    if (_CMDtcpClient != null)
                    {
                        if (_CMDtcpClient.Connected)
                        {
                            // An already connected client is replaced rather than reused, so every
                            // call makes a new socket.
                            _CMDtcpClient.Close();
                            _CMDtcpClient = new TcpClient();
                        }
                        _CMDtcpClient.ReceiveTimeout = this.CommandTimeout;
                        _CMDtcpClient.SendTimeout = this.CommandTimeout;
                        _CMDtcpClient.Connect(CommandIPAddress, CommandTCPPort);
                        // The stream is only taken after a successful connect; on failure
                        // _CMDnetworkStream keeps its earlier value.
                        _CMDnetworkStream = _CMDtcpClient.GetStream();
                        _CMDnetworkStream.ReadTimeout = this.CommandTimeout;
                        _CMDnetworkStream.WriteTimeout = this.CommandTimeout;
                        CommsBuffer.Add(String.Format("Connected on {0} : {1}", CommandIPAddress, CommandTCPPort));
                        break;
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    CommsBuffer.Add("Failed to open port on attempt " + (i + 1) + "/" + retries);
                }
                catch (System.ArgumentNullException)
                {
                    CommsBuffer.Add("Failed to acquire socket on attempt " + (i + 1) + "/" + retries);
                }
                catch (System.InvalidOperationException)
                {
                    CommsBuffer.Add("Network stream failure on attempt " + (i + 1) + "/" + retries);
                }
                Thread.Sleep(2500);
            }
        }


        /// <summary>
        /// UDP Sender
        /// </summary>
        /// <param name="ipstr"></param>        
        public async Task<bool> AcquireUDPListener(string ipstr, int udpPort = 0)
        {
            IPAddress ipaddy = new IPAddress(new byte[4] { 0, 0, 0, 0 });
            bool TXRXResult = false;
            // An address that fails to parse returns false without changing any UDP state.
            if (IPAddress.TryParse(ipstr, out ipaddy))
            {
                UDPListenerIPAddress = ipaddy;
                TXRXResult = AllocateUDPListener(udpPort);
                // The subscribe goes out right after connecting; only if every byte is sent are
                // the receive task and the one-second resubscribe timer started.
                TXRXResult = await Send(_UDPSubscribe);
                if (TXRXResult)
                {
                    _UDPTokenSource = new CancellationTokenSource();
                    _UDPListenerRXTask = UDP_Console_RX(_UDPTokenSource.Token);
                    _UDPTimer.Change(1000, 1000);
                }
            }
            return TXRXResult;
        }

        private void UDPResubscribe(Object state)
        {
            // Takes the lock that UnsubscribeFromUDPListener cancels under, so a resubscribe that is
            // under way when the timer stops is sent before the unsubscribe, or not at all.
            lock (_UDPTimer)
                if (!_UDPTokenSource.IsCancellationRequested)
                    Send(this._UDPSubscribe).Wait();
        }



        /// <summary>
        /// Unsubscribes from UDP listener and cancels the listener Task
        /// </summary>
        public async Task UnsubscribeFromUDPListener()
        {
            // Cancels the receive loop and stops the timer before unsubscribing, so no resubscribe
            // can follow the UnsubscribeToUDPConsole message.
            lock (_UDPTimer)
            {
                _UDPTokenSource.Cancel();
                _UDPTimer.Change(-1, -1);
            }
            Protocols.IXNORIAMessage unsubmsg = new Protocols.IXNORIAMessage()
            {
                TXCommandEnum = Protocols.IXNORIAMessage.APICommand.UnsubscribeToUDPConsole
            };
            // The unsubscribe is sent, then the receive task is awaited; it ends at its next loop
            // check after the cancel above.
            await Send(unsubmsg);
            await this._UDPListenerRXTask;
            DeAllocateUDPListener();
            // Must only run after AcquireUDPListener has started the listener, because the token
            // source and the receive task are used without null checks.
            _UDPTokenSource.Dispose();
            _UDPListenerRXTask = null;
        }

        /// <summary>
        /// Sends the message's TXMessage as ASCII in one datagram to the connected endpoint. The
        /// result is true only when every byte is reported sent, and any exception is logged to
        /// UDPBuffer and gives false.
        /// </summary>
        public async Task<bool> Send(Protocols.ISynchronousComms theMessage)
        {
            bool Result = true;
            try
            {
                var message = Encoding.ASCII.GetBytes(theMessage.TXMessage);
                Result = (await _UDPListener.SendAsync(message, message.Count())) == message.Count();
            }
            catch (Exception x)
            {
                this.UDPBuffer.Add("UDP console error " + x.Message);
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// The async UDP receive header
        /// </summary>
        public async Task UDP_Console_RX(CancellationToken ct)
        {
            IPEndPoint ep = new IPEndPoint(UDPListenerIPAddress, this._CMDudpPort);
            List<byte> serialconsolebuffer = new List<byte>();
            Stopwatch rxtimer = new Stopwatch();

            // Adds what is held to UDPBuffer as one console entry.
            void Flush()
            {
                this.UDPBuffer.Add(new string(Encoding.ASCII.GetChars(serialconsolebuffer.ToArray())));
                serialconsolebuffer.Clear();
                rxtimer.Reset();
            }

            // Loops until cancelled, awaiting a datagram only when one is already available and
            // otherwise waiting 125 ms on the token, so a cancel is seen within one wait.
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    if (_UDPListener.Available > 0)
                    {
                        var result = await _UDPListener.ReceiveAsync();

                        if (result.Buffer.Count() > 0)
                        {
                            serialconsolebuffer.AddRange(result.Buffer);

                            // The first datagram starts a 125 ms timer. Data is flushed when a
                            // later datagram arrives after that time, or once 125 ms pass with
                            // nothing more (below), so bursts are joined into one console entry.
                            if (!rxtimer.IsRunning)
                            {
                                rxtimer.Start();
                                continue;
                            }
                            else
                            {
                                if (rxtimer.ElapsedMilliseconds > 125)
                                {
                                    Flush();
                                    continue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The blocking wait runs on a pool thread, so this async loop does not
                        // block the thread that awaits it.
                        await Task.Run(() => ct.WaitHandle.WaitOne(125));
                        if (_UDPListener.Available == 0 && serialconsolebuffer.Count > 0)
                        {
                            Flush();
                        }
                    }
                }
                catch (Exception x)
                {
                    // Errors are logged and the loop goes on.
                    UDPBuffer.Add("Error in UDP console receive " + x.Message);
                }
            }
        }

        #region Connection variables

        private int _CMDudpPort;
        /// <summary>
        /// Stream of the current TCP or VPN client; SetupTCPConnection and AcquireVPNConnection
        /// replace it on each successful connect.
        /// </summary>
        private NetworkStream _CMDnetworkStream;
        private TcpClient _CMDtcpClient;
        /// <summary>
        /// The one serial port object shared by command traffic and the pass-through listener;
        /// CommandPortInUse and PassThruRunning decide which of them may open or close it.
        /// </summary>
        private System.IO.Ports.SerialPort _CMDPort;
        /// <summary>
        /// Set by each media handler just before TXRX, which sends and receives only through these
        /// two delegates.
        /// </summary>
        private Action<Protocols.ISynchronousComms> _SendData;
        private Action<Protocols.ISynchronousComms> _ReceiveData;
        /// <summary>
        /// Time measured against VPN_INACTIVITY_TIMEOUT by VPNComms; started by
        /// AcquireVPNConnection and after each list, and stopped while a list is sent.
        /// </summary>
        private Stopwatch _VPNTimer;
        private Random _BackOff;
        /// <summary>
        /// Owned by AllocateSerialListener; DeAllocateSerialPort cancels, disposes and clears it,
        /// and Dispose cancels it.
        /// </summary>
        private CancellationTokenSource SerialListenerTokenSource;
        private Task SerialListenerTask;

        #endregion

        #region ethernet methods

        private void TCPTX(Protocols.ISynchronousComms theMessage)
        {
            Protocols.Errors status = Protocols.Errors.FailedToOpenPort;
            string message = string.Empty;
            try
            {
                // A client that is not connected reports FailedToOpenPort, which TXRX treats as
                // final for the message.
                if (_CMDtcpClient.Connected)
                {
                    string localmessage = "";
                    if (theMessage is Protocols.DX80MH_ModbusMessage || theMessage is Protocols.DX80ModbusMessage)
                    {
                        localmessage = ConvertMessageToIXNORIARemoteReadWriteOrPassThru(theMessage);
                        CommsBuffer.Add("Converted to IXNORIA message: " + localmessage);
                    }
                    else
                    {
                        localmessage = theMessage.TXMessage;
                    }
                    // Appends a single carriage return, without the 63-modulo-64 doubling used on
                    // serial.
                    byte[] outbytes = System.Text.Encoding.ASCII.GetBytes(localmessage + "\r");
                    _CMDnetworkStream.Write(outbytes, 0, outbytes.Length);
                    status = Protocols.Errors.Success;
                }
                else
                {
                    message = "TCP TX failed.  Not connected.";
                    status = Protocols.Errors.FailedToOpenPort;
                }
            }
            catch (System.ArgumentException)
            {
                message = "Argument null exception from TCP TX.";
                status = Protocols.Errors.TXFail;
            }
            catch (System.IO.IOException)
            {
                // An IOException, which includes write timeouts, is reported as Timeout, so TXRX
                // flushes the stream and retries.
                message = "Timeout or invalid TCP port from TCP TX";
                status = Protocols.Errors.Timeout;
            }
            catch (System.ObjectDisposedException)
            {
                message = "TCP port doesn't exist.";
                status = Protocols.Errors.FailedToOpenPort;
            }
            if (!string.IsNullOrEmpty(message))
            {
                CommsBuffer.Add(message);
            }
            theMessage.TXStatus = status;
        }

        private void TCPRX(Protocols.ISynchronousComms theMessage)
        {
            int nNumDataBytes = 0;
            // One Read takes whatever has arrived, up to the client's receive buffer size, and
            // that is taken as the whole reply.
            Byte[] m_serverBuffer = new byte[_CMDtcpClient.ReceiveBufferSize];
            try
            {
                nNumDataBytes = _CMDnetworkStream.Read(m_serverBuffer, 0, _CMDtcpClient.ReceiveBufferSize);
            }
            catch (SocketException x)
            {
                if (x.InnerException.ToString().Contains("timeout"))
                {
                    m_serverBuffer = System.Text.Encoding.ASCII.GetBytes("TIME");
                }
            }
            catch (System.IO.IOException)
            {
                // A read timeout is turned into the text "TIME", which ParseIXNORIAError maps to
                // TIMEOUT. Plain messages get "TIME" as their reply.
                var result = "TIME";
                m_serverBuffer = System.Text.Encoding.ASCII.GetBytes(result);
                nNumDataBytes = result.Length;
            }

            // The decoded buffer is cut to the number of bytes read, so unused buffer space is
            // left out of the reply.
            var rxstring = System.Text.Encoding.ASCII.GetString(m_serverBuffer).Substring(0, nNumDataBytes);
            if (theMessage is Protocols.DX80ModbusMessage || theMessage is Protocols.DX80MH_ModbusMessage)
            {
                ConvertIXNORIAResponseToMessage(theMessage, rxstring);
            }
            else
            {
                // Plain messages keep the raw text, and this path does not set RXStatus.
                theMessage.RXMessage = rxstring;
            }
        }
        /// <summary>
        /// VPNs the TX.
        /// </summary>
        /// <param name="theMessage">The message.</param>
        private void VPNTX(Protocols.ISynchronousComms theMessage)
        {
            Protocols.Errors status = Protocols.Errors.FailedToOpenPort;
            string message = string.Empty;
            try
            {
                string localmessage = "";
                if (theMessage is Protocols.DX80MH_ModbusMessage || theMessage is Protocols.DX80ModbusMessage)
                {
                    localmessage = ConvertMessageToIXNORIARemoteReadWriteOrPassThru(theMessage);
                }
                else
                {
                    localmessage = theMessage.TXMessage;
                }
                byte[] outbytes = System.Text.Encoding.ASCII.GetBytes(localmessage + "\r");
                _CMDnetworkStream.Write(outbytes, 0, outbytes.Length);
                // After writing, waits VPN_SLEEP_AFTER_TX on the stop token before VPNRX reads; a
                // cancel cuts the wait short.
                if (!StopToken.IsCancellationRequested)
                {
                    StopToken.WaitHandle.WaitOne(VPN_SLEEP_AFTER_TX);
                }
                else
                {
                    status = Protocols.Errors.FailedToOpenPort;
                }
                // Any send that does not throw is reported as Success, including one where
                // cancellation was already requested.
                status = Protocols.Errors.Success;
            }
            catch (System.NullReferenceException)
            {
                // A null stream, as when no VPN connection was ever made, lands here and is
                // reported as InvalidOperation.
                message = "Failed to open socket.  Aborting.";
                status = Protocols.Errors.InvalidOperation;
            }
            catch (SocketException)
            {
                message = "Device closed vpn connection.  Attempting to reconnect.";
                // Reconnects at once with up to three attempts but still reports FailedToOpenPort,
                // so TXRX stops the list; the next list can use the new socket.
                AcquireVPNConnection();
                status = Protocols.Errors.FailedToOpenPort;
            }

            catch (ArgumentException)
            {
                message = "Argument null exception from VPN TCP TX.";
                status = Protocols.Errors.TXFail;
            }
            catch (System.IO.IOException x)
            {
                // An IOException without an inner SocketException keeps the status
                // FailedToOpenPort.
                if (x.InnerException is SocketException)
                {
                    switch ((x.InnerException as SocketException).ErrorCode
)
                    {
                        // A connection reset or a socket that is not connected makes the code
                        // reconnect. The status stays FailedToOpenPort either way, so TXRX ends this
                        // message.
                        case 10054:
                        case 10057:
                            message = "In VPN TX, not connected to device.  Attempting to reconnect.";
                            AcquireVPNConnection();
                            if (_CMDtcpClient != null && _CMDtcpClient.Connected)
                            {
                                status = Protocols.Errors.FailedToOpenPort;
                            }
                            else
                            {
                                status = Protocols.Errors.FailedToOpenPort;
                            }
                            break;
                        // This code and any unlisted one are reported as Timeout, so TXRX flushes
                        // the stream and repeats the message.
                        case 10060:
                            status = Protocols.Errors.Timeout;
                            break;
                        default:
                            status = Protocols.Errors.Timeout;
                            break;
                    }
                }
            }
            catch (System.ObjectDisposedException)
            {
                message = "TCP port doesn't exist.";
                status = Protocols.Errors.FailedToOpenPort;
            }
            if (!string.IsNullOrEmpty(message))
            {
                CommsBuffer.Add(message);
            }
            theMessage.TXStatus = status;
        }

        /// <summary>
        /// VPNs the RX.
        /// </summary>
        /// <param name="theMessage">The message.</param>
        private void VPNRX(Protocols.ISynchronousComms theMessage)
        {
            int nNumDataBytes = 0;
            // Same single-read approach as TCPRX; connection errors reconnect and substitute the
            // placeholder text chosen below.
            Byte[] m_serverBuffer = new byte[_CMDtcpClient.ReceiveBufferSize];
            try
            {
                nNumDataBytes = _CMDnetworkStream.Read(m_serverBuffer, 0, _CMDtcpClient.ReceiveBufferSize);
            }
            catch (SocketException x)
            {
                if (x.InnerException.ToString().Contains("timeout"))
                {
                    m_serverBuffer = System.Text.Encoding.ASCII.GetBytes("TIME");
                }
            }
            catch (System.IO.IOException x)
            {
                if (x.InnerException is SocketException)
                {
                    var sock = x.InnerException as SocketException;
                    switch (sock.ErrorCode)
                    {
                        // When the reconnect works, the reply is reported as "TIME" so the message
                        // is treated as timed out. Otherwise it is reported as BAD_SEQUENCE, which
                        // ends in BadData.
                        case 10054:
                        case 10057:
                            CommsBuffer.Add("In VPN RX, not connected to device.  Attempting to reconnect.");
                            AcquireVPNConnection();
                            if (_CMDtcpClient != null && _CMDtcpClient.Connected)
                            {
                                var result = "TIME";
                                m_serverBuffer = System.Text.Encoding.ASCII.GetBytes(result);
                                nNumDataBytes = result.Length;
                            }
                            else
                            {
                                var result = "BAD_SEQUENCE";
                                m_serverBuffer = System.Text.Encoding.ASCII.GetBytes(result);
                                nNumDataBytes = result.Length;
                            }
                            break;
                        case 10060:
                            // Other socket errors are reported as TIME_OUT. Its text contains
                            // TIME, so it too maps to Timeout.
                            var resulttimeout = "TIME_OUT";
                            m_serverBuffer = System.Text.Encoding.ASCII.GetBytes(resulttimeout);
                            nNumDataBytes = resulttimeout.Length;
                            break;
                        default:
                            var resultdefault = "TIME_OUT";
                            m_serverBuffer = System.Text.Encoding.ASCII.GetBytes(resultdefault);
                            nNumDataBytes = resultdefault.Length;
                            break;
                    }
                }
            }
            // The decoded buffer is cut to the bytes read or to the placeholder length set above.
            var rxstring = System.Text.Encoding.ASCII.GetString(m_serverBuffer).Substring(0, nNumDataBytes);
            if (theMessage is Protocols.DX80ModbusMessage || theMessage is Protocols.DX80MH_ModbusMessage)
            {
                ConvertIXNORIAResponseToMessage(theMessage, rxstring);
            }
            else
            {
                theMessage.RXMessage = rxstring;
            }
        }

        /// <summary>
        /// Acquires the VPN connection for spotty packet loss type networks, generally Verizon.
        /// The IXNORIA will only allow a connection for a given IP for a period of time, then it will be closed
        /// presumably due to inactivity, so always set TCP_TIMEOUT to be less than the closed inactivity time
        /// </summary>
        /// <param name="retries">The retries.</param>
        private void AcquireVPNConnection(int retries = 3)
        {
            // The client being replaced is closed first, and its stream with it.
            _CMDtcpClient?.Close();
            // The new client gets CommandTimeout for sends and receives, and a linger option with
            // lingering turned off, so Close returns without waiting for unsent data.
            _CMDtcpClient = new TcpClient();
            _CMDtcpClient.ReceiveTimeout = this.CommandTimeout;
            _CMDtcpClient.SendTimeout = this.CommandTimeout;
            _CMDtcpClient.LingerState = new LingerOption(false, 0);
            // Makes up to retries attempts on the same client object, with a 10 s pause after each
            // failed one; the idle timer starts once connected. Example: three failures take 30 s
            // of pauses.
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    _CMDtcpClient.Connect(CommandIPAddress, CommandTCPPort);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    CommsBuffer.Add("Failed to open port.");
                }
                catch (System.ArgumentNullException)
                {
                    CommsBuffer.Add("Failed to acquire socket.");
                }
                catch (System.InvalidOperationException)
                {
                    CommsBuffer.Add("Network stream failure.");
                }
                if (_CMDtcpClient.Connected)
                {
                    _CMDnetworkStream = _CMDtcpClient.GetStream();
                    _CMDnetworkStream.ReadTimeout = this.CommandTimeout;
                    _CMDnetworkStream.WriteTimeout = this.CommandTimeout;
                    _VPNTimer.Start();
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(10000);
                }
            }
        }

        private void FreeVPNConnection()
        {
            // Acts only while the current type is VPN, so the CommandConnection setter, which
            // calls it before changing the type, drops the socket only when leaving or reassigning
            // VPN.
            if (_CMDisConnected == ConnectionType.VirtualPrivateNetwork)
            {
                _VPNTimer.Stop();
                if (_CMDtcpClient != null)
                {
                    _CMDtcpClient.Close();
                    // The client is closed and cleared, so VPNComms takes the not-connected branch
                    // and reconnects on its next use.
                    _CMDtcpClient = null;
                }
                if (_CMDnetworkStream != null)
                {
                    _CMDnetworkStream.Close();
                    _CMDnetworkStream.Dispose();
                    Thread.Sleep(150);
                }
            }
        }

        #endregion ethernet methods
    }
}
