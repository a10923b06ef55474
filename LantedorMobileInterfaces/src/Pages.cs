/*
 * Registers the app's navigable pages, each as a nested static class holding its Id string and,
 * where the page takes input, a nested Parameters class. Parameters deriving from
 * NavigationParameters carry input only. Those deriving from TaskCompletionNavigationParameters<T>
 * also fix T as the type of value the page hands back, so the caller and the page must agree on
 * that type. The Ids are kept here as text, not as Guid values.
 */
using System;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Resources;
using Lantedor.Mobile.Interfaces.Envelopes;
using System.Collections.Generic;
using Xamarin.Forms;


namespace Lantedor.Mobile.Interfaces
{
	
	public static class Pages
	{
        public static class Login
		{
			public static string Id = "{BCA048BA-F891-4645-AEF1-6AA7316BABEB}";

			/// <summary>
			/// Login and Startup parameters both carry Startup and AutoSignIn, but they are
			/// separate types, so one cannot be passed where the other is expected.
			/// </summary>
			public class Parameters : NavigationParameters
			{
				public bool Startup { get; set; }
				public bool AutoSignIn { get; set; }
			}
		}

        public static class ConnectingPopup
        {
            public static string Id = "{436FAE0B-FA8F-41E1-A1F3-CAC23D1A3DA8}";

            /// <summary>
            /// ShowConnectionLostMessage starts true, so a caller that leaves it alone gets the
            /// message; the popup completes with a bool.
            /// </summary>
            public class ConnectingPopupParameters : TaskCompletionNavigationParameters<bool>
            {
                public bool ShowConnectionLostMessage { get; set; } = true;
            }
        }

        public static class LoggingOffPopup
        {
            public static string Id = "{6593E5DA-A38E-4095-8447-6032D4ECF964}";

            /// <summary>
            /// Adds no members; it only gives the bool-completing parameters of this popup a type
            /// of their own.
            /// </summary>
            public class LoggingOffPopupParameters : TaskCompletionNavigationParameters<bool>
            {
                
            }
        }

        public static class Message
        {
            public static string Id = "{C8E49195-8C22-4189-B802-3FBAA8666A62}";

            public class Parameters : NavigationParameters
            {
				public INotificationEnvelope Envelope { get; set; }
				public bool DirectNavigation { get; set; } 
            }
		}

        public static class MainFrame
		{
			public static string Id = "{7B405A1A-17C8-4D6B-BF86-F8AFB096005D}";
		}

        public static class Startup
		{
			public static string Id = "{76B8AB80-1B7C-41A3-A64A-782548E41724}";
			/// <summary>
			/// Same two flags as the login parameters, plus BiometricsEnterPasswordRequested.
			/// </summary>
			public class Parameters : NavigationParameters
			{
				public bool Startup { get; set; }
				public bool AutoSignIn { get; set; }
				public bool BiometricsEnterPasswordRequested { get; set; }
			}
		}

        public static class LiveStreaming
		{
			public static string Id = "{CB06D1DD-C1F4-4E31-AA3D-B988E6F0C770}";
		}

        public static class Map
		{
			public static string Id = "{A26CBA7A-E2CA-423D-973B-48C49A993CB7}";
			/// <summary>
			/// The page completes with the nested Results type declared below, not with a bare
			/// coordinate.
			/// </summary>
			public class Parameters : TaskCompletionNavigationParameters<Results>
			{
				/// <summary>
				/// The entityId to center the map on. Useful when this map's page is using the TaskCompletionNavigationParameters to return values.
				/// </summary>
				public Guid ZoomedEntity { get; set; }

				/// <summary>
				/// The viewable coordinates to display on the map.
				/// </summary>
				public IBounds ViewArea { get; set; }

				/// <summary>
				/// Limits the interaction with the map and adds buttons for location selection.
				/// </summary>
				public bool LocationPickerMode { get; set; }
			}

			/// <summary>
			/// Value the map page hands back through the task-completion parameters above.
			/// </summary>
			public class Results
			{
				/// <summary>
				/// The entityId of the referenced map.
				/// </summary>
				public Guid MapId { get; set; }

				/// <summary>
				/// Weither or not the result returned is a shortcut to the current location of the device.
				/// </summary>
				public bool IsCurrentDeviceLocation { get; set; }

				/// <summary>
				/// The resulting coordinate
				/// </summary>
				public GeoCoordinate Coordinate { get; set; }

				/// <summary>
				/// The size of the bounding box that is covered by the map (in Meters).
				/// </summary>
				public GeoBoundsSize GeoBoundsSize { get; set; }
			}
		}

