/*
 * Holds the navigation identifiers for the mission-control pages as braced GUID strings, each
 * nested beside the parameter class that is passed when navigating to that page. Incident takes
 * its identifier from IncidentPageDescriptor.Id, while the other pages use fixed literals.
 * IncidentTypeList's parameters are typed to IncidentTypeItem, and Procedures and LatestActivity
 * require an incident ID at construction that cannot be changed afterwards.
 */
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.MissionControl.Data;
using StringWithElementId = System.String;

namespace Lantedor.Mobile.MissionControl.Pages
{
    public static class Pages
    {
        public static class Incident
        {
            /// <summary>
            /// Format "B" wraps the GUID in braces, and ToUpper turns its hex letters to upper
            /// case.
            /// </summary>
            public static StringWithElementId Id = IncidentPageDescriptor.Id.ToString("B").ToUpper();
        }

        public static class IncidentTypeList
        {
            public static StringWithElementId Id = "{dbd19860-6ee7-4ade-973d-f835e0c02bc4}";

            /// <summary>
            /// Typed to IncidentTypeItem through the generic base, and this class adds no members
            /// of its own.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<IncidentTypeItem>
            {
                public Parameters() : base()
                {
                }
            }
        }

        public static class IncidentTrigger
        {
            public static StringWithElementId Id = "{0ee761b8-7f21-4981-a0f1-1a17b7cd59e5}";

            /// <summary>
            /// All properties are settable, so callers fill in the location, the current-position
            /// flag, the entity name and the bounds size after construction.
            /// </summary>
            public class Parameters : NavigationParameters
            {
                public IncidentLocation Location { get; set; }
                public bool IsCurrentDevicePosition { get; set; }
                public string EntityName { get; set; }
                public GeoBoundsSize GeoBoundsSize { get; set; }
            }
        }
        
        public static class Procedures
        {
            public static StringWithElementId Id = "{769b34e5-8896-4782-8688-ceebdb5565b0}";
            
            public class Parameters : NavigationParameters
            {
                public Parameters(System.Guid incidentId) : base()
                {
                    IncidentId = incidentId;
                }

                public System.Guid IncidentId { get; }
            }
        }
        
        public static class LatestActivity
        {
            public static StringWithElementId Id = "{9764ecea-d92c-418f-93cc-5f4e1efb6b82}";
            
            public class Parameters : NavigationParameters
            {
                public Parameters(System.Guid incidentId) : base()
                {
                    IncidentId = incidentId;
                }

                public System.Guid IncidentId { get; }
            }
        }
    }
}
