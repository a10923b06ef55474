/*
 * Keeps the signed-in user's favorite entities in one shared, lazily created instance and stores
 * their ids as a JSON array inside a user setting. Load fetches the user entity through the given
 * client, then LoadFavorites turns the stored ids back into entities. The add and remove methods
 * first change the in-memory Favorites dictionary, then write the full id list back through
 * SaveUserSetting, which picks its update path by the client's REST version. Neither add nor
 * remove reports success unless a user has been loaded.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public static class UserSettingKeys
    {
        /// <summary>
        /// Id of the user setting whose value holds the JSON array of favorite ids; it is parsed
        /// into a Guid on every read and write.
        /// </summary>
        public static string Favorites = "53f55a55-6f11-4828-89e8-c10fc8114478";
    }

    public class UserSettings
    {
        /// <summary>
        /// LimitReached means the list was already full before filtering; WillExceedLimit means the
        /// new ids would push it past FavoritesLimit, so none of them were added.
        /// </summary>
        public enum FavoriteOperationResult
        {
            Succeeded,
            Failed,
            LimitReached,
            WillExceedLimit
        }

        /// <summary>
        /// Count is non-zero only on success, where it is the number of ids added or the number of
        /// ids passed for removal.
        /// </summary>
        public class FavoriteOperationResponse
        {
            public FavoriteOperationResult Result { get; set; }
            public int Count { get; set; }

            public FavoriteOperationResponse(FavoriteOperationResult result, int count)
            {
                Result = result;
                Count = count;
            }

            public FavoriteOperationResponse(FavoriteOperationResult result) : this(result, 0)
            {
            }
        }

        private static UserSettings s_instance;
        private UserEntity _user;
        private IWorkspaceSecurityCenterClient _scClient;

        public const int FavoritesLimit = 30;

        /// <summary>
        /// Created on first access, so every caller shares the same user, client and Favorites
        /// dictionary.
        /// </summary>
        public static UserSettings Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new UserSettings();
                return s_instance;
            }
        }

        public Dictionary<Guid, Entity> Favorites { get; private set; }

        private UserSettings()
        {
            Favorites = new Dictionary<Guid, Entity>();
            _user = null;
        }

        /// <summary>
        /// Returns early, leaving Favorites untouched, when the client is null or the user lookup
        /// returns null. Because the method is async void and LoadFavorites is not awaited, callers
        /// cannot wait for Favorites to be filled.
        /// </summary>
        public async void Load(IWorkspaceSecurityCenterClient scClient)
        {
            _scClient = scClient;
            if (_scClient == null)
            {
                Application.Current.Trace("Warning", "Failed to load user settings", "Client is null");
                return;
            }

            try
            {
                Application.Current.Trace("Debug", "Loading user settings", $"UserId: {_scClient?.IdentityClaims?.UserId}");
                _user = await _scClient.GetEntityAsync<UserEntity>(_scClient.IdentityClaims.UserId);
                if (_user == null)
                {
                    Application.Current.Trace("Warning", "Failed to load user settings", $"Could not retrieve user {_scClient?.IdentityClaims?.UserId}");
                    return;
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while retrieving user info", ex);
            }

            // Also runs after an exception caught above; if _user is still null, LoadFavorites
            // only clears Favorites.
            LoadFavorites().FireAndForget();
        }

        /// <summary>
        /// After this, add and remove calls still change Favorites in memory but return Failed,
        /// because no user is set.
        /// </summary>
        public void Unload()
        {
            _user = null;
            Favorites.Clear();
        }

        public bool IsFavorite(Guid id)
        {
            // Guid.Empty is never a favorite, since AddFavorites skips empty ids.
            if (id == Guid.Empty)
                return false;

            return Favorites.Keys.Contains(id);
        }

        public async Task<FavoriteOperationResponse> AddFavorite(Entity entity)
        {
            if (entity.Id == Guid.Empty)
                return new FavoriteOperationResponse(FavoriteOperationResult.Failed);

            // A one-entry dictionary routes the single entity through the same limit checks and
            // save as a batch.
            return await AddFavorites(new Dictionary<Guid, Entity>() { { entity.Id, entity } });
        }

        public async Task<FavoriteOperationResponse> AddFavorites(Dictionary<Guid, Entity> entities)
        {
            bool hasChanged = false;

            // A full list is rejected before any filtering, even if every given id is already a
            // favorite.
            if (Favorites.Count == FavoritesLimit)
            {
                return new FavoriteOperationResponse(FavoriteOperationResult.LimitReached);
            }

            var toAdd = new Dictionary<Guid, Entity>();
            foreach (var entity in entities)
            {
                // Empty ids and ids already stored are dropped, so duplicates do not count toward
                // the limit.
                if (entity.Key == Guid.Empty || Favorites.ContainsKey(entity.Key))
                    continue;

                toAdd.Add(entity.Key, entity.Value);
            }

            // Example: with 28 favorites and four given ids, one empty and one already stored, two
            // remain and 28 + 2 = 30 passes; three new ids would give 31, and nothing is added.
            if (Favorites.Count + toAdd.Count > FavoritesLimit)
            {
                return new FavoriteOperationResponse(FavoriteOperationResult.WillExceedLimit);
            }

            // The dictionary changes before saving, so the added entries stay in memory even if
            // the save below throws.
            foreach (var entity in toAdd)
            {
                Favorites.Add(entity.Key, entity.Value);
                hasChanged = true;
            }

            if (_user != null && hasChanged)
            {
                try
                {
                    // The whole key set is written, not just the new ids, so the stored setting
                    // mirrors the dictionary.
                    var array = JArray.FromObject(Favorites.Keys);
                    var output = array.ToString();
                    var favoritesId = new Guid(UserSettingKeys.Favorites);

                    await SaveUserSetting(new UserEntity.UserSetting() { Id = favoritesId, Value = output });
                    return new FavoriteOperationResponse(FavoriteOperationResult.Succeeded, toAdd.Count);
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Error occured while writing the user profile", ex);
                    return new FavoriteOperationResponse(FavoriteOperationResult.Failed);
                }
            }

            // Reached when no user is loaded or no new id was given; with no user, the new entries
            // are still in Favorites.
            return new FavoriteOperationResponse(FavoriteOperationResult.Failed);
        }

        public async Task<FavoriteOperationResponse> RemoveFavorite(Entity entity)
        {
            if (entity == null || entity.Id == Guid.Empty)
                return new FavoriteOperationResponse(FavoriteOperationResult.Failed);

            return await RemoveFavorites(new List<Guid>() { entity.Id });
        }

        public async Task<FavoriteOperationResponse> RemoveFavorites(List<Guid> entities)
        {
            // A null or empty list fails without touching the stored setting.
            if (entities == null || !entities.Any())
                return new FavoriteOperationResponse(FavoriteOperationResult.Failed);

            // Ids that are not favorites are skipped; the Count returned on success is still the
            // length of the given list.
            foreach (var entity in entities)
            {
                if (!Favorites.ContainsKey(entity))
                    continue;

                Favorites.Remove(entity);
            }

            try
            {
                if (_user != null)
                {
                    var array = JArray.FromObject(Favorites.Keys);
                    var output = array.ToString();
                    var favoritesId = new Guid(UserSettingKeys.Favorites);

                    await SaveUserSetting(new UserEntity.UserSetting() { Id = favoritesId, Value = output });

                    return new FavoriteOperationResponse(FavoriteOperationResult.Succeeded, entities.Count);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while writing the user profile", ex);
                return new FavoriteOperationResponse(FavoriteOperationResult.Failed);
            }

            return new FavoriteOperationResponse(FavoriteOperationResult.Failed);
        }

        private async Task SaveUserSetting(UserEntity.UserSetting updatedUserSetting)
        {
            // Before REST 2.2 the single setting is written directly by its id.
            if (_scClient.RestVersion < new Version(2,2))
            {
                await _user.SetUserSettingsAsync(updatedUserSetting.Id, updatedUserSetting);
                return;
            }
            // From 2.2 on, the user's setting list is edited in place: the entry with the same id
            // is replaced or the new one is appended, then the user is sent with UpdateAsync and
            // reloaded.
            var userSettings = await _user.GetUserSettingsAsync();
            var userSetting = userSettings.FirstOrDefault(us => us.Id == updatedUserSetting.Id);
            if (userSetting != null)
            {
                userSettings[userSettings.IndexOf(userSetting)] = updatedUserSetting;
            }
            else
            {
                userSettings.Add(updatedUserSetting);
            }

			await _scClient.UpdateAsync(_user);
            await _user.ReloadAsync(false);
        }

        public async Task LoadFavorites()
        {
            try
            {
                // Cleared first, so a failure below leaves the list empty or only partly filled,
                // and a missing or empty setting leaves it empty.
                Favorites.Clear();

                if (_user != null)
                {
                    var settings = await _user.GetUserSettingsAsync();
                    var favoritesId = new Guid(UserSettingKeys.Favorites);

                    var setting = settings?.FirstOrDefault(us => us.Id == favoritesId);
                    if (setting != null && !string.IsNullOrEmpty(setting.Value))
                    {
                        var array = JArray.Parse(setting.Value);

                        // All stored ids are resolved in one call; an entity whose id repeats is
                        // added only once.
                        var entities = await _scClient.GetEntitiesAsync<Entity>(array.ToObject<List<Guid>>());
                        if (entities != null)
                        {
                            foreach (var entity in entities)
                            {
                                if (Favorites.ContainsKey(entity.Id) == false)
                                {
                                    Favorites.Add(entity.Id, entity);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while loading user settings", ex);
            }
        }
    }
}
