/*
 * Drives the change-password page. The opener passes user, directory, password constraints and a
 * TaskCompletionSource<string> in the navigation parameters and receives the new password through
 * it on success, or an empty string on cancel. SendCommand observes NewPassword and
 * ConfirmedNewPassword, so its can-execute check, ValidatePassword, reruns as they change and
 * writes the first failing rule into PasswordComplexityHint. Sending either calls the
 * expired-password endpoint with directory and user name, or, for a manual request, loads the
 * logged-on user's entity and updates its password. Server errors appear in the hint; the page
 * goes back only after a successful result has been set.
 */
namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Threading.Tasks;
    using Lantedor.Mobile.Client;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Commands;
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.Core.Navigation;
    using Lantedor.Mobile.Core.Services;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.UI.Core.Components.ViewModels;
    using Lantedor.Resources;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Lantedor.Workspace.Attributes;

    /// <summary>
    /// Viewmodel for the change password page.
    /// </summary>
    [PrivilegeUsage("{4c1d911f-b123-44fb-8a37-487b8532fc14}")]
    public sealed class ChangePasswordPageViewModel : PageViewModelBase
    {
        private string _userName;
        private string _directory;
        /// <summary>
        /// False selects the expired-password call that identifies the user by directory, user name
        /// and old password; true updates the password of the currently logged-on user.
        /// </summary>
        private bool _manualRequest;
        private IPasswordConstraints _passwordConstraints;
        private string _oldPassword = string.Empty;
        private string _newPassword = string.Empty;
        private string _confirmedNewPassword = string.Empty;
        /// <summary>
        /// ValidatePassword resets the hint to this single space at the start of each run, so a
        /// stale message disappears once the input becomes valid.
        /// </summary>
        private string _passwordComplexityHint = " ";
        /// <summary>
        /// Set from the navigation parameters; both commands complete it, so it has to be present
        /// before either runs.
        /// </summary>
        private TaskCompletionSource<string> _taskCompletionSource;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private IPasswordStrengthIndicator _passwordStrengthViewModel;

        /// <summary>
        /// Gets or sets the password strength indicator.
        /// </summary>
        public IPasswordStrengthIndicator PasswordStrengthViewModel
        {
            get => _passwordStrengthViewModel;
            // Assigning an indicator at once shows the strength of whatever NewPassword already
            // holds.
            set => SetProperty(ref _passwordStrengthViewModel, value, () => NewPasswordChanged());
        }

        /// <summary>
        /// Gets or sets a value for the old password property.
        /// </summary>
        public string OldPassword
        {
            get => _oldPassword;
            set => SetProperty(ref _oldPassword, value);
        }

        /// <summary>
        /// Gets or sets a value for the new password property.
        /// </summary>
        public string NewPassword
        {
            get => _newPassword;
            // Each edit of the new password refreshes the strength indicator, if one is set.
            set => SetProperty(ref _newPassword, value, () => NewPasswordChanged());
        }

        /// <summary>
        /// Gets or sets a value for the confirmed new password property.
        /// </summary>
        public string ConfirmedNewPassword
        {
            get => _confirmedNewPassword;
            set => SetProperty(ref _confirmedNewPassword, value);
        }

        /// <summary>
        /// Gets or sets a value indicating to the user the password strength hint.
        /// </summary>
        public string PasswordComplexityHint
        {
            get => _passwordComplexityHint;
            set => SetProperty(ref _passwordComplexityHint, value);
        }

        /// <summary>
        /// Gets a command to send password change request.
        /// </summary>
        public ActionCommand SendCommand { get; }

        /// <summary>
        /// Gets a command to cancel password change request.
        /// </summary>
        public ActionCommand CancelCommand { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePasswordPageViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">Navigation Service.</param>
        /// <param name="scClient">Security center client.</param>
        public ChangePasswordPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;

            // Send availability is recomputed whenever NewPassword or ConfirmedNewPassword
            // changes.
            SendCommand = new ActionCommand(OnCommandSendExecute, OnCommandSendCanExecute)
                ?.ObservesProperty(() => NewPassword)
                .ObservesProperty(() => ConfirmedNewPassword);
            CancelCommand = new ActionCommand(OnCommandCancelExecute);
        }

        private void NewPasswordChanged()
        {
            PasswordStrengthViewModel?.DisplayPasswordStrength(NewPassword);
        }

        private bool ValidatePassword()
        {
            // Check order decides which hint is shown: empty, same as old, length, lower, upper,
            // digit, special, then confirmation. An empty new password fails with the blank hint.
            // Example: with minimum length 8, one upper and one digit required, "abcdefgh" passes
            // length and lower but fails upper, so the hint names the upper-case minimum although
            // digits are also missing.
            PasswordComplexityHint = " ";

            if (string.IsNullOrEmpty(NewPassword))
            {
                return false;
            }

            if (NewPassword == OldPassword)
            {
                PasswordComplexityHint = ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_DIFFER));
                return false;
            }

            // Without constraints only the empty, differ-from-old and confirmation checks apply.
            if (_passwordConstraints != null)
            {
                string password = NewPassword;

                if (password.Length < _passwordConstraints.MinCharacters)
                {
                    PasswordComplexityHint = string.Format(ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_LENGTH_CONSTRAINT)), _passwordConstraints.MinCharacters);
                    return false;
                }

                int uppers = 0;
                int lowers = 0;
                int digits = 0;
                int specials = 0;

                // Each character counts in exactly one bucket, tried as upper, lower, digit, else
                // special; so spaces, punctuation and letters with no case (char.IsUpper and
                // char.IsLower both false) all count as special.
                foreach (char c in password)
                {
                    if (char.IsUpper(c))
                    {
                        uppers++;
                    }
                    else if (char.IsLower(c))
                    {
                        lowers++;
                    }
                    else if (char.IsDigit(c))
                    {
                        digits++;
                    }
                    else
                    {
                        specials++;
                    }
                }

                if (lowers < _passwordConstraints.MinLowerCharacters)
                {
                    PasswordComplexityHint = string.Format(ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_MIN_LOWER_CHARS)), _passwordConstraints.MinLowerCharacters);
                    return false;
                }

                if (uppers < _passwordConstraints.MinUpperCharacters)
                {
                    PasswordComplexityHint = string.Format(ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_MIN_UPPER_CHARS)), _passwordConstraints.MinUpperCharacters);
                    return false;
                }

                if (digits < _passwordConstraints.MinNumericalCharacters)
                {
                    PasswordComplexityHint = string.Format(ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_MIN_NUM_CHARS)), _passwordConstraints.MinNumericalCharacters);
                    return false;
                }

                if (specials < _passwordConstraints.MinSpecialCharacters)
                {
                    PasswordComplexityHint = string.Format(ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_MIN_SPECIAL_CHARS)), _passwordConstraints.MinSpecialCharacters);
                    return false;
                }
            }

            // Confirmation is checked last, so while the new password is still too weak the hint
            // reports complexity rather than a mismatch.
            if (ConfirmedNewPassword != NewPassword)
            {
                PasswordComplexityHint = ResourcesProvider.GetString(nameof(Resources.ResourceTextID.STR_PASSWORD_DONT_MATCH));
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Only the ChangePassword parameter type is read; with any other parameters the fields
            // keep their defaults and the TaskCompletionSource stays null.
            if (parameters is Pages.ChangePassword.Parameters pageParameters)
            {
                _manualRequest = pageParameters.ManualRequest;
                _userName = pageParameters.Username;
                _directory = pageParameters.Directory;
                _passwordConstraints = pageParameters.PasswordConstraints;
                _taskCompletionSource = pageParameters.TaskCompletion;
            }
        }

        private async void OnCommandCancelExecute()
        {
            try
            {
                // Cancel reports an empty string; an empty new password is never sent, so the
                // opener can tell cancel from success. Exceptions here, such as from completing an
                // already completed source, are only traced.
                _taskCompletionSource.SetResult(string.Empty);
                await NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                global::Xamarin.Forms.Application.Current.Trace("An error has occurred when cancelling change password command", e, this);
            }
        }

        private bool OnCommandSendCanExecute()
        {
            return ValidatePassword();
        }

        private async void OnCommandSendExecute()
        {
            // Returning while busy keeps a second tap from starting another request; the finally
            // block clears IsBusy whatever the outcome.
            if (IsBusy)
            {
                return;
            }

            try
            {
                if (!IsBusy && !string.IsNullOrEmpty(NewPassword))
                {
                    IsBusy = true;

                    // The request is made only when the client is a MobileClient; otherwise
                    // nothing is sent and IsBusy is simply reset.
                    if (_workspaceSecurityCenterClient is MobileClient client)
                    {
                        IRestResponse response = null;

                        if (!_manualRequest)
                        {
                            response = await client.ChangeExpiredPasswordAsync(_directory, _userName, OldPassword, NewPassword);
                        }
                        else
                        {
                            // A manual request takes the user from the current identity claims,
                            // not from _userName or _directory; if the entity comes back null,
                            // response stays null.
                            UserEntity userEntity = await client.GetEntityAsync<UserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId);

                            if (userEntity != null)
                            {
                                response = await userEntity.SafeUpdatePasswordAsync(NewPassword, OldPassword);
                            }
                        }

                        // Only HTTP 200 counts as success; the result is set before going back, so
                        // the opener's awaited task completes with the new password. Any other
                        // status puts the extracted error message in the hint, and a null response
                        // sets the hint to null.
                        if (response?.StatusCode == HttpStatusCode.OK)
                        {
                            _taskCompletionSource.SetResult(NewPassword);
                            await NavigationService.GoBackAsync();
                        }
                        else
                        {
                            PasswordComplexityHint = response?.ExtractErrorMessage();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the request are traced and leave the page open with the hint
                // unchanged.
                global::Xamarin.Forms.Application.Current.Trace("Information", "An error has occurred while changing password", e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
