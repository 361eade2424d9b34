using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using static DXMXML.MQTT;

namespace DXMXML
{
    /// <summary>
    /// This class contains the data that is saved in the MQTT element in the IXNORIA_Configuration_File XML element.
    /// </summary>
    public class MQTT : INotifyPropertyChanged, IMinFirmwareVersion, IFileChanged
    {
        /// <summary>
        /// Clear builds every child, so a new instance already has an MQTT element, an API
        /// publisher and empty, watched Pubs and Subs. It also becomes the target of PubElement's
        /// shared duplicate-topic check.
        /// </summary>
        public MQTT()
        {
            Clear();
        }

        //CHildren Elements

        /// <summary>
        /// The behavior of the MQTT client and broker. 
        /// </summary>
        public MqttElement Mqtt
        {
            get { return _mqtt; }
            set
            {
                _mqtt = value;
                OnPropertyChanged();
            }
        }
        MqttElement _mqtt;

        /// <summary>
        /// A special Publish(Pub) element used to publish information that is easily accessable by the web API
        /// </summary>
        public PubElement ApiPub
        {
            get { return _apiPub; }
            set
            {
                _apiPub = value;
                OnPropertyChanged();
            }
        }
        PubElement _apiPub;

        /// <summary>
        /// Whether to include the API Pub element in the configuration file.
        /// </summary>
        public bool IncludeApiPub
        {
            get { return _includeApiPub; }
            set
            {
                _includeApiPub = value;
                OnPropertyChanged();
            }
        }
        bool _includeApiPub;

        /// <summary>
        /// The specific data to publish to the MQTT broker
        /// </summary>
        public ObservableCollection<PubElement> Pubs { get; private set; }

        /// <summary>
        /// The specific data to subscribe to  on the MQTT broker
        /// </summary>
        public ObservableCollection<SubElement> Subs { get; private set; }

        public int MAX_PUBS { get { return 32; } }
        public int MAX_SUBS { get { return 1; } }

        //Functions

        public void Clear()
        {
            // The list starts fresh with this object and the MQTT element, and the new element
            // gets the current handler.
            fileChangedCollection = new List<IFileChanged>();
            fileChangedCollection.Add(this);

            Mqtt = new MqttElement();
            fileChangedCollection.Add(Mqtt);
            if (fileChangedHandler != null)
            {
                Mqtt.FileChanged += fileChangedHandler;
            }

            // The API publisher starts disabled and flagged APIPublisher. It is kept out of Pubs,
            // so duplicate checks and InUse ignore it.
            ApiPub = new PubElement() { Enabled = 0, Flags = PubElement.PubFlags.APIPublisher };
            IncludeApiPub = false;

            // Pubs and Subs have private setters that raise nothing, so each replacement is
            // announced by hand. Each also gets the handler that tracks added and removed items.
            Pubs =new ObservableCollection<PubElement>();
            Pubs.CollectionChanged += CollectionChanged;
            OnPropertyChanged(nameof(Pubs));
            Subs = new ObservableCollection<SubElement>();
            Subs.CollectionChanged += CollectionChanged;
            OnPropertyChanged(nameof(Subs));


            // The delegate is static, so every PubElement, in any MQTT instance, checks the Pubs
            // of the MQTT most recently cleared. It is assigned last because the check iterates
            // Pubs, which must exist by then.
            PubElement.checkForDuplicatePubTopics = CheckForDuplicatePubTopics;
        }

        /// <summary>
        /// Sparkplug B mode zeroes every publisher's timer and sets QoS 0, and it drops the API
        /// publisher. At least one Group 0 publisher must exist for the edge node.
        /// </summary>
        public void SetToSparkplugBDefaults()
        {

            foreach (var pub in Pubs)
            {
                pub.Timer = new TimeSpan(0,0,0);
                pub.QualityOfService = 0;
            }

            IncludeApiPub = false;

            // Group 0 marks the edge node. One is added at the front only if none exists, so
            // repeated calls do not stack entries.
            if (Pubs.Where(x=>x.Group==0).ToList().Count == 0)
            {
                Pubs.Insert(0, new PubElement() { Group=0, Topic = @"Edge Node" });
            }
            // Item edits and Insert raise no Pubs property change, so bound views are told
            // explicitly.
            OnPropertyChanged(nameof(Pubs));

            Mqtt.SetToSparkplugBDefaults();
        }

