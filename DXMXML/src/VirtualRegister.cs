namespace DXMXML
{
    /// <summary>
    /// A register the firmware fills in (GPS, timers, socket counters). Its number and name are
    /// fixed by the device type, so there is no setting for Clear to reset.
    /// </summary>
    public class VirtualRegister
    {
        public VirtualRegister(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; }

        public string Name { get; }

        public void Clear()
        {
        }
    }
}
