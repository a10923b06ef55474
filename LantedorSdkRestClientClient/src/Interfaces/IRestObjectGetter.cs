namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for the object getter.
    /// </summary>
    public interface IRestObjectGetter : ITransactionable, IRestService
    {
        /// <summary>
        /// Gets a rest object.
        /// </summary>
        /// <param name="fields">A list of field. If none are passed, the root of the rest object will be returned. Entity fields should be appended to the base field of their respective class.</param>
        /// <typeparam name="T">The target Rest Object.</typeparam>
        /// <returns>IRestObject.</returns>
        Task<T> GetAsync<T>(params string[] fields) where T : RestObject, new();
    }
}
