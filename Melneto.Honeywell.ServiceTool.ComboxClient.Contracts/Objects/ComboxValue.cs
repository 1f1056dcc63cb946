using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    /// <summary>
    /// A value read from the combox
    /// </summary>
    public class ComboxValue
    {
        /// <summary>
        /// The numeric value of the result
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// The unit of the numeric value of the result
        /// </summary>
        public ComboxValueTypeUnit Unit { get; set; }

        /// <summary>
        /// The minimum value available.
        /// </summary>
        public double Minimum { get; set; } = double.NaN;

        /// <summary>
        /// The maximum value available.
        /// </summary>
        public double Maximum { get; set; } = double.NaN;

        /// <summary>
        /// The resolution of the value.
        /// </summary>
        public double Resolution { get; set; } = 1;

        /// <summary>
        /// Original type of the value
        /// </summary>
        public Type DataType { get; set; }
    }
}
