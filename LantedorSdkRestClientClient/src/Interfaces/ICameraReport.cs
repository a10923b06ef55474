using System.Collections.Generic;
using System;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraReport its callers use.</summary>
    public interface ICameraReport : IBaseReport
    {
        List<Guid> Areas { get; }
        List<Guid> Cameras { get; }
    }
}
