/*
 * Read-only connection state that raises PropertyChanged, with combox, end device and
 * authorization flags plus a connection type.
 */
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public interface IComboxConnectionStatus : INotifyPropertyChanged
    {
        bool IsComboxConnected { get; }
        bool IsEndDeviceConnected { get; }
        bool IsComboxAuthorized { get; }
        ComboxConnectionType ConnectionType { get; }
    }
}
