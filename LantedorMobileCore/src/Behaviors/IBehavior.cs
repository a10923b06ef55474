/*
 * Contract that BehaviorBase implements: a disposable behavior that attaches to or detaches from
 * an IBehaviorCollection and can be toggled active.
 */
using System;

namespace Lantedor.Mobile.Core.Behaviors
{
    /// <summary>
    /// Define a behavior
    /// </summary>
    public interface IBehavior : IDisposable
    {
        bool IsActive { get; set; }

        void AttachTo(IBehaviorCollection behaviorCollection);
        void DetachFrom(IBehaviorCollection behaviorCollection);
    }
}
