/*
 * A widget view marked with MacroWidgetViewModel as its attached view model, whose code-behind
 * only loads its XAML layout.
 */
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Components.Widgets.Views
{
    [AttachedViewModel(typeof(MacroWidgetViewModel))]
    public partial class MacroWidget : Widget
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MacroWidget" /> class.
        /// </summary>
        public MacroWidget()
        {
            // Creates the controls declared in the XAML, so named elements are only usable after
            // this call.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
