/*
 * Obsolete text cell model whose four constructors differ only in whether a title and an item list
 * are given. Without a title the base receives string.Empty, and without a list Items stays null.
 * InputType and PlaceHolder are set by every constructor. Because of the Obsolete attribute, each
 * use produces a compiler warning pointing to TextCellModel.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using System;
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    [Obsolete("Use TextCellModel")]
    public class BaseTextCellModel : BaseCellModel
    {
        public String PlaceHolder { get; }
        public BaseCellInputType InputType { get; }
        public Boolean ShowAccessory { get; }
        public List<Object> Items { get; }

        public BaseTextCellModel(BaseCellInputType inputType, String placeholder) : base(string.Empty)
        {
            InputType = inputType;
            PlaceHolder = placeholder;
        }

        public BaseTextCellModel(BaseCellInputType inputType, String title, String placeholder) : base(title)
        {
            InputType = inputType;
            PlaceHolder = placeholder;
        }

        public BaseTextCellModel(BaseCellInputType inputType, String title, String placeholder, List<Object> items) : base(title)
        {
            InputType = inputType;
            PlaceHolder = placeholder;
            Items = items;
        }

        public BaseTextCellModel(BaseCellInputType inputType, String placeholder, List<Object> items) : base(string.Empty)
        {
            InputType = inputType;
            PlaceHolder = placeholder;
            Items = items;
        }
    }
}
