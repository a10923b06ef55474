using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraEvent its callers use.</summary>
    public interface ICameraEvent : ITimezoneEvent
    {
        string EventDescription { get; set; }
        int Value { get; set; }
        Guid VideoEncoderDevice { get; set; }
        void InitializeAllFields();
    }
}
