/*
 * Describes a macro entity whose code, execution integrity, loading strategy and single-instance
 * setting are settable fields, each flagged 1 << 1. ExecuteAsync runs the macro.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMacroEntity : IEntity
    {
        #region Properties 
        [Field("Code")]
        [FieldValidFlags(1 << 1)]
        string Code { get; set; }

        [Field("ExecutionIntegrity")]
        [FieldValidFlags(1 << 1)]
        string ExecutionIntegrity { get; set; }

        /// <summary>
        /// Language has only a getter, unlike the other flagged fields here, so it cannot be
        /// assigned through this interface.
        /// </summary>
        [Field("Language")]
        [FieldValidFlags(1 << 1)]
        string Language { get; }

        [Field("LoadingStrategy")]
        [FieldValidFlags(1 << 1)]
        string LoadingStrategy { get; set; }

        [Field("MustBeSingleInstance")]
        [FieldValidFlags(1 << 1)]
        bool MustBeSingleInstance { get; set; }
        #endregion
        #region Methods 
        /// <summary>
        /// ExecuteAsync returns the raw IRestResponse, and its nullable token may be left out.
        /// </summary>
        Task<IRestResponse> ExecuteAsync(CancellationToken? token = null);
        #endregion
    }
}
