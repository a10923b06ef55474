/*
 * Backs a Xamarin.Forms resource dictionary whose entries are declared in the paired XAML, loading
 * that markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Resources;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    public partial class RecipientsAlteredTemplate : ResourceDictionary
    {
        public RecipientsAlteredTemplate()
        {
            // Loads the resources declared in the XAML; without this call the dictionary would
            // stay empty.
            InitializeComponent();
        }
    }
}
