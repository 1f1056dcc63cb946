/*
 * One section of a PDF report: header, subheader, text lines and table cells for the renderer.
 */
using Melneto.Honeywell.ServiceTool.PDFRender;

using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.Logic.Models
{
    internal class PDFReportItem
    {
        public string Header { get; set; }

        public string SubHeader { get; set; }

        public List<string> Texts { get; set; }

        public List<PDFTableCellModel> Table { get; set; }
    }
}
