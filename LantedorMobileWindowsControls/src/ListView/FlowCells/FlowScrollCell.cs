/*
 * Scrollable flow cell; OnTapped is an empty virtual hook for subclasses.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.ListView.FlowCells
{
	public class FlowScrollCell : ScrollView, IFlowViewCell
	{
		public virtual void OnTapped()
		{
		}
	}
}
