/*
 * Groups the navigation contracts for the entity browser, entity selection and time filter pages:
 * page identifiers, the parameter objects passed when navigating there, and the result objects
 * sent back. Parameter classes derive from TaskCompletionNavigationParameters, typed with the
 * result class they return. The selection parameters also implement the entity browser interface,
 * so code reading IEntityBrowserPageParameters can be driven by them directly.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Data;
using EntityBrowserControl = Lantedor.Mobile.Windows.Controls.EntityBrowser;


namespace Lantedor.Mobile.Windows.Controls.Pages
{
    public static class Pages
    {
        public static class EntityBrowser
        {
            public static string Id = "{ec3b32e5-b4f7-4417-a4b0-e96c0d2a9e99}";

            /// <summary>
            /// Read-only settings a browser page reads: how selection works, which entity types are
            /// offered, multi-selectable or preselected, the initial selection and root entity, and
            /// area keys to start from and save to.
            /// </summary>
            public interface IEntityBrowserPageParameters
            {
                EntityBrowserControl.SelectionModeEnum SelectionMode { get; }

                bool ShouldStayMultiselect { get; }

                bool ShowOfflineEntities { get; }

                bool IsFlat { get; }
                
                bool CanPlaySelection{ get; }
                
                bool CanFavorite{ get; }
                
                bool CanFilter{ get; }

                EntityBrowserControl.AllowedSelectionEnum AllowedSelection { get; }

                IList<string> DefaultEntityTypes { get; }

                IList<string> MultiSelectableEntityTypes { get; }

                IList<string> SelectedEntityTypes { get; }

                IList<Guid> InitialSelection { get; }

                Guid InitialRootEntityId { get; }

                string SaveToRootAreaEntityKey { get; }

                string StartFromRootAreaEntityKey { get; }
            }
        }

        public static class EntityBrowserSelection
        {
            public static string Id = "{F9D26DC5-4195-490A-9B68-3046E4D7CFFB}";

            /// <summary>
            /// IsFlat, CanPlaySelection, CanFavorite and CanFilter are fixed getters with no
            /// setter: the selection browser is never flat, cannot play the selection or favourite,
            /// and always allows filtering.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<Results>, EntityBrowser.IEntityBrowserPageParameters
            {
                public IList<string> DefaultEntityTypes { get; set; }

                public IList<string> MultiSelectableEntityTypes { get; set; }

                public IList<string> SelectedEntityTypes { get; set; }

                public IList<Guid> InitialSelection { get; set; }

                public Guid InitialRootEntityId { get; set; } = Guid.Empty;
                
                public string SaveToRootAreaEntityKey { get; set; }
                
                public string StartFromRootAreaEntityKey { get; set; }

                public bool IsFlat => false;

                public bool CanPlaySelection => false;

                public bool CanFavorite => false;

                public bool CanFilter => true;

                /// <summary>
                /// Defaults are multi-selection, offline entities shown and multiselect kept.
                /// AllowedSelection takes its enum default, and the lists stay null unless the
                /// caller sets them.
                /// </summary>
                public EntityBrowserControl.SelectionModeEnum SelectionMode { get; set; } = EntityBrowserControl.SelectionModeEnum.MultiSelection;

                public bool ShowOfflineEntities { get; set; } = true;

                public bool ShouldStayMultiselect { get; set; } = true;

                public EntityBrowserControl.AllowedSelectionEnum AllowedSelection { get; set; }

                /// <summary>
                /// Resolved from the STR_FILTERS resource each time a Parameters instance is
                /// created.
                /// </summary>
                public string PageTitle { get; set; } = ResourcesProvider.GetString("STR_FILTERS");
            }

            /// <summary>
            /// What the selection page returns: the chosen entities together with the entity-type
            /// filter and offline-entity setting.
            /// </summary>
            public class Results
            {
                public List<Entity> Entities { get; set; }

                public List<string> FilterSelectedEntityType { get; set; }

                public bool FilterShowOfflineEntities { get; set; }
            }
        }

        public static class TimeFilterSelection
        {
            /// <summary>
            /// T must derive from Result, so whatever result type a caller picks still carries a
            /// TimeFilter.
            /// </summary>
            public class Parameters<T> : TaskCompletionNavigationParameters<T>, ITimeFilterSelectionPage where T : Result
            {
                public Parameters(Lantedor.Workspace.Data.TimeFilter initialValue) 
                {
                    TimeFilterInitialValue = initialValue;
                    // Without an explicit list, the ranges offered are the TimeRange values given
                    // by EnumExtensions.GetValues.
                    TimeFilterAvailableTimeRanges = EnumExtensions.GetValues<Lantedor.Workspace.Data.TimeRange>();
                }
                
                public Parameters(Lantedor.Workspace.Data.TimeFilter initialValue, IEnumerable<Lantedor.Workspace.Data.TimeRange> availableTimeRanges) 
                {
                    TimeFilterInitialValue = initialValue;
                    TimeFilterAvailableTimeRanges = availableTimeRanges;
                }

                public TimeFilter TimeFilterInitialValue { get; }
                public IEnumerable<TimeRange> TimeFilterAvailableTimeRanges { get; }
            }
            
            /// <summary>
            /// Lets a page read the initial filter and offered ranges without knowing the generic
            /// result type T.
            /// </summary>
            public interface ITimeFilterSelectionPage
            {
                TimeFilter TimeFilterInitialValue { get; }
                IEnumerable<TimeRange> TimeFilterAvailableTimeRanges { get; }
            }
            
            public class Result
            {
                public Result(TimeFilter filterResult)
                {
                    TimeFilter = filterResult;
                }

                public TimeFilter TimeFilter { get; }
            }
        }
    }
}
