namespace Plugin.Toasts
{
    /// <summary>
    /// Windows toast logo.
    /// </summary>
    public interface IWindowsOptions
    {
        /// <summary>
        /// A windows resource string to a valid URI to an appropriate logo to show in the toast
        /// Defaults to a ms-appx image in the root of your app
        /// </summary>
        string LogoUri { get; set; }
    }
}
