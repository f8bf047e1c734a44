/*
 * Categories that StaticAliases.Lookup reports through its out parameter; WorldArea means no other
 * category matched.
 */
namespace Gui
{
    public enum IPAddressType
    {
        Unassigned,         // 0
        Loopback,           // 1
        Broadcast,          // 2
        Multicast,          // 3
        LocalArea,          // 4
        WorldArea,
    }
}
