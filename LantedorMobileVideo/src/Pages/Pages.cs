/*
 * Defines, for each navigable page, the id string passed to the navigation service and the
 * parameter type the page's view model expects. A caller passes a page's Id together with an
 * instance of that page's nested Parameters, and the target view model pattern-matches the
 * parameters against that type to read its inputs. CameraEventsReportFilter and TimeSelector build
 * on task-completion parameter types, so the opened page can hand a value back to the awaiting
 * caller; CameraEventsReportFilter also defines the result type it returns.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Controls.ViewModels;
using TimeFilterSelection = Lantedor.Mobile.Windows.Controls.Pages.Pages.TimeFilterSelection;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Data;

namespace Lantedor.Mobile.Video.Pages
{
    /// <summary>
    /// Contains the ids of the pages as constants of this class
    /// </summary>
    /// <example>
    /// Here is how to use it for navigation:
    /// <code>
    /// await NavigationService.NavigateAsync(Pages.EntitySearch.Id, parameters);
    /// </code>
    /// </example>
    public static class Pages
    {
        /// <summary>
        /// Ids and inputs for the page that adds a bookmark to one or more cameras.
        /// </summary>
        public static class AddBookmark
        {
            public sealed class Parameters : NavigationParameters
            {
                /// <summary>
                /// Cameras that each receive the bookmark when it is sent.
                /// </summary>
                public List<CameraEntity> Cameras { get; set; }
                /// <summary>
                /// Moment the bookmark is placed at on every camera.
                /// </summary>
                public System.DateTime CurrentTime { get; set; }
                /// <summary>
                /// When true, the page starts recording on cameras whose RecordingState is "Off",
                /// and stops them again if the user cancels.
                /// </summary>
                public bool StartRecording { get; set; }
            }
            /// <summary>
            /// Add Bookmark page id
            /// </summary>
            public const string Id = "{3F21D564-1676-40C6-904E-02AB5BE422AD}";
        }

        /// <summary>
        /// Ids, inputs and result for the camera events report filter page.
        /// </summary>
        public static class CameraEventsReportFilter
        {

            /// <summary>
            /// Camera events report filter page
            /// </summary>
            public static string Id = "{984E3E69-5BA2-4A0C-994A-B5AE18000DA3}";

            /// <summary>
            /// Passing timeFilter to the base makes it available to the page as
            /// TimeFilterInitialValue; the base also carries the TaskCompletion the page completes
            /// on Done or Cancel.
            /// </summary>
            public class Parameters : TimeFilterSelection.Parameters<CameraEventsReportFiltersResult>
            {
                public Parameters(
                    CameraEventsFilter cameraEventsFilter,
                    IList<CameraEventTypeFilter> availableCameraEventTypeFiltersForUser,
                    TimeFilter timeFilter,
                    bool canEnterMessage) : base(timeFilter)
                {
                    CameraEventsFilterInitialValue = cameraEventsFilter;
                    AvailableCameraEventTypeFiltersForUser = availableCameraEventTypeFiltersForUser;
                    CanEnterMessage = canEnterMessage;
                }
                /// <summary>
                /// Copied into the page's working filter at start, and returned unchanged if the
                /// user cancels.
                /// </summary>
                public CameraEventsFilter CameraEventsFilterInitialValue { get; }

                /// <summary>
                /// Controls whether the page lets the user type a message.
                /// </summary>
                public bool CanEnterMessage { get; }

                /// <summary>
                /// Event types the user may choose from; also the limit applied when the filter is
                /// reset to defaults.
                /// </summary>
                public IList<CameraEventTypeFilter> AvailableCameraEventTypeFiltersForUser { get; }
            }

            /// <summary>
            /// Value the filter page completes its task with: the edited filter on Done, or the
            /// initial values on Cancel.
            /// </summary>
            public class CameraEventsReportFiltersResult : TimeFilterSelection.Result
            {
                public CameraEventsReportFiltersResult(
                    CameraEventsFilter cameraEventsFilter,
                    TimeFilter timeFilter) : base(timeFilter)
                {
                    CameraEventsFilter = cameraEventsFilter;
                }
                public CameraEventsFilter CameraEventsFilter { get; }
            }
        }

        /// <summary>
        /// Ids and inputs for the page that plays video from several entities.
        /// </summary>
        public static class MultiVideoPlayer
        {
            public class Parameters : NavigationParameters
            {
                public List<Entity> Entities { get; set; }
                public VideoPlaybackState VideoPlaybackState { get; set; }
                public bool ShowEntityName { get; set; }
                public string Title { get; set; }
                public Lantedor.Mobile.Interfaces.Data.IEntitiesPrivileges Privileges { get; set; }
                public List<System.Guid> LastSelectedItems { get; set; }
            }

            /// <summary>
            /// MultiVideoPlayer page id
            /// </summary>
            public static string Id = "{EDBA4D92-3D32-49B0-8086-48C70BFD7244}";
        }

        public static class VideoPlayer
        {
            /// <summary>
            /// Inputs for the single-camera player page; only code in this assembly can create
            /// them.
            /// </summary>
            internal class Parameters : NavigationParameters
            {
                public System.Guid CameraId { get; set; }
                public Lantedor.Mobile.Interfaces.Data.EntityPrivilegeData Privileges { get; set; }
                public VideoPlaybackState VideoPlaybackState { get; set; }
            }

            /// <summary>
            /// VideoPlayer page id
            /// </summary>
            public static string Id = "{357D7C45-BFA7-4D10-8A44-DCDB997608D5}";
        }

        public static class TimeSelector
        {
            /// <summary>
            /// The page completes the task with a nullable time, bounded by MaximumTime and
            /// starting from InitialTime when these are set.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<System.DateTime?>
            {
                public System.DateTime? InitialTime { get; set; }
                public System.DateTime? MaximumTime { get; set; }
            }
            /// <summary>
            /// TimeSelector page id
            /// </summary>
            public static string Id = "{EA66D8E0-64E4-46D1-B461-26E8F9634517}";
        }
    }
}
