/*
 * Shows a mobile application on the map as a blue user pin. When its map object is invalidated the
 * view refreshes, and a map object that is not yet prefetched is prefetched first. After
 * prefetching, the view takes the user's name, initials and description and, on Android, loads the
 * user's picture before refreshing.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;
using IMobileMapObject = Lantedor.Mobile.Interface.IMobileMapObject;

namespace Lantedor.Mobile.Maps
{
    public sealed class MobileMapObjectView : EntityMapObjectView, IOverrideIconMapObjectView, INameAbbreviationSupport
    {
        private readonly MobileMapObject _mapObject;
        /// <summary>
        /// Blue is the default tint, and the constructor applies it.
        /// </summary>
        private Color _tintColor = Color.Blue;
        private readonly ICachingService _cachingService;

        public bool UseNameAbbreviationOnMapPin => true;
        public string NameAbbreviation { get; private set; }

        public ImageSource OverridenIcon { get; private set; }

        public MobileMapObjectView(IMapService mapService, ICachingService cachingService, MobileMapObject mapObject) 
            : base(mapService, mapObject)
        {
            _cachingService = cachingService;
            _mapObject = mapObject;
            Icon = ResourcesProvider.GetBufferedImage("pins/user_glyph.png");
            TintColor = _tintColor;
            // Changes to the picture raise Invalidated, and this handler turns them into a
            // refresh.
            _mapObject.Invalidated += OnMapObjectInvalidated;
        }

        /// <summary>
        /// The picture override is copied on every refresh. The base update runs only once the
        /// object is prefetched; otherwise a prefetch is queued on the main thread.
        /// </summary>
        protected override void OnUpdated()
        {
            OverridenIcon = _mapObject.UserPicture;

            if (MapObject is MobileMapObject mobileMapObject)
            {
                if (mobileMapObject.IsPrefetched)
                {
                    base.OnUpdated();
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => PrefetchEntity());
                }
            }
        }

        private void OnMapObjectInvalidated(object sender, EventArgs e)
        {
            OnUpdated();
        }

        /// <summary>
        /// This override does not call the base handler, so the camera icon choice in
        /// EntityMapObjectView does not run here. The initials are the first letters of up to three
        /// uppercase words split on spaces and hyphens, so "Alex-Sam Lee Ray" gives "ASL".
        /// </summary>
        protected override void OnEntityMapObjectPrefetched()
        {
            var user = (_mapObject).User;
            if (user != null)
            {
                Name = string.IsNullOrEmpty(user.FirstName) ? user.Name : $"{user.FirstName} {user.LastName}";
                var split = Name.ToUpper().Trim().Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
                NameAbbreviation = string.Empty;
                var count = Math.Min(3, split.Length);
                for (var i = 0; i < count; i++)
                {
                    NameAbbreviation += split[i][0];
                }
                Description = user.Description;
                // On Android the refresh waits for the picture load and runs on the main thread,
                // while other platforms refresh at once without loading a picture.
                if (Device.RuntimePlatform == "Android")
                {
                    _mapObject.TryLoadPictureAsync(_cachingService).ContinueWith((Task task) =>
                    {
                        Device.BeginInvokeOnMainThread(() => OnUpdated());
                    });
                }
                else
                {
                    OnUpdated();
                }
            }
        }
    }
}
