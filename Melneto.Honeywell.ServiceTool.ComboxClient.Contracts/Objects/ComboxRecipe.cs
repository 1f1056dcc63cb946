namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class ComboxRecipe
    {
        /// <summary>
        /// Kept as a string, while logged values refer to recipes through the int RcpPid.
        /// </summary>
        public string RcpId { get; set; }


        // Activation snifit
        public string Snifit { get; set; }

        // Parameter for conversion between raw value and displayed value
        public double? ValueOffset { get; set; }

        // Raw JSON data for this Recipe
        public string JsonData { get; set; }
    }
}
