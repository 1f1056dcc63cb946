/*
 * Holds a view model's content as titled sections of cells, flattened into one observable
 * collection that a list view can bind to. Each section title is turned into a TitleCellModel
 * item. The constructor starts with an empty collection, so Cells is not null before a subclass
 * calls SetCells. Each call to SetCells builds a new collection and raises a change notification
 * for Cells. Pause and resume of the view model are forwarded to every cell in every section.
 * Helper methods create plain and multi-line text cells whose labels are localized through
 * GetLocalizedString.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base
{
    /// <summary>
    /// Base class for a view models using sections and cells
    /// </summary>
    public abstract class CellsViewModelBase : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the CellsViewModelBase class
        /// </summary>
        protected CellsViewModelBase()
        {
            SetCells(Enumerable.Empty<TitledCollection<BaseCellModel>>());
        }

        /// <summary>
        /// Backing field for Cells; it is replaced as a whole by SetCells rather than edited in
        /// place.
        /// </summary>
        private ObservableFlatteningCollection<TitledCollection<BaseCellModel>, BaseCellModel> cells;

        /// <summary>
        /// Sections and cells of the model
        /// </summary>
        public virtual ObservableFlatteningCollection<TitledCollection<BaseCellModel>, BaseCellModel> Cells
        {
            get => cells;
            protected set
            {
                // SetCells always passes a new instance, so in practice every SetCells call raises
                // PropertyChanged.
                if (Equals(cells, value))
                {
                    return;
                }

                cells = value;
                RaisePropertyChanged(() => Cells);
            }
        }

        /// <summary>
        /// Sets sections and cells
        /// </summary>
        /// <param name="sections">Sections with a title and a collection of cells</param>
        protected void SetCells(IEnumerable<TitledCollection<BaseCellModel>> sections)
        {
            // TitleItem supplies the item that stands for a section title in the flattened list.
            Cells = new AndroidFlatteningCollection<BaseCellModel>(sections) { TitleItem = title => new TitleCellModel(title) };
        }

        /// <summary>
        /// When view is resumed, resumes all cells
        /// </summary>
        protected override void OnResume()
        {
            // ViewModelBase.OnResume is empty, so not calling base here skips nothing.
            if (Cells is not null)
            {
                // This walks each section's own items instead of the flattened list, so only the
                // supplied cells are resumed.
                foreach (BaseCellModel item in Cells.Groups.SelectMany(x => x.Items))
                {
                    item.OnResume();
                }
            }
        }

        /// <summary>
        /// When view is paused, pauses all cells
        /// </summary>
        protected override void OnPause()
        {
            // The base pause runs first, then each cell is paused in section order.
            base.OnPause();

            if (Cells is not null)
            {
                foreach (BaseCellModel item in Cells.Groups.SelectMany(x => x.Items))
                {
                    item.OnPause();
                }
            }
        }

        /// <summary>
        /// The cast makes this overload call the IEnumerable overload instead of calling itself.
        /// </summary>
        protected void SetCells(params TitledCollection<BaseCellModel>[] sections) =>
            SetCells((IEnumerable<TitledCollection<BaseCellModel>>)sections);

        /// <summary>
        /// An unknown key becomes the label text itself, because GetLocalizedString falls back to
        /// the key.
        /// </summary>
        protected TextCellModel GetTextCell(string localizationKey) =>
            new(GetLocalizedString(localizationKey), TextInputType.Text);
        protected TextCellModel GetTextCell(string localizationKey, int maxLength) =>
            new(GetLocalizedString(localizationKey), TextInputType.Text) { MaxLength = maxLength };
        /// <summary>
        /// MaxLength and IsOptional are applied through the initializer after construction.
        /// </summary>
        protected TextCellModel GetTextCell(string localizationKey, int maxLength, bool isOptional) =>
            new(GetLocalizedString(localizationKey), TextInputType.Text) { MaxLength = maxLength, IsOptional = isOptional };
        protected MultiLineTextCellModel GetMultiLineTextCell(string localizationKey) =>
            new(GetLocalizedString(localizationKey), TextInputType.Text);
        protected MultiLineTextCellModel GetMultiLineTextCell(string localizationKey, int maxLength) =>
            new(GetLocalizedString(localizationKey), TextInputType.Text) { MaxLength = maxLength };
        /// <summary>
        /// Same as the single-line overload, but builds a multi-line cell.
        /// </summary>
        protected MultiLineTextCellModel GetMultiLineTextCell(string localizationKey, int maxLength, bool isOptional) =>
            new(GetLocalizedString(localizationKey), TextInputType.Text) { MaxLength = maxLength, IsOptional = isOptional };
    }
}
