/*
 * Carries the minimum total length of a new password and the minimum count of each kind of
 * character it needs. The constructor sets all five values, and the class only stores them;
 * nothing here checks a password against them.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The minimum counts of characters a new password must hold.
    /// </summary>
    public class PasswordConstraints : IPasswordConstraints
    {
        /// <summary>
        /// Parameters come in the order upper, lower, numerical, special, which is not the order
        /// the properties are declared in.
        /// </summary>
        public PasswordConstraints(int minCharacters, int minUpperCharacters, int minLowerCharacters, int minNumericalCharacters, int minSpecialCharacters)
        {
            MinCharacters = minCharacters;
            MinUpperCharacters = minUpperCharacters;
            MinLowerCharacters = minLowerCharacters;
            MinNumericalCharacters = minNumericalCharacters;
            MinSpecialCharacters = minSpecialCharacters;
        }

        public int MinCharacters { get; set; }

        public int MinLowerCharacters { get; set; }

        public int MinNumericalCharacters { get; set; }

        public int MinSpecialCharacters { get; set; }

        public int MinUpperCharacters { get; set; }
    }
}
