using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    /// <inheritdoc/>
    public class ComboxTimestampValue : ComboxValue
    {
        /// <inheritdoc/>
        /// <summary>
        /// The timestamp belonging to the value. 
        /// </summary>
        public DateTime Timestamp { get; set; }
    }
}
