/*
 * Holds the state of an editable multi-line text field for binding: its value, hint, helper and
 * error texts, length and line limits, input type and an optional validation pattern. Each setter
 * stores the new value and raises a change notification only when the value actually differs, so
 * bound views refresh once per real change. Editing Value clears IsError, and IsValid sets it
 * again, so the error shown follows the last validation. TextChangedCommand and RaiseLostFocus
 * both end in the LostFocus event, which is how listeners learn that an edit has finished.
 */
using JetBrains.Annotations;
using MvvmCross.Commands;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Abstract;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using System;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class MultiLineTextCellModel : BaseCellModel, IAutoSizeCellModel
    {
        private string _errorMessage;

        [NotNull]
        private string _helperText;

        private string _hintText;

        private bool _isAutoCorrectionEnabled;

        private bool _isError;

        private bool _isOptional;

        /// <summary>
        /// Defaults of 1500 characters and 4 lines. The Value setter neither trims nor rejects text
        /// beyond them, so any limit depends on what binds to these properties.
        /// </summary>
        private int _maxLength = 1500;
        private int _maxLines = 4;

        private MvvmCross.Commands.IMvxCommand _textChangedCommand;

        private string _validationRegex;

        private TextInputType _inputType;

        private string _value;

        /// <summary>
        /// Created on first read and reused afterwards. Executing it does no text work and only
        /// raises LostFocus.
        /// </summary>
        public MvvmCross.Commands.IMvxCommand TextChangedCommand =>
            _textChangedCommand ?? (_textChangedCommand = new MvvmCross.Commands.MvxCommand(RaiseLostFocus));

        public MultiLineTextCellModel(string title, TextInputType inputType = TextInputType.Text)
            : base(title)
        {
            InputType = inputType;
        }

        public MultiLineTextCellModel(string title, string value, TextInputType inputType = TextInputType.Text)
            : base(title)
        {
            InputType = inputType;
            Value = value;
        }

        /// <summary>
        /// Here the second argument is the hint text. Value falls back to an empty string rather
        /// than null when it is omitted.
        /// </summary>
        public MultiLineTextCellModel(string title, string hintText, string value = "", TextInputType inputType = TextInputType.Text)
            : base(title)
        {
            InputType = inputType;
            Value = value;
            HintText = hintText;
        }

        public string Value
        {
            get { return _value; }
            set
            {
                // Uses the string != operator, which compares ordinally, so a change of letter
                // case alone counts as a new value.
                if (_value != value)
                {
                    _value = value;

                    RaisePropertyChanged(() => Value);

                    // Any edit clears a previous validation error. The error comes back only when
                    // IsValid runs again on the new text.
                    IsError = false;

                    base.RaisePropertyChanged(() => this.Value);
                }
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                // Setting ErrorMessage does not change IsError; the two are set separately.
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        public string HelperText
        {
            get { return _helperText; }
            set
            {
                if (string.Equals(_helperText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _helperText = value;
                RaisePropertyChanged(() => HelperText);
            }
        }

        public string HintText
        {
            get { return _hintText; }
            set
            {
                if (string.Equals(_hintText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _hintText = value;
                RaisePropertyChanged(() => HintText);
            }
        }

        public bool IsOptional
        {
            get { return _isOptional; }
            set
            {
                if (_isOptional == value)
                {
                    return;
                }
                _isOptional = value;
                RaisePropertyChanged(() => IsOptional);
            }
        }

        public bool IsAutoCorrectionEnabled
        {
            get { return _isAutoCorrectionEnabled; }
            set
            {
                if (_isAutoCorrectionEnabled == value) return;
                _isAutoCorrectionEnabled = value;
                RaisePropertyChanged(() => IsAutoCorrectionEnabled);
            }
        }

        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                if (_maxLength == value)
                    return;
                _maxLength = value;
                RaisePropertyChanged(() => MaxLength);
            }
        }

        public int MaxLines
        {
            get { return _maxLines; }
            set
            {
                if (_maxLines == value)
                    return;
                _maxLines = value;
                RaisePropertyChanged(() => MaxLines);
            }
        }

        public string ValidationRegex
        {
            get { return _validationRegex; }
            set
            {
                if (string.Equals(_validationRegex, value, StringComparison.Ordinal))
                    return;

                _validationRegex = value;
                RaisePropertyChanged(() => ValidationRegex);
            }
        }

        public TextInputType InputType
        {
            get { return _inputType; }
            set
            {
                if (_inputType == value)
                    return;

                _inputType = value;
                RaisePropertyChanged(() => InputType);
            }
        }

        public bool IsError
        {
            get { return _isError; }
            set
            {
                if (_isError == value)
                    return;
                _isError = value;
                RaisePropertyChanged(() => IsError);
            }
        }

        public event EventHandler LostFocus;

        /// <summary>
        /// Reached directly or through TextChangedCommand. With no subscribers it does nothing.
        /// </summary>
        public void RaiseLostFocus()
        {
            LostFocus?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true and clears IsError when Value is null or empty, or when no pattern is set,
        /// so a blank field passes. Otherwise the pattern is matched case-insensitively and
        /// unanchored. For example, with pattern \d+ the value abc1 passes because a digit appears
        /// somewhere; only ^\d+$ would require digits throughout.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(Value))
            {
                IsError = false;
                return true;
            }
            if (string.IsNullOrEmpty(ValidationRegex))
            {
                IsError = false;
                return true;
            }

            try
            {
                // The 250 ms limit stops a slow pattern from stalling the caller. On timeout Regex
                // throws, and the exception lands in the catch below.
                var result = Regex.IsMatch(Value, ValidationRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                IsError = !result;
                return result;
            }
            catch
            {
                // An invalid pattern or a timeout is reported as a failed match rather than thrown
                // to the caller.
                IsError = true;
                return false;
            }

        }
    }
}
