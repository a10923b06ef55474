namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// A memory pool for objects to prevent reallocation.
    /// </summary>
    public interface IObjectPool
    {
        /// <summary>
        /// Gets the number of items in the pool.
        /// </summary>
        int Count { get; }
    }
}
