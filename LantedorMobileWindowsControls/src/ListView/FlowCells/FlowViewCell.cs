/*
 * Content-view flow cell; OnTapped is an empty virtual hook for subclasses.
 */
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.Windows.Controls.ListView.FlowCells
{
    public class FlowViewCell : ExtendedContentView, IFlowViewCell
	{
		public virtual void OnTapped()
		{
		}
	}
}
