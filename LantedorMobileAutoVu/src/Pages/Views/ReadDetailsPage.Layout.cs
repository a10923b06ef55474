/*
 * Builds the read details page in code, bound to the view model by property names. It holds a
 * toolbar command for the hot list, then context and plate images that are hidden while null and
 * open full size on tap, then general read fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Prism.Events;
using Prism.Ioc;
using Lantedor.Resources;
using Lantedor.Mobile.Windows.Controls;

using MobileLib = Lantedor.Mobile;
using System.Diagnostics.CodeAnalysis;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class ReadDetailsPage : ExtendedContentPage
    {
        private TableSection _sectionGeneral;

        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "Title");

            var addToHotListItem = new ToolbarItem { Text = "Add to hot list" };
            addToHotListItem.SetBinding(MenuItem.CommandProperty, "AddToHotListCommand");
            ToolbarItems.Add(addToHotListItem);

            var contextImageTap = new TapGestureRecognizer();
            contextImageTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowFullImageCommand");
            contextImageTap.CommandParameter = "context";

            var contextImage = new Image { Aspect = Aspect.AspectFit };
            contextImage.SetBinding(Image.SourceProperty, "ContextImage");
            contextImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("ContextImage"),
                Value = null,
                Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
            });
            contextImage.GestureRecognizers.Add(contextImageTap);

            var plateImageTap = new TapGestureRecognizer();
            plateImageTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowFullImageCommand");

            var plateImage = new Image { Aspect = Aspect.AspectFit };
            plateImage.SetBinding(Image.SourceProperty, "PlateImage");
            plateImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("PlateImage"),
                Value = null,
                Setters = { new Setter { Property = IsVisibleProperty, Value = false } }
            });
            plateImage.GestureRecognizers.Add(plateImageTap);

            var imageSection = new TableSection
            {
                new ViewCell
                {
                    View = new StackLayout
                    {
                        Children = { contextImage, plateImage }
                    }
                }
            };

            var unitCell = new TextCell { Text = "Unit" };
            unitCell.SetBinding(TextCell.DetailProperty, "UnitName");

            var patrollerCell = new TextCell { Text = "Patroller" };
            patrollerCell.SetBinding(TextCell.DetailProperty, "PatrollerName");

            var plateCell = new TextCell { Text = "Plate" };
            plateCell.SetBinding(TextCell.DetailProperty, "PlateRead.PlateText");

            var addressCell = new TextCell { Text = "Address" };
            addressCell.SetBinding(TextCell.DetailProperty, "PlateRead.Address");
            addressCell.SetBinding(TextCell.CommandProperty, "GoToCommand");

            var timestampCell = new TextCell { Text = "Timestamp" };
            timestampCell.SetBinding(TextCell.DetailProperty, "PlateRead.Timestamp", stringFormat: "{0:G}");

            _sectionGeneral = new TableSection
            {
                unitCell,
                patrollerCell,
                plateCell,
                addressCell,
                timestampCell
            };

            Content = new TableView
            {
                Intent = TableIntent.Data,
                HasUnevenRows = true,
                Root = new TableRoot
                {
                    imageSection,
                    _sectionGeneral
                }
            };
        }
    }
}
