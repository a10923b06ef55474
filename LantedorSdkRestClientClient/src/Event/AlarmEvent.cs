/*
 * Holds the fields shared by alarm events: trigger entity and event, instance number, priority,
 * propagation level, source condition and a nested block of dynamic content. Each property reads
 * and writes a named field through base class helpers, and InitializeAllFields gives every field a
 * default. The acknowledged, investigating and triggered alarm classes call it first and then add
 * their own fields. DynamicContentInfo is a separate field object with its own defaults and list
 * fields, stored whole under the DynamicContent key.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    public class AlarmEvent : RoutableEvent, IAlarmEvent
    {
        [Field("DynamicContent")]
        public IDynamicContentInfo DynamicContent
        {
            // The getter names DynamicContentInfo as the concrete type of the stored object and
            // returns it through the IDynamicContentInfo interface.
            get => GetFieldObject<DynamicContentInfo, IDynamicContentInfo>(); set => SetFieldObject(value);
        }

        [Field("InstanceId")]
        public int InstanceId
        {
            get => GetField<int>(); set => SetField(value);
        }

        [Field("Priority")]
        public int Priority
        {
            get => GetField<int>();
            set => SetField(value);
        }

        [Field("PropagationLevel")]
        public int PropagationLevel
        {
            get => GetField<int>(); set => SetField(value);
        }

        [Field("SourceConditionState")]
        public int SourceConditionState
        {
            get => GetField<int>(); set => SetField(value);
        }

        [Field("SourceConditionType")]
        public string SourceConditionType
        {
            get => GetField(); set => SetField(value);
        }

        [Field("TriggerEntity")]
        public Guid TriggerEntity
        {
            get => GetField<Guid>(); set => SetField(value);
        }

        [Field("TriggerEntityDesc")]
        public string TriggerEntityDesc
        {
            get => GetField(); set => SetField(value);
        }

        [Field("TriggerEntityType")]
        public string TriggerEntityType
        {
            get => GetField(); set => SetField(value);
        }

        [Field("TriggerEvent")]
        public string TriggerEvent
        {
            get => GetField(); set => SetField(value);
        }

        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            // The nested object gets its own defaults before it is stored, so a newly initialized
            // alarm carries empty lists, an empty Context and a zero Priority inside
            // DynamicContent.
            DynamicContentInfo dynamicContent = new DynamicContentInfo();
            dynamicContent.InitializeAllFields();
            SetFieldObject("DynamicContent", dynamicContent);
            // Numbers default to 0, strings to empty, and the trigger entity to Guid.Empty.
            SetField("InstanceId", 0);
            SetField("Priority", 0);
            SetField("PropagationLevel", 0);
            SetField("SourceConditionState", 0);
            SetField("SourceConditionType", "");
            SetField("TriggerEntity", Guid.Empty);
            SetField("TriggerEntityDesc", "");
            SetField("TriggerEntityType", "");
            SetField("TriggerEvent", "");
        }

        /// <summary>
        /// Extra alarm content kept as its own field object; its byte Priority lives under this
        /// object's own Priority key, apart from the int Priority on the alarm.
        /// </summary>
        public class DynamicContentInfo : FieldObject, IDynamicContentInfo
        {
            [Field("AttachedEntities")]
            public IList<Guid> AttachedEntities
            {
                // List fields go through GetFieldArray and SetFieldArray rather than the
                // single-value GetField and SetField.
                get => GetFieldArray<Guid>(); set => SetFieldArray(value);
            }

            [Field("Context")]
            public string Context
            {
                get => GetField(); set => SetField(value);
            }

            [Field("ForwardedRecipients")]
            public IList<Guid> ForwardedRecipients
            {
                get => GetFieldArray<Guid>();
                set => SetFieldArray(value);
            }

            [Field("Priority")]
            public byte Priority
            {
                get => GetField<byte>(); set => SetField(value);
            }

            [Field("Urls")]
            public IList<string> Urls
            {
                get => GetFieldArray<string>(); set => SetFieldArray(value);
            }

            /// <summary>
            /// Each list starts as a new empty list on every call, so two initialized instances
            /// never share one default list.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetFieldArray("AttachedEntities", new List<Guid>());
                SetField("Context", "");
                SetFieldArray("ForwardedRecipients", new List<Guid>());
                SetField("Priority", 0);
                SetFieldArray("Urls", new List<string>());
            }
        }
    }
}
