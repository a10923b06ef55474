using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// Marks the PTZ commands that move the camera or run an activity on it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PtzActivityAttribute : Attribute
    {
    }
}