        /// <summary>
        /// Plain MQTT mode drops every Group 0 (edge node) publisher. The other publishers are kept
        /// as the same objects in a new collection.
        /// </summary>
        public void SetToMQTTDefaults()
        {
            Pubs = new ObservableCollection<PubElement>(Pubs.Where(x => x.Group != 0));
            // The new collection needs its own handler, because the old collection's subscription
            // does not carry over.
            Pubs.CollectionChanged += CollectionChanged;
            OnPropertyChanged(nameof(Pubs));
            Mqtt.SetToMQTTDefaults();
        }

        public bool HasDuplicatePubTopics
        {
            get { return _hasDuplicatePubTopics; }
            set
            {
                _hasDuplicatePubTopics = value;
                OnPropertyChanged();
            }
        }
        

        bool _hasDuplicatePubTopics;

        /// <summary>
        /// Sets HasDuplicatePubTopics when two publishers share a Topic and stops at the first
        /// repeat. It uses the dictionary's default ordinal, case-sensitive comparison, so "Temp"
        /// and "temp" are not duplicates. A null Topic throws, since Dictionary rejects null keys.
        /// </summary>
        public void CheckForDuplicatePubTopics()
        {
            bool hasDup = false;
            Dictionary<string, int> topicCounts = new Dictionary<string, int>();
            foreach (var pub in Pubs)
            {
                if (topicCounts.ContainsKey(pub.Topic))
                {
                    hasDup = true;
                    break;
                }
                else
                {
                    topicCounts[pub.Topic] = 1;
                }
            }

            HasDuplicatePubTopics = hasDup;
        }


        /// <summary>
        /// The first publisher with a topic keeps it, and later ones get a counted suffix. Example:
        /// three publishers named "T" become "T", "T_duplicate2" and "T_duplicate3".
        /// </summary>
        public void CorrectDuplicatePubTopics()
        {
            Dictionary<string, int> topicCounts = new Dictionary<string, int>();
            foreach (var pub in Pubs)
            {
                if (topicCounts.ContainsKey(pub.Topic))
                {
                    topicCounts[pub.Topic]++;
                    // Both reads on the right use the old topic. The setter runs last and itself
                    // triggers the shared duplicate check.
                    pub.Topic = pub.Topic + "_duplicate" + topicCounts[pub.Topic]; 
                }
                else
                {
                    // Renamed topics are not entered here, so a new name can still match another
                    // publisher's topic. The final check reports that case.
                    topicCounts[pub.Topic] = 1;
                }
            }
            CheckForDuplicatePubTopics();
        }

        /// <summary>
        /// If this MQTT element should be serialized.
        /// </summary>
        public bool InUse
        {
            // Subs and the API publisher do not count. With the client disabled and no publishers,
            // the element is left out even if subscriptions exist.
            get
            {
                return Mqtt.Enabled == 1 || Pubs.Count > 0;
            }
        }



        #region Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property change also raises FileChanged with null event args, so listeners treat
        /// any edit as a file change.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            OnFileChanged(null);
        }
        #endregion //Property Changed


        #region File Changed

