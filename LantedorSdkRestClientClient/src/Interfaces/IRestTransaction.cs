namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Threading.Tasks;
    using System.Threading;
    using Lantedor.Sdk.Rest.Client.Connection;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A rest transaction.
    /// </summary>
    public interface IRestTransaction
    {
        /// <summary>
        /// Gets the number of operations currently held into the transaction.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Adds an operation the the transaction.
        /// </summary>
        /// <param name="uri">Url to execute.</param>
        /// <param name="verb">Verb to use while processing the url.</param>
        /// <param name="body">The content of the operation.</param>
        /// <param name="context">A free to use object that context is passed to the transaction operation result.</param>
        /// <returns>Returns the row number of the transaction.</returns>
        int AddTransactionOperation(string uri, string verb, JContainer body, object context = null);

        /// <summary>
        /// Executes the transaction.
        /// </summary>
        /// <param name="token">Optional cancellation token.</param>
        /// <returns>A Transaction response.</returns>
        Task<IRestTransactionResponse> ExecuteTransactionAsync(CancellationToken? token = null);

        /// <summary>
        /// Returns the Transaction in a text form.
        /// </summary>
        /// <returns>The Transaction in a text form.</returns>
        string ToString();
    }
}
