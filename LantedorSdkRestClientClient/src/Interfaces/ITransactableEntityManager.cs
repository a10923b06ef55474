using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using System;
using System.Net;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Transaction result 
    /// </summary>
	public interface ITransactionResult
    {
        /// <summary>
        /// Context of request
        /// </summary>
        object Context { get; set; }

        /// <summary>
        /// Index of transaction in transaction
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// The JSON result of the transaction.
        /// </summary>
        string Result { get; set; }

        /// <summary>
        /// The http status code of the answer.
        /// </summary>
        HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Uri of the result
        /// </summary>
        string Uri { get; set; }

        /// <summary>
        /// Verb of the answer
        /// </summary>
        string Verb { get; set; }
    }

    /// <summary>
    /// Interface supporting transaction
    /// </summary>
	public interface ITransactionable
    {
        /// <summary>
        /// Create a new transaction
        /// </summary>
        Transaction CreateTransaction();
    }
}
