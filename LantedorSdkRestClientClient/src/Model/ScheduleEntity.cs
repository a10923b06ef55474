#pragma warning disable 1591

using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Class ScheduleEntity. Represents a Schedule (ScheduleEntity) in the Lantedor.Sdk.Rest.Client.Client.Model namespace.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Model.Entity" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IScheduleEntity" />
    [EntityType("Schedules", typeof(IScheduleEntity), typeof(ScheduleEntity))]
    public class ScheduleEntity : Entity, IScheduleEntity
    {
        /// <summary>
        /// Gets or sets the coverage type field for the Schedule.
        /// Type of coverage (and opposite) for all windows of the schedule. Default is Mixed.
        /// </summary>
        [Field("CoverageType")]
        public string CoverageType
        {
            // Kept as a raw string, so values sent to the server are not checked on the client.
            get { return GetField("CoverageType"); }
            set { this.SetField(value, "CoverageType"); }
        }

        /// <summary>
        /// Gets or sets the data field for the Schedule.
        /// The data buffer of the schedule window.
        /// </summary>
        [Field("Data")]
        public string Data
        {
            get { return GetField("Data"); }
            set { this.SetField(value, "Data"); }
        }

        /// <summary>
        /// Gets the is archiver friendly field for the Schedule.
        /// Flag that indicates whether a schedule is recognized by the archiver server (1) or not (0).
        /// </summary>
        [Field("IsArchiverFriendly")]
        public bool IsArchiverFriendly
        {
            // Read-only: the value comes only from the server.
            get { return GetField<bool>("IsArchiverFriendly"); }
        }
    
        /// <summary>
        /// Gets or sets the schedule type field for the Schedule.
        /// Type of schedule: period of dates in a year, week, one-time, or mixture of two.
        /// </summary>
        [Field("ScheduleType")]
        public string ScheduleType
        {
            get { return GetField("ScheduleType"); }
            set { this.SetField(value, "ScheduleType"); }
        }

        /// <summary>
        /// Default constructor for Schedule
        /// </summary>
        public ScheduleEntity() : base("Schedules")
        {
        }

        /// <summary>
        /// Constructor for Schedule from base Entity
        /// </summary>
        /// <param name="source">Entity to copy information from</param>
        public ScheduleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets the access point rules field for the Schedule.
        /// The list of access point rules that are scheduled by this schedule.
        /// </summary>
        [FieldValidFlags(16u)]
        public Task<ObservableCollection<IEntity>> GetAccessPointRulesAsync(IQueryFilter query = null)
        {
            // Returns related access point rules as plain entities, filtered by query when one is
            // given.
            return GetGuidRelationAsync("AccessPointRules", "Id", true, query);
        }

        /// <summary>
        /// Check if time is included in schedule window
        /// </summary>
        /// <param name="time">Time to check (yyyy-mm-ddTHH:mm:ss)</param>
        /// <param name="token">Cancellation token. Used to cancel async tasks.</param>
        /// <returns>True if the time is in the schedule, false otherwise</returns>
        public Task<bool> IsTimeCoverAsync(DateTime time, CancellationToken? token = null)
        {
            FieldObject arguments = new FieldObject();
            // The time is sent as the "Time" field of the JSON request body.
            arguments.SetField("Time", time);
            return ExecuteRequestTransactionAsync("IsTimeCover", "POST", arguments.ToJson(), response =>
            {
                // Both 200 and 201 count as success for this call.
                if ((response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK))
                {
                    var responseObject = JObject.Parse(response.Body);
                    // Value is read directly, so a missing isTimeCover token in a success body is
                    // not handled here.
                    return Task.FromResult(responseObject.SelectBoolToken("isTimeCover").Value);
                }
                // Any other status throws, so a failed call is not mistaken for a time outside
                // the schedule.
                throw new RestResponseException(new RestResponse(response.StatusCode), null);
            }, token);
        }

        /// <summary>
        /// Normalize Flattened Dates
        /// </summary>
        /// <param name="time">Time to start (yyyy-mm-dd)</param>
        /// <param name="token">Cancellation token. Used to cancel async tasks.</param>
        /// <returns>List of Date Ranges</returns>
        public Task<List<IDateRange>> NormalizeFlattenedDatesAsync(DateTime time, CancellationToken? token = null)
        {
            FieldObject arguments = new FieldObject();
            arguments.SetField("Time", time);
            return ExecuteRequestTransactionAsync("NormalizeFlattenedDates", "POST", arguments.ToJson(), response =>
            {
                if ((response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK))
                {
                    List<IDateRange> parser = new List<IDateRange>();

                    // The data is encapsulated in an array
                    var rangeArray = response.GetFieldFromResponse<JArray>("Range");
                    foreach (var range in rangeArray)
                    {
                        DateRange dateRange = new DateRange();
                        dateRange.LoadFields((JObject)range);
                        parser.Add(dateRange);
                    }

                    return Task.FromResult(parser);
                }

                // As in IsTimeCoverAsync, a failed status here throws instead of returning an
                // empty list.
                throw new RestResponseException(new RestResponse(response.StatusCode), null);
            }, token);
        }

        public class DateRange : FieldObject, IDateRange
        {
            /// <summary>
            /// Gets the start field for the 'DateRange'.
            /// Starting date of the range
            /// </summary>
            [Field("Start")]
            public DateTime Start
            {
                get { return GetField<DateTime>("Start"); }
                set { this.SetField(value, "Start"); }
            }

            /// <summary>
            /// Gets the end field for the 'DateRange'.
            /// Ending date of the range
            /// </summary>
            [Field("End")]
            public DateTime End
            {
                get { return GetField<DateTime>("End"); }
                set { this.SetField(value, "End"); }
            }

            /// <summary>
            /// Initializes all fields of the FieldObject.
            /// Used to make sure we can keep track which fields have been loaded from the server and which have not.
            /// </summary>
            public override void InitializeAllFields()
            {
                // Unlike the other field objects, this does not call the base initializer; both
                // dates default to DateTime.MinValue when not loaded.
                this.SetField("Start", DateTime.MinValue);
                this.SetField("End", DateTime.MinValue);
            }
        }

    }
}
