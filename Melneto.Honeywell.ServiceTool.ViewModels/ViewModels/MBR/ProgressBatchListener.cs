/*
 * Holds the current progress and total count of a batch operation for IProgressBatchListener, with
 * a PropertyChanged event that observers subscribe to.
 */
using System.ComponentModel;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using PropertyChanged;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR
{
    public class ProgressBatchListener : IProgressBatchListener
    {
        public int Progress { get; set; }

        public int TotalCount { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
