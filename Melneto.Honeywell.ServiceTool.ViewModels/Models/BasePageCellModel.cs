/*
 * Cell model that only forwards its title to BaseCellModel and adds no members.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class BasePageCellModel : BaseCellModel
    {
        public BasePageCellModel(String title) : base(title)
        {
        }        
    }
}
