/*
 * One named series of numeric points for a graph, tied to a parameter id.
 */
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.Logic.Models
{
    public class GraphLine
    {
        public string Name { get; set; }

        public int ParameterId { get; set; }

        public List<double> Points { get; set; }

        public GraphLine()
        {
            // Starts with an empty list so callers can add points without a null check.
            Points = new List<double>();
        }
    }
}
