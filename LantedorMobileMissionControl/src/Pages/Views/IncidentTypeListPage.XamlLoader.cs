/*
 * Loads the page's markup at runtime and supplies static accessors that read and write properties
 * of an IncidentTypeListPageViewModel. Each getter returns a pair of the property value and a flag
 * that is true only when the view model is non-null, so a caller can tell a real null or false
 * from a missing source. The setters do nothing on a null view model. Each Part method returns the
 * object that owns a property: the view model itself, or, for the item count, the item list.
 * BindingScope carries the page and an array of parent values.
 */
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentTypeListPage : ExtendedContentPage
    {
        /// <summary>
        /// Holds the element named ctl from the loaded markup, and stays null until
        /// __InitComponentRuntime has run.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Lantedor.Mobile.UI.Core.Components.ExtendedContentPage ctl;

        /// <summary>
        /// Must run before ctl is read: LoadFromXaml builds the page's visual tree from the markup
        /// tied to IncidentTypeListPage, and only after that can the named element be looked up by
        /// name.
        /// </summary>
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Lantedor.Mobile.MissionControl.Pages.Views.IncidentTypeListPage));
            this.ctl = this.FindByName<global::Lantedor.Mobile.UI.Core.Components.ExtendedContentPage>("ctl");
        }

        /// <summary>
        /// Returns (CancelCommand, true) for a non-null view model and (null, false) otherwise, so
        /// the flag separates a missing view model from a command that is itself null.
        /// </summary>
        private static (global::Lantedor.Mobile.Core.Commands.ActionCommand, bool) GetCancelCommand(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.CancelCommand, true);
            }

            return (null, false);
        }

        /// <summary>
        /// Returns the view model as the object that owns CancelCommand; each Part method below
        /// that takes the view model follows the same pattern.
        /// </summary>
        private static object GetCancelCommandPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        private static (global::Lantedor.Mobile.Core.Commands.ActionCommand, bool) GetSearchCommand(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.SearchCommand, true);
            }

            return (null, false);
        }

        private static object GetSearchCommandPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        /// <summary>
        /// A result of (null, true) means the view model exists but SearchText is null, while
        /// (null, false) means there is no view model at all.
        /// </summary>
        private static (string, bool) GetSearchText(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.SearchText, true);
            }

            return (null, false);
        }

        /// <summary>
        /// Writes SearchText back to the view model; with a null view model the value e is dropped
        /// without error.
        /// </summary>
        private static void SetSearchText(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c, string e)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                cmp.SearchText = e;
                return;
            }
        }

        private static object GetSearchTextPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        /// <summary>
        /// A null view model yields (false, false), so the first item alone can't tell "not
        /// searching" from "no source"; check the second item too.
        /// </summary>
        private static (bool, bool) GetIsSearching(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.IsSearching, true);
            }

            return (false, false);
        }

        private static object GetIsSearchingPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        private static (bool, bool) GetIsBusy(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.IsBusy, true);
            }

            return (false, false);
        }

        private static object GetIsBusyPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        /// <summary>
        /// Reads the property spelled VisibileItems; the first item can be null even when the flag
        /// is true, if the list itself is unset.
        /// </summary>
        private static (global::System.Collections.Generic.IList<global::Lantedor.Mobile.MissionControl.Data.IncidentTypeItem>, bool) GetVisibleItems(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.VisibileItems, true);
            }

            return ((global::System.Collections.Generic.IList<global::Lantedor.Mobile.MissionControl.Data.IncidentTypeItem>)null, false);
        }

        /// <summary>
        /// Replaces the whole list reference on the view model rather than editing its items; a
        /// null view model means no effect.
        /// </summary>
        private static void SetVisibleItems(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c, global::System.Collections.Generic.IList<global::Lantedor.Mobile.MissionControl.Data.IncidentTypeItem> e)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                cmp.VisibileItems = e;
                return;
            }
        }

        private static object GetVisibleItemsPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        private static (global::Lantedor.Mobile.Core.Commands.ActionCommand, bool) GetRefreshCommand(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.RefreshCommand, true);
            }

            return (null, false);
        }

        private static object GetRefreshCommandPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        /// <summary>
        /// Reads IsBusy, not a separate refreshing property, so for the same view model this always
        /// returns the same pair as GetIsBusy.
        /// </summary>
        private static (bool, bool) GetIsRefreshing(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                return (cmp.IsBusy, true);
            }

            return (false, false);
        }

        private static object GetIsRefreshingPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        /// <summary>
        /// Follows two steps, view model then list, and returns the list's Count only when both are
        /// non-null; otherwise it returns (-1, false). For example, a list of 3 items gives (3,
        /// true) and a null list gives (-1, false), and -1 is never a real count.
        /// </summary>
        private static (int, bool) GetVisibleItemsCount(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel cmp = null;
            if ((object)c != (object)null)
            {
                cmp = c;
                if ((object)cmp.VisibileItems != (object)null)
                {
                    return (cmp.VisibileItems.Count, true);
                }
            }

            return (-1, false);
        }

        private static object GetVisibleItemsCountPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c;
        }

        /// <summary>
        /// Returns the list itself, the second link in the path that GetVisibleItemsCount reads
        /// through to reach Count.
        /// </summary>
        private static object GetVisibleItemsCountItemsPart(global::Lantedor.Mobile.MissionControl.Pages.ViewModels.IncidentTypeListPageViewModel c)
        {
            return (object)c.VisibileItems;
        }

        private sealed partial class BindingScope
        {
            internal object[] parentValues;
            internal IncidentTypeListPage root;

            /// <summary>
            /// Leaves parentValues and root at null, so both must be assigned after construction
            /// before they are read.
            /// </summary>
            public BindingScope()
            {
            }
        }
    }
}
