/*
 * Xamarin.Forms resource dictionary filled from its paired XAML markup.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    public partial class NoteAddedTemplate : ResourceDictionary
    {
        public NoteAddedTemplate()
        {
            // Skipping this call leaves the dictionary empty.
            InitializeComponent();
        }
    }
}
