/*
 * Enumeration with two states for a file: Changed and Unchanged.
 */
namespace DXMXML
{
    public enum FileStatus
    {
        Changed,
        Unchanged
    }
}
