/*
 * Enumeration with three reset choices: Never, Daily and Hourly.
 */
namespace DXMXML
{
    public enum ResetEnum
    {
        Never,
        Daily,
        Hourly
    }
}
