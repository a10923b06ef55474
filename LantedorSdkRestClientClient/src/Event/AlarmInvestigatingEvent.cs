/*
 * Models an alarm under investigation, adding to the AlarmEvent fields the id, description and
 * type of whoever is investigating it, under the AlarmInvestigating event name.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    [Event("AlarmInvestigating")]
    public class AlarmInvestigatingEvent : AlarmEvent, IAlarmInvestigatingEvent
    {
        [Field("InvestigatedBy")]
        public Guid InvestigatedBy
        {
            get => GetField<Guid>(); set => SetField(value);
        }

        [Field("InvestigatedByDesc")]
        public string InvestigatedByDesc
        {
            get => GetField(); set => SetField(value);
        }

        [Field("InvestigatedByType")]
        public string InvestigatedByType
        {
            get => GetField(); set => SetField(value);
        }

        /// <summary>
        /// Base alarm defaults come first; the investigator then starts as Guid.Empty with an empty
        /// description and type.
        /// </summary>
        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetField("InvestigatedBy", Guid.Empty);
            SetField("InvestigatedByDesc", "");
            SetField("InvestigatedByType", "");
        }
    }
}
