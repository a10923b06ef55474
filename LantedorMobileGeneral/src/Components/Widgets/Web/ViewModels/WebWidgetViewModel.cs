/*
 * View model for a web tile-plugin widget. SetManagedItem reads the TilePluginEntity behind the
 * managed item to fill Url and Header, then hands on to the base. ExecuteAction starts a
 * fullscreen launch in the background and returns at once; LaunchFullscreenWeb reads the entity
 * again and opens the web page only when its display mode is "url" and its URL is not empty.
 * Failures in that background work are traced rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Commmon;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Xamarin.Forms;
using WebPage = Lantedor.Mobile.Interfaces.Pages.Web;

namespace Lantedor.Mobile.General.Components.Widgets.Web.ViewModels
{
    public sealed class WebWidgetViewModel : WidgetViewModel
    {
        private readonly INavigationService _navigationService;

        private string _url;

        public override bool CanExecuteAction => true;

        /// <summary>
        /// Assigned through the base SetProperty helper rather than by writing the field directly.
        /// </summary>
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                SetProperty(ref _url, value);
            }
        }

        public WebWidgetViewModel(IWorkspaceSecurityCenterClient scClient, INavigationService navigationService, IPageDialogService pageDialogService, IExternalModuleActionService externalModuleActionService)
            : base(scClient, pageDialogService, externalModuleActionService)
        {
            _navigationService = navigationService;
            IsScrollableInCompactMode = true;
        }

        /// <summary>
        /// Allows every slide, whatever state is requested.
        /// </summary>
        public override bool PreSlide(DrawerState neededState)
        {
            return true;
        }

        /// <summary>
        /// Returns true as soon as the launch starts; it does not wait for navigation.
        /// </summary>
        public override bool ExecuteAction()
        {
            // Exceptions escaping the launch are traced through OnException instead of reaching
            // the caller.
            LaunchFullscreenWeb().OnException(e =>
            {
                ApplicationExtensions.Trace(Application.Current, "An exception has occurred while launching fullscreen web tile plugin", e);
            }).FireAndForget();

            return true;
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            // A null result leaves Url and Header as they were.
            var tilePlugin = await ExtractEntityAsync<TilePluginEntity>(managedItem);
            if (tilePlugin != null)
            {
                // A blank URL keeps the previous Url value.
                if (!string.IsNullOrWhiteSpace(tilePlugin.Url))
                {
                    // The compact view uses the converted URL, while the fullscreen launch passes
                    // the raw tile URL.
                    Url = WebPageUtils.MakeCompatible (tilePlugin.Url);
                }
                Header = tilePlugin.Name;
            }
            // The base always receives false for compact mode, whatever the caller passed.
            await base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        private async Task LaunchFullscreenWeb()
        {
            TilePluginEntity tilePlugin = null;
            // A failed read is logged and leaves tilePlugin null, so no navigation follows.
            try
            {
                tilePlugin = await ExtractEntityAsync<TilePluginEntity>(ManagedItem);
                ApplicationExtensions.Trace(Application.Current, "Debug", $"Launched fullscreen for tile plugin {tilePlugin?.Name} ({tilePlugin?.Id})");
            }
            catch (Exception ex)
            {
                // The managed item's own name and id, when it is an entity, give the log some
                // context.
                var entity = ManagedItem as Entity;
                ApplicationExtensions.Trace(Application.Current, "Debug", $"Error while retrieving tile plugin {entity?.Name} ({entity?.Id})", ex, this);
            }
            // The comparison ignores case, so "URL" passes; a null display mode does not.
            if (tilePlugin != null && tilePlugin.UrlDisplayMode?.ToLowerInvariant() == "url")
            {
                string url = tilePlugin.Url;
                if (!string.IsNullOrEmpty(url))
                {
                    var pageParameters = new WebPage.Parameters
                    {
                        Title = tilePlugin.Name,
                        Url = url
                    };

                    await _navigationService.NavigateAsync(WebPage.Id, pageParameters, null, true);
                }
            }
        }
    }
}
