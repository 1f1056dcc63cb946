/*
 * Wraps a view model as a cell whose title is that view model's ToString text and whose Data
 * starts as the view model itself. Data can later be replaced by any object, and a notification is
 * raised only when the new object is not Equals to the old one.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using JetBrains.Annotations;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class PrimitiveTextCellModel : BaseCellModel
    {
        private object _data;

        public PrimitiveTextCellModel(ViewModelBase model)
            : base(model.ToString())
        {
            Data = model;
        }

        [NotNull]
        public object Data
        {
            get { return _data; }
            set
            {
                if (object.Equals(_data, value))
                {
                    return;
                }
                _data = value;
                RaisePropertyChanged(() => Data);
            }
        }
    }
}
