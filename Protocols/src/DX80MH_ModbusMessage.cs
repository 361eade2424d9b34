using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using Protocols;

namespace Protocols
{
    /// <summary>
    /// Protocol for Modbus Remote Error Checking communications over RS-485 between the PDDX80 and host
    /// </summary>
    public class DX80MH_ModbusMessage : ISynchronousComms
    {
        /// <summary>
        /// List used as a variable to build up command bytes for each command
        /// </summary>
        private List<byte> _txpayload;
        /// <summary>
        /// ushort used as a variable to build up
        /// </summary>
        private ushort _address;
        /// <summary>
        /// Hex format used to render messages as strings.
        /// </summary>
        private static readonly string HexFMT = @"X2";
        /// <summary>
        /// Lowest device address allowed in a Master Ping.
        /// </summary>
        /// <value></value>
        public static ushort Min_MasterPingAddress {
            get {
                return 0;
            }
        }
        /// <summary>
        /// Highest device address allowed in a Master Ping.
        /// </summary>
        /// <value></value>
        public static ushort Max_MasterPingAddress {
            get {
                return 5;
            }
        }
        /// <summary>
        /// Special address during the Master Ping.
        /// </summary>
        /// <value></value>
        public static ushort MasterPing => 251;
        /// <summary>
        /// Special gatewaay address for 480 series devices.
        /// </summary>
        /// <value></value>
        public static ushort MHAddress => 250;
        /// <summary>
        /// A Progress behavior that gets updated when a frame is accepted as good.
        /// <para>Most often used to enumerate the number of times a remote device hase checked a message frame.</para>
        /// </summary>
        public static System.IProgress<int> Progress { get; set; }
        /// <summary>
        /// Create a new MODBUS Remote Error Checking communication protocol instance.
        /// </summary>
        public DX80MH_ModbusMessage ()
        {
            RXMessageBin = new List<byte> ();
            this.TXCommandEnum = Command.None;
            this._address = 1;
            TXStatus = Errors.None;
            RXStatus = Errors.None;
            this._txpayload = new List<byte> ();
            ExpectsResponse = true;
            DeviceAddress = null;
            this.TXStartRegister = -1;
            this.TXRegisterCount = -1;
        }

        /// <summary>
        /// The redundant address inheritted the protocol specification.
        /// </summary>
        /// <value></value>
        public ushort Address
        {
            get {
                return this._address;
            }
            set {
                if (value > 0 && value <= 255) {
                    this._address = value;
                }
            }
        }

        /// <summary>
        /// The sequence of bytes to be packaged as part of the payload of the message. This attribute overrides the complete array setter.
        /// </summary>
        /// <value></value>
        public List<ushort> TXPayload16Bit
        {
            set {
                this._txpayload.Clear ();
                foreach (ushort word in value) {
                    this._txpayload.Add ((byte) (( word & 0xFF00 ) >> 8));
                    this._txpayload.Add ((byte) ( word & 0xFF ));
                }
            }
        }

        /// <summary>
        /// The payload as a byte list. Bytes exceeding 255 are truncated.
        /// </summary>
        /// <value></value>
        public List<byte> TXPayload
        {
            get {
                return _txpayload;
            }
            set {
                this._txpayload.Clear ();
                foreach (byte b in value) {
                    this._txpayload.Add (b);
                }
            }
        }
        /// <summary>
        /// Describes the set of functions available on the PDDX80 as of the last update to this driver.
        /// </summary>
        /// <value></value>
        public Command TXCommandEnum
        {
            get; set;
        }

        /// <summary>
        /// Message written in format 'X2'
        /// </summary>
        /// <value></value>
        public string TXMessage
        {
            get {
                StringBuilder result = new StringBuilder ();
                foreach (byte b in this.TXMessageBin) {
                    result.Append (b.ToString (HexFMT));
                }
                return result.ToString ();
            }
            set {
                throw new NotImplementedException ("Set TX Message as string NYI.");
            }
        }

        /// <summary>
        /// Address of the remote device reached through the gateway or the Master Ping.
        /// </summary>
        /// <value></value>
        public System.Nullable<ushort> DeviceAddress
        { 
            get; set; 
        }
        
