/*
 * Computes a setpoint as a double from either an A or B formula initializer.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
  public interface IOTCCheckEquationService
  {
    public double CalculateSetpointWithAFormula(AFormulaInitializator initializator);
    public double CalculateSetpointWithBFormula(BFormulaInitializator initializator);
  }
}
