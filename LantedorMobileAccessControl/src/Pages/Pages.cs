/*
 * Holds the navigation keys and typed parameter classes for the door pages. A caller passes a door
 * through Parameters, and each page's view model reads it back in OnNavigatedTo.
 */
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.AccessControl.Pages
{
    public static class Pages
    {
        public static class DoorActivitiesPage
        {
            public static string Id = "{95819E2E-7455-4546-8FDE-6EC234EFB2CE}";

            /// <summary>
            /// The view model only picks up Door when the parameters are exactly this type; other
            /// parameter types leave its door field unchanged.
            /// </summary>
            public class Parameters : NavigationParameters
            {
                public DoorEntity Door { get; set; }
            }
        }

        public static class OverrideDoorSchedule
        {
            public static string Id = "{0920CD14-DB18-48E2-BDE0-548E48500645}";

            public class Parameters : NavigationParameters
            {
                public DoorEntity Door { get; set; }
            }
        }
    }
}
