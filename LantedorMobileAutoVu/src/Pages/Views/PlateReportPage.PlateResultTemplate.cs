/*
 * Builds, in code, the list cell for one plate result on the report page: an 80-unit-high cell
 * whose five-column grid shows a rule colour strip, either a context thumbnail or a licence plate
 * placeholder icon, a title and rule name, a timestamp and a right arrow. Text, images and
 * visibility are bound to the row item, and tapping the cell runs the page context's tapped
 * command with that item as parameter. Colours are set through dynamic resources, so they follow
 * changes to those resource keys.
 */
using Lantedor.Enums;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class PlateReportPage : ExtendedContentPage
    {
        /// <summary>
        /// Calls the icon markup extension directly rather than from XAML, passing null as the
        /// service provider, and casts the result to a string so it can serve as a FontImageSource
        /// glyph.
        /// </summary>
        private static string GetIconGlyph(Icons icon)
        {
            var extension = new IconExtension { Source = icon };
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        /// <summary>
        /// Each call builds a fresh cell tree with its own name scope, so a name registered inside
        /// one cell does not collide with the same name in another cell.
        /// </summary>
        private object LoadPlateResultTemplate()
        {
            var cell = new ExtendedViewCell();
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            cell.Height = 80d;
            // The command is taken from the PageContextProxy resource rather than from the row
            // item the cell is bound to. The "." parameter binding passes that row item itself to
            // the command.
            cell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("Data.TappedCommand", source: FindStaticResource("PageContextProxy")));
            cell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));
            cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.Transparent);
            cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

            var grid = new ExtendedGrid { ColumnSpacing = 0d };
            // Column layout: 0 is the strip, 1 is the thumbnail or placeholder, 2 is the text, 3
            // is the timestamp and 4 is the arrow. Only column 2 is star-sized, so it takes
            // whatever width the auto columns leave.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Rule colour strip
            var ruleColorBox = new BoxView
            {
                Margin = new Thickness(0d, 4d),
                HeightRequest = 72d,
                WidthRequest = 2d
            };
            // No column is set, so the strip stays in column 0; at 2 units wide it makes that auto
            // column 2 units wide.
            ruleColorBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("RuleColor"));
            grid.Children.Add(ruleColorBox);

            // Context thumbnail
            var thumbnailImage = new Image
            {
                Margin = new Thickness(0d, 4d),
                Aspect = Aspect.AspectFill,
                HeightRequest = 72d,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 76d
            };
            Grid.SetColumn(thumbnailImage, 1);
            // The thumbnail and the placeholder frame share column 1. Their visibility comes from
            // ContextThumbnailImage through IsNotNullToBooleanConverter here and
            // IsNullToBooleanConverter on the frame.
            thumbnailImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("ContextThumbnailImage", converter: (IValueConverter)FindStaticResource("IsNotNullToBooleanConverter")));
            thumbnailImage.SetBinding(Image.SourceProperty, new Binding("ContextThumbnailImage"));
            grid.Children.Add(thumbnailImage);

            // Placeholder shown when there is no thumbnail
            var placeholderFrame = new Frame
            {
                Margin = new Thickness(0d, 4d),
                HeightRequest = 72d,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 76d
            };
            Grid.SetColumn(placeholderFrame, 1);
            placeholderFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColorLight");
            placeholderFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ContextThumbnailImage", converter: (IValueConverter)FindStaticResource("IsNullToBooleanConverter")));

            var iconImage = new Image
            {
                HeightRequest = 76d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 80d,
                StyleId = "IconImage"
            };
            // Registering the image in the cell's name scope lets it be looked up as "IconImage"
            // from within this cell.
            nameScope.RegisterName("IconImage", iconImage);

            // The placeholder icon is drawn from the GenFont glyph for Icons.LicensePlate at size
            // 32, and its colour follows ForegroundColor.
            var placeholderIcon = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = GetIconGlyph(Icons.LicensePlate),
                Size = 32d
            };
            placeholderIcon.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");
            iconImage.Source = placeholderIcon;
            placeholderFrame.Content = iconImage;
            grid.Children.Add(placeholderFrame);

            // Title and rule name
            var textStack = new ExtendedStackLayout
            {
                Margin = new Thickness(6d, 0d),
                Spacing = 0d
            };
            Grid.SetColumn(textStack, 2);

            var messageLabel = new ExtendedLabel
            {
                Margin = new Thickness(0d, 4d, 0d, 0d),
                FontSize = 18d,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2,
                StyleId = "lblMessageReportPage",
                VerticalOptions = LayoutOptions.Start
            };
            // The "." path hands the converter the whole row item instead of one property. Word
            // wrap with MaxLines 2 keeps a long title to two lines.
            messageLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("PlateItemToTitleConverter")));
            messageLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            textStack.Children.Add(messageLabel);

            var ruleNameLabel = new ExtendedLabel
            {
                FontSize = 14d,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 1,
                StyleId = "lblCameraAndTimeReportPage",
                VerticalOptions = LayoutOptions.Start
            };
            // The rule name is held to a single line beneath the title, in the secondary
            // foreground colour.
            ruleNameLabel.SetBinding(Label.TextProperty, new Binding("RuleName"));
            ruleNameLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            textStack.Children.Add(ruleNameLabel);
            grid.Children.Add(textStack);

            // Timestamp
            var timestampLabel = new Label
            {
                Margin = new Thickness(4d, 0d),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(timestampLabel, 3);
            // The raw Timestamp value is formatted for display by the
            // ShortDatetimeToNativeConverter resource.
            timestampLabel.SetBinding(Label.TextProperty, new Binding("Timestamp", converter: (IValueConverter)FindStaticResource("ShortDatetimeToNativeConverter")));
            timestampLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            grid.Children.Add(timestampLabel);

            // Navigation arrow
            var arrowImage = new Image
            {
                Margin = new Thickness(4d, 0d),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(arrowImage, 4);

            // Same glyph mechanism as the placeholder, but smaller at size 18 and in the secondary
            // colour.
            var arrowIcon = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = GetIconGlyph(Icons.ArrowRight),
                Size = 18d
            };
            arrowIcon.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColorSecondary");
            arrowImage.Source = arrowIcon;
            grid.Children.Add(arrowImage);

            // The grid becomes the cell's view only after all its children are added.
            cell.View = grid;
            return cell;
        }
    }
}
