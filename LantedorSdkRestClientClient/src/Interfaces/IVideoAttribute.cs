using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of VideoAttribute its callers use.</summary>
    public interface IVideoAttribute : IFieldObject
    {
        Guid ScheduleId { get; set; }
        void InitializeAllFields();
    }
}
