/*
 * Sends lists of ISynchronousComms messages over a serial port or a TCP socket, one at a time, and
 * stores each reply and status back in the message. SerialSynchronousTXRX chooses the transport
 * from Connection and binds _SendData and _ReceiveData to SerialTX/SerialRX or TCPTX/TCPRX. It
 * then opens a one-off link or reuses the one PersistentComms opened, and hands the list to TXRX,
 * which runs retries, timeout back-off and line-silence gaps and asks each message's ProcessRX
 * whether to go on. On the VPN kinds of link, messages other than IXNORIAMessage are rewritten as
 * IXNORIA CMD text, and RSP replies are turned back into the message's text or byte form.
 * PersistentComms opens and closes the link for whatever Connection holds at that moment, changing
 * Connection while persistent closes the old link first, and every step is logged as text in
 * CommsBuffer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Protocols;
using Comms;

namespace x86UCT
{
    /// <summary>
    /// One instance holds one serial port (_thePort), one TCP client with its stream (_tcpClient,
    /// _networkStream), the current StopToken and the _SendData/_ReceiveData delegates; every
    /// transfer reads and overwrites these same fields, so one call leaves them in place for the
    /// next.
    /// </summary>
    public class CommsInterface : IBaseComms, ISerialMedia, ITCPMedia, IDisposable
    {
        /// <summary>
        /// Each member's value is the rate in bits per second; these are the same six steps the
        /// BaudRate setter rounds any requested rate to.
        /// </summary>
        public enum BaudRates : uint
        {
            a1200 = 1200,
            a2400 = 2400,
            a9600 = 9600,
            a19200 = 19200,
            a38400 = 38400,
            a115200 = 115200
        };

        /// <summary>
        /// Turns the ParityWrapper value given to the Parity property into the System.IO.Ports
        /// value that SetupSerialPort hands to the port.
        /// </summary>
        private static Dictionary<ParityWrapper, Parity> ParityMap { get; set; }

        /// <summary>
        /// Reverse of ParityMap, read by the Parity getter so callers get the wrapper type back
        /// rather than the System.IO.Ports enum.
        /// </summary>
        private static Dictionary<Parity, ParityWrapper> MapToParityWrapper { get; set; }
        /// <summary>
        /// Fills both maps in matching pairs for all five parity modes, so each mode round-trips
        /// through the Parity property. A ParityWrapper value with no entry here makes the Parity
        /// setter throw KeyNotFoundException.
        /// </summary>
        static CommsInterface()
        {
            ParityMap = new Dictionary<ParityWrapper, Parity>();
            MapToParityWrapper = new Dictionary<Parity, ParityWrapper>();
            ParityMap.Add(ParityWrapper.None, System.IO.Ports.Parity.None);
            MapToParityWrapper.Add(System.IO.Ports.Parity.None, ParityWrapper.None);
            ParityMap.Add(ParityWrapper.Even, System.IO.Ports.Parity.Even);
            MapToParityWrapper.Add(System.IO.Ports.Parity.Even, ParityWrapper.Even);
            ParityMap.Add(ParityWrapper.Odd, System.IO.Ports.Parity.Odd);
            MapToParityWrapper.Add(System.IO.Ports.Parity.Odd, ParityWrapper.Odd);
            ParityMap.Add(ParityWrapper.Space, System.IO.Ports.Parity.Space);
            MapToParityWrapper.Add(System.IO.Ports.Parity.Space, ParityWrapper.Space);
            ParityMap.Add(ParityWrapper.Mark, System.IO.Ports.Parity.Mark);
            MapToParityWrapper.Add(System.IO.Ports.Parity.Mark, ParityWrapper.Mark);
        }
        /// <summary>
        /// Defaults go straight into the backing fields, skipping the clamping and the open/close
        /// side effects of the Connection, PersistentComms, Timeout and BaudRate setters. The
        /// result is a Serial link at 19200 baud, no parity, 500 ms timeout, 4 retries, TCP port
        /// 8844 and 55 ms line silence, with nothing opened.
        /// </summary>
        public CommsInterface()
        {
            _ipAddress = new IPAddress(0);
            CommsBuffer = new AsyncObservableCollection<string>();
            _commPort = "";
            _baudRate = 19200;
            _parity = System.IO.Ports.Parity.None;
            _connection = ConnectionType.Serial;
            _timeOut = SERIAL_TIMEOUT;
            _retries = 4;
            _tcpPort = 8844;
            _Persistent = false;
            _VPNTimer = new Stopwatch();
            _RXProcesingTimer = new Stopwatch();
            // Goes through the setter, which keeps the value at 1 or more; the same value is also
            // sent to the IXNORIA as the silence field of CMD0007 commands.
            LineSilence = 55;
            _BackOff = new Random();
            IgnoreCancellation = false;
            // _VPNSleepAfterTX already holds 20000 from its initializer, so this keeps the 20 s
            // pause that TCPTX applies on VPN_IXNORIA.
            VPNSleepTime = _VPNSleepAfterTX;
            UseVPNSleep = false;
            // With ExponentialBackOff a reply timeout in TXRX waits before the next try; with any
            // other policy the retry follows straight away.
            TimeoutPolicy = TimeoutPolicy.ExponentialBackOff;
        }

        /// <summary>
        /// Transmit and recieve a list of messages
        /// </summary>
        /// <param name="messageList">Collection of messages to send</param>
        public void SerialSynchronousTXRX(IEnumerable<ISynchronousComms> messageList, CancellationToken? ct, bool echoCancellation)
        {
            // With no token passed, a default CancellationToken, which can never be cancelled, is
            // stored, and IgnoreCancellation makes every later check skip the token and wait with
            // Thread.Sleep instead.
            StopToken = ct ?? new CancellationToken();
            IgnoreCancellation = ct == null;
            if (_connection == ConnectionType.Serial || _connection == ConnectionType.VPN)
            {
                // The port name must be listed by the system at this moment; if it is not, the
                // call returns without sending, logging or touching any message status. The VPN
                // link kind goes over the serial port too, so it passes the same check.
                if (System.IO.Ports.SerialPort.GetPortNames().Contains(_commPort))
                {
                    // Echo removal is only in force for this call; it is switched off again after
                    // the port work, whether or not the port opened.
                    EchoCancellation = echoCancellation;
                    _SendData = SerialTX;
                    _ReceiveData = SerialRX;
                    if (!_Persistent)
                    {
                        // Non-persistent mode opens a fresh port per call and the using block
                        // disposes it afterwards. After the block _thePort still refers to the
                        // disposed port; PersistentComms creates a new SerialPort before relying
                        // on it again.
                        using (_thePort = new SerialPort())
                        {
                            // SetupSerialPort reuses the _thePort just created, applies the
                            // current settings and opens it; it logs instead of throwing, so the
                            // IsOpen test below decides whether anything is sent.
                            SetupSerialPort();
                            if (_thePort != null && _thePort.IsOpen)
                            {
                                TXRX(messageList);
                            }
                            else
                            {
                                CommsBuffer.Add("Failed to open serial port");
                            }
                        }
                    }
                    else
                    {
                        // Persistent mode expects PersistentComms to have opened the port already;
                        // a port that has since closed is only reported here, not reopened.
                        if (_thePort != null && _thePort.IsOpen)
                        {
                            TXRX(messageList);
                        }
                        else
                        {
                            CommsBuffer.Add("Serial port closed");
                        }
                    }
                    EchoCancellation = false;
                }
            }
            else if (_connection == ConnectionType.TCP_IP || _connection == ConnectionType.TCP_IP_VPN || _connection == ConnectionType.VPN_IXNORIA)
            {
                // TCP_IP sends raw frames; TCP_IP_VPN and VPN_IXNORIA make TCPTX and TCPRX
                // translate to and from IXNORIA text.
                _SendData = TCPTX;
                _ReceiveData = TCPRX;
                if (!_Persistent)
                {
                    // A one-off socket: SetupTCPConnection connects this new client and stores its
                    // stream in _networkStream, and the using block disposes the client once TXRX
                    // returns.
                    using (_tcpClient = new TcpClient())
                    {
                        SetupTCPConnection();
                        if (_networkStream != null && _tcpClient != null && _tcpClient.Connected)
                        {
                            TXRX(messageList);
                        }
                        else
                        {
                            CommsBuffer.Add("Failed to open TCP connection");
                        }
                    }
                }
                else
                {
                    // Persistent TCP_IP and TCP_IP_VPN reuse the socket opened by PersistentComms;
                    // a dropped socket is reported, not reconnected.
                    if (Connection == ConnectionType.TCP_IP || Connection == ConnectionType.TCP_IP_VPN)
                    {
                        if (_networkStream != null && _tcpClient != null && _tcpClient.Connected)
                        {
                            TXRX(messageList);
                        }
                        else
                        {
                            CommsBuffer.Add("TCP connection closed");
                        }
                    }
                    else if (Connection == ConnectionType.VPN_IXNORIA)
                    {
                        // After 90 s without a transaction the IXNORIA link is rebuilt before use. The
                        // timer only restarts after a transaction that went through on a connected
                        // socket.
                        if (_VPNTimer.ElapsedMilliseconds >= VPN_INACTIVITY_TIMEOUT)
                        {
                            // SetupTCPConnection closes a still-connected client and connects a
                            // new one, or calls Connect again on the existing client if it is no
                            // longer connected.
                            SetupTCPConnection();
                        }
                        if (_networkStream != null && _tcpClient != null && _tcpClient.Connected)
                        {
                            TXRX(messageList);
                            // Reset followed by Start makes the 90 s idle count begin again from
                            // the end of this transaction.
                            _VPNTimer.Reset();
                            _VPNTimer.Start();
                        }
                        else
                        {
                            CommsBuffer.Add("VPN connection closed");
                        }

                    }
                }
            }
            else if (_connection == ConnectionType.None)
            {
                // None only logs a hint; no message status is changed.
                CommsBuffer.Add("Connect to a device first!");
            }
        }

        /// <summary>
        /// Transmit and recieve a list of messages
        /// </summary>
        /// <param name="messageList">Collection of messages to send</param>
        public void SynchronousTXRX(IEnumerable<ISynchronousComms> messageList, CancellationToken? ct)
        {
            // Same path as SerialSynchronousTXRX with echo removal off; it serves TCP links as
            // well, since the transport is picked from Connection inside.
            SerialSynchronousTXRX(messageList, ct, false);
        }

        /// <summary>
        /// Setup the serial port based on what the user has defined
        /// </summary>
        private void SetupSerialPort()
        {
            // Every failure is caught and logged, never rethrown, so callers check IsOpen
            // afterwards. Only the name, baud rate, parity and timeouts are set; data bits, stop
            // bits and handshake keep the SerialPort defaults.
            try
            {
                // Non-persistent calls arrive with a port already created by their using block; a
                // new one is only built when the field is empty.
                if (_thePort == null)
                {
                    _thePort = new SerialPort();
                }
                _thePort.PortName = SerialPort;
                // BaudRate is at most 115200 after its setter, so the conversion to int cannot
                // overflow.
                _thePort.BaudRate = Convert.ToInt32(BaudRate);
                _thePort.Parity = _parity;
                // Timeout is in milliseconds; a read or write that takes longer throws
                // TimeoutException, which SerialTX maps to Errors.Timeout.
                _thePort.ReadTimeout = Timeout;
                _thePort.WriteTimeout = Timeout;
                _thePort.Open();
                CommsBuffer.Add("Opened " + SerialPort);
            }
            catch (Exception ex)
            {
                // Exception types are compared exactly, not with is, so a subclass of any of these
                // types falls through to the general message that names its type.
                if (ex.GetType() == typeof(UnauthorizedAccessException))
                {
                    CommsBuffer.Add("Unable to access port");
                }
                else if (ex.GetType() == typeof(ArgumentException) || ex.GetType() == typeof(ArgumentOutOfRangeException))
                {
                    CommsBuffer.Add("Invalid port specified");
                }
                else if (ex.GetType() == typeof(IOException))
                {
                    CommsBuffer.Add("Port is in an invalid state");
                }
                else if (ex.GetType() == typeof(InvalidOperationException))
                {
                    CommsBuffer.Add("Port is in use by another application");
                }
                else
                {
                    CommsBuffer.Add("General error accessing the port.  Please try again." + ex.GetType().ToString());
                }
            }
        }
        /// <summary>
        /// Setup the TCP/IP Connection parameters
        /// </summary>
        private void SetupTCPConnection()
        {
            // Nothing happens when _tcpClient is null, so the caller must create the client first,
            // as SerialSynchronousTXRX and PersistentComms do. Only SocketException,
            // ArgumentNullException and InvalidOperationException are caught and logged; any other
            // exception goes up to the caller.
            try
            {
                if (_tcpClient != null)
                {
                    // A connected client is closed and replaced so the reconnect starts on a fresh
                    // socket; this is how an idle VPN_IXNORIA link gets rebuilt.
                    if (_tcpClient.Connected)
                    {
                        _tcpClient.Close();
                        _tcpClient = new TcpClient();
                    }
                    // Timeouts are set on the client before Connect and again on the stream
                    // afterwards, both from the current Timeout in milliseconds.
                    _tcpClient.ReceiveTimeout = Timeout;
                    _tcpClient.SendTimeout = Timeout;
                    _tcpClient.Connect(Address, Port);
                    // TCPTX, TCPRX, TXRX and the Timeout setter all use this stream field; it is
                    // only replaced when a connect reaches this line.
                    _networkStream = _tcpClient.GetStream();
                    _networkStream.ReadTimeout = Timeout;
                    _networkStream.WriteTimeout = Timeout;
                    CommsBuffer.Add(string.Format("Connected on {0} : {1}", Address, Port));
                }
            }
            catch (SocketException)
            {
                // Connect throws SocketException when the remote end refuses or cannot be reached;
                // _networkStream then keeps whatever it held before.
                CommsBuffer.Add("Failed to open port.");
            }
            catch (ArgumentNullException)
            {
                CommsBuffer.Add("Failed to acquire socket.");
            }
            catch (InvalidOperationException)
            {
                CommsBuffer.Add("Network stream failure.");
            }
        }

        /// <summary>
        /// Messages to Modbus address 200 or 201 become remote read or write commands; every other
        /// address goes through the CMD0007 passthrough form.
        /// </summary>
        private const int IXNORIABaseboardSLID = 200;
        private const int DXMLCDSLID = 201;

        /// <summary>
        /// Wraps any message in a CMD0007 command: payload length, Timeout, LineSilence, serial
        /// mode 1, a broadcast flag, then the payload. For example, text ABC with Timeout 500 and
        /// LineSilence 55 that expects a reply gives CMD00073,500,55,1,0,ABC.
        /// </summary>
        private string ConvertMessageToIXNORIAPassthrough(ISynchronousComms themessage)
        {
            StringBuilder sb = new StringBuilder();

            int serialMode = 1;
            int broadcastOperation = 0;
            // The broadcast flag is 1 exactly when the message expects no reply, and 0 otherwise.
            if (!themessage.ExpectsResponse)
            {
                broadcastOperation = 1;
            }


            if (themessage.MessageFormat == PacketFormat.Text)
            {
                sb.Append(String.Format("CMD0007{0},{1},{2},{3},{4},{5}", themessage.TXMessage.Length.ToString(),
                                                                      Timeout.ToString(),
                                                                      LineSilence.ToString(),
                                                                      serialMode.ToString(),
                                                                      broadcastOperation.ToString(),
                                                                      themessage.TXMessage));
            }
            else
            {
                // Binary payloads go out as upper-case hex, two characters per byte, and the
                // length field counts those characters: the bytes 01 03 become 0103 with length 4.
                StringBuilder byteTXBuilder = new StringBuilder();
                foreach (byte b in themessage.TXMessageBin)
                {
                    byteTXBuilder.Append(b.ToString("X2"));
                }

                sb.Append(String.Format("CMD0007{0},{1},{2},{3},{4},{5}", (themessage.TXMessageBin.Count * 2).ToString(),
                                                                      Timeout.ToString(),
                                                                      LineSilence.ToString(),
                                                                      serialMode.ToString(),
                                                                      broadcastOperation.ToString(),
                                                                      byteTXBuilder.ToString()));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Chooses between a remote register command and passthrough by the Modbus address, logs
        /// the result, and returns the text without a line terminator; SerialTX appends the
        /// carriage return itself.
        /// </summary>
        private string ConvertMessageToIXNORIARemoteReadWriteOrPassThru(ISynchronousComms themessage)
        {
            StringBuilder sb = new StringBuilder();

            //
            // table 7-19
            // --> if Read or Write done remote <--
            // check SLID and map
            // otherse use passthru message builder
            //
            if (((themessage as Protocols.DX80ModbusMessage)?.Address == IXNORIABaseboardSLID) ||
                ((themessage as Protocols.DX80ModbusMessage)?.Address == DXMLCDSLID))
            {
                // Only a DX80ModbusMessage reaches this branch, since the null-conditional address
                // test above yields null for any other message type.
                var transaction = themessage as Protocols.DX80ModbusMessage;
                string cmd = "CMD000";
                // ReadHolding becomes CMD0003 and WriteMultiple CMD0004; any other command leaves
                // cmd as CMD000 with no digit.
                switch (transaction.TXCommandEnum)
                {
                    case Protocols.DX80ModbusMessage.Command.ReadHolding:
                        cmd += "3"; // remote read
                        break;
                    case Protocols.DX80ModbusMessage.Command.WriteMultiple:
                        cmd += "4"; // remote write
                        break;

                }
                // Fields are start register plus one, register count, address, a fixed 0 and
                // Timeout. A read of 2 registers from register 9 at address 200 with Timeout 500
                // gives CMD000310,2,200,0,500.
                sb.Append(String.Format("{0}{1},{2},{3},{4},{5}",
						    cmd,
                            transaction.TXStartRegister + 1,  // register zero compensation
						    transaction.TXRegisterCount,
						    transaction.Address,
						    0, // unknown parameter, ignored by baseboard
						    Timeout.ToString()));

                if (transaction.TXCommandEnum == Protocols.DX80ModbusMessage.Command.WriteMultiple)
                {
                    // 6 byte header, 2 bytes CRC, little endian
                    byte[] registerBytes = new byte[2];
                    // Register values are read from index 5 of TXPayload to its end in pairs. The
                    // first byte of a pair goes into the high half, so on a little-endian machine
                    // BitConverter yields a big-endian value: bytes 01 2C append ,300.
                    for (int i = 5; i < (transaction.TXPayload.Count); i = i + 2)
                    {
                        registerBytes[1] = transaction.TXPayload[i];
                        registerBytes[0] = transaction.TXPayload[i + 1];
                        sb.Append(',');
                        sb.Append(BitConverter.ToUInt16(registerBytes, 0).ToString());
                    }
                }
            }
            else
            {
                // Other addresses, and messages that are not DX80ModbusMessage at all, get the
                // passthrough form.
                sb.Append(ConvertMessageToIXNORIAPassthrough(themessage));
            }

            CommsBuffer.Add(string.Format("Converted to passthrough message {0}", sb.ToString()));

            return sb.ToString();
        }

        /// <summary>
        /// Convert IXNORIA return message to something we can parse with our protocols
        /// </summary>
        /// <param name="themessage">Message</param>
        /// <param name="rsp">IXNORIA response message</param>
        private void ConvertIXNORIAResponseToMessage(ISynchronousComms themessage, string rsp)
        {
            // Picks the validator that matches how the request was built, then writes the
            // converted reply into the message. A FormatException from the hex decoding is not
            // caught here; SerialRX and TCPRX catch it and set BadData.
            string convertedMessage = "";

            CommsBuffer.Add(string.Format("Parsing IXNORIA message: {0}", rsp));

            //
            // Check for OK (pass)
            // 

            bool bSuccess = false;
            // Same address test as in ConvertMessageToIXNORIARemoteReadWriteOrPassThru, so a reply
            // is parsed in the form its request was sent in.
            if (((themessage as Protocols.DX80ModbusMessage)?.Address == IXNORIABaseboardSLID) ||
	            ((themessage as Protocols.DX80ModbusMessage)?.Address == DXMLCDSLID))
            {
                bSuccess = IsValidRemoteReadWriteIXNORIAResponse(rsp, themessage as Protocols.DX80ModbusMessage, out convertedMessage);
            }
            else
            {
                bSuccess = IsValidPassthruIXNORIAResponse(rsp, out convertedMessage);
            }

            // RXMessageBin is cleared before the outcome is known, so a failed reply never leaves
            // bytes from an earlier reply behind.
            themessage.RXMessageBin.Clear();
            if (bSuccess)
            {
                switch (themessage.MessageFormat)
                {
                    case Protocols.PacketFormat.Text:
                        themessage.RXMessage = convertedMessage;
                        break;
                    case Protocols.PacketFormat.Binary:
                    default:
                        // convertedMessage is a string of hex digit pairs from the validators; for
                        // example 0103 becomes the bytes 01 and 03.
                        List<char> response = new List<char>(convertedMessage.ToCharArray());
                        // The reply is taken as pairs of hex digits. An odd-length string or a
                        // non-hex digit throws FormatException, which the callers map to BadData.
                        if (response.Count % 2 != 0)
                            throw new FormatException();
                        while (response.Count != 0)
                        {
                            // Each pass takes the first two characters, parses them as hex and
                            // removes them; a non-hex character throws FormatException.
                            themessage.RXMessageBin.Add(byte.Parse(new string(response.Take(2).ToArray()), System.Globalization.NumberStyles.HexNumber));
                            response.RemoveRange(0, 2);
                        }
                        break;
                }
                themessage.RXStatus = Errors.None;
            }
            else
            {
                // On failure the reply text is searched for an IXNORIA error name to choose
                // between QFull, Timeout and BadData, which TXRX then acts on.
                themessage.RXStatus = ParseIXNORIAError(rsp);
            }
        }

        /// <summary>
        /// Finds RSP0007 anywhere in the reply, reads the decimal count up to the first comma, then
        /// takes that many characters after the comma. For RSP00074,0103 followed by a carriage
        /// return, the count is 4 and the message 0103. On failure message is BAD_DATA and false is
        /// returned.
        /// </summary>
        private bool IsValidPassthruIXNORIAResponse(string raw, out string message)
        {
            bool bSuccess = false;
            message = "BAD_DATA";
            string preamble = "RSP0007"; // LEN of bytes.  DL - specifics
            if (!String.IsNullOrWhiteSpace(raw) &&
		        raw.Length >= preamble.Length &&
		        raw.Contains(preamble))
            {
                int hdrStart = raw.IndexOf(preamble);
                // Everything between the preamble and the first comma must parse as an Int32;
                // otherwise the method returns false with BAD_DATA.
                string sCount = new string(raw.Skip(preamble.Length + hdrStart).TakeWhile(x => x != ',').ToArray());
                int iCount = 0;
                if (!Int32.TryParse(sCount, out iCount))
                {
                    // could not extract expected count
                }
                else
                {
                    // Skips the preamble, the count digits and the comma. Fewer characters than
                    // the count means a truncated reply, which fails the length test below;
                    // characters past the count are dropped.
                    message = new string(raw.Skip(preamble.Length + hdrStart + sCount.Length + 1).Take(iCount).ToArray());
                    bSuccess = (message.Length == iCount);
                    if (!bSuccess)
                    {
                        message = "BAD_DATA";
                        // something went wrong
                    }
                }

                CommsBuffer.Add("Converted pass through command to: " + message);
            }
            return bSuccess;
        }

        /// <summary>
        /// IXNORIA11X will only response with data (RSP) if it decodes a valid message
        /// </summary>
        /// <param name="raw"></param>
        /// <param name="themessage"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool IsValidRemoteReadWriteIXNORIAResponse(string raw,
	                                                   Protocols.DX80ModbusMessage themessage,
	                                                   out string message)
        {
            // Expects RSP000, the command digit, the one-based start register, one separator
            // character, then comma-separated decimal register values. On success it rebuilds a
            // Modbus-style hex reply with CRC, the hex form the binary path of
            // ConvertIXNORIAResponseToMessage decodes into bytes.
            bool bSuccess = false;

            message = "BAD_DATA";

            string preamble = "RSP000"; // Could be 000n

            switch (themessage.TXCommandEnum)
            {
                case Protocols.DX80ModbusMessage.Command.ReadHolding:
                    preamble += "3";
                    break;
                case Protocols.DX80ModbusMessage.Command.WriteMultiple:
                    preamble += "4";
                    break;
                default:
                    break;
            }

            // Start register plus one matches the value the request carried, so a read from
            // register 9 is answered with RSP000310.
            preamble += (themessage.TXStartRegister + 1).ToString();

            if (!String.IsNullOrWhiteSpace(raw) &&
		        raw.Length >= preamble.Length &&
		        raw.Contains(preamble))
            {
                List<UInt16> registerContents = new List<UInt16>();

                // IndexOf gives the first occurrence, so any text before the RSP is skipped.
                int hdrStart = raw.IndexOf(preamble);
                int iCount = themessage.TXRegisterCount;
                // RSP0014 1ushort,ushort
                // preamble contains start register (>=10)
                string sRawData = new string(raw.Skip(preamble.Length + hdrStart + 1).ToArray());
                // Exactly TXRegisterCount fields are wanted; Take drops any beyond that.
                string[] arrRawData = sRawData.Split(',').Take(iCount).ToArray();


                UInt16 uValue = 0;

                int countFound = 0;
                foreach (string s in arrRawData)
                {
                    // An empty field fails, as a field that is no number does.
                    if (!String.IsNullOrEmpty(s) &&
				        !String.IsNullOrWhiteSpace(s))
                    {
                        // Each field must be a decimal number from 0 to 65535; the first one that
                        // isn't stops the loop with BAD_DATA.
                        bSuccess = UInt16.TryParse(s, out uValue);
                    }
                    else
                    {
                        bSuccess = false;
                    }
                    if (!bSuccess)
                    {
                        message = "BAD_DATA";
                        break;
                    }
                    registerContents.Add(uValue);
                    countFound++;
                }

                // The reply is only built when every field parsed and exactly iCount of them were
                // found.
                if (bSuccess &&
			        countFound == iCount)
                {


                    StringBuilder sb = new StringBuilder();

                    // Layout is the address, the command's numeric enum value, then the
                    // command-specific part, each in two or four upper-case hex digits.
                    sb.Append(themessage.Address.ToString("X2"));
                    sb.Append(((int)themessage.TXCommandEnum).ToString("X2"));
                    switch (themessage.TXCommandEnum)
                    {
                        case (Protocols.DX80ModbusMessage.Command.ReadHolding):
                            // ReadHolding adds a byte count, two per register, then each register
                            // as four hex digits: registers 100 and 200 at address 200 give C8,
                            // the command byte, 04, 0064, 00C8, then the CRC.
                            sb.Append((iCount * 2 /* bytes */).ToString("X2"));
                            foreach (UInt16 u in registerContents)
                            {
                                sb.Append(u.ToString("X4"));
                            }
                            break;
                        case (Protocols.DX80ModbusMessage.Command.WriteMultiple):
                            // WriteMultiple echoes the start register, without the one added for
                            // the request, and the register count, as a Modbus write-multiple
                            // reply does.
                            sb.Append(themessage.TXStartRegister.ToString("X4"));
                            sb.Append(iCount.ToString("X4"));
                            break;
                        default:
                            break;
                    }
                    // ModbusCRC is given the hex text built so far and its result is appended as
                    // the trailing check field.
                    sb.Append(Protocols.DX80ModbusMessage.ModbusCRC(sb.ToString()));
                    message = sb.ToString();

                    CommsBuffer.Add("Converted API response " + preamble + " to: " + message);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Convert IXNORIA message to something we can parse with our protocols
        /// </summary>
        /// <param name="raw">IXNORIA message</param>
        /// <returns>Converted message that's been reconfigured</returns>
        private Protocols.Errors ParseIXNORIAError(string raw)
        {
            // BadData is also the result when no known error name appears in the text.
            Protocols.Errors status = Protocols.Errors.BadData;
            //
            //  Extract error code from raw message
            //  Error, code.  Check D0C0
            //
            IXNORIAErrors IXNORIAErrorCode = IXNORIAErrors.NONE;

            // Enum.GetValues returns the members sorted by value and the first name found as a
            // substring wins, so a reply containing two names maps to the lower-valued one.
            foreach (IXNORIAErrors err in Enum.GetValues(typeof(IXNORIAErrors)))
            {
                if (raw.Contains(err.ToString()))
                {
                    IXNORIAErrorCode = err;
                    break;
                }
            }

            switch (IXNORIAErrorCode)
            {
                // A SUCCESS inside a reply that failed to parse is treated as a full queue, so TXRX
                // waits 5 s and tries again.
                case IXNORIAErrors.SUCCESS:
                    status = Errors.QFull;
            	    break;
                case IXNORIAErrors.NO_RESPONSE:
                case IXNORIAErrors.NO_PAYLOAD:
                   status = Errors.Timeout;
                    break;
                default:
                   status = Errors.BadData;
                    break;
            }

            return status;
        }
        /// <summary>
        /// Transmit over serial
        /// </summary>
        /// <param name="theMessage">Message to transmit</param>
        private void SerialTX(ISynchronousComms theMessage)
        {
            // TXStatus stays None when the port is closed; TXRX treats that like any status other
            // than Success or Timeout and stops trying this message.
            Protocols.Errors TXStatus = Protocols.Errors.None;
            if (_thePort.IsOpen)
            {
                try
                {
                    // Leftover bytes in either direction are discarded first so stale input is not
                    // read back as this message's reply.
                    if (_thePort.BytesToRead > 0)
                    {
                        _thePort.DiscardInBuffer();
                    }
                    if (_thePort.BytesToWrite > 0)
                    {
                        _thePort.DiscardOutBuffer();
                    }

                    // For all VPN kinds of link the Modbus message is rewritten as IXNORIA text
                    // commands. Only Serial writes the raw frame.
                    if (Connection != ConnectionType.VPN && Connection != ConnectionType.TCP_IP_VPN && Connection != ConnectionType.VPN_IXNORIA)
                    {
                        // Serial link: text is written through the port's encoding and binary as
                        // the raw bytes.
                        switch (theMessage.MessageFormat)
                        {
                            case Protocols.PacketFormat.Text:
                                _thePort.Write(theMessage.TXMessage);
                                break;
                            case Protocols.PacketFormat.Binary:
                            default:
                                _thePort.Write(theMessage.TXMessageBin.ToArray(), 0, theMessage.TXMessageBin.Count);
                                break;
                        }
                        // The log shows TXMessage even for binary messages.
                        CommsBuffer.Add(String.Format("{0} TX: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), theMessage.TXMessage));
                    }
                    else
                    {
                        //
                        // Need to convert message into
                        // 
                        string nMessage = "";
                        // An IXNORIAMessage already holds a command in IXNORIA form and is written
                        // as it is; anything else is converted.
                        if (!(theMessage is Protocols.IXNORIAMessage))
                        {
                            nMessage = ConvertMessageToIXNORIARemoteReadWriteOrPassThru(theMessage);
                        }
                        else
                        {
                            nMessage = theMessage.TXMessage;
                        }
                        // Commands on the serial side end with a carriage return; TCPTX sends them
                        // without one.
                        nMessage = nMessage + "\r";

                        // When the message ends up at a length of 63 mod 64, an extra carriage
                        // return is appended, for example at 63 or 127 characters. Per the comment
                        // on the line, without it the IXNORIA answers RSP instead of OK.
                        if (nMessage.Length % 64 == 63)	//<< This is a IXNORIA bug, it's showing RSP instead of OK but
                            nMessage = nMessage + "\r";	// continues to operate fine.

                        CommsBuffer.Add(String.Format("{0} TX: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), nMessage));
                        // write it all out
                        _thePort.Write(nMessage);
                    }
                    // Success means the write returned, not that the device accepted the message;
                    // the reply is judged later by SerialRX and ProcessRX.
                    TXStatus = Protocols.Errors.Success;
                }
                catch (TimeoutException)
                {
                    TXStatus = Protocols.Errors.Timeout;
                    CommsBuffer.Add("TX Timeout");
                }
                catch (InvalidOperationException)
                {
                    // Write throws InvalidOperationException if the port closed between the IsOpen
                    // check and the write.
                    TXStatus = Protocols.Errors.InvalidOperation;
                    CommsBuffer.Add("TX Port isn't open");
                }
                catch
                {
                    // Any other exception is recorded as BadData, which TXRX turns into Stop.
                    TXStatus = Protocols.Errors.BadData;
                    CommsBuffer.Add("TX Fail");
                }
            }

            theMessage.TXStatus = TXStatus;
        }

        /// <summary>
        /// Set per call by SerialSynchronousTXRX and read only in SerialRX.
        /// </summary>
        private bool EchoCancellation { get; set; }
        /// <summary>
        /// For a line where the sent bytes are heard back on the receive side, this reads and
        /// throws away that many bytes before the reply is read. It waits in steps of the estimated
        /// send time, at most five steps, then reads whatever is there.
        /// </summary>
        private void PerformEchoCancellation(int numBytesSent)
        {
            // Time to send the bytes at baud/8 bytes per second, in whole milliseconds: 8 bytes at
            // 19200 baud is 8000/2400 = 3 ms; 100 bytes at 9600 is 100000/1200 = 83 ms.
            int echoTimeMs = ((numBytesSent * 1000) / (_thePort.BaudRate / 8));

            //
            // Cast up to nearest multiple of 25
            //
            if ((echoTimeMs % 25) != 0 || echoTimeMs == 0)
            {
                // Rounds up to a multiple of 25, with 0 raised to 25: 3 ms becomes 25 and 83 ms
                // becomes 100; nonzero exact multiples are kept.
                echoTimeMs = echoTimeMs + (25 - (echoTimeMs % 25));
            }


            int count = 0;
            // Polls until the whole echo is buffered; after five sleeps, 125 ms for a short
            // message, it gives up and reads what arrived.
            while (_thePort.BytesToRead < numBytesSent) // wait until we can read all the data we've just sent
            {
                Thread.Sleep(echoTimeMs);
                count++;
                if (count == 5)
                {
                    break;  //just stop trying, maybe our echo is damaged
                }

            }

            byte[] echo = new byte[numBytesSent];
            try
            {
                // Read takes what is available up to numBytesSent and waits up to ReadTimeout if
                // nothing is; a TimeoutException is logged below and SerialRX goes on to read the
                // reply.
                _thePort.Read(echo, 0, numBytesSent);
            }
            catch (Exception readE)
            {
                CommsBuffer.Add(string.Format("Error in echo cancellation {0}", readE.ToString()));

            }

        }

        /// <summary>
        /// Waits up to _timeOut for the first byte, then keeps waiting while the input grows, so a
        /// reply counts as complete once 25 ms pass with no new bytes. Serial links store the raw
        /// reply; VPN links decode the IXNORIA text.
        /// </summary>
        private void SerialRX(ISynchronousComms theMessage)
        {
            // 25 ms is both the polling step and the quiet time taken as the end of a reply.
            int sleepTime = 25;
            theMessage.RXStatus = Errors.None;
            if (_thePort.IsOpen)
            {
                if (EchoCancellation)
                {
                    // Uses TXMessageBin.Count, so the echo length is the length of the binary
                    // frame.
                    PerformEchoCancellation(theMessage.TXMessageBin.Count);
                }

                int bytesToRecieve = 0;
                int bytesRead = 0; // weird ixnoria bug,

                Stopwatch sw = Stopwatch.StartNew();
                // With the 500 ms default this makes about 20 checks, 25 ms apart, before giving
                // up.
                while (sw.ElapsedMilliseconds < _timeOut)
                {
                    Thread.Sleep(sleepTime);
                    try
                    {
                        bytesToRecieve = _thePort.BytesToRead;
                        if (bytesToRecieve != 0)
                        {
                            bytesToRecieve = _thePort.BytesToRead;
                            break;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // A port that fails during polling leaves the loop early with no data,
                        // which the branch below reports as NoResponse rather than Timeout.
                        bytesToRecieve = 0; ;
                        break;
                    }
                }

                if (bytesToRecieve != 0) //We have data we should read it.
                {
                    Thread.Sleep(sleepTime);
                    try
                    {
                        // Loops until two counts taken 25 ms apart are equal; bytesRead starts at
                        // 0, so at least one pass runs. Example: counts 10 then 20 on the first
                        // pass, 20 and 20 on the second, then it stops.
                        while (bytesToRecieve != bytesRead)
                        {
                            bytesToRecieve = _thePort.BytesToRead;
                            Thread.Sleep(sleepTime);
                            bytesRead = _thePort.BytesToRead;
                        }
                        if (Connection != ConnectionType.VPN && Connection != ConnectionType.TCP_IP_VPN && Connection != ConnectionType.VPN_IXNORIA)
                        {
                            switch (theMessage.MessageFormat)
                            {
                                case Protocols.PacketFormat.Text:
                                    theMessage.RXMessage = _thePort.ReadExisting();
                                    break;
                                case Protocols.PacketFormat.Binary:
                                default:
                                    // Binary replies replace the previous RXMessageBin; bytes are
                                    // read one at a time until the buffer is empty.
                                    theMessage.RXMessageBin.Clear();
                                    while (_thePort.BytesToRead > 0)
                                    {
                                        theMessage.RXMessageBin.Add(Convert.ToByte(_thePort.ReadByte()));
                                    }
                                    break;
                            }
                            // For binary messages this logs whatever RXMessage holds, not the
                            // bytes just read.
                            CommsBuffer.Add(DateTime.Now.ToString("HH:mm:ss.fff") + " RX: " + theMessage.RXMessage);
                            theMessage.RXStatus = Errors.None;
                        }
                        else
                        {
                            // VPN links read everything as text in the port's encoding before
                            // conversion.
                            string nMessage = _thePort.ReadExisting();

                            if (!(theMessage is IXNORIAMessage))
                            {
                                try
                                {
                                    // Converts the IXNORIA reply back into the message's own form
                                    // and sets RXStatus from it; a malformed hex payload becomes
                                    // BadData.
                                    ConvertIXNORIAResponseToMessage(theMessage, nMessage);
                                }
                                catch (FormatException)
                                {
                                    theMessage.RXStatus = Errors.BadData;
                                }
                            }
                            else
                            {
                                theMessage.RXMessage = nMessage;
                            }
                            CommsBuffer.Add(DateTime.Now.ToString("HH:mm:ss.fff") + " RX: " + theMessage.RXMessage);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // A port failing during the read is reported as TXFail; text messages also
                        // get the word InvalidOperation in RXMessage.
                        RXMessageUpdate(theMessage, "InvalidOperation");
                        theMessage.RXStatus = Errors.TXFail;
                    }
                }
                else // No data to read could be DX80 or a timeout
                {
                    // A real timeout: TXRX answers Timeout with its back-off wait and another try.
                    if (sw.ElapsedMilliseconds >= _timeOut)
                    {
                        RXMessageUpdate(theMessage, "Timeout");
                        theMessage.RXStatus = Errors.Timeout;
                        return;
                    }
                    else if (bytesToRecieve == 0)
                    {
                        // Reached only when polling ended early without data, which happens when
                        // the port threw during polling.
                        CommsBuffer.Add("Failed to recieve, no traffic on the port.");
                        RXMessageUpdate(theMessage, "NoResponse");
                        theMessage.RXStatus = Errors.NoResponse;
                        return;
                    }
                }
            }
            else
            {
                // The port must already be open; this method never opens it.
                CommsBuffer.Add("Failed to recieve, port is closed.");
                RXMessageUpdate(theMessage, "PortClosed");
                theMessage.RXStatus = Errors.FailedToOpenPort;
            }
        }
        /// <summary>
        /// Puts a status word into RXMessage for text messages only; a binary message keeps its
        /// RXMessageBin, so callers read RXStatus for the outcome.
        /// </summary>
        private void RXMessageUpdate(ISynchronousComms Message, string statusString)
        {
            if (Message.MessageFormat == PacketFormat.Text)
            {
                Message.RXMessage = statusString;
            }
        }
        /// <summary>
        /// Same status rules as SerialTX: Success once the write returns, Timeout on IOException,
        /// TXFail on an argument error, InvalidOperation on a disposed stream.
        /// </summary>
        private void TCPTX(ISynchronousComms theMessage)
        {
            Protocols.Errors TXStatus = Protocols.Errors.None;
            byte[] buffer = new byte[1];
            // Only TCP_IP sends the message's own bytes; TCP_IP_VPN and VPN_IXNORIA send ASCII
            // IXNORIA text.
            if (Connection == ConnectionType.TCP_IP)
            {
                switch (theMessage.MessageFormat)
                {
                    case Protocols.PacketFormat.Text:
                        buffer = Encoding.ASCII.GetBytes(theMessage.TXMessage);
                        break;
                    case Protocols.PacketFormat.Binary:
                    default:
                        buffer = theMessage.TXMessageBin.ToArray();
                        break;
                }
                CommsBuffer.Add(String.Format("{0} TX: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), theMessage.TXMessage));
            }
            else
            {
                if (!(theMessage is IXNORIAMessage))
                {
                    buffer = Encoding.ASCII.GetBytes(ConvertMessageToIXNORIARemoteReadWriteOrPassThru(theMessage));
                }
                else
                {
                    buffer = Encoding.ASCII.GetBytes(theMessage.TXMessage);
                }
                if (Connection == ConnectionType.VPN_IXNORIA)
                {
                    if (!IgnoreCancellation)
                    {
                        // Every IXNORIA send is followed by a _VPNSleepAfterTX pause, which defaults
                        // to 20 s, before the data is written. A cancel during the pause ends the
                        // wait, but the write still goes ahead.
                        if (StopToken.WaitHandle.WaitOne(_VPNSleepAfterTX))
                        {
                            CommsBuffer.Add("Action cancelled, sleep terminated");
                        }
                    }
                    else
                    {
                        // Without a token the pause can't be cut short.
                        Thread.Sleep(_VPNSleepAfterTX); // Sleep after a transmission for the VPN
                    }
                }

            }

            try
            {
                // Write sends the whole buffer or throws; a write that runs past WriteTimeout
                // surfaces as IOException.
                _networkStream.Write(buffer, 0, buffer.Length);
                CommsBuffer.Add(String.Format("{0} TX: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), theMessage.TXMessage));
                TXStatus = Protocols.Errors.Success;
            }
            catch (ArgumentException)
            {
                CommsBuffer.Add("Argument null exception from TCP TX.");
                TXStatus = Protocols.Errors.TXFail;
            }
            catch (IOException)
            {
                CommsBuffer.Add("Timeout or invalid TCP port from TCP TX");
                TXStatus = Protocols.Errors.Timeout;
            }
            catch (ObjectDisposedException)
            {
                CommsBuffer.Add("TCP port doesn't exist.");
                TXStatus = Protocols.Errors.InvalidOperation;
            }

            theMessage.TXStatus = TXStatus;
        }

        /// <summary>
        /// Makes a single Read call, so whatever has arrived by then, up to ReceiveBufferSize
        /// bytes, is taken as the whole reply. Read blocks until data arrives, the peer closes (0
        /// bytes, an empty reply) or ReadTimeout passes, which surfaces as IOException and becomes
        /// Timeout.
        /// </summary>
        private void TCPRX(ISynchronousComms theMessage)
        {
            int bytesRead = 0;
            string nMessage = "";
            // Sized from the client's receive buffer, 8192 bytes unless it was changed.
            Byte[] buffer = new byte[_tcpClient.ReceiveBufferSize];
            try
            {
                bytesRead = _networkStream.Read(buffer, 0, _tcpClient.ReceiveBufferSize);
                if (Connection == ConnectionType.TCP_IP)
                {
                    switch (theMessage.MessageFormat)
                    {
                        case Protocols.PacketFormat.Text:
                            // ASCII maps each byte to one character, so cutting the decoded string
                            // at bytesRead gives exactly the received bytes.
                            theMessage.RXMessage = Encoding.ASCII.GetString(buffer).Substring(0, bytesRead);
                            break;
                        case Protocols.PacketFormat.Binary:
                        default:
                            // Binary replies get a new list holding only the received bytes.
                            theMessage.RXMessageBin = new List<byte>(buffer.Take(bytesRead));
                            break;
                    }
                    theMessage.RXStatus = Protocols.Errors.None;
                }
                else
                {
                    // VPN links decode the IXNORIA text and convert it the same way as on the
                    // serial side.
                    nMessage = Encoding.ASCII.GetString(buffer).Substring(0, bytesRead);
                    if (!(theMessage is IXNORIAMessage))
                    {
                        try
                        {
                            ConvertIXNORIAResponseToMessage(theMessage, nMessage);
                        }
                        catch (FormatException)
                        {
                            theMessage.RXStatus = Protocols.Errors.BadData;
                        }
                    }
                    else
                    {
                        theMessage.RXMessage = nMessage;
                    }
                }

            }
            catch (SocketException timeoutEx)
            {
                if (timeoutEx.InnerException.ToString().Contains("timeout"))
                {
                    theMessage.RXStatus = Protocols.Errors.Timeout;
                }
            }
            catch (IOException)
            {
                // NetworkStream.Read reports a read timeout as IOException, so this is the usual
                // timeout path.
                theMessage.RXStatus = Protocols.Errors.Timeout;
            }
        }

        /// <summary>
        /// Read by TXRX when a reply times out; only ExponentialBackOff adds a wait before the next
        /// try.
        /// </summary>
        public TimeoutPolicy TimeoutPolicy { get; set; }

        /// <summary>
        /// The token of the current call; it stays stored until the next call replaces it.
        /// </summary>
        private CancellationToken StopToken { get; set; }
        /// <summary>
        /// True when the caller passed no token; every cancellation check is then skipped and every
        /// wait uses Thread.Sleep.
        /// </summary>
        private bool IgnoreCancellation { get; set; }

        /// <summary>
        /// Gap in milliseconds kept after a reply on Serial, TCP_IP and TCP_IP_VPN links, the base
        /// of the send-timeout wait, and a field of CMD0007 commands. Values below 1 become 1.
        /// </summary>
        public int LineSilence
        {
            get { return _LineSilence; }
            set { _LineSilence = value < 1 ? 1 : value; }
        }
        public string SerialPort { get { return _commPort; } set { _commPort = value; } }
        public System.Net.IPAddress Address { get { return _ipAddress; } set { _ipAddress = value; } }

        /// <summary>
        /// Rounds a request up to the next supported rate: 4800 becomes 9600, 57600 becomes 115200,
        /// and 0 becomes 19200. An open port keeps its old rate until SetupSerialPort runs again.
        /// </summary>
        public uint BaudRate
        {
            get { return _baudRate; }
            set
            {
                if (value > 0 && value <= 1200)
                {
                    _baudRate = 1200;
                }
                else if (value > 1200 && value <= 2400)
                {
                    _baudRate = 2400;
                }
                else if (value > 2400 && value <= 9600)
                {
                    _baudRate = 9600;
                }
                else if (value > 9600 && value <= 19200)
                {
                    _baudRate = 19200;
                }
                else if (value > 19200 && value <= 38400)
                {
                    _baudRate = 38400;
                }
                else if (value > 38400)
                {
                    _baudRate = 115200;
                }
                else
                {
                    _baudRate = 19200;
                }
            }
        }

        /// <summary>
        /// Stored as the System.IO.Ports value; like BaudRate, it only reaches the port at the next
        /// SetupSerialPort.
        /// </summary>
        public ParityWrapper Parity
        {
            get { return MapToParityWrapper[_parity]; }
            set { _parity = ParityMap[value]; }
        }

        /// <summary>
        /// Zero or negative input becomes 1, so TXRX always makes at least one attempt per message.
        /// </summary>
        public int Retries { get { return _retries; } set { _retries = value > 0 ? value : 1; } }

        /// <summary>
        /// VPN_IXNORIA also opens its socket here by turning PersistentComms on, then starts the
        /// idle timer; if the connect fails, Connection becomes None. The other kinds are only
        /// stored, and the caller sets PersistentComms afterwards to open them.
        /// </summary>
        public ConnectionType Connection
        {
            get { return _connection; }
            set
            {
                // Stop keeps the elapsed time; the Start further down resumes from it rather than
                // from zero.
                if (_VPNTimer != null && _VPNTimer.IsRunning)
                {
                    _VPNTimer.Stop();
                }
                // Switching to a different link while persistent closes the old link first. The
                // switch on Connection below then sees the old value, because _connection has not
                // been changed yet.
                if (value != _connection && PersistentComms)
                {
                    // If we've connected to a new device while Persistent Comms is made, something is wrong
                    // We should uncheck Persistent comms and go and reinitialize
                    PersistentComms = false;
                }
                UseVPNSleep = value == ConnectionType.VPN_IXNORIA ? true : false;
                switch (value)
                {
                    case ConnectionType.Serial:
                    case ConnectionType.VPN:
                        _connection = value;
                        break;
                    case ConnectionType.TCP_IP:
                    case ConnectionType.TCP_IP_VPN:
                        _connection = value;
                        break;
                    case ConnectionType.VPN_IXNORIA:
                        _connection = value;
                        // PersistentComms sees set_Connection as its caller here, so its
                        // VPN_IXNORIA branch actually connects.
                        PersistentComms = true; // Don't let this be turned off
                        // PersistentComms reads back false when the connect failed, since it only
                        // stores true for a connected socket.
                        if (!PersistentComms)
                        {
                            _connection = ConnectionType.None; // Persistent didn't activate correctly so we can't connect
                            break;
                        }

                        if (_VPNTimer == null)
                        {
                            _VPNTimer = new Stopwatch();
                        }
                        _VPNTimer.Start();
                        break;
                    default:
                        // Any value not listed, None included, leaves the interface with no link.
                        _connection = ConnectionType.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Only acts when the value changes. Turning it on opens the link of the current Connection
        /// and keeps true only if the open worked; turning it off closes that link.
        /// </summary>
        public bool PersistentComms
        {
            get { return _Persistent; }
            set
            {
                if (value != _Persistent)
                {
                    if (value)
                    {
                        switch (Connection)
                        {
                            case ConnectionType.Serial:
                            case ConnectionType.VPN:
                                // If SetupSerialPort fails, PersistentComms stays false and this
                                // port object stays closed.
                                _thePort = new SerialPort();
                                SetupSerialPort();
                                if (_thePort.IsOpen)
                                {
                                    _Persistent = value;
                                }
                                break;
                            case ConnectionType.TCP_IP:
                            case ConnectionType.TCP_IP_VPN:
                                // A fresh client is needed because SetupTCPConnection does nothing
                                // when _tcpClient is null.
                                _tcpClient = new TcpClient();
                                SetupTCPConnection();
                                if (_networkStream != null && _tcpClient != null && _tcpClient.Connected)
                                {
                                    _Persistent = value;
                                }
                                else
                                {
                                    _Persistent = false;
                                }
                                break;
                            case ConnectionType.VPN_IXNORIA:
                                // The connection is only opened or closed when the setter is
                                // called directly from the Connection setter, found by checking
                                // the caller's method name on the stack. Setting PersistentComms
                                // from anywhere else on VPN_IXNORIA changes nothing. Inlining or
                                // renaming set_Connection would break this check.
                                StackFrame openCaller = new StackTrace().GetFrame(1);
                                // GetFrame(1) is the method that called this setter.
                                if (openCaller != null && openCaller.GetMethod().Name == "set_Connection")
                                {
                                    // Only works on set connection
                                    _tcpClient = new TcpClient();
                                    SetupTCPConnection();
                                    if (_networkStream != null && _tcpClient != null && _tcpClient.Connected)
                                    {
                                        _Persistent = value;
                                    }
                                    else
                                    {
                                        _Persistent = false;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        switch (Connection)
                        {
                            case ConnectionType.Serial:
                            case ConnectionType.VPN:
                                // Close and Dispose release the port so a later SetupSerialPort or
                                // another program can open it.
                                if (_thePort != null && _thePort.IsOpen)
                                {
                                    CommsBuffer.Add("Closing " + _commPort);
                                    _thePort.Close();
                                    _thePort.Dispose();
                                    // The 150 ms pause runs on the caller's thread after each
                                    // close.
                                    Thread.Sleep(150);
                                }
                                // False is stored even when no port was open.
                                _Persistent = value;
                                break;
                            case ConnectionType.TCP_IP:
                            case ConnectionType.TCP_IP_VPN:
                                if (_networkStream != null)
                                {
                                    _networkStream.Close();
                                    if (_tcpClient != null && _tcpClient.Connected)
                                    {
                                        _tcpClient.Close();
                                    }
                                    CommsBuffer.Add("Releasing TCP port");
                                }
                                _Persistent = value;
                                break;
                            case ConnectionType.VPN_IXNORIA:
                                // Same caller check as when opening: outside set_Connection the
                                // VPN_IXNORIA socket stays open and _Persistent stays true.
                                StackFrame closeCaller = new StackTrace().GetFrame(1);
                                if (closeCaller != null && closeCaller.GetMethod().Name == "set_Connection")
                                {
                                    if (_networkStream != null)
                                    {
                                        _networkStream.Close();
                                        if (_tcpClient != null && _tcpClient.Connected)
                                        {
                                            _tcpClient.Close();
                                        }
                                        CommsBuffer.Add("Releasing TCP port");
                                    }
                                    _Persistent = value;
                                }
                                break;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Milliseconds, held between 1 and 900000 (15 minutes). Used for port and socket timeouts,
        /// for SerialRX's wait for the first byte, and as the timeout field of IXNORIA commands.
        /// </summary>
        public int Timeout
        {
            get { return _timeOut; }
            set
            {
                if (value < 1)
                {
                    _timeOut = 1;
                }
                else if (value > 900000)
                {
                    _timeOut = 900000;
                }
                else
                {
                    _timeOut = value;
                }

                // Only a persistent link gets the new value at once; one-off links pick it up when
                // they are set up.
                if (PersistentComms)
                {
                    if (Connection == ConnectionType.VPN_IXNORIA || Connection == ConnectionType.TCP_IP || Connection == ConnectionType.TCP_IP_VPN)
                    {
                        if (_networkStream != null)
                        {
                            _networkStream.ReadTimeout = _timeOut;
                            _networkStream.WriteTimeout = _timeOut;
                        }
                    }
                    else if (Connection == ConnectionType.Serial || Connection == ConnectionType.VPN)
                    {
                        if (_thePort != null)
                        {
                            _thePort.ReadTimeout = _timeOut;
                            _thePort.WriteTimeout = _timeOut;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Log of each open, send, receive and error as text, appended from whichever thread runs
        /// the transfer.
        /// </summary>
        public AsyncObservableCollection<string> CommsBuffer { get; }

        /// <summary>
        /// A ushort can't exceed 65535, so only 0 is rejected, leaving the port unchanged.
        /// </summary>
        public ushort Port { get { return _tcpPort; } set { if (value >= 1 && value <= 65535) { _tcpPort = value; } } }

        /// <summary>
        /// A negative value is ignored. TCPTX uses this value for every VPN_IXNORIA send, even though
        /// UseVPNSleep is set.
        /// </summary>
        public int VPNSleepTime { get => _VPNSleepAfterTX; set { if (value >= 0) { _VPNSleepAfterTX = value; } } }

        public bool UseVPNSleep { get; set; }

        private IPAddress _ipAddress;
        private string _commPort;
        private uint _baudRate;
        private int _timeOut;
        private Parity _parity;
        private ConnectionType _connection;
        private int _retries;
        private ushort _tcpPort;
        private NetworkStream _networkStream;
        private TcpClient _tcpClient;
        private SerialPort _thePort;
        /// <summary>
        /// Bound to SerialTX or TCPTX at the start of each transfer; TXRX calls only these
        /// delegates, so it never checks the transport itself.
        /// </summary>
        private TransmitFunction _SendData;
        private RecieveFunction _ReceiveData;
        private bool _Persistent;
        /// <summary>
        /// Idle time since the last VPN_IXNORIA transaction; once it reaches 90 s the next transfer
        /// reconnects first.
        /// </summary>
        private Stopwatch _VPNTimer;
        private int _VPNSleepAfterTX = 20000; // The sleep for the VPN after a transaction, set through VPNSleepTime
        private int _LineSilence;
        /// <summary>
        /// Random source for the timeout back-off in TXRX.
        /// </summary>
        private Random _BackOff;
        /// <summary>
        /// Measures time spent in ProcessRX, which SleepIfNecessary subtracts from LineSilence.
        /// </summary>
        private Stopwatch _RXProcesingTimer;

        /// <summary>
        /// Millisecond constants. TCP_TIMEOUT doubles as the 5 s base wait for QFull and reply
        /// timeouts in TXRX; SERIAL_TIMEOUT is the constructor's default Timeout.
        /// </summary>
        public const int VPN_TIMEOUT = 45000;
        public const int TCP_TIMEOUT = 5000;
        public const int SERIAL_TIMEOUT = 500;
        private const int VPN_INACTIVITY_TIMEOUT = 90000;
        private delegate void TransmitFunction(Protocols.ISynchronousComms themessage);
        private delegate void RecieveFunction(Protocols.ISynchronousComms themessage);

        /// <summary>
        /// Transmit and recieve message based on estabilished communications method
        /// </summary>
        /// <param name="messageList"></param>
        private void TXRX(IEnumerable<ISynchronousComms> messageList)
        {
            // Sends each message in order through _SendData and _ReceiveData, retrying up to
            // Retries times, and lets the message's ProcessRX choose between Proceed, Repeat and
            // Stop. Results stay in each message's TXStatus, RXStatus and reply fields, and
            // cancellation is checked between steps and during every wait.
            bool messagesComplete = false;
            int Backoff;
            foreach (ISynchronousComms currentMessage in messageList)
            {
                // Backoff counts timeouts for the current message only and starts again at 0 for
                // each message.
                Backoff = 0;

                ConnectionAction userInput = ConnectionAction.None;
                // Each pass sends once and receives at most once. A QFull or Timeout reply resets
                // both statuses to None and loops again, so one message is tried at most Retries
                // times. Retries is forced to at least 1.
                for (int i = 0; i < Retries; i++)
                {
                    if (!IgnoreCancellation)
                    {
                        if (StopToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    _SendData(currentMessage);

                    if (currentMessage.TXStatus == Protocols.Errors.Success) // We published a valid message, also need to confirm via comms adapter
                    {

                        // userInput is still None after this break, so the outer loop ends too and
                        // later messages in the list are not sent.
                        if (currentMessage.ExpectsResponse == false)
                        {
                            currentMessage.RXStatus = Protocols.Errors.None;
                            break;
                        }

                        if (!IgnoreCancellation)
                        {
                            if (StopToken.IsCancellationRequested)
                            {
                                break;
                            }
                        }

                        if (_RXProcesingTimer.IsRunning)
                        {
                            _RXProcesingTimer.Stop();
                        }

                        // SleepIfNecessary stops the timer at once, so the wait before the read is
                        // close to the full LineSilence: 55 ms with the default.
                        _RXProcesingTimer.Restart(); // Start the recieve processing timer
                        SleepIfNecessary(currentMessage);
                        _ReceiveData(currentMessage);
                        // Timing restarts here so the wait after ProcessRX counts only the
                        // processing time.
                        _RXProcesingTimer.Restart(); // Start the recieve processing timer
                        // ProcessRX's answer is acted on after the status handling below.
                        userInput = currentMessage.ProcessRX();

                        // The retry after QFull still depends on userInput: Proceed or Stop from
                        // ProcessRX ends the loop even though the statuses were reset.
                        if (currentMessage.RXStatus == Protocols.Errors.QFull) // Queue full
                        {
                            if (!IgnoreCancellation)
                            {
                                if (StopToken.IsCancellationRequested)
                                {
                                    break;
                                }
                            }
                            int sleepTarget = TCP_TIMEOUT;


                            CommsBuffer.Add(String.Format("QFULL - sleep for {0}s", sleepTarget / 1000.0));
                            if (!IgnoreCancellation)
                            {
                                if (StopToken.WaitHandle.WaitOne(sleepTarget))
                                {
                                    CommsBuffer.Add("Action cancelled, sleep terminated");
                                }
                            }
                            else
                            {
                                Thread.Sleep(sleepTarget);
                            }

                            currentMessage.RXStatus = Protocols.Errors.None;
                            currentMessage.TXStatus = Protocols.Errors.None;
                        }
                        else if (currentMessage.RXStatus == Protocols.Errors.Timeout)
                        {
                            int sleepTarget = TCP_TIMEOUT;
                            if (TimeoutPolicy == TimeoutPolicy.ExponentialBackOff)
                            {
                                // First timeout waits 1500 ms. For the second, Next(1) always
                                // returns 0, so the wait is 10000 ms. Later ones wait 5000 times
                                // Next(Backoff), a whole number from 0 to Backoff-1: with Backoff
                                // 3 that is 0, 5000 or 10000 ms.
                                switch (Backoff)
                                {
                                    case 0:
                                        sleepTarget = 1500;
                                        break;
                                    case 1:
                                        sleepTarget = sleepTarget * (_BackOff.Next(1) == 1 ? 1 : 2);
                                        break;
                                    default:
                                        sleepTarget = sleepTarget * _BackOff.Next(Backoff);
                                        break;
                                }

                                if (!IgnoreCancellation)
                                {
                                    if (StopToken.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                }
                                CommsBuffer.Add(String.Format("Timeout, sleeping {0}s", sleepTarget / 1000.0));

                                if (!IgnoreCancellation)
                                {
                                    if (StopToken.WaitHandle.WaitOne(sleepTarget))
                                    {
                                        CommsBuffer.Add("Action cancelled, sleep terminated");
                                    }
                                }
                                else
                                {
                                    Thread.Sleep(sleepTarget);
                                }
                            }
                            // Counted under every policy; with the other policies no wait is
                            // added.
                            Backoff++;
                            currentMessage.RXStatus = Protocols.Errors.None;
                            currentMessage.TXStatus = Protocols.Errors.None;
                        }
                    }
                    else if (currentMessage.TXStatus == Protocols.Errors.Timeout)
                    {
                        // A send timeout clears what is still queued: the serial output buffer, or
                        // a Flush of the network stream on socket links.
                        switch (Connection)
                        {
                            case ConnectionType.TCP_IP:
                            case ConnectionType.TCP_IP_VPN:
                            case ConnectionType.VPN_IXNORIA:
                                _networkStream.Flush();
                                break;
                            case ConnectionType.Serial:
                            default:
                                _thePort.DiscardOutBuffer();
                                break;
                        }

                        // Incremented before the wait, so the first send timeout already uses
                        // Backoff 1.
                        Backoff++;
                        if (!IgnoreCancellation)
                        {
                            if (StopToken.IsCancellationRequested)
                            {
                                break;
                            }
                        }
                        // With LineSilence 55 the first send timeout waits 3 × 55 = 165 ms and the
                        // second 220 ms; Backoff is shared with reply timeouts of the same
                        // message.
                        int sleepTarget = (Backoff + 2) * LineSilence;

                        CommsBuffer.Add(String.Format("TX Fail sleeping: {0}s", sleepTarget / 1000.0));
                        if (!IgnoreCancellation)
                        {
                            if (StopToken.WaitHandle.WaitOne(sleepTarget))
                            {
                                CommsBuffer.Add("Action cancelled, sleep terminated");
                                // Cancellation during the wait stops this message; otherwise the
                                // send is repeated.
                                userInput = ConnectionAction.Stop;
                            }
                            else
                            {
                                userInput = ConnectionAction.Repeat;
                            }
                        }
                        else
                        {
                            Thread.Sleep(sleepTarget);
                            userInput = ConnectionAction.Repeat;
                        }
                    }
                    else
                    {
                        // Any transmit status other than Success or Timeout, such as BadData
                        // or InvalidOperation, ends the attempts for this message at once.
                        userInput = ConnectionAction.Stop;

                    }

                    if (!IgnoreCancellation)
                    {
                        if (StopToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    // This is the user input command
                    if (userInput == ConnectionAction.Proceed)
                    {
                        // Proceed marks the message Success, overriding whatever RXStatus
                        // ProcessRX or the handling above left.
                        currentMessage.RXStatus = Protocols.Errors.Success;
                        SleepIfNecessary(currentMessage);
                        break;
                    }
                    else if (userInput == ConnectionAction.Repeat)
                    {
                        // Repeat keeps the line-silence gap before the next attempt.
                        SleepIfNecessary(currentMessage);
                    }
                    else if (userInput == ConnectionAction.Stop)
                    {
                        break;
                    }

                }
                // The outer loop stops after the first message in every case except Proceed,
                // because Stop, Repeat and the initial None all set
                // messagesComplete. Only a message whose ProcessRX returns Proceed lets the next
                // message in the list be sent.
                if (userInput == ConnectionAction.Stop || userInput == ConnectionAction.Repeat || userInput == ConnectionAction.None)
                {
                    messagesComplete = true;
                }
                if (messagesComplete)
                {
                    break;
                }
                if (!IgnoreCancellation)
                {
                    if (StopToken.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tops up the time since the timer's last restart to LineSilence, with a floor of 25 ms,
        /// only on Serial, TCP_IP and TCP_IP_VPN links and only after a successful send. With
        /// LineSilence 55: 10 ms spent gives 45 ms; 40 ms spent gives 15, raised to 25; 60 ms spent
        /// gives no wait.
        /// </summary>
        private void SleepIfNecessary(ISynchronousComms currentMessage)
        {
            // Stopping freezes the time measured since the last Restart in TXRX.
            _RXProcesingTimer.Stop(); // Stop the timer
            if (Connection == ConnectionType.Serial || Connection == ConnectionType.TCP_IP || Connection == ConnectionType.TCP_IP_VPN)
            {
                // Serial ports don't have the luxury of knowing when they respond.  This variable is only used for Serial and TCPIP
                // If there's a wait from PLC implement it here (line silence between messages)
                if (currentMessage.TXStatus == Protocols.Errors.Success) // Only wait back off time if we recieved a response
                {
                    if (_RXProcesingTimer.ElapsedMilliseconds < LineSilence) // Target backoff
                    {
                        int extraSleep = (int)(LineSilence - _RXProcesingTimer.ElapsedMilliseconds);
                        if (extraSleep < 25)
                        {
                            extraSleep = 25;
                        }

                        if (!IgnoreCancellation)
                        {

                            if (StopToken.WaitHandle.WaitOne(extraSleep))
                            {
                                CommsBuffer.Add("Action cancelled, sleep terminated");
                                return;
                            }
                        }
                        else
                        {
                            Thread.Sleep(extraSleep);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the port and network stream whether or not persistent comms are on.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Each release sits in its own try, so a failure on the port doesn't skip the stream;
        /// errors are swallowed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (_thePort != null)
                        _thePort.Dispose();
                }
                catch { }
                try
                {
                    if (_networkStream != null)
                        _networkStream.Dispose();
                }
                catch
                { }
            }
        }
    }
}
