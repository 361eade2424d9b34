namespace Protocols
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Linq;
    using System.Threading;
    using System.Globalization;

    /// <summary>
    /// IXNORIA API v2 Messages
    /// </summary>
    public class IXNORIAMessage : ISynchronousComms
    {
        /// <summary>
        /// Gets or sets if this message is expected to return a response.
        /// Used for slow devices such as CELL-240 to suppress generation of errors.
        /// </summary>
        public bool ExpectsResponse { get; set; }

        /// <summary>
        /// Enumeration for the various commands supported.
        /// Refer to the IXNORIA Wireless API specification.
        /// </summary>
        public enum APICommand
        {
            ReadLocal = 1,
            WriteLocal = 2,
            ReadRemote = 3,
            WriteRemote = 4,
            InvokePush = 6,
            PassThrough = 7,
            ClearHTTPLog = 8,
            GetDefaultIP = 16,
            GetDefaultSubnet = 17,
            GetDefaultIPGW = 18,
            GetInternalSlaveID = 28,
            GetIOType = 31,
            GetDisplayType = 32,
            GetRFType = 33,
            GetRFSlid = 34,
            GetCapability = 35,
            GetDHCPNV = 36,
            SetEthernetBackboneMode = 52,
            SetInternalSlaveID = 60,
            SetIOType = 63,
            SetDisplayType = 64,
            SetRFType = 65,
            SetRFSlid = 66,
            SetDHCPNV = 68,
            SetRTC = 100,
            SetRTCtoUTC = 101,
            GetDeviceJ1939Address = 80,
            GetDeviceJ1939Name = 81,
            J1939TrafficCounts = 82,
            J1939Statistics = 83,
            ClearJ1939TrafficCounts = 84,
            GetRTC = 102,
            GetFWV = 103,
            GetMAC = 112,
            GetModelNum = 113,
            GetSerialNum = 114,
            SetBaudRate = 118,
            Reboot = 200,
            BootLoader = 201,
            CellProvisioning = 202,
            LoadDyanmicSchedule = 203,
            DeleteCertificates = 252,
            EraseDataFlash = 441,
            SetMAC = 442,
            SetModelNum = 443,
            SetSerialNum = 444,
            SetMQTTPass = 453,
            BypassConfigFile = 455,
            SetPushAuth = 447,
            SetSMTPPass = 448,
            IsAdminPassSet = 449,
            SetAdminPass = 450,
            SupplyAdminPass = 451,
            BlankAdminPass = 452,
            SetLCDPassword = 454,
            FTPBegin = 1001,
            FTPData = 1002,
            FTPEnd = 1003,
            [Obsolete("Use 1010, 1011 if possible")]
            FSList = 1004,
            FSFileExists = 1005,
            FSDelete = 1006,
            FSRename = 1007,
            [Obsolete("Use 1010, 1012 if possible")]
            FSVerboseList = 1008,
            ReformatSDCard = 1009,
            FileCount = 1010,
            FileListFragmented = 1011,
            FileListFragmentedEX = 1012,
            SubscribeToUDPConsole = 1500,
            UnsubscribeToUDPConsole = 1501,
            Wifi_Firmware = 2001,
            Wifi_Reboot = 2005,
            Wifi_AP_Enable = 2006,
            Wifi_AP_Disable = 2007,
            Wifi_Station_Enable = 2008,
            Wifi_Disable = 2009,
            Wifi_SSID_AP_Get = 2012,
            Wifi_SSID_AP_Set = 2013,
            Wifi_SSID_Station_Get = 2014,
            Wifi_SSID_Station_Set = 2015,
            Wifi_SSID_P2P_Get = 2016,
            Wifi_SSID_P2P_Set = 2017,
            Wifi_Passkey_AP_Set = 2018,
            Wifi_Passkey_Station_Set = 2019,
            Wifi_Passkey_P2P_Set = 2020,
            Wifi_Net_Props = 2021,
            Wifi_Net_IP = 2022,
            Wifi_Net_Mask = 2023,
            Wifi_Net_Gateway = 2024,
            Wifi_Net_DHCP = 2025,
            Wifi_IP_Access_Set = 2026,
            Wifi_IP_Station_Set = 2027,
            Wifi_IP_P2P_Set = 2028,
            WipeFilesystem = 2100,
            RawText = 9999,
            None = 0
        }

        /// <summary>
        /// Enumerations of possible product types.
        /// Refer to the IXNORIA Wireless API specification.
        /// </summary>
        public enum RFType
        {
            Mulithop = 1,
            DX80 = 2,
            None = 0
        }

        /// <summary>
        /// Various file system attributes
        /// </summary>
        [Flags]
        public enum FileSystemAttributes
        {
            None            = 0x00,
            ReadOnly        = 0x01,
            Hidden          = 0x02,
            System          = 0x04,
            VolumeLabel     = 0x08,
            /// <summary>
            /// 0x0F equals ReadOnly | Hidden | System | VolumeLabel together. A test for any one of
            /// those four flags is therefore also true for a long-file-name entry, and only an
            /// exact compare with 0x0F identifies it.
            /// </summary>
            LongFileNameEntry = 0x0F,
            Directory       = 0x10,
            File            = 0x20
        }

        private string _txcommand;
        private string _rxcommand;
        private List<string> _TXpayload;
        private List<string> _RXpayload;
        private string _rxMessage;
        private APICommand _TXenumCommand;
        private APICommand _RXenumCommand;
        private IXNORIAErrors _IXNORIA_RXErrorcode;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IXNORIAMessage()
        {
            _txcommand = "";
            _rxcommand = "";
            _rxMessage = "";
            _TXenumCommand = APICommand.None;
            _RXenumCommand = APICommand.None;
            TXStatus = Errors.None;
            RXErrorCode = IXNORIAErrors.NONE;
            _TXpayload = new List<string>();
            _RXpayload = new List<string>();
            ExpectsResponse = true;
        }

        /// <summary>
        /// Gets or sets the progress reporter.
        /// </summary>
        /// <value>
        /// The progress reporter.
        /// </value>
        public static IProgress<int> ProgressReporter
        { get; set; }

        /// <summary>
        /// Gets or sets whether a download is intended to be Binary or ASCII.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is binary download; otherwise, <c>false</c>.
        /// </value>
        public bool IsBinaryDownload { get; set; }

        /// <summary>
        /// Gets or sets the transmit command.
        /// </summary>
        private string TXCommand
        {
            get { return _txcommand; }
            set { _txcommand = value; }
        }

        /// <summary>
        /// Gets or sets the receive command.
        /// </summary>
        private string RXCommand
        {
            get { return _rxcommand; }
            set { _rxcommand = value; }
        }

        /// <summary>
        /// Gets or sets the Transmit command enumeration
        /// Converts the enumeration to the appropriate 4-digit string.
        /// </summary>
        /// <value>
        /// API Command enumeration.
        /// </value>
        public APICommand TXCommandEnum
        {
            get
            {
                return this._TXenumCommand;
            }
            set
            {
                _TXenumCommand = value;
                // The command text is "CMD" plus the enum value padded to four digits. For
                // example, GetFWV (103) becomes "CMD0103" and FTPData (1002) becomes "CMD1002".
                // That makes the header 7 characters, which the parsing below strips and checks.
                // RawText gets no header, so the payload is sent as-is and the reply has none.
                if (value == APICommand.RawText) { _txcommand = ""; }
                else TXCommand = "CMD" + Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture.NumberFormat).PadLeft(4, '0');
            }
        }

        /// <summary>
        /// Gets or sets the receive command enumeration.
        /// Directly translates the 4-digit string command to an enumeration.
        /// </summary>
        /// <value>
        /// API command enumeration.
        /// </value>
        public APICommand RXCommandEnum
        {
            get
            {
                return this._RXenumCommand;
            }
            set
            {
                _RXenumCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the transmit message payload.
        /// </summary>
        /// <value>
        /// List of strings containing the payload.
        /// </value>
        public List<string> TXPayload
        {
            get
            {
                return this._TXpayload;
            }
            set
            {
                _TXpayload.Clear();
                // The setter copies items into the existing list instead of replacing it, so
                // references obtained earlier from the getter stay current. Assigning null throws.
                foreach (var theData in value)
                {
                    _TXpayload.Add(theData);
                }
            }
        }

        /// <summary>
        /// Gets or sets the receive payload.
        /// </summary>
        /// <value>
        /// The RX payload.
        /// </value>
        public List<string> RXPayload
        {
            get
            {
                return this._RXpayload;
            }
            set
            {
                // The setter copies into the existing list for the same reason as TXPayload;
                // assigning null throws.
                _RXpayload.Clear();
                foreach (var theData in value)
                {
                    _RXpayload.Add(theData);
                }
            }
        }

        /// <summary>
        /// Gets or sets the transmit message.
        /// </summary>
        /// <value>
        /// The TX message.
        /// </value>
        public string TXMessage
        {
            get
            {
                StringBuilder messageBuilder = new StringBuilder();
                // Payload items are joined with commas and no trailing comma. No separator is
                // added between the header and the first item, so any separator the device needs
                // there must be part of that item.
                messageBuilder.Append(_txcommand);
                int theCnt = 0;
                foreach (var theData in _TXpayload)
                {
                    messageBuilder.Append(theData);
                    theCnt++;
                    if (theCnt < _TXpayload.Count)
                    {
                        messageBuilder.Append(",");
                    }
                }
                return messageBuilder.ToString();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets or sets the receive message.
        /// </summary>
        /// <value>
        /// The RX message.
        /// </value>
        public string RXMessage
        {
            get
            {
                return _rxMessage;
            }
            set
            {
                //Reset this stuff
                string theReceipt = "";
                // Each assignment starts from an empty payload. The expected reply header comes
                // from the sent one by swapping "CMD" for "RSP", so "CMD0103" expects "RSP0103".
                // TXCommandEnum must therefore be set before a reply is assigned here.
                _RXpayload.Clear();

                //Calculate the response. This is a lot easier than what V3/API1.0 was.
                RXCommand = _txcommand.Replace("CMD", "RSP");

                //We found a valid response.
                if ((value != null) && (value.Contains(RXCommand)))
                { 
                    // The reply is accepted only if it contains the header derived from the last
                    // sent command. Text before the header is skipped by starting from its index.
                    RXCommandEnum = TXCommandEnum;
                    int theIndex = value.IndexOf(RXCommand);
                    int endIndex = theIndex;
                    //File lists are special cases CRLF can be part of the payload. We want to ignore those interior CRLFs and only find the inter-packet CRLKFs.
                    if (_TXenumCommand == APICommand.FSList || _TXenumCommand == APICommand.FSVerboseList || _TXenumCommand == APICommand.FileListFragmented || _TXenumCommand == APICommand.FileListFragmentedEX)
                    {
                        //Check for the packet postfix, hopefully its there.
                        if (value.Substring(theIndex).Contains("\r\n\r\n"))
                        {
                            // File list replies can hold CRLF inside the payload. So the reply
                            // ends at the first blank line (CRLFCRLF) after the header, not at the
                            // first line break. Without that blank line, the rest of the buffer is
                            // taken as the reply.
                            endIndex = value.IndexOf("\r\n\r\n", theIndex);
                            theReceipt = value.Substring(theIndex, endIndex - theIndex).Trim();
                        }
                        else //We didn't find a postfix, but the message is also delimited by being at the end of the incoming RX buffer.
                        {
                            theReceipt = value.Substring(theIndex).Trim();
                        }                       
                    }
                    else //This covers 99% of cases. All other commands with the exception of the file lists are free of interior CRLF.
                    {
                        // For every other command, the reply ends at the first CR after the
                        // header. If there is no CR, it ends at the first LF, and if there is
                        // neither, at the end of the buffer.
                        if ((value.Substring(theIndex).Contains("\r")) || (value.Substring(theIndex).Contains("\n")))
                        {
                            if (value.Substring(theIndex).Contains("\r"))
                            {
                                endIndex = value.IndexOfAny("\r".ToCharArray(), theIndex);
                            }
                            else
                            {
                                endIndex = value.IndexOfAny("\n".ToCharArray(), theIndex);
                            }

                            // The end index is turned into a length from the header. It is held at
                            // no less than the header's length, so the receipt always keeps the
                            // whole "RSPnnnn" header even when a line break follows it at once.
                            endIndex = endIndex - theIndex;
                            endIndex = (endIndex >= RXCommand.Length) ? endIndex : RXCommand.Length;
                            theReceipt = value.Substring(theIndex, endIndex);
                        }
                        else
                        {
                            theReceipt = value.Substring(theIndex);
                        }
                    } 
                }
                else if (value != null)//resembles a valid response from the device.
                {
                    // With no matching header, the text is scanned for device error words in enum
                    // order, and the first match wins. NONE and SUCCESS are skipped so that a
                    // reply cannot be read as a success word.
                    foreach (IXNORIAErrors er in Enum.GetValues(typeof(IXNORIAErrors)))
                    {
                        if ((er != IXNORIAErrors.NONE) && (er != IXNORIAErrors.SUCCESS) && (value.Contains(IXNORIA.Utilities.GetEnumDescription(er))))
                        {
                            RXCommandEnum = APICommand.None;
                            theReceipt = IXNORIA.Utilities.GetEnumDescription(er);
                            RXErrorCode = er;
                            break;
                        }
                    }
                    // With neither a header nor an error word, the receipt becomes "TIME_OUT".
                    // RXErrorCode is left unchanged here; ProcessRX later derives it from this
                    // text.
                    if (theReceipt == "")
                    {
                        theReceipt = "TIME_OUT";
                        RXCommandEnum = APICommand.None;
                    }
                }
                // The payload is split only when the receipt still holds the expected header. Any
                // other receipt, such as an error word or "TIME_OUT", is only stored as the raw
                // message.
                if (theReceipt.Length >= RXCommand.Length && (theReceipt.Contains(RXCommand)))
                {
                    _rxMessage = theReceipt;
                    RXCommandEnum = TXCommandEnum;
                    if (RXCommandEnum != APICommand.FTPData && RXCommandEnum != APICommand.FSVerboseList && RXCommandEnum != APICommand.FileListFragmentedEX)
                    {
                        // This strips the header, then the surrounding whitespace, then trailing
                        // commas, so a trailing separator yields no empty last field. An empty
                        // remainder leaves the payload list empty rather than holding one empty
                        // string.
                        string packetPayload = _rxMessage.Remove(0, RXCommand.Length).Trim().TrimEnd(',');
                        _RXpayload.Clear();
                        if (packetPayload.Length > 0)
                        {
                            _RXpayload.AddRange(packetPayload.Split(','));
                        }
                    }
                    else
                        if (RXCommandEnum == APICommand.FSVerboseList || RXCommandEnum == APICommand.FileListFragmentedEX)
                        {
                            _RXpayload.Clear();
                            // Verbose file list entries hold commas of their own. So the whole
                            // body after the header is kept as one payload item instead of being
                            // split.
                            _RXpayload.Add(_rxMessage.Remove(0, 7).Trim().TrimEnd(','));
                        }
                        else
                            if (RXCommandEnum == APICommand.FTPData)
                            {
                                if (_rxMessage.Length > 7)
                                {
                                    if (_rxMessage.Substring(7).Split(',').Count() >= 3)
                                    {
                                        // The data reply is split into three fields. Field 0 keeps
                                        // the header text, field 1 is compared as the checksum in
                                        // ProcessRX, and field 2 uses a split limit of 3, so any
                                        // commas in the data stay inside it.
                                        _RXpayload.Add(_rxMessage.Split(',')[0]);
                                        _RXpayload.Add(_rxMessage.Split(',')[1]);
                                        _RXpayload.Add(_rxMessage.Split(new char[] { ',' }, 3)[2]);
                                    }
                                    else
                                    {
                                        // With fewer than three fields, the text after the header
                                        // becomes the single payload item.
                                        _RXpayload.Clear();
                                        _RXpayload.Add(_rxMessage.Substring(7));
                                    }
                                }
                            }
                            else
                            {
                                RXErrorCode = IXNORIAErrors.BAD_DATA;
                            }
                }
                else
                {
                    _rxMessage = theReceipt;
                }
            }
        }

        /// <summary>
        /// Gets or sets the error code we received from the device.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public IXNORIAErrors RXErrorCode
        {
            get
            {
                return _IXNORIA_RXErrorcode;
            }
            set
            {
                // Setting the device code also sets RXStatus. Timeouts map to Timeout, QFULL to
                // QFull, NONE to None and SUCCESS to Success, and every other code, including ones
                // not listed, maps to BadData.
                _IXNORIA_RXErrorcode = value;
                switch (value)
                {
                    case IXNORIAErrors.SUCCESS:
                        RXStatus = Errors.Success;
                        break;
                    case IXNORIAErrors.IPC_TIME:
                    case IXNORIAErrors.TIME_OUT:
                        RXStatus = Errors.Timeout;
                        break;
                    case IXNORIAErrors.BAD_DATA:
                    case IXNORIAErrors.BAD_SEQUENCE:
                    case IXNORIAErrors.BAD_SYNTAX:
                    case IXNORIAErrors.FILE_ALREADY_OPEN:
                    case IXNORIAErrors.INVALID_FILESIZE:
                    case IXNORIAErrors.IPC_PARAMS:
                    case IXNORIAErrors.NO_FILE:
                    case IXNORIAErrors.NO_MEMORY:
                    case IXNORIAErrors.NO_PAYLOAD:
                    case IXNORIAErrors.OOM:
                    case IXNORIAErrors.PARAM_ERROR:
                    case IXNORIAErrors.TXFAIL:
                    case IXNORIAErrors.UNSUPPORTED:
                        RXStatus = Errors.BadData;
                        break;
                    case IXNORIAErrors.NONE:
                        RXStatus = Errors.None;
                        break;
                    case IXNORIAErrors.QFULL:
                        RXStatus = Errors.QFull;
                        break;
                    default:
                        RXStatus = Errors.BadData;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the ASCII modbus CRC.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        public static string ModbusCRC(string command, bool IsBinary=false)
        {
            // The checksum is taken over the ASCII bytes of the text. Characters outside ASCII are
            // encoded as '?', so they all give the same checksum.
            var crcl = CRC(new ASCIIEncoding().GetBytes(command));

            int crclow = (crcl & 0xFF);
            int crchigh = (crcl >> 8);

            // The low byte is written first, each byte as two uppercase hex digits. For example, a
            // CRC of 0x1234 gives "3412". ProcessRX compares this string with the upper-cased
            // checksum field of a data reply.
            return crclow.ToString("X").PadLeft(2, '0') + crchigh.ToString("X").PadLeft(2, '0');
        }

        /// <summary>
        /// Private CRC.
        /// </summary>
        /// <param name="buf">The buf.</param>
        /// <returns></returns>
        private static int CRC(byte[] buf)
        {
            // This is the Modbus CRC-16: start value 0xFFFF, reflected polynomial 0xA001,
            // processed LSB first. The result always fits in 0..65535, and an empty buffer returns
            // 0xFFFF.
            UInt16 crc = 0xFFFF;

            for (int pos = 0; pos < buf.Length; pos++)
            {
                crc = (UInt16)(crc ^ buf[pos]);    // XOR byte into least sig. byte of crc
                for (int i = 8; i != 0; i--)
                {              // Loop over each bit
                    if ((crc & 0x0001) != 0)
                    {       // If the LSB is set
                        crc >>= 1;          // Shift right and XOR 0xA001
                        crc ^= 0xA001;
                    }
                    else
                    {                     // Else LSB is not set
                        crc >>= 1;          // Just shift right
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Converts a string value to an error code enumeration.
        /// </summary>
        /// <param name="theVal">The value.</param>
        /// <returns></returns>
        public static IXNORIAErrors ErrorStringtoErrorEnum(string theVal)
        {
            IXNORIAErrors result = IXNORIAErrors.NONE;
            foreach (IXNORIAErrors er in Enum.GetValues(typeof(IXNORIAErrors)))
            {
                // The input is upper-cased before matching, so the error words are matched
                // regardless of case. NONE and SUCCESS are not excluded here, and the first enum
                // value whose description appears in the text is returned. With no match, the
                // result is NONE. A null input throws.
                if (theVal.ToUpper().Contains(IXNORIA.Utilities.GetEnumDescription(er)))
                {
                    result = er;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the transmit message, as binary.
        /// This particular class does not support this feature. 
        /// </summary>
        /// <value>
        /// The message binary.
        /// </value>
        /// <exception cref="System.NotImplementedException"></exception>
        public List<byte> TXMessageBin
        {
            get
            {
                throw new NotImplementedException("IXNORIA Messages are ASCII only.");
            }
            set
            {
                throw new NotImplementedException("IXNORIA Messages are ASCII only.");
            }
        }

        /// <summary>
        /// Gets or sets the receive message, as binary.
        /// This particular class does not support this feature. 
        /// </summary>
        /// <value>
        /// The message binary.
        /// </value>
        /// <exception cref="System.NotImplementedException"></exception>
        public List<byte> RXMessageBin
        {
            get
            {
                throw new NotImplementedException("IXNORIA Messages are ASCII only."); ;
            }
            set
            {
                throw new NotImplementedException("IXNORIA Messages are ASCII only."); ;
            }
        }

        /// <summary>
        /// Gets or sets the transmit status.
        /// </summary>
        /// <value>
        /// The transmit status.
        /// </value>
        public Errors TXStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the receive status.
        /// </summary>
        /// <value>
        /// The receive status.
        /// </value>
        public Errors RXStatus
        {
            get;
            set;
        }
        /// <summary>
        /// Gets whether this is binary or ASCII.
        /// Always ASCII on DXMs.
        /// </summary>
        /// <value>
        /// The message format.
        /// </value>
        public PacketFormat MessageFormat
        {
            get
            {
                return PacketFormat.Text;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Processes the received data and returns the instruction based on the transaction result.
        /// </summary>
        /// <returns></returns>
        public ConnectionAction ProcessRX()
        {
            ConnectionAction result = ConnectionAction.None;
            // A message that expects no response always yields Proceed. This is for devices too
            // slow to answer in time.
            if (ExpectsResponse)
            {
                // A reply counts as valid only when the RXMessage setter matched the header of the
                // sent command. Error words and timeouts leave RXCommandEnum at None and go to the
                // else branch.
                if (RXCommandEnum != APICommand.None && RXCommandEnum == TXCommandEnum)
                {
                    switch (RXCommandEnum)
                    {
                        case APICommand.FSList:
                            // A file list is complete only when the first field contains "EOL".
                            // Anything else asks for the same command again.
                            if ((RXPayload != null) && (RXPayload.Count >= 1) && (RXPayload[0].Contains("EOL")))
                            {
                                result = ConnectionAction.Proceed;
                            }
                            else
                            {
                                result = ConnectionAction.Repeat;
                            }
                            break;
                        case APICommand.FTPBegin:
                            if (RXPayload.Count >= 1)
                            {
                                // TXPayload must hold at least two items here, or indexing throws.
                                // With mode "1", the begin step needs an "OK" reply. With mode
                                // "0", it needs an integer in the first field. Any other mode
                                // leaves the result at None.
                                if (TXPayload[1] == "1")
                                {
                                    if ((RXPayload.Count >= 1) && (RXPayload[0].ToUpper() == "OK"))
                                    {
                                        result = ConnectionAction.Proceed;
                                    }
                                    else
                                        result = ConnectionAction.Stop;
                                }
                                else if (TXPayload[1] == "0")
                                {
                                    int fileBlocks = 0;
                                    if ((RXPayload.Count >= 1) && (Int32.TryParse(RXPayload[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out fileBlocks)))
                                    {
                                        result = ConnectionAction.Proceed;
                                    }
                                    else
                                        result = ConnectionAction.Stop;
                                }
                            }
                            break;
                        case APICommand.FTPData:
                            if ((RXCommandEnum == APICommand.FTPData) && (RXPayload.Count >= 3))
                            {
                                // The checksum field is checked against the checksum of the data
                                // field. A mismatch repeats the block. A checksum of "FFFF" with
                                // "EOF" in the data marks the end of the file and counts as
                                // success.
                                if (RXPayload[1].ToUpper() == ModbusCRC(RXPayload[2], this.IsBinaryDownload))
                                {
                                    result = ConnectionAction.Proceed;
                                }
                                else if ((RXPayload[1].ToUpper() == "FFFF") && (RXPayload[2].Contains("EOF")))
                                {
                                    result = ConnectionAction.Proceed;
                                }
                                else
                                {
                                    result = ConnectionAction.Repeat;
                                }
                            }
                            //Need to proceed if there almost is a response.
                            else
                                if ((RXCommandEnum == APICommand.FTPData) && (TXPayload.Count >= 4) && (RXPayload.Count == 0))
                                {
                                    // This is a matching data reply whose payload split to
                                    // nothing. When at least four items were sent, it is treated
                                    // as a success so the transfer does not stall.
                                    RXErrorCode = IXNORIAErrors.SUCCESS;
                                    result = ConnectionAction.Proceed;
                                }
                            break;
                        case APICommand.FTPEnd:
                            result = ConnectionAction.Proceed;
                            break;
                        case APICommand.GetRFSlid:
                            if ((RXCommandEnum == APICommand.GetRFSlid) && (RXPayload != null) && (RXPayload.Count >= 1))
                            {
                                result = ConnectionAction.Proceed;
                            }
                            break;
                        case APICommand.FileCount:
                        case APICommand.FileListFragmented:
                            if ((RXPayload != null) && ((RXPayload.Count >= 1)))
                            {
                                result = ConnectionAction.Proceed;
                            }
                            else
                            {
                                result = ConnectionAction.Repeat;
                            }
                            break;
                        default:
                            result = ConnectionAction.Proceed;
                            break;
                    }
                }
                else
                {
                    // An empty message means nothing arrived at all, so the command is repeated.
                    if (!string.IsNullOrEmpty(RXMessage))
                    {
                        // A code set earlier while parsing is kept. Otherwise the code is derived
                        // from the message text, which turns a "TIME_OUT" receipt into TIME_OUT.
                        if (RXErrorCode == IXNORIAErrors.NONE)
                        {
                            RXErrorCode = ErrorStringtoErrorEnum(RXMessage);
                        }
                        // The error word is appended to the payload so callers can read the
                        // failure the same way as a data field.
                        RXPayload.Add(IXNORIA.Utilities.GetEnumDescription(RXErrorCode));
                        switch (RXErrorCode)
                        {
                            // Timeouts, missing responses and a full queue are treated as
                            // temporary and retried. All other errors stop the transaction, except
                            // for the two special cases during file data transfer.
                            case IXNORIAErrors.TIME_OUT:
                            case IXNORIAErrors.NO_RESPONSE:
                            case IXNORIAErrors.QFULL:
                                result = ConnectionAction.Repeat;
                                break;
                            case IXNORIAErrors.BAD_DATA:
                                //Special case - would return this if the paylod wasn't modbus terminated.
                                //This could happen if the receiver thought it was done, but it really isn't. Treat it like a
                                //No payload error because its basically timing out to contain stray CRLFs.
                                if (TXCommandEnum == APICommand.FTPData)
                                {
                                    result = ConnectionAction.Repeat;
                                }
                                else
                                {
                                    result = ConnectionAction.Stop;
                                }
                                break;
                            case IXNORIAErrors.NO_PAYLOAD:
                                //Special case - this could actually be a dropped last packet so we'll retry.
                                if (TXCommandEnum == APICommand.FTPData)
                                {
                                    result = ConnectionAction.Repeat;
                                }
                                else
                                {
                                    result = ConnectionAction.Stop;
                                }
                                break;
                            default:
                                result = ConnectionAction.Stop;
                                break;


                        }
                    }
                    else
                    {
                        result = ConnectionAction.Repeat;
                    }
                    
                }
            }
            else
            {
                result = ConnectionAction.Proceed;
            }
            // Progress is reported as one unit per Proceed result. The reporter is static, so
            // every message instance reports to the same sink.
            if ((result == ConnectionAction.Proceed) && (ProgressReporter != null))
            { ProgressReporter.Report(1); }
            return result;
        }

    }
}
