using System;
using System.Collections.Generic;

namespace Protocols
{
	/// <summary>
	/// None is only the starting value; ProcessRX in both protocols returns Proceed, Stop or
	/// Repeat.
	/// </summary>
	public enum ConnectionAction
	{
		None = 0,
		Proceed = 1,
		Stop = 2,
		Repeat = 3
	}

	public enum PacketFormat
	{
		Undefined = 0,
		Text,
		Char,
		Binary,
		Mixed
	}

	/// <summary>
	/// Define valid Synchronous Communications through the Proceed, Stop and Repeat Action State
	/// Message Formats can be binary, text or mixed as defined by MessageFormat
	/// </summary>
	public interface ISynchronousComms
	{
		string TXMessage { get; }
		List<Byte> TXMessageBin { get; set; }

		string RXMessage { get; }
		List<Byte> RXMessageBin { get; set; }

		bool ExpectsResponse { get; set; }

		Errors TXStatus { get; set; }
		Errors RXStatus { get; set; }
		PacketFormat MessageFormat { get; set; }

		/// <summary>
		/// Compares the last TX packet with the RX packet, so RXMessageBin must be set before this
		/// is called.
		/// </summary>
		ConnectionAction ProcessRX();
	}
}
