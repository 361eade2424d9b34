/*
 * Holds the Modbus TCP part of a configuration: one server, the shared client settings, a fixed
 * list of client sockets made once in the constructor, and observable lists of read and write
 * rules. Rules name a socket by its ID through SocketInUse rather than holding a Client object. A
 * rule counts as in use only while that ID lies in 1 to NumberOfClients and both ends of its local
 * register span fall inside the static RegFile map. Each rule subclass fixes its Mode and, in
 * Link, passes its span to SetUsage with the matching read or write usage list of each register.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;

namespace DXMXML
{
    /// <summary>
    /// Modbus TCP: the server settings, the client settings, a fixed set of NumberOfClients
    /// client sockets (IDs 1 to NumberOfClients) and the read and write rules that use them.
    /// </summary>
    public class ModbusTCP
    {
        /// <summary>
        /// The number of sockets and the upper bound that InUse accepts for SocketInUse; changing
        /// it changes both.
        /// </summary>
        public const int NumberOfClients = 5;

        public ModbusTCP(IProgress<string> updateAction = null)
        {
            // IDs run from 1, so socket n sits at index n - 1. AsReadOnly stops sockets being
            // added or removed, but each Client's settings can still be changed.
            SocketCollection = Enumerable.Range(1, NumberOfClients).Select(id => new Client(id)).ToList().AsReadOnly();
        }

        public ObservableCollection<ModbusTCPReadRule> ModbusTCPReadRules { get; } = new ObservableCollection<ModbusTCPReadRule>();
        public ObservableCollection<ModbusTCPWriteRule> ModbusTCPWriteRules { get; } = new ObservableCollection<ModbusTCPWriteRule>();
        public IList<Client> SocketCollection { get; }
        public ClientConfig MainClientConfig { get; } = new ClientConfig();
        public ServerConfig MainModbusTCPServer { get; } = new ServerConfig();

        /// <summary>
        /// Empties the rules and sets the server, the client settings and every client back to
        /// their defaults. The objects stay the same, so handlers attached to them stay attached.
        /// </summary>
        public void Clear()
        {
            ModbusTCPReadRules.Clear();
            ModbusTCPWriteRules.Clear();
            // Copies a freshly built default into the existing object instead of replacing it,
            // which keeps the read-only property and its subscribers.
            MainClientConfig.CopyFrom(new ClientConfig());
            MainModbusTCPServer.CopyFrom(new ServerConfig());
            // Each client resets from a new Client built with its own ID, so IDs 1 to
            // NumberOfClients survive a Clear.
            foreach (Client client in SocketCollection) client.Clear();
        }

        /// <summary>The Modbus TCP server of the device; Enabled is 0 or 1.</summary>
        public class ServerConfig : ConfigItem
        {
            private byte _enabled;
            private uint _timeout;
            /// <summary>
            /// The server port starts at 502, the same default each Client gets.
            /// </summary>
            private ushort _port = 502;

            public byte Enabled { get { return _enabled; } set { Set(ref _enabled, value); } }
            public uint Timeout { get { return _timeout; } set { Set(ref _timeout, value); } }
            public ushort Port { get { return _port; } set { Set(ref _port, value); } }
        }

        /// <summary>
        /// Client settings; clients and rules are saved while these are enabled.
        /// </summary>
        public class ClientConfig : ConfigItem
        {
            private int _enabled;
            private int _flexEntry;
            private int _flags;
            private int _startupDelay;

            public int EnabledInt { get { return _enabled; } set { Set(ref _enabled, value); } }
            public int FlexEntry { get { return _flexEntry; } set { Set(ref _flexEntry, value); } }
            public int Flags { get { return _flags; } set { Set(ref _flags, value); } }
            public int StartupDelayInt { get { return _startupDelay; } set { Set(ref _startupDelay, value); } }
            public bool InUse => EnabledInt != 0;
        }

        /// <summary>One client socket; Host is the text of HostIP.</summary>
        public class Client : ConfigItem
        {
            private int _rules;
            private bool _enabled;
            private int _flags;
            private IPAddress _hostIP = new IPAddress(0);
            private string _name = String.Empty;
            private int _port = 502;
            private int _rate;
            private int _timeout;

            public Client(int id)
            {
                ID = id;
            }

            public int ID { get; }
            public int RulesUsingThisClient { get { return _rules; } set { Set(ref _rules, value); } }
            public bool Enabled { get { return _enabled; } set { Set(ref _enabled, value); } }
            public int Flags { get { return _flags; } set { Set(ref _flags, value); } }
            public IPAddress HostIP { get { return _hostIP; } set { Set(ref _hostIP, value ?? new IPAddress(0)); } }
            public string Host => HostIP.ToString();
            public string Name { get { return _name; } set { Set(ref _name, CleanName(value, false)); } }
            public int Port { get { return _port; } set { Set(ref _port, value); } }
            public int RateInt { get { return _rate; } set { Set(ref _rate, value); } }
            public int TimeoutInt { get { return _timeout; } set { Set(ref _timeout, value); } }

            public void Clear() => CopyFrom(new Client(ID));
        }

        /// <summary>
        /// A rule moving Count registers between the local registers from LocalReg and the
        /// registers from RemoteReg of device ModbusID, through client SocketInUse.
        /// </summary>
        public class ModbusTCPRule : ConfigItem
        {
            public enum RuleMode : int
            {
                Read,
                Write
            }

            private int _count = 1;
            private bool _enabled;
            private int _flags;
            private int _socket;
            private int _localReg = 1;
            private int _modbusID = 1;
            private string _name = String.Empty;
            private int _remoteReg = 1;

            /// <summary>
            /// Shared by every rule and set only inside this assembly. InUse and Link both read it,
            /// so it has to be assigned before either is used.
            /// </summary>
            public static RegisterFile RegFile { get; internal set; }

            /// <summary>
            /// The base class reports Read; each subclass overrides Mode with its own direction.
            /// </summary>
            public virtual RuleMode Mode => RuleMode.Read;

            public int Count
            {
                get { return _count; }
                set { SetReg(ref _count, value); }
            }

            public int LocalReg
            {
                get { return _localReg; }
                set { SetReg(ref _localReg, value); }
            }

            /// <summary>
            /// The last local register the rule covers. With LocalReg 10 and Count 4 it is 13. With
            /// Count 0 it falls back to 10, because the Math.Max treats the span as one register.
            /// </summary>
            public int UpperLocalReg => LocalReg + Math.Max(Count, 1) - 1;
            public bool Enabled { get { return _enabled; } set { Set(ref _enabled, value); } }
            public int Flags { get { return _flags; } set { Set(ref _flags, value); } }
            public int SocketInUse { get { return _socket; } set { Set(ref _socket, value); } }
            public int ModbusID { get { return _modbusID; } set { Set(ref _modbusID, value); } }
            public string Name { get { return _name; } set { Set(ref _name, CleanName(value, false)); } }
            public int RemoteReg { get { return _remoteReg; } set { Set(ref _remoteReg, value); } }

            /// <summary>The local registers lie in the register map and the rule names a client.</summary>
            public bool InUse => Count > 0 && SocketInUse >= 1 && SocketInUse <= NumberOfClients &&
                                 RegFile.InRange(LocalReg) != RegisterFile.RegisterGroup.None &&
                                 RegFile.InRange(UpperLocalReg, true) != RegisterFile.RegisterGroup.None;

            /// <summary>
            /// Counts from LocalReg to UpperLocalReg. It yields at least LocalReg even when Count
            /// is 0, so Link still passes one register for a rule that InUse rejects.
            /// </summary>
            protected IEnumerable<int> LocalRegisters => Enumerable.Range(LocalReg, Math.Max(Count, 1));
        }

        public class ModbusTCPReadRule : ModbusTCPRule
        {
            public override RuleMode Mode => RuleMode.Read;

            /// <summary>
            /// With add true the rule is passed to SetUsage for each covered register's read-rule
            /// list; with false it is passed for removal from those lists.
            /// </summary>
            protected override void Link(bool add) => SetUsage(RegFile, LocalRegisters, p => p.UsedInModbusTCPReadRules, this, add);
        }

        public class ModbusTCPWriteRule : ModbusTCPRule
        {
            public override RuleMode Mode => RuleMode.Write;

            /// <summary>
            /// Works like the read rule's Link but passes the registers' write-rule lists, so a
            /// register can be recorded in read and write rules separately.
            /// </summary>
            protected override void Link(bool add) => SetUsage(RegFile, LocalRegisters, p => p.UsedInModbusTCPWriteRules, this, add);
        }
    }
}
