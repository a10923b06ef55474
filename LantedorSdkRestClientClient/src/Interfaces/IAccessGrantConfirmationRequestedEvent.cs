using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
  /// <summary>
  /// IAccessGrantConfirmationRequestedEvent
  /// </summary>
  public interface IAccessGrantConfirmationRequestedEvent : IIdentityValidationEvent, ITimezoneEvent, IRoutableEvent, IEventBase, IFieldObject
  {
    /// <summary>
    /// Gets or sets the biometric score.
    /// </summary>
    double BiometricScore
    {
      // BiometricScore is a double, and the interface sets no bounds on its range.
      get;
      set;
    }
  }
}
