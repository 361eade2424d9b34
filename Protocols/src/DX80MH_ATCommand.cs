/*
 * Builds AT-style text commands and classifies the text replies to them; every binary property
 * throws. With ATInitiate set, TXMessage is the delimiter repeated three times and ProcessRX looks
 * for an "enter cmd mode" reply. Otherwise TXMessage is "AT" followed by the command, the payload
 * and a newline, and any non-blank reply means Proceed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocols
{
  public class DX80MH_ATCommand : ISynchronousComms
  {
    /// <summary>
    /// Guards the static delimiter, which is shared by all instances; the lock in TXMessage is
    /// re-entered through the property, which a C# Monitor allows.
    /// </summary>
    static object _PropLock = new object();
    static char _ATDelimeter = '#';

    // Properties
    private bool IsInitiate { get; set; }
    public static char ATDelimeter
    {
      get { lock (_PropLock) { return _ATDelimeter; } }
      set { lock (_PropLock) { _ATDelimeter = value; } }
    }
    public string TXCommand { get; set; }
    public string TXPayload { get; set; }
    public List<byte> TXMessageBin
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }
    public List<byte> RXMessageBin
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }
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
    public bool ExpectsResponse { get; set; }
    public string TXMessage
    {
      get
      {
        string returnvalue = "";
        if (IsInitiate == true)
        {
          lock (_PropLock)
          {
            // For example, with the default '#' this produces "###".
            returnvalue = string.Format("{0}{0}{0}", ATDelimeter);
          }
        }
        else
        {
          // For example, TXCommand "CN" with an empty payload gives "ATCN" plus the platform
          // newline.
          returnvalue = string.Format("AT{0}{1}{2}", TXCommand, TXPayload, Environment.NewLine);
        }
        return returnvalue;
      }
      set
      {
        throw new NotImplementedException("Setting AT command not implemented");
      }
    }
    public string RXMessage { get; set; }
    public Errors TXStatus { get; set; }
    public Errors RXStatus { get; set; }


    public DX80MH_ATCommand(bool ATInitiate = false)
    {
      IsInitiate = ATInitiate;
      TXCommand = "";
      TXPayload = "";
      ExpectsResponse = true;
    }

    //Methods
    public ConnectionAction ProcessRX()
    {
      ConnectionAction action = ConnectionAction.Repeat;

      if (IsInitiate == true)
      {
        // Case is ignored by lowering the reply; a null RXMessage (no reply) counts as a retry.
        if (RXMessage?.ToLower().Contains("enter cmd mode") == true)
          action = ConnectionAction.Proceed;
        else
          action = ConnectionAction.Repeat;
      }
      else if (TXCommand == "CN" && RXMessage?.ToLower().Contains("exit cmd mode") == true)
        action = ConnectionAction.Proceed;
      else if (string.IsNullOrWhiteSpace(RXMessage) == false)
        action = ConnectionAction.Proceed;
      else
        action = ConnectionAction.Repeat;

      return action;
    }
  }
}
