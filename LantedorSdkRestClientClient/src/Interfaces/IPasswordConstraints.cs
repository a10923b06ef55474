/*
 * Holds five integer minimums for password makeup: the total number of characters and the counts
 * of lowercase, numeric, special and uppercase characters. Unlike the other interfaces here, it
 * extends no base interface.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Authentication, Directory
    /// </summary>
    public interface IPasswordConstraints
    {
        /// <summary>
        /// All five are plain ints, so this interface enforces no range, and it does not require
        /// the per-kind minimums to add up to at most MinCharacters.
        /// </summary>
        int MinCharacters
        {
            get;
            set;
        }

        int MinLowerCharacters
        {
            get;
            set;
        }

        int MinNumericalCharacters
        {
            get;
            set;
        }

        int MinSpecialCharacters
        {
            get;
            set;
        }

        int MinUpperCharacters
        {
            get;
            set;
        }
    }
}
