/*
 * Holds string keys whose values equal their own identifiers through nameof, so STR_YES has the
 * value "STR_YES". Callers pass these constants to ResourcesProvider.GetString instead of
 * literals, so renaming a constant changes the key it looks up, and the resource entries must then
 * carry the new name.
 */
namespace Lantedor.Resources
{
    /// <summary>
    /// Keys of the app's string resources, for ResourcesProvider.GetString.
    /// </summary>
    public static class ResourceTextID
    {
        /// <summary>
        /// The prefix stays in the value: STE_LABEL_ON is looked up as "STE_LABEL_ON", so STE_ and
        /// STR_ keys with the same tail are different resources.
        /// </summary>
        public const string STE_LABEL_IMMEDIATELY = nameof(STE_LABEL_IMMEDIATELY);
        public const string STE_LABEL_OFF = nameof(STE_LABEL_OFF);
        public const string STE_LABEL_ON = nameof(STE_LABEL_ON);
        public const string STE_LABEL_SECOND = nameof(STE_LABEL_SECOND);
        public const string STE_LABEL_SECONDS = nameof(STE_LABEL_SECONDS);
        public const string STE_LABEL_SECURITY = nameof(STE_LABEL_SECURITY);
        /// <summary>
        /// Being const, these values are copied into calling assemblies when those compile, so a
        /// changed value reaches a caller only after that caller is rebuilt.
        /// </summary>
        public const string STE_MESSAGE_ERROR_FEEDBACK_ERROR = nameof(STE_MESSAGE_ERROR_FEEDBACK_ERROR);
        public const string STE_MESSAGE_ERROR_FEEDBACK_FEATURE_NOT_SUPPORTED = nameof(STE_MESSAGE_ERROR_FEEDBACK_FEATURE_NOT_SUPPORTED);
        public const string STE_MESSAGE_INFO_FEEDBACK_SUCCESS = nameof(STE_MESSAGE_INFO_FEEDBACK_SUCCESS);
        /// <summary>
        /// Two constants cannot share a name here, and each value is its name, so no two keys in
        /// this class hold the same string.
        /// </summary>
        public const string STR_DAY = nameof(STR_DAY);
        public const string STR_DAYS = nameof(STR_DAYS);
        public const string STR_DESCRIPTION = nameof(STR_DESCRIPTION);
        public const string STR_EXPORT_FORMAT_PLAINTEXT = nameof(STR_EXPORT_FORMAT_PLAINTEXT);
        public const string STR_HOUR = nameof(STR_HOUR);
        public const string STR_HOURS = nameof(STR_HOURS);
        public const string STR_IMPERIAL = nameof(STR_IMPERIAL);
        public const string STR_MESSAGE_CONNECTION_LOST = nameof(STR_MESSAGE_CONNECTION_LOST);
        public const string STR_MESSAGE_TRYING_TO_CONNECT = nameof(STR_MESSAGE_TRYING_TO_CONNECT);
        public const string STR_MESSAGE_TRYING_TO_RESUME = nameof(STR_MESSAGE_TRYING_TO_RESUME);
        public const string STR_METRIC = nameof(STR_METRIC);
        public const string STR_MINUTE = nameof(STR_MINUTE);
        public const string STR_MINUTES = nameof(STR_MINUTES);
        public const string STR_NO = nameof(STR_NO);
        public const string STR_PASSWORD_DIFFER = nameof(STR_PASSWORD_DIFFER);
        public const string STR_PASSWORD_DONT_MATCH = nameof(STR_PASSWORD_DONT_MATCH);
        public const string STR_PASSWORD_LENGTH_CONSTRAINT = nameof(STR_PASSWORD_LENGTH_CONSTRAINT);
        public const string STR_PASSWORD_MIN_LOWER_CHARS = nameof(STR_PASSWORD_MIN_LOWER_CHARS);
        public const string STR_PASSWORD_MIN_NUM_CHARS = nameof(STR_PASSWORD_MIN_NUM_CHARS);
        public const string STR_PASSWORD_MIN_SPECIAL_CHARS = nameof(STR_PASSWORD_MIN_SPECIAL_CHARS);
        public const string STR_PASSWORD_MIN_UPPER_CHARS = nameof(STR_PASSWORD_MIN_UPPER_CHARS);
        public const string STR_SEND_FEEDBACK = nameof(STR_SEND_FEEDBACK);
        public const string STR_YES = nameof(STR_YES);
    }
}
