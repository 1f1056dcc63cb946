/*
 * Chooses the icon drawable for an operation entry from its OperationType in one switch, returning
 * a drawable resource id to the binding. Several types share one icon, and any type without a case
 * yields null, so a new OperationType shows no image until a case is added here.
 */
using System;
using System.Globalization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using MvvmCross.Converters;

namespace Droid.Converters
{
    public class OperationTypeToImageConverter : MvxValueConverter<OperationType>
    {
        protected override object Convert(OperationType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                // ProgramMenu and Operation use the active and inactive variants of the item-type
                // icon.
                case OperationType.ProgramMenu:
                    return Resource.Drawable.operation_program_item_type_active;
                case OperationType.Operation:
                    return Resource.Drawable.operation_program_item_type_inactive;
                case OperationType.Action:
                    return Resource.Drawable.operation_program_item_action_green;
                case OperationType.Charts:
                    return Resource.Drawable.operation_program_item_type;
                case OperationType.OperationProgramLog:
                    return Resource.Drawable.operation_program_item_type_log;
                case OperationType.Parameters:
                    return Resource.Drawable.operation_program_item_parameters;
                case OperationType.RuntimeErrors:
                    return Resource.Drawable.operation_program_item_runtime_errors;
                // Snapshot and ManualOverwrite fall through to the same snapshot icon.
                case OperationType.Snapshot:
                case OperationType.ManualOverwrite:
                    return Resource.Drawable.operation_program_item_type_snapshot;
                case OperationType.WebQuery:
                    return Resource.Drawable.operation_program_item_web_query_red;
                case OperationType.CSVExport:
                    return Resource.Drawable.operation_program_item_csv_export_green;
                // DataLogging reuses the blue navigation icon, the same resource that Navigation
                // returns below.
                case OperationType.DataLogging:
                    return Resource.Drawable.operation_program_item_navigation_blue;
                case OperationType.Domena:
                    return Resource.Drawable.operation_program_item_domena_green;
                // ListMenu and Operations share the inactive item icon, a different resource from
                // the inactive item-type icon used for Operation.
                case OperationType.ListMenu:
                case OperationType.Operations:
                    return Resource.Drawable.operation_program_item_inactive;
                case OperationType.Navigation:
                    return Resource.Drawable.operation_program_item_navigation_blue;
                case OperationType.ServiceReport:
                    return Resource.Drawable.operation_program_item_service_report;
                case OperationType.Maintenance:
                    return Resource.Drawable.operation_program_item_maintenance;
                case OperationType.Documents:
                    return Resource.Drawable.operation_program_item_documents;
                // Unmatched values return null instead of throwing.
                default:
                    return null;
            }
        }
    }
}
