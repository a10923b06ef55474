/*
 * Models an area record whose typed properties all read and write through the inherited GetField
 * and SetField helpers, tagged with field names and destination flags. The async methods load
 * related entities through the base relation helpers, and CreateMapAsync posts a Map payload in a
 * request transaction and returns the new map's id. GetRecursiveMembers walks nested areas level
 * by level, fetching each area through Client and collecting members of the requested types. The
 * nested AccessPointGroupThreatLevelMapping and Map classes are field objects: the first is the
 * element type returned for threat-level mappings, the second is the payload type for map
 * creation.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Ties the AREAS entity type constant to both the IAreaEntity interface and this concrete
    /// class.
    /// </summary>
    [EntityType(Constants.EntityTypes.AREAS, typeof(IAreaEntity), typeof(AreaEntity))]
    public class AreaEntity : Entity, IAreaEntity
    {
        [Field("AccessControlSupport")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool AccessControlSupport
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("AccessPermissionLevel")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.ThreatLevels)]
        public int AccessPermissionLevel
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("AntipassbackMode")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public string AntipassbackMode
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("AntipassbackSchedule")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public Guid AntipassbackSchedule
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("AntipassbackStrict")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool AntipassbackStrict
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("AntipassbackTimeout")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public int AntipassbackTimeout
        {
            get => GetField<int>();
            set => SetField(value);
        }

        /// <summary>
        /// Get-only property, so this class offers no way to assign CaptiveAccessPoint; the same
        /// holds for EntryAccessPoint, ExitAccessPoint and the four intrusion access point
        /// properties below.
        /// </summary>
        [Field("CaptiveAccessPoint")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid CaptiveAccessPoint => GetField<Guid>();

        [Field("Duress")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool Duress
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("EnforceVisitorEscortRules")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool EnforceVisitorEscortRules
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("EntryAccessPoint")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid EntryAccessPoint => GetField<Guid>();

        [Field("ExitAccessPoint")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid ExitAccessPoint => GetField<Guid>();

        [Field("FirstInRuleForAccessRulesApplySchedule")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public Guid FirstInRuleForAccessRulesApplySchedule
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("FirstInRuleForAccessRulesEnabled")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool FirstInRuleForAccessRulesEnabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("FirstInRuleForUnlockSchedulesEnabled")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool FirstInRuleForUnlockSchedulesEnabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("FirstInRuleUnlockScheduleOffset")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public TimeSpan FirstInRuleUnlockScheduleOffset
        {
            get => GetField<TimeSpan>();
            set => SetField(value);
        }

        [Field("InheritEnforceVisitorEscortRules")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public bool InheritEnforceVisitorEscortRules
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("IntrusionAccessPointIn")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid IntrusionAccessPointIn => GetField<Guid>();

        [Field("IntrusionAccessPointOut")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid IntrusionAccessPointOut => GetField<Guid>();

        [Field("IntrusionArmingAccessPoint")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid IntrusionArmingAccessPoint => GetField<Guid>();

        [Field("IntrusionDisarmingAccessPoint")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.AccessManager)]
        public Guid IntrusionDisarmingAccessPoint => GetField<Guid>();

        /// <summary>
        /// Unlike most fields here, IsFederatedDirectory carries no FieldValidFlags attribute and
        /// is read-only.
        /// </summary>
        [Field("IsFederatedDirectory")]
        public bool IsFederatedDirectory => GetField<bool>();

        /// <summary>
        /// Link, like PeopleCountOwner below, has a Field attribute but no FieldValidFlags
        /// attribute.
        /// </summary>
        [Field("Link")]
        public Guid Link
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        [Field("MaxOccupancyLimit")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public int MaxOccupancyLimit
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("MaxOccupancyMode")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public string MaxOccupancyMode
        {
            get => GetField();
            set => SetField(value);
        }

        [Field("PeopleCountEnabled")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.PeopleCounting)]
        public bool PeopleCountEnabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("PeopleCountOwner")]
        public bool PeopleCountOwner
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        [Field("ThreatLevel")]
        [FieldValidFlags(ClientSdk.EntityDestinationFlags.ThreatLevels)]
        public Guid ThreatLevel
        {
            get => GetField<Guid>();
            set => SetField(value);
        }

        /// <summary>
        /// A new, empty area is created under the AREAS entity type constant.
        /// </summary>
        public AreaEntity() : base(Constants.EntityTypes.AREAS) { }

        /// <summary>
        /// Builds an area from an existing entity, handing the source to the base constructor.
        /// </summary>
        public AreaEntity(IEntity source) : base(source) { }

        public Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null)
        {
            // Passes true as the third argument to GetGuidRelationAsync, where every other Guid
            // relation getter in this class passes false.
            return GetGuidRelationAsync("AccessPoints", "Id", true, query);
        }

        public Task<Guid> CreateMapAsync(IMap value, CancellationToken? token = default(CancellationToken?))
        {
            // Maps the REST response to the id of the created map: a Created or OK status parses
            // the body as JSON and reads its Id token, and any other status yields Guid.Empty, so
            // callers must check for Guid.Empty instead of expecting an exception.
            Func<IRestResponse, Task<Guid>> result =
                response =>
                {
                    if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                    {
                        var jToken = JObject.Parse(response.Body);
                        return Task.FromResult(jToken.SelectGuidToken("Id").Value);
                    }

                    return Task.FromResult(Guid.Empty);
                };
            // The cast requires value to also implement IFieldObject; an IMap that does not would
            // throw InvalidCastException before any request is sent.
            return ExecuteRequestTransactionAsync("CreateMap", "POST", ((IFieldObject)value).ToJson(false), result, token);
        }


        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public Task<ObservableCollection<IEntity>> GetFirstInRuleBypassListAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("FirstInRuleBypassList", "Id", false, query);
        }

        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Directory)]
        public Task<ObservableCollection<IEntity>> GetFirstInRuleSupervisorsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("FirstInRuleSupervisors", "Id", false, query);
        }

        public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Members", "Id", false, query);
        }

        [FieldValidFlags(ClientSdk.EntityDestinationFlags.Clients)]
        public Task<ObservableCollection<IAccessPointGroupThreatLevelMapping>> GetThreatLevelMappingsAsync()
        {
            // The relation is loaded as concrete AccessPointGroupThreatLevelMapping objects and
            // exposed through their interface, with "ThreatLevelId" passed as the key field.
            return GetFieldObjectRelationAsync<AccessPointGroupThreatLevelMapping, IAccessPointGroupThreatLevelMapping>("ThreatLevelMappings", "ThreatLevelId", false, false);
        }

        /// <summary>
        /// Breadth-first walk over nested areas that returns each distinct member whose EntityType
        /// is listed in types. Example: area A holds area B and door D, and B holds A and D; with
        /// types set to doors only, the first pass adds D and queues B, and the second pass skips D
        /// as a duplicate and A as already visited, so the result is just D. It makes two
        /// sequential awaited calls per visited area and takes no cancellation token.
        /// </summary>
        public async Task<List<IEntity>> GetRecursiveMembers(List<string> types)
        {
            IDictionary<Guid, IEntity> children = new Dictionary<Guid, IEntity>();
            // allAreas holds every area ever queued, seeded with this area's own id, so cycles and
            // areas reached by two paths are each fetched only once.
            var allAreas = new HashSet<Guid>();
            var areas = new List<Guid>();
            allAreas.Add(Id);
            areas.Add(Id);
            do
            {
                var subAreas = new List<Guid>();
                foreach (var id in areas)
                {
                    // Each area, including this one, is fetched again through Client rather than
                    // using the current instance.
                    var area = await Client.GetEntityAsync<IAreaEntity>(id);
                    var filter = new QueryFilter();
                    filter.EntityTypes.AddRange(types);
                    // Areas are always requested so the walk can descend, even when the caller did
                    // not ask for them; if types is empty, only areas come back, the whole tree is
                    // still walked and the result is empty.
                    if (!filter.EntityTypes.Contains(Constants.EntityTypes.AREAS))
                    {
                        filter.EntityTypes.Add(Constants.EntityTypes.AREAS);
                    }
                    var members = await area.GetMembersAsync(filter);
                    foreach (var member in members)
                    {
                        // Areas are added to the result only when the caller listed AREAS in
                        // types; the check uses the caller's list, not the widened filter.
                        if (types.Contains(member.EntityType))
                        {
                            // Duplicate members found through several areas keep their first
                            // instance.
                            if (!children.ContainsKey(member.Id))
                            {
                                children.Add(member.Id, member);
                            }
                        }

                        if (member.EntityType == Constants.EntityTypes.AREAS)
                        {
                            if (!allAreas.Contains(member.Id))
                            {
                                subAreas.Add(member.Id);
                                allAreas.Add(member.Id);
                            }
                        }
                    }
                }
                // The loop ends when a level discovers no area that has not been seen before.
                areas = subAreas;
            } while (areas.Count > 0);

            // Result order follows Dictionary enumeration, which is not a documented order.
            return children.Values.ToList();
        }

        public class AccessPointGroupThreatLevelMapping : FieldObject, IAccessPointGroupThreatLevelMapping
        {
            [Field("AccessPointGroupId")]
            public Guid AccessPointGroupId
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            [Field("ThreatLevelId")]
            public Guid ThreatLevelId
            {
                get => GetField<Guid>();
                set => SetField(value);
            }

            [Field("XmlInfo")]
            public string XmlInfo
            {
                get => GetField();
                set => SetField(value);
            }

            /// <summary>
            /// Resets all three fields to Guid.Empty and empty strings rather than leaving them
            /// unset.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("AccessPointGroupId", Guid.Empty);
                SetField("ThreatLevelId", Guid.Empty);
                SetField("XmlInfo", string.Empty);
            }
        }

        /// <summary>
        /// Payload for CreateMapAsync, which serializes it through IFieldObject.ToJson.
        /// </summary>
        public class Map : FieldObject, IMap
        {
            [Field("Provider")]
            public Guid? Provider
            {
                get => GetField<Guid?>();
                set => SetField(value);
            }

            [Field("FileExtension")]
            public string FileExtension
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("FileData")]
            public string FileData
            {
                get => GetField();
                set => SetField(value);
            }

            [Field("ZoomLevel")]
            public int? ZoomLevel
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("Resolution")]
            public int? Resolution
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            [Field("ScaleFactor")]
            public int? ScaleFactor
            {
                get => GetField<int?>();
                set => SetField(value);
            }

            /// <summary>
            /// Although Provider and the numeric properties are nullable, initialization assigns
            /// Guid.Empty and 0, so a freshly initialized map reports non-null values.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Provider", Guid.Empty);
                SetField("FileExtension", string.Empty);
                SetField("FileData", string.Empty);
                SetField("ZoomLevel", 0);
                SetField("Resolution", 0);
                SetField("ScaleFactor", 0);
            }
        }
    }
}
