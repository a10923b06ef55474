
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of ColumnInfo its callers use.</summary>
    public interface IColumnInfo
    {
        int Index { get; }
        string Name { get; }
        string Type { get; }
    }
}
