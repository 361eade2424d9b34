/*
 * Maps a configuration XML document onto C# objects. The root configuration element becomes
 * ConfigurationElm, and each kind of child element becomes a nested LxBase class. Each property
 * carries an Lx attribute telling the XML Objects serializer whether it binds a child element, an
 * XML attribute or an element's text value. Repeating children sit in get-only lists that are
 * created with the object, so they are never null, and an element absent from the document leaves
 * its list empty. Single or optional values are nullable and stay null when absent. Child elements
 * with no typed class are kept as raw XElement trees, and every name here uses the empty
 * namespace.
 */
namespace LiquidXmlObjects.NGGatewayConfigSchema.Ns
{
	#region Schema Class Definitions

	#region Element 'configuration'

	[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("configuration", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.GlobalElement)]
	public partial class ConfigurationElm : LxBase
	{
		/// <summary>
		/// Every child collection on the root is MinOccurs 0 and MaxOccurs int.MaxValue, so a
		/// document may hold none, one or several of each section, including several file_info
		/// blocks. The XML name is not written here. It comes from the
		/// LxSimpleElementDefinitionAttribute on the referenced nested class, here "file_info". The
		/// leading numbers 0 to 40 order the children of configuration.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.File_InfoElm> File_Infos { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.File_InfoElm>();

		/// <summary>
		/// Raw mapping: each rf_devices element is stored as an untouched XElement, so its content
		/// is neither checked nor converted to typed values. Callers read and edit it with LINQ to
		/// XML. The element name is given inline because no class exists to carry it.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRawAttribute(1, "rf_devices", "", MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<System.Xml.Linq.XElement> Rf_Devices { get; } = new System.Collections.Generic.List<System.Xml.Linq.XElement>();

		/// <summary>
		/// Each entry is one local_regs element, and each of those holds its own list of reg
		/// elements, so registers are reached through two list levels.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(2, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm> Local_Regss { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm>();

		/// <summary>
		/// Each lcd_params entry holds at most one reg. That reg's num is kept as text, unlike the
		/// numeric num on local_regs/reg.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(3, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Lcd_ParamsElm> Lcd_Paramss { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Lcd_ParamsElm>();

		/// <summary>
		/// Cascades, Constants and Calculates each wrap a list of elements all named "rule". The
		/// three rule classes are distinct types with different attributes. This is possible
		/// because each is declared with local scope inside its own parent.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(4, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CascadeElm> Cascades { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CascadeElm>();

		/// <summary>
		/// The constant sections follow the same container pattern: a constant element holds only
		/// its rule list, and several constant elements may appear.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(5, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ConstantElm> Constants { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ConstantElm>();

		/// <summary>
		/// The calculate entries use CalculateElm, whose own rule type is separate from the cascade
		/// and constant rule types.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(6, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CalculateElm> Calculates { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CalculateElm>();

		/// <summary>
		/// From here through index 26, each typed child follows the same pattern: an optional,
		/// repeatable element bound to its nested class. The List keeps entries in the order they
		/// are added.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(7, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ThresholdsElm> Thresholds { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ThresholdsElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(8, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.TrendElm> Trends { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.TrendElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(9, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.TrackersElm> Trackers { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.TrackersElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(10, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.DecodersElm> Decoders { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.DecodersElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(11, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ControlElm> Controls { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ControlElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(12, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_ReadElm> Rtu_Reads { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_ReadElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(13, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_WriteElm> Rtu_Writes { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_WriteElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(14, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CanbusElm> Canbuss { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CanbusElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(15, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Modbus_TcpElm> Modbus_Tcps { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Modbus_TcpElm>();

		/// <summary>
		/// The property name ends without an extra "s", unlike siblings such as Cascades. It still
		/// holds any number of sched_holidays elements.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(16, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_HolidaysElm> Sched_Holidays { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_HolidaysElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(17, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_CommandsElm> Sched_Commands { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_CommandsElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(18, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_EventsElm> Sched_Events { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_EventsElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(19, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_CtrlElm> Sched_Ctrls { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Sched_CtrlElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(20, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Astro_ClockElm> Astro_Clocks { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Astro_ClockElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(21, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.GpsElm> Gpss { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.GpsElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(22, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Master_ModeElm> Master_Modes { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Master_ModeElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(23, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_DeviceElm> Rtu_Devices { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_DeviceElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(24, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_ServerElm> Rtu_Servers { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Rtu_ServerElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(25, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ScriptsElm> Scripts { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ScriptsElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(26, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.TimekeepersElm> Timekeepers { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.TimekeepersElm>();

