/*
 * Holds video compression settings: the algorithm name, a nullable frame rate, bit rate and
 * resolution, and the recording frame interval as a string.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of Compression its callers use.</summary>
    public interface ICompression : IFieldObject
    {
        string VideoCompressionAlgorithm { get; set; }
        int? FrameRate { get; set; }
        int? BitRate { get; set; }
        int? ResolutionX { get; set; }
        int? ResolutionY { get; set; }
        string RecordingFrameInterval { get; set; }
    }
}
