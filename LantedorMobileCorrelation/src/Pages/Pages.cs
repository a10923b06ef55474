/*
 * Groups each navigable page's identifier with a NavigationParameters subclass that carries that
 * page's inputs. Callers pass both to the navigation service, as the incident service does to open
 * incident creation.
 */
namespace Lantedor.Mobile.Correlation.Pages
{
    using System.Collections.Generic;
    using Lantedor.Mobile.Core.Navigation;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Plugins.Correlation.Models;
    using Xamarin.Forms;

    public static class Pages
    {
        public static class DatumDetails
        {
            public static string Id = "{DDFA7F25-D989-478F-BE09-8B5C474D9D70}";

            public class Parameters : NavigationParameters
            {
                public IDatumViewModel MainModel { get; set; }
                
                public IList<CorrelatedDatum> SubModels { get; set; }

                public string Title { get; set; }
            }

        }

        public static class CreateIncident
        {
            public static string Id = "{A0ADF4DD-D64C-4B9C-B188-C5F80415E99E}";

            public class Parameters : NavigationParameters
            {
                /// <summary>
                /// May be null when neither the caller nor the device supplied a position. Title
                /// then holds only the localized default text.
                /// </summary>
                public GeoCoordinate Location { get; set;}

                public string Title { get; set;}
            }
        }
    }
}
