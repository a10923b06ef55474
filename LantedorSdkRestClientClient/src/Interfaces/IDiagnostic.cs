/*
 * The result, message and details of one diagnostic, all held as strings.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDiagnostic : IFieldObject
    {
        #region Properties
        string Result { get; set; }
        string Message { get; set; }
        string Details { get; set; }
        #endregion
    }
}
