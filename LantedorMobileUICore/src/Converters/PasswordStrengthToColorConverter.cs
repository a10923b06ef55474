/*
 * Maps each password strength level to the Color stored under the matching key in the
 * application's resources.
 */
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Services;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public class PasswordStrengthToColorConverter : ValueConverter<PasswordStrengthMeter, Color>
    {
        public override Color Convert(PasswordStrengthMeter value)
        {

            // Keys are looked up on every call, so the resources must hold all six names with
            // Color values for the casts to succeed.
            switch (value)
            {
                case PasswordStrengthMeter.Unknown:
                    return (Color)Application.Current.Resources["Unknown"];
                case PasswordStrengthMeter.VeryWeak:
                    return (Color)Application.Current.Resources["VeryWeak"];
                case PasswordStrengthMeter.Weak:
                    return (Color)Application.Current.Resources["Weak"];
                case PasswordStrengthMeter.Fair:
                    return (Color)Application.Current.Resources["Fair"];
                case PasswordStrengthMeter.Strong:
                    return (Color)Application.Current.Resources["Strong"];
                case PasswordStrengthMeter.VeryStrong:
                    return (Color)Application.Current.Resources["VeryStrong"];
            }

            // Any value outside the listed cases falls back to the Unknown color.
            return (Color)Application.Current.Resources["Unknown"];
        }
    }
}
