namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// The body of an export request; its properties are sent as JSON.
    /// </summary>
    public class ExportModel
    {
    }
}
