/*
 * Collects the cameras reachable from a set of entities, either directly or through sequences,
 * tile layouts, doors, areas and intrusion areas. The public method starts a recursive pass in
 * which QueryCamerasAsync sorts entities into cameras and ids still to resolve. Those ids are
 * loaded through the client with the camera field list, and one more non-recursive pass extracts
 * cameras from them. The results are merged and reduced to one camera per Id, and both passes
 * share the field array built in the constructor.
 */
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Lantedor.Mobile.Core;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Extract Cameras from entities.
    /// </summary>
    public class CameraExtractorService : ICameraExtractorService
    {
        private readonly string[] _cameraFields;
        private readonly IWorkspaceSecurityCenterClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraExtractorService"/> class.
        /// </summary>
        /// <param name="client">The <see cref="IWorkspaceSecurityCenterClient"/> instance.</param>
        public CameraExtractorService(IWorkspaceSecurityCenterClient client)
        {
            _client = client;
            // Create our required Fields list containing our camera-specific fields, starting
            // from the defaults returned by the connection.
            FieldList fieldList = new FieldList(client.DefaultFields);
            fieldList.AddField(@"HiddenFromUI", @"IsFederatedDirectory", @"CameraSubType", @"ThumbnailId",
                    @"UrlDisplayMode", @"RunningState", @"RecordingState", @"EncryptionEnabled",
                    @"Maintenance");
            // Built once and reused by every query, so loaded cameras carry these extra state
            // fields alongside the connection defaults.
            _cameraFields = fieldList.ToArray();
        }

        /// <inheritdoc/>
        public Task<IEnumerable<ICameraEntity>> ExtractCamerasAsync(IEnumerable<IEntity> entities, CancellationToken cancellationToken = default) =>
            ExtractCamerasAsync(entities, true, cancellationToken);

        /// <summary>
        /// Cancellation is checked only here and after both passes, and the token is not handed to
        /// the queries. Other errors are traced and swallowed, so the caller gets whatever cameras
        /// were gathered before the failure, not yet deduplicated.
        /// </summary>
        private async Task<IEnumerable<ICameraEntity>> ExtractCamerasAsync(IEnumerable<IEntity> entities, bool recursive = false, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var cameras = new List<ICameraEntity>();

            try
            {
                var camerasResult = await QueryCamerasAsync(entities, _cameraFields);

                cameras.AddRange(camerasResult.Entities);
                // Recursion goes only one level deep, because the nested call passes recursive
                // false and never fetches the ids it finds. For example, an area holding camera C1
                // and tile layout T gives cameras [C1] and sub ids [T]. The second pass loads T
                // and records its content ids, but the cameras behind those ids are not returned.
                if (recursive && camerasResult.SubEntities.Any())
                {
                    var subEntities = await _client.GetEntitiesAsync<IEntity>(camerasResult.SubEntities, _cameraFields);
                    cameras.AddRange(await ExtractCamerasAsync(subEntities, recursive: false, cancellationToken));
                }

                cancellationToken.ThrowIfCancellationRequested();

                // Runs inside the try, so a failure earlier skips it. Cameras reached through
                // several containers collapse here to one per Id.
                cameras = cameras.Distinct(new CameraEntityEqualityComparer()).ToList();
            }
            catch (OperationCanceledException)
            {
                Application.Current.Trace("Debug", $"{nameof(ExtractCamerasAsync)} operation cancelled by user.", string.Empty, this, nameof(ExtractCamerasAsync));
                // Rethrown after tracing so callers still see the cancellation; otherwise the
                // general catch below would swallow it.
                throw;
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error occured while extracting cameras from entities", e, this, nameof(ExtractCamerasAsync));
            }

            return cameras;
        }

        private async Task<CameraEntitiesResult> QueryCamerasAsync(IEnumerable<IEntity> entities, params string[] cameraFields)
        {
            var cameras = new List<ICameraEntity>();
            var subEntities = new List<Guid>();
            // One transaction per call, disposed when the loop ends. The callbacks below fill the
            // two shared lists when the transaction executes.
            using (Transaction transaction = _client.CreateTransaction())
            {
                // Passed to the door and area member queries so camera members come back with the
                // same fields as directly loaded cameras.
                var cameraFieldsFilter = new QueryFilter(cameraFields);
                
                foreach (var entity in entities)
                {
                    // Case order decides the outcome: an entity that is a camera is taken as a
                    // camera before any container case is tried. Entities that match no case are
                    // ignored.
                    switch (entity)
                    {
                        case ICameraEntity camera: // one entity generating one camera
                            cameras.Add(camera);
                            break;
                        // Sequence members yield only camera ids, and the recursive pass loads
                        // those ids and turns them into cameras.
                        case ISequenceEntity sequence: // one entity generating multiple entities, one of which could be a camera
                            await transaction.QueueAsync(sequence.GetSequenceMembersAsync(),
                                (members) =>
                                         {
                                             if (members != null)
                                             {
                                                 var memberIds = members.Select(member => member.CameraId);
                                                 subEntities.AddRange(memberIds);
                                             }

                                             return Task.CompletedTask;
                                         });
                            break;
                        case ITileLayoutEntity tileLayout: // one entity generating multiple entities, one of which could be a camera
                            await transaction.QueueAsync(tileLayout.GetContentAsync(),
                                (content) =>
                                         {
                                             if (content != null)
                                             {
                                                 subEntities.AddRange(content.Entities);
                                             }

                                             return Task.CompletedTask;
                                         });
                            break;
                        // Only the camera members of a door are kept; other members are not
                        // followed.
                        case IDoorEntity door: // link between a door and a camera
                            await transaction.QueueAsync(door.GetMembersAsync(cameraFieldsFilter),
                                (members) =>
                                        {
                                            if (members != null)
                                            {
                                                cameras.AddRange(members.OfType<ICameraEntity>());
                                            }

                                            return Task.CompletedTask;
                                        });
                            break;
                        // Camera members are kept now, and every other member's id is queued for
                        // the next pass, so cameras in nested areas can be found one level down.
                        case IAreaEntity area: // one entity generating multiple entities, one of which could be a camera
                            await transaction.QueueAsync(area.GetMembersAsync(cameraFieldsFilter),
                                (members) =>
                                        {
                                            if (members != null)
                                            {
                                                var cameraMembers = members.OfType<ICameraEntity>();
                                                var nonCameraMembers = members.Except(cameraMembers);

                                                cameras.AddRange(members.OfType<ICameraEntity>());
                                                subEntities.AddRange(nonCameraMembers.Select(member => member.Id));
                                            }

                                            return Task.CompletedTask;
                                        });
                            break;
                        case IIntrusionAreaEntity intrusionArea: // one entity generating multiple entities, one of which could be a camera
                            await transaction.QueueAsync(intrusionArea.GetMembersAsync(cameraFieldsFilter),
                                (members) =>
                                        {
                                            if (members != null)
                                            {
                                                var cameraMembers = members.OfType<ICameraEntity>();
                                                var nonCameraMembers = members.Except(cameraMembers);

                                                cameras.AddRange(members.OfType<ICameraEntity>());
                                                subEntities.AddRange(nonCameraMembers.Select(member => member.Id));
                                            }

                                            return Task.CompletedTask;
                                        });
                            break;
                    }

                    // Executing after each entity runs that entity's queued request and its
                    // callback before the next entity is examined.
                    await transaction.ExecuteAsync();
                }
            }

            return new CameraEntitiesResult(cameras, subEntities);
        }
    }
}
