/*
 * Chart cell holding a settable temperature, setpoint and point list (Points starts null); each
 * instance resolves IOTCCheckEquationService from the MvvmCross IoC container when created, so
 * that service must be registered first.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using System.Collections.Generic; 

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class ChartCellModel : BaseCellModel
    {
        public double Temperature { get; set; }
        public double Setpoint { get; set; }

        public List<double> Points { get; set; }

        readonly IOTCCheckEquationService _equationService = Mvx.IoCProvider.Resolve<IOTCCheckEquationService>();

        public ChartCellModel() : base(string.Empty)
        {
        }
    }
}
