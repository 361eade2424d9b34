/*
 * Nested classes map XML elements under the configuration's nggateway element: a sub element with
 * en, flags and topic attributes, and an ixnoria_regs container that holds any number of reg
 * elements. Each property's LxAttributeAttribute gives the Liquid XML Objects runtime the
 * attribute name and XSD type, so the XML is read and written through that metadata rather than
 * through code here. Value attributes use nullable types, so an attribute missing from the XML
 * leaves its property null.
 */
using System;
using System.Collections.Generic;
using LiquidXmlObjects.NGGatewayConfigSchemaR2.Xs;
using LiquidTechnologies.XmlObjects;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns
{
	public partial class ConfigurationElm : LxBase
	{
		public partial class NggatewayElm : LxBase
		{

			#region Nested Element Classes
			/// <summary>
			/// Maps a local sub element that has only attributes and no child elements.
			/// </summary>
			[LxSimpleElementDefinitionAttribute("sub", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
			public class SubElm : LxBase
			{
				#region Attribute Definitions

				/// <summary>
				/// XSD unsignedByte matches the C# byte range, 0 to 255.
				/// </summary>
				[LxAttributeAttribute("en", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedByte)]
				public byte? En
				{
					get;
					set;
				}

				/// <summary>
				/// XSD unsignedShort matches ushort, 0 to 65535.
				/// </summary>
				[LxAttributeAttribute("flags", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
				public ushort? Flags
				{
					get;
					set;
				}

				[LxAttributeAttribute("topic", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
				public string Topic
				{
					get;
					set;
				}


				#endregion

			}


			/// <summary>
			/// A container whose only content is the list of reg children.
			/// </summary>
			[LxSimpleElementDefinitionAttribute("ixnoria_regs", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
			public class Ixnoria_RegsElm : LxBase
			{
				#region Nested Element Classes
				[LxSimpleElementDefinitionAttribute("reg", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LocalElement)]
				public class RegElm : LxBase
				{
					#region Attribute Definitions

					[LxAttributeAttribute("num", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedShort)]
					public ushort? Num
					{
						get;
						set;
					}

					/// <summary>
					/// Reference-typed string attributes need no nullable marker, because null
					/// already means the attribute is absent.
					/// </summary>
					[LxAttributeAttribute("scale_type", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
					public string Scale_Type
					{
						get;
						set;
					}

					/// <summary>
					/// It is held as double? so that a missing attribute stays null rather than 0,
					/// which lets callers tell an absent value from a zero.
					/// </summary>
					[LxAttributeAttribute("scale_using", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdDouble)]
					public double? Scale_Using
					{
						get;
						set;
					}

					[LxAttributeAttribute("name", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
					public string Name
					{
						get;
						set;
					}

					[LxAttributeAttribute("units", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
					public string Units
					{
						get;
						set;
					}

					/// <summary>
					/// default is a reserved word in C#, so the property has a trailing underscore
					/// while the XML attribute name stays default.
					/// </summary>
					[LxAttributeAttribute("default", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdDouble)]
					public double? Default_
					{
						get;
						set;
					}

					[LxAttributeAttribute("scale_offset", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdDouble)]
					public double? Scale_Offset
					{
						get;
						set;
					}

					[LxAttributeAttribute("numtype", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
					public string Numtype
					{
						get;
						set;
					}

					[LxAttributeAttribute("tag", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdString)]
					public string Tag
					{
						get;
						set;
					}

					/// <summary>
					/// XSD unsignedInt matches uint, 0 to 4294967295.
					/// </summary>
					[LxAttributeAttribute("grp", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XsdUnsignedInt)]
					public uint? Grp
					{
						get;
						set;
					}


					#endregion

				}
				#endregion
				#region Element Definitions

				/// <summary>
				/// The list is get-only and created at construction, so it is never null. It is
				/// empty when there are no reg children, and MaxOccurs of Int32.MaxValue means
				/// there is no practical limit on their count.
				/// </summary>
				[LxElementRefAttribute(0,MinOccurs=0,MaxOccurs=Int32.MaxValue)]
				public List<ConfigurationElm.NggatewayElm.Ixnoria_RegsElm.RegElm> Regs { get; } = new List<ConfigurationElm.NggatewayElm.Ixnoria_RegsElm.RegElm>();
				#endregion

			}
			#endregion

		}
	}
}
