using System;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Widgets.ViewModels
{
    /// <summary>
    /// A widget & entity view model representing an item that is not accessible due its privileges
    /// </summary>
    public sealed class InsufficientPrivilegesWidgetViewModel : WidgetViewModel
    {
        #region Properties

        private Icons _headerIcon;

        /// <summary>
        /// Icon of the header
        /// </summary>
        public Icons HeaderIcon
        {
            get => _headerIcon;
            set => SetProperty(ref _headerIcon, value);
        }

        #endregion

        #region Constructors

        public InsufficientPrivilegesWidgetViewModel(IWorkspaceSecurityCenterClient scClient, IPageDialogService pageDialogService) : base(scClient, pageDialogService, null)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set the item on the drawer header.
        /// </summary>
        /// <param name="managedItem">Item to display</param>
        /// <param name="entitiesPrivileges">Dictionary representation of the privileges</param>
        /// <param name="isCompact">Flag indicating if the back button shows arrow</param>
        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            // The header is filled only when the item resolves to an Entity. Otherwise the name
            // and icon set by earlier calls stay as they were.
            if (await ExtractEntityAsync<Entity>(managedItem) is { } entity)
            {
                Header = entity.Name;
                HeaderIcon = entity.IconPath();
                IsHeaderIconVisible = true;
            }

            // Compact mode is always turned off for this widget, whatever the caller passed.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        #endregion
    }
}
