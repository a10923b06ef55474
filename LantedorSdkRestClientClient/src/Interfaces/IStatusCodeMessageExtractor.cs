using System.Net;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>Turns the status of a call into a message for the user.</summary>
    public interface IStatusCodeMessageExtractor
    {
        string InterpretLogonResult(string logonResult);

        string Extract(HttpStatusCode code);

        string Extract(WebExceptionStatus status);
    }
}
