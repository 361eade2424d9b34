using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using Protocols;

namespace Protocols
{
    /// <summary>
    /// MODBUS Remote Error Checking protocol implementaion for the communication with the DX80 PD Tool System Control IO
    /// </summary>
    public class DX80ModbusMessage : ISynchronousComms {
        /// <summary>
        /// List used as a variable to build up command bytes for each command
        /// </summary>
        private List<byte> _txpayload;
        /// <summary>
        /// ushort used as a variable to build up
        /// </summary>
        private ushort _address;
        /// <summary>
        /// The device provides Ack/Nack/Busy in the second byte of some repsonses.
        /// </summary>
        private static int NACK = 0x15;
        /// <summary>
        /// The device provides Ack/Nack/Busy in the second byte of some responses.
        /// </summary>
        private static int ACK = 0x06;
        /// <summary>
        /// What is the response we will receive from the device?
        /// </summary>
        private List<byte> _rxMessageBin;
        /// <summary>
        /// Hex format used to render messages as strings.
        /// </summary>
        private static readonly string HexFMT = @"X2";
        /// <summary>
        /// The commad sent to the device.
        /// </summary>
        private Command _TXenumCommand;
        /// <summary>
        /// A Progress behavior that gets updated when a frame is accepted as good.
        /// <para>Most often used to enumerate the number of times a remote device hase checked a message frame.</para>
        /// </summary>
        public static System.IProgress<int> Progress { get; set; }
        /// <summary>
        /// Construct a DX80ModbusMessage
        /// </summary>
        /// <param name="extendedmessage">Set this True to create a DX80 Advanced Modbus system control communication protocol. Otherwise normal IO Link read/write/etc</param>
        public DX80ModbusMessage (bool extendedmessage = false)
        {
            this._rxMessageBin = new List<byte> ();
            this._TXenumCommand = Command.None;
            this._address = 1;
            TXStatus = Errors.None;
            RXStatus = Errors.None;
            this._txpayload = new List<byte> ();
            ExpectsResponse = true;
            // This is fixed at construction; it is readonly and selects which ProcessRX branch
            // validates the reply.
            this._DX80ExtendedControlMessage = extendedmessage;
            this._ExtendedControlAck = 0;
            ExtendedControlReadData = null;
            // -1 marks that no register has been set; nothing in this class reads these two
            // values.
            TXStartRegister = -1;
            TXRegisterCount = -1;
        }

        public int TXRegisterCount { get; set; }
        public int TXStartRegister { get; set; }

        /// <summary>
        /// If the builder specified a special DX80 message this gets indicated as true
        /// </summary>
        /// <value></value>
        public bool IsDX80ExtendedControlMessage
        {
            get { return this._DX80ExtendedControlMessage; }
        }

        /// <summary>
        /// The redundant address inheritted the protocol specification, actually the address of the device
        /// </summary>
        /// <value></value>
        public int Address {
            get {
                return Convert.ToInt32(this._address);
            }
            set {
                if(value > 0 && value <= 255) {
                    this._address = Convert.ToUInt16 (value);
                }
            }
        }

        /// <summary>
        /// The sequence of bytes to be packaged as part of the payload of the message. This attribute overrides the complete array setter.
        /// </summary>
        /// <value></value>
        public List<ushort> TXPayload16Bit {
            set {
                _txpayload.Clear();
                foreach (ushort sh in value) {
                    _txpayload.Add ( (byte) ( (sh & 0xFF00 ) >> 8 ) );
                    _txpayload.Add ( (byte) ( (sh & 0x00FF) ));
                }
            }
        }

        /// <summary>
        /// The payload as a byte list. Bytes exceeding 255 are truncated.
        /// </summary>
        /// <value></value>
        public List<byte> TXPayload {
            get { return _txpayload; }
            set { 
                this._txpayload.Clear();
                foreach (byte b in value) {
                    this._txpayload.Add (b);
                }
            }
        }

