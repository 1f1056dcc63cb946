/*
 * A messenger message carrying its sender and a list of parameter ids; the list reference is
 * stored as given, not copied.
 */
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.Messages
{
    public class ParametersMessage : MvxMessage
    {
        public ParametersMessage(object sender, List<int> parameterIds) : base(sender)
        {
            ParameterIds = parameterIds;
        }

        public List<int> ParameterIds { get; private set; }
    }
}
