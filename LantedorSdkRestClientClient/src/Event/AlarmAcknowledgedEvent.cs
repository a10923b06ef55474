/*
 * Models an alarm acknowledgement by adding who acknowledged it and an integer reason to the
 * AlarmEvent fields. Each property reads and writes a named field, and three event names all map
 * onto this class.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Each Event attribute ties one name to this class, so all three acknowledgement kinds are
    /// read through the same properties.
    /// </summary>
    [Event("AlarmAcknowledged")]
    [Event("AlarmAcknowledgedAlternate")]
    [Event("AlarmForciblyAcked")]
    public class AlarmAcknowledgedEvent : AlarmEvent, IAlarmAcknowledgedEvent
    {
        #region Properties

        [Field("AckBy")]
        public Guid AckBy
        {
            get => GetField<Guid>(); set => SetField(value);
        }

        [Field("AckByDesc")]
        public string AckByDesc
        {
            get => GetField(); set => SetField(value);
        }

        [Field("AckByType")]
        public string AckByType
        {
            get => GetField(); set => SetField(value);
        }

        [Field("AckReason")]
        public int AckReason
        {
            get => GetField<int>(); set => SetField(value);
        }

        #endregion

        /// <summary>
        /// Base alarm defaults are set first, then the four fields get Guid.Empty, empty strings
        /// and 0.
        /// </summary>
        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            SetField("AckBy", Guid.Empty);
            SetField("AckByDesc", "");
            SetField("AckByType", "");
            SetField("AckReason", 0);
        }
    }
}
