/*
 * Picks the cell template for a map search result from the type of its inner result. Entity
 * results get the entity template and location results the location template. Items that are not
 * SearchResult, and every other type including Unknown, fall back to the entity template.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Maps.Pages.ViewModels;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Pages
{
    internal class SearchResultDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LocationTemplate { get; set; }
        public DataTemplate EntityTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            MapSearchType type = MapSearchType.Unknown;

            if(item is SearchResult searchResult)
                type = searchResult.InnerResult.Type;

            switch (type)
            {
                case MapSearchType.Entity:
                    return EntityTemplate;
                case MapSearchType.Location:
                    return LocationTemplate;
            }

            return EntityTemplate;
        }
    }
}
