/*
 * Asks for one thumbnail: the camera id, the timestamp to take it from, a width, a timeout and a
 * context id.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of GenerateThumbnail its callers use.</summary>
    public interface IGenerateThumbnail : IFieldObject
    {
        Guid Camera { get; set; }
        DateTime Timestamp { get; set; }
        int Width { get; set; }
        int Timeout { get; set; }
        Guid Context { get; set; }
        void InitializeAllFields();
    }
}
