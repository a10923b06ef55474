/*
 * Represents a patroller on the map, built either from a mobile map object or from an SDK map
 * object, and holds its position, provider id and entity id. The entity is filled in later, either
 * by PrefetchEntityAsync or by SetEntity. Two flags keep the prefetch from overlapping or
 * repeating, and Prefetched is raised once. Invalidate raises Invalidated. ToString uses the
 * loaded entity's name first, then the entity id, then the type name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Resources;
using Lantedor.Sdk;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.Model.MapEntity;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Maps
{
    public sealed class PatrollerMapObject : IEntityMapObject, ISourceMapObject, IProvidedMapObject, IMapObject, IFieldObject, IClusterableMapObject
    {
	    /// <summary>
	    /// Registry-format GUID string, parsed once into TypeIdentifier, which the Type getter
	    /// returns.
	    /// </summary>
	    public const string TypeString = "{741C22C8-3E1C-4E0C-932B-5610ABF0B96C}";
	    public static readonly Guid TypeIdentifier = new Guid(TypeString);

        ///////////////////////////////////////////////////////////////////////
        // Declarations
        ///////////////////////////////////////////////////////////////////////

        private bool _isPrefetching;
        /// <summary>
        /// _isPrefetching is true only while a fetch is awaiting. _isPrefetched is set by
        /// OnPrefetched and never cleared, so each instance fetches its entity at most once.
        /// </summary>
        private bool _isPrefetched;


        ///////////////////////////////////////////////////////////////////////
        // Constructors
        ///////////////////////////////////////////////////////////////////////

        public PatrollerMapObject(Guid providerId, IMobileMapObject mo)
        {
            // The mobile object's id becomes both the map id and the entity id, and its name is
            // copied.
            GuidValue = mo.GuidValue;
            ProviderId = providerId;
            EntityId = mo.GuidValue;
            Source = EntityId;
            Latitude = mo.Latitude;
            Longitude = mo.Longitude;
            Name = mo.Name;
        }

        public PatrollerMapObject(Guid providerId, MapObject patroller)
        {
            // A fresh GuidValue is made on every call. Two instances built from the same patroller
            // therefore share EntityId but differ in GuidValue, and Name stays null.
            GuidValue = Guid.NewGuid();
            ProviderId = providerId;
            EntityId = patroller.GuidValue;
            Source = EntityId;
            Latitude = patroller.Latitude;
            Longitude = patroller.Longitude;
        }



        ///////////////////////////////////////////////////////////////////////
        // Properties
        ///////////////////////////////////////////////////////////////////////

        public Guid GuidValue { get; set; }

        public event EventHandler Invalidated;

        public string Data { get; set; }

        public Guid ProviderId { get; }

        public Guid? Link
        {
            // Wraps EntityId as a nullable value, so the getter never returns null.
            get => EntityId;
            set => throw new NotImplementedException();
        }

        public double FovWidth { get; set; }

        public Guid Type
        {
            get => TypeIdentifier;
            set => throw new NotImplementedException();
        }

        public double Longitude { get; set; }

        public double RelativeHeight { get; set; }

        public double RelativeWidth { get; set; }

        public double Rotation { get; set; }

        public bool ShowFov { get; set; }

        public double FovDistance { get; set; }

        public double FovMaxDistance { get; set; }

        public double FovElevation { get; set; }

        public double FovOrientation { get; set; }

        public double Latitude { get; set; }

        /// <summary>
        /// Stays null until PrefetchEntityAsync completes or SetEntity is called.
        /// </summary>
        public Entity Entity { get; private set; }

        public Guid EntityId { get; }

        public event EventHandler Prefetched;

        public bool IsClusterable => true;

        public bool IsPrefetched => _isPrefetched;

        public object Source { get; }

        public string Name { get; }


        ///////////////////////////////////////////////////////////////////////
        // Methods
        ///////////////////////////////////////////////////////////////////////

        public void Invalidate()
        {
            OnInvalidated();
        }

        public async Task PrefetchEntityAsync(IMapService mapService)
        {
            // A call made while a fetch is in flight, or after one succeeded, returns at once
            // without fetching.
            if (!_isPrefetching && !_isPrefetched)
            {
                try
                {
                    _isPrefetching = true;

                    // Only the Name and Description fields are requested.
                    Entity = await mapService.PrefetchEntityAsync<Entity>(
                        EntityId,
                        new[]
                        {
                            "Name",
                            "Description",
                        });

                    // This is reached only if the await did not throw. On failure _isPrefetched
                    // stays false, so a later call tries again.
                    OnPrefetched();
                }
                finally
                {
                    // Cleared in finally so that a failed fetch does not block later attempts.
                    _isPrefetching = false;
                }
            }
        }

        /// <summary>
        /// Rejects null and any entity whose Id differs from EntityId. It neither sets
        /// _isPrefetched nor raises Prefetched, so a later PrefetchEntityAsync still fetches.
        /// </summary>
        public void SetEntity(Entity entity)
        {
            if (entity == null) 
                throw new ArgumentNullException();

            if (entity.Id != EntityId) 
                throw new InvalidOperationException("The entity id doesn't match");

            Entity = entity;
        }

        public Task SetRunningStateAsync(string runningState)
        {
            return Task.CompletedTask;
        }

        public IList<IStateColor> StateColors { get ; set; }

        public Guid? File { get; set; }

        public void LoadFields(JObject config)
        {
            throw new NotImplementedException();
        }

        public void LoadFrom(IFieldObject source)
        {
            throw new NotImplementedException();
        }

        public JObject ToJson(bool camelCase = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// With an entity named "P1" this gives "PatrollerMapObject: P1". With no entity it gives
        /// the type name, a colon and EntityId. With no entity and an empty id it gives just the
        /// type name.
        /// </summary>
        public override string ToString()
        {
            Type thisType = GetType();
            if (Entity != null)
            {
                return thisType.Name + ": " + Entity.Name;
            }
            else if (EntityId != Guid.Empty)
            {
                return string.Format("{0}: {1}", thisType.Name, EntityId);
            }
            else
            {
                return thisType.Name;
            }
        }

        private void OnInvalidated()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        private void OnPrefetched()
        {
            // The guard makes repeated calls raise Prefetched only on the first call.
            if (!_isPrefetched)
            {
                _isPrefetched = true;
                Prefetched?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool HasField(string fieldName)
        {
            throw new NotImplementedException();
        }

        public string GetField(string fieldName)
        {
            throw new NotImplementedException();
        }

        public T GetField<T>(string fieldName)
        {
            throw new NotImplementedException();
        }

        public void InitializeAllFields()
        {
            throw new NotImplementedException();
        }
    }
}
