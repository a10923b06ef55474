/*
 * Carries the settings for an image-based map: request URL, token, headers and body, plus the
 * image points paired with their geographic coordinates, and optional bounds.
 */
using System.Collections.Generic;
using static Lantedor.Sdk.Rest.Client.Client.Model.MapEntity;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Image
{
    internal class ImageMapProviderOptions : IMapProviderOptions
    {
        public string Url { get; set; }

        public string Token { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        public IDictionary<string, object> Body { get; set; }

        public IList<Point> SourcePoints { get; set; }

        public IList<Coordinate> TargetCoordinates { get; set; }

        /// <summary>
        /// Stays null unless a caller sets it.
        /// </summary>
        public double[,] Bounds { get; set; } = null;

        /// <summary>
        /// Headers and Body start as empty dictionaries, so callers can add entries without
        /// checking for null; SourcePoints and TargetCoordinates start null.
        /// </summary>
        public ImageMapProviderOptions()
        {
            Headers = new Dictionary<string, string>();
            Body = new Dictionary<string, object>();
        }
    }
}
