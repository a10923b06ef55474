/*
 * A content view tagged with an attribute naming EventInfoControlViewModel, whose constructor only
 * loads its markup.
 */
namespace Lantedor.Mobile.Video.Controls.Views
{
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.Video.Controls.ViewModels;
    using Lantedor.Mobile.UI.Core.Components;

    [AttachedViewModel(typeof(EventInfoControlViewModel))]
    public partial class EventInfoControl : ExtendedContentView
    {
        public EventInfoControl()
        {
            // Builds the controls declared in this partial class's markup; without it the view
            // would stay empty.
            InitializeComponent();
        }
    }
}
