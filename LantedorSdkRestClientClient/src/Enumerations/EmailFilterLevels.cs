using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration of filter levels for emails.
    /// </summary>
    public class EmailFilterLevels
    {
        /// <summary>
        /// No filtering. Will not send email for any events.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// Filter by Error. This will email for any error events that get reported.
        /// </summary>
        public const string Error = "Error";
        /// <summary>
        /// Filter by Warning. This will email for warning events that get reported.
        /// </summary>
        public const string Warning = "Warning";
        /// <summary>
        /// Filter by Info. This will email for informational events that get reported.
        /// </summary>
        public const string Info = "Info";

        /// <summary>
        /// Lists the filter levels in declaration order: None, Error, Warning, Info. Their
        /// positions in this list carry no severity meaning, and lookups against it are
        /// case-sensitive.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "Error", "Warning", "Info" };
    }
}
