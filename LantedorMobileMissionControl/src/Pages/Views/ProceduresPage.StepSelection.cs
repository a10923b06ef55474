/*
 * Whenever the step list's items change, the final procedure step option is marked both selected
 * and last.
 */
using System.Collections.Specialized;
using System.Linq;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class ProceduresPage : ExtendedContentPage
    {
        void OnStepMasterDetailItemsSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // OfType skips items that are not ProcedureStepOptionItem; an empty list gives null
            // and nothing changes.
            var lastItem = StepMasterDetail.ItemsSource.OfType<ProcedureStepOptionItem>().LastOrDefault();
            if (lastItem != null)
            {
                lastItem.IsSelected = true;
                lastItem.IsLast = true;
            }
        }
    }
}
