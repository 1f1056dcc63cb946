/*
 * Button cell carrying an MvvmCross command plus alignment and type settings; the title-only
 * constructor leaves OnClickCommand null, and the command cannot be replaced afterwards.
 */
using MvvmCross.Commands;
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ButtonCellModel : BaseCellModel
    {
        public IMvxCommand OnClickCommand { get; private set; }

        public ButtonCellModel(String title) : base(title)
        {

        }

        public ButtonCellModel(String title, IMvxCommand onClick) : base(title)
        {
            OnClickCommand = onClick;
        }

		public Boolean IsLeftAligned { get; set; }

		public ButtonType Type { get; set; }
	}
}
