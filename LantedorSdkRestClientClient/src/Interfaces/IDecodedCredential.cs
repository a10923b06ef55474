/*
 * A credential format and code as strings, as returned by credential decoding.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDecodedCredential : IFieldObject
    {
        string Format { get; set; }
        string Code { get; set; }
    }
}