        /// <summary>
        /// Assigning moves the handler: the previous one is detached from every object in
        /// fileChangedCollection, including this one, and the new one is attached. Null detaches
        /// without a replacement. Objects added to that list later are subscribed in
        /// CollectionChanged and Clear.
        /// </summary>
        public EventHandler FileChangedHandler
        {
            get { return fileChangedHandler; }
            set
            {
                foreach (var child in fileChangedCollection)
                {
                    if (fileChangedHandler != null)
                    {
                        child.FileChanged -= fileChangedHandler;
                    }
                    if (value != null)
                    {
                        child.FileChanged += value;
                    }
                }
                fileChangedHandler = value;
            }
        }
        EventHandler fileChangedHandler;
        private List<IFileChanged> fileChangedCollection;
        /// <summary>
        /// Keeps fileChangedCollection in step with Pubs and Subs. Replace carries both new and old
        /// items, so it takes both branches. Move is skipped because its items stay in the
        /// collection.
        /// </summary>
        private void CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e != null)
            {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (var newItem in e.NewItems)
                    {
                        // The item is listed even when no handler is set yet, so a later
                        // FileChangedHandler assignment still reaches it.
                        fileChangedCollection.Add(newItem as IFileChanged);
                        if (newItem is IFileChanged && FileChangedHandler != null)
                        {
                            (newItem as IFileChanged).FileChanged += FileChangedHandler;
                        }
                    }
                }
                if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Move && e.Action != NotifyCollectionChangedAction.Add && e.OldItems.Count > 0)
                {
                    foreach (var oldItem in e.OldItems)
                    {
                        if (oldItem is IFileChanged && fileChangedCollection.Contains(oldItem as IFileChanged))
                        {
                            fileChangedCollection.Remove(oldItem as IFileChanged);
                            if (FileChangedHandler != null)
                            {
                                (oldItem as IFileChanged).FileChanged -= FileChangedHandler;
                            }
                        }
                    }
                }
                // Any collection change, including a reorder, counts as a file change.
                OnFileChanged(null);
            }
        }


        public event EventHandler FileChanged;
        public void OnFileChanged(EventArgs e)
        {
            FileChanged?.Invoke(this, e);
        }
        #endregion //File Changed


        #region Minimum Firmware Functions

        /// <summary>
        /// The minimum firmware that must be installed before saving this change
        /// </summary>
        public Version MinFirmwareVersion { get { return new Version(2, 1, 0); } }

        /// <summary>
        /// Letting customers know why this feild may not be supported by their firmware for when the FirmwareNotification.DeviceChangeList.ChangeType is Bad. 
        /// </summary>
        public FirmwareNotification.Reason SourceOfConcern { get { return FirmwareNotification.Reason.Element; } }

        /// <summary>
        /// The exact warning text for the FirmwareNotification.DeviceChange.ChangeType Bad. This isa list because of the Piece feild
        /// </summary>
        public List<string> Verbiage { get { return new List<string>() { "MQTT supported since 2.1" }; } }

        /// <summary>
        /// A list of all IXNORIA part numbers that support this feature
        /// </summary>
        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            // Every IXNORIAPrefix value is returned, so all part numbers count as compatible. A new
            // list is built on each read.
            get
            {
                var ret = new List<FirmwareNotification.IXNORIAPrefix>();
                ret.AddRange((FirmwareNotification.IXNORIAPrefix[])Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
                return ret;
            }
        }

        #endregion //Minimum Firmware Functions

        #region Children Classes
        /// <summary>
        /// Client and broker settings. Flags stores disable bits, where a set bit turns a feature
        /// off, and the three bool properties read and write them inverted.
        /// </summary>
        public class MqttElement : INotifyPropertyChanged, IMinFirmwareVersion, IFileChanged
        {
            public MqttElement()
            {
                Clear();
            }

            //Attributes
            /// <summary>
            /// Enable() or disable() this MQTT Client and Broker functionality
            /// </summary>
            public byte Enabled
            {
                get { return _enabled; }
                set
                {
                    _enabled = value;
                    OnPropertyChanged();
                }
            }
            byte _enabled;

            /// <summary>
            /// The behavior of the MQTT client and broker. 
            /// </summary>
            public MqttFlags Flags
            {
                get { return _flags; }
                set
                {
                    _flags = value;
                    OnPropertyChanged();
                    // The bool properties have no backing fields and are derived from Flags, so
                    // their changes are raised here or their bindings would go stale.
                    OnPropertyChanged(nameof(UseCertificatesMQTT));
                    OnPropertyChanged(nameof(UseEncryptionMQTT));
                    OnPropertyChanged(nameof(IncludeRegisterNumbersMQTT));
                }
            }
            MqttFlags _flags;

            /// <summary>
            /// The flag to determine if ssl/tls encryption is used
            /// </summary>
            public bool UseCertificatesMQTT
            {
                get
                {
                    // Certificates imply encryption: enabling them also enables encryption and its
                    // port, and disabling encryption disables them. The two setters call each
                    // other only in those directions, so they never loop.
                    return !((Flags & MqttFlags.DisableCertificates) > 0);
                }
                set
                {
                    if (value)
                    {
                        Flags = Flags & (~MqttFlags.DisableCertificates);
                        UseEncryptionMQTT = true;
                    }
                    else
                    {
                        Flags = Flags | MqttFlags.DisableCertificates;
                    }
                }
            }

            /// <summary>
            /// The flag to determine if encryption is used
            /// </summary>
            public bool UseEncryptionMQTT
            {
                get
                {
                    return !((Flags & MqttFlags.DisableEncryption) > 0);
                }
                set
                {
                    if (value)
                    {
                        Flags = Flags & (~MqttFlags.DisableEncryption);
                        // Port is overwritten on every assignment, true or false, even when the
                        // value is unchanged. 8883 and 1883 are the standard MQTT ports with and
                        // without TLS. A custom Port must be set after this.
                        Port = 8883;
                    }
                    else
                    {
                        Flags = Flags | MqttFlags.DisableEncryption;
                        UseCertificatesMQTT = false;
                        Port = 1883;
                    }
                }
            }

            /// <summary>
            /// The flag to determine if register numbers are included in the topic 
            /// </summary>
            public bool IncludeRegisterNumbersMQTT
            {
                get
                {
                    return !((Flags & MqttFlags.OmitRegisterNumbers) > 0);
                }
                set
                {
                    if (value)
                    {
                        Flags = Flags & (~MqttFlags.OmitRegisterNumbers);
                    }
                    else
                    {
                        Flags = Flags | MqttFlags.OmitRegisterNumbers;
                    }
                }
            }


            /// <summary>
            /// The port on which to connect to the broker
            /// </summary>
            public ushort Port
            {
                get { return _port; }
                set
                {
                    _port = value;
                    OnPropertyChanged();
                }
            }
            ushort _port;

            /// <summary>
            /// The address of the vendor from which to read protocol settings from.
            /// </summary>
            public ushort Vendor
            {
                get { return _vendor; }
                set
                {
                    _vendor = value;
                    OnPropertyChanged();
                }
            }
            ushort _vendor;

            /// <summary>
            /// Increases verbose level for debug. If this value is a 0xff then verbose is not reset on a reboot. This is useful to debug a reboot loop.
            /// </summary>
            public byte Debug
            {
                get { return _debug; }
                set
                {
                    _debug = value;
                    OnPropertyChanged();
                }
            }
            byte _debug;

            /// <summary>
            /// The target broker host
            /// </summary>
            public string Host
            {
                get { return _host; }
                set
                {
                    // "+", "/" and "#", the MQTT wildcard and level-separator characters, are
                    // removed only while Vendor is 4. A Host set before Vendor changes is not
                    // cleaned again.
                    var hostTestString = value;
                    if (Vendor == 4)//Sparkplug B
                    {
                        hostTestString = hostTestString.Replace("+", "").Replace("/", "").Replace("#", "");
                    }
                    _host = hostTestString;
                    OnPropertyChanged();
                }
            }
            string _host;


            /// <summary>
            /// What to identify to the broker as. Must be unique or the broker will drop one of the connections & the device will skip an interval
            /// </summary>
            public string ID
            {
                get { return _id; }
                set
                {

                    // Input that fails the character check is dropped and the old ID kept. The
                    // change is still raised so the editor reverts to the stored value.
                    if (IXNORIAConfigUtilities.LegalCharacters(value, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                    {
                        string idTestString = value;
                        if(Vendor ==4)//Sparkplug B
                        {
                            idTestString = idTestString.Replace("+", "").Replace("/", "").Replace("#", "");
                        }
                        _id = idTestString;
                    }
                    OnPropertyChanged();
                }
            }
            string _id;


            /// <summary>
            /// The group ID for sparkplug compatibility. 
            /// </summary>
            public string GroupID
            {
                get { return _groupID; }
                set
                {
                    if (IXNORIAConfigUtilities.LegalCharacters(value, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                    {
                        string idTestString = value;
                        // Unlike Host and ID, GroupID is stripped whatever the Vendor.
                        idTestString = idTestString.Replace("+", "").Replace("/", "").Replace("#", "");
                        _groupID = idTestString;
                    }
                    OnPropertyChanged();
                }
            }
            string _groupID;

            /// <summary>
            /// How long the MQTT keepalive timer is 
            /// </summary>
            public ushort Ping
            {
                get { return _ping; }
                set
                {
                    _ping = value;
                    OnPropertyChanged();
                }
            }
            ushort _ping;

            /// <summary>
            /// The number of ms to delay between connects
            /// </summary>
            public ushort Throttle
            {
                get { return _throttle; }
                set
                {
                    _throttle = value;
                    OnPropertyChanged();
                }
            }
            ushort _throttle;

            /// <summary>
            /// The flag for if to use a username and password to connect to the MQTT server
            /// </summary>
            public bool RequireAuthMQTT
            {
                get { return _requireAuthMQTT; }
                set
                {
                    _requireAuthMQTT = value;
                    OnPropertyChanged();
                }
            }
            bool _requireAuthMQTT;

            /// <summary>
            /// The username that allows you to connect to an MQTT server
            /// </summary>
            public string User
            {
                get { return _user; }
                set
                {
                    // Longer names are cut to the first 255 characters. A null value throws here,
                    // so User must be set to a string; Clear sets "".
                    if (value.Length > 255)
                    {
                        _user = value.Substring(0, 255);
                    }
                    else
                    {
                        _user = value;
                    }
                    OnPropertyChanged();
                }
            }
            string _user;
            //Password is never serialized or shown to user


            //Functions

            public void Clear()
            {
                // Order matters here. Flags is reset to None (0x1), then UseEncryptionMQTT = true
                // sets Port 8883 and UseCertificatesMQTT = false sets DisableCertificates. That
                // leaves Flags at 0x5, with encryption on and certificates off.
                Enabled = 0;
                Flags = MqttFlags.None;
                UseEncryptionMQTT = true;
                UseCertificatesMQTT = false;
                Debug = 0;
                Ping = 50000;
                User = "";

                // A cleared element ends in Sparkplug B defaults with an empty Host.
                SetToSparkplugBDefaults(true);
            }

            /// <summary>
            /// Vendor is set before Host and ID because their setters read it. Host is cleared only
            /// when clearing or when it still holds the plain MQTT default, so a host the user
            /// typed survives a mode switch.
            /// </summary>
            public void SetToSparkplugBDefaults(bool isClearing = false)
            {
                Vendor = 4;
                if (isClearing || Host =="aws.com")
                {
                    Host = "";
                }
                Throttle = 0; 
                GroupID = "";
                ID = "";
                IncludeRegisterNumbersMQTT = true;

            }

            /// <summary>
            /// Mirrors SetToSparkplugBDefaults. The default host is filled in only when clearing or
            /// when Host is empty, and Throttle becomes 5000 instead of 0.
            /// </summary>
            public void SetToMQTTDefaults(bool isClearing = false)
            {
                Vendor = 0;
                if (isClearing || Host == "")
                {
                    Host = "aws.com";
                }
                Throttle = 5000;
                GroupID = "";
                ID = "";
                IncludeRegisterNumbersMQTT = true;

            }

            /// <summary>
            /// None is 0x1, not 0, and none of the bool properties touch that bit.
            /// </summary>
            public enum MqttFlags : ushort
            {
                None = 0x1,

                DisableCertificates = 0x4,
                DisableEncryption = 0x8,
                OmitRegisterNumbers = 0x20,
            }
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

            #region Min Firmware
            /// <summary>
            /// The minimum firmware that must be installed before saving this change
            /// </summary>
            public Version MinFirmwareVersion { get { return new Version(2, 1, 0); } }

            /// <summary>
            /// Letting customers know why this feild may not be supported by their firmware for when the FirmwareNotification.DeviceChangeList.ChangeType is Bad. 
            /// </summary>
            public FirmwareNotification.Reason SourceOfConcern { get { return FirmwareNotification.Reason.Element; } }

            /// <summary>
            /// The exact warning text for the FirmwareNotification.DeviceChange.ChangeType Bad. This isa list because of the Piece feild
            /// </summary>
            public List<string> Verbiage { get { return new List<string>() { "MQTT supported since 2.1" }; } }

            /// <summary>
            /// A list of all IXNORIA part numbers that support this feature
            /// </summary>
            public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
            {
                get
                {
                    var ret = new List<FirmwareNotification.IXNORIAPrefix>();
                    ret.AddRange((FirmwareNotification.IXNORIAPrefix[])Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
                    return ret;
                }
            }
            #endregion
        }

        /// <summary>
        /// One publish entry. Topic changes run the shared static duplicate check, which belongs to
        /// whichever MQTT last ran Clear.
        /// </summary>
        public class PubElement : INotifyPropertyChanged, IMinFirmwareVersion, IFileChanged
        {
            public PubElement()
            {
                Clear();
            }


            //Attributes
            public static Action checkForDuplicatePubTopics;
            /// <summary>
            /// Enables or disables this publisher
            /// </summary>
            public byte Enabled
            {
                get { return _enabled; }
                set
                {
                    _enabled = value;
                    OnPropertyChanged();
                }
            }
            byte _enabled;

            /// <summary>
            /// Sets behavioral flags for Publish commands
            /// </summary>
            public PubFlags Flags
            {
                get { return _flags; }
                set
                {
                    _flags = value;
                    // QualityOfService is derived from Flags, so its change is raised as well.
                    OnPropertyChanged(nameof(QualityOfService));
                    OnPropertyChanged();
                }
            }
            PubFlags _flags;

            /// <summary>
            /// Only QoS 0 and 1 are offered. QualityOfService clears UseQoS2 in both branches, and
            /// its getter ignores that bit.
            /// </summary>
            public List<int> QualityOfServiceOptions { get { return new List<int>() { 0, 1 }; } }


            public int QualityOfService
            {
                get
                {
                    if(!Flags.HasFlag(PubFlags.UseQoS1))
                    {
                        return 0;
                    }
                    return 1;
                }
                set
                {
                    // Any value other than 1 stores QoS 0, so setting 2 reads back as 0.
                    if (value == 1)
                    {
                        Flags = (Flags | PubFlags.UseQoS1) & (~PubFlags.UseQoS2);
                    }
                    else
                    {
                        Flags = Flags & (~(PubFlags.UseQoS1 | PubFlags.UseQoS2));
                    }
                }
            }

            /// <summary>
            /// Sets a group value corresponding to this publisher. 0 represents the Edge Device, 1–255 represents a child device. This is for SparkPlugB and should be left as 1 if it is not needed
            /// </summary>
            public uint Group
            {
                get { return _group; }
                set
                {
                    _group = value;
                    OnPropertyChanged();
                }
            }
            uint _group;

            /// <summary>
            /// The MQTT topic to publish
            /// </summary>
            public string Topic
            {
                get { return _topic; }
                set
                {
                    _topic = value;
                    OnPropertyChanged();                    
                    // The check runs after the new topic is stored so that it sees it. The
                    // delegate is null until an MQTT has run Clear.
                    checkForDuplicatePubTopics?.Invoke();
                }
            }
            string _topic;

            /// <summary>
            /// How often to publish in seconds
            /// </summary>
            public TimeSpan Timer
            {
                get { return _timer; }
                set
                {
                    // Clamped to the range 0 through 23:59:59 because TimerString's hh:mm:ss
                    // format drops days. For example, 25 h is stored as 23:59:59 and -5 s as 0.
                    // Fractions of a second are kept but not shown.
                    if (value.Ticks > new TimeSpan(23, 59, 59).Ticks)
                    {
                        _timer = new TimeSpan(23, 59, 59);
                    }
                    else if (value.Ticks < 0)
                    {
                        _timer = new TimeSpan(0);
                    }
                    else
                    {
                        _timer = value;
                    }    
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(TimerString));
                }
            }
            TimeSpan _timer;

            public string TimerString
            {
                get
                {
                    return Timer.ToString(@"hh\:mm\:ss");
                }
                set
                {
                    // Text that does not parse is ignored, and Timer keeps its value without a
                    // change notification. TryParse reads a bare number as days, so "90" becomes
                    // 90 days and is clamped to 23:59:59.
                    TimeSpan tempTimer = new TimeSpan();
                    if (TimeSpan.TryParse(value, IXNORIAConfigUtilities.ApplicationOutputCulture.DateTimeFormat,out tempTimer) )
                    {
                        Timer =tempTimer;
                    }
                }
            }


            //Functions
            public void Clear()
            {
                // Enabled 1 and Group 1 are the defaults for a new publisher. Setting Topic to ""
                // runs the shared duplicate check during construction.
                Enabled = 1;
                Flags = PubFlags.None;
                Group = 1;
                Topic = "";
                Timer = new TimeSpan(0);
            }


            public enum PubFlags : ushort
            {
                None = 0x0,
                APIPublisher = 0x1,//This takes a max size of 1536
                SuppressPushOnBoot = 0x2,
                UseQoS1 = 0x4,
                UseQoS2 = 0x8,
            }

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

            #region Min Firmware
            /// <summary>
            /// The minimum firmware that must be installed before saving this change
            /// </summary>
            public Version MinFirmwareVersion { get { return new Version(2, 1, 0); } }

            /// <summary>
            /// Letting customers know why this feild may not be supported by their firmware for when the FirmwareNotification.DeviceChangeList.ChangeType is Bad. 
            /// </summary>
            public FirmwareNotification.Reason SourceOfConcern { get { return FirmwareNotification.Reason.Element; } }

            /// <summary>
            /// The exact warning text for the FirmwareNotification.DeviceChange.ChangeType Bad. This isa list because of the Piece feild
            /// </summary>
            public List<string> Verbiage { get { return new List<string>() { "MQTT supported since 2.1" }; } }

            /// <summary>
            /// A list of all IXNORIA part numbers that support this feature
            /// </summary>
            public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
            {
                get
                {
                    var ret = new List<FirmwareNotification.IXNORIAPrefix>();
                    ret.AddRange((FirmwareNotification.IXNORIAPrefix[])Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
                    return ret;
                }
            }
            #endregion


        }

        public class SubElement : INotifyPropertyChanged, IMinFirmwareVersion, IFileChanged
        {
            public SubElement()
            {
                Clear();
            }

            //Attributes
            /// <summary>
            /// Enables disables this subscription.
            /// </summary>
            public byte Enabled
            {
                get { return _enabled; }
                set
                {
                    _enabled = value;
                    OnPropertyChanged();
                }
            }
            byte _enabled;

            /// <summary>
            /// Flags to send as part of the retained message. NOT CURRENTLY FULLY SUPPORTED
            /// </summary>
            public ushort Flags
            {
                get { return _flags; }
                set
                {
                    _flags = value;
                    OnPropertyChanged();
                }
            }
            ushort _flags;

            /// <summary>
            /// Subscribes to a given topic. Multiple values can be defined and separated by a space ie "Topic1 Topic2 Topic3 Topic4". 
            /// </summary>
            public string Topic
            {
                get { return _topic; }
                set
                {
                    _topic = value;
                    OnPropertyChanged();
                }
            }
            string _topic;

            //Functions
            public void Clear()
            {
                Enabled = 1;
                Flags = 0;
                Topic = "";
            }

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

            #region Min Firmware
            /// <summary>
            /// The minimum firmware that must be installed before saving this change
            /// </summary>
            public Version MinFirmwareVersion { get { return new Version(2, 1, 0); } }

            /// <summary>
            /// Letting customers know why this feild may not be supported by their firmware for when the FirmwareNotification.DeviceChangeList.ChangeType is Bad. 
            /// </summary>
            public FirmwareNotification.Reason SourceOfConcern { get { return FirmwareNotification.Reason.Element; } }

            /// <summary>
            /// The exact warning text for the FirmwareNotification.DeviceChange.ChangeType Bad. This isa list because of the Piece feild
            /// </summary>
            public List<string> Verbiage { get { return new List<string>() { "MQTT supported since 2.1" }; } }

            /// <summary>
            /// A list of all IXNORIA part numbers that support this feature
            /// </summary>
            public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
            {
                get
                {
                    var ret = new List<FirmwareNotification.IXNORIAPrefix>();
                    ret.AddRange((FirmwareNotification.IXNORIAPrefix[])Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)));
                    return ret;
                }
            }
            #endregion
        }
        #endregion //Children Classes

    }

}
