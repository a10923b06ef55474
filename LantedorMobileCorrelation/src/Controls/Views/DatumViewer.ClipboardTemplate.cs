/*
 * Builds in code the list cell that shows one field. The cell is a two-column grid: a label bound
 * to "Header", and a hyperlink button bound to "Value" whose press runs a copy command. That
 * command is bound through a proxy resource found by key. FindResource first searches the
 * resources of each element in parentValues, in order, then the application's resources, and
 * throws if neither holds the key. So parentValues is read when LoadDataTemplate runs.
 */
using System.Collections.Generic;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Controls.Views
{
    public partial class DatumViewer : ExtendedContentView
    {
        private sealed partial class FieldValueCellTemplate
        {
            internal object LoadDataTemplate()
            {
                var viewCell = new ExtendedViewCell();
                var grid = new ExtendedGrid
                {
                    Margin = new Thickness( 12, 2 ),
                    BackgroundColor = Color.Transparent
                };
                grid.ColumnDefinitions.Add( new ColumnDefinition { Width = GridLength.Auto } );
                // The Auto column fits the header text, and the star column takes the remaining
                // width so the button can push to the right end.
                grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );

                var headerLabel = new Label();
                Grid.SetColumn( headerLabel, 0 );
                headerLabel.SetBinding( Label.TextProperty, new Binding( "Header" ) );
                headerLabel.VerticalOptions = LayoutOptions.Start;
                headerLabel.SetDynamicResource( Label.TextColorProperty, "ForegroundColor" );
                grid.Children.Add( headerLabel );

                var valueButton = new HyperlinkButton();
                Grid.SetColumn( valueButton, 1 );
                valueButton.SetBinding( HyperlinkButton.TextProperty, new Binding( "Value" ) );
                valueButton.HorizontalOptions = LayoutOptions.EndAndExpand;
                // The command binds to the proxy object rather than to the cell's item, so it
                // comes from the page's data. The resource is looked up once, when the template is
                // built.
                valueButton.SetBinding( HyperlinkButton.CommandProperty, new Binding( "Data.CopyClipboardCommand", source: FindResource( "PageContextProxy" ) ) );
                // Passes the whole bound item as the parameter, so the command receives the field,
                // not just its Value text.
                valueButton.SetBinding( HyperlinkButton.CommandParameterProperty, new Binding( "." ) );
                grid.Children.Add( valueButton );

                viewCell.View = grid;
                return viewCell;
            }

            private object FindResource( string key )
            {
                if ( parentValues != null )
                {
                    foreach ( var parent in parentValues )
                    {
                        // The first match wins, so earlier entries override later ones and the
                        // application's resources. Entries that aren't VisualElements are skipped.
                        if ( parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue( key, out var resource ) )
                        {
                            return resource;
                        }
                    }
                }

                if ( Application.Current?.Resources != null && Application.Current.Resources.TryGetValue( key, out var applicationResource ) )
                {
                    return applicationResource;
                }

                // Reaching here means LoadDataTemplate fails instead of building a cell without a
                // command.
                throw new KeyNotFoundException( $"StaticResource not found for key {key}" );
            }
        }

        private sealed partial class FieldValueCellTemplate
        {
            /// <summary>
            /// Its order sets lookup precedence. When null, only the application's resources are
            /// searched.
            /// </summary>
            internal object[] parentValues;
            internal DatumViewer root;
        }
    }
}
