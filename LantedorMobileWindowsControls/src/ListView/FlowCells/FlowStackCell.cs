/*
 * Stack flow cell whose OnTapped does nothing unless a subclass overrides it.
 */
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.Windows.Controls.ListView.FlowCells
{
    public class FlowStackCell : ExtendedStackLayout, IFlowViewCell
	{
		public virtual void OnTapped()
		{
		}
	}
}
