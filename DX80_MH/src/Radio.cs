using System;
using System.Collections.Generic;

namespace DX80_MH
{
    /// <summary>
    /// A radio's type and its register values (register number to 16-bit value), as handed to
    /// DX80MHRadioSerializer.
    /// </summary>
    public class Radio
    {
        public string RadioType { get; set; } = "";

        public Dictionary<UInt16, UInt16> Registers { get; } = new Dictionary<UInt16, UInt16>();

        // Returns a copy of the register values, keyed by register number
        public Dictionary<UInt16, UInt16> GetConfigurationData()
        {
            return new Dictionary<UInt16, UInt16>(Registers);
        }
    }
}
