using System;

namespace Lantedor.Mobile.MissionControl.Exceptions
{
    /// <summary>
    /// Reports an exceeded licence.
    /// </summary>
    public class MCLicenseExceededException : Exception
    {
        /// <summary>
        /// Creates a new instance of the <see cref="MCLicenseExceededException"/> exception.
        /// </summary>
        public MCLicenseExceededException()
        {

        }

        /// <summary>
        /// Creates a new instance of the <see cref="MCLicenseExceededException"/> exception with a custom message.
        /// </summary>
        /// <param name="msg">The custom message.</param>
        public MCLicenseExceededException(string msg) : base(msg)
        {
        }
    }
}