        /// <summary>
        /// Describes the set of functions available on the PDDX80 as of the last update to this driver.
        /// </summary>
        /// <value></value>
        public Command TXCommandEnum {
            get { return _TXenumCommand; }
            set { _TXenumCommand = value; }
        }

        /// <summary>
        /// Message written in format 'X2'
        /// </summary>
        /// <value></value>
        public string TXMessage {
            get {
                StringBuilder result = new StringBuilder();
                foreach (byte b in this.TXMessageBin) {
                    result.Append (b.ToString(HexFMT));
                }
                return result.ToString();
            }
            set { 
                throw new NotImplementedException("Set TX Message as string NYI.");
            }
        }

        /// <summary>
        /// The complete byte list that we need to send.
        /// </summary>
        /// <value></value>
        public List<byte> TXMessageBin {
            get {
                List<byte> frame = new List<byte> ();
                frame.Add (Convert.ToByte (this._address));
                frame.Add (Convert.ToByte (this.TXCommandEnum));
                foreach (byte item in this.TXPayload) {
                    frame.Add (item);
                }
                ModbusCRC (frame);
                return frame;
            }
            set { 
                throw new NotImplementedException ("Set TX Message as byte list NYI.");
            }
        }

        /// <summary>
        /// Last message received as hex format 'X2'
        /// </summary>
        /// <value></value>
        public string RXMessage {
            get { 
                StringBuilder result = new StringBuilder();
                foreach (byte b in this.RXMessageBin) {
                    result.Append (b.ToString(HexFMT));
                }
                return result.ToString();
            }
            set {
                throw new NotImplementedException ("Set RX Message as string NYI.");
            }   
        }

        /// <summary>
        /// The last message received.
        /// </summary>
        public List<byte> RXMessageBin {
            get { return _rxMessageBin; }
            set { _rxMessageBin = value; }
        }

        /// <summary>
        /// True if a response is expected from the device. This should generally be set to true.
        /// </summary>
        public bool ExpectsResponse {
            get; set;
        }

        /// <summary>
        /// Status of the message prior to transmittal
        /// </summary>
        /// <value></value>
        public Errors TXStatus {
            get; set;
        }

        /// <summary>
        /// Status of the message from the last receiving cycle.
        /// </summary>
        /// <value></value>
        public Errors RXStatus {
            get; set;
        }

        /// <summary>
        /// This Modbus tunnel for DX80 is always a Binary Message
        /// </summary>
        /// <value></value>
        public PacketFormat MessageFormat {
            get; set;
        } = PacketFormat.Binary;

        /// <summary>
        /// Version 1.0.4. used to push a state against RX. Set to the starting address of the requested read or write. Serves as a conversation id.
        /// </summary>
        /// <value></value>
        public ushort ExtendedControlAck {
            get{ return this._ExtendedControlAck; }
            set { this._ExtendedControlAck = value; }
        }
        private readonly bool _DX80ExtendedControlMessage;
        private ushort _ExtendedControlAck;
        private ushort? _ExtendedControlReadData;

        /// <summary>
        /// If the message is a PDToolSystemControlIO message then the read data will be available for each start reg
        /// </summary>
        /// <returns></returns>
        public ushort? ExtendedControlReadData
        {
            get
            { 
                ushort? result = null;
                // Read data is only reported for extended messages; for normal messages this is
                // null even if a value was stored.
                if ( this._DX80ExtendedControlMessage ) {
                    result = this._ExtendedControlReadData;
                }
                return result;
            }
            private set { this._ExtendedControlReadData = value; }
        }

