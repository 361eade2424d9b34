#pragma warning disable 1591

namespace LiquidXmlObjects.NGGatewayConfigSchema
{
	namespace Ns
	{
		
		public partial class ConfigurationElm : global::LiquidTechnologies.XmlObjects.LxBase
		{
			/// <summary>
			/// Local scope means io_board is matched only as a child of its enclosing element, not
			/// as a document root; the empty string places it in no namespace.
			/// </summary>
			[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("io_board", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
			public class Io_BoardElm : global::LiquidTechnologies.XmlObjects.LxBase
			{
				[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("global", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
				public class GlobalElm : global::LiquidTechnologies.XmlObjects.LxBase
				{
					/// <summary>
					/// A string attribute takes any text, and an absent boardtype leaves the
					/// property null.
					/// </summary>
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("boardtype", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
					public string Boardtype {get; set;}
				}


				/// <summary>
				/// The outputs element wraps the repeated output children, so io_board holds at
				/// most one outputs element rather than the outputs directly.
				/// </summary>
				[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("outputs", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
				public class OutputsElm : global::LiquidTechnologies.XmlObjects.LxBase
				{
					[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("output", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
					public class OutputElm : global::LiquidTechnologies.XmlObjects.LxBase
					{
						/// <summary>
						/// Type and Mode are free text, while Index is nullable so that a missing
						/// index attribute reads back as null rather than zero.
						/// </summary>
						[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("type", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
						public string Type {get; set;}
						/// <summary>
						/// XsdUnsignedInt limits index to 0 through 4294967295, the range of uint.
						/// </summary>
						[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("index", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedInt)]
						public uint? Index {get; set;}
						[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("mode", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
						public string Mode {get; set;}
					}
					/// <summary>
					/// MaxOccurs of int.MaxValue leaves the number of output elements unbounded, and
					/// zero outputs is also valid.
					/// </summary>
					[global::LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs = 0, MaxOccurs = int.MaxValue)]
					public global::System.Collections.Generic.List<OutputElm> Outputs { get; } = new global::System.Collections.Generic.List<OutputElm>();
				}

				/// <summary>
				/// The first argument orders the child elements, so global is placed before
				/// outputs; MinOccurs 0 and MaxOccurs 1 make it optional, and the property stays
				/// null when the element is absent.
				/// </summary>
				[global::LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs = 0, MaxOccurs = 1)]
				public GlobalElm Global {get; set;}
				/// <summary>
				/// Ordered second, after global; like Global, it is null when no outputs element is
				/// present.
				/// </summary>
				[global::LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(1, MinOccurs = 0, MaxOccurs = 1)]
				public OutputsElm Outputs {get; set;}
			}

			[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("io_link", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
			public class Io_LinkElm : global::LiquidTechnologies.XmlObjects.LxBase
			{
				[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("bus", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
				public class BusElm : global::LiquidTechnologies.XmlObjects.LxBase
				{
					/// <summary>
					/// Every bus attribute is nullable, so each one may be left out on its own; the
					/// unsigned short ones accept 0 through 65535.
					/// </summary>
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("mode", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Mode {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("validate", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Validate {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("iq", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Iq {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("cycle", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Cycle {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("vendor", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Vendor {get; set;}
					/// <summary>
					/// Device, Input1 and Input2 use unsigned int, which widens their range to 0
					/// through 4294967295, unlike the ushort attributes around them.
					/// </summary>
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("device", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedInt)]
					public uint? Device {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("input1", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedInt)]
					public uint? Input1 {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("input2", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedInt)]
					public uint? Input2 {get; set;}
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("port", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Port {get; set;}
				}

				/// <summary>
				/// Get-only and set to an empty list, so Buses is never null; callers add or remove
				/// BusElm items rather than assigning a new list, and zero or any number of bus
				/// children are allowed.
				/// </summary>
				[global::LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs = 0, MaxOccurs = int.MaxValue)]
				public global::System.Collections.Generic.List<BusElm> Buses { get; } = new global::System.Collections.Generic.List<BusElm>();
			}

			/// <summary>
			/// Conversion holds only an eip child, so an empty conversion element yields an object
			/// whose Eip is null.
			/// </summary>
			[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("conversion", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
			public class ConversionElm : global::LiquidTechnologies.XmlObjects.LxBase
			{
				[global::LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("eip", "", global::LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
				public class EipElm : global::LiquidTechnologies.XmlObjects.LxBase
				{
					/// <summary>
					/// XsdUnsignedByte limits endian to 0 through 255, and a missing attribute
					/// gives null; the code gives no meaning to particular values.
					/// </summary>
					[global::LiquidTechnologies.XmlObjects.Attribution.LxAttributeAttribute("endian", "", global::LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, global::LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedByte)]
					public byte? Endian {get; set;}
				}

				/// <summary>
				/// A single optional child, which is null when conversion has no eip element.
				/// </summary>
				[global::LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs = 0, MaxOccurs = 1)]
				public EipElm Eip {get; set;}
			}
		}


	}
}

#pragma warning restore 1591
