using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchema.Ns
{
	[LxSimpleElementDefinition("configuration", "", ElementScopeType.GlobalElement)]
    public partial class ConfigurationElm : LxBase
    {
		[LxSimpleElementDefinition("calculate", "", ElementScopeType.LocalElement)]
        public partial class CalculateElm : LxBase
        {
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Resultreg
				/// </summary>
				[LxAttribute("resultreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Resultreg {get;set;}

				/// <summary>
				/// Gets or sets First
				/// </summary>
				[LxAttribute("first", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? First {get;set;}

				/// <summary>
				/// Gets or sets Opcode
				/// </summary>
				[LxAttribute("opcode", "", LxValueType.Value, XsdType.XsString)]
				public string Opcode {get;set;}

				/// <summary>
				/// Gets or sets Thru
				/// </summary>
				[LxAttribute("thru", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Thru {get;set;}

				/// <summary>
				/// Gets or sets Next
				/// </summary>
				[LxAttribute("next", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Next {get;set;}

				/// <summary>
				/// A parameterless constructor lets the object be built before its attributes are
				/// filled in. Every value-typed attribute is nullable, so null means the attribute
				/// is absent, which is different from a value of 0.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("thresholds", "", ElementScopeType.LocalElement)]
        public partial class ThresholdsElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public ThresholdsElm()
            {
            }
			/// <summary>
			/// Get-only and created with the object, so Rules is never null and can be used at
			/// once. Because MinOccurs is 0, an empty list is valid and stands for a section with
			/// no rule elements. MaxOccurs of Int32.MaxValue sets no practical limit. List order is
			/// the order in which the rule elements appear in the XML.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.ThresholdsElm.RuleElm> Rules { get; } = new List<ConfigurationElm.ThresholdsElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Testreg
				/// </summary>
				[LxAttribute("testreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Testreg {get;set;}

				/// <summary>
				/// Gets or sets Test
				/// </summary>
				[LxAttribute("test", "", LxValueType.Value, XsdType.XsString)]
				public string Test {get;set;}

				/// <summary>
				/// Gets or sets Hyst
				/// </summary>
				[LxAttribute("hyst", "", LxValueType.Value, XsdType.XsFloat)]
				public float? Hyst {get;set;}

				/// <summary>
				/// Gets or sets Ontime
				/// </summary>
				[LxAttribute("ontime", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Ontime {get;set;}

				/// <summary>
				/// Gets or sets Offtime
				/// </summary>
				[LxAttribute("offtime", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Offtime {get;set;}

				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Email
				/// </summary>
				[LxAttribute("email", "", LxValueType.Value, XsdType.XsString)]
				public string Email {get;set;}

				/// <summary>
				/// Gets or sets Erep
				/// </summary>
				[LxAttribute("erep", "", LxValueType.Value, XsdType.XsInt)]
				public int? Erep {get;set;}

				/// <summary>
				/// Gets or sets Logfile
				/// </summary>
				[LxAttribute("logfile", "", LxValueType.Value, XsdType.XsString)]
				public string Logfile {get;set;}

				/// <summary>
				/// Gets or sets Condval
				/// </summary>
				[LxAttribute("condval", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Condval {get;set;}

				/// <summary>
				/// Gets or sets Resultreg
				/// </summary>
				[LxAttribute("resultreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Resultreg {get;set;}

				/// <summary>
				/// Gets or sets Trueval
				/// </summary>
				[LxAttribute("trueval", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Trueval {get;set;}

				/// <summary>
				/// Gets or sets Copy
				/// </summary>
				[LxAttribute("copy", "", LxValueType.Value, XsdType.XsString)]
				public string Copy {get;set;}

				/// <summary>
				/// Gets or sets Falsereg
				/// </summary>
				[LxAttribute("falsereg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Falsereg {get;set;}

				/// <summary>
				/// Gets or sets Ontimereg
				/// </summary>
				[LxAttribute("ontimereg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Ontimereg {get;set;}

				/// <summary>
				/// Gets or sets Condreg
				/// </summary>
				[LxAttribute("condreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Condreg {get;set;}

				/// <summary>
				/// Gets or sets Falseval
				/// </summary>
				[LxAttribute("falseval", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Falseval {get;set;}

				/// <summary>
				/// Gets or sets Truereg
				/// </summary>
				[LxAttribute("truereg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Truereg {get;set;}

				/// <summary>
				/// All attributes start out null, so a new rule is written with no attributes until
				/// they are set. Numeric fields such as Ontime and Hyst keep null apart from 0, so
				/// an absent value never turns into a 0.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("trend", "", ElementScopeType.LocalElement)]
        public partial class TrendElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public TrendElm()
            {
            }
			/// <summary>
			/// Never null and may be empty, because MinOccurs is 0. Items keep the order of the
			/// rule elements in the file. Replace the contents rather than the list itself, since
			/// there is no setter.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.TrendElm.RuleElm> Rules { get; } = new List<ConfigurationElm.TrendElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Track
				/// </summary>
				[LxAttribute("track", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Track {get;set;}

				/// <summary>
				/// Gets or sets Period
				/// </summary>
				[LxAttribute("period", "", LxValueType.Value, XsdType.XsString)]
				public string Period {get;set;}

				/// <summary>
				/// Gets or sets Slice
				/// </summary>
				[LxAttribute("slice", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Slice {get;set;}

				/// <summary>
				/// Gets or sets Reset
				/// </summary>
				[LxAttribute("reset", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Reset {get;set;}

				/// <summary>
				/// Gets or sets Filter
				/// </summary>
				[LxAttribute("filter", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Filter {get;set;}

				/// <summary>
				/// Gets or sets Filval
				/// </summary>
				[LxAttribute("filval", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Filval {get;set;}

				/// <summary>
				/// Gets or sets Switch_
				/// </summary>
				[LxAttribute("switch", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Switch_ {get;set;}

				/// <summary>
				/// Gets or sets Max
				/// </summary>
				[LxAttribute("max", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Max {get;set;}

				/// <summary>
				/// Gets or sets Min
				/// </summary>
				[LxAttribute("min", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Min {get;set;}

				/// <summary>
				/// Gets or sets Avg
				/// </summary>
				[LxAttribute("avg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Avg {get;set;}

				/// <summary>
				/// All attributes start out null. Reset and Filter are bytes, so they hold 0 to
				/// 255. Track, Slice and the register fields are ushorts, so they hold 0 to 65535.
				/// Values outside those ranges cannot be stored.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("trackers", "", ElementScopeType.LocalElement)]
        public partial class TrackersElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public TrackersElm()
            {
            }
			/// <summary>
			/// Never null and may be empty, because MinOccurs is 0. Items keep the order of the
			/// rule elements in the file. Add and remove items here, since the list cannot be
			/// reassigned.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.TrackersElm.RuleElm> Rules { get; } = new List<ConfigurationElm.TrackersElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Flags
				/// </summary>
				[LxAttribute("flags", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Flags {get;set;}

				/// <summary>
				/// Gets or sets Mode
				/// </summary>
				[LxAttribute("mode", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Mode {get;set;}

				/// <summary>
				/// Gets or sets Res
				/// </summary>
				[LxAttribute("res", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Res {get;set;}

				/// <summary>
				/// Gets or sets Reg
				/// </summary>
				[LxAttribute("reg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Reg {get;set;}

				/// <summary>
				/// All attributes start out null. Flags and Mode are bytes here, while the decoder
				/// rule uses uint for the same names, so the two rule types cannot share values
				/// above 255.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("decoders", "", ElementScopeType.LocalElement)]
        public partial class DecodersElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public DecodersElm()
            {
            }
			/// <summary>
			/// Never null and may be empty, because MinOccurs is 0. Items keep the order of the
			/// rule elements in the file. Duplicate rules are not rejected here; each entry is kept
			/// as it is.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.DecodersElm.RuleElm> Rules { get; } = new List<ConfigurationElm.DecodersElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Flags
				/// </summary>
				[LxAttribute("flags", "", LxValueType.Value, XsdType.XsUnsignedInt)]
				public uint? Flags {get;set;}

				/// <summary>
				/// Gets or sets Mode
				/// </summary>
				[LxAttribute("mode", "", LxValueType.Value, XsdType.XsUnsignedInt)]
				public uint? Mode {get;set;}

				/// <summary>
				/// Gets or sets Res
				/// </summary>
				[LxAttribute("res", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Res {get;set;}

				/// <summary>
				/// Gets or sets Reg
				/// </summary>
				[LxAttribute("reg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Reg {get;set;}

				/// <summary>
				/// Gets or sets Mask
				/// </summary>
				[LxAttribute("mask", "", LxValueType.Value, XsdType.XsString)]
				public string Mask {get;set;}

				/// <summary>
				/// Gets or sets Shift
				/// </summary>
				[LxAttribute("shift", "", LxValueType.Value, XsdType.XsByte)]
				public sbyte? Shift {get;set;}

				/// <summary>
				/// All attributes start out null. Shift is a signed byte, so it can be negative,
				/// from -128 to 127. Mask is kept as a string, so no numeric check is done on it
				/// here.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("control", "", ElementScopeType.LocalElement)]
        public partial class ControlElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public ControlElm()
            {
            }
			/// <summary>
			/// Never null and may be empty, because MinOccurs is 0. Items keep the order of the
			/// rule elements in the file. Add and remove items here, since the list cannot be
			/// reassigned.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.ControlElm.RuleElm> Rules { get; } = new List<ConfigurationElm.ControlElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Ctl1
				/// </summary>
				[LxAttribute("ctl1", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Ctl1 {get;set;}

				/// <summary>
				/// Gets or sets Ctl2
				/// </summary>
				[LxAttribute("ctl2", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Ctl2 {get;set;}

				/// <summary>
				/// Gets or sets Flags
				/// </summary>
				[LxAttribute("flags", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Flags {get;set;}

				/// <summary>
				/// Gets or sets Mode
				/// </summary>
				[LxAttribute("mode", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Mode {get;set;}

				/// <summary>
				/// Gets or sets Ctl3
				/// </summary>
				[LxAttribute("ctl3", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Ctl3 {get;set;}

				/// <summary>
				/// Gets or sets Ctl4
				/// </summary>
				[LxAttribute("ctl4", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Ctl4 {get;set;}

				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Reg2
				/// </summary>
				[LxAttribute("reg2", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Reg2 {get;set;}

				/// <summary>
				/// Gets or sets Reg
				/// </summary>
				[LxAttribute("reg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Reg {get;set;}

				/// <summary>
				/// All attributes start out null. Reg, Reg2 and Ctl1 to Ctl4 are ushorts, so they
				/// hold 0 to 65535.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("rtu_read", "", ElementScopeType.LocalElement)]
        public partial class Rtu_ReadElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public Rtu_ReadElm()
            {
            }
			/// <summary>
			/// Never null and may be empty, because MinOccurs is 0. Items keep the order of the
			/// rule elements in the file. Nothing here checks that the register ranges in different
			/// rules do not overlap.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.Rtu_ReadElm.RuleElm> Rules { get; } = new List<ConfigurationElm.Rtu_ReadElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Count
				/// </summary>
				[LxAttribute("count", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Count {get;set;}

				/// <summary>
				/// Gets or sets Mask
				/// </summary>
				[LxAttribute("mask", "", LxValueType.Value, XsdType.XsUnsignedInt)]
				public uint? Mask {get;set;}

				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Offset
				/// </summary>
				[LxAttribute("offset", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Offset {get;set;}

				/// <summary>
				/// Gets or sets Poll
				/// </summary>
				[LxAttribute("poll", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Poll {get;set;}

				/// <summary>
				/// Gets or sets Remfmt
				/// </summary>
				[LxAttribute("remfmt", "", LxValueType.Value, XsdType.XsString)]
				public string Remfmt {get;set;}

				/// <summary>
				/// Gets or sets Remreg
				/// </summary>
				[LxAttribute("remreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Remreg {get;set;}

				/// <summary>
				/// Gets or sets Remtype
				/// </summary>
				[LxAttribute("remtype", "", LxValueType.Value, XsdType.XsString)]
				public string Remtype {get;set;}

				/// <summary>
				/// Gets or sets Scale
				/// </summary>
				[LxAttribute("scale", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Scale {get;set;}

				/// <summary>
				/// Gets or sets Swapped
				/// </summary>
				[LxAttribute("swapped", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Swapped {get;set;}

				/// <summary>
				/// Gets or sets Unit
				/// </summary>
				[LxAttribute("unit", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Unit {get;set;}

				/// <summary>
				/// Gets or sets Localreg
				/// </summary>
				[LxAttribute("localreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Localreg {get;set;}

				/// <summary>
				/// Gets or sets Eventreg
				/// </summary>
				[LxAttribute("eventreg", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Eventreg {get;set;}

				/// <summary>
				/// Gets or sets Maxfail
				/// </summary>
				[LxAttribute("maxfail", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Maxfail {get;set;}

				/// <summary>
				/// Gets or sets Default_
				/// </summary>
				[LxAttribute("default", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Default_ {get;set;}

				/// <summary>
				/// Gets or sets Flags
				/// </summary>
				[LxAttribute("flags", "", LxValueType.Value, XsdType.XsUnsignedInt)]
				public uint? Flags {get;set;}

				/// <summary>
				/// Gets or sets Port
				/// </summary>
				[LxAttribute("port", "", LxValueType.Value, XsdType.XsUnsignedShort)]
				public ushort? Port {get;set;}

				/// <summary>
				/// All attributes start out null. Count and Unit are bytes, so they hold 0 to 255,
				/// while Remreg, Localreg and Port are ushorts. Mask and Flags are uints, so they
				/// hold 0 to 4294967295.
				/// </summary>
				public RuleElm()
				{
				}
				
}
        }
		[LxSimpleElementDefinition("rtu_write", "", ElementScopeType.LocalElement)]
        public partial class Rtu_WriteElm : LxBase
        {
			/// <summary>
			/// Empty constructor. The Rules list is already created by its initializer, so nothing
			/// needs to be set up here.
			/// </summary>
			public Rtu_WriteElm()
            {
            }
			/// <summary>
			/// Never null and may be empty, because MinOccurs is 0. Items keep the order of the
			/// rule elements in the file. Add and remove items here, since the list cannot be
			/// reassigned.
			/// </summary>
			[LxElementRef(0, MinOccurs=0, MaxOccurs=Int32.MaxValue)]
			public List<ConfigurationElm.Rtu_WriteElm.RuleElm> Rules { get; } = new List<ConfigurationElm.Rtu_WriteElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.LocalElement)]
            public partial class RuleElm : LxBase
            {
				
				/// <summary>
				/// Gets or sets Count
				/// </summary>
				[LxAttribute("count", "", LxValueType.Value, XsdType.XsUnsignedByte)]
				public byte? Count {get;set;}

				/// <summary>
				/// Gets or sets Mask
				/// </summary>
				[LxAttribute("mask", "", LxValueType.Value, XsdType.XsUnsignedInt)]
				public uint? Mask {get;set;}

				/// <summary>
				/// Gets or sets Name
				/// </summary>
				[LxAttribute("name", "", LxValueType.Value, XsdType.XsString)]
				public string Name {get;set;}

				/// <summary>
				/// Gets or sets Offset
				/// </summary>
				[LxAttribute("offset", "", LxValueType.Value, XsdType.XsDouble)]
				public double? Offset {get;set;}

				/// <summary>
				/// Gets or sets Remfmt
				/// </summary>
				[LxAttribute("remfmt", "", LxValueType.Value, XsdType.XsString)]
				public string Remfmt {get;set;}
				
}
        }
    }
}
