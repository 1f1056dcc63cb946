using System.Reflection;
using System.Text;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Helpers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Graphs
{
    /// <summary>
    /// Loads the html pages of the charts shown in a web view; the view models draw on them by calling
    /// their script functions (resetGraph, addLine, addPoint, addPointWithTime, showLegend, hideLegend)
    /// </summary>
    public class GraphAssetsLoader : AssetsLoader
    {
        /// <summary>
        /// Resources are read from the assembly of the runtime type, so a subclass reads from its
        /// own assembly.
        /// </summary>
        protected override Assembly fileAssembly => GetType().GetTypeInfo().Assembly;

        protected override string filePath => "Melneto.Honeywell.ServiceTool.ViewModels.Graphs.Assets.{0}";

        public string GetGraphHtmlData() => Encoding.UTF8.GetString(GetFileData("chart.html"));

        /// <summary>
        /// This loads the same chart.html as GetGraphHtmlData.
        /// </summary>
        public string GetDHWHtmlData() => Encoding.UTF8.GetString(GetFileData("chart.html"));
    }
}
