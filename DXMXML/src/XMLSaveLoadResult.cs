/*
 * Enumeration of save or load outcomes: two success kinds, four failure kinds.
 */
namespace DXMXML
{
    public enum XMLSaveLoadResult
    {
        Success,
        Success_OldConfigFormat,
        Fail_UnableToOpen,
        Fail_MalformedXML,
        Fail_DeviceModelMismatch,
        Fail
    }
}
