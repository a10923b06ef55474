/*
 * Shows a datum's fields, picking a row template for each field kind through a selector held in
 * the view's resources. The constructor fills the selector's template slots, some from helper
 * methods and some from loader objects whose LoadDataTemplate runs each time a row is built.
 */
using Lantedor.Mobile.Correlation.Components.Widgets;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : ExtendedContentView
    {
        /// <summary>
        /// Layout lives in the paired XAML file; the field rows are built in code, one template
        /// per field type.
        /// </summary>
        public DatumViewer()
        {
            // This must run before the resource lookup below, which throws if the key is absent.
            InitializeComponent();

            // A single array is shared by reference with every loader below.
            var parentValues = new object[] { this };
            var selector = (FieldDataTemplateSelector)Resources["FieldDataTemplateSelector"];
            selector.DefaultTemplate = CreateValueTemplate();
            selector.ImageTemplate = new DataTemplate(new FieldValueTemplate { parentValues = parentValues, root = this }.LoadDataTemplate);
            selector.LinkTemplate = CreateLinkTemplate();
            selector.ClipboardTemplate = new DataTemplate(new FieldValueCellTemplate { parentValues = parentValues, root = this }.LoadDataTemplate);
            selector.EntityTemplate = CreateFieldValueTemplate();
            // The method is called anew for each row this template creates.
            selector.SoundPlayerTemplate = new DataTemplate(CreateFieldValueCell);
            selector.BarcodeTemplate = new DataTemplate(new BarcodeTemplateLoader { parentValues = parentValues }.LoadDataTemplate);
        }
    }
}
