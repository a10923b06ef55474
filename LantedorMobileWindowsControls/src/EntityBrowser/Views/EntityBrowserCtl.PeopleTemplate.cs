/*
 * Builds the people-list cell template, showing each entity's converted name with its email
 * address as detail and running a selection command on tap; resources resolve from this control
 * first, then the application.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    public partial class EntityBrowserCtl : ExtendedContentView
    {
        private DataTemplate LoadPeopleTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new TextCell();
                // The command comes from the proxy resource, since each cell's binding context is
                // the item itself.
                cell.SetBinding(TextCell.CommandProperty, new Binding("Data.SelectItemCommand", source: FindResource("PageContextProxy")));
                cell.SetBinding(TextCell.CommandParameterProperty, new Binding("."));
                cell.SetBinding(TextCell.DetailProperty, "EmailAddress");
                cell.SetDynamicResource(TextCell.DetailColorProperty, "ForegroundDisabledColor");
                // A found resource that isn't an IValueConverter makes this cast throw.
                cell.SetBinding(TextCell.TextProperty, "Entity", converter: (IValueConverter)FindResource("EntityToNameConverter"));
                cell.SetDynamicResource(TextCell.TextColorProperty, "ForegroundColor");
                return cell;
            });
        }

        private object FindResource(string key)
        {
            // Control resources shadow application ones; null means neither has the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;
            return null;
        }
    }
}
