/*
 * Declares one method that takes a password string for strength display.
 */
namespace Lantedor.Mobile.UI.Core.Components.ViewModels
{
    public interface IPasswordStrengthIndicator
    {
        void DisplayPasswordStrength(string password);
    }
}