        /// <summary>
        /// Starting register of the request.
        /// </summary>
        /// <value></value>
        public int TXStartRegister
        {
            get; set;
        }

        /// <summary>
        /// Number of registers in the request.
        /// </summary>
        /// <value></value>
        public int TXRegisterCount
        {
            get; set;
        }

        /// <summary>
        /// The complete byte list that we need to send.
        /// </summary>
        /// <value></value>
        public List<byte> TXMessageBin
        {
            get {
                List<byte> frame = new List<byte> ();
                // Only the low byte of the address goes on the wire; the Address setter keeps the
                // value in 1..255, so Convert.ToByte cannot overflow here.
                frame.Add (Convert.ToByte (this._address));
                // A Master Ping frame carries one extra byte after address 251, the device number.
                // Any DeviceAddress outside 0..5, or null, is sent as 0 rather than rejected.
                if (this._address ==  DX80MH_ModbusMessage.MasterPing) {
                    byte deviceNumber = 0;
                    if (this.DeviceAddress != null && this.DeviceAddress >= Min_MasterPingAddress && this.DeviceAddress <= Max_MasterPingAddress) {
                        deviceNumber = (byte) this.DeviceAddress.GetValueOrDefault ();
                    }
                    frame.Add (deviceNumber);
                }
                // Gateway address 250 with a DeviceAddress set inserts the device number as two
                // bytes, high byte first. BitConverter gives little-endian bytes on the usual
                // platforms, so Reverse makes it big-endian: device 300 (0x012C) becomes 01 2C.
                if (this._address == DX80MH_ModbusMessage.MHAddress && this.DeviceAddress != null) {
                    ushort deviceNumber = this.DeviceAddress.GetValueOrDefault ();
                    frame.AddRange (BitConverter.GetBytes (deviceNumber).Reverse ());
                }
                // The function code follows the address and any routing bytes, so it sits at index
                // 1, 2 (Master Ping) or 3 (gateway). ValidateCommandCode and ValidateBinary both
                // depend on this offset.
                frame.Add (Convert.ToByte (this.TXCommandEnum));
                foreach (byte item in this.TXPayload) {
                    frame.Add (item);
                }
                // The CRC covers every byte added so far, so it must stay the last step; anything
                // appended after it would not be checked.
                ModbusCRC (frame);
                // The frame is rebuilt on every read, so each call returns a new list, and a
                // change to the payload or address shows up on the next read.
                return frame;
            }
            set {
                throw new NotImplementedException ("Set TX Message as byte list not implemented.");
            }
        }

        /// <summary>
        /// Last message received as hex format 'X2'
        /// </summary>
        /// <value></value>
        public string RXMessage
        {
            get { 
                StringBuilder result = new StringBuilder ();
                foreach (byte b in this.RXMessageBin) {
                    result.Append (b.ToString (HexFMT));
                }
                return result.ToString ();
            }
            set {
                throw new NotImplementedException ("Set RX Message as string not implemented.");
            }
        }

        /// <summary>
        /// The last message received.
        /// </summary>
        public List<byte> RXMessageBin
        {
            get; set;
        }

        /// <summary>
        /// True if a response is expected from the device. This should generally be set to true.
        /// </summary>
        public bool ExpectsResponse
        {
            get; set;
        }

        /// <summary>
        /// Status of the message prior to transmittal
        /// </summary>
        /// <value></value>
        public Errors TXStatus
        {
            get; set;
        }

        /// <summary>
        /// Status of the message from the last receiving cycle.
        /// </summary>
        /// <value></value>
        public Errors RXStatus
        {
            get; set;
        }

        /// <summary>
        /// This Modbus tunnel for DX80 is always a Binary Message
        /// </summary>
        /// <value></value>
        public PacketFormat MessageFormat
        {
            get; set;
        } = PacketFormat.Binary;

