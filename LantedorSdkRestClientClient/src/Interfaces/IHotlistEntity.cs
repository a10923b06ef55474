
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The HotlistEntity entity as its callers see it.</summary>
    public interface IHotlistEntity : IContentFileEntity
    {
        string Color { get; set; }
        bool DownloadOnlyAtLogon { get; set; }
        bool ExpeditiveTransfer { get; set; }
    }
}
