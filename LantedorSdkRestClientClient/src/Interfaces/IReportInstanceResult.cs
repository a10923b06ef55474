namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// A summary report result, has no result rows.
    /// </summary>
    public interface IReportInstanceResult
    {
        /// <summary>
        /// The ToJson method known from EngineModel.
        /// </summary>
        /// <returns>A JSON representation of this object without instance ID.</returns>
        IFieldObject ToJson();
    }
}
