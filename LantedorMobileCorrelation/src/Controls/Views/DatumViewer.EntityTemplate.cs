/*
 * Builds the list row template for a datum viewer: each row pairs a header label with a field
 * editor, where the row item supplies both the header text and the editor's value. The editor's
 * container comes from a page-level context proxy found in resources.
 */
using System.ComponentModel;
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Core.Mvvm;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : ExtendedContentView
    {
        /// <summary>
        /// One-way bindable property with no default value, so Datum is null until set or bound.
        /// </summary>
        public static readonly BindableProperty DatumProperty = BindableProperty.Create(propertyName: "Datum", returnType: typeof(IDatumViewModel), declaringType: typeof(DatumViewer), defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Datum
        /// </summary>
        public IDatumViewModel Datum { get => (IDatumViewModel)GetValue(DatumProperty); set => SetValue(DatumProperty, value); }

        /// <summary>
        /// Builds the row template showing a field value's header and its editor.
        /// </summary>
        private DataTemplate CreateFieldValueTemplate()
        {
            // The factory runs for each cell created, so every row gets its own grid, label and
            // editor and repeats the proxy lookup.
            return new DataTemplate(() =>
            {
                var grid = new ExtendedGrid
                {
                    Margin = new Thickness(12d, 2d),
                    BackgroundColor = Color.Transparent
                };
                // The header column sizes to its text and the editor column takes the remaining
                // width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var header = new Label { VerticalOptions = LayoutOptions.Start };
                Grid.SetColumn(header, 0);
                header.SetBinding(Label.TextProperty, new Binding("Header"));
                // Dynamic resource, so the label colour follows later changes to
                // "ForegroundColor".
                header.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
                grid.Children.Add(header);

                var field = new FieldEntity();
                Grid.SetColumn(field, 1);
                field.SetBinding(FieldEntity.ContainerProperty, new Binding("Data.Container", source: FindPageContextProxy()));
                // Binding to "." passes the whole row item to the editor as its value.
                field.SetBinding(FieldEntity.ValueProperty, new Binding("."));
                grid.Children.Add(field);

                return new ExtendedViewCell { View = grid };
            });
        }

        private object FindPageContextProxy()
        {
            // The viewer's own resources win over the application's; if neither holds the key, the
            // lookup returns null.
            if (Resources != null && Resources.TryGetValue("PageContextProxy", out var proxy))
                return proxy;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("PageContextProxy", out proxy))
                return proxy;
            return null;
        }
    }
}
