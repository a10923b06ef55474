/*
 * Builds the query of the alarm report at route v2/reports/Alarms. Callers fill the filter lists
 * and set the nullable bounds, and BuildQuery appends each one after the base report's parameters.
 * The lists are get-only, so filters are added to them rather than replaced, while the other
 * filters are nullable values or strings. Each parameter takes its property's name through nameof.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// The alarm instances: by alarm, state, priority, trigger, acknowledgement and investigation. Its result is an <see cref="AlarmReportResult"/>.
    /// </summary>
    public class AlarmReport : BaseReport, IAlarmReport
    {
        /// <summary>
        /// Fixes the route, so a caller cannot give another one.
        /// </summary>
        public AlarmReport() : base("v2/reports/Alarms")
        {
        }

        /// <summary>
        /// Guids of the users who acknowledged; the list is passed whole to BuildElemList under the
        /// name AckBy.
        /// </summary>
        public List<Guid> AckBy { get; } = new List<Guid>();
        public List<string> AcknowledgeReasons { get; } = new List<string>();
        /// <summary>
        /// Each Start and End pair bounds one time. Every bound is its own parameter, so one can be
        /// set without the other.
        /// </summary>
        public DateTime? AcknowledgeTimeEnd { get; set; }
        public DateTime? AcknowledgeTimeStart { get; set; }
        public List<Guid> Alarms { get; } = new List<Guid>();
        public string DynamicContext { get; set; }
        public string DynamicContextSearchMode { get; set; }
        public int? ExternalInstanceID { get; set; }
        public List<int> IgnoredInstanceIDs { get; } = new List<int>();
        public int? InstanceId { get; set; }
        public List<Guid> InvestigatedBy { get; } = new List<Guid>();
        public DateTime? InvestigatedTimeEnd { get; set; }
        public DateTime? InvestigatedTimeStart { get; set; }
        /// <summary>
        /// Bounds of a priority range, each passed on as its own nullable parameter.
        /// </summary>
        public int? PriorityMax { get; set; }
        public int? PriorityMin { get; set; }
        public List<string> States { get; } = new List<string>();
        public List<int> TriggerCustomEvents { get; } = new List<int>();
        public List<Guid> TriggerEntities { get; } = new List<Guid>();
        public List<string> TriggerEvents { get; } = new List<string>();
        public DateTime? TriggerTimeEnd { get; set; }
        public DateTime? TriggerTimeStart { get; set; }

        /// <summary>
        /// Base parameters go first. The rest follow in this order, which differs from the order in
        /// which the properties are declared.
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildElemList(ref query, nameof(Alarms), Alarms);
            QueryHelper.BuildElemList(ref query, nameof(States), States);
            QueryHelper.BuildNullableElem(ref query, nameof(InstanceId), InstanceId);
            QueryHelper.BuildNullableElem(ref query, nameof(ExternalInstanceID), ExternalInstanceID);
            QueryHelper.BuildElemList(ref query, nameof(IgnoredInstanceIDs), IgnoredInstanceIDs);
            QueryHelper.BuildNullableElem(ref query, nameof(PriorityMin), PriorityMin);
            QueryHelper.BuildNullableElem(ref query, nameof(PriorityMax), PriorityMax);
            QueryHelper.BuildElemList(ref query, nameof(TriggerEntities), TriggerEntities);
            QueryHelper.BuildElemList(ref query, nameof(TriggerEvents), TriggerEvents);
            QueryHelper.BuildElemList(ref query, nameof(TriggerCustomEvents), TriggerCustomEvents);
            QueryHelper.BuildNullableElem(ref query, nameof(TriggerTimeStart), TriggerTimeStart);
            QueryHelper.BuildNullableElem(ref query, nameof(TriggerTimeEnd), TriggerTimeEnd);
            QueryHelper.BuildElemList(ref query, nameof(AckBy), AckBy);
            QueryHelper.BuildElemList(ref query, nameof(AcknowledgeReasons), AcknowledgeReasons);
            QueryHelper.BuildNullableElem(ref query, nameof(AcknowledgeTimeStart), AcknowledgeTimeStart);
            QueryHelper.BuildNullableElem(ref query, nameof(AcknowledgeTimeEnd), AcknowledgeTimeEnd);
            QueryHelper.BuildElemList(ref query, nameof(InvestigatedBy), InvestigatedBy);
            QueryHelper.BuildNullableElem(ref query, nameof(InvestigatedTimeStart), InvestigatedTimeStart);
            QueryHelper.BuildNullableElem(ref query, nameof(InvestigatedTimeEnd), InvestigatedTimeEnd);
            // DynamicContext and its search mode are plain strings passed to BuildElem rather than
            // nullable values, so a null here reaches BuildElem as is.
            QueryHelper.BuildElem(ref query, nameof(DynamicContext), DynamicContext);
            QueryHelper.BuildElem(ref query, nameof(DynamicContextSearchMode), DynamicContextSearchMode);
        }
    }
}
