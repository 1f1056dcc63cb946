/*
 * Computes a setpoint from a temperature with one of two piecewise formulas, each reading its
 * coefficients from a plain object the caller fills. Formula A is a linear curve with a cutoff
 * temperature and an upper cap. Formula B interpolates linearly between two fixed setpoints. The
 * service keeps no state between calls, so the methods can be called in any order.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services;

public class OTCCheckEquationService : IOTCCheckEquationService
{
    public readonly int MinimumTemperature = -20;
    public readonly int MaximumTemperature = 20;
    public readonly int MinimumSetpoint = 0;
    public readonly int MaximumSetpoint = 90;
    public OTCCheckEquationService()
    {
    }

    public double CalculateSetpointWithAFormula(AFormulaInitializator initializator)
    {
        double setpoint = MinimumSetpoint;

        if (initializator.Temperature > initializator.P5)
        {
            setpoint = initializator.P6;
        }
        else
        {
            // Only reached when Temperature <= P5; for example P1=20, P2=2, P3=4, Temperature=0
            // gives 20 + 2*(20-0)/4 = 30.
            setpoint = initializator.P1 + (initializator.P2 * (MaximumTemperature - initializator.Temperature) / initializator.P3);
        }

        // The cap at P4 applies to both branches, including the fixed P6 value.
        if (setpoint > initializator.P4)
        {
            setpoint = initializator.P4;
        }

        return setpoint;
    }

    public double CalculateSetpointWithBFormula(BFormulaInitializator initializator)
    {
        double setpoint = MinimumSetpoint;

        if (initializator.Temperature > initializator.P3)
        {
            setpoint = initializator.P2;
        }
        else if (initializator.Temperature < initializator.P4)
        {
            setpoint = initializator.P1;
        }
        else
        {
            // Runs a line from P1 at Temperature=P4 to P2 at Temperature=P3; for example P1=60,
            // P2=20, P3=20, P4=-20, Temperature=0 gives 40*20/40 + 20 = 40.
            setpoint = ((initializator.P1 - initializator.P2) * (initializator.P3 - initializator.Temperature) / (initializator.P3 - initializator.P4)) + initializator.P2;
        }

        return setpoint;
    }
}

public class AFormulaInitializator
{
    public double P1 { get; set; }
    public double P2 { get; set; }
    public double P3 { get; set; }
    public double P4 { get; set; }
    public double P5 { get; set; }
    public double P6 { get; set; }
    public int Temperature { get; set; }
}

public class BFormulaInitializator
{
    public double P1 { get; set; }
    public double P2 { get; set; }
    public double P3 { get; set; }
    public double P4 { get; set; }
    public int Temperature { get; set; }
}
