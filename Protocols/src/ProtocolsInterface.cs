/*
 * Shared result and format enums; ProcessRX answers with ConnectionAction values.
 */
using System;
using System.Collections.Generic;

namespace Protocols
{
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
}
