/*
 * Represents a mobile application entity on the map, built from either an IMobileMapObject or a
 * MapObject that share one id. PrefetchEntityAsync loads the application entity and the user
 * behind it, stores the map service, and raises Prefetched once; SetRunningStateAsync depends on
 * both the entity and the service from that call and reloads them when the running state changes.
 * TryLoadPictureAsync loads the user's thumbnail through a cache into UserPicture, which raises
 * Invalidated. The field-object members are not supported and throw.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interface;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.Model.MapEntity;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Maps;
using Lantedor.Workspace.Components.Maps;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using IMobileMapObject = Lantedor.Mobile.Interface.IMobileMapObject;

namespace Lantedor.Mobile.Maps
{
    public sealed class MobileMapObject : IEntitiesMapObject, ISourceMapObject, IProvidedMapObject, IClusterableMapObject
    {
        /// <summary>
        /// This stays null until PrefetchEntityAsync succeeds, and while it is null EntitiesIds is
        /// empty and SetRunningStateAsync does nothing.
        /// </summary>
        private MobileApplicationEntity _mobileApplicationEntity;
        private ImageSource _userPicture;
        /// <summary>
        /// This flag keeps prefetches from overlapping. Both PrefetchEntityAsync and
        /// SetRunningStateAsync set it, and both clear it in finally.
        /// </summary>
        private bool _isPrefetching;
        /// <summary>
        /// It is stored on every PrefetchEntityAsync call, even when that call skips the fetch, and
        /// SetRunningStateAsync uses it later.
        /// </summary>
        private IMapService _mapService;

        public Guid GuidValue { get; set; }

        public string Data { get; set; }
        public Guid ProviderId { get; }

        /// <summary>
        /// The link is always the entity id, and assigning it throws.
        /// </summary>
        public Guid? Link
        {
            get { return EntityId; }
            set { throw new NotSupportedException(); }
        }

        public double FovWidth { get; set; }
        /// <summary>
        /// The type is fixed to the mobile application entity type, and assigning it throws.
        /// </summary>
        public Guid Type
        {

            get
            {
                return EntityTypeId.MobileApp;
            }
            set { throw new NotSupportedException(); }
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
        /// The list is empty until IsPrefetched is true, and after that both entries are added as
        /// they are, so User is null here when no user was associated.
        /// </summary>
        public IList<Entity> Entities
        {
            get
            {
                var entities = new List<Entity>();

                if (IsPrefetched)
                {
                    entities.Add(User);
                    entities.Add(_mobileApplicationEntity);
                }

                return entities;
            }
        }

        /// <summary>
        /// This depends on the application entity being loaded rather than on IsPrefetched. For
        /// example, an application with no associated user yields only its own id.
        /// </summary>
        public IList<Guid> EntitiesIds
        {
            get
            {
                var ids = new List<Guid>();
                if (_mobileApplicationEntity != null)
                {
                    if (User != null)
                    {
                        ids.Add(User.Id);
                    }

                    ids.Add(_mobileApplicationEntity.Id);
                }

                return ids;
            }
        }

        public Entity Entity => _mobileApplicationEntity;

        public Guid EntityId { get; }

        public double Heading { get; set; }

        public bool IsClusterable => true;

        public bool IsPrefetched { get; set; }

        public UserEntity User { get; private set; }

        /// <summary>
        /// Invalidated is raised only when the reference actually changes.
        /// </summary>
        public ImageSource UserPicture
        {
            get
            {
                return _userPicture;
            }
            private set
            {
                if (value != _userPicture)
                {
                    _userPicture = value;
                    OnInvalidated();
                }
            }
        }

        public object Source { get; }

        public string Name { get; set; }

        public IList<IStateColor> StateColors { get; set; }
        public event EventHandler Prefetched;

        public Guid? File { get; set; }
        public event EventHandler Invalidated;

        #region Constructors

        /// <summary>
        /// The same guid serves as GuidValue, EntityId and Source, and the heading starts at 0.
        /// </summary>
        public MobileMapObject(Guid providerId, IMobileMapObject mo)
        {
            GuidValue = mo.GuidValue;
            ProviderId = providerId;
            EntityId = mo.GuidValue;
            Source = EntityId;
            Latitude = (mo).Latitude;
            Longitude = (mo).Longitude;
            Heading = 0;
            Name = mo.Name;
        }

        /// <summary>
        /// This overload copies no name, so Name stays null.
        /// </summary>
        public MobileMapObject(Guid providerId, MapObject mo)
        {
            GuidValue = mo.GuidValue;
            ProviderId = providerId;
            EntityId = mo.GuidValue;
            Source = EntityId;
            Latitude = mo.Latitude;
            Longitude = mo.Longitude;
            Heading = 0;
        }
        #endregion

        public void Invalidate()
        {
            OnInvalidated();
        }

        /// <summary>
        /// The call does nothing while a fetch is running, after one has succeeded, or without a
        /// service. The logged user is preferred over the last logged user, and when both are
        /// Guid.Empty, User is null. Errors are traced rather than rethrown, and IsPrefetched stays
        /// false so a later call tries again.
        /// </summary>
        public async Task PrefetchEntityAsync(IMapService mapService)
        {
            _mapService = mapService;
            if (!_isPrefetching && !IsPrefetched && mapService != null)
            {
                try
                {
                    _isPrefetching = true;

                    // Fetch the entity
                    _mobileApplicationEntity = await mapService.PrefetchEntityAsync<MobileApplicationEntity>(EntityId,
                        new[] { "LoggedUser", "LastLoggedUser", "RunningState" });

                    // Fetch the associated user
                    var associatedUser = _mobileApplicationEntity.LoggedUser != Guid.Empty
                        ? _mobileApplicationEntity.LoggedUser
                        : _mobileApplicationEntity.LastLoggedUser;

                    // if associatedUser equals Guid empty, set the user as 'not logged'
                    if(associatedUser != Guid.Empty)
                    {
                        User = await mapService.PrefetchEntityAsync<UserEntity>(associatedUser,
                            new[] { "ThumbnailId", "FirstName", "LastName", "Description" });
                    }
                    else
                    {
                        User = null;
                    }
                    // This sets IsPrefetched and raises Prefetched only on the first success.
                    OnPrefetched();
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("An error has occurred while prefetching", ex, this, nameof(PrefetchEntityAsync));
                }
                finally
                {
                    _isPrefetching = false;
                }

            }

        }

        /// <summary>
        /// The call acts only when the entity is loaded and its state differs. IsPrefetched is
        /// cleared first so that OnPrefetched raises Prefetched again, and if the reload fails it
        /// stays false, so a later PrefetchEntityAsync fetches again.
        /// </summary>
        public async Task SetRunningStateAsync(string runningState)
        {
            try
            {
                if (_mobileApplicationEntity != null && _mobileApplicationEntity.RunningState != runningState)
                {
                    IsPrefetched = false;
                    _isPrefetching = true;
                    await _mobileApplicationEntity.ReloadAsync();

                    // Fetch the associated user
                    var associatedUser = _mobileApplicationEntity.LoggedUser != Guid.Empty
                        ? _mobileApplicationEntity.LoggedUser
                        : _mobileApplicationEntity.LastLoggedUser;

                    User = await _mapService.PrefetchEntityAsync<UserEntity>(associatedUser,
                        new[] { "ThumbnailId", "FirstName", "LastName", "Description" });

                    OnPrefetched();
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while SetRunningState (mobileapplication)", ex, this, nameof(SetRunningStateAsync));
            }
            finally
            {
                _isPrefetching = false;
            }
        }

        /// <summary>
        /// A non-user entity is ignored, but the object is still marked as prefetched, and
        /// Prefetched is not raised.
        /// </summary>
        public void SetEntity(Entity entity)
        {
            if (entity is UserEntity userEntity)
            {
                User = userEntity;
            }

            IsPrefetched = true;
        }

        /// <summary>
        /// This object carries no field configuration, so this member and the other field members
        /// below throw NotSupportedException.
        /// </summary>
        public void LoadFields(JObject config)
        {
            throw new NotSupportedException();
        }

        public void LoadFrom(IFieldObject source)
        {
            throw new NotSupportedException();
        }

        public JObject ToJson(bool camelCase = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The text is "MobileMapObject: " followed by the entity name, or by the id when the
        /// entity is not loaded, or just the type name when the id is empty.
        /// </summary>
        public override string ToString()
        {
            var type = GetType();
            if (Entity != null)
            {
                return type.Name + ": " + Entity.Name;
            }

            if (EntityId != Guid.Empty)
            {
                return $"{type.Name}: {EntityId.ToString()}";
            }

            return type.Name;
        }

        public bool HasField(string fieldName)
        {
            throw new NotSupportedException();
        }

        public string GetField(string fieldName)
        {
            throw new NotSupportedException();
        }

        public T GetField<T>(string fieldName)
        {
            throw new NotSupportedException();
        }

        public void InitializeAllFields()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A picture is loaded only for a user with a non-empty thumbnail id. The cache keyed by
        /// that id and "jpg" is tried first, and on a miss the user's file cache is used and any
        /// non-null content is stored. Without a caching service UserPicture is set to null, and
        /// errors are traced.
        /// </summary>
        public async Task TryLoadPictureAsync(Mobile.Interfaces.Services.ICachingService cachingService)
        {
            if (User != null)
            {
                try
                {
                    var pictureId = User.ThumbnailId;
                    if (pictureId != Guid.Empty)
                    {
                        ImageSource imageSource = null;
                        var entityKey = new Mobile.Interfaces.Services.EntityCacheKey(pictureId, "jpg");
                        if (cachingService != null)
                        {
                            // when the entity is not in the cache, this call return null.
                            var imageContent = await cachingService.TryRetrieveAsync(entityKey);
                            if (imageContent == null)
                            {
                                var netCloneItem = await User.GetFilesCacheAsync(pictureId);
                                imageContent = netCloneItem.Data; // the content of a jpg

                                // save the entity in the cache
                                if (imageContent != null)
                                {
                                    await cachingService.InsertAsync(entityKey, imageContent);
                                }
                            }
                            imageSource = imageContent.ToImageSource();
                        }
                        UserPicture = imageSource;
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Error occured while retrieving user's picture", ex, null, nameof(TryLoadPictureAsync));
                }
            }
        }

        #region Event Handlers

        private void OnInvalidated()
        {
            // Listeners are notified with empty arguments, and nothing happens when there are
            // none.
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        private void OnPrefetched()
        {
            if (!IsPrefetched)
            {
                IsPrefetched = true;
                Prefetched?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
