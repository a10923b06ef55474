/*
 * Holds the navigation keys and parameter types for the map pages: page identifiers stored as GUID
 * strings, plus parameter classes handed to a page when it is navigated to. The MapBrowser
 * parameters fix the entity browser to a single, non-favorite-filtered browse of areas and return
 * the picked map through the task completion they inherit.
 */
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Windows.Controls.EntityBrowser;
using static Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowser;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Maps.Pages
{
    public static class Pages
    {
        public static class MapSearch
        {
            public static string Id = "{393CE7E3-40B2-4FC2-A832-44357675A576}";
            public class Parameters : NavigationParameters
            {
                /// <summary>
                /// Entity types allowed for selection and search
                /// </summary>
                public List<string> AllowedEntityTypes { get; set; }
                /// <summary>
                /// Defaults to false unless the caller sets it when building the search parameters.
                /// </summary>
                public bool IsGeolocalised { get; set; } = false;
            }
        }

        public static class StreetView
        {
            public static string Id = "{D7604C26-4D23-4632-B929-78ED00DADF18}";

            public class Parameters : NavigationParameters
            {
                public GeoCoordinate Location { get; set; }
            }
        }

        public static class MapBrowser
        {
            public static string Id = "{78250610-A3EA-43BB-9CCA-148BE7538256}";

            /// <summary>
            /// The inherited task completion carries a Guid back to the caller that opened the
            /// browser.
            /// </summary>
            public class Parameters : Lantedor.Mobile.Core.Navigation.TaskCompletionNavigationParameters<Guid>, IEntityBrowserPageParameters
            {
                public Guid InitialRootEntityId { get; set; } = Guid.Empty;

                public SelectionModeEnum SelectionMode => SelectionModeEnum.Browse;

                public bool ShouldStayMultiselect => false;

                public bool ShowOfflineEntities => false;

                public bool IsFlat => false;

                /// <summary>
                /// A new list is built on every read, so a consumer that changes it does not affect
                /// later reads.
                /// </summary>
                public IList<string> DefaultEntityTypes => new List<string>() { "Areas" };

                public IList<string> MultiSelectableEntityTypes => new List<string>();

                public IList<string> SelectedEntityTypes => new List<string>() { "Areas" };

                /// <summary>
                /// No initial selection is supplied; the property returns null, not an empty list.
                /// </summary>
                public IList<Guid> InitialSelection => null;

                /// <summary>
                /// Both root-area keys are empty strings, so no saved or starting root area key is
                /// named.
                /// </summary>
                public string SaveToRootAreaEntityKey => string.Empty;

                public string StartFromRootAreaEntityKey => string.Empty;

                public bool CanPlaySelection => false;

                public bool CanFavorite => true;

                public bool CanFilter => false;

                public AllowedSelectionEnum AllowedSelection => AllowedSelectionEnum.Entities;
            }
        }

        public static class MapFilter
        {
            public static string Id = "{C44D72AD-327C-4C93-B871-30826602C21C}";
        }
    }
}
