/*
 * Generic cell that pairs a title with a related object of type T and a separate display text.
 * RelatedData and TextTitle notify only on change, using object.Equals for the data and ordinal
 * comparison for the text.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using JetBrains.Annotations;
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class SimpleTextCellModel<T> : BaseCellModel
    {
        private T _relatedData;

        private string _textTitle;

        public SimpleTextCellModel(string title)
            : base(title)
        {
            // The check compares the exact type T, so a subclass of CountryCode used as T does not
            // match. The null-conditional leaves TextTitle null when RelatedData is null.
            if (typeof(T) == typeof(CountryCode))
            {
                var countryCodeData = this.RelatedData as CountryCode;
                this.TextTitle = countryCodeData?.Name;
            }
        }

        public T RelatedData
        {
            get { return _relatedData; }
            set
            {
                if (object.Equals(_relatedData, value))
                {
                    return;
                }
                _relatedData = value;
                RaisePropertyChanged(() => RelatedData);
            }
        }

        public string TextTitle
        {
            get { return _textTitle; }
            set
            {
                if (string.Equals(_textTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                _textTitle = value;
                RaisePropertyChanged(() => TextTitle);
            }
        }
    }
}
