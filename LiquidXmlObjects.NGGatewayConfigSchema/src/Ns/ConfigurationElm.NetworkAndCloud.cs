using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.DataBinding;
using LiquidXmlObjects.NGGatewayConfigSchema.Ns;
using LiquidTechnologies.XmlObjects.UserApi;
using LiquidTechnologies.XmlObjects.Loading;
using LiquidTechnologies.XmlObjects.Attribution;
namespace LiquidXmlObjects.NGGatewayConfigSchema.Ns{
	/// <summary>
	/// This class is used to bind against element(s) named configuration
	/// </summary>
  /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
  [LxSimpleElementDefinition("configuration", "", ElementScopeType.GlobalElement)]	  	
	public partial class ConfigurationElm: LxBase
	{ 
    /// <summary>
	  /// This class is used to bind against element(s) named server_params
	  /// </summary>
    /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
    [LxSimpleElementDefinition("server_params", "", ElementScopeType.EmbeddedElement)]	  	
	  public partial class Server_ParamsElm: LxBase
	  {
      /// <summary>
	    /// This class is used to bind against element(s) named server
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("server", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class ServerElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "he" from the XML source
      /// </summary>
      [LxAttribute("he", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? He { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "gprsp" from the XML source
      /// </summary>
      [LxAttribute("gprsp", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Gprsp { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "gprsu" from the XML source
      /// </summary>
      [LxAttribute("gprsu", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Gprsu { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named cell_info
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("cell_info", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class Cell_InfoElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "cell_modelname" from the XML source
      /// </summary>
      [LxAttribute("cell_modelname", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Cell_Modelname { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named maint
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("maint", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class MaintElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "csqbak" from the XML source
      /// </summary>
      [LxAttribute("csqbak", "", LxValueType.StringContent, XsdType.Int)]
      public int? Csqbak { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "cexch" from the XML source
      /// </summary>
      [LxAttribute("cexch", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Cexch { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "csqret" from the XML source
      /// </summary>
      [LxAttribute("csqret", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Csqret { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "csrvwd" from the XML source
      /// </summary>
      [LxAttribute("csrvwd", "", LxValueType.StringContent, XsdType.Int)]
      public int? Csrvwd { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "linkdel" from the XML source
      /// </summary>
      [LxAttribute("linkdel", "", LxValueType.StringContent, XsdType.Int)]
      public int? Linkdel { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "linkret" from the XML source
      /// </summary>
      [LxAttribute("linkret", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Linkret { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "csflags" from the XML source
      /// </summary>
      [LxAttribute("csflags", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Csflags { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "csrvre" from the XML source
      /// </summary>
      [LxAttribute("csrvre", "", LxValueType.StringContent, XsdType.Int)]
      public int? Csrvre { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "ckeep" from the XML source
      /// </summary>
      [LxAttribute("ckeep", "", LxValueType.StringContent, XsdType.Int)]
      public int? Ckeep { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "linkmax" from the XML source
      /// </summary>
      [LxAttribute("linkmax", "", LxValueType.StringContent, XsdType.Int)]
      public int? Linkmax { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named eth
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("eth", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class EthElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.Int)]
      public int? Flags { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named apn
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("apn", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class ApnElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "idx" from the XML source
      /// </summary>
      [LxAttribute("idx", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Idx { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "type" from the XML source
      /// </summary>
      [LxAttribute("type", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Type { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "name" from the XML source
      /// </summary>
      [LxAttribute("name", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Name { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named cx
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("cx", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class CxElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "en" from the XML source
      /// </summary>
      [LxAttribute("en", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? En { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named netif
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("netif", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class NetifElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "mode" from the XML source
      /// </summary>
      [LxAttribute("mode", "", LxValueType.StringContent, XsdType.UnsignedInt)]
      public uint? Mode { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedInt)]
      public uint? Flags { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "ip4" from the XML source
      /// </summary>
      [LxAttribute("ip4", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Ip4 { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "sn4" from the XML source
      /// </summary>
      [LxAttribute("sn4", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Sn4 { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "gw4" from the XML source
      /// </summary>
      [LxAttribute("gw4", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Gw4 { get; set; }
    }
  }
    /// <summary>
	  /// This class is used to bind against element(s) named http_push
	  /// </summary>
    /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
    [LxSimpleElementDefinition("http_push", "", ElementScopeType.EmbeddedElement)]	  	
	  public partial class Http_PushElm: LxBase
	  {
      /// <summary>
	    /// This class is used to bind against element(s) named dns
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("dns", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class DnsElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "address" from the XML source
      /// </summary>
      [LxAttribute("address", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Address { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named cdns
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("cdns", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class CdnsElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "address" from the XML source
      /// </summary>
      [LxAttribute("address", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Address { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named push
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("push", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class PushElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "enabled" from the XML source
      /// </summary>
      [LxAttribute("enabled", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Enabled { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Flags { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "id" from the XML source
      /// </summary>
      [LxAttribute("id", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Id { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "interval" from the XML source
      /// </summary>
      [LxAttribute("interval", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Interval { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "port" from the XML source
      /// </summary>
      [LxAttribute("port", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Port { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "debug" from the XML source
      /// </summary>
      [LxAttribute("debug", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Debug { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "vendor" from the XML source
      /// </summary>
      [LxAttribute("vendor", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Vendor { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "host" from the XML source
      /// </summary>
      [LxAttribute("host", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Host { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "page" from the XML source
      /// </summary>
      [LxAttribute("page", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Page { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "hosthdr" from the XML source
      /// </summary>
      [LxAttribute("hosthdr", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Hosthdr { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "cert" from the XML source
      /// </summary>
      [LxAttribute("cert", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Cert { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "arch" from the XML source
      /// </summary>
      [LxAttribute("arch", "", LxValueType.StringContent, XsdType.Int)]
      public int? Arch { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "rets" from the XML source
      /// </summary>
      [LxAttribute("rets", "", LxValueType.StringContent, XsdType.Int)]
      public int? Rets { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named hdr
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("hdr", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class HdrElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "entry" from the XML source
      /// </summary>
      [LxAttribute("entry", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Entry { get; set; }
    }
    /// <summary>The "push" element</summary>
    [LxElementRef(2, MinOccurs=0, MaxOccurs=1)]
    public Http_PushElm.PushElm Push { get; set; }
    /// <summary>The "dns[]" element</summary>
    [LxElementRef(0, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<Http_PushElm.DnsElm> Dnss { get; } = new List<Http_PushElm.DnsElm>();
    /// <summary>The "cdns[]" element</summary>
    [LxElementRef(1, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<Http_PushElm.CdnsElm> Cdnss { get; } = new List<Http_PushElm.CdnsElm>();
    /// <summary>The "hdr[]" element</summary>
    [LxElementRef(3, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<Http_PushElm.HdrElm> Hdrs { get; } = new List<Http_PushElm.HdrElm>();
  }
    /// <summary>
	  /// This class is used to bind against element(s) named fwall
	  /// </summary>
    /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
    [LxSimpleElementDefinition("fwall", "", ElementScopeType.EmbeddedElement)]	  	
	  public partial class FwallElm: LxBase
	  {
      /// <summary>
	    /// This class is used to bind against element(s) named config
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("config", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class ConfigElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "debug" from the XML source
      /// </summary>
      [LxAttribute("debug", "", LxValueType.StringContent, XsdType.Int)]
      public int? Debug { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "disable" from the XML source
      /// </summary>
      [LxAttribute("disable", "", LxValueType.StringContent, XsdType.Int)]
      public int? Disable { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named addr
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("addr", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class AddrElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "addr" from the XML source
      /// </summary>
      [LxAttribute("addr", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Addr { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Flags { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named phone
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("phone", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class PhoneElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "num" from the XML source
      /// </summary>
      [LxAttribute("num", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Num { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Flags { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named ip
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("ip", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class IpElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "addr" from the XML source
      /// </summary>
      [LxAttribute("addr", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Addr { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Flags { get; set; }
    }
    /// <summary>The "config" element</summary>
    [LxElementRef(0, MinOccurs=0, MaxOccurs=1)]
    public FwallElm.ConfigElm Config { get; set; }
    /// <summary>The "addr[]" element</summary>
    [LxElementRef(1, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<FwallElm.AddrElm> Addrs { get; } = new List<FwallElm.AddrElm>();
    /// <summary>The "phone[]" element</summary>
    [LxElementRef(2, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<FwallElm.PhoneElm> Phones { get; } = new List<FwallElm.PhoneElm>();
    /// <summary>The "ip[]" element</summary>
    [LxElementRef(3, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<FwallElm.IpElm> Ips { get; } = new List<FwallElm.IpElm>();
  }
    /// <summary>
	  /// This class is used to bind against element(s) named profinet
	  /// </summary>
    /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
    [LxSimpleElementDefinition("profinet", "", ElementScopeType.EmbeddedElement)]	  	
	  public partial class ProfinetElm: LxBase
	  {
      /// <summary>
	    /// This class is used to bind against element(s) named io
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("io", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class IoElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "en" from the XML source
      /// </summary>
      [LxAttribute("en", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? En { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.Int)]
      public int? Flags { get; set; }
    }
    /// <summary>The "io" element</summary>
    [LxElementRef(0, MinOccurs=0, MaxOccurs=1)]
    public ProfinetElm.IoElm Io { get; set; }
  }
    /// <summary>
	  /// This class is used to bind against element(s) named iot
	  /// </summary>
    /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
    [LxSimpleElementDefinition("iot", "", ElementScopeType.EmbeddedElement)]	  	
	  public partial class IotElm: LxBase
	  {
      /// <summary>
	    /// This class is used to bind against element(s) named mqtt
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("mqtt", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class MqttElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "en" from the XML source
      /// </summary>
      [LxAttribute("en", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? En { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Flags { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "port" from the XML source
      /// </summary>
      [LxAttribute("port", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Port { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "vendor" from the XML source
      /// </summary>
      [LxAttribute("vendor", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Vendor { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "debug" from the XML source
      /// </summary>
      [LxAttribute("debug", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? Debug { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "host" from the XML source
      /// </summary>
      [LxAttribute("host", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Host { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "ping" from the XML source
      /// </summary>
      [LxAttribute("ping", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Ping { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "throttle" from the XML source
      /// </summary>
      [LxAttribute("throttle", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Throttle { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "id" from the XML source
      /// </summary>
      [LxAttribute("id", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Id { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "user" from the XML source
      /// </summary>
      [LxAttribute("user", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string User { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named pub
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("pub", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class PubElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "en" from the XML source
      /// </summary>
      [LxAttribute("en", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? En { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Flags { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "group" from the XML source
      /// </summary>
      [LxAttribute("group", "", LxValueType.StringContent, XsdType.UnsignedInt)]
      public uint? Group { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "topic" from the XML source
      /// </summary>
      [LxAttribute("topic", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Topic { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "timer" from the XML source
      /// </summary>
      [LxAttribute("timer", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Timer { get; set; }
    }
      /// <summary>
	    /// This class is used to bind against element(s) named sub
	    /// </summary>
      /// <remarks>This class is designed to have properties added to it by the code generator</remarks>
      [LxSimpleElementDefinition("sub", "", ElementScopeType.EmbeddedElement)]	  	
	    public partial class SubElm: LxBase
	    {
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "en" from the XML source
      /// </summary>
      [LxAttribute("en", "", LxValueType.StringContent, XsdType.UnsignedByte)]
      public byte? En { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "flags" from the XML source
      /// </summary>
      [LxAttribute("flags", "", LxValueType.StringContent, XsdType.UnsignedShort)]
      public ushort? Flags { get; set; }
	    /// <summary>
   	  /// Gets or sets the value of the attribute named "topic" from the XML source
      /// </summary>
      [LxAttribute("topic", "", LxValueType.StringContent, XsdType.NormalizedString)]
      public string Topic { get; set; }
    }
    /// <summary>The "mqtt" element</summary>
    [LxElementRef(0, MinOccurs=0, MaxOccurs=1)]
    public IotElm.MqttElm Mqtt { get; set; }
    /// <summary>The "pub[]" element</summary>
    [LxElementRef(1, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<IotElm.PubElm> Pubs { get; } = new List<IotElm.PubElm>();
    /// <summary>The "sub[]" element</summary>
    [LxElementRef(2, MinOccurs=0, MaxOccurs=(Int32.MaxValue))]
    public List<IotElm.SubElm> Subs { get; } = new List<IotElm.SubElm>();
  }
}
}
