/*
 * Contract for one cleanup call: ClearRegisterUsageLists, which WeeklyEventPresenter implements.
 */
namespace DXMXML
{
    public interface IDXMConfigCleanUp
    {
        void ClearRegisterUsageLists();
    }
}
