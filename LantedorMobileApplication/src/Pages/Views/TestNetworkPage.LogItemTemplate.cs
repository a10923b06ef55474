using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Views
{
    public partial class TestNetworkPage : ExtendedContentPage
    {
        /// <summary>
        /// Builds one row of the test log list.
        /// </summary>
        private sealed class LogItemTemplateLoader
        {
            internal TestNetworkPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                return CreateMessageTemplate().CreateContent();
            }
        }

        private static DataTemplate CreateMessageTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    TextColor = Color.Yellow
                };
                // Binds the whole BindingContext, so each item in the list must itself be the
                // message text, such as a string.
                label.SetBinding(Label.TextProperty, new Binding("."));

                var cell = new ExtendedViewCell();
                // Disabling the cell stops rows being tapped or selected.
                cell.SetValue(Cell.IsEnabledProperty, false);
                cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.Transparent);
                cell.View = label;
                return cell;
            });
        }
    }
}
