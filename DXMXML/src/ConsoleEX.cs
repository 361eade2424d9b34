/*
 * Holds the console settings of a DXM XML configuration. Setting UDPConsoleEnabled raises
 * PropertyChanged and then FileChanged, and InUse mirrors that flag. The firmware members return
 * fixed values, built anew on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace DXMXML
{
   public class ConsoleEX : INotifyPropertyChanged, IMinFirmwareVersion, IFileChanged
   {
      /// <summary>
      /// Clear runs before any handler can subscribe, so its event raises reach no one here.
      /// </summary>
      public ConsoleEX()
      {
         Clear();
      }

      /// <summary>
      /// Only UDPConsoleEnabled goes through a notifying setter, so Clear raises one
      /// PropertyChanged and one FileChanged; resetting ConsoleElementPresent is silent.
      /// </summary>
      public void Clear()
      {
         ConsoleElementPresent = false;
         UDPConsoleEnabled = false;
      }

      public bool ConsoleElementPresent { get; set; }


      private bool _UDPConsoleEnabled;
      public bool UDPConsoleEnabled
      {
         get => _UDPConsoleEnabled;

         set
         {
            // No equality check, so assigning the same value still raises both events.
            _UDPConsoleEnabled = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// ConsoleElementPresent does not affect InUse.
      /// </summary>
      public bool InUse => UDPConsoleEnabled;

      #region [ INotifyPropertyChanged Members ]

      /// <summary>
      ///     Knows when a property has been changed.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      ///     Sends the ProperyChanged event.
      /// </summary>
      /// <param name="name"></param>
      protected void OnPropertyChanged([CallerMemberName] string name = "")
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
         // Every property notification also marks the file as changed, passing null EventArgs to
         // FileChanged handlers.
         OnFileChanged(null);
      }

      #endregion

      #region [ IFileChanged Members ]

      public event EventHandler FileChanged;

      public void OnFileChanged(EventArgs e)
      {
         FileChanged?.Invoke(this, e);
      }

      #endregion

      #region [ IMinFirmwareVersion/ IVerbiage / IDXMPartNumberCompatibility Members ]

      public Version MinFirmwareVersion => new Version("1.1.0");

      public FirmwareNotification.Reason SourceOfConcern => FirmwareNotification.Reason.Element;

      public List<string> Verbiage => new List<string> { $"Console EX supported since 2.0" };

      public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
      {
         get
         {
            // A fresh list on each read, so callers may modify it without affecting later reads.
            List<FirmwareNotification.IXNORIAPrefix> ret = new List<FirmwareNotification.IXNORIAPrefix>();
            // Lists every IXNORIAPrefix value, so every model is reported compatible.
            ret.AddRange((IEnumerable<FirmwareNotification.IXNORIAPrefix>)Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
            return ret;
         }
      }

      #endregion
   }

}
