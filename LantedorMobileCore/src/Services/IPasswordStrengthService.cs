/*
 * Rates a password on a six-level scale, optionally using extra user inputs. Each level carries a
 * resource key that TextAttribute marks for localization.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Values rise from 0 (Unknown) to 5 (VeryStrong), so levels compare numerically; for example,
    /// Fair (3) is greater than Weak (2).
    /// </summary>
    public enum PasswordStrengthMeter
    {
        [Attributes.Text("STE_LABEL_PASSWORDSTRENGTH_UNKNOWN", true)]
        Unknown = 0,
        [Attributes.Text("STE_LABEL_PASSWORDSTRENGTH_VERYWEAK", true)]
        VeryWeak = 1,
        [Attributes.Text("STE_LABEL_PASSWORDSTRENGTH_WEAK", true)]
        Weak = 2,
        [Attributes.Text("STE_LABEL_PASSWORDSTRENGTH_FAIR", true)]
        Fair = 3,
        [Attributes.Text("STE_LABEL_PASSWORDSTRENGTH_STRONG", true)]
        Strong = 4,
        [Attributes.Text("STE_LABEL_PASSWORDSTRENGTH_VERYSTRONG", true)]
        VeryStrong = 5
    }

    public interface IPasswordStrengthService
    {
        PasswordStrengthMeter EvaluatePasswordStrength(string password, IEnumerable<string> userInputs = null);
    }
}
