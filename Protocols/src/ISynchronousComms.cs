/*
 * Defines status codes and the contract for one request/response exchange. The interface carries
 * the outgoing message as text or bytes, the reply in the same two forms, and separate send and
 * receive statuses. ProcessRX turns received data into a ConnectionAction.
 */
namespace Protocols
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// None and Success are distinct members, so an unset status and a completed one compare
    /// unequal.
    /// </summary>
    public enum Errors {
        None,
        BadData,
        Timeout,
        TXFail,
        FailedToOpenPort,
        InvalidOperation,
        FailedFileCreation,
        NoResponse,
        QFull,
        Success
    }

    public interface ISynchronousComms {
        string TXMessage { get; set; }

        List<byte> TXMessageBin { get; set; }

        bool ExpectsResponse { get; set; }

        string RXMessage { get; set; }

        List<byte> RXMessageBin { get; set; }

        Errors TXStatus { get; set; }

        Errors RXStatus { get; set; }

        PacketFormat MessageFormat { get; set; }

        ConnectionAction ProcessRX();
    }

    /// <summary>
    /// Explicit values 0 to 20 pin each member's number, so reordering members leaves their numeric
    /// codes unchanged.
    /// </summary>
    public enum IXNORIAErrors {
        [Description("QFULL")]
        QFULL = 0,
        [Description("IPC_PARAMS")]
        IPC_PARAMS = 1,
        [Description("TIME_OUT")]
        TIME_OUT = 2,
        [Description("UNSUPPORTED")]
        UNSUPPORTED = 3,
        [Description("BAD_COMMAND")]
        BAD_COMMAND = 4,
        [Description("BAD_SYNTAX")]
        BAD_SYNTAX = 5,
        [Description("BAD_DATA")]
        BAD_DATA = 6,
        [Description("NO_PAYLOAD")]
        NO_PAYLOAD = 7,
        [Description("PARAM_ERROR")]
        PARAM_ERROR = 8,
        [Description("BAD_SEQUENCE")]
        BAD_SEQUENCE = 9,
        [Description("FILE_ALREADY_OPEN")]
        FILE_ALREADY_OPEN = 10,
        [Description("NO_MEMORY")]
        NO_MEMORY = 11,
        [Description("INVALID_FILESIZE")]
        INVALID_FILESIZE = 12,
        [Description("NONE")]
        NONE = 13,
        [Description("SUCCESS")]
        SUCCESS = 14,
        [Description("NO_FILE")]
        NO_FILE = 15,
        [Description("NO_RESPONSE")]
        NO_RESPONSE = 16,
        [Description("OOM")]
        OOM = 17,
        /// <summary>
        /// Description text can differ from the member name, as with TXFAIL and IPC_TIME, so name
        /// and description are not interchangeable.
        /// </summary>
        [Description("TX_FAIL")]
        TXFAIL = 18,
        [Description("IPC_TIMEOUT")]
        IPC_TIME = 19,
        [Description("API_FILE_ERROR")]
        API_FILE_ERROR = 20,
    }
}
