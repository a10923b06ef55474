/*
 * Builds a camera events report page whose list shows each event as a card and whose state follows
 * the view model. The constructor compiles the XAML, takes the view model from the binding context
 * and subscribes to its property changes. It then defines the list's cell template. When the view
 * model raises a change for Events, the handler stops the refresh and busy indicators on the main
 * thread and shows the no-result view only when the list is empty.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Pages.Views
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraEventsReportPage : ExtendedContentPage
    {
        readonly CameraEventsReportPageViewModel viewModel;
        readonly object @lock = new object();
        bool hasLoaded;

        public CameraEventsReportPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            // The cast throws if the binding context present after InitializeComponent is not this
            // view model type.
            viewModel = (CameraEventsReportPageViewModel)BindingContext;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;

            // Converters are looked up in the page resources each time the template creates a
            // cell, so those keys must exist there.
            resultList.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new ExtendedViewCell();
                // The cell's own binding context is the event item, so the command is read from
                // the list's binding context instead.
                cell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("BindingContext.GoToVideoCommand", source: resultList));
                // The path "." passes the whole event item as the command parameter.
                cell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));
                cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Xamarin.Forms.Color.Transparent);
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

                var card = new Windows.Controls.Controls.Card();
                card.SetValue(Xamarin.Forms.View.MarginProperty, new Xamarin.Forms.Thickness(0, 8));
                card.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(10, 0, 6, 0));
                card.SetBinding(Windows.Controls.Controls.Card.IconProperty,
                    new Binding("EventType", converter: (Xamarin.Forms.IValueConverter)Resources["EventTypeToIconConverter"]));
                card.SetBinding(Windows.Controls.Controls.Card.MainTextProperty, new Binding("Message", converter: (Xamarin.Forms.IValueConverter)Resources["BookmarkMessageToDetailsConverter"]));
                card.SetBinding(Windows.Controls.Controls.Card.SecondaryTextProperty, new Binding(".", converter: (Xamarin.Forms.IValueConverter)Resources["BookmarkSecondaryTextConverter"]));
                card.SetBinding(Windows.Controls.Controls.Card.ThumbnailProperty, new Binding("Thumbnail"));
                cell.View = card;
                return cell;
            });
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CameraEventsReportPageViewModel.Events))
            {
                // Controls are changed only on the main thread, whichever thread raised the
                // change.
                Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    resultList.IsRefreshing = false;
                    indicator.IsRunning = false;

                    // Events must be non-null here; an empty collection shows the no-result view.
                    if (viewModel.Events.Count > 0)
                        noResultView.IsVisible = false;
                    else
                        noResultView.IsVisible = true;
                });
            }
        }


    }
}
