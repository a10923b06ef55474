/*
 * Builds in code the row template for the incident type list, where each row is a tappable cell
 * showing an icon, the item's name and a trailing chevron. Tapping a row runs the
 * ChooseCategoryCommand found under Data on the "PageContextProxy" resource, passing the row's
 * item. FindStaticResource resolves the template's resources, so the page's resources decide which
 * proxy and converter are used.
 */
using Lantedor.Enums;
using Lantedor.Mobile.MissionControl.Data;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentTypeListPage : ExtendedContentPage
    {
        private DataTemplate CreateIncidentTypeItemTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every row gets its own
            // controls, and FindStaticResource is called again for each row.
            return new DataTemplate(() =>
            {
                var cell = new ExtendedViewCell();
                cell.SetBinding(ExtendedViewCell.CommandProperty,
                    new Binding("Data.ChooseCategoryCommand", source: FindStaticResource("PageContextProxy")));
                // The "." path binds the row's whole bound item, so the command receives the item
                // itself rather than one of its properties.
                cell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));

                var layout = new ExtendedStackLayout
                {
                    Padding = new Thickness(16d, 2d),
                    HeightRequest = 30d,
                    Orientation = StackOrientation.Horizontal
                };

                var iconImage = new Image
                {
                    Margin = new Thickness(6d, 0d, 4d, 0d),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 24d,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24d
                };
                iconImage.SetBinding(Image.SourceProperty,
                    new Binding(nameof(IncidentTypeItem.Icon), converter: FindStaticResource("IconToImageConverter") as IValueConverter));
                layout.Children.Add(iconImage);

                var nameLabel = new ExtendedLabel
                {
                    Margin = new Thickness(6d, 0d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(IncidentTypeItem.Name)));
                // This is a dynamic resource rather than a fixed color, so the label is recolored
                // when "ForegroundColor" is replaced in the resources, for example by a theme
                // change.
                nameLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                layout.Children.Add(nameLabel);

                var chevronSource = new FontImageSource
                {
                    FontFamily = "GenFont",
                    Glyph = ((IMarkupExtension)new IconExtension { Source = Icons.ChevronRight }).ProvideValue(null) as string,
                    Size = 12d
                };
                chevronSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColorSecondary");

                var chevronImage = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Source = chevronSource
                };
                layout.Children.Add(chevronImage);

                cell.View = layout;
                return cell;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a key defined on the page overrides an
            // application-level one with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Callers pass this null on unchecked, either as the binding source or, through the as
            // cast, as the converter.
            return null;
        }
    }
}
