namespace Lantedor.Plugins.Correlation.Enums
{
    /// <summary>
    /// What a state of a datum means for its display: nothing special, leave it out, or release
    /// (remove) what shows it.
    /// </summary>
    public enum StateBehavior
    {
        None,
        Ignore,
        ReleaseLock
    }
}
