/*
 * Fills and updates parameter cells inside CellsViewModelBase sections. Sections are initialized
 * with or without an update pass, single values are written to one cell, and whole sets of
 * sections are reset from parameters with optional progress reporting. InitializationInProgress
 * exposes ongoing work and Cancel stops it.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IParametersSetupService
  {
    bool InitializationInProgress { get; }
    /// <summary>
    /// The progress listener is optional and defaults to null.
    /// </summary>
    Task InitializeWithSection(CellsViewModelBase section, IProgressBatchListener listener = null);
    Task InitializeWithSectionWithoutUpdate(CellsViewModelBase section);
    Task SetValueOnCell(double value, ActionInputParameterCellModel cell);
    Task ResetAllCellsFromParameters(IEnumerable<CellsViewModelBase> sections, IEnumerable<IParameter> parameters, IProgressBatchListener listener = null);
    /// <summary>
    /// Synchronous, returning the section's parameter cells as a list.
    /// </summary>
    List<ActionInputParameterCellModel> SelectCells(CellsViewModelBase section);
    void Cancel();
  }
}
