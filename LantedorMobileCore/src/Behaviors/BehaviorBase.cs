namespace Lantedor.Mobile.Core.Behaviors
{
    /// <summary>
    /// Base class for a behavior attached to a behavior collection
    /// </summary>
    public abstract class BehaviorBase<T> : IBehavior where T : IBehaviorCollection
    {
        /// <summary>
        /// Starts true, so a newly attached behavior is already active and AttachTo does not need a
        /// separate activation step.
        /// </summary>
        private bool _isActive = true;

        protected BehaviorBase()
        {
        }

        protected T AssociatedObject { get; private set; }

        /// <summary>
        /// Gets <code>True</code> if the behavior is active, otherwise <code>False</code>
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // The hooks run only on a real change, so setting the same value twice never
                // attaches or detaches twice.
                if (value != _isActive)
                {
                    if (value)
                    {
                        // Re-attaches to the current AssociatedObject, which is default if
                        // AttachTo was never called or DetachFrom has already run.
                        OnAttachTo(AssociatedObject, fromActivation: true);
                    }
                    else
                    {
                        OnDetachFrom(AssociatedObject, fromDeactivation: true);
                    }
                }

                // Assigned after the hook runs, so OnAttachTo and OnDetachFrom still see the
                // previous IsActive value.
                _isActive = value;
            }
        }

        /// <summary>
        /// (internal use only) Attach a behavior to an associated object.
        /// </summary>
        /// <param name="behaviorCollection">Collection which contains the Behavior</param>
        public void AttachTo(IBehaviorCollection behaviorCollection)
        {
            // The cast throws InvalidCastException when the collection is not a T.
            AssociatedObject = (T)behaviorCollection;

            OnAttachTo(AssociatedObject);
        }

        /// <summary>
        /// (internal use only) Detach a behavior to an associated object.
        /// </summary>
        /// <param name="behaviorCollection">Collection which contains the Behavior</param>
        public void DetachFrom(IBehaviorCollection behaviorCollection)
        {
            OnDetachFrom((T)behaviorCollection);

            // Cleared only after OnDetachFrom, so the hook can still read AssociatedObject.
            AssociatedObject = default;
        }

        /// <summary>
        /// Invoked before the behavior is attached to an AssociatedObject
        /// </summary>
        protected abstract void OnAttachTo(T behaviorCollection, bool fromActivation = false);

        /// <summary>
        /// Invoked before the behavior is detached from an AssociatedObject
        /// </summary>
        protected abstract void OnDetachFrom(T behaviorCollection, bool fromDeactivation = false);

        public void Dispose()
        {
            Dispose(isDisposing: true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Only drops the reference; OnDetachFrom is not called from here.
                AssociatedObject = default;
            }
        }
    }
}
