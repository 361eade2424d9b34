/*
 * Maps the rule, map and schedule sections of a configuration document onto typed objects through
 * LiquidTechnologies XmlObjects attributes. LxElementRef on a property binds a child element,
 * LxAttribute binds an XML attribute by its exact name and XSD type, and LxSimpleElementDefinition
 * gives each nested class its element name. Each section element, such as cascade or rtu_read,
 * owns child elements, usually named rule, and every child carries only nullable scalars or
 * strings. The library reads and writes through these attributes and the classes hold no logic, so
 * changing a name or type here changes what the XML binds to.
 */
using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns
{
	/// <summary>
	/// The rule, map and schedule sections of the old schema, with the names and types of their
	/// new-schema counterparts. Only the attributes that the old-schema loaders read are declared.
	/// </summary>
	public partial class ConfigurationElm : LxBase
	{
		/// <summary>
		/// MinOccurs 0 with MaxOccurs Int32.MaxValue lets the cascade element occur any number of
		/// times, including none. Like every list in this class, it is created with the object and
		/// has no setter, so it is empty rather than null when the document has no such element.
		/// </summary>
		[LxElementRef(4, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.CascadeElm> Cascades { get; } = new List<ConfigurationElm.CascadeElm>();
		[LxElementRef(5, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.ConstantElm> Constants { get; } = new List<ConfigurationElm.ConstantElm>();
		[LxElementRef(6, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.CalculateElm> Calculates { get; } = new List<ConfigurationElm.CalculateElm>();
		[LxElementRef(7, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.ThresholdsElm> Thresholds { get; } = new List<ConfigurationElm.ThresholdsElm>();
		[LxElementRef(8, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.TrendElm> Trends { get; } = new List<ConfigurationElm.TrendElm>();
		[LxElementRef(9, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.TrackersElm> Trackers { get; } = new List<ConfigurationElm.TrackersElm>();
		[LxElementRef(11, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.ControlElm> Controls { get; } = new List<ConfigurationElm.ControlElm>();
		[LxElementRef(12, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Rtu_ReadElm> Rtu_Reads { get; } = new List<ConfigurationElm.Rtu_ReadElm>();
		[LxElementRef(13, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Rtu_WriteElm> Rtu_Writes { get; } = new List<ConfigurationElm.Rtu_WriteElm>();
		[LxElementRef(14, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.CanbusElm> Canbuss { get; } = new List<ConfigurationElm.CanbusElm>();
		[LxElementRef(15, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Modbus_TcpElm> Modbus_Tcps { get; } = new List<ConfigurationElm.Modbus_TcpElm>();
		[LxElementRef(16, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Sched_HolidaysElm> Sched_Holidays { get; } = new List<ConfigurationElm.Sched_HolidaysElm>();
		[LxElementRef(17, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Sched_CommandsElm> Sched_Commands { get; } = new List<ConfigurationElm.Sched_CommandsElm>();
		[LxElementRef(18, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Sched_EventsElm> Sched_Events { get; } = new List<ConfigurationElm.Sched_EventsElm>();
		[LxElementRef(19, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Sched_CtrlElm> Sched_Ctrls { get; } = new List<ConfigurationElm.Sched_CtrlElm>();
		/// <summary>
		/// ElementScopeType.Local ties the element name to its parent. This is why each section
		/// below can declare its own nested RuleElm for an element named rule without the classes
		/// clashing.
		/// </summary>
		[LxSimpleElementDefinition("cascade", "", ElementScopeType.Local)]
		public class CascadeElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.CascadeElm.RuleElm> Rules { get; } = new List<ConfigurationElm.CascadeElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// Destreg, Sourcereg and Thru are xs:unsignedShort mapped to UInt16?, so each
				/// holds 0 to 65535 and a value such as 70000 cannot be stored. Being nullable,
				/// each of them can be told apart from a zero when it is unset.
				/// </summary>
				[LxAttribute("destreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Destreg { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("sourcereg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Sourcereg { get; set; }
				[LxAttribute("thru", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Thru { get; set; }
			}
		}
		[LxSimpleElementDefinition("constant", "", ElementScopeType.Local)]
		public class ConstantElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.ConstantElm.RuleElm> Rules { get; } = new List<ConfigurationElm.ConstantElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// Destreg is UInt16? while Constant is Double?, so a constant can carry a fraction
				/// or a negative value, such as -2.5, that the unsigned attribute beside it cannot.
				/// </summary>
				[LxAttribute("destreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Destreg { get; set; }
				[LxAttribute("constant", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Constant { get; set; }
			}
		}
		[LxSimpleElementDefinition("calculate", "", ElementScopeType.Local)]
		public class CalculateElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.CalculateElm.RuleElm> Rules { get; } = new List<ConfigurationElm.CalculateElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("resultreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Resultreg { get; set; }
				/// <summary>
				/// First, Thru and Next are separate UInt16? attributes, and nothing here relates
				/// them to each other. Any ordering between them is left to the code that reads the
				/// rule.
				/// </summary>
				[LxAttribute("first", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? First { get; set; }
				/// <summary>
				/// Opcode is kept as a free string; its type does not restrict its values, so any
				/// check on them has to happen outside this class.
				/// </summary>
				[LxAttribute("opcode", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Opcode { get; set; }
				[LxAttribute("thru", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Thru { get; set; }
				[LxAttribute("next", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Next { get; set; }
			}
		}
		[LxSimpleElementDefinition("thresholds", "", ElementScopeType.Local)]
		public class ThresholdsElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.ThresholdsElm.RuleElm> Rules { get; } = new List<ConfigurationElm.ThresholdsElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// Threshold rules carry eighteen attributes, the most of any rule in this class.
				/// Each one is nullable, so a rule can leave any of them unset.
				/// </summary>
				[LxAttribute("testreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Testreg { get; set; }
				[LxAttribute("test", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Test { get; set; }
				/// <summary>
				/// Hyst is xs:float held as Single, about seven significant digits, while the time
				/// and value attributes beside it are Double. A hyst of 0.1 is therefore stored as
				/// the nearest float, roughly 0.100000001.
				/// </summary>
				[LxAttribute("hyst", "", LxValueType.SimpleType, XsdType.XsFloat)]
				public System.Single? Hyst { get; set; }
				[LxAttribute("ontime", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Ontime { get; set; }
				[LxAttribute("offtime", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Offtime { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("email", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Email { get; set; }
				/// <summary>
				/// Erep is a signed Int32, unlike the unsigned attributes in this rule, so negative
				/// values pass the type.
				/// </summary>
				[LxAttribute("erep", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Erep { get; set; }
				[LxAttribute("logfile", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Logfile { get; set; }
				[LxAttribute("condval", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Condval { get; set; }
				[LxAttribute("resultreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Resultreg { get; set; }
				/// <summary>
				/// Trueval, Falseval and Condval are Double? while Truereg, Falsereg and Condreg
				/// are UInt16?. The types allow both members of each pair to be set at once, since
				/// nothing here makes them exclusive.
				/// </summary>
				[LxAttribute("trueval", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Trueval { get; set; }
				[LxAttribute("copy", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Copy { get; set; }
				[LxAttribute("falsereg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Falsereg { get; set; }
				[LxAttribute("ontimereg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Ontimereg { get; set; }
				[LxAttribute("condreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Condreg { get; set; }
				[LxAttribute("falseval", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Falseval { get; set; }
				[LxAttribute("truereg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Truereg { get; set; }
			}
		}
		[LxSimpleElementDefinition("trend", "", ElementScopeType.Local)]
		public class TrendElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.TrendElm.RuleElm> Rules { get; } = new List<ConfigurationElm.TrendElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("track", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Track { get; set; }
				/// <summary>
				/// Period is a string while Slice is UInt16?, so this class neither checks nor
				/// converts the period text.
				/// </summary>
				[LxAttribute("period", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Period { get; set; }
				[LxAttribute("slice", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Slice { get; set; }
				/// <summary>
				/// Reset and Filter are xs:unsignedByte, so 0 to 255; Filval beside them is UInt16?
				/// and holds up to 65535.
				/// </summary>
				[LxAttribute("reset", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Reset { get; set; }
				[LxAttribute("filter", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Filter { get; set; }
				[LxAttribute("filval", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Filval { get; set; }
				/// <summary>
				/// switch is a C# keyword, so the property takes a trailing underscore. The
				/// LxAttribute name still binds it to the XML attribute switch.
				/// </summary>
				[LxAttribute("switch", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Switch_ { get; set; }
				[LxAttribute("max", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Max { get; set; }
				[LxAttribute("min", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Min { get; set; }
				[LxAttribute("avg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Avg { get; set; }
			}
		}
		[LxSimpleElementDefinition("trackers", "", ElementScopeType.Local)]
		public class TrackersElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.TrackersElm.RuleElm> Rules { get; } = new List<ConfigurationElm.TrackersElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				/// <summary>
				/// Flags and Mode are single bytes here, whereas the rtu rules use UInt32? for
				/// flags. The same XML name has a different range in each element.
				/// </summary>
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Flags { get; set; }
				[LxAttribute("mode", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Mode { get; set; }
				[LxAttribute("res", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Res { get; set; }
				[LxAttribute("reg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg { get; set; }
			}
		}
		[LxSimpleElementDefinition("control", "", ElementScopeType.Local)]
		public class ControlElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.ControlElm.RuleElm> Rules { get; } = new List<ConfigurationElm.ControlElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// Ctl1 to Ctl4, Reg and Reg2 are six separate UInt16? attributes rather than a
				/// list, so a rule holds at most four ctl values and two reg values.
				/// </summary>
				[LxAttribute("ctl1", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Ctl1 { get; set; }
				[LxAttribute("ctl2", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Ctl2 { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Flags { get; set; }
				[LxAttribute("mode", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Mode { get; set; }
				[LxAttribute("ctl3", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Ctl3 { get; set; }
				[LxAttribute("ctl4", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Ctl4 { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("reg2", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg2 { get; set; }
				[LxAttribute("reg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg { get; set; }
			}
		}
		[LxSimpleElementDefinition("rtu_read", "", ElementScopeType.Local)]
		public class Rtu_ReadElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Rtu_ReadElm.RuleElm> Rules { get; } = new List<ConfigurationElm.Rtu_ReadElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// Count is a byte, so one rule can state at most 255; Mask and Flags are UInt32?,
				/// so each reaches up to 4294967295.
				/// </summary>
				[LxAttribute("count", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Count { get; set; }
				[LxAttribute("mask", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Mask { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				/// <summary>
				/// Offset and Scale are doubles, so they may be negative or fractional, for example
				/// a scale of 0.1 with an offset of -40.
				/// </summary>
				[LxAttribute("offset", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Offset { get; set; }
				[LxAttribute("poll", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Poll { get; set; }
				[LxAttribute("remfmt", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Remfmt { get; set; }
				[LxAttribute("remreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Remreg { get; set; }
				[LxAttribute("remtype", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Remtype { get; set; }
				[LxAttribute("scale", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Scale { get; set; }
				/// <summary>
				/// Swapped and Unit are bytes, each 0 to 255, not bools.
				/// </summary>
				[LxAttribute("swapped", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Swapped { get; set; }
				[LxAttribute("unit", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Unit { get; set; }
				[LxAttribute("localreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Localreg { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Flags { get; set; }
				[LxAttribute("eventreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Eventreg { get; set; }
				[LxAttribute("maxfail", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Maxfail { get; set; }
				/// <summary>
				/// default is a C# keyword, hence the trailing underscore; the XML attribute is
				/// still named default.
				/// </summary>
				[LxAttribute("default", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Default_ { get; set; }
			}
		}
		[LxSimpleElementDefinition("rtu_write", "", ElementScopeType.Local)]
		public class Rtu_WriteElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Rtu_WriteElm.RuleElm> Rules { get; } = new List<ConfigurationElm.Rtu_WriteElm.RuleElm>();
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// This RuleElm repeats the first thirteen attributes of Rtu_ReadElm.RuleElm, with
				/// the same XML names and types, but it is a separate class. A change to one of
				/// those shared attributes therefore has to be made in both classes.
				/// </summary>
				[LxAttribute("count", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Count { get; set; }
				[LxAttribute("mask", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Mask { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("offset", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Offset { get; set; }
				[LxAttribute("poll", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Poll { get; set; }
				[LxAttribute("remfmt", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Remfmt { get; set; }
				[LxAttribute("remreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Remreg { get; set; }
				[LxAttribute("remtype", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Remtype { get; set; }
				[LxAttribute("scale", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Scale { get; set; }
				[LxAttribute("swapped", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Swapped { get; set; }
				[LxAttribute("unit", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Unit { get; set; }
				[LxAttribute("localreg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Localreg { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Flags { get; set; }
				/// <summary>
				/// Delta is a signed Int32, so it can be negative, unlike the UInt16? attributes of
				/// this rule.
				/// </summary>
				[LxAttribute("delta", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Delta { get; set; }
				/// <summary>
				/// Maxquiet and Minquiet are separate doubles; nothing here checks that Minquiet
				/// does not exceed Maxquiet.
				/// </summary>
				[LxAttribute("maxquiet", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Maxquiet { get; set; }
				[LxAttribute("minquiet", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Minquiet { get; set; }
				/// <summary>
				/// Fill is UInt16?, 0 to 65535.
				/// </summary>
				[LxAttribute("fill", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Fill { get; set; }
			}
		}
		[LxSimpleElementDefinition("canbus", "", ElementScopeType.Local)]
		public class CanbusElm : LxBase
		{
			/// <summary>
			/// J1939n, Can and J1939 each occur at most once and have setters with no initializer,
			/// so they stay null until the element is read or assigned. The rx and tx lists, by
			/// contrast, are created empty.
			/// </summary>
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
			public ConfigurationElm.CanbusElm.J1939nElm J1939n { get; set; }
			[LxElementRef(1, MinOccurs = 0, MaxOccurs = 1)]
			public ConfigurationElm.CanbusElm.CanElm Can { get; set; }
			[LxElementRef(2, MinOccurs = 0, MaxOccurs = 1)]
			public ConfigurationElm.CanbusElm.J1939Elm J1939 { get; set; }
			[LxElementRef(3, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.CanbusElm.J1939rxElm> J1939rxs { get; } = new List<ConfigurationElm.CanbusElm.J1939rxElm>();
			[LxElementRef(4, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.CanbusElm.J1939txElm> J1939txs { get; } = new List<ConfigurationElm.CanbusElm.J1939txElm>();
			[LxSimpleElementDefinition("j1939n", "", ElementScopeType.Local)]
			public class J1939nElm : LxBase
			{
				[LxAttribute("aac", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Aac { get; set; }
				[LxAttribute("ei", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Ei { get; set; }
				[LxAttribute("fi", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Fi { get; set; }
				/// <summary>
				/// in is a C# keyword, so the property is In_. It is an Int32?, while its
				/// neighbours in this element are bytes.
				/// </summary>
				[LxAttribute("in", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? In_ { get; set; }
				[LxAttribute("ig", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Ig { get; set; }
				[LxAttribute("fn", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Fn { get; set; }
				[LxAttribute("vs", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Vs { get; set; }
				[LxAttribute("vsi", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Vsi { get; set; }
			}
			[LxSimpleElementDefinition("can", "", ElementScopeType.Local)]
			public class CanElm : LxBase
			{
				/// <summary>
				/// Fil and Baud are UInt32?, while Id, Priority and Length are signed Int32?, so
				/// those three accept negative values in their type.
				/// </summary>
				[LxAttribute("fil", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Fil { get; set; }
				[LxAttribute("ver", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Ver { get; set; }
				[LxAttribute("baud", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Baud { get; set; }
				[LxAttribute("id", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Id { get; set; }
				[LxAttribute("priority", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Priority { get; set; }
				[LxAttribute("length", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Length { get; set; }
			}
			[LxSimpleElementDefinition("j1939", "", ElementScopeType.Local)]
			public class J1939Elm : LxBase
			{
				/// <summary>
				/// Id1 to Id8 are eight separate byte attributes rather than a list, and Idrs and
				/// Idre are bytes too, so each holds 0 to 255.
				/// </summary>
				[LxAttribute("bip", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Bip { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Flags { get; set; }
				[LxAttribute("id1", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id1 { get; set; }
				[LxAttribute("id2", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id2 { get; set; }
				[LxAttribute("id3", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id3 { get; set; }
				[LxAttribute("id4", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id4 { get; set; }
				[LxAttribute("id5", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id5 { get; set; }
				[LxAttribute("id6", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id6 { get; set; }
				[LxAttribute("id7", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id7 { get; set; }
				[LxAttribute("id8", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id8 { get; set; }
				[LxAttribute("idrs", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Idrs { get; set; }
				[LxAttribute("idre", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Idre { get; set; }
			}
			/// <summary>
			/// J1939rxElm and J1939txElm declare the same ten attributes with the same names and
			/// types, and J1939txElm adds only Rate. A change to a shared attribute therefore
			/// belongs in both classes.
			/// </summary>
			[LxSimpleElementDefinition("j1939rx", "", ElementScopeType.Local)]
			public class J1939rxElm : LxBase
			{
				[LxAttribute("addr", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Addr { get; set; }
				[LxAttribute("debug", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Debug { get; set; }
				[LxAttribute("dis", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Dis { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Flags { get; set; }
				[LxAttribute("len", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Len { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				/// <summary>
				/// Pgn is a signed Int32, while Prio, Addr and Wid are bytes and Reg is UInt16?.
				/// </summary>
				[LxAttribute("pgn", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Pgn { get; set; }
				[LxAttribute("prio", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Prio { get; set; }
				[LxAttribute("reg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg { get; set; }
				[LxAttribute("wid", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Wid { get; set; }
			}
			[LxSimpleElementDefinition("j1939tx", "", ElementScopeType.Local)]
			public class J1939txElm : LxBase
			{
				[LxAttribute("addr", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Addr { get; set; }
				[LxAttribute("debug", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Debug { get; set; }
				[LxAttribute("dis", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Dis { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Flags { get; set; }
				[LxAttribute("len", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Len { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("pgn", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Pgn { get; set; }
				[LxAttribute("prio", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Prio { get; set; }
				[LxAttribute("reg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg { get; set; }
				[LxAttribute("wid", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Wid { get; set; }
				/// <summary>
				/// Rate is UInt16? and is found on the tx element, not on rx.
				/// </summary>
				[LxAttribute("rate", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Rate { get; set; }
			}
		}
		[LxSimpleElementDefinition("modbus_tcp", "", ElementScopeType.Local)]
		public class Modbus_TcpElm : LxBase
		{
			/// <summary>
			/// Clicfg and Server occur at most once and stay null until read or assigned, while
			/// Clients and Rules are lists created empty.
			/// </summary>
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
			public ConfigurationElm.Modbus_TcpElm.ClicfgElm Clicfg { get; set; }
			[LxElementRef(1, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Modbus_TcpElm.ClientElm> Clients { get; } = new List<ConfigurationElm.Modbus_TcpElm.ClientElm>();
			[LxElementRef(2, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Modbus_TcpElm.RuleElm> Rules { get; } = new List<ConfigurationElm.Modbus_TcpElm.RuleElm>();
			[LxElementRef(3, MinOccurs = 0, MaxOccurs = 1)]
			public ConfigurationElm.Modbus_TcpElm.ServerElm Server { get; set; }
			[LxSimpleElementDefinition("clicfg", "", ElementScopeType.Local)]
			public class ClicfgElm : LxBase
			{
				/// <summary>
				/// Enabled is a byte rather than a bool, so the type allows any value from 0 to
				/// 255, not only 0 and 1.
				/// </summary>
				[LxAttribute("enabled", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Enabled { get; set; }
				[LxAttribute("flex", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Flex { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Flags { get; set; }
				[LxAttribute("sud", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Sud { get; set; }
			}
			[LxSimpleElementDefinition("client", "", ElementScopeType.Local)]
			public class ClientElm : LxBase
			{
				[LxAttribute("enabled", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Enabled { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Flags { get; set; }
				[LxAttribute("host", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Host { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				/// <summary>
				/// Port is UInt16?, so it holds 0 to 65535.
				/// </summary>
				[LxAttribute("port", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Port { get; set; }
				[LxAttribute("rate", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Rate { get; set; }
				/// <summary>
				/// This Rules is a byte attribute on the client element, not the Rules list of
				/// Modbus_TcpElm. The two share a name but hold different things.
				/// </summary>
				[LxAttribute("rules", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Rules { get; set; }
				/// <summary>
				/// To_ binds to the XML attribute to and is a signed Int32?.
				/// </summary>
				[LxAttribute("to", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? To_ { get; set; }
			}
			/// <summary>
			/// This rule is declared locally under modbus_tcp, so it is a different class from the
			/// other RuleElm types even though its element name is also rule.
			/// </summary>
			[LxSimpleElementDefinition("rule", "", ElementScopeType.Local)]
			public class RuleElm : LxBase
			{
				[LxAttribute("count", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Count { get; set; }
				[LxAttribute("enabled", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Enabled { get; set; }
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Flags { get; set; }
				[LxAttribute("idx", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Idx { get; set; }
				/// <summary>
				/// Regl and Regr are both UInt16?, and Idx, Id and Mode are bytes. Count here is an
				/// Int32?, not the byte used by the rtu rules.
				/// </summary>
				[LxAttribute("regl", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Regl { get; set; }
				[LxAttribute("id", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Id { get; set; }
				[LxAttribute("mode", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Mode { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("regr", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Regr { get; set; }
			}
			[LxSimpleElementDefinition("server", "", ElementScopeType.Local)]
			public class ServerElm : LxBase
			{
				[LxAttribute("enabled", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Enabled { get; set; }
				/// <summary>
				/// Inact is UInt32?, up to 4294967295, and Enabled is again a byte.
				/// </summary>
				[LxAttribute("inact", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
				public System.UInt32? Inact { get; set; }
			}
		}
		[LxSimpleElementDefinition("sched_holidays", "", ElementScopeType.Local)]
		public class Sched_HolidaysElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Sched_HolidaysElm.DayElm> Days { get; } = new List<ConfigurationElm.Sched_HolidaysElm.DayElm>();
			[LxSimpleElementDefinition("day", "", ElementScopeType.Local)]
			public class DayElm : LxBase
			{
				/// <summary>
				/// Start, End, Startday and Endday are plain strings, so this class neither parses
				/// nor checks them. Index is the only numeric attribute of a day.
				/// </summary>
				[LxAttribute("end", "", LxValueType.SimpleType, XsdType.String)]
				public System.String End { get; set; }
				[LxAttribute("endday", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Endday { get; set; }
				[LxAttribute("index", "", LxValueType.SimpleType, XsdType.Int)]
				public System.Int32? Index { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("start", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Start { get; set; }
				[LxAttribute("startday", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Startday { get; set; }
			}
		}
		[LxSimpleElementDefinition("sched_commands", "", ElementScopeType.Local)]
		public class Sched_CommandsElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Sched_CommandsElm.CmdElm> Cmds { get; } = new List<ConfigurationElm.Sched_CommandsElm.CmdElm>();
			[LxSimpleElementDefinition("cmd", "", ElementScopeType.Local)]
			public class CmdElm : LxBase
			{
				[LxAttribute("end", "", LxValueType.SimpleType, XsdType.String)]
				public System.String End { get; set; }
				[LxAttribute("endday", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Endday { get; set; }
				/// <summary>
				/// Event_Name binds to event_name; On and Off are doubles and Reg is UInt16?.
				/// </summary>
				[LxAttribute("event_name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Event_Name { get; set; }
				[LxAttribute("reg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg { get; set; }
				[LxAttribute("start", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Start { get; set; }
				[LxAttribute("startday", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Startday { get; set; }
				[LxAttribute("on", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? On { get; set; }
				[LxAttribute("off", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Off { get; set; }
			}
		}
		[LxSimpleElementDefinition("sched_events", "", ElementScopeType.Local)]
		public class Sched_EventsElm : LxBase
		{
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
			public List<ConfigurationElm.Sched_EventsElm.Event_Elm> Events { get; } = new List<ConfigurationElm.Sched_EventsElm.Event_Elm>();
			/// <summary>
			/// Event_Elm binds to the element event. Besides start and end, it carries days and
			/// exclude as plain strings, so their content is not checked here.
			/// </summary>
			[LxSimpleElementDefinition("event", "", ElementScopeType.Local)]
			public class Event_Elm : LxBase
			{
				[LxAttribute("end", "", LxValueType.SimpleType, XsdType.String)]
				public System.String End { get; set; }
				[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Name { get; set; }
				[LxAttribute("reg", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
				public System.UInt16? Reg { get; set; }
				[LxAttribute("start", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Start { get; set; }
				[LxAttribute("on", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? On { get; set; }
				[LxAttribute("exclude", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Exclude { get; set; }
				[LxAttribute("days", "", LxValueType.SimpleType, XsdType.String)]
				public System.String Days { get; set; }
				[LxAttribute("off", "", LxValueType.SimpleType, XsdType.Double)]
				public System.Double? Off { get; set; }
			}
		}
		[LxSimpleElementDefinition("sched_ctrl", "", ElementScopeType.Local)]
		public class Sched_CtrlElm : LxBase
		{
			/// <summary>
			/// Ctrl occurs at most once per sched_ctrl and stays null until read or assigned,
			/// although Sched_Ctrls itself is a list that may hold several sched_ctrl elements.
			/// </summary>
			[LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
			public ConfigurationElm.Sched_CtrlElm.CtrlElm Ctrl { get; set; }
			[LxSimpleElementDefinition("ctrl", "", ElementScopeType.Local)]
			public class CtrlElm : LxBase
			{
				/// <summary>
				/// Flags is the only attribute of ctrl, a byte from 0 to 255.
				/// </summary>
				[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
				public System.Byte? Flags { get; set; }
			}
		}
	}
}
