/*
 * Holds a configuration's communication settings as plain in-memory objects with no behaviour of
 * their own. Every section and every list is created together with its ExternalCommsFile and
 * exposed through a get-only property, so a new instance never has a null section. Callers change
 * these existing objects and lists and cannot replace them. HTTPPush and LogFile are declared at
 * namespace level and reused here: one LogFile serves as the HTTP log, and DataAndEventLogs holds
 * any number of further logs.
 */
using System;
using System.Collections.Generic;

namespace DXMXML
{
    /// <summary>
    /// Communication settings of a configuration: cloud push, server parameters, logs,
    /// notifications, MQTT, Profinet and the UDP console.
    /// </summary>
    public class ExternalCommsFile
    {
        public enum CloudPushMethod { HTTP, MQTT_SparkplugB }

        public HTTPPush MainHTTPPush { get; } = new HTTPPush();
        public ServerParams MainServerParams { get; } = new ServerParams();
        public LogFile HTTPLog { get; } = new LogFile();
        /// <summary>
        /// Starts empty; each entry is a separate LogFile, kept apart from HTTPLog.
        /// </summary>
        public List<LogFile> DataAndEventLogs { get; } = new List<LogFile>();
        public EmailServer MainEmailServer { get; } = new EmailServer();
        public List<EmailRecipient> EmailRecipients { get; } = new List<EmailRecipient>();
        public List<SMSRecipient> SMSRecipients { get; } = new List<SMSRecipient>();
        public MQTT MainMQTT { get; } = new MQTT();
        public Profinet MainProfinet { get; } = new Profinet();
        public ConsoleEX MainUDPConsole { get; } = new ConsoleEX();

        public class ServerParams
        {
            public byte HE { get; set; }
            public byte SMS { get; set; }
            public byte DHCP { get; set; }
        }

        public class EmailServer
        {
            public string SMTPString { get; set; }
        }

        public class EmailRecipient
        {
            public string Name { get; set; }
            public string Subject { get; set; }
            public string Message { get; set; }
        }

        public class SMSRecipient
        {
            public string XMLName { get; set; }
            public string SMSPhone { get; set; }
            public string SMSMessage { get; set; }
        }
    }

    public class HTTPPush
    {
        /// <summary>
        /// None is the first member, so a new HTTPPush has EnabledPT equal to None until it is set.
        /// </summary>
        public enum PushType { None, Ethernet, Cell }
        public PushType EnabledPT { get; set; }
        /// <summary>
        /// Push interval; static, so it is shared by every configuration.
        /// </summary>
        public static TimeSpan IntervalTimeSpan { get; set; }
    }

    public class LogFile
    {
        /// <summary>
        /// Full is a byte, so it holds 0 to 255; the on or off state is carried separately by
        /// EnabledBool.
        /// </summary>
        public byte Full { get; set; }
        public bool EnabledBool { get; set; }
    }
}
