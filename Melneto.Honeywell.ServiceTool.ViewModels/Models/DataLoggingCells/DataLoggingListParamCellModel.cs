/*
 * A selectable list cell that pairs a Parameter with its Action and keeps a selection flag. Each
 * property raises change notification only when its value actually changes. Parameter and Action
 * are compared with Equals, so the equality of the entity types decides what counts as a change.
 * The title passes straight to BaseCellModel.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells
{
    public class DataLoggingListParamCellModel : BaseCellModel
    {
        private bool isSelected;
        private Parameter parameter;
        private Logic.Contracts.Domain.Entities.Products.Action action;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value) return;

                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public Parameter Parameter
        {
            get => parameter;
            set
            {
                if (Equals(parameter, value)) return;

                parameter = value;
                RaisePropertyChanged(() => Parameter);
            }
        }

        public Logic.Contracts.Domain.Entities.Products.Action Action
        {
            get => action;
            set
            {
                if (Equals(action, value)) return;

                action = value;
                RaisePropertyChanged(() => Action);
            }
        }

        public DataLoggingListParamCellModel(string title) : base(title)
        {
        }
    }
}
