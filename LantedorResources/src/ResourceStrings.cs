namespace Lantedor.Resources
{
    /// <summary>
    /// Strings of the app's resources by name, in the current culture.
    /// </summary>
    public static class ResourceStrings
    {
        public static string STR_CONFIRMATION_SENDCRASH => ResourcesProvider.GetString(nameof(STR_CONFIRMATION_SENDCRASH));

        public static string STR_SEND => ResourcesProvider.GetString(nameof(STR_SEND));

        public static string STR_BUTTON_DONTSEND => ResourcesProvider.GetString(nameof(STR_BUTTON_DONTSEND));
    }
}
