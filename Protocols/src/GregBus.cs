/*
 * Builds fixed five-byte request frames and checks the reply to each. Setters write the command, a
 * data code and two data bytes at fixed offsets, padding with zeros. Reading TXMessageBin fills an
 * XOR checksum into the last offset. ProcessRX hands both lists to ValidateRX, which accepts only
 * five-byte, command-echoing, checksum-valid replies before applying per-command rules.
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
	/// with Greg Bus Protocol
	/// </summary>
	public class GregBus : ISynchronousComms
	{
		#region Public Methods
		/// <summary>
		/// Public copies of the private data codes. ValidateRX treats GBReset in the data code slot
		/// of a WriteConfig as a reset that is not echoed.
		/// </summary>
		public static byte GregBusParityDataCode { get { return GBParity; } }
		public static byte GregBusBaudRateDataCode { get { return GBBaudRate; } }
		public static byte GregBusSlidDataCode { get { return GBSlid; } }
		public static byte GregBusResetDataCode { get { return GBReset; } }
		#endregion public methods


		/// <summary>
		/// Command constants not addr or size
		/// </summary>
		public enum Command : byte
		{
			WriteIO = 0x01,
			ReadIO = 0x02,
			WriteConfig = 0x03,
			ReadConfig = 0x04,
			DX80InputUnits = 0x0B,
			DX80OutputUnits = 0x0C,
			WriteCalByte = 0x0D,
			ReadCalByte = 0x0E,
			WriteManufactureByte = 0x17,
			TestInfo = 0x1E,
			Read32bitIO = 0x2A
		};

		/// <summary>
		/// Data values that are know to enable some set mode
		/// </summary>
		private const byte GBParity = 0xA1;
		private const byte GBBaudRate = 0xA0;
		private const byte GBSlid = 0xA5;
		private const byte GBReset = 0xFF;

		/// <summary>
		/// Every frame is five bytes in this order, with the checksum last.
		/// </summary>
		enum CommandIndex
		{
			Command = 0,
			DataCode = 1,
			DataHigh = 2,
			DataLow = 3,
			Checksum = 4
		}
		public enum GregBusBaudRate : byte
		{
			a9600 = 0,
			a19200 = 1,
			a38400 = 2,
			a115200 = 3
		}
		public enum GregBusParity : byte
		{
			None = 0x00,
			Odd = 0x01,
			Even = 0x02
		}


		#region Construction
		/// <summary>
		/// The capacity of 5 only reserves room; both lists start empty and the setters pad them.
		/// </summary>
		public GregBus()
		{
			_TXbinaryCommand = new List<byte>( 5 );
			_RXbinaryCommand = new List<byte>( 5 );
			this.MessageFormat = PacketFormat.Binary;
			this.ExpectsResponse = true;
		}
		#endregion Constructor

		public byte TXCommand
		{
			get { return CommandGetter( CommandIndex.Command ); }
			set { CommandSetter( CommandIndex.Command, value ); }
		}

		public Command TXCommandEnum
		{
			get { return (Command)CommandGetter( CommandIndex.Command ); }
			set { CommandSetter( CommandIndex.Command, (byte)value ); }
		}

		public byte TXDataCode
		{
			get { return CommandGetter( CommandIndex.DataCode ); }
			set { CommandSetter( CommandIndex.DataCode, value ); }
		}
		public byte TXDataHigh
		{
			get { return CommandGetter( CommandIndex.DataHigh ); }
			set { CommandSetter( CommandIndex.DataHigh, value ); }
		}
		public byte TXDataLow
		{
			get { return CommandGetter( CommandIndex.DataLow ); }
			set { CommandSetter( CommandIndex.DataLow, value ); }
		}
		public UInt16 TXData
		{
			get { return (UInt16)( ( TXDataHigh << 8 ) | TXDataLow ); }
			set 
			{
				// BitConverter uses the host byte order. On a little-endian host data[1] is the
				// high byte, so 0x1234 stores 0x12 in DataHigh and 0x34 in DataLow.
				byte[] data = BitConverter.GetBytes( value );
				TXDataHigh = data[ 1 ];
				TXDataLow = data[ 0 ];
			}
		}

		/// <summary>
		/// Recomputed from the first four reply bytes, not the byte received at offset 4.
		/// </summary>
		public byte RXChecksum
		{
			get { return CalculateChecksum( _RXbinaryCommand ); }
		}
		public byte RXCommand
		{
			get { return CommandGetter( CommandIndex.Command, false ); }
		}
		public byte RXDataCode
		{
			get { return CommandGetter( CommandIndex.DataCode, false ); }
		}
		public byte RXDataHigh
		{
			get { return CommandGetter( CommandIndex.DataHigh, false ); }
		}
		public byte RXDataLow
		{
			get { return CommandGetter( CommandIndex.DataLow, false ); }
		}
		public UInt16 RXData
		{
			get { return (UInt16)( ( RXDataHigh << 8 ) | RXDataLow ); }
		}

		#region interface
		public string TXMessage
		{
			get
			{
				StringBuilder response = new StringBuilder();
				// TXMessageBin pads the frame and puts the checksum at index 4.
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
				// Pads a short frame to five bytes and overwrites offset 4 with a fresh checksum
				// on every read. The internal list itself is returned, so edits by the caller
				// change the stored frame.
				while ( _TXbinaryCommand.Count < 5 )
					_TXbinaryCommand.Add( 0 );
				_TXbinaryCommand[4] = CalculateChecksum( _TXbinaryCommand );
				return _TXbinaryCommand;
			}
			// Lists longer than four bytes are ignored silently, and the previous frame stays.
			set { if ( value.Count <= 4 ) { this._TXbinaryCommand = value; } }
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

		public ConnectionAction ProcessRX()
		{
			return ValidateRX( _TXbinaryCommand, _RXbinaryCommand );
		}

		private List<byte> _TXbinaryCommand;
		private List<byte> _RXbinaryCommand;

		private void CommandSetter( CommandIndex cid, byte val )
		{
			while ( _TXbinaryCommand.Count < Convert.ToInt32( cid ) + 1 )
				_TXbinaryCommand.Add( 0 );
			_TXbinaryCommand[Convert.ToInt32( cid )] = val;
		}

		private byte CommandGetter( CommandIndex cid, bool UseTX = true )
		{
			Byte result = 0;
			List<byte> targetList = ( UseTX == true ) ? _TXbinaryCommand : _RXbinaryCommand;
			if ( targetList.Count >= Convert.ToInt32( cid ) + 1 )
			{
				result = targetList[Convert.ToInt32( cid )];
			}
			return result;
		}

		/// <summary>
		/// Starts at 0x5A and XORs the first four bytes, ignoring any fifth; a list of fewer than
		/// four bytes yields 0x5A. Example: 04 A1 00 00 gives 0x5A ^ 0x04 ^ 0xA1 = 0xFF.
		/// </summary>
		private static byte CalculateChecksum( List<byte> message )
		{
			byte crc = 0x5A;
			if ( message.Count >= 4 )
			{
				foreach ( byte b in message.Take( 4 ) )
				{
					crc ^= b;
				}
			}
			return crc;
		}

		private static ConnectionAction ValidateRX( List<byte> tx, List<byte> rx )
		{
			ConnectionAction result = ConnectionAction.None;
			// Request and reply must both be exactly five bytes, and the reply must echo the
			// command byte and carry a matching checksum; otherwise the exchange repeats.
			if ( tx != null && rx != null && 
				tx.Count == 5 && rx.Count == 5 &&
				tx[0] == rx[0] &&
				rx[4] == CalculateChecksum( rx ) )
			{
				switch ( (Command)tx[0] )
				{
					case Command.WriteConfig:
						// A reset request is accepted when the reply holds 1 in both data bytes.
						// Any other WriteConfig must echo the data code, high and low bytes.
						if ( tx[1] == GregBusResetDataCode &&
							rx[2] == 1 &&
							rx[3] == 1 )
						{
							result = ConnectionAction.Proceed; // nothing to write back to check for reset
						}
						else if ( tx[1] == rx[1] &&
						tx[2] == rx[2] &&
						tx[3] == rx[3] )
						{
							result = ConnectionAction.Proceed;
						}
						else
						{
							result = ConnectionAction.Repeat;
						}
						break;
					case Command.ReadConfig:
						result = ConnectionAction.Proceed; // nothing to write back to check on a read nothing else to validate
						break;
					// Only WriteConfig and ReadConfig have rules, so any other command, ReadIO
					// included, stops after a valid reply.
					default:
						result = ConnectionAction.Stop;
						break;
				}
			}
			else
			{
				result = ConnectionAction.Repeat;
			}
			return result;
		}
	}
}
