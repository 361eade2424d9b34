using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DXMXML
{
    /// <summary>
    /// Profinet settings. Every setter raises PropertyChanged and then FileChanged with null args,
    /// so editors and file tracking both see each edit.
    /// </summary>
    public class Profinet : INotifyPropertyChanged, IMinFirmwareVersion, IFileChanged
    {
        //Attributes 
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged();
            }
        }
        bool _enabled;

        public int Flags
        {
            get { return _flags; }
            set
            {
                _flags = value;
                OnPropertyChanged();
            }
        }
        int _flags;

        //Functions
        public Profinet()
        {
            // Clear goes through the setters, so construction also raises both events, though
            // nothing is subscribed yet.
            Clear();
        }
        public void Clear()
        {
            Enabled = false;
            Flags = 0;
        }


        #region Min Firmware
        /// <summary>
        /// The minimum firmware that must be installed before saving this change
        /// </summary>
        public Version MinFirmwareVersion { get { return new Version(2, 0, 0); } }

        /// <summary>
        /// Letting customers know why this feild may not be supported by their firmware for when the FirmwareNotification.DeviceChangeList.ChangeType is Bad. 
        /// </summary>
        public FirmwareNotification.Reason SourceOfConcern { get { return FirmwareNotification.Reason.Value; } }

        /// <summary>
        /// The exact warning text for the FirmwareNotification.DeviceChange.ChangeType Bad. This isa list because of the Piece feild
        /// </summary>
        public List<string> Verbiage { get { return new List<string>() { "Profinet supported since 2.0" }; } }

        /// <summary>
        /// A list of all IXNORIA part numbers that support this feature
        /// </summary>
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                // Every IXNORIAPrefix value is listed, so all part numbers count as compatible. A
                // fresh list is built on each read, so callers may change it.
                var ret = new List<FirmwareNotification.IXNORIAPrefix>();
                ret.AddRange((FirmwareNotification.IXNORIAPrefix[])Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
                return ret;
            }
        }
        #endregion

        #region Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName]string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            OnFileChanged(null);
        }
        #endregion //Property Changed


        #region File Changed

        public event EventHandler FileChanged;
        public void OnFileChanged(EventArgs e)
        {
            FileChanged?.Invoke(this, e);
        }

        #endregion //File Changed
    }
}
