/*
 * Two internal equation kinds, A and B, visible only within this assembly.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
  internal enum EquationType
  {
    A,
    B
  }
}
