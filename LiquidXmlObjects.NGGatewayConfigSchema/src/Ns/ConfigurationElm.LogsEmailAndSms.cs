namespace LiquidXmlObjects.NGGatewayConfigSchema.Ns
{
    using System;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using LiquidTechnologies.XmlObjects.Helpers;
    using LiquidTechnologies.XmlObjects.Attribution;
    
    public partial class ConfigurationElm : LxBase {
        
        public partial class ScriptsElm : LxBase {
            
            public partial class ScriptElm : LxBase {
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'data' with type byte
                /// </summary>
                [LxAttributeAttribute("data", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Data {
                    // Null means the data attribute is absent. When it is set, the value must fit
                    // an unsignedByte, 0 to 255.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'parity' with type byte
                /// </summary>
                [LxAttributeAttribute("parity", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Parity {
                    // The value is an unsignedByte, 0 to 255. Null leaves the attribute off.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'stop' with type byte
                /// </summary>
                [LxAttributeAttribute("stop", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Stop {
                    // The value is an unsignedByte, 0 to 255. Null means not present.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'flags' with type byte
                /// </summary>
                [LxAttributeAttribute("flags", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Flags {
                    // Flags holds a single byte, 0 to 255. Null omits the attribute.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'ipc' with type string
                /// </summary>
                [LxAttributeAttribute("ipc", "", LxValueType.@Normal, XsdType.@string)]
                public string Ipc {
                    // This is an XML string attribute, and no format is enforced here. Null omits
                    // it.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'tcpc' with type byte
                /// </summary>
                [LxAttributeAttribute("tcpc", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Tcpc {
                    // The value is an unsignedByte, 0 to 255. Null means absent.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'portc' with type unsignedShort
                /// </summary>
                [LxAttributeAttribute("portc", "", LxValueType.@Normal, XsdType.@unsignedShort)]
                public System.Nullable<System.UInt16> Portc {
                    // The value is an unsignedShort, 0 to 65535. A larger value cannot be stored
                    // in UInt16.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'ips' with type string
                /// </summary>
                [LxAttributeAttribute("ips", "", LxValueType.@Normal, XsdType.@string)]
                public string Ips {
                    // This is a plain string, and no format is checked. Null omits it.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'tcps' with type byte
                /// </summary>
                [LxAttributeAttribute("tcps", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Tcps {
                    // The value is an unsignedByte, 0 to 255. Null means absent.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'ports' with type unsignedShort
                /// </summary>
                [LxAttributeAttribute("ports", "", LxValueType.@Normal, XsdType.@unsignedShort)]
                public System.Nullable<System.UInt16> Ports {
                    // The value is an unsignedShort, limited to 0 to 65535.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'ipu' with type string
                /// </summary>
                [LxAttributeAttribute("ipu", "", LxValueType.@Normal, XsdType.@string)]
                public string Ipu {
                    // This is a plain string attribute. Null omits it.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'udp' with type byte
                /// </summary>
                [LxAttributeAttribute("udp", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Udp {
                    // The value is an unsignedByte, 0 to 255.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'portu' with type unsignedShort
                /// </summary>
                [LxAttributeAttribute("portu", "", LxValueType.@Normal, XsdType.@unsignedShort)]
                public System.Nullable<System.UInt16> Portu {
                    // The value is an unsignedShort, 0 to 65535.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'flow' with type int
                /// </summary>
                [LxAttributeAttribute("flow", "", LxValueType.@Normal, XsdType.@int)]
                public System.Nullable<System.Int32> Flow {
                    // Flow is a signed int, so negative values are representable, unlike the byte
                    // fields.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'delay' with type unsignedInt
                /// </summary>
                [LxAttributeAttribute("delay", "", LxValueType.@Normal, XsdType.@unsignedInt)]
                public System.Nullable<System.UInt32> Delay {
                    // The value is an unsignedInt, 0 to 4294967295. Null means absent.
                    get;
                    set;
                }
                #endregion
                
            }
        }
        
        /// <summary>
        /// The element scope is local, so this type is matched only as a child of configuration,
        /// not as a document root.
        /// </summary>
        [LxSimpleElementDefinitionAttribute("timekeepers", "", ElementScopeType.Local)]
        public class TimekeepersElm : LxBase {
            
            /// <summary>
            /// The local name timekeeper is matched only inside timekeepers.
            /// </summary>
            [LxSimpleElementDefinitionAttribute("timekeeper", "", ElementScopeType.Local)]
            public class TimekeeperElm : LxBase {
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'name' with type string
                /// </summary>
                [LxAttributeAttribute("name", "", LxValueType.@Normal, XsdType.@string)]
                public string Name {
                    // This is a string attribute. Null omits it.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'interval' with type int
                /// </summary>
                [LxAttributeAttribute("interval", "", LxValueType.@Normal, XsdType.@int)]
                public System.Nullable<System.Int32> Interval {
                    // This is a signed int, so zero and negative values are accepted by the type.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'enabled' with type byte
                /// </summary>
                [LxAttributeAttribute("enabled", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Enabled {
                    // The value is an unsignedByte, 0 to 255, not a boolean, so values beyond 0
                    // and 1 still parse.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'address' with type string
                /// </summary>
                [LxAttributeAttribute("address", "", LxValueType.@Normal, XsdType.@string)]
                public string Address {
                    // This is a string, and no address format is checked here.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'priority' with type byte
                /// </summary>
                [LxAttributeAttribute("priority", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Priority {
                    // The value is an unsignedByte, 0 to 255.
                    get;
                    set;
                }
                #endregion
                
            }
            
            #region Properties
            
            /// <summary>
            /// The list is get-only and starts empty, so it is never null. MaxOccurs=Int32.MaxValue
            /// lets any number of timekeeper children through. An empty list means there are none.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=System.Int32.MaxValue)]
            public List<TimekeeperElm> Timekeepers {
                get;
            } = new List<TimekeeperElm>();
            #endregion
        }
        
        /// <summary>
        /// The log_files type is local to configuration.
        /// </summary>
        [LxSimpleElementDefinitionAttribute("log_files", "", ElementScopeType.Local)]
        public class Log_FilesElm : LxBase {
            
            [LxSimpleElementDefinitionAttribute("fileinfo", "", ElementScopeType.Local)]
            public class FileinfoElm : LxBase {
                
                #region Properties
                
                /// <summary>
                /// Message is held as a raw XElement, so its content is kept as whole XML rather
                /// than mapped to typed members. It has index 0, so it comes before log within
                /// fileinfo.
                /// </summary>
                [LxElementRawAttribute(0, "message", "", MinOccurs=0, MaxOccurs=1)]
                public System.Xml.Linq.XElement Message {
                    get;
                    set;
                }
                #endregion
                
                #region Properties
                
                /// <summary>
                /// Log has index 1, so it follows message. Either child may be missing, because
                /// both have MinOccurs=0.
                /// </summary>
                [LxElementRefAttribute(1, MinOccurs=0, MaxOccurs=1)]
                public LogElm Log {
                    get;
                    set;
                }
                #endregion
                
                /// <summary>
                /// This log element is local to fileinfo.
                /// </summary>
                [LxSimpleElementDefinitionAttribute("log", "", ElementScopeType.Local)]
                public class LogElm : LxBase {
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'dir' with type byte
                    /// </summary>
                    [LxAttributeAttribute("dir", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Dir {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'enab' with type byte
                    /// </summary>
                    [LxAttributeAttribute("enab", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Enab {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'end' with type string
                    /// </summary>
                    [LxAttributeAttribute("end", "", LxValueType.@Normal, XsdType.@string)]
                    public string End {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'name' with type string
                    /// </summary>
                    [LxAttributeAttribute("name", "", LxValueType.@Normal, XsdType.@string)]
                    public string Name {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'new' with type byte
                    /// </summary>
                    [LxAttributeAttribute("new", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> New_ {
                        // The property is named New_ because new is a C# keyword. The XML
                        // attribute is still "new".
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'rate' with type string
                    /// </summary>
                    [LxAttributeAttribute("rate", "", LxValueType.@Normal, XsdType.@string)]
                    public string Rate {
                        // Rate is kept as a string, not a number, so no numeric range is enforced.
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'reg' with type unsignedShort
                    /// </summary>
                    [LxAttributeAttribute("reg", "", LxValueType.@Normal, XsdType.@unsignedShort)]
                    public System.Nullable<System.UInt16> Reg {
                        // The value is an unsignedShort, 0 to 65535.
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'tod' with type byte
                    /// </summary>
                    [LxAttributeAttribute("tod", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Tod {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'full' with type byte
                    /// </summary>
                    [LxAttributeAttribute("full", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Full {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'size' with type int
                    /// </summary>
                    [LxAttributeAttribute("size", "", LxValueType.@Normal, XsdType.@int)]
                    public System.Nullable<System.Int32> Size {
                        // This is a signed int, so the type allows negative values.
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'email' with type string
                    /// </summary>
                    [LxAttributeAttribute("email", "", LxValueType.@Normal, XsdType.@string)]
                    public string Email {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'subject' with type string
                    /// </summary>
                    [LxAttributeAttribute("subject", "", LxValueType.@Normal, XsdType.@string)]
                    public string Subject {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'flags' with type byte
                    /// </summary>
                    [LxAttributeAttribute("flags", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Flags {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'digs' with type byte
                    /// </summary>
                    [LxAttributeAttribute("digs", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Digs {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'send' with type unsignedShort
                    /// </summary>
                    [LxAttributeAttribute("send", "", LxValueType.@Normal, XsdType.@unsignedShort)]
                    public System.Nullable<System.UInt16> Send {
                        // The value is an unsignedShort, 0 to 65535.
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'cyc' with type byte
                    /// </summary>
                    [LxAttributeAttribute("cyc", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Cyc {
                        get;
                        set;
                    }
                    #endregion
                    
                }
            }
            
            #region Properties
            
            /// <summary>
            /// Any number of fileinfo children map here, in document order. The list starts empty
            /// and is never null.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=System.Int32.MaxValue)]
            public List<FileinfoElm> Fileinfos {
                get;
            } = new List<FileinfoElm>();
            #endregion
        }
        
        /// <summary>
        /// The device_sync type is local to configuration.
        /// </summary>
        [LxSimpleElementDefinitionAttribute("device_sync", "", ElementScopeType.Local)]
        public class Device_SyncElm : LxBase {
            
            /// <summary>
            /// The device element is matched only inside device_sync.
            /// </summary>
            [LxSimpleElementDefinitionAttribute("device", "", ElementScopeType.Local)]
            public class DeviceElm : LxBase {
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'sync_rollover' with type int
                /// </summary>
                [LxAttributeAttribute("sync_rollover", "", LxValueType.@Normal, XsdType.@int)]
                public System.Nullable<System.Int32> Sync_Rollover {
                    // This is a signed int. Null means the attribute is absent.
                    get;
                    set;
                }
                #endregion
                
            }
            
            #region Properties
            
            /// <summary>
            /// At most one device child is allowed. Null means it is absent.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
            public DeviceElm Device {
                get;
                set;
            }
            #endregion
        }
        
        /// <summary>
        /// The email_server type is local to configuration.
        /// </summary>
        [LxSimpleElementDefinitionAttribute("email_server", "", ElementScopeType.Local)]
        public class Email_ServerElm : LxBase {
            
            /// <summary>
            /// This server element is separate from the server inside server_params, although both
            /// share the name "server". Scope decides which class is used.
            /// </summary>
            [LxSimpleElementDefinitionAttribute("server", "", ElementScopeType.Local)]
            public class ServerElm : LxBase {
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'auth' with type string
                /// </summary>
                [LxAttributeAttribute("auth", "", LxValueType.@Normal, XsdType.@string)]
                public string Auth {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'domain' with type string
                /// </summary>
                [LxAttributeAttribute("domain", "", LxValueType.@Normal, XsdType.@string)]
                public string Domain {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'pop3' with type string
                /// </summary>
                [LxAttributeAttribute("pop3", "", LxValueType.@Normal, XsdType.@string)]
                public string Pop3 {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'pop3domain' with type string
                /// </summary>
                [LxAttributeAttribute("pop3domain", "", LxValueType.@Normal, XsdType.@string)]
                public string Pop3domain {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'pop3user' with type string
                /// </summary>
                [LxAttributeAttribute("pop3user", "", LxValueType.@Normal, XsdType.@string)]
                public string Pop3user {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'port' with type string
                /// </summary>
                [LxAttributeAttribute("port", "", LxValueType.@Normal, XsdType.@string)]
                public string Port {
                    // Port is a string here, so no 0 to 65535 range is enforced, unlike the ushort
                    // ports in ScriptElm.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'smtp' with type string
                /// </summary>
                [LxAttributeAttribute("smtp", "", LxValueType.@Normal, XsdType.@string)]
                public string Smtp {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'sysrep' with type int
                /// </summary>
                [LxAttributeAttribute("sysrep", "", LxValueType.@Normal, XsdType.@int)]
                public System.Nullable<System.Int32> Sysrep {
                    // This is a signed int. Null means absent.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'user' with type string
                /// </summary>
                [LxAttributeAttribute("user", "", LxValueType.@Normal, XsdType.@string)]
                public string User {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'pwd' with type string
                /// </summary>
                [LxAttributeAttribute("pwd", "", LxValueType.@Normal, XsdType.@string)]
                public string Pwd {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'useauth' with type string
                /// </summary>
                [LxAttributeAttribute("useauth", "", LxValueType.@Normal, XsdType.@string)]
                public string Useauth {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'pass' with type string
                /// </summary>
                [LxAttributeAttribute("pass", "", LxValueType.@Normal, XsdType.@string)]
                public string Pass {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'encrypt' with type byte
                /// </summary>
                [LxAttributeAttribute("encrypt", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Encrypt {
                    // The value is an unsignedByte, 0 to 255.
                    get;
                    set;
                }
                #endregion
                
            }
            
            #region Properties
            
            /// <summary>
            /// At most one server child is allowed. Null means the element is absent, in which case
            /// none of the server attributes below exist.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
            public ServerElm Server {
                get;
                set;
            }
            #endregion
        }
        
        /// <summary>
        /// The email_recipient type is local to configuration.
        /// </summary>
        [LxSimpleElementDefinitionAttribute("email_recipient", "", ElementScopeType.Local)]
        public class Email_RecipientElm : LxBase {
            
            /// <summary>
            /// Each mailto pairs at most one recipient with at most one raw message.
            /// </summary>
            [LxSimpleElementDefinitionAttribute("mailto", "", ElementScopeType.Local)]
            public class MailtoElm : LxBase {
                
                /// <summary>
                /// This recipient is local to mailto. It is a separate type from the SMS recipient
                /// of the same name.
                /// </summary>
                [LxSimpleElementDefinitionAttribute("recipient", "", ElementScopeType.Local)]
                public class RecipientElm : LxBase {
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'addtext' with type byte
                    /// </summary>
                    [LxAttributeAttribute("addtext", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Addtext {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'autogen' with type byte
                    /// </summary>
                    [LxAttributeAttribute("autogen", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                    public System.Nullable<System.Byte> Autogen {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'name' with type string
                    /// </summary>
                    [LxAttributeAttribute("name", "", LxValueType.@Normal, XsdType.@string)]
                    public string Name {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'subject' with type string
                    /// </summary>
                    [LxAttributeAttribute("subject", "", LxValueType.@Normal, XsdType.@string)]
                    public string Subject {
                        get;
                        set;
                    }
                    #endregion
                    
                }
                
                #region Properties
                
                /// <summary>
                /// Recipient has index 0 and message has index 1, so the recipient element is
                /// written first.
                /// </summary>
                [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
                public RecipientElm Recipient {
                    get;
                    set;
                }
                #endregion
                
                #region Properties
                
                /// <summary>
                /// Here message is raw XML with index 1, so it follows recipient. The SMS form
                /// below holds message as a plain string value instead.
                /// </summary>
                [LxElementRawAttribute(1, "message", "", MinOccurs=0, MaxOccurs=1)]
                public System.Xml.Linq.XElement Message {
                    get;
                    set;
                }
                #endregion
            }
            
            #region Properties
            
            /// <summary>
            /// Each mailto child is one entry. The list starts empty, and a file with no mailto
            /// elements leaves it at zero entries.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=System.Int32.MaxValue)]
            public List<MailtoElm> Mailtos {
                get;
            } = new List<MailtoElm>();
            #endregion
        }
        
        /// <summary>
        /// The sms type is local to configuration.
        /// </summary>
        [LxSimpleElementDefinitionAttribute("sms", "", ElementScopeType.Local)]
        public class SmsElm : LxBase {
            
            /// <summary>
            /// Each sms_recipient pairs at most one recipient with a string message.
            /// </summary>
            [LxSimpleElementDefinitionAttribute("sms_recipient", "", ElementScopeType.Local)]
            public class Sms_RecipientElm : LxBase {
                
                /// <summary>
                /// This recipient is local to sms_recipient. Only name and phone are mapped.
                /// </summary>
                [LxSimpleElementDefinitionAttribute("recipient", "", ElementScopeType.Local)]
                public class RecipientElm : LxBase {
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'name' with type string
                    /// </summary>
                    [LxAttributeAttribute("name", "", LxValueType.@Normal, XsdType.@string)]
                    public string Name {
                        get;
                        set;
                    }
                    #endregion
                    
                    #region Attributes
                    
                    /// <summary>
                    /// Property definition for the LxAttributeAttribute named 'phone' with type string
                    /// </summary>
                    [LxAttributeAttribute("phone", "", LxValueType.@Normal, XsdType.@string)]
                    public string Phone {
                        get;
                        set;
                    }
                    #endregion
                    
                }
                
                #region Properties
                
                /// <summary>
                /// Recipient has index 0 and comes before message. Null leaves the recipient
                /// element out.
                /// </summary>
                [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
                public RecipientElm Recipient {
                    get;
                    set;
                }
                #endregion
                
                #region Properties
                
                /// <summary>
                /// Unlike the e-mail message, this one is a typed string element value. Markup
                /// inside it is treated as text, not as child elements.
                /// </summary>
                [LxElementValueAttribute(1, "message", "", LxValueType.@Normal, XsdType.@string, MinOccurs=0, MaxOccurs=1)]
                public string Message {
                    get;
                    set;
                }
                #endregion
            }
            
            #region Properties
            
            /// <summary>
            /// Each sms_recipient child maps to one entry. The list is never null, only empty.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=System.Int32.MaxValue)]
            public List<Sms_RecipientElm> Sms_Recipients {
                get;
            } = new List<Sms_RecipientElm>();
            #endregion
        }
        
        [LxSimpleElementDefinitionAttribute("server_params", "", ElementScopeType.Local)]
        public partial class Server_ParamsElm : LxBase {
            
            [LxSimpleElementDefinitionAttribute("server", "", ElementScopeType.Local)]
            public partial class ServerElm : LxBase {
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'apn' with type string
                /// </summary>
                [LxAttributeAttribute("apn", "", LxValueType.@Normal, XsdType.@string)]
                public string Apn {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'apnpass' with type string
                /// </summary>
                [LxAttributeAttribute("apnpass", "", LxValueType.@Normal, XsdType.@string)]
                public string Apnpass {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'cellenab' with type byte
                /// </summary>
                [LxAttributeAttribute("cellenab", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Cellenab {
                    // The value is an unsignedByte, 0 to 255, not a boolean.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'cellfw' with type string
                /// </summary>
                [LxAttributeAttribute("cellfw", "", LxValueType.@Normal, XsdType.@string)]
                public string Cellfw {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'cellfwmask' with type string
                /// </summary>
                [LxAttributeAttribute("cellfwmask", "", LxValueType.@Normal, XsdType.@string)]
                public string Cellfwmask {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'defaddr' with type string
                /// </summary>
                [LxAttributeAttribute("defaddr", "", LxValueType.@Normal, XsdType.@string)]
                public string Defaddr {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'defgtwy' with type string
                /// </summary>
                [LxAttributeAttribute("defgtwy", "", LxValueType.@Normal, XsdType.@string)]
                public string Defgtwy {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'defmask' with type string
                /// </summary>
                [LxAttributeAttribute("defmask", "", LxValueType.@Normal, XsdType.@string)]
                public string Defmask {
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'dhcp' with type byte
                /// </summary>
                [LxAttributeAttribute("dhcp", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Dhcp {
                    // The value is an unsignedByte, 0 to 255, not a boolean.
                    get;
                    set;
                }
                #endregion
                
                #region Attributes
                
                /// <summary>
                /// Property definition for the LxAttributeAttribute named 'sms' with type byte
                /// </summary>
                [LxAttributeAttribute("sms", "", LxValueType.@Normal, XsdType.@unsignedByte)]
                public System.Nullable<System.Byte> Sms {
                    // The value is an unsignedByte. Null omits it.
                    get;
                    set;
                }
                #endregion
                
            }
            
            #region Properties
            
            /// <summary>
            /// Server has index 0 and comes first inside server_params. A null value means the
            /// server element is absent, which MinOccurs=0 allows.
            /// </summary>
            [LxElementRefAttribute(0, MinOccurs=0, MaxOccurs=1)]
            public ServerElm Server {
                get;
                set;
            }
            #endregion
            
            #region Properties
            
            /// <summary>
            /// Cell_Info has index 1 and follows Server. Null means the element is absent.
            /// </summary>
            [LxElementRefAttribute(1, MinOccurs=0, MaxOccurs=1)]
            public Cell_InfoElm Cell_Info {
                get;
                set;
            }
            #endregion
            
            #region Properties
            
            /// <summary>
            /// Maint has index 2 and sits between Cell_Info and Eth.
            /// </summary>
            [LxElementRefAttribute(2, MinOccurs=0, MaxOccurs=1)]
            public MaintElm Maint {
                get;
                set;
            }
            #endregion
            
            #region Properties
            
            /// <summary>
            /// Eth has index 3. The Apns list (index 4) must come after it and before Cx.
            /// </summary>
            [LxElementRefAttribute(3, MinOccurs=0, MaxOccurs=1)]
            public EthElm Eth {
                get;
                set;
            }
            #endregion
            
            #region Properties
            
            /// <summary>
            /// Cx has index 5, so it follows the Apns list (index 4) even though it is declared
            /// before it.
            /// </summary>
            [LxElementRefAttribute(5, MinOccurs=0, MaxOccurs=1)]
            public CxElm Cx {
                get;
                set;
            }
            #endregion
            
            #region Properties
            
            /// <summary>
            /// Netif has index 6 and is the last child in the sequence.
            /// </summary>
            [LxElementRefAttribute(6, MinOccurs=0, MaxOccurs=1)]
            public NetifElm Netif {
                get;
                set;
            }
            #endregion
            
            #region Properties
            
            /// <summary>
            /// The index 4 puts this list between Eth (3) and Cx (5) in element order, even though
            /// it is declared last. The ordinal in LxElementRefAttribute sets the sequence, not the
            /// source order. Keep the indexes 0 to 6 unique and contiguous when adding or moving
            /// members, so documents keep matching the schema sequence.
            /// </summary>
            [LxElementRefAttribute(4, MinOccurs=0, MaxOccurs=System.Int32.MaxValue)]
            public List<ApnElm> Apns {
                // The list is get-only and starts empty, so callers add to it rather than replace
                // it. With MinOccurs=0, an empty list is valid and stands for no apn children.
                get;
            } = new List<ApnElm>();
            #endregion
        }
    }
}
