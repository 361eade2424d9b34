/*
 * Builds request frames in an extended or legacy byte layout and judges the reply to each. Setters
 * write single fields straight into a TX byte list and pad it with zeros. RX getters read the same
 * offsets from a reply list that the caller assigns through RXMessageBin. TXMessageBin appends a
 * 16-bit ones' complement sum on read-out. ProcessRX checks the reply header and checksum, then
 * applies per-command rules that yield Proceed, Stop or Repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Protocols
{
	/// <summary>
	/// This class encapsulates the code and bus constants for communicating to the Banner products
	/// with Extended Banner Bus Protocol. A 16 bit checksum is appended to every packet. Note that
	/// the checksum is calculated over the full transmitted packet while the length field in the bus
	/// is just the length of relevent data only.
	/// </summary>
	public class ExtendedBannerBus : ISynchronousComms
	{
		#region Public Methods
		public static byte[] DPB1_38400
		{
			get { return new byte[] { 0x05, 0x19, 0XE1, 0xFF }; }
		}
		public static byte[] DPB1_19200
		{
			get { return new byte[] { 0x05, 0x33, 0xC7, 0xFF }; }
		}
		public static byte[] DPB1_9600
		{
			get { return new byte[] { 0x05, 0x67, 0x93, 0xFF }; }
		}
		/// <summary>
		/// The two inclusive ranges below, plus BootAddress and BroadcastAddress, make up every
		/// value the TXAddress setter will store.
		/// </summary>
		public static byte Commsbox_StartAddressRange
		{
			get { return 58; }
		}
		public static byte Commsbox_EndAddressRange
		{
			get { return 62; }
		}
		public static byte Device_StartAddressRange
		{
			get { return 65; }
		}
		public static byte Device_EndAddressRange
		{
			get { return 122; }
		}
		public static byte BootAddress
		{
			get { return 64; }
		}
		public static byte BroadcastAddress
		{
			get { return 42; }
		}
		#endregion public methods


		/// <summary>
		/// Command constants not addr or size
		/// </summary>
		public enum Command : byte
		{
			/// <summary>
			/// Members without an explicit value take the previous value plus one, so WriteAppMem
			/// is 0x21, ReadChipID is 0x26 and Ping is 0x3E.
			/// </summary>
			ReadAppMem = 0x20,
			WriteAppMem,
			ReadAuxNVM,
			WriteAuxNVM,
			ReadAppCS,
			WriteAppCS,
			ReadChipID,
			ExitBootProgram = 0x2f,
			ReadModelID,
			WriteModelID,
			ReadConfigInfo,
			WriteConfigInfo,
			ReadBuildInfo,
			ReadModelConfig = 0x38,
			WriteModelConfig,
			CopyFactoryPSFToUserPSF,
			CopyUserPSFToFactoryPSF,
			ReadUserPSF,
			WriteUserPSF,
			Ping,
			WritePassword,
			ReadFirmwareID,
			DeviceAddress,
			WriteGuiData = 0x44,
			SignalSelect = 0x47,
			WriteSelectDataCapture = 0x5a,
			ReadMicroStatus = 0x61,
			ReadThresholds = 0x63,
			ReadFPGAToMicro = 0x64,
			ReadRadarRampDown = 0x65,
			ReadStoredRport_Q = 0x67,
			ReadGuiData_1 = 0x68,
			Read_OPI = 0x69,
			Read_OSA = 0x6b,
			Read_MI = 0x6c,
			Read_SD = 0x6e,
			ReadSensorStatus = 0x71,
			ReadDynamicConfig,
			ReadTargetStatus,
			WriteTraceData = 0x79,
			ReadCalibration = 0x80,
			ReadCalibrationSettings = 0x82,
			ReadDipSwitchConfig,
			ReadVCO_Drift_A,
			ReadVCO_Drift_B,
			ReadTargetConfig = 0x87,
			ReadVCO_Drift_A_Kelvin = 0x88,
			ReadVCO_Drift_B_Kelvin,
			ReadFactoryTestFlags = 0x8c,
			ReadFactoryPSF,
			ReadDatecode,
			WriteCalibration = 0xc0,
			WriteCalibrationSettings = 0xc2,
			WriteDipSwitchConfig,
			WriteVCO_Drift_A,
			WriteVCO_Drift_B,
			WriteTargetConfig,
			WriteVCO_Drift_A_Kelvin = 0xc8,
			WriteVCO_Drift_B_Kelvin,
			WriteFactoryTestFlags = 0xcc,
			WriteFactoryPSF,
			WriteDatecode,
			DiagnosticMode = 0xdf,
			AppJumpToBootProg = 0xf4
		};

		/// <summary>
		/// Byte offsets in the extended frame. The 16-bit data length is stored low byte first at
		/// offset 3, with the upper byte at offset 4, and data begins at offset 5.
		/// </summary>
		enum CommandIndex
		{
			Header = 0,
			Address = 1,
			Command = 2,
			LengthLower = 3,
			LengthUpper = 4,
			DataStart = 5
		}

		/// <summary>
		/// The legacy frame carries a single length byte, so data starts at offset 4 and a payload
		/// can hold at most 255 bytes.
		/// </summary>
		enum LegacyCommandIndex
		{
			Header = 0,
			Address = 1,
			Command = 2,
			Length = 3,
			DataStart = 4
		}

		/// <summary>
		/// Known set of constants
		/// </summary>
		private static readonly byte StartOfHeader = 0xf4;
		private static readonly byte Good_ACK = 0x06;
		private static readonly byte NACK = 0x15;


		#region Construction
		/// <summary>
		/// LegacyCommand is set only here, so one instance builds and parses a single layout for
		/// its whole life.
		/// </summary>
		public ExtendedBannerBus( bool useLegacyFormat = false )
		{
			_TXbinaryCommand = new List<byte>();
			_RXbinaryCommand = new List<byte>();
			this.MessageFormat = PacketFormat.Binary;
			this.ExpectsResponse = true;
			// The value is ignored: the setter writes StartOfHeader at offset 0, which is the
			// header slot in both layouts, so LegacyCommand still being false here changes
			// nothing.
			TXStartOfHeader = 0x00;
			LegacyCommand = useLegacyFormat;
		}
		#endregion Constructor

		private bool LegacyCommand
		{
			get; set;
		}


		/// <summary>
		/// Creating a packet field is required to size the command appropriately.
		/// </summary>
		public byte TXStartOfHeader
		{
			// Returns the constant rather than reading offset 0 back, so ProcessRX compares the
			// reply header against 0xf4 even if the TX list was replaced through TXMessageBin.
			get { return StartOfHeader; }
			private set
			{
				if ( !LegacyCommand )
					CommandSetter( CommandIndex.Header, StartOfHeader );
				else
					LegacyCommandSetter( LegacyCommandIndex.Header, StartOfHeader );
			}
		}

		public byte TXAddress
		{
			get
			{
				if ( !LegacyCommand )
					return CommandGetter( CommandIndex.Address );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Address );
			}
			set
			{
				// Other values are dropped silently and the previous address stays. For example,
				// 63 and 123 are ignored, while 42, 58 to 62, 64 and 65 to 122 are written.
				if ( value == BootAddress || value == BroadcastAddress || ( value >= Commsbox_StartAddressRange && value <= Commsbox_EndAddressRange ) || ( value >= Device_StartAddressRange && value <= Device_EndAddressRange ) )
				{
					if ( !LegacyCommand )
						CommandSetter( CommandIndex.Address, value );
					else
						LegacyCommandSetter( LegacyCommandIndex.Address, value );
				}
			}
		}

		public Command TXCommandEnum
		{
			get { return (Command)CommandGetter( CommandIndex.Command ); }
			set
			{
				if ( !LegacyCommand )
					CommandSetter( CommandIndex.Command, (byte)value );
				else
					LegacyCommandSetter( LegacyCommandIndex.Command, (byte)value );
			}
		}

		public byte TXCommand
		{
			get
			{
				if ( !LegacyCommand )
					return CommandGetter( CommandIndex.Command );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Command );
			}
			set
			{
				this.TXCommandEnum = (Command)value;
			}
		}

		public UInt16 TXDataLength
		{
			get
			{
				if ( !LegacyCommand )
					return (UInt16)( CommandGetter( CommandIndex.LengthUpper ) << 8 | CommandGetter( CommandIndex.LengthLower ) );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Length );
			}
			private set
			{
				// Extended frames store the value low byte first: 300 (0x012C) puts 0x2C at offset
				// 3 and 0x01 at offset 4. The legacy cast keeps only the low byte, so 300 would
				// become 44.
				if ( !LegacyCommand )
				{
					byte UpperValue = Convert.ToByte( ( value & 0xff00 ) >> 8 );
					byte LowerValue = Convert.ToByte( value & 0xff );
					CommandSetter( CommandIndex.LengthUpper, UpperValue );
					CommandSetter( CommandIndex.LengthLower, LowerValue );
				}
				else
					LegacyCommandSetter( LegacyCommandIndex.Length, (byte)value );
			}
		}
		/// <summary>
		/// Getting and setting TXData can change the _TXbinaryCommand field
		/// The length field indicates how much data is expects.
		/// If it is larger than is present in the value assigned, this is likely a programmer error
		/// and will not be corrected.
		/// </summary>
		public List<byte> TXData
		{
			get
			{
				List<byte> TempList = new List<byte>();
				if ( TXDataLength > 0 )
				{
					int offset = 0;
					if ( !LegacyCommand )
						offset = Convert.ToInt32( CommandIndex.DataStart );
					else
						offset = Convert.ToInt32( LegacyCommandIndex.DataStart );
					// GetRange throws ArgumentException when fewer bytes follow the data offset
					// than the length field claims, for example after TXMessageBin was assigned a
					// short list.
					TempList.AddRange( _TXbinaryCommand.GetRange( offset, Convert.ToInt32( TXDataLength ) ) );
				}
				return TempList;
			}
			set
			{
				// Zeroing the length first pads the list through the length slot. After truncation
				// exactly the header bytes remain, and new data starts at DataStart.
				this.TXDataLength = 0;
				if ( value != null )
				{
					int dataStart = LegacyCommand ? Convert.ToInt32( LegacyCommandIndex.DataStart ) : Convert.ToInt32( CommandIndex.DataStart );
					if ( _TXbinaryCommand.Count > dataStart )
						_TXbinaryCommand = _TXbinaryCommand.Take( dataStart ).ToList();
					// The data is capped at 0xffff bytes so that it fits in the 16 bit length
					// field, or at 0xff bytes for the one-byte legacy length field.
					int maxCount = LegacyCommand ? 0xff : 0xffff;
					// Example: a 300-byte list in the legacy layout keeps only its first 255
					// bytes.
					int count = ( value.Count >= maxCount ) ? maxCount : value.Count;
					_TXbinaryCommand.AddRange( value.Take( count ) );
					TXDataLength = Convert.ToUInt16( count );
				}
			}
		}
		#region Receive

		/// <summary>
		/// RX getters read the reply list at the same offsets as TX, and yield 0 when the reply is
		/// too short to hold the field.
		/// </summary>
		public byte RXStartOfHeader
		{
			get
			{
				if ( !LegacyCommand )
					return CommandGetter( CommandIndex.Header, false );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Header, false );
			}
		}

		public byte RXAddress
		{
			get
			{
				if ( !LegacyCommand )
					return CommandGetter( CommandIndex.Address, false );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Address, false );
			}
		}

		public byte RXCommand
		{
			get
			{
				if ( !LegacyCommand )
					return CommandGetter( CommandIndex.Command, false );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Command, false );
			}
		}

		/// <summary>
		/// This is the length the reply declares, not the number of bytes actually received; RXData
		/// relies on the two agreeing.
		/// </summary>
		public UInt16 RXDataLength
		{
			get
			{
				if ( !LegacyCommand )
					return (UInt16)( CommandGetter( CommandIndex.LengthUpper, false ) << 8 | CommandGetter( CommandIndex.LengthLower, false ) );
				else
					return LegacyCommandGetter( LegacyCommandIndex.Length, false );
			}
		}

		public List<byte> RXData
		{
			get
			{
				List<byte> TempList = new List<byte>();
				if ( RXDataLength > 0 )
				{
					int offset = 0;
					if ( !LegacyCommand )
						offset = Convert.ToInt32( CommandIndex.DataStart );
					else
						offset = Convert.ToInt32( LegacyCommandIndex.DataStart );
					// GetRange throws ArgumentException if the reply ends before the declared
					// length is satisfied.
					TempList.AddRange( _RXbinaryCommand.GetRange( offset, Convert.ToInt32( RXDataLength ) ) );
				}
				return TempList;
			}
		}

		/// <summary>
		/// Returns the checksum recomputed over every reply byte but the last two, not the two
		/// bytes that were received. It stays empty for replies of three bytes or fewer.
		/// </summary>
		public List<byte> RXChecksum
		{
			get
			{
				List<byte> TempList = new List<byte>();
				if ( _RXbinaryCommand.Count > 3 )
				{
					TempList = CalculateChecksum( _RXbinaryCommand.GetRange( 0, _RXbinaryCommand.Count - 2 ) );
				}
				return TempList;
			}
		}

		#endregion Receive

		#region interface
		/// <summary>
		/// Renders TXMessageBin, checksum included, as uppercase two-digit hex per byte with no
		/// separators. The invariant culture keeps the output independent of locale.
		/// </summary>
		public string TXMessage
		{
			get
			{
				StringBuilder response = new StringBuilder();
				foreach ( Byte b in TXMessageBin )
				{
					response.Append( b.ToString( "X2", CultureInfo.InvariantCulture.NumberFormat ) );
				}
				return response.ToString(); 
			}
			set { throw new NotImplementedException(); }
		}

		public List<byte> TXMessageBin
		{
			get
			{
				List<byte> result = new List<byte>();
				// A frame ending at or before offset 4 gets a zero length. This pads an extended
				// frame to five bytes and a legacy one to four, so the length field always
				// precedes the checksum.
				if ( _TXbinaryCommand.Count <= Convert.ToInt32( CommandIndex.LengthUpper ) )
					this.TXDataLength = 0;
				result.AddRange( _TXbinaryCommand );
				// The checksum goes into the copy only, so repeated reads do not grow the stored
				// frame. Example: F4 41 3E 00 00 sums to 0x0173, so 8C FE is appended.
				result.AddRange( CalculateChecksum( _TXbinaryCommand ) );
				return result;
			}
			set { this._TXbinaryCommand = value; }
		}

		public bool ExpectsResponse
		{
			get;
			set;
		}

		public string RXMessage
		{
			get
			{
				StringBuilder response = new StringBuilder();
				foreach ( Byte b in _RXbinaryCommand )
				{
					response.Append( b.ToString( "X2", CultureInfo.InvariantCulture.NumberFormat ) );
				}
				return response.ToString();
			}
			set { throw new NotImplementedException(); }
		}

		public List<byte> RXMessageBin
		{
			// Returns the live reply list. Assigning a new list is how a reply reaches ProcessRX
			// and the RX getters.
			get { return _RXbinaryCommand; }
			set { _RXbinaryCommand = value; }
		}


		public Errors TXStatus
		{
			get;
			set;
		}
		public Errors RXStatus
		{
			get;
			set;
		}
		public PacketFormat MessageFormat
		{
			get;
			set;
		}

		#endregion interface

		/// <summary>
		/// You can look for a transaction that is too small for a valid response
		/// 
		/// All responses have a validation checksum plus a dynamic dependency on the command issued.
		/// 
		/// NAK is returned by some commands where data is out of range or the command is ignored due to state.
		/// 
		/// </summary>
		public ConnectionAction ProcessRX()
		{
			ConnectionAction result = ConnectionAction.None;
			// A missing list, or a reply too short to hold the header, address, command and length
			// fields, leads to Repeat.
			if ( _TXbinaryCommand != null && _RXbinaryCommand != null &&
				( ( !LegacyCommand &&_TXbinaryCommand.Count >= 5 && _RXbinaryCommand.Count >= 5 ) ||
				( LegacyCommand && _TXbinaryCommand.Count >= 4 && _RXbinaryCommand.Count >= 4 ) ) )
			{
				// The header and checksum must match before any command rule runs.
				// ValidateChecksum needs at least five bytes, so a legacy reply of exactly four
				// bytes still ends in Repeat.
				if ( TXStartOfHeader == this.RXStartOfHeader && ValidateChecksum( _RXbinaryCommand ) )
				{
					// The rule follows the command that was sent; only some cases below also
					// require the reply to echo address and command.
					switch ( TXCommandEnum )
					{
						// Acknowledged writes: 0x06 proceeds, 0x15 stops, and any other first byte
						// or an empty payload repeats.
						case Command.WriteUserPSF:
						case Command.WriteDipSwitchConfig:
							if ( RXDataLength >= 1 )
							{
								if ( RXData[0] == Good_ACK )
									result = ConnectionAction.Proceed;
								else if ( RXData[0] == NACK )
									result = ConnectionAction.Stop;
								else
									result = ConnectionAction.Repeat; ;
							}
							else
								result = ConnectionAction.Repeat;
							break;
						// Only a refusal stops; any other first byte is treated as status data and
						// proceeds.
						case Command.ReadMicroStatus:
							if ( RXDataLength >= 1 )
							{
								if ( RXData[0] == NACK ) //usually because of invalid selection of id, that might be a permanent fail
									result = ConnectionAction.Stop;
								else
									result = ConnectionAction.Proceed;
							}
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.SignalSelect:
							if ( RXDataLength >= 1 )
							{
								if ( RXData[0] == Good_ACK )
									result = ConnectionAction.Proceed;
								else if ( RXData[0] == NACK )
									result = ConnectionAction.Stop;
								else
									result = ConnectionAction.Repeat;
							}
							else
								result = ConnectionAction.Repeat;
							break;
						// A lone 0x15 byte is a refusal, while a longer payload proceeds even if
						// its first byte happens to be 0x15.
						case Command.ReadUserPSF:
							if ( RXData.Count == 1 && RXData[0] == NACK )
								result = ConnectionAction.Stop;
							else if ( RXData.Count >= 1 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						// A leading 0x06 proceeds at any payload length, but only a one-byte 0x15
						// reply stops; a longer reply starting with 0x15 repeats.
						case Command.CopyFactoryPSFToUserPSF:
							if ( RXData.Count >= 1 && RXData[0] == Good_ACK ) // sent with verification
								result = ConnectionAction.Proceed;
							else if ( RXData.Count == 1 && RXData[0] == NACK )
								result = ConnectionAction.Stop;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadDipSwitchConfig:
							if ( RXData.Count == 1 && RXData[0] == NACK )
								result = ConnectionAction.Stop;
							else if ( RXData.Count >= 1 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;

						case Command.ReadFPGAToMicro:
							if ( RXData.Count >= 31 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						// Only a one-byte 0x06 payload counts; a reply with extra bytes repeats.
						case Command.Ping:
							if ( RXData.Count == 1 && RXData[0] == Good_ACK )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.WriteGuiData:
							result = ConnectionAction.Proceed;
							break;
						case Command.ReadAppMem:
						case Command.ReadAuxNVM:
							// The reply must echo the first two request data bytes. The request
							// must carry at least two data bytes, since TXData is indexed
							// directly.
							if ( RXDataLength >= 2 && TXData[0] == RXData[0] && TXData[1] == RXData[1] )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.WriteAppMem:
						case Command.WriteAuxNVM:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength == 1 && RXData[0] == Good_ACK )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadChipID:
							if ( RXDataLength == 5 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadFirmwareID:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength >= 5 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadBuildInfo:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength >= 2 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadModelID:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength >= 2 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadConfigInfo:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength >= 2 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadDatecode:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength >= 2 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;

						// Any declared length except one proceeds, zero included, so a one-byte
						// reply is retried.
						case Command.Read_OPI:
						case Command.Read_OSA:
						case Command.Read_MI:
						case Command.Read_SD:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								RXDataLength != 1 )
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadStoredRport_Q:
						case Command.ReadGuiData_1:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								( RXDataLength % 4 ) == 0) // observed to work with 2 Reflectorscan elements
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
							break;
						case Command.ReadTargetStatus:
							if ( TXAddress == RXAddress && TXCommand == RXCommand &&
								( RXDataLength % 64 ) == 0 ) // observed to work with 2 Reflectorscan elements
								result = ConnectionAction.Proceed;
							else
								result = ConnectionAction.Repeat;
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
			else
			{
				result = ConnectionAction.Repeat;
			}
			return result;
		}



		/// <summary>
		/// The TX list never holds the checksum, which TXMessageBin appends to a copy. The RX list
		/// is the whole reply, checksum included.
		/// </summary>
		private List<byte> _TXbinaryCommand;
		private List<byte> _RXbinaryCommand;



		/// <summary>
		/// Pads with zeros up to the target offset before writing, so setting offset 4 on an empty
		/// list yields five bytes. The legacy setter below works the same way with legacy offsets.
		/// </summary>
		private void CommandSetter( CommandIndex cid, byte val )
		{
			while ( _TXbinaryCommand.Count < Convert.ToInt32( cid ) + 1 )
				_TXbinaryCommand.Add( 0 );
			_TXbinaryCommand[Convert.ToInt32( cid )] = val;
		}

		private void LegacyCommandSetter( LegacyCommandIndex cid, byte val )
		{
			while ( _TXbinaryCommand.Count < Convert.ToInt32( cid ) + 1 )
				_TXbinaryCommand.Add( 0 );
			_TXbinaryCommand[Convert.ToInt32( cid )] = val;
		}

		/// <summary>
		/// Returns 0 for a null or too short list, so a 0 result cannot be told apart from a
		/// missing field.
		/// </summary>
		private byte CommandGetter( CommandIndex cid, bool UseTX = true )
		{
			Byte result = 0;
			List<byte> targetList = ( UseTX == true ) ? _TXbinaryCommand : _RXbinaryCommand;
			if ( targetList != null && targetList.Count >= Convert.ToInt32( cid ) + 1 )
			{
				result = targetList[Convert.ToInt32( cid )];
			}
			return result;
		}

		private byte LegacyCommandGetter( LegacyCommandIndex cid, bool UseTX = true )
		{
			Byte result = 0;
			List<byte> targetList = ( UseTX == true ) ? _TXbinaryCommand : _RXbinaryCommand;
			if ( targetList != null && targetList.Count >= Convert.ToInt32( cid ) + 1 )
			{
				result = targetList[Convert.ToInt32( cid )];
			}
			return result;
		}

		/// <summary>
		/// Simple 16 bit sum over all bytes of the message. The ones' complement of the sum
		/// is returned as two bytes, low byte first.
		/// </summary>
		private static List<byte> CalculateChecksum( List<byte> message )
		{
			// The sum is 16 bits and wraps past 0xFFFF in the default unchecked context, so long
			// packets are summed modulo 65536.
			UInt16 crc = 0;

			foreach ( byte b in message )
			{
				crc += b;
			}
			// The ~ operator acts on the sum promoted to int; the mask and byte cast take the low
			// and high bytes of its complement. A sum of 0x0173 gives 8C then FE, and 0xFE8C +
			// 0x0173 = 0xFFFF.
			return new List<byte> { (byte)( ~crc & 0xff ), (byte)( ~crc >> 8 ) };
		}
		private static bool ValidateChecksum( List<byte> message )
		{
			bool result = false;

			// Requires five bytes or more. The second-to-last received byte must equal the
			// recomputed low byte, and the last byte must equal the high byte.
			if ( message.Count >= 5 )
			{
				List<byte> crc = ExtendedBannerBus.CalculateChecksum( message.GetRange( 0, message.Count - 2 ) ); // drop the checksum
				if ( crc != null && crc.Count == 2 && crc[1]==( message.Last() ) && crc[0]== message[message.Count - 2] )
					result = true;
			}
			return result;
		}
	}
}