        /// <summary>
        /// Validates the last response received. This must must always be called after every transaction to verify data interity. 
        /// <para>Note - ExpectsResponse must be True for this function to do anything.</para>
        /// </summary>
        public ConnectionAction ProcessRX () {
            // typically resolve the next connection action unknown
            ConnectionAction result = ConnectionAction.None;
            // Normal Data Exchange Message
            if(!this._DX80ExtendedControlMessage && this.RXStatus == Errors.None ) {
                // Provided we need to expect a response, and all goings good so far
                if(this.ExpectsResponse) {
                    // Design constraing - currently ASCII nor Binary message formats stolen from MODBUS can be used here.
                    PacketFormat pktfmt = this.MessageFormat;
                    if(pktfmt == PacketFormat.Binary) {
                    } else if (pktfmt == PacketFormat.Text) {
                        throw new NotImplementedException ("Modbus ASCII processesing not implemented.");
                    }
                    // An object validation call
                    this.RXStatus = DX80ModbusMessage.ValidateBinary(this.TXMessageBin, this.RXMessageBin);
                    // General kicker here if errors exist then repeat, otherwise wrap it up.
                    result = (this.RXStatus == Errors.Success) ? ConnectionAction.Proceed : ConnectionAction.Repeat;
                }
                // Special case here. If we didn't want a response
                else
                {
                    // With no reply expected the exchange counts as done. RXStatus is set to
                    // Success here, which DX80MH_ModbusMessage's ProcessRX does not do.
                    result = ConnectionAction.Proceed;
                    this.RXStatus = Errors.Success;
                }
            }
            // Special PD Tool System Control CMF
            else if ( this._DX80ExtendedControlMessage && this.RXStatus == Errors.None )
            {
                // The extended path reuses ValidateBinary and then adds its own checks. Only a
                // Read Holding reply whose first data word equals ExtendedControlAck is accepted.
                Command oEnumCmd = Command.None;
                // Alle clear to move forward here. Check the wire
                if (this.RXMessageBin != null && DX80ModbusMessage.ValidateBinary(this.TXMessageBin, this.RXMessageBin) == Errors.Success &&
                    this.RXMessageBin[2] == 2 * this.TXMessageBin[5] ) {
                    // Good command decoding
                    if ( Enum.TryParse(this.RXMessageBin[1].ToString(), out oEnumCmd) && oEnumCmd == Command.ReadHolding) {
                        // Good return data. Does the ack code match?
                        if ( BitConverter.ToUInt16 (this.RXMessageBin.Skip(3).Take(2).Reverse().ToArray(),0) == this.ExtendedControlAck) {
                            // Reversing in place puts the last bytes first, so Skip(2) reaches the
                            // last data word as a little-endian pair. Example: ... 12 34 CRClo
                            // CRChi gives 0x1234. The second Reverse restores the list, which
                            // other readers of RXMessageBin rely on.
                            this.RXMessageBin.Reverse();
                            this._ExtendedControlReadData = ( BitConverter.ToUInt16 ( this.RXMessageBin.Skip(2).Take(2).ToArray(), 0 ) );
                            this.RXMessageBin.Reverse();
                            result = ConnectionAction.Proceed;
                            this.RXStatus = Errors.Success;
                        }
                        // Part of the message didn't get through. Perhaps another packet / change of RF environment can fix it
                        else
                        {
                            result = ConnectionAction.Repeat;
                            this.RXStatus = Errors.BadData;
                        }
                    }
                    else
                    {
                        // These paths leave RXStatus at None, so ProcessRX can be called again on
                        // the same message; the extended success and ack-mismatch paths set it.
                        result = ConnectionAction.Repeat;
                    }
                }
                // otherwise it gets noted as bad data
                else
                {
                    result = ConnectionAction.Repeat;
                }
            }
            // Anything else and it gets noted as bad data
            else
            {
                result = ConnectionAction.Repeat;
            }
            // Progress flow to alert receiving listener that we've successfully communicated.
            if (result == ConnectionAction.Proceed) {
                Progress?.Report(1);
            }
            return result;
        }

