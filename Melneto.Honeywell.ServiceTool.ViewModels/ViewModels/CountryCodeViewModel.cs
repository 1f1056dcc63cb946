/*
 * Holds one country's id, name and dialling code for display in lists. Its setters are limited to
 * the assembly and raise change notices only when the value actually changes.
 */
using System;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class CountryCodeViewModel : ViewModelBase
    {
        private string _code;
        private int _id;
        private bool _isCodeVisible;
        private string _name;

        /// <summary>
        /// DisplayText is computed from Code, so a change to Code also raises DisplayText, before
        /// Code itself.
        /// </summary>
        public string Code
        {
            get => _code;
            internal set
            {
                if (string.Equals(_code, value, StringComparison.Ordinal))
                    return;

                _code = value;

                RaisePropertyChanged(() => DisplayText);
                RaisePropertyChanged(() => Code);
            }
        }

        /// <summary>
        /// Always includes the code, unlike ToString: Name "Poland" and Code "48" give "Poland
        /// (+48)".
        /// </summary>
        public string DisplayText
        {
            get { return Name + " (+" + Code + ")"; }
        }

        /// <summary>
        /// Takes the first character as stored, without upper-casing it, and needs a non-empty
        /// Name.
        /// </summary>
        public string FirstLetter
        {
            get { return Name.Substring(0, 1); }
        }

        public int Id
        {
            get => _id;
            internal set
            {
                if (_id == value)
                    return;

                _id = value;

                RaisePropertyChanged(() => Id);
            }
        }

        public bool IsCodeVisible
        {
            get => _isCodeVisible;
            internal set
            {
                if (_isCodeVisible == value)
                    return;

                _isCodeVisible = value;

                RaisePropertyChanged(() => IsCodeVisible);
            }
        }

        public string Name
        {
            get => _name;
            internal set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                _name = value;

                RaisePropertyChanged(() => DisplayText);
                RaisePropertyChanged(() => FirstLetter);
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Assigning through the setters raises property-changed notices during construction. Codes
        /// are visible unless the caller passes false.
        /// </summary>
        public CountryCodeViewModel(int id, string name, string code, bool isCodeVisible = true)
        {
            Id = id;
            Name = name;
            Code = code;
            IsCodeVisible = isCodeVisible;
        }

        /// <summary>
        /// Appends " (+code)" only when IsCodeVisible is set, so with the flag false "Poland" stays
        /// "Poland".
        /// </summary>
        public override string ToString()
        {
            string countryCode = Name;

            if (IsCodeVisible)
            {
                countryCode += " (+" + Code + ")";
            }

            return countryCode;
        }
    }
}
