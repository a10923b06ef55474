using System;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Components.Maps;
using static Lantedor.Sdk.Rest.Client.Client.Model.MapEntity;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Image
{
    /// <summary>
    /// A map drawn from its own image, which the map's servers give to the signed-on user. A
    /// geo-localised map also carries the points that place the image on the earth.
    /// </summary>
    public class ImageMapProviderInfo : MapProviderInfo
    {
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly ILoginHistory _loginHistory;

        public override MapProviderType Type { get; } = MapProviderType.Image;

        public ImageMapProviderInfo(Guid id, IWorkspaceSecurityCenterClient client, ILoginHistory loginHistory) : base(id)
        {
            _client = client;
            _loginHistory = loginHistory;
        }

        /// <summary>
        /// The token is the session's, or the one saved at the last sign-on.
        /// </summary>
        public override async Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters)
        {
            var map = parameters.MapEntity;
            var options = new ImageMapProviderOptions
            {
                Url = map.ServerUris?.FirstOrDefault(),
                Token = _client.CurrentToken ?? _loginHistory.Latest?.Token,
                Bounds = GetBounds(map.MaxZoom)
            };

            if (map.GeoLocalized)
            {
                var geoReference = await map.GetGeoReferenceAsync();
                options.SourcePoints = geoReference?.SourcePoints.Cast<Point>().ToList();
                options.TargetCoordinates = geoReference?.TargetPoints.Cast<Coordinate>().ToList();
            }

            return options;
        }
    }
}
