/*
 * A collapsible group cell: the action's Data supplies its title key and the ids of the actions it
 * groups, while the owner appends child cell models through AddItem. OnPause and OnResume forward
 * to each child, so lifecycle events reach the nested cells. Cells starts as an empty collection
 * in the constructor, so AddItem works at once. If Cells is later replaced with null, the
 * lifecycle methods skip their loops but AddItem throws.
 */
using System.Collections.ObjectModel;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells
{
    public class ActionExpandableCellModel : BaseActionCellModel
    {
        private ObservableCollection<BaseCellModel> cells;
        public ObservableCollection<BaseCellModel> Cells
        {
            get => cells;
            set
            {
                if (Equals(cells, value)) return;
                cells = value;
                RaisePropertyChanged(() => Cells);
            }
        }

        private int[] actionIds;
        public int[] ActionIds
        {
            get => actionIds;
            set
            {
                // Equals on arrays compares references, so assigning a new array holding the same
                // ids still raises change notification.
                if (Equals(actionIds, value)) return;
                actionIds = value;
                RaisePropertyChanged(() => ActionIds);
            }
        }


        public ActionExpandableCellModel(Logic.Contracts.Domain.Entities.Products.Action actionModel) : base(actionModel.Type, actionModel)
        {
            var localizedData = DeserializeData<ExpandableData>(actionModel.Data);
            // A null result leaves Title and ActionIds unset, but Cells is still created below.
            if (localizedData != null)
            {
                Title = GetDatabaseLocalizedText(localizedData.LocalizedStringKey);
                ActionIds = localizedData.ActionIds;
            }
            Cells = new ObservableCollection<BaseCellModel>();
        }

        public override void OnPause()
        {
            if (Cells != null)
                foreach (var cellModel in Cells)
                {
                    cellModel.OnPause();
                }
        }

        public override void OnResume()
        {
            if (Cells != null)
                foreach (var cellModel in Cells)
                {
                    cellModel.OnResume();
                }
        }

        public void AddItem(BaseCellModel cellModel) => Cells.Add(cellModel);

        /// <summary>
        /// Shape that DeserializeData fills from Action.Data for this cell.
        /// </summary>
        private class ExpandableData
        {
            public int[] ActionIds { get; set; }
            public string LocalizedStringKey { get; set; }
        }
    }
}
