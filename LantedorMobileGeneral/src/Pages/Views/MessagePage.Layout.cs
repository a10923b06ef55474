/*
 * Builds the message page's whole layout in code, binding each control by path to the view model
 * that the autowire flag attaches. Converters are created once, both stored in the page resources
 * and passed directly to bindings. The top grid row shows the message, camera tile and creation
 * time; the bottom row holds the reply controls, visible only when both the source-entity check
 * and CanSendMessages are true. Both toolbar items invoke DoneCommand, and the delete item passes
 * true as its parameter.
 */
using System;
using DryIoc;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.General.Converters;
using Lantedor.Mobile.General.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Resources;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Pages.Views
{
    /// <summary>
    /// The page displays a received message and lets the user reply to it.
    /// </summary>
    [XamlFilePath("Pages/MessagePage.xaml")]
    public partial class MessagePage : ExtendedContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessagePage"/> class.
        /// </summary>
        public MessagePage()
        {
            // Assigns Resources, ToolbarItems and Content.
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page layout.
        /// </summary>
        private void InitializeComponent()
        {
            var isEntitySupportsMessageToVisiblityConverter = new IsEntitySupportMessageToVisibilityConverter();
            var isStringNotEmptyToBooleanConverter = new IsStringNotEmptyToBooleanConverter();
            var dateTimeToLocalTimeConverter = new DateTimeToLocalTimeConverter();
            var entityToColorConverter = new EntityToColorConverter();
            var entityToIconConverter = new EntityToIconConverter();
            var isNullToBooleanConverter = new IsNullToBooleanConverter { IsInverted = true };
            var multiBooleanAndConverter = new MultiBooleanAndConverter();

            var resources = new ResourceDictionary();
            resources.Add("True", true);
            resources.Add("IsEntitySupportsMessageToVisiblityConverter", isEntitySupportsMessageToVisiblityConverter);
            resources.Add("IsStringNotEmptyToBooleanConverter", isStringNotEmptyToBooleanConverter);
            resources.Add("DateTimeToLocalTimeConverter", dateTimeToLocalTimeConverter);
            resources.Add("EntityToColorConverter", entityToColorConverter);
            resources.Add("EntityToIconConverter", entityToIconConverter);
            resources.Add("IsNullToBooleanConverter", isNullToBooleanConverter);
            resources.Add("MultiBooleanAndConverter", multiBooleanAndConverter);
            Resources = resources;

            this.SetBinding(TitleProperty, "Title");
            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);

            // Toolbar
            var deleteItem = new ExtendedToolbarItem
            {
                CommandParameter = true,
                Order = ToolbarItemOrder.Primary,
                Priority = 1
            };
            deleteItem.SetBinding(MenuItem.CommandProperty, "DoneCommand");
            deleteItem.SetBinding(ExtendedToolbarItem.TextProperty, GetTextResource("STR_DELETE"));
            ToolbarItems.Add(deleteItem);

            var doneItem = new ExtendedToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 2
            };
            doneItem.SetBinding(MenuItem.CommandProperty, "DoneCommand");
            doneItem.SetBinding(ExtendedToolbarItem.IsVisibleProperty, "DirectNavigation");
            doneItem.SetBinding(ExtendedToolbarItem.TextProperty, GetTextResource("STR_DONE"));
            ToolbarItems.Add(doneItem);

            // Main grid
            var mainGrid = new ExtendedGrid
            {
                Margin = new Thickness(20, 20, 20, 10)
            };
            mainGrid.SetValue(SafeAreaPaddingEffect.ApplyBottomPaddingProperty, true);
            mainGrid.SetValue(SafeAreaPaddingEffect.ApplyTopPaddingProperty, false);
            mainGrid.Effects.Add(new SafeAreaPaddingEffect());
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Message
            var messageLayout = new ExtendedStackLayout();
            Grid.SetRow(messageLayout, 0);

            var summaryLabel = new ExtendedLabel
            {
                Margin = new Thickness(0, 0, 20, 0),
                FontSize = 20
            };
            summaryLabel.SetBinding(Label.TextProperty, "Envelope.SummaryMessage");
            summaryLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            messageLayout.Children.Add(summaryLabel);

            var cameraGrid = new ExtendedGrid();
            cameraGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("FirstCam", converter: isNullToBooleanConverter));

            var cameraTile = new Tile
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cameraTile.SetBinding(Tile.IconProperty, new Binding("FirstCam", BindingMode.OneWay, entityToIconConverter));
            cameraTile.SetBinding(Tile.MainTextProperty, "FirstCam.Name");
            cameraTile.SetBinding(Tile.MainTextColorProperty, new Binding("FirstCam", converter: entityToColorConverter));
            cameraTile.SetBinding(Tile.SecondaryTextProperty, "FirstCamTimeStamp");
            cameraTile.SetBinding(Tile.ThumbnailProperty, "ThumbnailImageSource");
            cameraGrid.Children.Add(cameraTile);

            var displayCameraImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = CreateIconSource(Icons.Play, 36)
            };
            displayCameraImage.SetBinding(TapGesture.CommandProperty, "DisplayCameraCommand");
            cameraGrid.Children.Add(displayCameraImage);
            messageLayout.Children.Add(cameraGrid);

            var createdTimeLabel = new ExtendedLabel
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            createdTimeLabel.SetBinding(Label.TextProperty, new Binding("Envelope.CreatedTime", converter: dateTimeToLocalTimeConverter, converterParameter: "MMMM d, yyyy h:mm:ss tt"));
            createdTimeLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            messageLayout.Children.Add(createdTimeLabel);
            mainGrid.Children.Add(messageLayout);

            // Reply
            var replyGrid = new ExtendedGrid
            {
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(replyGrid, 1);
            var replyVisibility = new MultiBinding { Converter = multiBooleanAndConverter };
            replyVisibility.Bindings.Add(new Binding("Envelope.SourceEntity", converter: isEntitySupportsMessageToVisiblityConverter));
            replyVisibility.Bindings.Add(new Binding("CanSendMessages"));
            replyGrid.SetBinding(VisualElement.IsVisibleProperty, replyVisibility);
            replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var replyImage = new Image
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = CreateIconSource(Icons.Message, 24)
            };
            replyGrid.Children.Add(replyImage);

            var snapshotImage = new Image
            {
                Margin = new Thickness(0, 0, 12, 0),
                HorizontalOptions = LayoutOptions.Start,
                StyleId = "imgSettingsSideMenuPage",
                Source = CreateIconSource(Icons.Snapshot, 30)
            };
            Grid.SetColumn(snapshotImage, 1);
            snapshotImage.SetBinding(VisualElement.IsVisibleProperty, "IsSnapshotSupported");
            var snapshotTap = new TapGestureRecognizer();
            snapshotTap.SetBinding(TapGestureRecognizer.CommandProperty, "TakeSnapshotCommand");
            snapshotImage.GestureRecognizers.Add(snapshotTap);
            replyGrid.Children.Add(snapshotImage);

            var replyEntry = new LineEntry
            {
                Margin = new Thickness(0, 0, 8, 0),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill,
                Keyboard = Keyboard.Text,
                ReturnType = ReturnType.Send,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(replyEntry, 2);
            replyEntry.SetValue(GenEntry.KeyboardAdjustResizeProperty, true);
            replyEntry.SetBinding(Entry.PlaceholderProperty, GetTextResource("STR_REPLY_SOMETHING"));
            replyEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "ForegroundDisabledColor");
            replyEntry.SetBinding(Entry.TextProperty, "ReplyText");
            replyEntry.SetDynamicResource(Entry.TextColorProperty, "ForegroundColor");
            var completeBehavior = new CompleteCommandBehavior();
            completeBehavior.SetBinding(CompleteCommandBehavior.CommandProperty, "QuickReplyCommand");
            replyEntry.Behaviors.Add(completeBehavior);
            replyGrid.Children.Add(replyEntry);

            var sendLabel = new ExtendedLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 17,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(sendLabel, 3);
            sendLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding("ReplyText", converter: isStringNotEmptyToBooleanConverter));
            sendLabel.SetBinding(Label.TextProperty, GetTextResource("STR_SEND"));
            sendLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            var sendTap = new TapGestureRecognizer();
            sendTap.SetBinding(TapGestureRecognizer.CommandProperty, "QuickReplyCommand");
            sendLabel.GestureRecognizers.Add(sendTap);
            replyGrid.Children.Add(sendLabel);
            mainGrid.Children.Add(replyGrid);

            Content = new ScrollView { Content = mainGrid };
        }

        /// <summary>
        /// Creates a binding to a localized text.
        /// </summary>
        private static BindingBase GetTextResource(string key)
        {
            // The cast to the generic interface types the result as BindingBase, so callers can
            // pass it straight to SetBinding.
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }

        /// <summary>
        /// Creates an icon image drawn with the icon font.
        /// </summary>
        private static FontImageSource CreateIconSource(Icons icon, double size)
        {
            // The glyph comes from the icon extension and is drawn with the GenFont family at the
            // given size.
            var source = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = (string)((IMarkupExtension)new IconExtension { Source = icon }).ProvideValue(null),
                Size = size
            };
            // A dynamic resource, so the icon colour follows later changes to ForegroundColor.
            source.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");
            return source;
        }
    }
}
