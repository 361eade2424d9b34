/*
 * Holds the settings of one decoder rule: a source register, a destination register and the bit
 * field between them, given as a hex mask, a shift, a bit count and source and destination
 * starting bits. The bit-field setters keep each other in step. Setting Mask derives the
 * destination start and the bit count, BitCount rebuilds the mask as one run of ones from the
 * destination start, and the starting-bit setters recompute Shift as source start minus
 * destination start. The register setters, InUse and the firmware members read the static RegFile,
 * which is shared by every rule and must be assigned before any of them is used. The firmware
 * members ask for version 2.0 when the source register lies in the virtual group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DXMXML
{
    public class Decoder : NotifyDataErrorBase, IMinFirmwareVersion
    {
        private string _name;
        private int _destinationRegister;
        private int _sourceRegister;
        private uint _mode;
        private uint _flags;
        private sbyte _shift;
        private string _mask;
        private byte _bitCount;
        private byte _sourceStartingBit;
        private byte _destinationStartingBit;

        /// <summary>
        /// Defaults are written straight to the fields and bypass the setters, so constructing a
        /// rule needs no RegFile; mask 0xFFFFFFFF with 32 bits from bit 0 covers the whole
        /// register.
        /// </summary>
        public Decoder()
        {
            _name = "New decoder rule";
            _destinationRegister = 2;
            _sourceRegister = 1;
            _mode = 1;
            _flags = 0;
            _shift = 0;
            _mask = "0xFFFFFFFF";
            _bitCount = 32;
            _sourceStartingBit = 0;
            _destinationStartingBit = 0;
        }

        /// <summary>
        /// Shared by every Decoder instance; register validation, InUse and the firmware members
        /// dereference it, so it has to be set first.
        /// </summary>
        public static RegisterFile RegFile
        {
            get;
            internal set;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // A null name is stored as an empty string rather than rejected; any other value
                // must pass the Standard character check, or the setter throws and the old name
                // stays.
                if (value != null)
                {
                    if (!IXNORIAConfigUtilities.LegalCharacters(value, IXNORIAConfigUtilities.CharactersToCheck.Standard))
                    {
                        throw new Exception("Invalid characters in name.");
                    }

                    // Round-trips the text through StringEncoding, so the stored name is what that
                    // encoding gives back; the result is then cut to MAX_NAME_LENGTH characters.
                    byte[] encodedBytes = IXNORIAConfigUtilities.StringEncoding.GetBytes(value);
                    value = IXNORIAConfigUtilities.StringEncoding.GetString(encodedBytes);

                    _name = new string((value).Take(MainFile.MAX_NAME_LENGTH).ToArray());

                }
                else
                {
                    _name = String.Empty;
                }

            }

        }

        public int SourceRegister
        {
            get { return _sourceRegister; }
            set
            {
                // Negative or out-of-range values fall back to register 1 instead of throwing;
                // zero is kept if RegFile accepts it.
                if (value < 0 || RegFile.InRange(value, false, true) == RegisterFile.RegisterGroup.None)
                {
                    _sourceRegister = 1;                    
                }
                else
                {
                    _sourceRegister = value;
                }
            }
        }

        public int DestinationRegister
        {
            get { return _destinationRegister; }
            set
            {
                // Unlike the source, the destination must be above zero; any rejected value
                // becomes register 1.
                if (value > 0 && RegFile.InRange(value, false, false) != RegisterFile.RegisterGroup.None)
                {
                    _destinationRegister = value;
                }
                else
                {
                    _destinationRegister = 1;
                }
            }
        }

        public uint Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public uint Flags
        {
            get
            {
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }

        public sbyte Shift
        {
            get { return _shift; }
            set
            {
                // Shift is clamped to -31..31, and the source start is then taken as the lowest
                // set mask bit plus the shift, clamped to 0..31. For mask 000000F0 and shift 3 the
                // lowest bit is 4, so SourceStartingBit becomes 7; BitCount and the mask stay as
                // they were.
                _shift = Math.Max((sbyte)-31, Math.Min((sbyte)31, value));

                byte firstBitSource = 0;
                for (byte i = 0; i < 32; i++)
                {
                    uint sourceBit = (uint) (MaskUInt & (1 << i));
                    if(sourceBit > 0)
                    {
                        firstBitSource = i;
                        break;
                    }
                }
                _sourceStartingBit = (byte)(Math.Max(0, Math.Min(31, firstBitSource + _shift)));
            }

        } 

        public string Mask
        {
            get { return _mask; }
            set
            {
                // UInt32.Parse with AllowHexSpecifier takes bare hex digits only, so text with a
                // 0x prefix, non-hex text or a zero mask leaves the mask unchanged and raises no
                // error.
                bool status = true;
                try
                {
                    uint testMask = UInt32.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier);
                    status = (testMask > 0 && testMask <= UInt32.MaxValue);

                }
                catch
                {
                    status = false;
                }

                if(status)
                {
                    // Stored before the scan because MaskUInt, which the loop reads, parses _mask.
                    _mask = value;
                    // Finds the lowest set bit and counts the unbroken run of ones from it. That
                    // bit becomes DestinationStartingBit, and the run length passes through
                    // BitCount, which rewrites the mask as that run alone. For 0F0F the run is
                    // bits 0..3, so the mask becomes 0000000F with BitCount 4.
                    byte length = 0;
                    for (byte i = 0; i < 32; i++)
                    {
                        length = 0;
                        for (byte j = i; ((uint)(MaskUInt & (1 << j)) > 0) && j < 32; j++)
                        {
                            length++;
                        }
                        if (length > 0)
                        {
                            _destinationStartingBit = i;
                            break;
                        }
                    }
                    BitCount = length;

                }

            }
        }

        public uint MaskUInt
        {
            // Convert.ToUInt32 with base 16 accepts an optional 0x prefix, so both the default
            // 0xFFFFFFFF and the X8 text written below parse here.
            get { return Convert.ToUInt32(_mask, 16); }
            set
            {
                // Writes eight upper-case hex digits with no prefix; for example 0x0F becomes
                // 0000000F.
                _mask = value.ToString("X8");
            }
        }

        public byte BitCount
        {
            get { return _bitCount; }
            set {
                // Clamps the count to at least 1 and at most 32 minus the larger starting bit,
                // then rebuilds the mask as that many ones from DestinationStartingBit. With
                // source 4, destination 8 and a request of 30, the count becomes 24 and the mask
                // FFFFFF00.
                byte theValue = Math.Max((byte)1, Math.Min((byte) (32-Math.Max(SourceStartingBit, DestinationStartingBit)), value) );
                _bitCount = theValue;
                //No need to check to see if we're going out of bounds, if it's < 32 and starting bits don't change, it won't be
                uint newMask = 0;
                for (byte i = DestinationStartingBit; i < (DestinationStartingBit + theValue); i++)
                {
                    newMask |= (uint) (1 << i);
                }

                MaskUInt = newMask;
            }
        }

        public byte SourceStartingBit
        {
            get { return _sourceStartingBit; }
            set {
                // Clamped to 0..31, and Shift is kept equal to source start minus destination
                // start; source 10 with destination 4 gives a shift of 6.
                byte newBit = Math.Max((byte)0, Math.Min((byte)31, value));
                _sourceStartingBit = newBit;
                _shift = (sbyte) (newBit - DestinationStartingBit);
            }
        }

        public byte DestinationStartingBit
        {
            get { return _destinationStartingBit; }
            set {
                // Same rule from the other side: destination 4 with source 10 again gives a shift
                // of 6.
                byte newBit = Math.Max((byte)0, Math.Min((byte)31, value));
                _destinationStartingBit = newBit;
                _shift = (sbyte)(SourceStartingBit - newBit);
            }
        }

        public bool InUse
        {
            get
            {
                // A rule counts as in use whenever its source register falls in any RegFile group.
                return (RegFile.InRange(_sourceRegister, false, true) != RegisterFile.RegisterGroup.None);
            }
        }

        //---- IMinFirmwareVersion Implementation --------------------------------------------------------------------------------------

        public Version MinFirmwareVersion
        {
            get
            {
                // Only a source register in the Virtual group raises the minimum to 2.0.0;
                // Verbiage below makes the same test so that its text matches.
                if (Decoder.RegFile.InRange(SourceRegister, false, true) == RegisterFile.RegisterGroup.Virtual)
                {
                    return new Version("2.0.0");
                }
                else
                {
                    return new Version("1.0.0");
                }
            }
        }

        public FirmwareNotification.Reason SourceOfConcern
        {
            get
            {
                return FirmwareNotification.Reason.Value;
            }
        }

        public List<string> Verbiage
        {
            get
            {
                if (Decoder.RegFile.InRange(SourceRegister, false, true) == RegisterFile.RegisterGroup.Virtual)
                {
                    return new List<string>() { "Decoder operations on virtual registers supported since 2.0" };
                }
                else
                {
                    return new List<string>() { "Decoder supported since 1.0" };
                }
            }
        }

        public List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility
        {
            get
            {
                List<FirmwareNotification.IXNORIAPrefix> ret = new List<FirmwareNotification.IXNORIAPrefix>();
                // Lists every value of the IXNORIAPrefix enum, so no part-number prefix is left
                // out; each read builds a new list.
                ret.AddRange(Enum.GetValues(typeof(FirmwareNotification.IXNORIAPrefix)) as FirmwareNotification.IXNORIAPrefix[]);
                return ret;
            }
        }
    }
}
