/*
 * Header cell contract: a read-only title plus an array of action ids attached to it.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using System.Runtime.CompilerServices;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Contracts
{
  public interface IHeaderCellModel
  {
    int[] ActionIds { get; }
    string Title { get; }
  }
}
