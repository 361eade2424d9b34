using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns
{
	public partial class ConfigurationElm : LxBase
	{
		/// <summary>Defines a simple element [local_regs].</summary>
		[LxSimpleElementDefinition("local_regs", "", ElementScopeType.Local)]
		public partial class Local_RegsElm : LxBase
		{
		  /// <summary>Defines a simple element [reg].</summary>
		  [LxSimpleElementDefinition("reg", "", ElementScopeType.Local)]
		  public partial class RegElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("cloudio", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Cloudio { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("logfiles", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
		  	public System.UInt32? Logfiles { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("num", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Num { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("scale_type", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Scale_Type { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("scale_using", "", LxValueType.SimpleType, XsdType.Double)]
		  	public System.Double? Scale_Using { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("perms", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Perms { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("name", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Name { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("unsigned", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Unsigned { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("lcd", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Lcd { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("cntr", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Cntr { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("units", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Units { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("default", "", LxValueType.SimpleType, XsdType.Double)]
		  	public System.Double? Default_ { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("mapEIP", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? MapEIP { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("scale_offset", "", LxValueType.SimpleType, XsdType.Double)]
		  	public System.Double? Scale_Offset { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("timeout", "", LxValueType.SimpleType, XsdType.Double)]
		  	public System.Double? Timeout { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("numtype", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Numtype { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("tag", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Tag { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("grp", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
		  	public System.UInt32? Grp { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("reset", "", LxValueType.SimpleType, XsdType.Int)]
		  	public System.Int32? Reset { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("iot", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Iot { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("igrp", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
		  	public System.UInt32? Igrp { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.Local_RegsElm.RegElm> Regs { get; } = new List<ConfigurationElm.Local_RegsElm.RegElm>();
		}
		/// <summary>Defines a simple element [lcd_params].</summary>
		[LxSimpleElementDefinition("lcd_params", "", ElementScopeType.Local)]
		public partial class Lcd_ParamsElm : LxBase
		{
		  /// <summary>Defines a simple element [reg].</summary>
		  [LxSimpleElementDefinition("reg", "", ElementScopeType.Local)]
		  public partial class RegElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("num", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Num { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.Lcd_ParamsElm.RegElm Reg { get; set; }
		}
		/// <summary>Defines an element reference for a collection entry.</summary>
		[LxElementRef(2, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Local_RegsElm> Local_Regss { get; } = new List<ConfigurationElm.Local_RegsElm>();
		/// <summary>Defines an element reference for a collection entry.</summary>
		[LxElementRef(3, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		public List<ConfigurationElm.Lcd_ParamsElm> Lcd_Paramss { get; } = new List<ConfigurationElm.Lcd_ParamsElm>();
	}
}
