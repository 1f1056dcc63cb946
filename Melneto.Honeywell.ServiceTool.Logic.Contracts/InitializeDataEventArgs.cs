/*
 * Event data that carries a localization key for a message, set once in the constructor and
 * read-only after that.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts
{
    public class InitializeDataEventArgs : EventArgs
    {
        public string LocalizedMessageKey { get; private set; }

        public InitializeDataEventArgs(string localizedMessageKey) : base()
        {
            LocalizedMessageKey = localizedMessageKey;
        }
    }
}
