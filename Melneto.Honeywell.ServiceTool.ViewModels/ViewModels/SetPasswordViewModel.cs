/*
 * Collects a new password and its repetition, checks both, and unlocks the database with that
 * password before moving on. Lost-focus handlers give early feedback: a too-short password sets
 * ErrorMessage and IsError, and a mismatch sets RepeatErrorMessage and RepeatIsError. Editing
 * either text clears its own error flag. ContinueCommand repeats both checks in order, passes the
 * password to the security service, and navigates to DatabasePasswordViewModel only if that call
 * returns without throwing.
 */
using System;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class SetPasswordViewModel : ViewModelBase
    {
        /// <summary>
        /// Length is counted in characters; with a value of 1, any non-empty password passes, so
        /// "a" is accepted.
        /// </summary>
        public const int PasswordMinLength = 1;

        private readonly ISecurityService _securityService;
        private readonly ILog _log;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private IMvxAsyncCommand _continueCommand;
        private string _password;
        private EventHandler _passwordLostFocus;
        private EventHandler _repeatLostFocus;
        private string _repeatPassword;
        private string _repeatErrorMessage;
        private bool _repeatIsError;
        private string _errorMessage;
        private bool _isError;

        public IMvxAsyncCommand ContinueCommand
        {
            get
            {
                // The command is built on the first read and cached, so every binding gets the
                // same instance.
                return _continueCommand = _continueCommand ?? new MvxAsyncCommand(DoContinue);
            }
        }

        public EventHandler PasswordLostFocus
        {
            get
            {
                // The delegate is cached on first read. A null or empty password shows no error
                // here, so a blank field stays silent until Continue is pressed.
                _passwordLostFocus = _passwordLostFocus ?? new EventHandler((o, e) =>
                {
                    if (!string.IsNullOrEmpty(Password))
                    {
                        if (Password.Length < PasswordMinLength)
                        {
                            ErrorMessage = GetLocalizedString("ShortPassword");
                            IsError = true;
                        }
                    }
                });

                return _passwordLostFocus;
            }
        }

        public EventHandler RepeatLostFocus
        {
            get
            {
                _repeatLostFocus = _repeatLostFocus ?? new EventHandler((o, e) =>
                {
                    // The comparison runs only when both fields hold text, so an empty repeat
                    // field raises no mismatch yet.
                    if (!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(RepeatPassword))
                    {
                        if (Password != RepeatPassword)
                        {
                            RepeatErrorMessage = GetLocalizedString("RepeatErrorMessage");
                            RepeatIsError = true;
                        }
                    }
                });

                return _repeatLostFocus;
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                {
                    return;
                }

                _password = value;

                // These notifications make bound views read the handler properties again, and the
                // getters return the same cached delegates.
                RaisePropertyChanged(() => PasswordLostFocus);
                RaisePropertyChanged(() => RepeatLostFocus);
                RaisePropertyChanged(() => Password);

                // Only the flag is cleared, so ErrorMessage keeps its old text until a new error
                // overwrites it. A change here does not clear RepeatIsError.
                IsError = false;
            }
        }

        public string RepeatPassword
        {
            get { return _repeatPassword; }
            set
            {
                if (string.Equals(_repeatPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _repeatPassword = value;

                RaisePropertyChanged(() => RepeatLostFocus);
                RaisePropertyChanged(() => RepeatPassword);

                // As with Password, only the flag is cleared and the old RepeatErrorMessage text
                // stays.
                RepeatIsError = false;
            }
        }

        public string RepeatErrorMessage
        {
            get { return _repeatErrorMessage; }
            set
            {
                if (string.Equals(_repeatErrorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _repeatErrorMessage = value;
                RaisePropertyChanged(() => RepeatErrorMessage);
            }
        }

        public bool RepeatIsError
        {
            get { return _repeatIsError; }
            set
            {
                if (_repeatIsError == value)
                {
                    return;
                }

                _repeatIsError = value;
                RaisePropertyChanged(() => RepeatIsError);
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        public bool IsError
        {
            get { return _isError; }
            set
            {
                if (_isError == value)
                {
                    return;
                }

                _isError = value;
                RaisePropertyChanged(() => IsError);
            }
        }

        public SetPasswordViewModel(
            ISecurityService securityService,
            ILog log,
            IUserInteractionProvider userInteractionProvider)
        {
            _securityService = securityService;
            _log = log;
            _userInteractionProvider = userInteractionProvider;
        }

        private async Task DoContinue()
        {
            // The log entry is written before validation, so it appears even when the checks below
            // reject the input.
            _log.Log("Password entered.");

            // Length is checked before the match, so a short password is reported on the first
            // field even when the repeat also differs.
            if (string.IsNullOrEmpty(Password) || Password.Length < PasswordMinLength)
            {
                ErrorMessage = GetLocalizedString("ShortPassword");
                IsError = true;
                return;
            }

            // The comparison is ordinal and case-sensitive: "Abc" against "abc" fails. Because
            // Password is non-empty by now, a null RepeatPassword also fails.
            if (!string.Equals(Password, RepeatPassword, StringComparison.Ordinal))
            {
                RepeatErrorMessage = GetLocalizedString("RepeatErrorMessage");
                RepeatIsError = true;
                return;
            }

            try
            {
                // The call is synchronous. Any exception ends the command with a fixed message on
                // the repeat field and no navigation.
                _securityService.UnlockDatabase(Password);
            }
            catch (Exception)
            {
                RepeatErrorMessage = "Unknown error";
                RepeatIsError = true;
                return;
            }

            // This line is reached only after both checks pass and the unlock call returns
            // normally.
            await _navigationService.Navigate<DatabasePasswordViewModel>();
        }
    }
}
