
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of GeocodingResult its callers use.</summary>
    public interface IGeocodingResult : IReportInstanceResult
    {
        string Address { get; set; }
        double X { get; set; }
        double Y { get; set; }
        bool IsUnknown { get; set; }
    }
}
