/*
 * Code-behind for a XAML resource dictionary whose partial class adds only a constructor, so every
 * entry it holds comes from the paired markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.DataTemplates
{
    public partial class EntitySelectionTemplate : ResourceDictionary
    {
        public EntitySelectionTemplate ()
        {
            // Loads the markup's entries into this dictionary; without this call the dictionary
            // would stay empty wherever it is used.
            InitializeComponent ();
        }
    }
}