        /// <summary>
        /// Validates the last response received. This must must always be called after every transaction to verify data interity. 
        /// <para>Note - ExpectsResponse must be True for this function to do anything.</para>
        /// </summary>
        public ConnectionAction ProcessRX ()
        {
            // typically resolve the next connection action unknown
            ConnectionAction result = ConnectionAction.None;
            // Provided we need to expect a response, and all goings good so far
            if (this.ExpectsResponse && this.RXStatus == Errors.None) {
                // Design constraing - currently ASCII nor Binary message formats stolen from MODBUS can be used here.
                // An object validation call
                // The gateway routing bytes are in the frame only when a DeviceAddress is set.
                this.RXStatus = DX80MH_ModbusMessage.ValidateBinary (this.TXMessageBin, this.RXMessageBin, this.DeviceAddress != null);
                // General kicker here if errors exist then repeat, otherwise wrap it up.
                result = (this.RXStatus == Errors.Success ? ConnectionAction.Proceed : ConnectionAction.Repeat);
            } else if (!this.ExpectsResponse) {
                // Special case here. If we didn't want a response
                result = ConnectionAction.Proceed;
            } else {
                // So we can see the transaction was unsuccessful, otherwise result will be None
                result = ConnectionAction.Repeat;
            }
            // Progress flow to alert receiving listener that we've successfully communicated.
            if (result == ConnectionAction.Proceed) {
                Progress?.Report (1);
            }
            return result;
        }

        /// <summary>
        /// Worker function for ProcessRx to validate the response from the device.
        /// </summary>
        /// <param name="TXmessage"></param>
        /// <param name="RXmessage"></param>
        /// <returns></returns>
        private static Errors ValidateBinary (List<byte> TXmessage, List<byte> RXmessage, bool routed)
        {
            Errors result = Errors.None;
            // The checks run in order and stop at the first failure. The length test of at least 4
            // comes first, so the index reads in ValidateSlid and the checksum's Count - 2 do not
            // run on a shorter reply.
            if (RXmessage != null && RXmessage.Count >= 4 && ValidateSlid(TXmessage, RXmessage, routed) && ValidateCommandCode (TXmessage, RXmessage, routed) && ValidateRXBinChecksum (RXmessage)) {
                Command enumCommand;
                int offset = 1;
                // Index of the function code, matching the layout TXMessageBin builds: 1 plain, 2
                // after the Master Ping device byte, 3 after the two gateway device bytes.
                if ( TXmessage[0] == MHAddress && routed ) {
                    offset = 3;
                }
                if (TXmessage[0] == MasterPing) {
                    offset = 2;
                }
                // 0=slave address 1=function code
                if ( Enum.TryParse(TXmessage[offset].ToString(), out enumCommand)) {
                    // slidoffset is the number of routing bytes between the address and the
                    // function code, and it shifts every fixed Modbus index below.
                    int slidoffset = 0;
                    if (TXmessage[0] == MHAddress && routed)
                    {
                        slidoffset = 2;
                    }
                    if (TXmessage[0] == MasterPing) {
                        slidoffset = 1;
                    }
                    switch (enumCommand) {
                        case Command.ReadHolding:
                            // A Read Holding request is address, code, start hi/lo, count hi/lo
                            // and CRC hi/lo, which is 8 bytes plus routing bytes. Through the
                            // gateway that is 10.
                            int numExpectedBytes = 8 + slidoffset;
                            int minRcvdBytes = 5 + slidoffset;
                            // 1=slave address 2=function code  3=data bytes rcvd  4+ scale factors
                            int bytesidx = 2 + slidoffset;
                            //if we have correct number of elements in return data then mark success
                            int registerCountIdxLo = 5 + slidoffset;
                            // Only the low byte of the requested register count is compared. The
                            // reply must hold two bytes per register. Plain reading 3 registers:
                            // the byte-count field is 6 and the total is 6 + 5 = 11. Through the
                            // gateway the total is 6 + 2 + 5 = 13.
                            if ( ( TXmessage.Count == numExpectedBytes ) && ( RXmessage.Count >= minRcvdBytes ) && 
                                   ( RXmessage[bytesidx] == 2 * TXmessage[registerCountIdxLo] ) && ( RXmessage.Count == 2 * TXmessage[registerCountIdxLo] + slidoffset + 5 ))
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
                            int TxControlHi = 2 + slidoffset, TxControlLo = 3 + slidoffset, TxValueHi = 4 + slidoffset, TxValueLo = 5 + slidoffset;
                            // A Write Multiple reply echoes the start register and register count.
                            // These indices are shifted by the routing bytes; a reply too short to
                            // hold them is bad data.
                            if ( ( RXmessage.Count > TxValueLo ) && ( TXmessage[TxControlHi] == RXmessage[TxControlHi] ) && ( TXmessage[TxControlLo] == RXmessage[TxControlLo] ) &&
                                 ( TXmessage[TxValueHi] == RXmessage[TxValueHi] ) && ( TXmessage[TxValueLo] == RXmessage[TxValueLo] ) )
                            {
                                result = Errors.Success;
                            }
                            else
                            {
                                result = Errors.BadData;
                            }
                            break;
                        default:
                            throw new NotImplementedException (string.Format ("In modbus ValidateBinary. Command {0} not yet implemented.", enumCommand.ToString ()));
                    }
                } else {
                    result = Errors.BadData;
                }
            } else {
                result = Errors.BadData;
            }
            return result;
        }

