/*
 * Read-only contract exposing part-number prefixes, a minimum firmware Version, a reason, and
 * message strings.
 */
using System;
using System.Collections.Generic;

namespace DXMXML
{
    public interface IMinFirmwareVersion
    {
        List<FirmwareNotification.IXNORIAPrefix> FWPartNumberCompatibility { get; }
        Version MinFirmwareVersion { get; }
        FirmwareNotification.Reason SourceOfConcern { get; }
        List<string> Verbiage { get; }
    }
}
