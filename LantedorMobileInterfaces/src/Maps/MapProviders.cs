/*
 * Fixed identifiers for the built-in map providers, each kept both as a const string and as a Guid
 * parsed from that string, plus a list of the built-in ones. The string forms can be used where
 * only compile-time constants are allowed, such as attribute arguments or switch labels. The Guid
 * forms are parsed once when the class is first touched, so a malformed string would fail
 * initialization of the whole type.
 */
using System;
using System.Collections.Generic;
using Lantedor.Enums;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Maps
{
    public static class MapProviders
    {
        public const string ImageStringId = "00000000-0000-0000-0000-000000000000";
        public const string ArcGISStringId = "2f3a8f7a-51f4-4558-970f-0521687b661e";
        public const string BeNomadStringId = "aef66392-87a1-4f8b-a281-ab12691fb8ee";
        public const string BingStringId = "d0ceb371-f10a-4e12-a2c1-df617d6674a8";
        public const string BingHybridStringId = "94e2fcb4-caac-45ea-a1f9-8147c4b14970";
        public const string BingSatelliteStringId = "3ac742dd-966b-4cfb-b67d-33e7f82f2d37";
        public const string GoogleStringId = "d7287da0-a7ff-405f-8166-b6baf26d066c";
        public const string GoogleTerrainStringId = "a42edf2e-63c5-4967-9dbf-4efb3af7bc11";
        public const string CustomStringId = "34632cfb-e460-4fb6-a3b4-75d066422844";

        public static readonly Guid Image = new Guid(ImageStringId);
        public static readonly Guid ArcGIS = new Guid(ArcGISStringId);
        public static readonly Guid BeNomad = new Guid(BeNomadStringId);
        public static readonly Guid Bing = new Guid(BingStringId);
        public static readonly Guid BingHybrid = new Guid(BingHybridStringId);
        public static readonly Guid BingSatellite = new Guid(BingSatelliteStringId);
        public static readonly Guid Google = new Guid(GoogleStringId);
        public static readonly Guid GoogleTerrain = new Guid(GoogleTerrainStringId);

        /// <summary>
        /// The second argument of Obsolete is false, so uses compile with only a warning; this id
        /// is left out of AllMapProviders.
        /// </summary>
        [Obsolete("Custom providers, just like WMS do not have a constant id; a new one is assigned on creation.", false)]
        public static readonly Guid Custom = new Guid(CustomStringId);

        /// <summary>
        /// Static fields initialize in text order, so this list must stay below the Guid fields it
        /// reads, or its entries would hold default values. Readonly fixes only the reference; the
        /// same list instance is shared by every caller.
        /// </summary>
        public static readonly List<Guid> AllMapProviders = new List<Guid>()
        {
            Image,
            ArcGIS,
            BeNomad,
            Bing,
            BingHybrid,
            BingSatellite,
            Google,
            GoogleTerrain
        };
    }
}
