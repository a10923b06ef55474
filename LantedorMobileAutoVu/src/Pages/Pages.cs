using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Windows.Controls.EntityBrowser;
using Lantedor.Workspace.Data;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.AutoVu.Pages
{
    /// <summary>
    /// This class contains the type definition of every AutoVu module presentable <see cref="Pages"/>.
    /// </summary>
    public static class Pages
    {
        /// <summary>
        /// LPR views page
        /// </summary>
        public static class ReadDetails
        {
            /// <summary>
            /// Page ids are mutable static fields, so reassigning one at runtime changes the key
            /// used by later registrations and navigations.
            /// </summary>
            public static string Id = "{FB9314B2-1EA9-46CF-B5FC-0A685A7102D3}";

            /// <summary>
            /// <See cref="NavigationParameters"/> <see cref="Pages.ReadDetails"/>
            /// </summary>
            public class Parameters : NavigationParameters
            {
                /// <summary>
                /// PlateRead
                /// </summary>
                public Common.PlateRead Read { get; set; }
            }
        }

        /// <summary>
        /// Hit view page
        /// </summary>
        public static class HitDetails
        {
            public static string Id = "{44F9F74D-DBEF-48F2-BB8B-D7F7992DE322}";

            /// <summary>
            /// <See cref="NavigationParameters"/> <see cref="Pages.HitDetails"/>
            /// </summary>
            public class Parameters : NavigationParameters
            {
                /// <summary>
                /// PlateHit
                /// </summary>
                public Common.PlateHit Hit { get; set; }
            }
        }

        /// <summary>
        /// Plate Report and Hit List
        /// </summary>
        public static class PlateReport
        {
            /// <summary>
            /// Derived from the descriptor Guid in braced upper-case form, for example
            /// "{83AEC6A9-DF73-41F8-9331-BEA9C3090DBA}", so the navigation id matches the
            /// descriptor and the other brace-formatted ids.
            /// </summary>
            public static string Id = PlateReportPageDescriptor.Id.ToString("B").ToUpper();

            /// <summary>
            /// <See cref="NavigationParameters"/> <see cref="Pages.PlateReport"/>
            /// </summary>
            public class Parameters : NavigationParameters
            {
                /// <summary>
                /// The units that submitted the reads and hits
                /// </summary>
                public List<Guid> Units;

                /// <summary>
                /// The report we want to generate
                /// </summary>
                public PlateReportType ReportType;

                /// <summary>
                /// Return hits only
                /// </summary>
                public bool HitsOnly;
            }
        }

        /// <summary>
        /// Used for Filter for Plate Reading
        /// </summary>
        public static class PlateReportFilter
        {
            public static string Id = "{917C17FA-B91D-48E3-80F8-A5B9FF98F016}";

            /// <summary>
            /// The expected parameter type to send to this page.
            /// </summary>
            public class Parameters : global::Lantedor.Mobile.Windows.Controls.Pages.Pages.TimeFilterSelection.Parameters<PlateReportFilterResults>
            {
                /// <summary>
                /// The time filter goes to the base selection parameters; only the plate filter is
                /// held here.
                /// </summary>
                public Parameters(Data.PlateFilter plateFilter, TimeFilter timeFilter) : base(timeFilter)
                {
                    PlateFiltersInitialValue = plateFilter;
                }

                /// <summary>
                /// The Plate Filter to start off with.
                /// </summary>
                public Data.PlateFilter PlateFiltersInitialValue { get; }
            }

            /// <summary>
            /// Result returned by the filter page, pairing the chosen plate filter with the base
            /// time filter result.
            /// </summary>
            public class PlateReportFilterResults : global::Lantedor.Mobile.Windows.Controls.Pages.Pages.TimeFilterSelection.Result
            {
                public PlateReportFilterResults(Data.PlateFilter plateFilter, TimeFilter timeFilter) : base(timeFilter)
                {
                    PlateFilters = plateFilter;
                }

                public Data.PlateFilter PlateFilters { get; }
            }
        }

        /// <summary>
        /// Used for Filter for hits
        /// </summary>
        public static class HitRulesFilter
        {
            public static string Id = "{1D8B8F57-9CEA-4292-80B0-E9AC1958EA43}";

            /// <summary>
            /// The expected parameter type to send to this page.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<List<Guid>>, global::Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowser.IEntityBrowserPageParameters
            {
                /// <summary>
                /// Guid.Empty means no initial root entity is chosen.
                /// </summary>
                public Guid InitialRootEntityId { get; set; } = Guid.Empty;

                public IList<Guid> InitialSelection { get; set; }

                /// <summary>
                /// These fixed values make the browser a flat, manual, always multi-select picker
                /// with no favorites, filtering, playback or offline entities.
                /// </summary>
                public bool ShouldStayMultiselect => true;

                public bool ShowOfflineEntities => false;

                /// <summary>
                /// Hotlists, overtime rules, permits and permit rules.
                /// </summary>
                public IList<string> DefaultEntityTypes => new List<string>() { "Hotlists", "OvertimeRules", "Permits", "PermitRules" };

                /// <summary>
                /// Hotlists, overtime rules, permits and permit rules.
                /// </summary>
                public IList<string> MultiSelectableEntityTypes => new List<string>() { "Hotlists", "OvertimeRules", "Permits", "PermitRules" };

                /// <summary>
                /// Only this and the initial selection are settable; every other browser option is
                /// fixed for this page.
                /// </summary>
                public IList<string> SelectedEntityTypes { get; set; }

                /// <summary>
                /// Empty keys mean no root area is saved or started from.
                /// </summary>
                public string SaveToRootAreaEntityKey => string.Empty;

                public string StartFromRootAreaEntityKey => string.Empty;

                public SelectionModeEnum SelectionMode => SelectionModeEnum.MultiSelection;

                public bool IsFlat => true;

                public bool CanPlaySelection => false;

                public bool CanFavorite => false;

                public bool CanFilter => false;

                public AllowedSelectionEnum AllowedSelection => AllowedSelectionEnum.Default;
            }
        }
    }
}
