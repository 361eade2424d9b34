/*
 * Builds binary request frames for a bus boot-loader protocol and checks the reply frames that
 * come back. A frame is a header byte, an address, a command, a length (two bytes low-then-high,
 * or one byte in legacy mode), the payload and a two-byte checksum. The TX properties write into
 * _TXbinaryCommand through CommandSetter or LegacyCommandSetter, which pad the list with zeros up
 * to the index being set. TXMessageBin adds the checksum when the frame is sent. The caller fills
 * RXMessageBin with the reply and then calls ProcessRX, which reads _RXbinaryCommand through the
 * RX getters and returns Proceed, Repeat or Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Protocols
{
  public class DX80BannerBusBootLoader : ISynchronousComms
  {
    /// <summary>
    /// Command byte placed at the third position of every frame. ProcessRX judges replies only for
    /// Ping, the app/aux memory reads and writes, ReadChipID, ReadFirmwareID, ReadBuildInfo,
    /// ReadModelID, ReadConfigInfo and ReadDatecode; any other command yields Stop.
    /// </summary>
    public enum Command : byte
    {
      ReadAppMem = 0x20,
      WriteAppMem = 0x21,
      ReadAuxNVM = 0x22,
      WriteAuxNVM = 0x23,
      ReadAppCS = 0x24,
      WriteAppCS = 0x25,
      ReadChipID = 0x26,
      ExitBootProgram = 0x2F,
      ReadModelID = 0x30,
      WriteModelID = 0x31,
      ReadConfigInfo = 0x32,
      WriteConfigInfo = 0x33,
      ReadBuildInfo = 0x34,
      ReadModelConfig = 0x38,
      WriteModelConfig = 0x39,
      CopyFactoryPSFToUserPSF = 0x3A,
      CopyUserPSFToFactoryPSF = 0x3B,
      ReadUserPSF = 0x3C,
      WriteUserPSF = 0x3D,
      Ping = 0x3E,
      WritePassword = 0x3F,
      ReadFirmwareID = 0x40,
      DeviceAddress = 0x41,
      WriteGuiData = 0x44,
      SignalSelect = 0x47,
      WriteSelectDataCapture = 0x5A,
      ReadMicroStatus = 0x61,
      ReadThresholds = 0x63,
      ReadFPGAToMicro = 0x64,
      ReadRadarRampDown = 0x65,
      ReadStoredRport_Q = 0x67,
      ReadGuiData_1 = 0x68,
      Read_OPI = 0x69,
      Read_OSA = 0x6B,
      Read_MI = 0x6C,
      Read_SD = 0x6E,
      ReadSensorStatus = 0x71,
      ReadDynamicConfig = 0x72,
      ReadTargetStatus = 0x73,
      WriteTraceData = 0x79,
      ReadCalibration = 0x80,
      ReadCalibrationSettings = 0x82,
      ReadDipSwitchConfig = 0x83,
      ReadVCO_Drift_A = 0x84,
      ReadVCO_Drift_B = 0x85,
      ReadVCO_Drift_A_Kelvin = 0x88,
      ReadVCO_Drift_B_Kelvin = 0x89,
      ReadTargetConfig = 0x87,
      ReadFactoryTestFlags = 0x8C,
      ReadFactoryPSF = 0x8D,
      ReadDatecode = 0x8E,
      WriteCalibration = 0xC0,
      WriteCalibrationSettings = 0xC2,
      WriteDipSwitchConfig = 0xC3,
      WriteVCO_Drift_A = 0xC4,
      WriteVCO_Drift_B = 0xC5,
      WriteTargetConfig = 0xC6,
      WriteVCO_Drift_A_Kelvin = 0xC8,
      WriteVCO_Drift_B_Kelvin = 0xC9,
      WriteFactoryTestFlags = 0xCC,
      WriteFactoryPSF = 0xCD,
      WriteDatecode = 0xCE,
      DiagnosticMode = 0xDF,
      AppJumpToBootProg = 0xF4
    }

    /// <summary>
    /// Byte positions in the current frame layout, which has a 16-bit length split over LengthLower
    /// and LengthUpper.
    /// </summary>
    private enum CommandIndex
    {
      Header,
      Address,
      Command,
      LengthLower,
      LengthUpper,
      DataStart
    }

    /// <summary>
    /// Byte positions in the legacy layout, which has a single length byte, so the payload starts
    /// one byte earlier than in CommandIndex.
    /// </summary>
    private enum LegacyCommandIndex
    {
      Header,
      Address,
      Command,
      Length,
      DataStart
    }

    // Static defined variables
    static byte StartOfHeader = 0xF4;
    /// <summary>
    /// Reply payload byte that ProcessRX treats as success for Ping and for memory writes.
    /// </summary>
    static byte Good_ACK = 0x06;
    static byte NACK = 0x15;

    /// <summary>
    /// These are the baud rate lists used in the device protocol boot command. 
    /// Uses 62.5khz clocking.
    /// </summary>
    public static byte[] DPB1_38400 { get { return new byte[] { 0x05, 0x19, 0xE1, 0xFF }; } }
    public static byte[] DPB1_19200 { get { return new byte[] { 0x05, 0x33, 0xC7, 0xFF }; } }
    public static byte[] DPB1_9600 { get { return new byte[] { 0x05, 0x67, 0x93, 0xFF }; } }

    /// <summary>
    /// These are various addresses from which we might need. 
    /// </summary>
    public static byte Commsbox_StartAddressRange { get { return 0x3A; } }
    public static byte Commsbox_EndAddressRange { get { return 0x3E; } }
    public static byte Device_StartAddressRange { get { return 0x41; } }
    public static byte Device_EndAddressRange { get { return 0x7A; } }
    public static byte BootAddress { get { return 0x40; } }     //Command associated with this address is ignored. 
    public static byte BroadcastAddress { get { return 0x2A; } }    //Not all commands allowed, but those that are read commands can return more accurate result with individual addressing instead.

    /// <summary>
    /// Static, so it is shared by every instance; ProcessRX reports 1 for each accepted memory read
    /// or write reply, and the null-conditional call skips reporting when it is unset.
    /// </summary>
    public static IProgress<int> ProgressReporter { get; set; }

    //Internal variables
    bool LegacyCommand { get; set; }

    //Public properties
    public byte TXStartOfHeader
    {
      get { return StartOfHeader; }
      // Ignores the assigned value and always writes the StartOfHeader constant into position 0,
      // so any assignment only makes sure the header byte is present.
      private set
      {
        if (LegacyCommand == false)
          CommandSetter(CommandIndex.Header, StartOfHeader);
        else
          LegacyCommandSetter(LegacyCommandIndex.Header, StartOfHeader);
      }
    }
    public byte TXAddress
    {
      get
      {
        if (LegacyCommand == false)
          return CommandGetter(CommandIndex.Address);
        else
          return LegacyCommandGetter(LegacyCommandIndex.Address);
      }
      // Values outside the boot address, the broadcast address and the two address ranges are
      // dropped silently, leaving the buffer as it was (possibly still the zero padding). For
      // example, 0x3F changes nothing, while 0x41 is stored.
      set
      {
        //This will allow unintialized values of this checked prior to displaying or sending data.
        if (value == BootAddress || value == BroadcastAddress || (value >= Commsbox_StartAddressRange && value <= Commsbox_EndAddressRange) || (value >= Device_StartAddressRange && value <= Device_EndAddressRange))
        {
          if (LegacyCommand == false)
            CommandSetter(CommandIndex.Address, value);
          else
            LegacyCommandSetter(LegacyCommandIndex.Address, value);
        }
      }
    }
    public Command TXCommandEnum
    {
      // Always reads with the CommandIndex layout; Header, Address and Command hold the same
      // positions in both layouts, so this also works in legacy mode.
      get { return (Command)CommandGetter(CommandIndex.Command); }
      set
      {
        if (LegacyCommand == false)
          CommandSetter(CommandIndex.Command, (byte)value);
        else
          LegacyCommandSetter(LegacyCommandIndex.Command, (byte)value);
      }
    }
    public byte TXCommand
    {
      get
      {
        if (LegacyCommand == false)
          return CommandGetter(CommandIndex.Command);
        else
          return LegacyCommandGetter(LegacyCommandIndex.Command);
      }
      // Goes through TXCommandEnum, so the byte is stored as-is even if it is not a named Command
      // value.
      set { TXCommandEnum = (Command)value; }
    }
    public UInt16 TXDataLength
    {
      get
      {
        if (LegacyCommand == false)
          return (UInt16)(CommandGetter(CommandIndex.LengthUpper) << 8 | CommandGetter(CommandIndex.LengthLower));
        else
          return LegacyCommandGetter(LegacyCommandIndex.Length);
      }
      private set
      {
        if (LegacyCommand == false)
        {
          byte upper = Convert.ToByte((value & 0xFF00) >> 8);
          byte lower = Convert.ToByte(value & 0xFF);
          CommandSetter(CommandIndex.LengthUpper, upper);
          CommandSetter(CommandIndex.LengthLower, lower);
        }
        else
          LegacyCommandSetter(LegacyCommandIndex.Length, (byte)value);
      }
    }
    public List<byte> TXData
    {
      get
      {
        List<byte> returnvalue = new List<byte>();

        // The stored length, not the list size, decides how many bytes are copied, so the length
        // field and the payload must agree or GetRange will throw.
        if (TXDataLength > 0)
        {
          int beginIndex = 0;
          if (LegacyCommand == false)
            beginIndex = Convert.ToInt32(CommandIndex.DataStart);
          else
            beginIndex = Convert.ToInt32(LegacyCommandIndex.DataStart);

          returnvalue.AddRange(_TXbinaryCommand.GetRange(beginIndex, Convert.ToInt32(TXDataLength)));
        }

        return returnvalue;
      }
      set
      {
        // Clearing the length first makes sure the header and length slots exist (the setter pads
        // them), so the truncation below leaves exactly the header bytes.
        TXDataLength = 0;
        if (value != null)
        {
          int dataStart = (LegacyCommand == false) ? Convert.ToInt32(CommandIndex.DataStart) : Convert.ToInt32(LegacyCommandIndex.DataStart);
          // Drops any earlier payload and any other bytes after the header, so each assignment
          // replaces the data instead of appending to it.
          if (_TXbinaryCommand.Count > dataStart)
            _TXbinaryCommand = _TXbinaryCommand.Take(dataStart).ToList();
          // The payload is capped at 0xFFFF bytes so the length fits the two length bytes, or at
          // 0xFF bytes for the one length byte of the legacy format.
          int maxLength = (LegacyCommand == false) ? 0xFFFF : 0xFF;
          // For example, 300 bytes in legacy mode are cut to 255 and the length byte becomes 0xFF;
          // a null value leaves an empty payload with length 0.
          int length = (value.Count >= maxLength) ? maxLength : value.Count;
          _TXbinaryCommand.AddRange(value.Take(length));
          TXDataLength = Convert.ToUInt16(length);
        }
      }
    }

    //Public response information
    public byte RXStartOfHeader
    {
      get
      {
        if (LegacyCommand == false)
          return CommandGetter(CommandIndex.Header, false);
        else
          return LegacyCommandGetter(LegacyCommandIndex.Header, false);
      }
    }
    public byte RXAddress
    {
      get
      {
        if (LegacyCommand == false)
          return CommandGetter(CommandIndex.Address, false);
        else
          return LegacyCommandGetter(LegacyCommandIndex.Address, false);
      }
    }
    public byte RXCommand
    {
      get
      {
        if (LegacyCommand == false)
          return CommandGetter(CommandIndex.Command, false);
        else
          return LegacyCommandGetter(LegacyCommandIndex.Command, false);
      }
    }
    public UInt16 RXDataLength
    {
      get
      {
        if (LegacyCommand == false)
          return (UInt16)(CommandGetter(CommandIndex.LengthUpper, false) << 8 | CommandGetter(CommandIndex.LengthLower, false));
        else
          return LegacyCommandGetter(LegacyCommandIndex.Length, false);
      }
    }
    public List<byte> RXData
    {
      get
      {
        List<byte> returnvalue = new List<byte>();

        // Reads the payload range given by the reply's own length field; a reply shorter than that
        // length makes GetRange throw.
        if (RXDataLength > 0)
        {
          int beginIndex = 0;
          if (LegacyCommand == false)
            beginIndex = Convert.ToInt32(CommandIndex.DataStart);
          else
            beginIndex = Convert.ToInt32(LegacyCommandIndex.DataStart);

          returnvalue.AddRange(_RXbinaryCommand.GetRange(beginIndex, Convert.ToInt32(RXDataLength)));
        }
        return returnvalue;
      }
    }
    public List<byte> RXChecksum
    {
      get
      {
        List<byte> returnvalue = new List<byte>();

        // Recomputes the checksum over everything except the last two bytes of the reply. The
        // result can be compared with those trailing bytes; it is not the received checksum
        // itself.
        if (_RXbinaryCommand.Count > 3)
        {
          returnvalue = CalculateChecksum(_RXbinaryCommand.GetRange(0, _RXbinaryCommand.Count - 2));
        }
        return returnvalue;
      }
    }


    public string TXMessage
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        foreach (var item in TXMessageBin)
        {
          sb.Append(item.ToString("X2"));
        }
        return sb.ToString();
      }
      set
      {
        throw new NotImplementedException();
      }
    }
    public List<byte> TXMessageBin
    {
      get
      {
        List<byte> returnvalue = new List<byte>();
        // A frame of five bytes or fewer gets its length set to zero here, and the setter pads the
        // length slots, so the header is complete before the checksum is computed over it.
        if(_TXbinaryCommand.Count <= Convert.ToInt32(CommandIndex.LengthUpper))
        {
          TXDataLength = 0;
        }
        returnvalue.AddRange(_TXbinaryCommand);
        // The checksum is computed on the fly and never stored, so _TXbinaryCommand keeps only the
        // header and payload between calls.
        returnvalue.AddRange(CalculateChecksum(_TXbinaryCommand));
        return returnvalue;
      }
      set
      {
        // Replaces the buffer with the caller's list reference; later TX setters then modify that
        // same list.
        _TXbinaryCommand = value;
      }
    }

    public bool ExpectsResponse { get; set; }

    public string RXMessage
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        foreach (var item in _RXbinaryCommand)
        {
          sb.Append(item.ToString("X2"));
        }
        return sb.ToString();
      }
      set
      {
        throw new NotImplementedException();
      }
    }
    /// <summary>
    /// Returns the live list, so the caller's edits change what ProcessRX and the RX getters see.
    /// </summary>
    public List<byte> RXMessageBin
    {
      get
      {
        return _RXbinaryCommand;
      }
      set
      {
        _RXbinaryCommand = value;
      }
    }

    public Errors TXStatus { get; set; }
    public Errors RXStatus { get; set; }
    public PacketFormat MessageFormat { get; set; }

    List<byte> _TXbinaryCommand = new List<byte>();
    List<byte> _RXbinaryCommand = new List<byte>();

    //Constructors
    public DX80BannerBusBootLoader(bool useLegacyFormat = false)
    {
      MessageFormat = PacketFormat.Binary;
      ExpectsResponse = true;
      // Runs before LegacyCommand is assigned, so the header goes through CommandSetter; position
      // 0 is the header in both layouts, so the result is the same.
      TXStartOfHeader = 0x00;
      LegacyCommand = useLegacyFormat;
    }

    //Public methods
    public ConnectionAction ProcessRX()
    {
      // None stays only when a precondition fails (null buffers, too few bytes, header mismatch or
      // bad checksum), and the end of the method turns it into Repeat.
      ConnectionAction action = ConnectionAction.None;
      if (_TXbinaryCommand != null && _RXbinaryCommand != null)
      {
        // Requires at least the header bytes in both buffers: five for the two-byte length layout,
        // four for legacy.
        if ((LegacyCommand == false && _TXbinaryCommand.Count >= 5 && _RXbinaryCommand.Count >= 5) ||
           (LegacyCommand == true && _TXbinaryCommand.Count >= 4 && _RXbinaryCommand.Count >= 4))
        {
          // TXStartOfHeader always returns the constant, so this checks the reply's first byte
          // against 0xF4 together with its trailing checksum.
          if (TXStartOfHeader == RXStartOfHeader && ValidateChecksum(_RXbinaryCommand) == true)
          {
            switch (TXCommandEnum)
            {
              case Command.Ping:
                if ((RXData.Count == 1) && RXData[0] == Good_ACK)
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadAppMem:
              case Command.ReadAuxNVM:
                // A read reply is accepted when its first two payload bytes match the first two
                // bytes of the request payload; TXData[1] needs a request payload of at least two
                // bytes.
                if ((RXDataLength >= 2) && TXData[0] == RXData[0] && TXData[1] == RXData[1])
                {
                  ProgressReporter?.Report(1);
                  action = ConnectionAction.Proceed;
                }
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.WriteAppMem:
              case Command.WriteAuxNVM:
                // A write must be echoed with the same address and command and exactly one payload
                // byte equal to Good_ACK.
                if ((TXAddress == RXAddress) && (TXCommand == RXCommand) && (RXDataLength == 1) && (RXData[0] == Good_ACK))
                {
                  ProgressReporter?.Report(1);
                  action = ConnectionAction.Proceed;
                }
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadChipID:
                if (RXDataLength == 5)
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadFirmwareID:
                if ((TXAddress == RXAddress) && (TXCommand == RXCommand) && (RXDataLength >= 5))
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadBuildInfo:
                if ((TXAddress == RXAddress) && (TXCommand == RXCommand) && (RXDataLength >= 2))
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadModelID:
                // Minimum payload of two bytes, the same rule used for ReadConfigInfo and
                // ReadDatecode.
                if ((TXAddress == RXAddress) && (TXCommand == RXCommand) && (RXDataLength >= 2)) // Contains a null terminated string. Minimum size is 2 characters.
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadConfigInfo:
                if ((TXAddress == RXAddress) && (TXCommand == RXCommand) && (RXDataLength >= 2)) // Contains a null terminated string. Minimum size is 2 characters.
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              case Command.ReadDatecode:
                if ((TXAddress == RXAddress) && (TXCommand == RXCommand) && (RXDataLength >= 2)) // Contains a null terminated string. Minimum size is 2 characters.
                  action = ConnectionAction.Proceed;
                else
                  action = ConnectionAction.Repeat;
                break;

              default:
                action = ConnectionAction.Stop;
                break;
            }
          }
        }
      }

      if (action == ConnectionAction.None)
        action = ConnectionAction.Repeat;

      return action;
    }

    //private methods
    void CommandSetter(CommandIndex cid, byte val)
    {
      // Pads with zeros up to the target index, so fields can be set in any order; setting Command
      // first on an empty buffer gives [0, 0, cmd].
      while (_TXbinaryCommand.Count < Convert.ToInt32(cid) + 1)
      {
        _TXbinaryCommand.Add(0);
      }
      _TXbinaryCommand[Convert.ToInt32(cid)] = val;
    }

    void LegacyCommandSetter(LegacyCommandIndex cid, byte val)
    {
      while (_TXbinaryCommand.Count < Convert.ToInt32(cid) + 1)
      {
        _TXbinaryCommand.Add(0x00);
      }
      _TXbinaryCommand[Convert.ToInt32(cid)] = val;
    }

    byte CommandGetter(CommandIndex cid, bool UseTX = true)
    {
      // Zero is returned when the buffer is null or too short to hold the requested position.
      byte returnvalue = 0; // Good a default value as any.
      List<byte> toUse = (UseTX == true) ? _TXbinaryCommand : _RXbinaryCommand;
      if (toUse != null && toUse.Count >= Convert.ToInt32(cid) + 1)
      {
        returnvalue = toUse[Convert.ToInt32(cid)];
      }
      return returnvalue;
    }

    byte LegacyCommandGetter(LegacyCommandIndex cid, bool UseTX = true)
    {
      byte returnvalue = 0; // Good a default value as any.
      List<byte> toUse = (UseTX == true) ? _TXbinaryCommand : _RXbinaryCommand;
      if (toUse != null && toUse.Count >= Convert.ToInt32(cid) + 1)
      {
        returnvalue = toUse[Convert.ToInt32(cid)];
      }
      return returnvalue;
    }


    /// <summary>
    /// Adds the bytes into a 16-bit value that wraps on overflow, complements it, and returns the
    /// low byte and then the high byte. For example, bytes F4 41 3E 00 00 add up to 0x0173, whose
    /// complement 0xFE8C gives [0x8C, 0xFE].
    /// </summary>
    static List<byte> CalculateChecksum(List<byte> message)
    {
      UInt16 value = 0;
      foreach (var item in message)
      {
        value += item;
      }
      return new List<byte> { (byte)((~value) & 0xFF), (byte)((~value) >> 8) };
    }

    static bool ValidateChecksum(List<byte> message)
    {
      bool returnvalue = false;
      // Five bytes is the smallest message that has both a header and a checksum to compare;
      // shorter messages are always rejected.
      if (message.Count >= 5)
      {
        var checksum = CalculateChecksum(message.GetRange(0, message.Count - 2));
        // The checksum must match the second-to-last byte (low) and the last byte (high) of the
        // message.
        if (checksum != null && checksum.Count == 2 && checksum[1] == message.Last() && checksum[0] == message[message.Count - 2])
          returnvalue = true;
      }
      return returnvalue;
    }
  }
}
