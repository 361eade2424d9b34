/*
 * Adds change notification and register bookkeeping to a Decoder for editing. Each property here
 * forwards to the base member and then raises PropertyChanged, and through it FileChanged.
 * Changing either register first unlinks the rule from the UsedInDecoderRules lists of its current
 * registers. It then applies the base validation, flags an error when source and destination
 * match, and links the rule to the resulting registers. Because these members hide the base ones
 * rather than override them, this work runs only when the object is used through a
 * DecoderPresenter reference.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace DXMXML
{
    public class DecoderPresenter : Decoder, INotifyPropertyChanged, IDXMConfigCleanUp, IFileChanged
    {

        /// <summary>
        /// These texts are attached to SourceRegister and DestinationRegister when the two
        /// registers are equal, and RemoveError is given the same text to find them again.
        /// </summary>
        private const String NEResult = "Register must be different from destination register";
        private const String DiffResult = "Destination must be different from source register";

        public event PropertyChangedEventHandler PropertyChanged;

        public DecoderPresenter() 
        {
            // Links a new rule to its default registers, 1 and 2, only when the local register set
            // has any entries.
            if(RegFile.LocalRegSet.Keys.Count != 0)
            {
                ClearRegisterUsageLists();
                AntiCleanUp();
            }
        }

        public string Name
        {
            get { return base.Name; }
            set
            {
                base.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public int SourceRegister
        {
            get { return base.SourceRegister; }
            set
            {
                // Order matters: errors and links are removed while the old registers are still
                // stored, then the clamped value is checked against the destination and relinked.
                // Doing it the other way round would leave the rule listed under the old register.
                RemoveAllErrors();
                ClearRegisterUsageLists();
                base.SourceRegister = value;
                SourceRegisterIsValid(base.SourceRegister);
                OnPropertyChanged("SourceRegister");
                AntiCleanUp();   
            }
        }

        public byte BitCount
        {
            get { return base.BitCount; }
            set
            {
                // The base setter clamps the count and rebuilds the mask; only BitCount is
                // announced.
                base.BitCount = value;
                OnPropertyChanged("BitCount");

            }

        }

        public byte SourceStartingBit
        {
            get { return base.SourceStartingBit; }
            set
            {             
                byte newBitval = Math.Max((byte)0, Math.Min((byte)31, value));
                base.SourceStartingBit = newBitval;
                // Shrinks the count so the field still ends by bit 31 from the higher start. With
                // BitCount 16, destination 0 and a new source of 20, the count becomes 12 and the
                // mask is rebuilt as 00000FFF.
                base.BitCount = (byte) Math.Min(base.BitCount,(32 - Math.Max(newBitval,base.DestinationStartingBit)));

                //Notify change in both properties
                OnPropertyChanged("SourceStartingBit");
                OnPropertyChanged("BitCount");
            }

        }

        public byte DestinationStartingBit
        {
            get { return base.DestinationStartingBit;  }
            set
            {
                byte newBitval = Math.Max( (byte) 0, Math.Min((byte)31,value));
                base.DestinationStartingBit = newBitval;
                // With BitCount 8, source 0 and a new destination of 28, the count drops to 4 and
                // the mask becomes F0000000, because the base setter rebuilds it from the new
                // destination start.
                base.BitCount = (byte)Math.Min(base.BitCount, (32 - Math.Max(newBitval, base.SourceStartingBit)));
                

                OnPropertyChanged("DestinationStartingBit");
                OnPropertyChanged("BitCount");
                
            }
        }

        public Int32 DestinationRegister
        {
            get { return base.DestinationRegister; }
            set
            {
                RemoveAllErrors();
                ClearRegisterUsageLists();
                base.DestinationRegister = value;
                DestinationRegisterIsValid(base.DestinationRegister);
                AntiCleanUp();
                // DestinationRegisterPresenter is announced too, since it is looked up by the
                // destination number.
                OnPropertyChanged("DestinationRegisterPresenter");
                OnPropertyChanged("DestinationRegister");      
            }
        }

        public LocalRegisterPresenter DestinationRegisterPresenter
        {
            // Returns the local register set entry keyed by the current destination number.
            get { return RegFile.LocalRegSet[base.DestinationRegister]; }
        }

        /// <summary>
        /// Adds or removes only the source-side error; the setter ignores the returned status.
        /// </summary>
        private bool SourceRegisterIsValid(int theValue)
        {
            bool status = true;

            // If SourceRegister = DestinationRegister, flag as error.
            if (theValue == DestinationRegister)
            {
                AddError("SourceRegister", NEResult, false);
                status = false;
            }
            else
            {
                RemoveError("SourceRegister", NEResult);
            }

            return status;
        }

        private bool DestinationRegisterIsValid(int theValue)
        {
            bool status = true;


            if (theValue == SourceRegister) //That is, if your destination register is the same as your source register
            {
                AddError("DestinationRegister", DiffResult, false);
                status = false;
            }
            else
            {
                RemoveError("DestinationRegister", DiffResult);
            }


            return status;
        }

        /// <summary>
        /// Clears both sides so that an equality error left on the other property does not outlive
        /// a change to this one. If source and destination were both 3 and the source moves to 4,
        /// the destination error goes too.
        /// </summary>
        private void RemoveAllErrors()
        {
            RemoveError("SourceRegister", NEResult);
            RemoveError("DestinationRegister", DiffResult);
        }

        //IdxmCleanup implementation
        /// <summary>
        /// Disassociates register from rule
        /// </summary>
        public void ClearRegisterUsageLists()
        {
            
            // Registers absent from LocalRegSet are skipped; when source and destination are the
            // same register, the second block finds nothing left to remove.
            if (RegFile.LocalRegSet.ContainsKey(SourceRegister))
            {                 
                if(RegFile.LocalRegSet[SourceRegister].UsedInDecoderRules.Contains(this))
                {
                    RegFile.LocalRegSet[SourceRegister].UsedInDecoderRules.Remove(this);
                }
            }

            if (RegFile.LocalRegSet.ContainsKey(DestinationRegister))
            {                 
                if(RegFile.LocalRegSet[DestinationRegister].UsedInDecoderRules.Contains(this))
                {
                    RegFile.LocalRegSet[DestinationRegister].UsedInDecoderRules.Remove(this);
                }
            }
            
        }

        /// <summary>
        /// Reassociates register from rule
        /// </summary>
        public void AntiCleanUp()
        {
                                 
            // The Contains checks keep the rule listed at most once per register, even when source
            // and destination are the same.
            if (RegFile.LocalRegSet.ContainsKey(SourceRegister))
            {                 
                if(!RegFile.LocalRegSet[SourceRegister].UsedInDecoderRules.Contains(this))
                {
                    RegFile.LocalRegSet[SourceRegister].UsedInDecoderRules.Add(this);
                }
            }

            if (RegFile.LocalRegSet.ContainsKey(DestinationRegister))
            {                 
                if(!RegFile.LocalRegSet[DestinationRegister].UsedInDecoderRules.Contains(this))
                {
                    RegFile.LocalRegSet[DestinationRegister].UsedInDecoderRules.Add(this);
                }
            }
            
        }
        
        // IMinFirmwareVersion Via Base Class------------------------------------------------------     

        public bool InUse
        {
            get 
            {
                // Unlike the base InUse, which asks RegFile, this one counts the rule as in use
                // whenever source and destination differ.
                return (SourceRegister != DestinationRegister);
            }
        }

        protected void OnPropertyChanged([CallerMemberName] String name = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

            // Every property notification also raises FileChanged with null event data, so
            // FileChanged listeners hear of each edit.
            OnFileChanged(null);
        }

        public event EventHandler FileChanged;

        public void OnFileChanged(EventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed in
            // between cannot lead to a call through null.
            EventHandler handler = FileChanged;
            if (handler != null)
                handler(this, e);
        }

        public bool HasErrors
        {
            get
            {
                // True exactly when source and destination are the same register, the same case
                // the two validators flag.
                return !(InUse);
            }
        }
    }
}
