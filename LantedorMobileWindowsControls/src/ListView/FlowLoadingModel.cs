/*
 * Internal class with no members besides an empty parameterless constructor.
 */
namespace Lantedor.Mobile.Windows.Controls.ListView
{
    class FlowLoadingModel
    {
        public FlowLoadingModel()
        {
        }
    }
}
