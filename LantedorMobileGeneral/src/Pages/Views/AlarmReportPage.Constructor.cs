/*
 * Sets the alarm list's item template after the page's XAML loads, and defines a code-built
 * template showing one alarm per row. The template puts a selection strip, a color strip and four
 * stacked text labels side by side, each bound to a property of the row's item.
 */
using Lantedor.Mobile.General.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmReportPage : ExtendedContentPage
    {
        /// <summary>
        /// Creates a new instance of <see cref="AlarmReportPage" />
        /// </summary>
        public AlarmReportPage()
        {
            // Must run first, because it loads the page's resources and creates AlarmList, which
            // the next line needs.
            InitializeComponent();
            // The indexer throws if the key is missing, and the cast throws if the resource is not
            // a DataTemplate.
            AlarmList.ItemTemplate = (DataTemplate)Resources["AlarmTemplate"];
        }

        private static DataTemplate CreateAlarmTemplate()
        {
            // The factory runs once for each cell the list creates, so rows never share views.
            return new DataTemplate(() =>
            {
                var selectionMark = new BoxView { WidthRequest = 4 };
                // Bindings are matched by name against each row's item, so a misspelled name shows
                // nothing and raises no error.
                selectionMark.SetBinding(IsVisibleProperty, "IsMultiSelected");

                var colorMark = new BoxView { WidthRequest = 8 };
                colorMark.SetBinding(BoxView.ColorProperty, "Color");

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "LongAlarmName");

                var sourceLabel = new Label();
                sourceLabel.SetBinding(Label.TextProperty, "SourceEventString");

                var timeLabel = new Label();
                timeLabel.SetBinding(Label.TextProperty, "TriggerTime");

                var stateLabel = new Label();
                stateLabel.SetBinding(Label.TextProperty, "State");

                var details = new StackLayout
                {
                    Children = { nameLabel, sourceLabel, timeLabel, stateLabel }
                };

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { selectionMark, colorMark, details }
                };

                return new ViewCell { View = row };
            });
        }
    }
}
