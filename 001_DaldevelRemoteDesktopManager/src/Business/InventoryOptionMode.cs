/*
 * Inventory option modes; Default, the only value, is 0.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum InventoryOptionMode
    {
        Default,
    }
}
