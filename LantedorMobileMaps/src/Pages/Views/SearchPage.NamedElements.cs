using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#region Added Manually
using Lantedor.Resources;
#endregion

namespace Lantedor.Mobile.Maps.Pages.Views
{
    public partial class SearchPage : Lantedor.Mobile.Windows.Controls.Controls.ModalContentPage
    {
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Lantedor.Mobile.Windows.Controls.Controls.ModalContentPage SearchPageCtl;
        
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Lantedor.Mobile.Windows.Controls.Controls.ItemsControlStackLayout ErrorsList;
        
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Lantedor.Mobile.UI.Core.Components.ExtendedListView List;

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SearchPage));
            SearchPageCtl = global::Xamarin.Forms.NameScopeExtensions.FindByName<Lantedor.Mobile.Windows.Controls.Controls.ModalContentPage>(this, "SearchPageCtl");
            ErrorsList = global::Xamarin.Forms.NameScopeExtensions.FindByName<Lantedor.Mobile.Windows.Controls.Controls.ItemsControlStackLayout>(this, "ErrorsList");
            List = global::Xamarin.Forms.NameScopeExtensions.FindByName<Lantedor.Mobile.UI.Core.Components.ExtendedListView>(this, "List");
        }
    }
}
