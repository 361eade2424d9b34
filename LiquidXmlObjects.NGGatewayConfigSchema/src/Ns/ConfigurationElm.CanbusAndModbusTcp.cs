/*
 * Defines classes that the Liquid XML Objects runtime binds to parts of a gateway configuration
 * XML document. They cover extra attributes for the rule element nested under rtu_write, the
 * canbus element with its j1939n, can, j1939, j1939rx and j1939tx children, and the modbus_tcp
 * element with its clicfg, client, rule and server children. Each property carries metadata naming
 * its XML attribute or child element and its XSD type, and the runtime uses that metadata when it
 * reads and writes. Every attribute is optional and is held in a nullable or reference type, so a
 * missing attribute leaves its property null. Repeating children live in get-only lists that start
 * empty.
 */
using System;
using System.Xml.Schema;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;
using LiquidTechnologies.XmlObjects.XsdAnalyser;
using LiquidTechnologies.XmlObjects.Runtime;
using SysDiag = System.Diagnostics;
namespace LiquidXmlObjects.NGGatewayConfigSchema.Ns
{
	public partial class ConfigurationElm:LxBase
	{
		public partial class Rtu_WriteElm:LxBase
		{
			
			public partial class RuleElm:LxBase
			{
				/// <summary>
				/// This RuleElm is nested in Rtu_WriteElm and is a separate type from
				/// Modbus_TcpElm.RuleElm further down, although both map an element named rule, so
				/// code must name it through its enclosing class. XSD unsignedShort maps to UInt16,
				/// so remreg ranges from 0 to 65535.
				/// </summary>
				[LxAttribute("remreg","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Remreg{get;set;}

				/// <summary>
				/// As a reference type, string needs no Nullable wrapper: null stands for a missing
				/// remtype attribute.
				/// </summary>
				[LxAttribute("remtype","",LxValueType.Optional, XsdType.String)]
				public string Remtype{get;set;}

				/// <summary>
				/// XSD double maps to System.Double, so scale can hold fractional values, unlike
				/// the integer attributes around it.
				/// </summary>
				[LxAttribute("scale","",LxValueType.Optional, XsdType.Double)]
				public System.Double? Scale{get;set;}

				/// <summary>
				/// swapped and unit are XSD unsignedByte held as Byte, which limits each to 0
				/// through 255.
				/// </summary>
				[LxAttribute("swapped","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Swapped{get;set;}

				[LxAttribute("unit","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Unit{get;set;}

				[LxAttribute("localreg","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Localreg{get;set;}

				/// <summary>
				/// delta is XSD int, the only signed integer attribute in this part of the rule, so
				/// it alone can hold negative values.
				/// </summary>
				[LxAttribute("delta","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Delta{get;set;}

				[LxAttribute("maxquiet","",LxValueType.Optional, XsdType.Double)]
				public System.Double? Maxquiet{get;set;}

				[LxAttribute("minquiet","",LxValueType.Optional, XsdType.Double)]
				public System.Double? Minquiet{get;set;}

				[LxAttribute("fill","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Fill{get;set;}

				[LxAttribute("poll","",LxValueType.Optional, XsdType.Double)]
				public System.Double? Poll{get;set;}

				/// <summary>
				/// This flags is unsignedInt held as UInt32, whereas flags on the modbus_tcp rule
				/// is a signed Int32, so values above 2147483647 fit only here.
				/// </summary>
				[LxAttribute("flags","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Flags{get;set;}

				[LxAttribute("port","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Port{get;set;}

			}
		}

		/// <summary>
		/// ElementScopeType.Local binds canbus as a local element inside the configuration element,
		/// not as a global element of the schema.
		/// </summary>
		[LxSimpleElementDefinition("canbus","",ElementScopeType.Local)]
		public class CanbusElm:LxBase
		{
			/// <summary>
			/// The number in each LxElementRef gives the child's position, 0 to 4, in the canbus
			/// content. MinOccurs=0 with MaxOccurs=1 makes j1939n optional and single, so it is
			/// null when absent.
			/// </summary>
			[LxElementRef(0,MinOccurs=0,MaxOccurs=1)]
			public  J1939nElm J1939n {get;set;}
			[LxElementRef(1,MinOccurs=0,MaxOccurs=1)]
			public  CanElm Can {get;set;}
			[LxElementRef(2,MinOccurs=0,MaxOccurs=1)]
			public  J1939Elm J1939 {get;set;}
			/// <summary>
			/// MaxOccurs=Int32.MaxValue allows any number of j1939rx children. The list is created
			/// with the object and has no setter, so callers add to it or clear it instead of
			/// replacing it, and having none of these children gives an empty list, not null.
			/// </summary>
			[LxElementRef(3,MinOccurs=0,MaxOccurs=Int32.MaxValue)]
			public List<J1939rxElm> J1939rxs {get;} = new List<J1939rxElm>();
			[LxElementRef(4,MinOccurs=0,MaxOccurs=Int32.MaxValue)]
			public List<J1939txElm> J1939txs {get;} = new List<J1939txElm>();

			[LxSimpleElementDefinition("j1939n","",ElementScopeType.Local)]
			public class J1939nElm:LxBase
			{
				[LxAttribute("aac","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Aac{get;set;}

				[LxAttribute("ei","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Ei{get;set;}

				[LxAttribute("fi","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Fi{get;set;}

				/// <summary>
				/// The XML attribute in is exposed as In_ because in is a C# keyword; the name
				/// given in LxAttribute is what binds it.
				/// </summary>
				[LxAttribute("in","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? In_{get;set;}

				[LxAttribute("ig","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Ig{get;set;}

				[LxAttribute("fn","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Fn{get;set;}

				[LxAttribute("mc","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Mc{get;set;}

				[LxAttribute("vs","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Vs{get;set;}

				[LxAttribute("vsi","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Vsi{get;set;}

			}

			/// <summary>
			/// In the can element, ver and en are unsignedByte (0 to 255), while fil and baud are
			/// unsignedInt and can reach 4294967295.
			/// </summary>
			[LxSimpleElementDefinition("can","",ElementScopeType.Local)]
			public class CanElm:LxBase
			{
				[LxAttribute("fil","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Fil{get;set;}

				[LxAttribute("ver","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Ver{get;set;}

				[LxAttribute("en","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? En{get;set;}

				[LxAttribute("baud","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Baud{get;set;}

				[LxAttribute("id","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Id{get;set;}

				[LxAttribute("priority","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Priority{get;set;}

				[LxAttribute("length","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Length{get;set;}

			}

			/// <summary>
			/// id1 through id8, idrs and idre are separate optional Byte properties, each set or
			/// left null on its own.
			/// </summary>
			[LxSimpleElementDefinition("j1939","",ElementScopeType.Local)]
			public class J1939Elm:LxBase
			{
				[LxAttribute("bip","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Bip{get;set;}

				[LxAttribute("en","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? En{get;set;}

				[LxAttribute("flags","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Flags{get;set;}

				[LxAttribute("id1","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id1{get;set;}

				[LxAttribute("id2","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id2{get;set;}

				[LxAttribute("id3","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id3{get;set;}

				[LxAttribute("id4","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id4{get;set;}

				[LxAttribute("id5","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id5{get;set;}

				[LxAttribute("id6","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id6{get;set;}

				[LxAttribute("id7","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id7{get;set;}

				[LxAttribute("id8","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Id8{get;set;}

				[LxAttribute("idrs","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Idrs{get;set;}

				[LxAttribute("idre","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Idre{get;set;}

			}

			/// <summary>
			/// j1939rx and j1939tx declare the same ten attributes with the same types, and j1939tx
			/// adds rate. Because they are separate classes, a change to a shared attribute must be
			/// made in both.
			/// </summary>
			[LxSimpleElementDefinition("j1939rx","",ElementScopeType.Local)]
			public class J1939rxElm:LxBase
			{
				[LxAttribute("addr","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Addr{get;set;}

				[LxAttribute("debug","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Debug{get;set;}

				[LxAttribute("dis","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Dis{get;set;}

				[LxAttribute("flags","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Flags{get;set;}

				[LxAttribute("len","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Len{get;set;}

				[LxAttribute("name","",LxValueType.Optional, XsdType.String)]
				public string Name{get;set;}

				[LxAttribute("pgn","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Pgn{get;set;}

				[LxAttribute("prio","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Prio{get;set;}

				/// <summary>
				/// reg is UInt16, so a register value ranges from 0 to 65535.
				/// </summary>
				[LxAttribute("reg","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Reg{get;set;}

				[LxAttribute("wid","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Wid{get;set;}

			}

			[LxSimpleElementDefinition("j1939tx","",ElementScopeType.Local)]
			public class J1939txElm:LxBase
			{
				[LxAttribute("addr","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Addr{get;set;}

				[LxAttribute("debug","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Debug{get;set;}

				[LxAttribute("dis","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Dis{get;set;}

				[LxAttribute("flags","",LxValueType.Optional, XsdType.UnsignedInt)]
				public System.UInt32? Flags{get;set;}

				[LxAttribute("len","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Len{get;set;}

				[LxAttribute("name","",LxValueType.Optional, XsdType.String)]
				public string Name{get;set;}

				[LxAttribute("pgn","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Pgn{get;set;}

				[LxAttribute("prio","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Prio{get;set;}

				[LxAttribute("reg","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Reg{get;set;}

				[LxAttribute("wid","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Wid{get;set;}

				/// <summary>
				/// rate exists only on j1939tx and is UInt16, while rate on a modbus_tcp client is
				/// a signed Int32.
				/// </summary>
				[LxAttribute("rate","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Rate{get;set;}

			}
		}

		[LxSimpleElementDefinition("modbus_tcp","",ElementScopeType.Local)]
		public partial class Modbus_TcpElm:LxBase
		{
			/// <summary>
			/// The LxElementRef indexes run Clicfg 0, Clients 1, Rules 2 and Server 3, which is not
			/// the order the properties are declared in. The recorded index is what places each
			/// child, so keep it in step with the schema when adding children.
			/// </summary>
			[LxElementRef(0,MinOccurs=0,MaxOccurs=1)]
			public  ClicfgElm Clicfg {get;set;}
			[LxElementRef(3,MinOccurs=0,MaxOccurs=1)]
			public  ServerElm Server {get;set;}
			/// <summary>
			/// client and rule children repeat without limit and, like the canbus lists, start
			/// empty and cannot be replaced.
			/// </summary>
			[LxElementRef(1,MinOccurs=0,MaxOccurs=Int32.MaxValue)]
			public List<ClientElm> Clients {get;} = new List<ClientElm>();
			[LxElementRef(2,MinOccurs=0,MaxOccurs=Int32.MaxValue)]
			public List<RuleElm> Rules {get;} = new List<RuleElm>();

			/// <summary>
			/// In clicfg, flags and sud are signed Int32, unlike the unsigned flags on the
			/// rtu_write rule.
			/// </summary>
			[LxSimpleElementDefinition("clicfg","",ElementScopeType.Local)]
			public class ClicfgElm:LxBase
			{
				[LxAttribute("enabled","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Enabled{get;set;}

				[LxAttribute("flex","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Flex{get;set;}

				[LxAttribute("flags","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Flags{get;set;}

				[LxAttribute("sud","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Sud{get;set;}

			}

			[LxSimpleElementDefinition("client","",ElementScopeType.Local)]
			public class ClientElm:LxBase
			{
				[LxAttribute("enabled","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Enabled{get;set;}

				[LxAttribute("flags","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Flags{get;set;}

				/// <summary>
				/// host and name are strings, so null means the attribute is missing, with no
				/// Nullable wrapper.
				/// </summary>
				[LxAttribute("host","",LxValueType.Optional, XsdType.String)]
				public string Host{get;set;}

				[LxAttribute("name","",LxValueType.Optional, XsdType.String)]
				public string Name{get;set;}

				[LxAttribute("port","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Port{get;set;}

				[LxAttribute("rate","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Rate{get;set;}

				/// <summary>
				/// This rules is a single unsignedByte attribute on one client and is unrelated to
				/// the Rules list of rule elements on Modbus_TcpElm.
				/// </summary>
				[LxAttribute("rules","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Rules{get;set;}

				[LxAttribute("to","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? To_{get;set;}

			}

			[LxSimpleElementDefinition("rule","",ElementScopeType.Local)]
			public partial class RuleElm:LxBase
			{
				/// <summary>
				/// This RuleElm is the modbus_tcp rule, a different type from Rtu_WriteElm.RuleElm.
				/// Its flags is a signed Int32, while the other rule's flags is UInt32.
				/// </summary>
				[LxAttribute("count","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Count{get;set;}

				[LxAttribute("enabled","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Enabled{get;set;}

				[LxAttribute("flags","",LxValueType.Optional, XsdType.Int)]
				public System.Int32? Flags{get;set;}

				[LxAttribute("idx","",LxValueType.Optional, XsdType.UnsignedByte)]
				public System.Byte? Idx{get;set;}

				/// <summary>
				/// regl is XSD unsignedShort held as UInt16, ranging from 0 to 65535.
				/// </summary>
				[LxAttribute("regl","",LxValueType.Optional, XsdType.UnsignedShort)]
				public System.UInt16? Regl{get;set;}

			}
		}

	}
}
