using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Action
{
    /// <summary>An action sent to the user, read from the JSON of its notification.</summary>
    public class ActionBase : FieldObject
    {
        [Field("Timestamp")]
        public DateTime? Timestamp
        {
            get => GetField<DateTime?>();
            set => SetField(value);
        }
    }

    /// <summary>A message sent to the user.</summary>
    public class SendMessageAction : ActionBase
    {
        [Field("Message")]
        public string Message
        {
            get => GetField();
            set => SetField(value);
        }
    }

    /// <summary>Asks to show entities, live or from a time.</summary>
    public class DisplayEntityAction : ActionBase
    {
        [Field("Entities")]
        public List<Guid> Entities
        {
            get => GetField<List<Guid>>() ?? new List<Guid>();
            set => SetField(value);
        }

        [Field("PlaybackTime")]
        public DateTime? PlaybackTime
        {
            get => GetField<DateTime?>();
            set => SetField(value);
        }

        [Field("AnnotationMessage")]
        public string AnnotationMessage
        {
            get => GetField();
            set => SetField(value);
        }
    }
}
