/*
 * Exposes one read-only DateTime, BuildDate, for the running build.
 */
using System;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IBuildDateService
    {
        DateTime BuildDate { get; }
    }
}
