using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;

namespace Comms
{
    /// <summary>
    /// The link a transport uses. Serial, VPN, TCP_IP, TCP_IP_VPN and VPN_IXNORIA are the links of
    /// CommsInterface; RS232, RS485, EthernetRemote, PPPRemote and VirtualPrivateNetwork those of
    /// IXNORIAComms.Comms. Every member has its own value, because switches share sections among them.
    /// </summary>
    public enum ConnectionType
    {
        None,
        Serial,
        VPN,
        TCP_IP,
        TCP_IP_VPN,
        VPN_IXNORIA,
        RS232,
        RS485,
        EthernetRemote,
        PPPRemote,
        VirtualPrivateNetwork
    }

    /// <summary>
    /// Serial parity, in the order of System.IO.Ports.Parity.
    /// </summary>
    public enum ParityWrapper
    {
        None,
        Odd,
        Even,
        Mark,
        Space
    }

    /// <summary>
    /// What a transport does after a receive timeout: try again at once, or wait longer after each
    /// timeout first.
    /// </summary>
    public enum TimeoutPolicy
    {
        Retry,
        ExponentialBackOff
    }

    /// <summary>
    /// A log collection that background threads may add to: the collection-changed events are raised
    /// on the synchronization context the collection was made on, when there was one.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly object _lock = new object();

        protected override void InsertItem(int index, T item)
        {
            lock (_lock) { base.InsertItem(index, item); }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_context == null || _context == SynchronizationContext.Current) base.OnCollectionChanged(e);
            else _context.Send(_ => base.OnCollectionChanged(e), null);
        }
    }

    /// <summary>Marks a transport that runs lists of protocol messages.</summary>
    public interface IBaseComms { }

    /// <summary>Marks a transport that can use a serial port.</summary>
    public interface ISerialMedia { }

    /// <summary>Marks a transport that can use a TCP connection.</summary>
    public interface ITCPMedia { }

    /// <summary>Marks a transport that runs a serial pass-through listener.</summary>
    public interface IDXMSerialListener { }

    /// <summary>Marks a transport that runs a UDP console listener.</summary>
    public interface IDXMUDPListener { }
}
