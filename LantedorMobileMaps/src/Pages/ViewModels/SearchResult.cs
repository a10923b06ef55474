/*
 * Wraps one MapSearcherResult for the search list, together with its distance from the device;
 * only Details can change, when UpdateParents replaces it with a parent area path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Pages.ViewModels
{
    public sealed class SearchResult : Bindable
    {
        public Distance? Distance { get; }
        public string Text { get; }

        private string _details;

        public string Details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }
        public Icons Icon { get; }
        public ImageSource Image { get; }
        public ICommand OnTappedCommand { get; }
        public MapSearcherResult InnerResult { get; }

        internal SearchResult(MapSearcherResult result, Distance? distance)
        {
            Distance = distance;
            Text = result.Title;
            Details = result.Details;
            Icon = result.Icon;
            Image = result.Image;
            OnTappedCommand = result.OnTappedCommand;
            InnerResult = result;
        }

        /// <summary>
        /// Starts at the last node and follows first areas; names are reversed and joined with " /
        /// ", and Details changes only if a name was found.
        /// </summary>
        public void UpdateParents(List<Sdk.Rest.Client.Client.Interfaces.IEntityNode> recursiveParents)
        {
            if (recursiveParents == null || !recursiveParents.Any())
                return;
            var result = new List<string>();
            Parent(recursiveParents.Last(), ref result);
            if (result.Any())
            {
                result.Reverse();
                Details = string.Join(" / ", result);
            }
        }

        /// <summary>
        /// Stops at a SystemConfigurations node or at a node without areas, adding neither: A with
        /// areas [B], B with [C], C of that type gives "B / A".
        /// </summary>
        public void Parent(Sdk.Rest.Client.Client.Interfaces.IEntityNode parent, ref List<string> parentNames)
        {
            if (parent.EntityType == "SystemConfigurations")
                return;
            if (parent.Areas == null || !parent.Areas.Any()) return;
            parentNames.Add(parent.Name);
            Parent(parent.Areas.First(), ref parentNames);
        }
    }
}
