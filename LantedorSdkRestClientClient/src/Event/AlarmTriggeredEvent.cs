/*
 * Models a triggered alarm, adding the trigger time to the AlarmEvent fields under the
 * AlarmTriggered event name.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    [Event("AlarmTriggered")]
    public class AlarmTriggeredEvent : AlarmEvent, IAlarmTriggeredEvent
    {
        [Field("TriggeredTime")]
        public DateTime TriggeredTime
        {
            get => GetField<DateTime>(); set => SetField(value);
        }

        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            // After the base alarm defaults, the trigger time starts at DateTime.MinValue.
            SetField("TriggeredTime", DateTime.MinValue);
        }
    }
}
