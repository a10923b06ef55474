/*
 * Turns the rows of an alarm report reply into typed alarm instances. ParseSpecificResponse reads
 * each row from GetRows by position into an AlarmInstance, and GetResults exposes them as report
 * instance results. The mapping depends only on cell positions 0 to 20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// The alarm instances of an <see cref="AlarmReport"/>, one row an instance, its cells in the order of <see cref="IAlarmInstance"/>.
    /// </summary>
    public class AlarmReportResult : ReportResult, IAlarmReportResult
    {
        /// <summary>
        /// The setter is private, so only parsing swaps in a new list.
        /// </summary>
        public List<IAlarmInstance> AlarmInstances { get; private set; } = new List<IAlarmInstance>();

        public AlarmReportResult()
        {
        }

        public AlarmReportResult(JObject obj) : base(obj)
        {
        }

        public override IList<IReportInstanceResult> GetResults()
        {
            // Returns a fresh list on each call, so a caller's edits do not reach AlarmInstances.
            return AlarmInstances.Cast<IReportInstanceResult>().ToList();
        }

        protected override void ParseSpecificResponse(JObject body)
        {
            // Starting over means that after a second parse the list holds only the latest reply's
            // instances.
            AlarmInstances = new List<IAlarmInstance>();
            foreach (List<JToken> row in GetRows(body))
            {
                // Cells 0 to 20 fill the instance, and a row shorter than 21 cells makes the List
                // indexer throw ArgumentOutOfRangeException. For example, cell 11 is read as a
                // byte OfflinePeriod, whereas the access control report reads its OfflinePeriod
                // from cell 18 as an int.
                AlarmInstances.Add(new AlarmInstance
                {
                    InstanceID = row[0].ToSafeValue<int>(),
                    Guid = row[1].ToSafeValue<Guid>(),
                    TriggerTime = row[2].ToSafeValue<DateTime>(),
                    TriggerEntity = row[3].ToSafeValue<Guid>(),
                    TriggerEvent = row[4].ToSafeValue<string>(),
                    CustomEventId = row[5].ToSafeValue<int>(),
                    CreationTime = row[6].ToSafeValue<DateTime>(),
                    AckTime = row[7].ToSafeValue<DateTime>(),
                    AckBy = row[8].ToSafeValue<Guid>(),
                    AckReason = row[9].ToSafeValue<string>(),
                    ExternalInstanceID = row[10].ToSafeValue<int>(),
                    OfflinePeriod = row[11].ToSafeValue<byte>(),
                    TriggerEventSubType = row[12].ToSafeValue<int>(),
                    State = row[13].ToSafeValue<string>(),
                    InvestigatedBy = row[14].ToSafeValue<Guid>(),
                    InvestigatedTime = row[15].ToSafeValue<DateTime>(),
                    HasSourceCondition = row[16].ToSafeValue<bool>(),
                    DynamicContent = row[17].ToSafeValue<string>(),
                    Priority = row[18].ToSafeValue<int>(),
                    Latitude = row[19].ToSafeValue<double>(),
                    Longitude = row[20].ToSafeValue<double>(),
                });
            }
        }

        /// <summary>
        /// Holds one alarm row as plain data. Every property has a public setter so the initializer
        /// above can fill it.
        /// </summary>
        public class AlarmInstance : ReportInstanceResult, IAlarmInstance
        {
            public int InstanceID { get; set; }
            public Guid Guid { get; set; }
            public DateTime TriggerTime { get; set; }
            public Guid TriggerEntity { get; set; }
            public string TriggerEvent { get; set; }
            public int CustomEventId { get; set; }
            public DateTime CreationTime { get; set; }
            public DateTime AckTime { get; set; }
            public Guid AckBy { get; set; }
            public string AckReason { get; set; }
            public int ExternalInstanceID { get; set; }
            /// <summary>
            /// As a byte, it cannot hold a period above 255.
            /// </summary>
            public byte OfflinePeriod { get; set; }
            public int TriggerEventSubType { get; set; }
            public string State { get; set; }
            public Guid InvestigatedBy { get; set; }
            public DateTime InvestigatedTime { get; set; }
            public bool HasSourceCondition { get; set; }
            public string DynamicContent { get; set; }
            public int Priority { get; set; }
            /// <summary>
            /// Latitude and Longitude come from cells 19 and 20 as doubles.
            /// </summary>
            public double Latitude { get; set; }
            public double Longitude { get; set; }
        }
    }
}
