namespace Lantedor.Mobile.Core.Behaviors
{
    /// <summary>
    /// Define an element that handles a subrange of behaviors
    /// </summary>
    public interface IBehaviorCollection
    {
        /// <summary>
        /// Activate a specified behavior.
        /// </summary>
        void ActivateBehavior<T>(bool activate) where T : IBehavior;

        /// <summary>
        /// Add a new behavior to the collection.
        /// </summary>
        /// <param name="behavior"></param>
        void AddBehavior(IBehavior behavior);

        /// <summary>
        /// Returns an existing behavior by its type.
        /// </summary>
        T GetBehavior<T>() where T : IBehavior;

        /// <summary>
        /// Remove an existing behavior.
        /// </summary>
        /// <param name="behavior"></param>
        void RemoveBehavior(IBehavior behavior);
    }
}
