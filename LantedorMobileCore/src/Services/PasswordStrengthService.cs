using System.Collections.Generic;
using Zxcvbn;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Defines the PasswordStrengthService class, which determines the strength of Cloudlink password
    /// </summary>
    internal class PasswordStrengthService : IPasswordStrengthService
    {
        /// <summary>
        /// One evaluator instance is reused for every evaluation.
        /// </summary>
        private readonly Zxcvbn.Zxcvbn _zxcvbn;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordStrengthService"/> class.
        /// </summary>
        public PasswordStrengthService()
        {
            _zxcvbn = new Zxcvbn.Zxcvbn();
        }

        /// <summary>
        /// Tranlates the score to the password strength.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="userInputs">Set of pieces of information the min. password strength </param>
        /// <returns></returns>
        public PasswordStrengthMeter EvaluatePasswordStrength(string password, IEnumerable<string> userInputs = null)
        {
            return TranslateScoreToStrength(_zxcvbn.EvaluatePassword(password, userInputs).Score);
        }

        /// <summary>
        /// Translates zxcvbn algorithm score to PasswordStrengthMeter.
        /// Detailed information about the algorithm
        /// https://github.com/zxcvbn-ts/zxcvbn
        /// </summary>
        /// <param name="score">The score.</param>
        /// <returns>PasswordStrengthMeter</returns>
        private PasswordStrengthMeter TranslateScoreToStrength(int score)
        {
            switch (score)
            {
                case 0:
                    {
                        return PasswordStrengthMeter.VeryWeak;
                    }
                case 1:
                    {
                        return PasswordStrengthMeter.Weak;
                    }
                case 2:
                    {
                        return PasswordStrengthMeter.Fair;
                    }
                case 3:
                    {
                        return PasswordStrengthMeter.Strong;
                    }
                case 4:
                    {
                        return PasswordStrengthMeter.VeryStrong;
                    }
                // Any score outside 0 to 4 yields Unknown instead of throwing.
                default:
                    {
                        return PasswordStrengthMeter.Unknown;
                    }
            }
        }
    }
}
