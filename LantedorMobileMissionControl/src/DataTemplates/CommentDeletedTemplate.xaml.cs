/*
 * Backs a Xamarin.Forms resource dictionary, loading its XAML-defined resources on construction.
 */
namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    public partial class CommentDeletedTemplate : Xamarin.Forms.ResourceDictionary
    {
        public CommentDeletedTemplate() => InitializeComponent();
    }
}