        private static bool ValidateSlid(List<byte> TXmessage, List<byte> RXmessage, bool routed) {
            bool result = false;
            // The first byte of the reply must echo the address; for 250 and 251 the routing bytes
            // after it must match as well.
            result = TXmessage[0] == RXmessage[0];
            if (result) {
                if (TXmessage[0] == DX80MH_ModbusMessage.MasterPing) {
                    result &= TXmessage[1] == RXmessage[1];
                } else if (TXmessage[0] == DX80MH_ModbusMessage.MHAddress && routed) {
                    // The gateway device bytes are only compared when both frames have at least 3
                    // bytes; otherwise the result from the address match stands.
                    if ((TXmessage[0] == RXmessage[0]) && (TXmessage.Count() >= 3) && (RXmessage.Count() >= 3)) {
                        result &= (TXmessage[1] == RXmessage[1]) && (TXmessage[2] == RXmessage[2]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Validates the checksum as true for the last full RX transaction
        /// </summary>
        /// <returns></returns>
        private static bool ValidateRXBinChecksum (List<byte> rxmessage)
        {
            // The last two bytes are the received CRC, low byte then high byte. The CRC is
            // recomputed over the rest and its two appended bytes are compared.
            byte last = rxmessage.Last ();
            byte secondlast = rxmessage[rxmessage.Count - 2];
            // This copies into a new list, so appending the CRC leaves the received message
            // unchanged.
            List<byte> bytes = new List<byte> (rxmessage.Take (rxmessage.Count - 2));
            ModbusCRC (bytes);
            return last == bytes.Last () && secondlast == bytes[bytes.Count - 2];
        }

        // Had to port this off stack trace and tune to my liking.
        public static string ModbusCRC (string command)
        {
            // The hex string must have an even length; an odd final character makes Substring
            // throw. The result is the low byte followed by the high byte, as on the wire.
            byte[] data = new byte[command.Length / 2];
            for (int i = 0; i < command.Length; i += 2) {
                data[i / 2] = Convert.ToByte (command.Substring (i, 2), 16);
            }
            int crc = CRC (data);
            int lo = crc & 0xFF;
            int hi = crc >> 8;
            return lo.ToString ("X2") + hi.ToString ("X2");
        }

        public static void ModbusCRC (List<byte> command)
        {
            int crc = CRC (command.ToArray ());
            // Modbus RTU sends the CRC low byte first, for example CRC 0x1234 is appended as 34
            // 12.
            command.Add (Convert.ToByte ( crc & 0xFF ));
            command.Add (Convert.ToByte ( crc >> 8 ));
        }

        // Code comes from a modbus static lib.
        private static int CRC (byte[] buf)
        {
            // This is the standard Modbus CRC-16: start at 0xFFFF, reflected polynomial 0xA001,
            // bits processed LSB first.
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

        private static bool ValidateCommandCode (List<byte> TXmessage, List<byte> RXmessage, bool routed)
        {
            // This must match the function-code offset in TXMessageBin. The reply is indexed at
            // the same position, and the caller's length check of at least 4 keeps index 3 in
            // range.
            int offset = 1;
            if ( TXmessage[0] == MasterPing) {
                offset = 2;
            }
            if (TXmessage[0] == MHAddress && routed)
            {
                offset = 3;
            }
            return TXmessage [offset] == RXmessage [offset];
        }

        public enum Command : byte
        {
            ReadHolding = 0x03,
            WriteSingle = 0x06,
            WriteMultiple = 0x10,
            None = 0
        }
    }
}
