/*
 * Part of a Xamarin.Forms entity browser control that exposes styling and layout settings as
 * bindable properties and forwards user actions to its view model, held in Data. Several property
 * change callbacks push values straight onto the inner list view or onto Data. The search,
 * refresh, favorite and sort handlers run Data's commands or edit its collections in place. A row
 * template for entity groups binds each cell to a select command found through a resource lookup
 * that tries the control's own resources first and then the application's.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views {
    /// <summary>
    /// Entity browser control
    /// </summary>
    public partial class EntityBrowserCtl : ExtendedContentView {
        void Subscribe() {
            // Android-only styling: the top border of the bottom navigation view shows only when
            // Data.Mode is Default, and the top and bottom borders are always hidden. Data must
            // already be set, since its Mode is read here.
            IOptions.UnderlyingControl.On<Android>()                
                   .SetBottomNavigationViewTopBorderVisibility( Data.Mode == EntityBrowserMode.Default )
                   .SetTopBorderVisibility( false ).SetBottomBorderVisibility( false );
        }

        /// <summary>
        /// No change callback is attached, so setting CornerRadius only stores the value on the
        /// control.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create( nameof( CornerRadius ),
            typeof(int),
            typeof(EntityBrowserCtl),
            0 );

        [DefaultValue( 0 )]
        public int CornerRadius {
            get => (int)GetValue( CornerRadiusProperty );
            set => SetValue( CornerRadiusProperty, value );
        }

        /// <summary>
        /// Defaults to true and, like CornerRadius, has no change callback of its own.
        /// </summary>
        public static readonly BindableProperty DistributeHeaderProperty = BindableProperty.Create( nameof( DistributeHeader ),
            typeof(bool),
            typeof(EntityBrowserCtl),
            true );

        [DefaultValue( true )]
        public bool DistributeHeader {
            get => (bool)GetValue( DistributeHeaderProperty );
            set => SetValue( DistributeHeaderProperty, value );
        }

        /// <summary>
        /// SearchText is assigned before either branch so that the commands run next read the new
        /// filter.
        /// </summary>
        void QuerySearch( string filter ) {
            Data.SearchText = filter;

            // In text-filter mode no search command runs: the search bar is closed and the
            // selection is cleared. In any other mode the search runs, then sorting is reset to
            // follow the new results, and the bar only loses focus.
            if ( Data.Filtering == EntityBrowserFiltering.TextFilter ) {
                _searchBar.ForceClose();
                Data.ClearSelectionCommand.Execute();
            }
            else {
                Data.SearchCommand.Execute();
                Data.ResetSortingCommand.Execute();
                _searchBar.UnFocus();
            }
        }

        /// <summary>
        /// This writes straight to _entityListView rather than going through Data.
        /// </summary>
        public static BindableProperty ItemsBackgroundColorProperty = BindableProperty.Create( "ItemsBackgroundColor", typeof( Color ), typeof( EntityBrowserCtl ), Color.Default,
            propertyChanged: ( bindable, oldValue, newValue ) => {
                // Bindable change callbacks fire only when the value actually differs, so the
                // Color.Default default is never pushed to the list view until a different color
                // is set.
                var owner = bindable as EntityBrowserCtl;
                owner._entityListView.BackgroundColor = (Color)newValue;
            } );

        [Obsolete("Use EntityItem.BackgroundColor instead ")]
        public Color ItemsBackgroundColor {
            get => (Color)GetValue( ItemsBackgroundColorProperty );
            set => SetValue( ItemsBackgroundColorProperty, value );
        }

        /// <summary>
        /// Unlike ItemsBackgroundColor, this property has no callback and only stores its value.
        /// </summary>
        public static BindableProperty ItemsSelectedBackgroundColorProperty = BindableProperty.Create("ItemsSelectedBackgroundColor",
            typeof(Color),
            typeof(EntityBrowserCtl),
            Color.Default);

        [Obsolete("Use EntityItem.SelectedColor instead ")]
        public Color ItemsSelectedBackgroundColor {
            get => (Color)GetValue( ItemsSelectedBackgroundColorProperty );
            set => SetValue( ItemsSelectedBackgroundColorProperty, value );
        }

        /// <summary>
        /// The default of 286 is also pushed to _entityListView.HeightRequest, but only when the
        /// value changes.
        /// </summary>
        public static BindableProperty ItemsHeightRequestProperty = BindableProperty.Create("ItemsHeightRequest",
            typeof(double),
            typeof(EntityBrowserCtl),
            286d,
            propertyChanged: (bindable, oldValue, newValue) => {
                var owner = bindable as EntityBrowserCtl;
                owner._entityListView.HeightRequest = (double)newValue;
            });

        [Obsolete("Use EntityItem.HeightRequest instead ")]
        public double ItemsHeightRequest {
            get => (double)GetValue( ItemsHeightRequestProperty );
            set => SetValue( ItemsHeightRequestProperty, value );
        }

        public static BindableProperty HeaderColorProperty = BindableProperty.Create("HeaderColor",
            typeof(Color),
            typeof(EntityBrowserCtl),
            Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => {
                var owner = bindable as EntityBrowserCtl;
                // When Data is not set yet, the color is dropped. This callback runs again only if
                // the value later changes, so the earlier color is not forwarded by it.
                if ( owner.Data == null ) {
                    return;
                }

                owner.Data.HeaderColor = (Color)newValue;
            });

        [Obsolete("Use Data.HeaderColor instead ")]
        public Color HeaderColor {
            get => (Color)GetValue( HeaderColorProperty );
            set => SetValue( HeaderColorProperty, value );
        }

        public static BindableProperty ItemNameColorProperty = BindableProperty.Create("ItemNameColor",
            typeof(Color),
            typeof(EntityBrowserCtl),
            Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => {
                var owner = bindable as EntityBrowserCtl;
                // Same rule as HeaderColor: a change made before Data exists is not forwarded
                // here.
                if ( owner.Data == null ) {
                    return;
                }

                owner.Data.ItemNameColor = (Color)newValue;
            } );

        [Obsolete("Use Data.ItemNameColor instead ")]
        public Color ItemNameColor {
            get => (Color)GetValue( ItemNameColorProperty );
            set => SetValue( ItemNameColorProperty, value );
        }

        public static BindableProperty ItemTimestampColorProperty = BindableProperty.Create("ItemTimestampColor",
            typeof(Color),
            typeof(EntityBrowserCtl),
            Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => {
                var owner = bindable as EntityBrowserCtl;
                // Same rule as HeaderColor: a change made before Data exists is not forwarded
                // here.
                if ( owner.Data == null ) {
                    return;
                }

                owner.Data.ItemTimestampColor = (Color)newValue;
            } );

        [Obsolete("Use Data.ItemTimestampColor instead ")]
        public Color ItemTimestampColor {
            get => (Color)GetValue( ItemTimestampColorProperty );
            set => SetValue( ItemTimestampColorProperty, value );
        }

        public static BindableProperty ItemsSubLayoutIsVisibleProperty = BindableProperty.Create("ItemsSubLayoutIsVisible",
            typeof(bool),
            typeof(EntityBrowserCtl),
            false,
            propertyChanged: (bindable, oldValue, newValue) => {
                var owner = bindable as EntityBrowserCtl;
                // The bool goes to Data.ItemSubLayoutIsVisible (singular Item), only when Data
                // exists.
                if ( owner.Data == null ) {
                    return;
                }

                owner.Data.ItemSubLayoutIsVisible = (bool)newValue;
            } );

        [Obsolete("Use Data.ItemSubLayoutIsVisible instead ")]
        public bool ItemsSubLayoutIsVisible {
            get => (bool)GetValue( ItemsSubLayoutIsVisibleProperty );
            set => SetValue( ItemsSubLayoutIsVisibleProperty, value );
        }

        /// <summary>
        /// Stored only: no callback forwards it to the list view or to Data.
        /// </summary>
        public static BindableProperty ItemButtonBackgroundColorProperty = BindableProperty.Create("ItemButtonBackgroundColor", 
            typeof(Color), 
            typeof(EntityBrowserCtl), 
            Color.Default);

        [Obsolete("Use EntityItem.ButtonBackgroundColor instead ")]
        public Color ItemButtonBackgroundColor {
            get => (Color)GetValue( ItemButtonBackgroundColorProperty );
            set => SetValue( ItemButtonBackgroundColorProperty, value );
        }

        public static BindableProperty ItemDurationColorProperty = BindableProperty.Create("ItemDurationColor",
            typeof(Color),
            typeof(EntityBrowserCtl),
            Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => {
                var owner = bindable as EntityBrowserCtl;
                // Same rule as HeaderColor: a change made before Data exists is not forwarded
                // here.
                if ( owner.Data == null ) {
                    return;
                }

                owner.Data.ItemDurationColor = (Color)newValue;
            } );

        [Obsolete("Use Data.ItemDurationColor instead ")]
        public Color ItemDurationColor {
            get => (Color)GetValue( ItemDurationColorProperty );
            set => SetValue( ItemDurationColorProperty, value );
        }

        void OnRefresh() {
            // The refresh runs a static command shared through the view model type. The
            // null-conditional call makes a refresh do nothing while that command is unset.
            EntityBrowserCtlViewModel.SetDateIntervalStaticCommand?.Execute();
        }

        void EntityIconPrv_SelectIconCommand(EntityIconData entity) {
            // Toggles membership: an entity already among the favorites is removed, any other
            // entity is appended.
            if ( Data.FavoriteItems.Contains( entity ) )
                Data.FavoriteItems.Remove( entity );
            else {
                Data.FavoriteItems.Add( entity );
            }

            // The static favorite group is given this control's FavoriteItems collection itself,
            // so later changes to Data.FavoriteItems go through that same collection.
            EntityBrowserCtlViewModel.FavoriteEntityGroup.Items = Data.FavoriteItems;
        }

        bool OnToggleSort( int index ) {
            // Callers must pass an index below Data.GroupItems.Count.
            return Data.GroupItems[index].IsSelected;
        }

        void OnSortChanged( object sender, int index ) {
            // Rejects indexes past the end: with 3 group items, index 3 gives 4 > 3 and returns,
            // while index 2 gives 3 > 3, which is false, so it proceeds.
            if ( index + 1 > Data.GroupItems.Count ) {
                return;
            }

            // Flips the selection flag in place, so a second call with the same index restores the
            // earlier state.
            Data.GroupItems[index].IsSelected = !Data.GroupItems[index].IsSelected;
        }

        /// <summary>
        /// Template of an entity group row: a cell that runs the page's select command with its group.
        /// </summary>
        DataTemplate CreateEntityGroupItemTemplate() {
            // The factory lambda runs once for each cell the list creates, so each row gets its
            // own cell and label.
            return new DataTemplate( () => {
                var cell = new ExtendedViewCell();
                // A dynamic resource, so the row background follows later changes to
                // GroupListViewColor.
                cell.SetDynamicResource( ExtendedViewCell.BackgroundColorProperty, "GroupListViewColor" );
                // The resource lookup runs each time a cell is built, and the command path is
                // resolved against the PageContextProxy object rather than the cell's own binding
                // context.
                cell.SetBinding( ExtendedViewCell.CommandProperty, new Binding( "Data.SelectItemCommand", source: FindStaticResource( "PageContextProxy" ) ) );
                // The "." path passes the cell's binding context, the group item itself, as the
                // command parameter.
                cell.SetBinding( ExtendedViewCell.CommandParameterProperty, new Binding( "." ) );
                cell.SetValue( ExtendedViewCell.ShowSeparatorProperty, false );

                var label = new Label {
                    Margin = new Thickness( 10 ),
                    FontSize = Device.GetNamedSize( NamedSize.Small, typeof( Label ) ),
                    HeightRequest = 60d,
                    StyleId = "lblEntityGroupAreaViewList",
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The label text comes from the group's Name. The fixed 60 height and 10 margin
                // set the row size.
                label.SetBinding( Label.TextProperty, nameof( EntityItemGroup.Name ) );
                label.SetDynamicResource( Label.TextColorProperty, "ForegroundColorSecondary" );

                cell.View = label;
                return cell;
            } );
        }

        object FindStaticResource( string key ) {
            // Resources from the control are searched first, so a local key shadows an
            // application-wide one with the same name.
            if ( Resources != null && Resources.TryGetValue( key, out var value ) ) {
                return value;
            }

            // Elements between this control and the application are not consulted.
            // Application.Current may be null, and the null-conditional access covers that case.
            var appResources = Application.Current?.Resources;
            if ( appResources != null && appResources.TryGetValue( key, out var appValue ) ) {
                return appValue;
            }

            // Null means the key was found at neither level, and callers receive it as is.
            return null;
        }
    }
}
