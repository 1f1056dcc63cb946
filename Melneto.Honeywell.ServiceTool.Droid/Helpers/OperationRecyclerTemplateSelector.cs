/*
 * Gives every OperationBaseCellModel the operation program layout, tested before the general
 * selector's checks, and hands all other sources to the base mappings.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models.OperationCells;

namespace Droid.Helpers
{
    public class OperationRecyclerTemplateSelector : GeneralRecyclerTemplateSelector
    {
        public override int GetTemplateIdBySource(object source)
        {
            if (source is OperationBaseCellModel)
                return Resource.Layout.OperationProgramTemplate;

            return base.GetTemplateIdBySource(source);
        }

    }
}
