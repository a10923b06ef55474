using System;

namespace Lantedor.Mobile.Core.Services.Logging
{
    /// <summary>
    /// Marks a method whose failures are traced without their stack trace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SuppressStacktraceAttribute : Attribute
    {
    }
}
