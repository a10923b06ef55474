namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Response of a transaction.
    /// </summary>
    public interface IRestTransactionResponse : IRestResponse
    {
        /// <summary>
        /// Gets the transaction result.
        /// </summary>
        List<ITransactionResult> TransactionResult { get; }
    }
}