        public static class FullscreenImage
		{
			public static string Id = "{D17D42C9-5F72-4EFA-BB0F-8DF531C68865}";
			public class Parameters : NavigationParameters
			{
				public ImageSource Image { get; set; }
				public string Title { get; set; }
			}
		}

        public static class NewWanted
		{
			public static string Id = "{0240B7CC-4F33-49D8-85EB-9B184D26C6C2}";
			public class Parameters : NavigationParameters
			{
				public string PlateNumber { get; set; }
				public string PlateState { get; set; }
			}
		}


        public static class Navigation
        {
	        public static string Id = "{6C0E48C8-329F-4BFA-8E75-1848B448FDC0}";
        }

        public static class Tiles
		{
			public static string Id = "{1B21CC71-3220-4649-ADC8-758E749627E2}";
			public class Parameters : NavigationParameters
			{
				public Guid RootEntityId { get; set; }
				public string RootEntityName { get; set; }
				public bool IsThumbnailMode { get; set; }
			}
		}

        public static class ThreatLevel
		{
			public static string Id = "{65C948B8-7FB3-44FC-89FA-B6454FBF849D}";
			public class Parameters : NavigationParameters
			{
				public bool ShowHeader { get; set; }
			}
		}

        public static class MultiSelection
        {
            public static string Id = "{52b9df25-3048-4876-853b-e6d740597b81}";

            /// <summary>
            /// Input and result are both lists of IEntityItem, so the page can return items of the
            /// same type it was given.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<List<IEntityItem>>
            {
                public List<IEntityItem> Entities { get; set; }
            }
        }

        public static class EntitySelection
        {
            public static string Id = "{9E6392CA-C987-4E63-BFDC-AF22C6BC6F37}";

            /// <summary>
            /// Both caption defaults call ResourcesProvider each time an instance is created, so
            /// they reflect the resources loaded at that moment; setting the properties replaces
            /// them. ElementSelectionHandler is IDisposable, and disposing it clears its
            /// MultiSelectionHandler.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<List<object>>
            {
                public string NavigationBarName { get; set; } = ResourcesProvider.GetString("STR_ENTITIES");
                public string MultiselectCommandName { get; set; } = ResourcesProvider.GetString("STR_APPLY");
                public ElementSelectionPageDelegateBase ElementSelectionHandler { get; set; }
            }
        }

        public static class ValueSelection
        {
            public static string Id = "{8908faee-d383-420f-a478-01dc3675fe92}";

            /// <summary>
            /// The only constructor takes the possible values, so an instance cannot be built from
            /// an object initializer alone. MultiSelection defaults to true, and the result is a
            /// list of the same IValueSelection type as the inputs.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<IList<IValueSelection>>
            {
                public Parameters(IList<IValueSelection> possibleValues)
                {
                    PossibleValues = possibleValues;
                }
                public bool MultiSelection { get; set; } = true;
                public IList<IValueSelection> PossibleValues { get; set; }
                public string Title { get; set; }
            }
        }

        public static class EntityBrowserFilter
		{
			public static string Id = "{BD2605FA-41D9-410F-9662-B9D63CA36E53}";

			public class Parameters : TaskCompletionNavigationParameters<EntityBrowserFilterResult>
			{
				public bool ShowOfflineEntities { get; set; }
				public List<string> SelectedEntityTypes { get; set; }
				public List<string> DefaultEntityTypes { get; set; }
			}

			/// <summary>
			/// Repeats the offline flag and selected types from the parameters but has no
			/// DefaultEntityTypes, which is input only.
			/// </summary>
			public class EntityBrowserFilterResult
			{
				public bool ShowOfflineEntities { get; set; }
				public List<string> SelectedEntityTypes { get; set; }
			}
		}

        public static class MapFilter
        {
            public static string Id = "{DFF871DC-5B23-49DC-9F93-BB481B027C79}";

            /// <summary>
            /// InitialFilter and the returned value share the MapPageFilter type.
            /// </summary>
            public class Parameters : TaskCompletionNavigationParameters<MapPageFilter>
            {
                public List<string> DefaultEntityTypes { get; set; }
                /// <summary>
                /// The filter containing the initial filtering state of the entity types.
                /// </summary>
                public MapPageFilter InitialFilter { get; set; }


            }
        }

        public static class Web
        {
	        public static string Id = "{E47DA486-9C0A-4DB2-B7D9-9B6987853C95}";

	        public class Parameters : NavigationParameters
	        {
		        public string Title { get; set; }
		        public string Url { get; set; }
	        }

        }

    }
	
}
