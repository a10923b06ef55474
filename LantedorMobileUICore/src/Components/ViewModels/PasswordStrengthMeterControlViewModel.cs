/*
 * Turns a password into a five-box strength meter. DisplayPasswordStrength asks the injected
 * service for one level, writes it into every box, then resets the boxes above that level to
 * Unknown. Each box is its own property written through SetProperty, so a view can bind one
 * element per box.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.UI.Core.Components.ViewModels
{
    internal class PasswordStrengthMeterControlViewModel : ViewModelBase, IPasswordStrengthIndicator
    {
        /// <summary>
        /// The service is stored without a null check, and DisplayPasswordStrength calls it
        /// directly, so it must not be null.
        /// </summary>
        public PasswordStrengthMeterControlViewModel(IPasswordStrengthService passwordStrengthService)
        {
            _passwordStrengthService = passwordStrengthService;
        }

        /// <summary>
        /// After any call this box holds the evaluated level; boxes 2 to 5 each hold either that
        /// level or Unknown.
        /// </summary>
        public PasswordStrengthMeter PasswordStrengthBox1
        {
            get => _passwordStrengthBox1;
            set => SetProperty(ref _passwordStrengthBox1, value);
        }

        public PasswordStrengthMeter PasswordStrengthBox2
        {
            get => _passwordStrengthBox2;
            set => SetProperty(ref _passwordStrengthBox2, value);
        }

        public PasswordStrengthMeter PasswordStrengthBox3
        {
            get => _passwordStrengthBox3;
            set => SetProperty(ref _passwordStrengthBox3, value);
        }

        public PasswordStrengthMeter PasswordStrengthBox4
        {
            get => _passwordStrengthBox4;
            set => SetProperty(ref _passwordStrengthBox4, value);
        }

        public PasswordStrengthMeter PasswordStrengthBox5
        {
            get => _passwordStrengthBox5;
            set => SetProperty(ref _passwordStrengthBox5, value);
        }

        /// <summary>
        /// All five boxes are overwritten on every call, so the display reflects only the latest
        /// password.
        /// </summary>
        public void DisplayPasswordStrength(string password)
		{
			// Every box first gets the evaluated level, then the boxes above that level are
			// cleared: Fair fills boxes 1 to 3 and empties 4 and 5.
			PasswordStrengthBox1 = PasswordStrengthBox2 = PasswordStrengthBox3 = PasswordStrengthBox4 = PasswordStrengthBox5 = _passwordStrengthService.EvaluatePasswordStrength(password);

			// Box 1 always holds the evaluated level, so switching on it switches on the result.
			switch (PasswordStrengthBox1)
			{
				// VeryWeak leaves only box 1 filled, the same as the initial state.
				case PasswordStrengthMeter.VeryWeak:
					PasswordStrengthBox2 = PasswordStrengthBox3 = PasswordStrengthBox4 = PasswordStrengthBox5 = PasswordStrengthMeter.Unknown;
					break;
				case PasswordStrengthMeter.Weak:
					PasswordStrengthBox3 = PasswordStrengthBox4 = PasswordStrengthBox5 = PasswordStrengthMeter.Unknown;
					break;
				case PasswordStrengthMeter.Fair:
					PasswordStrengthBox4 = PasswordStrengthBox5 = PasswordStrengthMeter.Unknown;
					break;
				case PasswordStrengthMeter.Strong:
					PasswordStrengthBox5 = PasswordStrengthMeter.Unknown;
					break;
				// VeryStrong keeps all five boxes filled. A level outside these five cases, such
				// as Unknown, matches no case, so all boxes keep that value.
				case PasswordStrengthMeter.VeryStrong:
					break;
			}
		}

        /// <summary>
        /// Initial state shows only the first box, at VeryWeak, before any password is evaluated.
        /// </summary>
        PasswordStrengthMeter _passwordStrengthBox1 = PasswordStrengthMeter.VeryWeak,
                              _passwordStrengthBox2 = PasswordStrengthMeter.Unknown,
                              _passwordStrengthBox3 = PasswordStrengthMeter.Unknown,
                              _passwordStrengthBox4 = PasswordStrengthMeter.Unknown,
                              _passwordStrengthBox5 = PasswordStrengthMeter.Unknown;
        
        private readonly IPasswordStrengthService _passwordStrengthService;
    }
}