		/// <summary>
		/// Like rf_devices, system_types elements stay as raw XElement trees with no typed
		/// conversion. Their index 27 places them between timekeepers and log_files among the
		/// root's children.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRawAttribute(27, "system_types", "", MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<System.Xml.Linq.XElement> System_Types { get; } = new System.Collections.Generic.List<System.Xml.Linq.XElement>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(28, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Log_FilesElm> Log_Files { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Log_FilesElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(29, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Device_SyncElm> Device_Syncs { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Device_SyncElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(30, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Email_ServerElm> Email_Servers { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Email_ServerElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(31, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Email_RecipientElm> Email_Recipients { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Email_RecipientElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(32, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.SmsElm> Smss { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.SmsElm>();

		/// <summary>
		/// The plural-of-plural naming seen in Local_Regss and Lcd_Paramss repeats here. Each entry
		/// is still one element.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(33, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Server_ParamsElm> Server_Paramss { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Server_ParamsElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(34, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Http_PushElm> Http_Pushes { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Http_PushElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(35, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.FwallElm> Fwalls { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.FwallElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(36, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ProfinetElm> Profinets { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ProfinetElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(37, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.IotElm> Iots { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.IotElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(38, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Io_BoardElm> Io_Boards { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Io_BoardElm>();

		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(39, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Io_LinkElm> Io_Links { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Io_LinkElm>();

		/// <summary>
		/// Index 40 is the last child of configuration. Since the numbers order the children, a new
		/// section needs an index that fits the intended position without reusing an existing one.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(40, MinOccurs=0, MaxOccurs=int.MaxValue)]
		public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ConversionElm> Conversions { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ConversionElm>();

		#region Element 'configuration/file_info'

		/// <summary>
		/// file_info is declared with local scope, so it is recognised only as a child of
		/// configuration. It pairs an optional info element that carries descriptive attributes
		/// with an optional notes text element.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("file_info", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
		public class File_InfoElm : LxBase
		{
			/// <summary>
			/// MaxOccurs is 1, so this is a single settable property rather than a list. It is null
			/// when the document has no info element, so callers check it before reading Filename
			/// or the other attributes.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
			public LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.File_InfoElm.InfoElm Info { get; set; }

			/// <summary>
			/// notes is bound by value: the text inside the element becomes this string, with no
			/// class of its own, and the string is null when the element is absent. An element also
			/// named notes inside info is bound separately, so each level keeps its own text.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxElementValueAttribute(1, "notes", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString, MinOccurs=0, MaxOccurs=1)]
			public string Notes { get; set; }

			#region Element 'file_info/info'

			/// <summary>
			/// All nine XML attributes here, and the notes value, are typed as xs:string. No format
			/// is enforced on any of them, and they hold exactly the text found in the document.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("info", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
			public class InfoElm : LxBase
			{
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("filename", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Filename { get; set; }

				/// <summary>
				/// This is a plain string, not System.Guid, so malformed text is accepted here.
				/// Parsing it into a Guid is up to the caller, and it can fail there.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("guid", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Guid { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("software", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Software { get; set; }

				/// <summary>
				/// The timestamp is kept as text. No date parsing or time-zone handling happens in
				/// this class.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("timestamp", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Timestamp { get; set; }

				/// <summary>
				/// Because version is text, comparing two values compares strings. Under ordinal
				/// comparison, "10" sorts before "9".
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("version", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Version { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("os", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Os { get; set; }

				/// <summary>
				/// Osversion is a separate attribute from os. Either can be present without the
				/// other, and both are null when missing.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("osversion", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Osversion { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("device", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Device { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("solution", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Solution { get; set; }

				/// <summary>
				/// This is the notes text of the info element itself, independent of
				/// File_InfoElm.Notes. Setting one does not affect the other.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxElementValueAttribute(9, "notes", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString, MinOccurs=0, MaxOccurs=1)]
				public string Notes { get; set; }
			}

			#endregion 
		}

		#endregion 

		#region Element 'configuration/local_regs'

		/// <summary>
		/// A local_regs element is only a container. Its sole content is the repeatable reg list,
		/// so an empty local_regs element yields a Local_RegsElm whose Regs is empty.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("local_regs", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
		public class Local_RegsElm : LxBase
		{
			/// <summary>
			/// Any number of reg elements may appear, and the list is created with the object, so
			/// adding to it needs no null check.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=int.MaxValue)]
			public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm.RegElm> Regs { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Local_RegsElm.RegElm>();

			#region Element 'local_regs/reg'

			/// <summary>
			/// Every attribute is nullable, so a missing XML attribute reads as null rather than
			/// zero, and code using a reg must tell "absent" apart from 0. Each C# type bounds its
			/// range: byte for xs:unsignedByte is 0 to 255, ushort for xs:unsignedShort is 0 to
			/// 65535, uint for xs:unsignedInt is 0 to 4294967295, and int is used for the one
			/// signed field.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("reg", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
			public class RegElm : LxBase
			{
				/// <summary>
				/// Cloudio, Perms, Unsigned, Lcd, Cntr, MapEIP and Iot are all held as byte. Any
				/// value from 0 to 255 fits, and nothing in this class narrows that range further.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("cloudio", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? Cloudio { get; set; }

				/// <summary>
				/// Logfiles, Grp and Igrp are xs:unsignedInt, so each takes 0 to 4294967295 and
				/// cannot be negative.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("logfiles", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedInt)]
				public uint? Logfiles { get; set; }

				/// <summary>
				/// num shares the ushort type with destreg, sourcereg and thru on cascade rules and
				/// destreg on constant rules, so values copy between them without narrowing.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("num", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedShort)]
				public ushort? Num { get; set; }

				/// <summary>
				/// Scale_Type is free text. No set of allowed values is enforced here.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("scale_type", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Scale_Type { get; set; }

				/// <summary>
				/// The xs:decimal text is held as double. A value such as 0.1 is stored as the
				/// nearest binary fraction, and decimals with more than about 15 significant digits
				/// lose precision. The same holds for default, scale_offset and timeout.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("scale_using", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeDecimal)]
				public double? Scale_Using { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("perms", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? Perms { get; set; }

				/// <summary>
				/// Name is optional text. Nothing here requires it to be unique across the Regs
				/// list.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("name", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Name { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("unsigned", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? Unsigned { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("lcd", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? Lcd { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("cntr", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? Cntr { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("units", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Units { get; set; }

				/// <summary>
				/// The trailing underscore avoids the C# keyword default. The XML attribute it
				/// binds to is still named "default".
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("default", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeDecimal)]
				public double? Default_ { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("mapEIP", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? MapEIP { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("scale_offset", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeDecimal)]
				public double? Scale_Offset { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("timeout", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeDecimal)]
				public double? Timeout { get; set; }

				/// <summary>
				/// Numtype is a string, so whatever type word the document holds is kept as
				/// written, with no checking against the other attributes.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("numtype", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Numtype { get; set; }

				/// <summary>
				/// Tag is optional free text with no format rule in this class.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("tag", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Tag { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("grp", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedInt)]
				public uint? Grp { get; set; }

				/// <summary>
				/// Reset is the only signed field on reg. Negative values are valid, within
				/// -2147483648 to 2147483647.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("reset", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeInt)]
				public int? Reset { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("iot", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedByte)]
				public byte? Iot { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("igrp", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedInt)]
				public uint? Igrp { get; set; }
			}

			#endregion 
		}

		#endregion 

		#region Element 'configuration/lcd_params'

		/// <summary>
		/// This is the lcd_params container. Its nested class is also named "reg", but it is a
		/// separate type from Local_RegsElm.RegElm and carries only num.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("lcd_params", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
		public class Lcd_ParamsElm : LxBase
		{
			/// <summary>
			/// MaxOccurs is 1, so this is a single property that is null when lcd_params has no reg
			/// child.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
			public LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.Lcd_ParamsElm.RegElm Reg { get; set; }

			#region Element 'lcd_params/reg'

			[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("reg", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
			public class RegElm : LxBase
			{
				/// <summary>
				/// This num is typed as xs:string, so "12" and non-numeric text are both kept as
				/// written. Turning it into a number comparable with the ushort num on
				/// local_regs/reg is up to callers. ushort.Parse would throw for text such as
				/// "70000", since 70000 is above 65535.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("num", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Num { get; set; }
			}

			#endregion 
		}

		#endregion 

		#region Element 'configuration/cascade'

		/// <summary>
		/// A cascade element holds only its list of rule elements. Several cascade elements may
		/// appear under configuration.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("cascade", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
		public class CascadeElm : LxBase
		{
			/// <summary>
			/// Rules may be empty, and each entry is one rule element, in the order added.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=int.MaxValue)]
			public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CascadeElm.RuleElm> Rules { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CascadeElm.RuleElm>();

			#region Element 'cascade/rule'

			/// <summary>
			/// All four attributes are optional. A rule with only name set can be represented, so
			/// code using rules checks HasValue on each numeric field before use.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("rule", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// destreg, sourcereg and thru are ushort, limited to 0 to 65535. Each can be
				/// present or absent independently of the others.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("destreg", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedShort)]
				public ushort? Destreg { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("name", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeString)]
				public string Name { get; set; }

				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("sourcereg", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedShort)]
				public ushort? Sourcereg { get; set; }

				/// <summary>
				/// Thru is nullable like the rest. Its absence reads as null, not as 0 or as a copy
				/// of sourcereg.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("thru", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedShort)]
				public ushort? Thru { get; set; }
			}

			#endregion 
		}

		#endregion 

		#region Element 'configuration/constant'

		/// <summary>
		/// A constant element is a container for rule elements that pair a destreg with a numeric
		/// constant.
		/// </summary>
		[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("constant", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
		public class ConstantElm : LxBase
		{
			[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=int.MaxValue)]
			public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ConstantElm.RuleElm> Rules { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.ConstantElm.RuleElm>();

			#region Element 'constant/rule'

			/// <summary>
			/// This rule class is separate from CascadeElm.RuleElm. It carries only destreg and
			/// constant, with no name or sourcereg.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("rule", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
			public class RuleElm : LxBase
			{
				/// <summary>
				/// Destreg is a ushort, 0 to 65535, and is null when the attribute is missing.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("destreg", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeUnsignedShort)]
				public ushort? Destreg { get; set; }

				/// <summary>
				/// The xs:decimal value is held as double. For example, constant="2.5" is stored
				/// exactly as 2.5, while constant="0.1" becomes the nearest double to 0.1.
				/// </summary>
				[LiquidTechnologies.XmlObjects.Attribution.LxAttribute("constant", "", LiquidTechnologies.XmlObjects.Attribution.LxValueType.Value, LiquidTechnologies.XmlObjects.Attribution.XsdType.XMLSchemaDataTypeDecimal)]
				public double? Constant { get; set; }
			}

			#endregion 
		}

		#endregion 

		#region Element 'configuration/calculate'

		[LiquidTechnologies.XmlObjects.Attribution.LxSimpleElementDefinitionAttribute("calculate", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.LxLocal)]
		public partial class CalculateElm : LxBase
		{
			/// <summary>
			/// This list follows the same optional, unbounded pattern as the cascade and constant
			/// rule lists, but it is typed to CalculateElm's own RuleElm. It is created with the
			/// object and is empty when calculate has no rule children.
			/// </summary>
			[LiquidTechnologies.XmlObjects.Attribution.LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=int.MaxValue)]
			public System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CalculateElm.RuleElm> Rules { get; } = new System.Collections.Generic.List<LiquidXmlObjects.NGGatewayConfigSchema.Ns.ConfigurationElm.CalculateElm.RuleElm>();
		}

		#endregion 
	}

	#endregion 

	#endregion
}