        /// <summary>
        /// Worker function for ProcessRx to validate the response from the device.
        /// </summary>
        /// <param name="TXmessage"></param>
        /// <param name="RXmessage"></param>
        /// <returns></returns>
        private static Errors ValidateBinary (List<byte> TXmessage, List<byte> RXmessage) {

            Errors result = Errors.None;
            // Requiring at least 4 bytes guards the fixed indices 0 and 1 and the two CRC bytes.
            // The Read Holding and Write Multiple cases read further indices that this check does
            // not cover.
            if (RXmessage != null && RXmessage.Count >= 4 && TXmessage [0] == RXmessage [0] && ValidateCommandCode (TXmessage [1], RXmessage [1]) && ValidateRXBinChecksum (RXmessage)) {
                Command enumCommand;
                // 0=slave address 1=function code
                if ( Enum.TryParse(TXmessage[1].ToString(), out enumCommand)) {
                    switch (enumCommand) {
                        case Command.ReadHolding:
                            int numExpectedBytes = 8, minRcvdBytes = 5;
                            // 1=slave address 2=function code  3=data bytes rcvd  4+ scale factors
                            int bytesidx = 2, registerCountIdxLo = 5;
                            //if we have correct number of elements in return data then mark success
                            if ( ( TXmessage.Count == numExpectedBytes ) && ( RXmessage.Count >= minRcvdBytes ) && ( RXmessage[bytesidx] == 2 * TXmessage[registerCountIdxLo] ) && ( RXmessage.Count == 2 * TXmessage[registerCountIdxLo] + minRcvdBytes ))
                            {
                                result = Errors.Success;
                            }
                            else
                            {
                                result = Errors.BadData;
                            }
                            break;
                        // Write Multiple Registers
                        case Command.WriteMultiple:
                            // 0=slave address 1=function code 2-3=first register w/value 4-5=number of multiple write registers
                            int frstRegisterIdxHi = 2, frstRegisterIdxLo = 3, multWriteValIdxHi = 4, multWriteValIdxLo = 5;
                            if ( ( RXmessage.Count > multWriteValIdxLo ) && ( TXmessage[frstRegisterIdxHi] == RXmessage[frstRegisterIdxHi] ) && ( TXmessage[frstRegisterIdxLo] == RXmessage[frstRegisterIdxLo] ) && 
                                 ( TXmessage[multWriteValIdxHi] == RXmessage[multWriteValIdxHi] ) && ( TXmessage[multWriteValIdxLo] == RXmessage[multWriteValIdxLo] ) )
                            {
                                result = Errors.Success;
                            }
                            else
                            {
                                result = Errors.BadData;
                            }
                            break;
                        // System Control. Check Ack/Nack code
                        case Command.WriteSystemControl:
                        case Command.ReadSystemControl:
                            // For system control commands, byte 1 of the reply holds the status,
                            // not an echoed code: ACK 0x06 passes and NACK 0x15 is mapped to
                            // Timeout.
                            if (RXmessage[1] == ACK) {
                                result = Errors.Success;
                            } else if (RXmessage[1] == NACK) {
                                result = Errors.Timeout;
                            } else {
                                result = Errors.BadData;
                            }
                            break;
                        // Check System Status Flag
                        case Command.SystemStatus:
                            // Besides ACK, the status byte may be 'B', 'A' or 'F', which are the
                            // ASCII values 0x42, 0x41 and 0x46.
                            if (RXmessage[1] == ACK || RXmessage[1] == 'B' || RXmessage[1] == 'A' || RXmessage[1] == 'F') {
                                result = Errors.Success;
                            } else {
                                result = Errors.BadData;
                            }
                            break;
                        //0-slave address 1-latched byte 1 2-latched byte 2
                        case Command.ReadIOLink:
                            if ( ( TXmessage[1] == RXmessage[1] ) && ( TXmessage[2] == RXmessage[2] ) ) {
                                result = Errors.Success;
                            } else {
                                result = Errors.BadData;
                            }
                            break;
                        //0-slave address 1-latched byte 2
                        case Command.WriteIOLink:
                            // Any value at index 2 passes except 0xE4.
                            if ( 0xE4 != RXmessage[2] ) {
                                result = Errors.Success;
                            } else {
                                result = Errors.BadData;
                            }
                            break;
                        default:
                            throw new NotImplementedException (string.Format ("Command {0} not yet implemented.", enumCommand.ToString ()));
                    }
                } else {
                    result = Errors.BadData;
                }
            } else {
                result = Errors.BadData;
            }
            return result;
        }

