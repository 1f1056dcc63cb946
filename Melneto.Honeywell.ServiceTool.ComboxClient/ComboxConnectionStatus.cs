/*
 * Holds the Combox link state as one ConnectionType value, and both connected flags are computed
 * from it. An authorization flag is set separately. Change notification comes through the
 * PropertyChanged library, which is why the CS0067 warning for the event that is never raised in
 * source is switched off.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using PropertyChanged;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    #pragma warning disable CS0067

    internal class ComboxConnectionStatus : IComboxConnectionStatus, INotifyPropertyChanged
    {
        public bool IsComboxConnected => ConnectionType == ComboxConnectionType.ComboxWithEndDeviceConnection || ConnectionType == ComboxConnectionType.ComboxOnlyConnection;
        public bool IsEndDeviceConnected => ConnectionType == ComboxConnectionType.ComboxWithEndDeviceConnection;

        public bool IsComboxAuthorized { get; set; }

        [DoNotCheckEquality]
        public ComboxConnectionType ConnectionType { get; set; } = ComboxConnectionType.NoConnection;


        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
