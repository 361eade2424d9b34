using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchemaR2.Ns
{
	public partial class ConfigurationElm : LxBase
	{
		public partial class Server_ParamsElm : LxBase
		{
		  /// <summary>Defines a simple element [cx].</summary>
		  [LxSimpleElementDefinition("cx", "", ElementScopeType.Local)]
		  public partial class CxElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  }
		}
		/// <summary>Defines a simple element [http_push].</summary>
		[LxSimpleElementDefinition("http_push", "", ElementScopeType.Local)]
		public partial class Http_PushElm : LxBase
		{
		  /// <summary>Defines a simple element [dns].</summary>
		  [LxSimpleElementDefinition("dns", "", ElementScopeType.Local)]
		  public partial class DnsElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("address", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Address { get; set; }
		  }
		  /// <summary>Defines a simple element [cdns].</summary>
		  [LxSimpleElementDefinition("cdns", "", ElementScopeType.Local)]
		  public partial class CdnsElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("address", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Address { get; set; }
		  }
		  /// <summary>Defines a simple element [push].</summary>
		  [LxSimpleElementDefinition("push", "", ElementScopeType.Local)]
		  public partial class PushElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("enabled", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Enabled { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Flags { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("id", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Id { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("interval", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Interval { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("port", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Port { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("debug", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Debug { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("vendor", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Vendor { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("host", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Host { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("page", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Page { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("hosthdr", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Hosthdr { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("cert", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Cert { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("arch", "", LxValueType.SimpleType, XsdType.Int)]
		  	public System.Int32? Arch { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("rets", "", LxValueType.SimpleType, XsdType.Int)]
		  	public System.Int32? Rets { get; set; }
		  }
		  /// <summary>Defines a simple element [hdr].</summary>
		  [LxSimpleElementDefinition("hdr", "", ElementScopeType.Local)]
		  public partial class HdrElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("entry", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Entry { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(2, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.Http_PushElm.PushElm Push { get; set; }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.Http_PushElm.DnsElm> Dnss { get; } = new List<ConfigurationElm.Http_PushElm.DnsElm>();
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(1, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.Http_PushElm.CdnsElm> Cdnss { get; } = new List<ConfigurationElm.Http_PushElm.CdnsElm>();
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(3, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.Http_PushElm.HdrElm> Hdrs { get; } = new List<ConfigurationElm.Http_PushElm.HdrElm>();
		}
		/// <summary>Defines a simple element [fwall].</summary>
		[LxSimpleElementDefinition("fwall", "", ElementScopeType.Local)]
		public partial class FwallElm : LxBase
		{
		  /// <summary>Defines a simple element [config].</summary>
		  [LxSimpleElementDefinition("config", "", ElementScopeType.Local)]
		  public partial class ConfigElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("debug", "", LxValueType.SimpleType, XsdType.Int)]
		  	public System.Int32? Debug { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("disable", "", LxValueType.SimpleType, XsdType.Int)]
		  	public System.Int32? Disable { get; set; }
		  }
		  /// <summary>Defines a simple element [addr].</summary>
		  [LxSimpleElementDefinition("addr", "", ElementScopeType.Local)]
		  public partial class AddrElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("addr", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Addr { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Flags { get; set; }
		  }
		  /// <summary>Defines a simple element [phone].</summary>
		  [LxSimpleElementDefinition("phone", "", ElementScopeType.Local)]
		  public partial class PhoneElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("num", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Num { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Flags { get; set; }
		  }
		  /// <summary>Defines a simple element [ip].</summary>
		  [LxSimpleElementDefinition("ip", "", ElementScopeType.Local)]
		  public partial class IpElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("addr", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Addr { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Flags { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.FwallElm.ConfigElm Config { get; set; }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(1, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.FwallElm.AddrElm> Addrs { get; } = new List<ConfigurationElm.FwallElm.AddrElm>();
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(2, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.FwallElm.PhoneElm> Phones { get; } = new List<ConfigurationElm.FwallElm.PhoneElm>();
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(3, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.FwallElm.IpElm> Ips { get; } = new List<ConfigurationElm.FwallElm.IpElm>();
		}
		/// <summary>Defines a simple element [profinet].</summary>
		[LxSimpleElementDefinition("profinet", "", ElementScopeType.Local)]
		public partial class ProfinetElm : LxBase
		{
		  /// <summary>Defines a simple element [io].</summary>
		  [LxSimpleElementDefinition("io", "", ElementScopeType.Local)]
		  public partial class IoElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.Int)]
		  	public System.Int32? Flags { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.ProfinetElm.IoElm Io { get; set; }
		}
		/// <summary>Defines a simple element [iot].</summary>
		[LxSimpleElementDefinition("iot", "", ElementScopeType.Local)]
		public partial class IotElm : LxBase
		{
		  /// <summary>Defines a simple element [mqtt].</summary>
		  [LxSimpleElementDefinition("mqtt", "", ElementScopeType.Local)]
		  public partial class MqttElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Flags { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("port", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Port { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("vendor", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Vendor { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("debug", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Debug { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("host", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Host { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("ping", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Ping { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("throttle", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Throttle { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("id", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Id { get; set; }
		  }
		  /// <summary>Defines a simple element [pub].</summary>
		  [LxSimpleElementDefinition("pub", "", ElementScopeType.Local)]
		  public partial class PubElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Flags { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("group", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
		  	public System.UInt32? Group { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("topic", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Topic { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("timer", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Timer { get; set; }
		  }
		  /// <summary>Defines a simple element [sub].</summary>
		  [LxSimpleElementDefinition("sub", "", ElementScopeType.Local)]
		  public partial class SubElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Flags { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("topic", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Topic { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.IotElm.MqttElm Mqtt { get; set; }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(1, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.IotElm.PubElm> Pubs { get; } = new List<ConfigurationElm.IotElm.PubElm>();
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(2, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.IotElm.SubElm> Subs { get; } = new List<ConfigurationElm.IotElm.SubElm>();
		}
		/// <summary>Defines a simple element [nggateway].</summary>
		[LxSimpleElementDefinition("nggateway", "", ElementScopeType.Local)]
		public partial class NggatewayElm : LxBase
		{
		  /// <summary>Defines a simple element [mqtt].</summary>
		  [LxSimpleElementDefinition("mqtt", "", ElementScopeType.Local)]
		  public partial class MqttElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Flags { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("port", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Port { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("vendor", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Vendor { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("debug", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Debug { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("host", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Host { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("ping", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Ping { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("throttle", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Throttle { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("client_id", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Client_Id { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("use_username_pw", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Use_Username_Pw { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("use_credentials", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Use_Credentials { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("use_client_id", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? Use_Client_Id { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("username", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Username { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("password", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Password { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("ca_certs", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Ca_Certs { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("certfile", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Certfile { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("keyfile", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Keyfile { get; set; }
		  }
		  /// <summary>Defines a simple element [pub].</summary>
		  [LxSimpleElementDefinition("pub", "", ElementScopeType.Local)]
		  public partial class PubElm : LxBase
		  {
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("en", "", LxValueType.SimpleType, XsdType.UnsignedByte)]
		  	public System.Byte? En { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("flags", "", LxValueType.SimpleType, XsdType.UnsignedShort)]
		  	public System.UInt16? Flags { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("group", "", LxValueType.SimpleType, XsdType.UnsignedInt)]
		  	public System.UInt32? Group { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("topic", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Topic { get; set; }
		  	/// <summary>Defines an attribute accessor.</summary>
		  	[LxAttribute("timer", "", LxValueType.SimpleType, XsdType.String)]
		  	public System.String Timer { get; set; }
		  }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.NggatewayElm.MqttElm Mqtt { get; set; }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(3, MinOccurs = 0, MaxOccurs = 1)]
		  public ConfigurationElm.NggatewayElm.Ixnoria_RegsElm Ixnoria_Regs { get; set; }
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(1, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.NggatewayElm.PubElm> Pubs { get; } = new List<ConfigurationElm.NggatewayElm.PubElm>();
		  /// <summary>Defines an element reference for a collection entry.</summary>
		  [LxElementRef(2, MinOccurs = 0, MaxOccurs = System.Int32.MaxValue)]
		  public List<ConfigurationElm.NggatewayElm.SubElm> Subs { get; } = new List<ConfigurationElm.NggatewayElm.SubElm>();
		}
	}
}