        /// <summary>
        /// Validates the checksum as true for the last full RX transaction
        /// </summary>
        /// <returns></returns>
        private static bool ValidateRXBinChecksum (List<byte> rxmessage)
        {
            // This reverses the caller's list in place, so the second Reverse below must always
            // run before anyone reads the list again.
            rxmessage.Reverse ();
            byte last = rxmessage.First ();
            byte secondlast = rxmessage.Skip (1).First ();

            // Flip the list back
            rxmessage.Reverse ();
            // Calculate checksum based on distilled input
            List<byte> bytes = new List<byte> (rxmessage.Take (rxmessage.Count - 2));
            // fwd it
            ModbusCRC (bytes);

            // Check equivalence
            return (last == bytes.Last ()) && (secondlast == bytes [bytes.Count - 2]);
        }

        // Had to port this off stack trace and tune to my liking.
        public static string ModbusCRC (string command)
        {
            byte[] data = new byte[command.Length / 2];
            for (int i = 0; i < command.Length; i += 2) {
                data [i / 2] = Convert.ToByte (command.Substring (i, 2), 16);
            }
            int crc = CRC (data);
            int lo = crc & 0xFF;
            int hi = crc >> 8;
            return lo.ToString ("X2") + hi.ToString ("X2");
        }

        public static void ModbusCRC (List<byte> command)
        {
            // Because CRC returns a 16-bit value in an int, GetBytes gives four bytes, and indices
            // 0 and 1 are the low and high bytes on little-endian platforms.
            byte[] cmd = BitConverter.GetBytes (CRC (command.ToArray ()));
            byte lo = cmd [0];
            byte hi = cmd [1];
            command.Add (lo);
            command.Add (hi);
        }

        // Code comes from a modbus static lib.
        private static int CRC (byte[] buf)
        {
            ushort crc = 0xFFFF;
            for (int pos = 0; pos < buf.Length; pos++) {
                crc ^= buf [pos]; // XOR byte into least sig. byte of crc
                for (int i = 8; i != 0; i--) { // Loop over each bit
                    if ((crc & 0x0001) != 0) { // if the LSB is set
                        crc >>= 1; // Shift right and xor 0xA001
                        crc ^= 0xA001;
                    } else // Else LSB is not set
                    {
                        crc >>= 1; // just shift right
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Validates that the responses' command code jives wit hwhat we were expecting to get back
        /// </summary>
        /// <param name="txcmd"></param>
        /// <param name="rxcmd"></param>
        /// <returns></returns>
        private static bool ValidateCommandCode (byte txcmd, byte rxcmd)
        {
            bool result = false;
            // System control replies carry ACK/NACK or a status in the function code byte.
            if ( txcmd == (byte) Command.SystemStatus ||
                 txcmd == (byte) Command.WriteSystemControl || 
                 txcmd == (byte) Command.ReadSystemControl ) {
                result = true;
            }
            else {
                result = rxcmd == txcmd;
            }
            return result;
        }

        /// <summary>
        /// DX80 Modbus communication specification.
        /// </summary>
        public enum Command : byte {
            ReadHolding = 0x03,
            WriteSingle = 0x06,
            WriteMultiple = 0x10,
            SystemControlError = 0x15,
            /// <summary>
            /// 'A', 'B' and 'F' share values with these codes, which is why SystemStatus accepts
            /// them in byte 1.
            /// </summary>
            WriteSystemControl = 0x41, //ACii 'A'
            ReadSystemControl = 0x42, //ACii 'B'
            UnsolicitedResponse = 0x43,
            DebugFuncCode = 0x44,
            RWGatewayMap = 0x45,
            SystemStatus = 0x46,
            WriteIOLink = 0x64,
            ReadIOLink = 0x65,
            WriteMasterMap = 0x66,
            ReadMasterMap = 0x67,
            SetMasterTimeDelay = 0x68,
            None = 0
        }
    }
}
