/*
 * Models a "Maps" entity for the REST client. Nested FieldObject classes describe the JSON
 * sub-objects a map carries: layers, placed map objects, geo-referencing points and views. Each
 * property reads or writes one named field through its base's GetField/SetField rather than
 * holding a C# backing field. Each InitializeAllFields gives every field of its class a default.
 * It builds and initializes nested objects first, then attaches them. The async methods fetch
 * related data by relation name and return the nested types through their interfaces.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The "Maps" name here is the same string the parameterless constructor passes to the base,
    /// and the attribute pairs the IMapEntity interface with this concrete class, so these must be
    /// kept in step.
    /// </summary>
    [EntityType("Maps", typeof(IMapEntity), typeof(MapEntity))]
    public class MapEntity : Entity, IMapEntity
    {
        #region IFieldObjects

        /// <summary>
        /// A layer entry whose SubLayers holds child entries of this same type, so visibility
        /// settings can nest to any depth. The getter materializes children as CustomVisibleLayer
        /// but hands them out typed as ICustomVisibleLayer.
        /// </summary>
        public class CustomVisibleLayer : FieldObject, ICustomVisibleLayer
        {
            [Field("Id")]
            public string Id { get => this.GetField("Id"); set => this.SetField(value); }

            [Field("IsVisible")]
            public bool IsVisible { get => this.GetField<bool>("IsVisible"); set => this.SetField(value); }

            [Field("SubLayers")]
            public IList<ICustomVisibleLayer> SubLayers { get => this.GetFieldObjectArray<CustomVisibleLayer, ICustomVisibleLayer>("SubLayers"); set => this.SetFieldArray(value); }

            /// <summary>
            /// SubLayers starts as an empty list rather than being left unset, so a freshly
            /// initialized layer reports no children.
            /// </summary>
            public override void InitializeAllFields()
            {
                this.SetField("Id", (JToken)"");
                this.SetField("IsVisible", false);
                this.SetFieldArray<ICustomVisibleLayer>("SubLayers", new List<ICustomVisibleLayer>());
            }
        }

        /// <summary>
        /// Refresh settings for a layer; CustomMapLayer embeds one of these as its
        /// RefreshableLayer.
        /// </summary>
        public class CustomRefreshableLayer : FieldObject, ICustomRefreshableLayer
        {
            [Field("Url")]
            public string Url { get => this.GetField("Url"); set => this.SetField(value); }

            [Field("RefreshRate")]
            public TimeSpan RefreshRate { get => this.GetField<TimeSpan>("RefreshRate"); set => this.SetField(value); }

            [Field("IsLayerRefreshing")]
            public bool IsLayerRefreshing { get => this.GetField<bool>("IsLayerRefreshing"); set => this.SetField(value); }

            [Field("LastRefreshTime")]
            public DateTime LastRefreshTime { get => this.GetField<DateTime>("LastRefreshTime"); set => this.SetField(value); }

            [Field("IsInDesignMode")]
            public bool IsInDesignMode { get => this.GetField<bool>("IsInDesignMode"); set => this.SetField(value); }

            public override void InitializeAllFields()
            {
                this.SetField("Url", (JToken)"");
                // RefreshRate starts as a JSON null rather than a zero TimeSpan, so a new object
                // stores no refresh interval at all.
                this.SetField("RefreshRate", (JToken)null);
                this.SetField("IsLayerRefreshing", false);
                // LastRefreshTime starts at DateTime.MinValue, the earliest representable
                // DateTime, not at the current time.
                this.SetField("LastRefreshTime", DateTime.MinValue);
                this.SetField("IsInDesignMode", false);
            }
        }

        /// <summary>
        /// One configurable map layer. Its own IsInDesignMode and Url are stored separately from
        /// the fields of the same names inside RefreshableLayer, so setting one copy leaves the
        /// other unchanged.
        /// </summary>
        public class CustomMapLayer : FieldObject, ICustomMapLayer
        {
            [Field("RefreshableLayer")]
            public ICustomRefreshableLayer RefreshableLayer { get => this.GetFieldObject<CustomRefreshableLayer, ICustomRefreshableLayer>("RefreshableLayer"); set => this.SetFieldObject(value); }

            [Field("IsInDesignMode")]
            public bool IsInDesignMode { get => this.GetField<bool>("IsInDesignMode"); set => this.SetField(value); }

            [Field("RefreshRate")]
            public string RefreshRate { get => this.GetField("RefreshRate"); set => this.SetField(value); }

            /// <summary>
            /// RefreshRate (a string) and RefreshRateTs (a TimeSpan) are separate fields with no
            /// conversion between them in this class. Writing one does not update the other.
            /// RefreshRateTs starts as JSON null, while RefreshRate starts as an empty string.
            /// </summary>
            [Field("RefreshRateTs")]
            public TimeSpan RefreshRateTs { get => this.GetField<TimeSpan>("RefreshRateTs"); set => this.SetField(value); }

            [Field("IsRefreshingLayer")]
            public bool IsRefreshingLayer { get => this.GetField<bool>("IsRefreshingLayer"); set => this.SetField(value); }

            [Field("Url")]
            public string Url { get => this.GetField("Url"); set => this.SetField(value); }

            [Field("ZIndex")]
            public int ZIndex { get => this.GetField<int>("ZIndex"); set => this.SetField(value); }

            [Field("IsPartialChecked")]
            public bool IsPartialChecked { get => this.GetField<bool>("IsPartialChecked"); set => this.SetField(value); }

            [Field("Opacity")]
            public int Opacity { get => this.GetField<int>("Opacity"); set => this.SetField(value); }

            [Field("SubLayers")]
            public IList<ICustomVisibleLayer> SubLayers { get => this.GetFieldObjectArray<CustomVisibleLayer, ICustomVisibleLayer>("SubLayers"); set => this.SetFieldArray(value); }

            [Field("ParentLayerId")]
            public string ParentLayerId { get => this.GetField("ParentLayerId"); set => this.SetField(value); }

            [Field("IsDisplayed")]
            public bool IsDisplayed { get => this.GetField<bool>("IsDisplayed"); set => this.SetField(value); }

            [Field("Id")]
            public string Id { get => this.GetField("Id"); set => this.SetField(value); }

            [Field("Title")]
            public string Title { get => this.GetField("Title"); set => this.SetField(value); }

            [Field("Token")]
            public string Token { get => this.GetField("Token"); set => this.SetField(value); }

            public override void InitializeAllFields()
            {
                // The nested refreshable layer is built and initialized before it is attached. The
                // map layer's RefreshableLayer therefore carries its own defaults (empty Url, null
                // RefreshRate, false flags, DateTime.MinValue) instead of an empty object.
                var value = new CustomRefreshableLayer();
                value.InitializeAllFields();
                this.SetFieldObject("RefreshableLayer", value);
                this.SetField("IsInDesignMode", false);
                this.SetField("RefreshRate", (JToken)"");
                this.SetField("RefreshRateTs", (JToken)null);
                this.SetField("IsRefreshingLayer", false);
                this.SetField("Url", (JToken)"");
                this.SetField("ZIndex", 0);
                this.SetField("IsPartialChecked", false);
                this.SetField("Opacity", 0);
                this.SetFieldArray<ICustomVisibleLayer>("SubLayers", new List<ICustomVisibleLayer>());
                this.SetField("ParentLayerId", (JToken)"");
                this.SetField("IsDisplayed", false);
                this.SetField("Id", (JToken)"");
                this.SetField("Title", (JToken)"");
                this.SetField("Token", (JToken)"");
            }
        }

        /// <summary>
        /// Pairs a Guid Id with the list of layers configured under it;
        /// GetSpecificMapsConfigurationsAsync uses this Id field as the key for each item.
        /// </summary>
        public class CustomSpecificMapConfiguration : FieldObject, ICustomSpecificMapConfiguration
        {
            [Field("Id")]
            public Guid Id { get => this.GetField<Guid>("Id"); set => this.SetField(value); }

            [Field("Layers")]
            public IList<ICustomMapLayer> Layers { get => this.GetFieldObjectArray<CustomMapLayer, ICustomMapLayer>("Layers"); set => this.SetFieldArray(value); }

            public override void InitializeAllFields()
            {
                this.SetField("Id", Guid.Empty);
                this.SetFieldArray<ICustomMapLayer>("Layers", new List<ICustomMapLayer>());
            }
        }

        /// <summary>
        /// Associates an integer State with a Color string and a Visible flag; MapObject keeps a
        /// list of these in StateColors.
        /// </summary>
        public class StateColor : FieldObject, IStateColor
        {
            [Field("State")]
            public int State { get => this.GetField<int>("State"); set => this.SetField(value); }

            [Field("Color")]
            public string Color { get => this.GetField("Color"); set => this.SetField(value); }

            [Field("Visible")]
            public bool Visible { get => this.GetField<bool>("Visible"); set => this.SetField(value); }

            public override void InitializeAllFields()
            {
                this.SetField("State", 0);
                this.SetField("Color", (JToken)"");
                this.SetField("Visible", false);
            }
        }

        /// <summary>
        /// One object placed on the map: latitude/longitude position, relative size, rotation,
        /// field-of-view settings, a type Guid and a list of per-state colors.
        /// </summary>
        public class MapObject : FieldObject, IMapObject
        {
            /// <summary>
            /// The property is named GuidValue but the stored field is "Guid", so the setter passes
            /// the field name explicitly. The getter, InitializeAllFields and the key argument of
            /// both GetMapObjectsAsync overloads all use "Guid", and all of them must keep the same
            /// string.
            /// </summary>
            [Field("Guid")]
            public Guid GuidValue { get => this.GetField<Guid>("Guid"); set => this.SetField(value, "Guid"); }

            [Field("Data")]
            public string Data { get => this.GetField("Data"); set => this.SetField(value); }

            [Field("File")]
            public Guid? File { get => this.GetField<Guid?>("File"); set => this.SetField(value); }

            [Field("Latitude")]
            public double Latitude { get => this.GetField<double>("Latitude"); set => this.SetField(value); }

            [Field("Link")]
            public Guid? Link { get => this.GetField<Guid?>("Link"); set => this.SetField(value); }

            [Field("Longitude")]
            public double Longitude { get => this.GetField<double>("Longitude"); set => this.SetField(value); }

            [Field("RelativeHeight")]
            public double RelativeHeight { get => this.GetField<double>("RelativeHeight"); set => this.SetField(value); }

            [Field("RelativeWidth")]
            public double RelativeWidth { get => this.GetField<double>("RelativeWidth"); set => this.SetField(value); }

            [Field("Rotation")]
            public double Rotation { get => this.GetField<double>("Rotation"); set => this.SetField(value); }

            [Field("ShowFov")]
            public bool ShowFov { get => this.GetField<bool>("ShowFov"); set => this.SetField(value); }

            [Field("FovDistance")]
            public double FovDistance { get => this.GetField<double>("FovDistance"); set => this.SetField(value); }

            [Field("FovMaxDistance")]
            public double FovMaxDistance { get => this.GetField<double>("FovMaxDistance"); set => this.SetField(value); }

            [Field("FovElevation")]
            public double FovElevation { get => this.GetField<double>("FovElevation"); set => this.SetField(value); }

            [Field("FovOrientation")]
            public double FovOrientation { get => this.GetField<double>("FovOrientation"); set => this.SetField(value); }

            [Field("FovWidth")]
            public double FovWidth { get => this.GetField<double>("FovWidth"); set => this.SetField(value); }

            [Field("Type")]
            public Guid Type { get => this.GetField<Guid>("Type"); set => this.SetField(value); }

            [Field("StateColors")]
            public IList<IStateColor> StateColors { get => this.GetFieldObjectArray<StateColor, IStateColor>("StateColors"); set => this.SetFieldArray(value); }

            public override void InitializeAllFields()
            {
                this.SetField("Guid", Guid.Empty);
                this.SetField("Data", (JToken)"");
                // File and Link are nullable Guids but start as Guid.Empty rather than null.
                this.SetField("File", Guid.Empty);
                this.SetField("Latitude", 0d);
                this.SetField("Link", Guid.Empty);
                this.SetField("Longitude", 0d);
                this.SetField("RelativeHeight", 0d);
                this.SetField("RelativeWidth", 0d);
                this.SetField("Rotation", 0d);
                this.SetField("ShowFov", false);
                this.SetField("FovDistance", 0d);
                this.SetField("FovMaxDistance", 0d);
                this.SetField("FovElevation", 0d);
                this.SetField("FovOrientation", 0d);
                this.SetField("FovWidth", 0d);
                this.SetField("Type", Guid.Empty);
                this.SetFieldArray<IStateColor>("StateColors", new List<IStateColor>());
            }
        }

        /// <summary>
        /// A layer reference with an Id, a display flag and a ZIndex; GetLayersAsync returns a
        /// collection of these.
        /// </summary>
        public class VisibleLayer : FieldObject, IVisibleLayer
        {
            [Field("Id")]
            public Guid Id { get => this.GetField<Guid>("Id"); set => this.SetField(value); }

            [Field("IsDisplayed")]
            public bool IsDisplayed { get => this.GetField<bool>("IsDisplayed"); set => this.SetField(value); }

            [Field("ZIndex")]
            public int ZIndex { get => this.GetField<int>("ZIndex"); set => this.SetField(value); }

            public override void InitializeAllFields()
            {
                this.SetField("Id", Guid.Empty);
                this.SetField("IsDisplayed", false);
                this.SetField("ZIndex", 0);
            }
        }

        /// <summary>
        /// A plain X/Y pair of doubles, used as GeoReference's SourcePoints.
        /// </summary>
        public class Point : FieldObject, IPoint
        {
            [Field("X")]
            public double X { get => this.GetField<double>("X"); set => this.SetField(value); }

            [Field("Y")]
            public double Y { get => this.GetField<double>("Y"); set => this.SetField(value); }

            public override void InitializeAllFields()
            {
                this.SetField("X", 0d);
                this.SetField("Y", 0d);
            }
        }

        /// <summary>
        /// Holds two point lists, SourcePoints as X/Y Point values and TargetPoints as
        /// latitude/longitude Coordinate values, plus an IsValid flag. Nothing here pairs the lists
        /// or compares their lengths. IsValid is a stored value, not computed from the points.
        /// </summary>
        public class GeoReference : FieldObject, IGeoReference
        {
            [Field("TargetPoints")]
            public IList<ICoordinate> TargetPoints { get => this.GetFieldObjectArray<Coordinate, ICoordinate>("TargetPoints"); set => this.SetFieldArray(value); }

            [Field("SourcePoints")]
            public IList<IPoint> SourcePoints { get => this.GetFieldObjectArray<Point, IPoint>("SourcePoints"); set => this.SetFieldArray(value); }

            [Field("IsValid")]
            public bool IsValid { get => this.GetField<bool>("IsValid"); set => this.SetField(value); }

            /// <summary>
            /// Both point lists start empty and IsValid starts false.
            /// </summary>
            public override void InitializeAllFields()
            {
                this.SetFieldArray<ICoordinate>("TargetPoints", new List<ICoordinate>());
                this.SetFieldArray<IPoint>("SourcePoints", new List<IPoint>());
                this.SetField("IsValid", false);
            }
        }

        /// <summary>
        /// A rectangle given by two corner coordinates, BottomRight and TopLeft.
        /// </summary>
        public class LatLngRectangle : FieldObject, ILatLngRectangle
        {
            [Field("BottomRight")]
            public ICoordinate BottomRight { get => this.GetFieldObject<Coordinate, ICoordinate>("BottomRight"); set => this.SetFieldObject(value); }

            [Field("TopLeft")]
            public ICoordinate TopLeft { get => this.GetFieldObject<Coordinate, ICoordinate>("TopLeft"); set => this.SetFieldObject(value); }

            public override void InitializeAllFields()
            {
                // Each corner gets its own Coordinate instance, so the two corners never start out
                // sharing one object, and initializing one leaves the other untouched.
                var value = new Coordinate();
                value.InitializeAllFields();
                this.SetFieldObject("BottomRight", value);
                var value2 = new Coordinate();
                value2.InitializeAllFields();
                this.SetFieldObject("TopLeft", value2);
            }
        }

        /// <summary>
        /// Latitude and Longitude are plain doubles, while Altitude is nullable.
        /// </summary>
        public class Coordinate : FieldObject, ICoordinate
        {
            [Field("Latitude")]
            public double Latitude { get => this.GetField<double>("Latitude"); set => this.SetField(value); }

            [Field("Longitude")]
            public double Longitude { get => this.GetField<double>("Longitude"); set => this.SetField(value); }

            [Field("Altitude")]
            public double? Altitude { get => this.GetField<double?>("Altitude"); set => this.SetField(value); }

            public override void InitializeAllFields()
            {
                this.SetField("Latitude", 0d);
                this.SetField("Longitude", 0d);
                // Altitude starts at 0 rather than null, so a new coordinate holds a numeric
                // altitude.
                this.SetField("Altitude", 0d);
            }
        }

        /// <summary>
        /// A named view made of a scale factor, a center coordinate and a view-area rectangle. It
        /// serves as the shape of both the map's default view and each of its view-area presets.
        /// </summary>
        public class DefaultView : FieldObject, IDefaultView
        {
            [Field("Name")]
            public string Name { get => this.GetField("Name"); set => this.SetField(value); }

            [Field("ScaleFactor")]
            public double ScaleFactor { get => this.GetField<double>("ScaleFactor"); set => this.SetField(value); }

            [Field("Center")]
            public ICoordinate Center { get => this.GetFieldObject<Coordinate, ICoordinate>("Center"); set => this.SetFieldObject(value); }

            [Field("ViewArea")]
            public ILatLngRectangle ViewArea { get => this.GetFieldObject<LatLngRectangle, ILatLngRectangle>("ViewArea"); set => this.SetFieldObject(value); }

            public override void InitializeAllFields()
            {
                this.SetField("Name", (JToken)"");
                this.SetField("ScaleFactor", 0d);
                // Center and ViewArea are built and initialized before being attached.
                // LatLngRectangle's own InitializeAllFields supplies its two corners, so a new
                // view ends up with three fresh Coordinate objects in all.
                var value = new Coordinate();
                value.InitializeAllFields();
                this.SetFieldObject("Center", value);
                var value2 = new LatLngRectangle();
                value2.InitializeAllFields();
                this.SetFieldObject("ViewArea", value2);
            }
        }

        #endregion IFieldObjects

        #region Fields

        /// <summary>
        /// AssociatedArea, MaxZoom, ServerUris, Status and ThumbnailId have only getters, so
        /// through this class they can be read from the stored entity data but not changed;
        /// GeoLocalized, ProviderId and Version also have setters.
        /// </summary>
        [Field("AssociatedArea")]
        public Guid AssociatedArea => this.GetField<Guid>("AssociatedArea");

        [Field("GeoLocalized")]
        public bool GeoLocalized
        {
            get => this.GetField<bool>("GeoLocalized");
            set => this.SetField(value);
        }

        [Field("MaxZoom")]
        public int MaxZoom => this.GetField<int>("MaxZoom");

        [Field("ProviderId")]
        public Guid ProviderId
        {
            get => this.GetField<Guid>("ProviderId");
            set => this.SetField(value);
        }

        [Field("ServerUris")]
        public IList<string> ServerUris => this.GetFieldArray<string>("ServerUris");

        [Field("Status")]
        public string Status => this.GetField("Status");

        [Field("ThumbnailId")]
        public Guid ThumbnailId => this.GetField<Guid>("ThumbnailId");

        [Field("Version")]
        public Guid Version
        {
            get => this.GetField<Guid>("Version");
            set => this.SetField(value);
        }

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a new entity under the "Maps" type name, matching the EntityType attribute on
        /// the class.
        /// </summary>
        public MapEntity() : base("Maps")
        { }

        /// <summary>
        /// Wraps an existing IEntity, passed to the base constructor, so its data can be read
        /// through this class's typed properties and relation methods.
        /// </summary>
        public MapEntity(IEntity source) : base(source)
        { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the default view.
        /// </summary>
        /// <returns>A IDefaultView.</returns>
        public Task<IDefaultView> GetDefaultViewAsync()
        {
            // Reads the "DefaultView" relation as a single DefaultView, returned through
            // IDefaultView. GetGeoReferenceAsync passes false in the same boolean position where
            // this call passes true.
            return this.GetDataRelationAsync<DefaultView, IDefaultView>("DefaultView", true);
        }

        /// <summary>
        /// Gets the geo reference.
        /// </summary>
        /// <returns>A IGeoReference.</returns>
        public Task<IGeoReference> GetGeoReferenceAsync()
        {
            // Same single-object pattern for the "GeoReference" relation, materialized as
            // GeoReference.
            return this.GetDataRelationAsync<GeoReference, IGeoReference>("GeoReference", false);
        }

        /// <summary>
        /// Gets the layers.
        /// </summary>
        /// <returns>An Task&lt;ObservableCollection&lt;IVisibleLayer&gt;&gt;.</returns>
        public Task<ObservableCollection<IVisibleLayer>> GetLayersAsync()
        {
            // Loads the "Layers" relation as VisibleLayer items; unlike the other collection
            // methods, it passes an empty key-field name.
            return this.GetFieldObjectRelationAsync<VisibleLayer, IVisibleLayer>("Layers", "", true, false);
        }

        /// <summary>
        /// Gets the map objects.
        /// </summary>
        /// <returns>An Task&lt;ObservableCollection&lt;IMapObject&gt;&gt;.</returns>
        [FieldValidFlags(0b000100)]
        public Task<ObservableCollection<IMapObject>> GetMapObjectsAsync()
        {
            // Items are keyed by "Guid", MapObject's stored field name, not by its property name
            // GuidValue. Because this parameterless overload exists, a call written as
            // GetMapObjectsAsync() binds here under C# overload rules, not to the
            // optional-parameter overload below.
            return this.GetFieldObjectRelationAsync<MapObject, IMapObject>("MapObjects", "Guid", false, true);
        }

        /// <summary>
        /// Gets the specific maps configurations.
        /// </summary>
        /// <returns>An Task&lt;ObservableCollection&lt;ICustomSpecificMapConfiguration&gt;&gt;.</returns>
        public Task<ObservableCollection<ICustomSpecificMapConfiguration>> GetSpecificMapsConfigurationsAsync()
        {
            // Items are keyed by CustomSpecificMapConfiguration's Id field, and each item carries
            // its own list of CustomMapLayer entries.
            return this.GetFieldObjectRelationAsync<CustomSpecificMapConfiguration, ICustomSpecificMapConfiguration>("SpecificMapsConfigurations", "Id", true, false);
        }

        /// <summary>
        /// Gets the view area presets.
        /// </summary>
        /// <returns>An Task&lt;ObservableCollection&lt;IDefaultView&gt;&gt;.</returns>
        public Task<ObservableCollection<IDefaultView>> GetViewAreaPresetsAsync()
        {
            // Reuses DefaultView for each preset, so every preset has the same fields and nested
            // defaults as the map's default view.
            return this.GetFieldObjectRelationAsync<DefaultView, IDefaultView>("ViewAreaPresets", "Id", true, false);
        }

        /// <summary>
        /// Gets the map object associated to the requested user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>An Task&lt;ObservableCollection&lt;IMapObject&gt;&gt;.</returns>
        [FieldValidFlags(0b000100)]
        public Task<ObservableCollection<IMapObject>> GetMapObjectsAsync(Guid? user = null)
        {
            // Without a user the path stays "mapobjects" with no query string, which is what an
            // explicit GetMapObjectsAsync(null) requests.
            var path = "mapobjects";
            if (user != null)
            {
                // A Guid interpolates in its default hyphenated form, for example
                // 0f8fad5b-d9cb-469f-a165-70867728950e gives
                // "mapobjects?accessuserid=0f8fad5b-d9cb-469f-a165-70867728950e". That form holds
                // only hex digits and hyphens, so the value needs no URL escaping.
                path += $"?accessuserid={user.Value}";
            }

            // Uses the same "Guid" key and the same boolean arguments as the parameterless
            // overload, so items are materialized alike; only the requested relation path differs.
            return this.GetFieldObjectRelationAsync<MapObject, IMapObject>(path, "Guid", false, true);
        }

        #endregion Methods
    }
}
