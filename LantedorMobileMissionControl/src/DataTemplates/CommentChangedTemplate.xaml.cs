/*
 * Resource dictionary whose entries come from its paired XAML markup, loaded on construction.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    public partial class CommentChangedTemplate : ResourceDictionary
    {
        public CommentChangedTemplate()
        {
            // Loads the XAML-declared resources; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
