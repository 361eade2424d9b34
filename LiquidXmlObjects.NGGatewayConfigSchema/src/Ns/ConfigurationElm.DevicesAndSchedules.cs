/*
 * Declares the XML data-binding classes for the gps, rtu_server, rtu_device, astro_clock, scripts,
 * master_mode and scheduling sections inside ConfigurationElm. Liquid XML Objects attributes name
 * each XML element, attribute and XSD type. Every class derives from LxBase, and the code here
 * holds only auto-properties, so reading and writing XML is driven by those attributes. A single
 * child element is a reference with MinOccurs 0, and a repeated child is a get-only list that
 * starts empty. Value-typed attributes are nullable, so an unset attribute reads as null rather
 * than zero.
 */
using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.NGGatewayConfigSchema
{
  namespace Ns
  {
    public partial class ConfigurationElm : LxBase
    {
      /// <summary>
      /// GpsElm maps the local gps element; it has no attributes of its own, only the optional unit
      /// child.
      /// </summary>
      [LxSimpleElementDefinition("gps", "", ElementScopeType.Local)]
      public class GpsElm : LxBase
      {
        [LxSimpleElementDefinition("unit", "", ElementScopeType.Local)]
        public class UnitElm : LxBase
        {
          /// <summary>
          /// addr is an XSD unsignedByte, so only 0 to 255 fit in the byte; null means the
          /// attribute is not set.
          /// </summary>
          [LxAttribute("addr", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Addr { get; set; }

          [LxAttribute("enabled", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Enabled { get; set; }

          /// <summary>
          /// flags here is a 32-bit unsigned value, wider than the byte-sized flags in
          /// Master_ModeElm.ModeElm and Sched_CtrlElm.CtrlElm.
          /// </summary>
          [LxAttribute("flags", "", LxValueType.Simple, XsdType.UnsignedInt)]
          public uint? Flags { get; set; }

          /// <summary>
          /// lograte and poll are kept as plain strings, so no number or unit parsing happens on
          /// this class.
          /// </summary>
          [LxAttribute("lograte", "", LxValueType.Simple, XsdType.String)]
          public string Lograte { get; set; }

          [LxAttribute("poll", "", LxValueType.Simple, XsdType.String)]
          public string Poll { get; set; }
        } // end of UnitElm class definition
        
        /// <summary>
        /// Index 0 makes unit the first child; MinOccurs 0 and MaxOccurs 1 allow at most one, and
        /// the property is null when none is set.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public UnitElm Unit { get; set; }
      } // end of GpsElm class definition

      public partial class Modbus_TcpElm : LxBase
      {
        public partial class RuleElm : LxBase
        {
          /// <summary>
          /// id and mode are unsignedByte values in the range 0 to 255.
          /// </summary>
          [LxAttribute("id", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Id { get; set; }

          [LxAttribute("mode", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Mode { get; set; }

          [LxAttribute("name", "", LxValueType.Simple, XsdType.String)]
          public string Name { get; set; }

          /// <summary>
          /// regr is an unsignedShort, so it holds 0 to 65535.
          /// </summary>
          [LxAttribute("regr", "", LxValueType.Simple, XsdType.UnsignedShort)]
          public ushort? Regr { get; set; }
        } // end of RuleElm class definition
        
        [LxSimpleElementDefinition("server", "", ElementScopeType.Local)]
        public class ServerElm : LxBase
        {
          [LxAttribute("enabled", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Enabled { get; set; }

          /// <summary>
          /// inact is an unsignedInt attribute, read as a nullable uint.
          /// </summary>
          [LxAttribute("inact", "", LxValueType.Simple, XsdType.UnsignedInt)]
          public uint? Inact { get; set; }

          /// <summary>
          /// The XML attribute name is "Port" with a capital P, and XML names are case-sensitive,
          /// so this binds differently from the lowercase port on Rtu_DeviceElm.BusElm.
          /// </summary>
          [LxAttribute("Port", "", LxValueType.Simple, XsdType.UnsignedShort)]
          public ushort? Port { get; set; }
        } // end of ServerElm class definition
      } // end of Modbus_TcpElm class definition

      [LxSimpleElementDefinition("rtu_server", "", ElementScopeType.Local)]
      public class Rtu_ServerElm : LxBase
      {
        /// <summary>
        /// This DevElm is a different type from Rtu_DeviceElm.DevElm despite the shared name; it
        /// has no rate or thisUnit, so code must qualify it with its parent class.
        /// </summary>
        [LxSimpleElementDefinition("dev", "", ElementScopeType.Local)]
        public class DevElm : LxBase
        {
          /// <summary>
          /// baud is an unsignedInt, so a rate such as 115200 fits, while data, parity and stop are
          /// single bytes.
          /// </summary>
          [LxAttribute("baud", "", LxValueType.Simple, XsdType.UnsignedInt)]
          public uint? Baud { get; set; }

          /// <summary>
          /// commtype is free text and is not checked against any fixed set of values here.
          /// </summary>
          [LxAttribute("commtype", "", LxValueType.Simple, XsdType.String)]
          public string Commtype { get; set; }

          [LxAttribute("data", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Data { get; set; }

          [LxAttribute("parity", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Parity { get; set; }

          [LxAttribute("stop", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Stop { get; set; }

          /// <summary>
          /// timeout is a double, so fractional values such as 0.5 are kept.
          /// </summary>
          [LxAttribute("timeout", "", LxValueType.Simple, XsdType.Double)]
          public double? Timeout { get; set; }
        } // end of DevElm class definition
        
        /// <summary>
        /// The dev child is optional and single; Dev is null when it is absent.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public DevElm Dev { get; set; }
      } // end of Rtu_ServerElm class definition

      [LxSimpleElementDefinition("rtu_device", "", ElementScopeType.Local)]
      public class Rtu_DeviceElm : LxBase
      {
        [LxSimpleElementDefinition("dev", "", ElementScopeType.Local)]
        public class DevElm : LxBase
        {
          [LxAttribute("baud", "", LxValueType.Simple, XsdType.UnsignedInt)]
          public uint? Baud { get; set; }

          [LxAttribute("commtype", "", LxValueType.Simple, XsdType.String)]
          public string Commtype { get; set; }

          [LxAttribute("data", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Data { get; set; }

          [LxAttribute("parity", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Parity { get; set; }

          [LxAttribute("stop", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Stop { get; set; }

          /// <summary>
          /// rate is a signed int, unlike the unsigned serial fields around it, so a negative value
          /// is accepted by the type.
          /// </summary>
          [LxAttribute("rate", "", LxValueType.Simple, XsdType.Int)]
          public int? Rate { get; set; }

          /// <summary>
          /// thisUnit is an unsignedByte, 0 to 255.
          /// </summary>
          [LxAttribute("thisUnit", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? ThisUnit { get; set; }

          [LxAttribute("timeout", "", LxValueType.Simple, XsdType.Double)]
          public double? Timeout { get; set; }
        } // end of DevElm class definition
        
        /// <summary>
        /// BusElm carries the same attributes as Rtu_DeviceElm.DevElm plus a lowercase port
        /// attribute.
        /// </summary>
        [LxSimpleElementDefinition("bus", "", ElementScopeType.Local)]
        public class BusElm : LxBase
        {
          [LxAttribute("baud", "", LxValueType.Simple, XsdType.UnsignedInt)]
          public uint? Baud { get; set; }

          [LxAttribute("commtype", "", LxValueType.Simple, XsdType.String)]
          public string Commtype { get; set; }

          [LxAttribute("data", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Data { get; set; }

          [LxAttribute("parity", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Parity { get; set; }

          [LxAttribute("stop", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Stop { get; set; }

          [LxAttribute("rate", "", LxValueType.Simple, XsdType.Int)]
          public int? Rate { get; set; }

          [LxAttribute("thisUnit", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? ThisUnit { get; set; }

          [LxAttribute("timeout", "", LxValueType.Simple, XsdType.Double)]
          public double? Timeout { get; set; }

          [LxAttribute("port", "", LxValueType.Simple, XsdType.UnsignedShort)]
          public ushort? Port { get; set; }
        } // end of BusElm class definition
        
        /// <summary>
        /// dev has index 0 and bus has index 1, so the element order puts dev before any bus
        /// elements.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public DevElm Dev { get; set; }
        
        /// <summary>
        /// Buses has no setter and starts as an empty list, so it is never null; callers add or
        /// clear items instead of replacing it, and int.MaxValue leaves the bus count effectively
        /// unbounded.
        /// </summary>
        [LxElementRef(1, MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public List<BusElm> Buses { get; } = new List<BusElm>();
      } // end of Rtu_DeviceElm class definition

      [LxSimpleElementDefinition("astro_clock", "", ElementScopeType.Local)]
      public class Astro_ClockElm : LxBase
      {
        [LxSimpleElementDefinition("set", "", ElementScopeType.Local)]
        public class SetElm : LxBase
        {
          [LxAttribute("dst", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Dst { get; set; }

          /// <summary>
          /// lat and lon are doubles, so fractional coordinates such as 51.5 are kept as given.
          /// </summary>
          [LxAttribute("lat", "", LxValueType.Simple, XsdType.Double)]
          public double? Lat { get; set; }

          [LxAttribute("lon", "", LxValueType.Simple, XsdType.Double)]
          public double? Lon { get; set; }

          /// <summary>
          /// zone is an XSD byte mapped to sbyte, range -128 to 127, so a negative value such as -5
          /// fits; it is the only signed byte attribute in these classes.
          /// </summary>
          [LxAttribute("zone", "", LxValueType.Simple, XsdType.Byte)]
          public sbyte? Zone { get; set; }
        } // end of SetElm class definition
        
        /// <summary>
        /// The set child is optional and single; Set is null when absent.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public SetElm Set { get; set; }
      } // end of Astro_ClockElm class definition

      [LxSimpleElementDefinition("scripts", "", ElementScopeType.Local)]
      public partial class ScriptsElm : LxBase
      {
        [LxSimpleElementDefinition("script", "", ElementScopeType.Local)]
        public partial class ScriptElm : LxBase
        {
          [LxAttribute("enabled", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Enabled { get; set; }

          /// <summary>
          /// path is stored as a string with no checks on its form.
          /// </summary>
          [LxAttribute("path", "", LxValueType.Simple, XsdType.String)]
          public string Path { get; set; }

          /// <summary>
          /// baud is an unsignedInt, the same type as the serial baud attributes above.
          /// </summary>
          [LxAttribute("baud", "", LxValueType.Simple, XsdType.UnsignedInt)]
          public uint? Baud { get; set; }
        } // end of ScriptElm class definition
        
        /// <summary>
        /// Only one script child is allowed under scripts, even though the parent name is plural.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public ScriptElm Script { get; set; }
      } // end of ScriptsElm class definition

      [LxSimpleElementDefinition("master_mode", "", ElementScopeType.Local)]
      public class Master_ModeElm : LxBase
      {
        [LxSimpleElementDefinition("mode", "", ElementScopeType.Local)]
        public class ModeElm : LxBase
        {
          /// <summary>
          /// opt, state, flags and map are each unsignedByte values from 0 to 255.
          /// </summary>
          [LxAttribute("opt", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Opt { get; set; }

          [LxAttribute("state", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? State { get; set; }

          [LxAttribute("flags", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Flags { get; set; }

          [LxAttribute("map", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Map { get; set; }
        } // end of ModeElm class definition
        
        /// <summary>
        /// The mode child is optional and single; Mode is null when absent.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public ModeElm Mode { get; set; }
      } // end of Master_ModeElm class definition

      [LxSimpleElementDefinition("sched_ctrl", "", ElementScopeType.Local)]
      public class Sched_CtrlElm : LxBase
      {
        [LxSimpleElementDefinition("ctrl", "", ElementScopeType.Local)]
        public class CtrlElm : LxBase
        {
          /// <summary>
          /// flags is a single unsignedByte, so only 0 to 255 fit.
          /// </summary>
          [LxAttribute("flags", "", LxValueType.Simple, XsdType.UnsignedByte)]
          public byte? Flags { get; set; }
        } // end of CtrlElm class definition
        
        /// <summary>
        /// The ctrl child is optional and single; Ctrl is null when absent.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = 1)]
        public CtrlElm Ctrl { get; set; }
      } // end of Sched_CtrlElm class definition

      [LxSimpleElementDefinition("sched_holidays", "", ElementScopeType.Local)]
      public class Sched_HolidaysElm : LxBase
      {
        [LxSimpleElementDefinition("day", "", ElementScopeType.Local)]
        public class DayElm : LxBase
        {
          /// <summary>
          /// start, end, startday and endday are plain strings, so no date or time parsing or range
          /// check happens on this class.
          /// </summary>
          [LxAttribute("end", "", LxValueType.Simple, XsdType.String)]
          public string End { get; set; }

          [LxAttribute("endday", "", LxValueType.Simple, XsdType.String)]
          public string Endday { get; set; }

          /// <summary>
          /// index is a signed int attribute, nullable when unset.
          /// </summary>
          [LxAttribute("index", "", LxValueType.Simple, XsdType.Int)]
          public int? Index { get; set; }

          [LxAttribute("name", "", LxValueType.Simple, XsdType.String)]
          public string Name { get; set; }

          [LxAttribute("start", "", LxValueType.Simple, XsdType.String)]
          public string Start { get; set; }

          [LxAttribute("startday", "", LxValueType.Simple, XsdType.String)]
          public string Startday { get; set; }
        } // end of DayElm class definition
        
        /// <summary>
        /// Days has no setter and starts empty; entries are added to it, and there is no upper
        /// bound on their count.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public List<DayElm> Days { get; } = new List<DayElm>();
      } // end of Sched_HolidaysElm class definition

      [LxSimpleElementDefinition("sched_events", "", ElementScopeType.Local)]
      public class Sched_EventsElm : LxBase
      {
        [LxSimpleElementDefinition("event", "", ElementScopeType.Local)]
        public class Event_Elm : LxBase
        {
          [LxAttribute("end", "", LxValueType.Simple, XsdType.String)]
          public string End { get; set; }

          [LxAttribute("name", "", LxValueType.Simple, XsdType.String)]
          public string Name { get; set; }

          /// <summary>
          /// reg is an unsignedShort, 0 to 65535.
          /// </summary>
          [LxAttribute("reg", "", LxValueType.Simple, XsdType.UnsignedShort)]
          public ushort? Reg { get; set; }

          [LxAttribute("start", "", LxValueType.Simple, XsdType.String)]
          public string Start { get; set; }

          /// <summary>
          /// on and off are doubles, unlike the start and end strings, so they hold numeric values
          /// with fractions.
          /// </summary>
          [LxAttribute("on", "", LxValueType.Simple, XsdType.Double)]
          public double? On { get; set; }

          /// <summary>
          /// exclude and days are plain strings, and their format is not checked here.
          /// </summary>
          [LxAttribute("exclude", "", LxValueType.Simple, XsdType.String)]
          public string Exclude { get; set; }

          [LxAttribute("days", "", LxValueType.Simple, XsdType.String)]
          public string Days { get; set; }

          [LxAttribute("off", "", LxValueType.Simple, XsdType.Double)]
          public double? Off { get; set; }
        } // end of Event_Elm class definition
        
        /// <summary>
        /// Events has no setter and starts empty, so it is never null and may hold any number of
        /// event entries.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public List<Event_Elm> Events { get; } = new List<Event_Elm>();
      } // end of Sched_EventsElm class definition

      [LxSimpleElementDefinition("sched_commands", "", ElementScopeType.Local)]
      public class Sched_CommandsElm : LxBase
      {
        /// <summary>
        /// CmdElm combines the start and end day attributes of DayElm with the reg, on and off
        /// attributes of Event_Elm, plus an event_name.
        /// </summary>
        [LxSimpleElementDefinition("cmd", "", ElementScopeType.Local)]
        public class CmdElm : LxBase
        {
          [LxAttribute("end", "", LxValueType.Simple, XsdType.String)]
          public string End { get; set; }

          [LxAttribute("endday", "", LxValueType.Simple, XsdType.String)]
          public string Endday { get; set; }

          /// <summary>
          /// event_name is stored as text, and nothing in this class checks that it matches the
          /// name of any Event_Elm.
          /// </summary>
          [LxAttribute("event_name", "", LxValueType.Simple, XsdType.String)]
          public string Event_Name { get; set; }

          [LxAttribute("reg", "", LxValueType.Simple, XsdType.UnsignedShort)]
          public ushort? Reg { get; set; }

          [LxAttribute("start", "", LxValueType.Simple, XsdType.String)]
          public string Start { get; set; }

          [LxAttribute("startday", "", LxValueType.Simple, XsdType.String)]
          public string Startday { get; set; }

          [LxAttribute("on", "", LxValueType.Simple, XsdType.Double)]
          public double? On { get; set; }

          [LxAttribute("off", "", LxValueType.Simple, XsdType.Double)]
          public double? Off { get; set; }
        } // end of CmdElm class definition
        
        /// <summary>
        /// Cmds has no setter and starts empty, so it is never null; commands are appended to it,
        /// with no upper bound on their count.
        /// </summary>
        [LxElementRef(0, MinOccurs = 0, MaxOccurs = int.MaxValue)]
        public List<CmdElm> Cmds { get; } = new List<CmdElm>();
      } // end of Sched_CommandsElm class definition
    } // end of ConfigurationElm class definition
  } // end of Namespace Ns
}
