/*
 * Declares a progress listener that also raises property change notifications and holds a settable
 * total count.
 */
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices
{
    public interface IProgressBatchListener : IProgressListener, INotifyPropertyChanged
    {
        int TotalCount { get; set; }
    }
}
