/*
 * Lists the accessory kinds a view cell can take, starting with None.
 */
namespace Lantedor.Mobile.UI.Core.Components
{
    public enum ViewCellAccessory
    {
        None,
        Checkmark,
        Detail,
        DetailDisclosure,
        Disclosure,
    }
}
