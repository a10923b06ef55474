using System.CodeDom.Compiler;
using Lantedor.Mobile.UI.Core.Components;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views;

public partial class HitDetailsPage : ExtendedContentPage
{
    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private TableSection _sectionGeneral;

    public HitDetailsPage()
    {
        InitializeComponent();
    }
}
