using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    /// <summary>
    /// Output widget.
    /// </summary>
    /// <seealso cref="Lantedor.Mobile.Windows.Controls.Widgets.Views.Widget" />
    [AttachedViewModel(typeof(OutputWidgetViewModel))]
    public partial class OutputWidget : Widget
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputWidget"/> class.
        /// </summary>
        public OutputWidget()
        {
            // Builds the tree from OutputWidget.xaml, including the converter resources its
            // bindings look up by key. Any code that touches the widget's elements or resources
            // must run after this call.
            this.InitializeComponent();
        }
    }
}
