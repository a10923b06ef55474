/*
 * Builds in code the list cell for each alarm row: a transparent ExtendedViewCell that holds a
 * grid of three rows and four columns with a multi-select checkbox, a colour strip, name, source
 * and time labels, and a state label. Most bindings read the row's own item, but the checkbox's
 * visibility also reads Data.IsMultiSelectMode through the PageContextProxy resource. Converters
 * and that proxy come from FindStaticResource, which searches parentValues before the
 * application's resources. Two helper methods build triggers that shrink long text and recolour
 * labels while the row is selected.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using Lantedor.Mobile.UI.Core.Components;

namespace Lantedor.Mobile.General.Pages.Views
{
    [XamlFilePath("Pages/AlarmReportPage.xaml")]
    public partial class AlarmReportPage : ExtendedContentPage
    {
        private sealed partial class AlarmRowTemplateLoader
        {
            /// <summary>
            /// Each call builds a new cell tree. All resource lookups happen here, while the cell
            /// is being built, so an unknown key throws KeyNotFoundException during template
            /// creation rather than when data is bound.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ExtendedViewCell();
                // The cell's own selection colour is turned off because the grid's IsSelected
                // trigger below draws the highlight instead.
                cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.Transparent);
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

                var grid = new ExtendedGrid
                {
                    Padding = new Thickness(8),
                    BackgroundColor = Color.Transparent
                };
                // The three auto-height rows hold the alarm name, the source event and the trigger
                // time with the state. Of the columns, only the third is star-sized, so the text
                // column takes whatever width the checkbox, colour strip and state label leave.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // While the item's IsSelected matches "True", the grid background uses the Accent
                // dynamic resource. Because it is dynamic, a theme change updates rows that are
                // already selected.
                var selectedTrigger = new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                selectedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = new DynamicResource("Accent")
                });
                grid.Triggers.Add(selectedTrigger);

                var multiSelectCheckBox = new GenCheckBox();
                // The row span of 3 lets the checkbox centre vertically against all three text
                // lines.
                multiSelectCheckBox.SetValue(Grid.RowSpanProperty, 3);
                multiSelectCheckBox.SetValue(Grid.ColumnProperty, 0);
                multiSelectCheckBox.SetValue(View.MarginProperty, new Thickness(5, 5, 5, 5));
                multiSelectCheckBox.SetValue(GenCheckBox.CheckmarkIconSizeProperty, 14);
                multiSelectCheckBox.SetValue(GenCheckBox.CornerRadiusProperty, 10f);
                multiSelectCheckBox.SetValue(VisualElement.HeightRequestProperty, 20d);
                multiSelectCheckBox.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                // OneWay means a change to IsChecked on the control is not written back to
                // IsMultiSelected, so the item stays the source of the checked state.
                multiSelectCheckBox.SetBinding(GenCheckBox.IsCheckedProperty, new Binding("IsMultiSelected", BindingMode.OneWay));
                multiSelectCheckBox.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                multiSelectCheckBox.SetValue(VisualElement.WidthRequestProperty, 20d);
                // The converter combines two inputs: the page-wide multi-select mode and the row's
                // own CanAcknowledge.
                var checkBoxVisibility = new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindStaticResource("MultiBooleanAndConverter")
                };
                // The explicit source points this binding at the page-level proxy instead of the
                // row item, which has no IsMultiSelectMode of its own.
                checkBoxVisibility.Bindings.Add(new Binding("Data.IsMultiSelectMode", source: FindStaticResource("PageContextProxy")));
                checkBoxVisibility.Bindings.Add(new Binding("CanAcknowledge"));
                multiSelectCheckBox.SetBinding(VisualElement.IsVisibleProperty, checkBoxVisibility);
                grid.Children.Add(multiSelectCheckBox);

                var colorMarker = new BoxView();
                colorMarker.SetValue(Grid.RowSpanProperty, 3);
                colorMarker.SetValue(Grid.ColumnProperty, 1);
                // The 5-unit-wide strip plus its 4-unit right margin leaves a 9-unit band before
                // the text column.
                colorMarker.Margin = new Thickness(0, 0, 4, 0);
                colorMarker.WidthRequest = 5;
                colorMarker.SetBinding(BoxView.ColorProperty, new Binding("Color"));
                grid.Children.Add(colorMarker);

                var alarmNameLabel = new ExtendedLabel();
                alarmNameLabel.SetValue(Grid.RowProperty, 0);
                alarmNameLabel.SetValue(Grid.ColumnProperty, 2);
                alarmNameLabel.FontSize = 16;
                alarmNameLabel.LineBreakMode = LineBreakMode.WordWrap;
                alarmNameLabel.MaxLines = 2;
                alarmNameLabel.StyleId = "lblAlarmNameAlarmPage";
                alarmNameLabel.SetBinding(Label.TextProperty, new Binding("LongAlarmName"));
                alarmNameLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                // Without the trigger the name shows at 16. If LongAlarmName is longer than 50
                // characters, the trigger sets the Micro size, and MaxLines 2 still caps the
                // height.
                alarmNameLabel.Triggers.Add(CreateLongTextTrigger("LongAlarmName"));
                grid.Children.Add(alarmNameLabel);

                var sourceEventLabel = new ExtendedLabel();
                sourceEventLabel.SetValue(Grid.RowProperty, 1);
                sourceEventLabel.SetValue(Grid.ColumnProperty, 2);
                sourceEventLabel.FontSize = 12;
                sourceEventLabel.LineBreakMode = LineBreakMode.WordWrap;
                sourceEventLabel.MaxLines = 2;
                sourceEventLabel.SetBinding(Label.TextProperty, new Binding("SourceEventString"));
                sourceEventLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
                sourceEventLabel.Triggers.Add(CreateLongTextTrigger("SourceEventString"));
                // This label starts with the secondary colour and switches to ForegroundColor
                // while the row is selected. The name label already uses ForegroundColor, so it
                // does not need the trigger.
                sourceEventLabel.Triggers.Add(CreateSelectedTextColorTrigger());
                grid.Children.Add(sourceEventLabel);

                var triggerTimeLabel = new ExtendedLabel();
                triggerTimeLabel.SetValue(Grid.RowProperty, 2);
                triggerTimeLabel.SetValue(Grid.ColumnProperty, 2);
                triggerTimeLabel.FontSize = 12;
                // TriggerTime is shown only through SmartTimeConverter. The label has no MaxLines,
                // so its height depends on what the converter returns.
                triggerTimeLabel.SetBinding(Label.TextProperty, new Binding("TriggerTime", converter: (IValueConverter)FindStaticResource("SmartTimeConverter")));
                triggerTimeLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
                triggerTimeLabel.VerticalOptions = LayoutOptions.Center;
                triggerTimeLabel.Triggers.Add(CreateSelectedTextColorTrigger());
                grid.Children.Add(triggerTimeLabel);

                var stateLabel = new Label();
                stateLabel.SetValue(Grid.RowProperty, 2);
                stateLabel.SetValue(Grid.ColumnProperty, 3);
                stateLabel.FontSize = 12;
                stateLabel.HorizontalOptions = LayoutOptions.End;
                // All three bindings read the same State path, each through its own converter, so
                // visibility, text and colour change together when State changes.
                stateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("State", converter: (IValueConverter)FindStaticResource("StateToVisibilityConverter")));
                stateLabel.SetBinding(Label.TextProperty, new Binding("State", converter: (IValueConverter)FindStaticResource("AlarmStateToLabelConverter")));
                stateLabel.SetBinding(Label.TextColorProperty, new Binding("State", converter: (IValueConverter)FindStaticResource("AlarmStateToColorConverter")));
                stateLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(stateLabel);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// This is an instance method because FindStaticResource reads parentValues. The
            /// threshold "50" is passed as a string parameter. The Micro size is worked out once,
            /// when the trigger is created, not each time it fires.
            /// </summary>
            private DataTrigger CreateLongTextTrigger(string path)
            {
                var trigger = new DataTrigger(typeof(ExtendedLabel))
                {
                    Binding = new Binding(path, converter: (IValueConverter)FindStaticResource("StringLengthGreaterThanConverter"), converterParameter: "50"),
                    Value = "True"
                };
                trigger.Setters.Add(new Setter
                {
                    Property = Label.FontSizeProperty,
                    Value = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                });
                return trigger;
            }

            /// <summary>
            /// This method is static because it looks up no resources. Each call returns a new
            /// trigger, so every label that uses it gets its own instance.
            /// </summary>
            private static DataTrigger CreateSelectedTextColorTrigger()
            {
                var trigger = new DataTrigger(typeof(ExtendedLabel))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                trigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = new DynamicResource("ForegroundColor")
                });
                return trigger;
            }

            /// <summary>
            /// The lookup checks parentValues in order and returns the first VisualElement whose
            /// Resources contains the key. Entries that are not VisualElements are skipped. If none
            /// matches, it checks Application.Current.Resources. For example, if SmartTimeConverter
            /// is defined both on a parent in parentValues and in the application, the parent's
            /// copy wins.
            /// </summary>
            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // When no scope holds the key, this throws instead of returning null, so the casts
                // at the call sites never receive null from a failed lookup.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
