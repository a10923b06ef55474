/*
 * Code-behind for a XAML-defined resource dictionary, whose entries are filled in when it is
 * constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    public partial class CommentAddedTemplate : global::Xamarin.Forms.ResourceDictionary
    {
        public CommentAddedTemplate()
        {
            // Loads the paired XAML markup into this dictionary.
            InitializeComponent();
        }
    }
}
