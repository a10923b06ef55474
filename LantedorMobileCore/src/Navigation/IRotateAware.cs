namespace Lantedor.Mobile.Core.Navigation
{
    /// <summary>
    /// Indicate if the view support landscape
    /// </summary>
    public interface IRotateAware
    {
        /// <summary>
        /// Gets if the view support landscape
        /// </summary>
        bool SupportsLandscape { get; }
    }
}
