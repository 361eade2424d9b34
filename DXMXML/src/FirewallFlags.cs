/*
 * Enumeration with two values for a firewall flag: Block and Pass.
 */
namespace DXMXML
{
    public enum FirewallFlags
    {
        Block,
        Pass
    }
}
