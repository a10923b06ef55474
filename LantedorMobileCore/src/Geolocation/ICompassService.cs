/*
 * Raises HeadingChanged with a double heading, and a separate event carrying a
 * NotSupportedException.
 */
using System;

namespace Lantedor.Mobile.Core.Geolocation
{
	public interface ICompassService
	{
        event EventHandler<double> HeadingChanged;

        event EventHandler<NotSupportedException> NotSupportedExceptionHandler;
    }
}
