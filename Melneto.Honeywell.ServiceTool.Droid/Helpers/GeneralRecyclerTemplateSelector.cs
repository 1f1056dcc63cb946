/*
 * Maps cell view-model objects to RecyclerView layout ids for MvvmCross. The view type itself is
 * the layout id: GetItemViewType returns the template id and GetItemLayoutId hands it back
 * unchanged, so each distinct layout becomes its own view type. Subclasses override
 * GetTemplateIdBySource, test their own types first and then fall back here; objects matching no
 * check get the unsupported template.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace Droid.Helpers
{
    public class GeneralRecyclerTemplateSelector : IMvxTemplateSelector
    {
        /// <summary>
        /// Backing field for the explicit ItemTemplateId member; GetTemplateIdBySource does not
        /// read it.
        /// </summary>
        private int _itemTemplateId;

        /// <summary>
        /// When false, separators other than MiddleBetweenSection get the empty separator layout;
        /// the default true shows every separator.
        /// </summary>
        public bool ShowBeginAndEndSeparators { get; set; } = true;

        int IMvxTemplateSelector.ItemTemplateId { get => _itemTemplateId; set => _itemTemplateId = value; }

        /// <summary>
        /// View types are layout ids, so mapping back is the identity.
        /// </summary>
        public int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }

        public int GetItemViewType(object forItemObject)
        {
            return GetTemplateIdBySource(forItemObject);
        }

        public virtual int GetTemplateIdBySource(object source)
        {
            /*
             * NOTE: Order is important, first check the child item, then the parent
             */
            
            if (source == null)
                return Resource.Layout.CommonEmptyTemplate;

            if (source is string)
                return Resource.Layout.CommonPrimitiveTextTemplate;

            // TextCellModel picks its layout by InputType: Password, Number and Text each have a
            // template, and any other input type gets the unsupported template.
            if (source is TextCellModel)
            {
                switch (((TextCellModel)source).InputType)
                {
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.TextInputType.Password:
                        return Resource.Layout.CommonTextTemplate68;
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.TextInputType.Number:
                        return Resource.Layout.CommonTextTemplate49;
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.TextInputType.Text:
                        return Resource.Layout.CommonTextTemplate;
                    default:
                        return Resource.Layout.CommonUnsupportedTemplate;
                }
            }

            if (source is MultiLineTextCellModel)
                return Resource.Layout.CommonMultilineTextTemplate;

            if (source is SubtitleModel)
                return Resource.Layout.CommonSubtitleTemplate;

            // Drop-down cells use the language picker or the country-code picker layout by Type;
            // other types get the unsupported template.
            if (source is DropDownListCellModel)
            {
                switch (((DropDownListCellModel)source).Type)
                {
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.DropDownListType.LanguageTypePicker:
                        return Resource.Layout.ComplexCellDropDownListTemplate;
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.DropDownListType.CountryCodePicker:
                        return Resource.Layout.PhoneCodeTemplate;
                    default:
                        return Resource.Layout.CommonUnsupportedTemplate;
                }
            }

            // Detail cells choose the date update, date filter or IP config layout by InputType;
            // other input types get the unsupported template.
            if (source is DetailCellModel)
            {
                switch (((DetailCellModel)source).InputType)
                {
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.DetailCellInputType.DateTimeUpdateInput:
                        return Resource.Layout.ComplexCellDateUpdateTemplate;
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.DetailCellInputType.DateTimeInput:
                        return Resource.Layout.ComplexCellDateFilterItemTemplate;
                    case Melneto.Honeywell.ServiceTool.ViewModels.Models.Types.DetailCellInputType.IPConfigInput:
                        return Resource.Layout.DeviceIPConfigTemplate;
                    default:
                        return Resource.Layout.CommonUnsupportedTemplate;
                }
            }

            if (source is TitleCellModel)
                return Resource.Layout.ComplexCellTitleTemplate;

            if (source is DHWSubtitleCellModel)
                return Resource.Layout.ComplexSubtitleTemplate;

            // A report cell uses the just-created item layout while JustCreated is true, otherwise
            // the standard report row.
            if (source is ReportCellModel)
                return (source as ReportCellModel).JustCreated ? Resource.Layout.ServiceReportJustCreatedItemTemplate : Resource.Layout.ServiceReportItemTemplate;

            if (source is ButtonCellModel)
                return Resource.Layout.ComplexCellButtonTemplate;

            if (source is EmptyCollectionCellModel)
                return Resource.Layout.CommonEmptyCollectionTemplate;

            if (source is RuntimeErrorDetailItemCellModel)
                return Resource.Layout.MaintenanceParameterErrorDescriptionTemplate;

            if (source is RuntimeErrorActualItemCellModel)
                return Resource.Layout.MaintenanceParameterErrorActualTemplate;

            // Tested before RuntimeErrorHistoryItemCellModel, so a model of this type never
            // reaches the service report category layout below.
            if (source is MaintenanceRuntimeErrorHistoryItemCellModel)
                return Resource.Layout.MaintenanceParameterHistoryTemplate;

            if (source is RuntimeErrorHistoryItemCellModel)
                return Resource.Layout.ServiceReportCategoryTemplate;

            if (source is FolderCellModel)
                return Resource.Layout.StorageFolderTemplate;

            if (source is FileCellModel)
                return Resource.Layout.StorageFileTemplate;

            if (source is DataLoggingListParamCellModel)
                return Resource.Layout.DataLoggingListParamTemplate;

            if (source is SectionGroupSepatorCellModel)
            {
                // With ShowBeginAndEndSeparators false, a FromBeginOfSection or ToEndOfSection
                // separator gets the empty template while MiddleBetweenSection keeps the normal
                // one; with true every separator uses the normal template.
                return ShowBeginAndEndSeparators == false && ((SectionGroupSepatorCellModel)source).Type != SectionGroupSeparatorType.MiddleBetweenSection 
                    ? Resource.Layout.SectionGroupSeparatorEmptyTemplate 
                    : Resource.Layout.SectionGroupSeparatorCellTemplate;
            }

            if (source is TitleDetailCellModel)
                return Resource.Layout.DataLoggingLabelTemplate;

            if (source is DocumentCellModel)
                return Resource.Layout.MaintenanceDocumentTemplate;

            // Any other object falls back to the unsupported template instead of throwing.
            return Resource.Layout.CommonUnsupportedTemplate;
        }
    }
}
