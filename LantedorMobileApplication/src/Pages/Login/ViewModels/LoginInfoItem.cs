/*
 * Wraps one login-history entry for binding, with a flag marking whether it is the history's
 * latest entry; setting either property raises a change notification.
 */
using Lantedor.Mobile.Interfaces.Services;
using Prism.Mvvm;

namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    public class LoginInfoItem : BindableBase
    {
        private LoginInfo _info;
        private bool _isCurrent;

        public LoginInfo Info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        public bool IsCurrent
        {
            get => _isCurrent;
            set => SetProperty(ref _isCurrent, value);
        }
    }
}
