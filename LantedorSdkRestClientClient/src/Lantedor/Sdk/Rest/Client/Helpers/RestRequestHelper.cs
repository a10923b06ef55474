namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>The HTTP verbs of the REST calls.</summary>
    public static class RestRequestHelper
    {
        public const string HttpGetMethod = "GET";
        public const string HttpPostMethod = "POST";
        public const string HttpPutMethod = "PUT";
        public const string HttpDeleteMethod = "DELETE";
    }
}
