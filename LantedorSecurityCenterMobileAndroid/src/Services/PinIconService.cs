/*
 * Composes a map-pin icon through PinIcon.Builder: an optional halo, the tinted base pin, then
 * either an abbreviation label or the view's icon bitmap, and an optional bypass mark. The base
 * pin is parsed from XML once per service and reused, and each call gets a fresh builder that
 * shares the resolved cache. The work is synchronous and is returned as a completed Task.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Container;
using Lantedor.SecurityCenterMobile.Android.Helpers.Pins;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Maps.Views;
using System.Xml;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.SecurityCenterMobile.Android.Services
{
    class PinIconService : IPinIconService
    {
        /// <summary>
        /// Android Color arguments are red, green, blue and alpha, so the halo is red at alpha 64
        /// of 255 while the target dot is opaque.
        /// </summary>
        private static readonly Color HaloColor = new Color(255, 0, 0, 64);
        private static readonly Color HaloTargetColor = new Color(255, 105, 92);
        private const int HaloRadius = 100; // in virtual metrics
        private const int HaloTargetRadius = 10; // in virtual metrics

        private Drawable _basePinIcon;
        private readonly ICache _pinIconCache;

        public PinIconService()
        {
            _pinIconCache = InstanceResolver<ICache>.Resolve();
        }

        private Drawable GetBasePinIcon()
        {
            // The drawable is loaded lazily and kept in the field, so later pins reuse the same
            // Drawable instance.
            if (_basePinIcon != null)
                return _basePinIcon;

            Resources resources = global::Android.App.Application.Context.Resources;
            XmlReader boneIcon = resources.GetXml(Resource.Drawable.pin_icon);
            return _basePinIcon = Drawable.CreateFromXml(resources, boneIcon);
        }

        public Task<PinIcon> GetPinIcon(IMapObjectView view, double scale)
        {
            PinIcon.Builder factory = new PinIcon.Builder(_pinIconCache);
            factory.SetScale(scale);
            factory.AnchorAt(0, 0);

            if (view is IHaloMapObjectView haloMapObjectView && haloMapObjectView.HaloVisible)
            {
                factory.AddCircle(HaloColor, 0, 0, HaloRadius);
                factory.AddCircle(HaloTargetColor, 0, 0, HaloTargetRadius);
            }

            Drawable basePin = GetBasePinIcon();
            // With an 80x100 intrinsic pin, rightHalfWidth is 40, halfHeight 50, top -50 and left
            // -20, so a span 40 wide starting at -20 is centred on the anchor x of 0.
            int rightHalfWidth = basePin.IntrinsicWidth / 2;
            int halfHeight = basePin.IntrinsicHeight / 2;
            int top = -halfHeight;
            int left = -rightHalfWidth / 2;
            factory.AddDrawable(basePin, view.TintColor.ToAndroid(), left, top, rightHalfWidth, halfHeight);

            // When an abbreviation is enabled and non-empty, it replaces the icon bitmap, so only
            // one of the two is drawn.
            if (view is INameAbbreviationSupport nameAbbreviationMapObjectView &&
                nameAbbreviationMapObjectView.UseNameAbbreviationOnMapPin &&
                !string.IsNullOrEmpty(nameAbbreviationMapObjectView.NameAbbreviation))
            {
                string nameAbbreviation = nameAbbreviationMapObjectView.NameAbbreviation;
                // Each extra character shrinks the text by two, with a floor of 5: length 2 gives
                // 12, and length 6 gives 5 instead of 4.
                int fontSize = System.Math.Max(16 - (nameAbbreviation.Length * 2), 5);
                factory.AddText(nameAbbreviation, Xamarin.Forms.Color.White.ToAndroid(), fontSize, 0, top + (rightHalfWidth / 2),
                    Xamarin.Forms.TextAlignment.Center, Xamarin.Forms.TextAlignment.Center);
            }
            else if (view.Icon?.Image is Bitmap bitmap)
            {
                // With rightHalfWidth 40, pad is 6 and the square bitmap is 28 wide at (-14, -44).
                int pad = (int)(0.15 * rightHalfWidth);
                int new_width = rightHalfWidth - 2 * pad;
                factory.AddBitmap(bitmap, left + pad, top + pad, new_width, new_width);
            }

            if (view is IBypassableMapObjectView bypassable &&
                bypassable.IsBypassed)
            {
                // The bypass mark is added whatever label or bitmap was drawn, with a thinner 5%
                // inset: pad 2 and width 36 for rightHalfWidth 40.
                int pad = (int)(0.05 * rightHalfWidth);
                int new_width = rightHalfWidth - 2 * pad;
                factory.AddBypass(left + pad, top + pad, new_width, new_width);
            }

            PinIcon pinIcon = factory.Build();
            factory.Dispose();

            return Task.FromResult(pinIcon);
        }
    }
}
