namespace Lantedor.Workspace.Common
{
    /// <summary>
    /// The units distances are shown in.
    /// </summary>
    public enum DistanceUnits
    {
        Metric,
        Imperial,
        Kilometers = Metric
    }
}
