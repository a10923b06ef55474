/*
 * Defines the event raised when a correlation rule fires. It carries the rule name, the datum that
 * triggered it and a list of correlated datums, and both datum fields use CorrelationEvent.Datum
 * as their concrete type.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    [Event("CorrelationRuleHitEvent")]
    public class CorrelationRuleHitEvent : RoutableEvent, ICorrelationRuleHitEvent
    {
        [Field("CorrelatedDatums")]
        public IList<IDatum> CorrelatedDatums
        {
            get => GetFieldObjectArray<CorrelationEvent.Datum, IDatum>();
            set => SetFieldArray(value);
        }
        [Field("RuleName")]
        public string RuleName
        {
            get => GetField();
            set => SetField(value);
        }
        [Field("TriggeringDatum")]
        public IDatum TriggeringDatum
        {
            get => GetFieldObject<CorrelationEvent.Datum, IDatum>();
            set => SetFieldObject(value);
        }
        public CorrelationRuleHitEvent() { }

        /// <summary>
        /// After the base fields, CorrelatedDatums starts as an empty list, RuleName as an empty
        /// string, and TriggeringDatum as a freshly initialized Datum, so none of these three is
        /// left null.
        /// </summary>
        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetFieldArray("CorrelatedDatums", new List<IDatum>());
            SetField("RuleName", "");
            var datum = new CorrelationEvent.Datum();
            datum.InitializeAllFields();
            SetFieldObject("TriggeringDatum", datum);
        }
    }
}
