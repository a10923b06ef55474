namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// The level names passed to the application's Trace methods.
    /// </summary>
    public static class TraceLevels
    {
        public const string Debug = "Debug";
        public const string Information = "Information";
        public const string Warning = "Warning";
        public const string Error = "Error";
    }
}
