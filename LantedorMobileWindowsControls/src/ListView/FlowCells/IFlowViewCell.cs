/*
 * Cell contract with a single hook, OnTapped, for reacting to a tap.
 */
namespace Lantedor.Mobile.Windows.Controls.ListView.FlowCells
{
    public interface IFlowViewCell
    {
        void OnTapped();
    }
}
